/*
 * COM interface that exposes the window holding it through Parent and its set of panes through
 * OutputWindowPanes; both are read-only and are returned as COM interface pointers.
 */
using System.Runtime.InteropServices;

namespace EnvDTE {
    /// <summary>
    /// The Object of the window captioned "Output".
    /// </summary>
    [ComImport]
    [Guid("EAB0A63D-C3A8-496E-9ACF-A82CEF6A43B3")]
    public interface OutputWindow {

        [DispId(3)]
        Window Parent {
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(4)]
        OutputWindowPanes OutputWindowPanes {
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
