/*
 * Thin wrappers over MessageBox.Show that always use a single OK button; the error and warning
 * forms only fix the icon.
 */
using System.Windows.Forms;

namespace SqlSharp.Util
{
    public static class MessageBoxHelper
    {
        public static DialogResult ShowMessageBox(string text, string caption, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, MessageBoxButtons.OK, icon);
        }

        public static DialogResult ShowErrorMessageBox(string text, string caption)
        {
            return ShowMessageBox(text, caption, MessageBoxIcon.Error);
        }

        public static DialogResult ShowWarningMessageBox(string text, string caption)
        {
            return ShowMessageBox(text, caption, MessageBoxIcon.Warning);
        }
    }
}
