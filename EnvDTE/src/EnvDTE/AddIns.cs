/*
 * COM collection of AddIn objects that can be enumerated with foreach and indexed through Item,
 * its default member, whose index is passed as a VARIANT.
 */
using System.Reflection;
using System.Runtime.InteropServices;

namespace EnvDTE {
    [ComImport]
    [Guid("50590801-D13E-4404-80C2-5CA30A4D0EE8")]
    [DefaultMember("Item")]
    public interface AddIns : System.Collections.IEnumerable {

        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AddIn Item([In()] [MarshalAs(UnmanagedType.Struct)] object index);
    }
}
