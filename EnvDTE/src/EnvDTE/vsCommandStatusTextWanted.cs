/*
 * Kinds of status text a command can be asked for, numbered 0 to 2 for COM.
 */
using System.Runtime.InteropServices;

namespace EnvDTE {
    [Guid("D9E97957-B425-4CD6-BB74-9E6F232A342A")]
    public enum vsCommandStatusTextWanted {
        vsCommandStatusTextWantedNone = 0,
        vsCommandStatusTextWantedName = 1,
        vsCommandStatusTextWantedStatus = 2
    }
}
