using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SsmsHost;

namespace MiveZa.SqlSharp.Tests
{
    /// <summary>
    /// Drives what a person does in the host: context menu entries, and the modal windows (dialogs
    /// and message boxes) that a command opens.
    /// </summary>
    public static class Dialogs
    {
        /// <summary>
        /// Selects the node and clicks the entry at the path of captions on its context menu.
        /// </summary>
        public static void ContextClick(this HostForm host, string context, params string[] path)
        {
            host.SelectNode(context);
            var items = host.ObjectExplorer.GetMenuItems(host.ObjectExplorer.FindNode(context)).OfType<ToolStripMenuItem>();
            ToolStripMenuItem item = null;
            foreach (var caption in path)
            {
                item = items.First(i => i.Text == caption);
                items = item.DropDownItems.OfType<ToolStripMenuItem>();
            }
            item.PerformClick();
        }

        /// <summary>
        /// Hands each modal window that opens from now on to the next step, from the message loop
        /// it runs in.
        /// </summary>
        public static void OnModal(params Action<Form>[] steps)
        {
            var handled = new HashSet<Form>();
            var timer = new System.Windows.Forms.Timer {Interval = 50};
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && !handled.Contains(f));
                if (form == null)
                    return;
                var step = steps[handled.Count];
                handled.Add(form);
                if (handled.Count == steps.Length)
                    timer.Dispose();
                form.BeginInvoke(new Action(() => step(form)));
            };
            timer.Start();
        }

        /// <summary>
        /// The text of a message box (Mono's keeps it in msgbox_text), else the window's caption.
        /// </summary>
        public static string Message(Form form) =>
            form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(form) as string ?? form.Text;

        public static T Find<T>(Control parent, Func<T, bool> match = null) where T : Control =>
            parent.Controls.OfType<T>().Where(match ?? (c => true)).Concat(parent.Controls.Cast<Control>().Select(c => Find(c, match))).FirstOrDefault(c => c != null);

        public static void Press(Form form, string button) => Find<Button>(form, b => b.Text == button).PerformClick();
    }
}
