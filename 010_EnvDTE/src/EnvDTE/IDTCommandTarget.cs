namespace EnvDTE {
    using System.Runtime.InteropServices;


    /// <summary>
    /// What an add-in implements so the host can ask for and run its named commands
    /// ("ProgID.Name").
    /// </summary>
    [ComImport]
    [Guid("7EF39A3E-590D-4879-88D4-C9BE5BCFD92E")]
    public interface IDTCommandTarget {

        [DispId(1)]
        void QueryStatus([In()] [MarshalAs(UnmanagedType.BStr)] string CmdName, [In()] vsCommandStatusTextWanted NeededText, [In()] [Out()] ref vsCommandStatus StatusOption, [In()] [Out()] [MarshalAs(UnmanagedType.Struct)] ref object CommandText);

        [DispId(2)]
        void Exec([In()] [MarshalAs(UnmanagedType.BStr)] string CmdName, [In()] vsCommandExecOption ExecuteOption, [In()] [MarshalAs(UnmanagedType.Struct)] ref object VariantIn, [In()] [Out()] [MarshalAs(UnmanagedType.Struct)] ref object VariantOut, [In()] [Out()] ref bool Handled);
    }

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

    [Guid("D9E97957-B425-4CD6-BB74-9E6F232A342A")]
    public enum vsCommandStatusTextWanted {
        vsCommandStatusTextWantedNone = 0,
        vsCommandStatusTextWantedName = 1,
        vsCommandStatusTextWantedStatus = 2
    }

    [Guid("3C537E1A-39B8-4FDA-9F22-93D8C030865D")]
    public enum vsCommandExecOption {
        vsCommandExecOptionDoDefault = 0,
        vsCommandExecOptionPromptUser = 1,
        vsCommandExecOptionDoPromptUser = 2,
        vsCommandExecOptionShowHelp = 3
    }
}
