/*
 * Base form that sets the shared add-in icon on derived dialogs.
 */
namespace MiveZa.SqlSharp.Components
{
    using System.Windows.Forms;

    public class BaseDialog : Form
    {
        public BaseDialog()
        {
            Icon = Resource.icon_32;
        }
    }
}
