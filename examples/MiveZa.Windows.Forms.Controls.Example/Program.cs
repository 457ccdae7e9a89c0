/*
 * Main builds every control before the single Application.Run. A local ShowFolder keeps the
 * BrowserBox text and the tree on the same folder, and each dialog is created once and reopened by
 * its own button.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MiveZa.Windows.Forms.Controls.Boxes;
using MiveZa.Windows.Forms.Controls.Dialogs;
using MiveZa.Windows.Forms.Controls.Grids;
using MiveZa.Windows.Forms.Controls.Tabs;
using MiveZa.Windows.Forms.Controls.Trees;

namespace MiveZa.Windows.Forms.Controls.Example
{
    /// <summary>
    /// One form with the library's controls: a BrowserBox whose folder a FileTreeView shows, a grid with a
    /// calendar column, each on a MixTab, and buttons that open its dialogs.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var form = new Form {Text = "MiveZa.Windows.Forms.Controls", Width = 640, Height = 480};
            var box = new BrowserBox {Dock = DockStyle.Top};
            var tree = new FileTreeView();
            void ShowFolder(string folder)
            {
                box.InnerTextBox.Text = folder;
                // The tree is cleared first so it shows only the newly chosen folder.
                tree.Nodes.Clear();
                tree.AddFolder(folder, folder).Expand();
            }
            ShowFolder(AppDomain.CurrentDomain.BaseDirectory);
            box.OnBrowserButtonClick += (s, e) =>
            {
                var dialog = new FolderBrowserDialog();
                // The tree changes only when the user confirms with OK.
                if (dialog.ShowDialog(form) == DialogResult.OK)
                    ShowFolder(dialog.SelectedPath);
            };

            var grid = new DataGridView();
            grid.Columns.Add(new DataGridViewCalendarColumn {HeaderText = "Date", Width = 200});
            grid.Rows.Add(DateTime.Today);
            var tabs = new TabControl {Dock = DockStyle.Fill};
            tabs.TabPages.Add(new MixTab(tree) {Text = "FileTreeView"});
            tabs.TabPages.Add(new MixTab(grid) {Text = "DataGridViewCalendarColumn"});

            var wizard = new WizardFrame {CaptionText = new[] {"One", "Two"}};
            wizard.InnerControls = new List<Control> {new Label {Text = "Step one"}, new Label {Text = "Step two"}};
            wizard.OnStepFinished += (s, e) => wizard.Close();
            var buttons = new FlowLayoutPanel {Dock = DockStyle.Bottom, AutoSize = true};
            // Dialogs.CommonDialog is qualified because System.Windows.Forms also has a
            // CommonDialog type.
            foreach (var dialog in new Form[] {wizard, new RemarksDialog {MustInput = true}, new Dialogs.CommonDialog()})
            {
                var button = new Button {Text = dialog.GetType().Name, AutoSize = true};
                // Each iteration captures its own dialog, so each button opens its own form. A
                // form shown with ShowDialog is hidden rather than disposed when it closes, even
                // through wizard.Close, so it can be shown again.
                button.Click += (s, e) => dialog.ShowDialog(form);
                buttons.Controls.Add(button);
            }

            // WinForms docks controls in reverse z-order, so tabs, added first, fills the space
            // that the top box and the bottom buttons leave.
            form.Controls.AddRange(new Control[] {tabs, box, buttons});
            Application.Run(form);
        }
    }
}
