namespace MiveZa.SqlSharp.Components
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using global::SqlSharp.Util;

    /// <summary>
    /// A small borderless form that shows the caption while the action runs, and closes when it
    /// ends; an error of the action is shown, not lost.
    /// </summary>
    public class FormLoading : Form
    {
        private readonly Action _action;

        public FormLoading(Action action, string caption)
        {
            _action = action;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            Size = new Size(300, 60);
            Text = Settings.ProductName;
            Controls.Add(new Label {Text = caption ?? "Loading…", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter});
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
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
