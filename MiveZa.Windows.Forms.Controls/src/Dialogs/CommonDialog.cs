/*
 * A fixed-size dialog base with OK and Cancel buttons in a bottom panel and a protected stage
 * panel for content. Under the stage it draws a separator line.
 */
using System.Windows.Forms;


namespace MiveZa.Windows.Forms.Controls.Dialogs
{
    /// <summary>
    /// 一般规格对话框
    /// </summary>
    public partial class CommonDialog : Form
    {
        public CommonDialog()
        {
            InitializeComponent();
            // The button panel sizes itself to fit its buttons.
            panelButtons.AutoSize = true;
        }

        #region Properties

        /// <summary>
        /// 是否激活"确定"按钮
        /// </summary>
        public bool OkButtonEnable
        {
            set { button1.Enabled = value; }
        }


        #endregion

        private void panelStage_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            var pnl = sender as Panel;
            // The line is 4 pixels above Bottom and inset 4 pixels from each side.
            int bt = pnl.Bottom - 4;
            e.Graphics.DrawLine(System.Drawing.Pens.DarkGray, 4, bt, pnl.Width - 4, bt);
        }
    }
}
