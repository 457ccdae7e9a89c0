using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MiveZa.VS.Extensions.Common.Commands;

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

    /// <summary>
    /// What the add-in shows its name and results with.
    /// </summary>
    public static class Settings
    {
        public static string ProductName { get; set; }
        public static Color SuccessColor { get; set; }
        public static Color ErrorColor { get; set; }
    }

    /// <summary>
    /// Appends each entry, with its time, to log.txt beside the add-in.
    /// </summary>
    public class Logger : ILogger
    {
        public void WriteLog(string text)
        {
            File.AppendAllText(Path.Combine(Paths.AddinRoot, "log.txt"), string.Format("{0:s} {1}\r\n", System.DateTime.Now, text));
        }
    }
}
