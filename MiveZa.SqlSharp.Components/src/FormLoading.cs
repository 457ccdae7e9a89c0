using System;
using System.Windows.Forms;
using SqlSharp.Util;

namespace MiveZa.SqlSharp.Components
{
    /// <summary>
    /// A small borderless form that shows the caption while the action runs, and closes when it
    /// ends; an error of the action is shown, not lost.
    /// </summary>
    public partial class FormLoading : Form
    {
        private readonly Action _action;

        public FormLoading(Action action, string caption)
        {
            InitializeComponent();
            _action = action;
            Text = Settings.ProductName;
            lblCaption.Text = caption ?? "Loading…";
        }

        private void FormLoading_Shown(object sender, EventArgs e)
        {
            Refresh();
            try
            {
                _action();
            }
            catch (Exception ex)
            {
                MessageBoxHelper.ShowErrorMessageBox(ex.Message, Settings.ProductName);
            }
            Close();
        }
    }
}
