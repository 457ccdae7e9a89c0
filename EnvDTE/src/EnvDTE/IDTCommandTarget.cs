using System.Runtime.InteropServices;

namespace EnvDTE {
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
}
