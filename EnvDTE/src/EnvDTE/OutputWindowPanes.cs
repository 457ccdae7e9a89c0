using System.Reflection;
using System.Runtime.InteropServices;

namespace EnvDTE {
    /// <summary>
    /// Item takes a pane name or a 1-based number and throws when there is no such pane.
    /// </summary>
    [ComImport]
    [Guid("B02CF62A-9470-4308-A521-9675FBA395AB")]
    [DefaultMember("Item")]
    public interface OutputWindowPanes : System.Collections.IEnumerable {

        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        OutputWindowPane Add([In()] [MarshalAs(UnmanagedType.BStr)] string Name);

        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        OutputWindowPane Item([In()] [MarshalAs(UnmanagedType.Struct)] object index);
    }
}
