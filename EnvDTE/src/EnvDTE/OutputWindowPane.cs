/*
 * COM output pane where OutputString passes its text as a BSTR, and Activate takes no arguments
 * and returns nothing.
 */
using System.Reflection;
using System.Runtime.InteropServices;

namespace EnvDTE {
    [ComImport]
    [Guid("FFC9DFC4-61CA-4B0C-83C2-0703A24F5C16")]
    [DefaultMember("Name")]
    public interface OutputWindowPane {

        [DispId(5)]
        void OutputString([In()] [MarshalAs(UnmanagedType.BStr)] string Text);

        [DispId(7)]
        void Activate();
    }
}
