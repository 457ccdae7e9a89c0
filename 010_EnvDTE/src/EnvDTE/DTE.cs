namespace EnvDTE {
    using System.Reflection;
    using System.Runtime.InteropServices;


    /// <summary>
    /// The host's top-level automation object; it is used as the _DTE it extends.
    /// </summary>
    [ComImport]
    [Guid("04A72314-32E9-48E2-9B87-A63603454F3E")]
    [DefaultMember("Name")]
    [TypeIdentifier()]
    public interface DTE : _DTE {
    }

    [ComImport]
    [Guid("50590801-D13E-4404-80C2-5CA30A4D0EE8")]
    [DefaultMember("Item")]
    [TypeIdentifier()]
    public interface AddIns : System.Collections.IEnumerable {

        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AddIn Item([In()] [MarshalAs(UnmanagedType.Struct)] object index);
    }

    [ComImport]
    [Guid("63EB5C39-CA8F-498E-9A66-6DD4A27AC95B")]
    [DefaultMember("Name")]
    [TypeIdentifier()]
    public interface Document {

        [DispId(116)]
        object Selection {
            [DispId(116)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [DispId(118)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Object([In()] [MarshalAs(UnmanagedType.BStr)] string ModelKind);
    }
}
