/*
 * A tab page that docks a given control to fill it; setting InnerControl again adds another
 * control and keeps the first.
 */
using System.Windows.Forms;

namespace MiveZa.Windows.Forms.Controls.Tabs
{
    public class MixTab:TabPage
    {
        public MixTab()
        {
        }

        public MixTab(Control innerControl)
        {
            InnerControl = innerControl;
        }

        public Control InnerControl
        {
            set
            {
                Controls.Add(value);
                value.Dock = DockStyle.Fill;
            }
        }
    }
}
