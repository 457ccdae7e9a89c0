/*
 * Extends the window collection interface with COM methods that join two windows into one linked
 * frame and create a tool window. With no InterfaceType given, the interface uses the default dual
 * layout.
 */
namespace EnvDTE80 {
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;

    
    [ComImport]
    [Guid("31EFB5B1-C655-4ADA-BB52-3ED87FB2A4AE")]
    [DefaultMember("Item")]
    public interface Windows2 : EnvDTE.Windows, System.Collections.IEnumerable {
        
        [DispId(303)]
        [return: MarshalAs(UnmanagedType.Interface)]
        EnvDTE.Window CreateLinkedWindowFrame([In()] [MarshalAs(UnmanagedType.Interface)] EnvDTE.Window Window1, [In()] [MarshalAs(UnmanagedType.Interface)] EnvDTE.Window Window2, [In()] EnvDTE.vsLinkedWindowType Link);
        
        /// <summary>
        /// ControlObject is marshalled as IDispatch both in and out, so the callee can return an
        /// object through it alongside the Window.
        /// </summary>
        [DispId(400)]
        [return: MarshalAs(UnmanagedType.Interface)]
        EnvDTE.Window CreateToolWindow2([MarshalAs(UnmanagedType.Interface)] EnvDTE.AddIn Addin, [MarshalAs(UnmanagedType.BStr)] string Assembly, [MarshalAs(UnmanagedType.BStr)] string Class, [MarshalAs(UnmanagedType.BStr)] string Caption, [MarshalAs(UnmanagedType.BStr)] string GuidPosition, [In()] [Out()] [MarshalAs(UnmanagedType.IDispatch)] ref object ControlObject);
    }
}
