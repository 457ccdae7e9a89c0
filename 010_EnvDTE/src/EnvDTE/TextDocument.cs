namespace EnvDTE {
    using System.Runtime.InteropServices;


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

    [ComImport]
    [Guid("7F59E94E-4939-40D2-9F7F-B7651C25905D")]
    public interface TextPoint {

        [DispId(34)]
        [return: MarshalAs(UnmanagedType.Interface)]
        EditPoint CreateEditPoint();
    }

    /// <summary>
    /// A movable point that reads and changes the text; PointOrCount is another point or a number
    /// of characters.
    /// </summary>
    [ComImport]
    [Guid("C1FFE800-028B-4475-A907-14F51F19BB7D")]
    public interface EditPoint : TextPoint {

        [DispId(132)]
        void Insert([In()] [MarshalAs(UnmanagedType.BStr)] string Text);

        [DispId(134)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetText([In()] [MarshalAs(UnmanagedType.Struct)] object PointOrCount);

        [DispId(139)]
        void Delete([In()] [MarshalAs(UnmanagedType.Struct)] object PointOrCount);
    }

    /// <summary>
    /// Values from the library: flags may be combined.
    /// </summary>
    [Guid("79515B53-8294-4F96-AA96-DD16BF126703")]
    public enum vsInsertFlags {
        vsInsertFlagsCollapseToEnd = 1,
        vsInsertFlagsCollapseToStart = 2,
        vsInsertFlagsContainNewText = 4,
        vsInsertFlagsInsertAtEnd = 8,
        vsInsertFlagsInsertAtStart = 16
    }
}
