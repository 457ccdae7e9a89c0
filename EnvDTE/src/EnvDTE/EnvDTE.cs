/*
 * Declares the host automation members used to register commands. _DTE gives both the Commands
 * collection and CommandBars. Commands.AddNamedCommand registers a command for an add-in instance,
 * Item looks one up, Command.AddControl places it on a bar, and Delete removes it.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace EnvDTE
{
    
    /// <summary>
    /// Interop declarations: the Guid must match the host interface, and only the members the
    /// add-in calls are declared.
    /// </summary>
    [Guid("53A87FA1-CE93-48BF-958B-C6DA793C5028")]
    [DefaultMember("Description")]
    [ComImport]
    public interface AddIn
    {
        string ProgID { [DispId(3)][return: MarshalAs(UnmanagedType.BStr)] get; }
    }
    [Guid("5FE10FB0-91A1-4E55-BAAA-ECCAE5CCEB94")]
    [DefaultMember("Name")]
    [ComImport]
    public interface Command
    {
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object AddControl([In][MarshalAs(UnmanagedType.IDispatch)] object Owner, [In] int Position = 1);
        [DispId(8)]
        void Delete();
    }
    [Guid("E6B96CAC-B8C7-40AE-B705-5C81878C4A9E")]
    [DefaultMember("Item")]
    [ComImport]
    public interface Commands : System.Collections.IEnumerable
    {
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Command Item([In][MarshalAs(UnmanagedType.Struct)] object index, [In] int ID = -1);
        [DispId(11)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Command AddNamedCommand([In][MarshalAs(UnmanagedType.Interface)] EnvDTE.AddIn AddInInstance, [In][MarshalAs(UnmanagedType.BStr)] string Name, [In][MarshalAs(UnmanagedType.BStr)] string ButtonText, [In][MarshalAs(UnmanagedType.BStr)] string Tooltip, [In] bool MSOButton, [In][Optional][DefaultParameterValue(0)] int Bitmap, [In][Out][Optional] ref object[] ContextUIGUIDs, [In] int vsCommandDisabledFlagsValue = 16);
    }
    public partial interface _DTE
    {
        /// <summary>
        /// Typed as a plain object, so callers must cast it to the command bar interface they need.
        /// </summary>
        object CommandBars { [DispId(108)][return: MarshalAs(UnmanagedType.IDispatch)] get; }
        Commands Commands { [DispId(210)][return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
