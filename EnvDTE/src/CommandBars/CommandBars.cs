using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.CommandBars
{
    /// <summary>
    /// The host's bars, from DTE.CommandBars; the indexer takes a bar's name, such as "MenuBar".
    /// </summary>
    [Guid("83D31B2E-9990-4275-AE39-77D1FB5BBCD9")]
    [ComImport]
    public interface CommandBars : _IVsMsoDispObj, IEnumerable
    {
        CommandBar this[[In][MarshalAs(UnmanagedType.Struct)] object Index] { [DispId(0)][return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
