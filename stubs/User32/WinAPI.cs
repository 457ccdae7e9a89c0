// Stand-in for the user32 calls FindWindow, FindWindowEx and SendMessage (BM_CLICK), which Mono lacks:
// it works on this process's Windows Forms windows.
using System;
using System.Linq;
using System.Windows.Forms;

namespace SqlSharp.Util
{
    /// <summary>
    /// Finds this process's windows and presses their buttons, by window title and button text,
    /// as the Win32 calls of the same names do for windows of any process.
    /// </summary>
    public static class WinAPI
    {
        public const uint BM_CLICK = MessageCodes.BM_CLICK;

        /// <summary>
        /// The open form with the title, or zero.
        /// </summary>
        public static IntPtr FindWindow(string className, string windowName)
        {
            var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == windowName);
            return form == null ? IntPtr.Zero : form.Handle;
        }

        /// <summary>
        /// The first control of the class ("Button" for buttons) with the text under parent, or zero.
        /// </summary>
        public static IntPtr FindWindowEx(IntPtr parent, IntPtr childAfter, string className, string windowName)
        {
            var child = Descendants(Control.FromHandle(parent)).FirstOrDefault(c => c.Text == windowName && (className != "Button" || c is ButtonBase));
            return child == null ? IntPtr.Zero : child.Handle;
        }

        public static int SendMessage(IntPtr window, uint message, int wParam, int lParam)
        {
            var button = Control.FromHandle(window) as Button;
            if (message == BM_CLICK && button != null)
                button.PerformClick();
            return 0;
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (var grandChild in Descendants(child))
                    yield return grandChild;
            }
        }
    }
}
