using System.Runtime.InteropServices;

namespace EnvDTE {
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
