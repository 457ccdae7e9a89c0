using System.Runtime.InteropServices;

namespace EnvDTE {
    [ComImport]
    [Guid("A79FC678-0D0A-496A-B9DC-0D5B9E1CA9FC")]
    public interface CommandEvents {

        /// <summary>
        /// Raised after the host has run the command.
        /// </summary>
        event _dispCommandEvents_AfterExecuteEventHandler AfterExecute;
    }
}
