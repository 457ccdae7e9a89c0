/*
 * COM project interface that exposes only FullName, a read-only string returned as a BSTR.
 */
using System.Reflection;
using System.Runtime.InteropServices;

namespace EnvDTE {
    [ComImport]
    [Guid("866311E6-C887-4143-9833-645F5B93F6F1")]
    [DefaultMember("Name")]
    public interface Project {

        [DispId(209)]
        string FullName {
            [DispId(209)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }
}
