using System.Runtime.InteropServices;

namespace EnvDTE {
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
}
