using System.Runtime.InteropServices;

namespace EnvDTE {
    /// <summary>
    /// Flags from the library; Supported | Enabled is a command that can run.
    /// </summary>
    [Guid("E0ACE2E3-49C1-4AA3-AC03-A2877A93D77F")]
    public enum vsCommandStatus {
        vsCommandStatusUnsupported = 0,
        vsCommandStatusSupported = 1,
        vsCommandStatusEnabled = 2,
        vsCommandStatusLatched = 4,
        vsCommandStatusNinched = 8,
        vsCommandStatusInvisible = 16
    }
}
