using System.Reflection;
using System.Runtime.InteropServices;

namespace EnvDTE {
    /// <summary>
    /// The host's top-level automation object; it is used as the _DTE it extends.
    /// </summary>
    [ComImport]
    [Guid("04A72314-32E9-48E2-9B87-A63603454F3E")]
    [DefaultMember("Name")]
    public interface DTE : _DTE {
    }
}
