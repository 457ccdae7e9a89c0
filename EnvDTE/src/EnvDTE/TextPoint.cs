/*
 * COM text position whose one member, CreateEditPoint, returns a new EditPoint.
 */
using System.Runtime.InteropServices;

namespace EnvDTE {
    [ComImport]
    [Guid("7F59E94E-4939-40D2-9F7F-B7651C25905D")]
    public interface TextPoint {

        [DispId(34)]
        [return: MarshalAs(UnmanagedType.Interface)]
        EditPoint CreateEditPoint();
    }
}
