using System.Runtime.InteropServices;

namespace EnvDTE {
    [ComImport]
    [Guid("134170F8-93B1-42DD-9F89-A2AC7010BA07")]
    public interface Events {

        /// <summary>
        /// The events of the command Guid/ID; the empty Guid with ID 0 stands for every command.
        /// </summary>
        [DispId(300)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CommandEvents get_CommandEvents([In()] [MarshalAs(UnmanagedType.BStr)] string Guid = "{00000000-0000-0000-0000-000000000000}", [In()] int ID = 0);
    }
}
