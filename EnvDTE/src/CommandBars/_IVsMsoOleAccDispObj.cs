/*
 * A COM interface that adds no members of its own to those it inherits from _IVsMsoDispObj.
 */
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.CommandBars
{
    [Guid("000C0301-0000-0000-C000-000000000046")]
    [ComImport]
    public interface _IVsMsoOleAccDispObj : _IVsMsoDispObj
    {
    }
}
