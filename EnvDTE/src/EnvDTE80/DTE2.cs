using System.Reflection;
using System.Runtime.InteropServices;

namespace EnvDTE80 {
    /// <summary>
    /// The host object the add-in receives in OnConnection; its members are _DTE's.
    /// </summary>
    [ComImport]
    [Guid("2EE1E9FA-0AFE-4348-A89F-ED9CB45C99CF")]
    [DefaultMember("Name")]
    public interface DTE2 : EnvDTE._DTE {
    }
}
