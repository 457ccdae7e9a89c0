namespace EnvDTE {
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;


    /// <summary>
    /// Local COM interop declaration carrying only the members the add-in calls, under the GUID of
    /// the library interface; calls go through IDispatch by DispId.
    /// </summary>
    [ComImport]
    [Guid("1FA0E135-399A-4D2C-A4FE-D21E2480F921")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [DefaultMember("Text")]
    public interface TextSelection {
        
        /// <summary>
        /// DispId 0 makes Text the default member, matching DefaultMember above.
        /// </summary>
        [DispId(0)]
        string Text {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(0)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Replaces the selection with Text; the flags are vsInsertFlags values.
        /// </summary>
        [DispId(35)]
        void Insert([In()] [MarshalAs(UnmanagedType.BStr)] string Text, [In()] int vsInsertFlagsCollapseToEndValue = 1);
    }
}
