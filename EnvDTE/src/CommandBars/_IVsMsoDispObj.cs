using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.CommandBars
{
    /// <summary>
    /// Base dispatch interface of the command bar objects; the add-in calls none of its members.
    /// </summary>
    [Guid("000C0300-0000-0000-C000-000000000046")]
    [ComImport]
    public interface _IVsMsoDispObj
    {
    }
}
