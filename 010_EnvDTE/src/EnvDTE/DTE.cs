namespace EnvDTE {
    using System.Reflection;
    using System.Runtime.InteropServices;


    /// <summary>
    /// The host's top-level automation object; it is used as the _DTE it extends.
    /// </summary>
    [ComImport]
    [Guid("04A72314-32E9-48E2-9B87-A63603454F3E")]
    [DefaultMember("Name")]
    public interface DTE : _DTE {
    }

    [ComImport]
    [Guid("50590801-D13E-4404-80C2-5CA30A4D0EE8")]
    [DefaultMember("Item")]
    public interface AddIns : System.Collections.IEnumerable {

        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AddIn Item([In()] [MarshalAs(UnmanagedType.Struct)] object index);
    }

    [ComImport]
    [Guid("63EB5C39-CA8F-498E-9A66-6DD4A27AC95B")]
    [DefaultMember("Name")]
    public interface Document {

        [DispId(131)]
        object Selection {
            [DispId(131)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [DispId(132)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Object([In()] [MarshalAs(UnmanagedType.BStr)] string ModelKind);
    }

    [ComImport]
    [Guid("866311E6-C887-4143-9833-645F5B93F6F1")]
    [DefaultMember("Name")]
    public interface Project {

        [DispId(209)]
        string FullName {
            [DispId(209)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }
}
