using System.Runtime.InteropServices;

namespace EnvDTE {
    /// <summary>
    /// The text model of a document, from Document.Object("TextDocument"); points are character
    /// positions in it.
    /// </summary>
    [ComImport]
    [Guid("CB218890-1382-472B-9118-782700C88115")]
    public interface TextDocument {

        [DispId(132)]
        TextPoint StartPoint {
            [DispId(132)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// The point after the last character, so inserting there appends.
        /// </summary>
        [DispId(133)]
        TextPoint EndPoint {
            [DispId(133)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(144)]
        bool ReplaceText([In()] [MarshalAs(UnmanagedType.BStr)] string FindText, [In()] [MarshalAs(UnmanagedType.BStr)] string ReplaceText, [In()] int vsFindOptionsValue = 0);
    }
}
