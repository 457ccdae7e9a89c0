/*
 * Gives read-only late- or early-bound access to the host's windows, events, add-ins, active
 * document, full name, selected projects and application object; every member is a getter whose
 * DispId must match the host's library, and with no InterfaceType attribute the interface is
 * treated as dual.
 */
namespace EnvDTE {
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;


    /// <summary>
    /// Only the members this add-in reads are declared; each DispId must match the library.
    /// </summary>
    [ComImport]
    [Guid("04A72314-32E9-48E2-9B87-A63603454F3E")]
    [DefaultMember("Name")]
    public partial interface _DTE {
        
        /// <summary>
        /// Windows2 extends the Windows type returned here, so a caller that needs
        /// CreateToolWindow2 or CreateLinkedWindowFrame casts this result to Windows2.
        /// </summary>
        [DispId(110)]
        Windows Windows {
            [DispId(110)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(111)]
        Events Events {
            [DispId(111)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(200)]
        AddIns AddIns {
            [DispId(200)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(221)]
        Document ActiveDocument {
            [DispId(221)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(226)]
        string FullName {
            [DispId(226)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// Marshalled as a VARIANT rather than an interface, so the caller receives a plain object
        /// and must test or cast its contents before use.
        /// </summary>
        [DispId(237)]
        object ActiveSolutionProjects {
            [DispId(237)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }
        
        [DispId(240)]
        DTE Application {
            [DispId(240)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
