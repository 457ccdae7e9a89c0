/*
 * COM document interface with a Selection property and an Object method that takes a kind string;
 * both return late-bound IDispatch objects that callers must cast.
 */
using System.Reflection;
using System.Runtime.InteropServices;

namespace EnvDTE {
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
}
