/*
 * Option values for executing a command, numbered 0 to 3 so they pass unchanged to COM.
 */
using System.Runtime.InteropServices;

namespace EnvDTE {
    [Guid("3C537E1A-39B8-4FDA-9F22-93D8C030865D")]
    public enum vsCommandExecOption {
        vsCommandExecOptionDoDefault = 0,
        vsCommandExecOptionPromptUser = 1,
        vsCommandExecOptionDoPromptUser = 2,
        vsCommandExecOptionShowHelp = 3
    }
}
