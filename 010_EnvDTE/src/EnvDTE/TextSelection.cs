namespace EnvDTE {
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;


    /// <summary>
    /// Local COM interop declaration carrying only the Text member; with TypeIdentifier the runtime
    /// treats it as the same type as the library interface of this GUID.
    /// </summary>
    [ComImport]
    [Guid("1FA0E135-399A-4D2C-A4FE-D21E2480F921")]
    [DefaultMember("Text")]
    [TypeIdentifier()]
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
    }
}
