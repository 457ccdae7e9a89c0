using System.Runtime.InteropServices;
using Accessibility;

namespace Microsoft.VisualStudio.CommandBars
{
    /// <summary>
    /// What Command.AddControl returns; Picture is passed as a VARIANT like Window.SetTabPicture's.
    /// </summary>
    [Guid("E11C7CE2-8641-4183-9458-309C6A201CDD")]
    [ComImport]
    public interface CommandBarButton : CommandBarControl, _IVsMsoOleAccDispObj, IAccessible
    {
        MsoButtonStyle Style { [DispId(1610940426)]get; [DispId(1610940426)][param: In]set; }
        object Picture { [DispId(1610940430)][return: MarshalAs(UnmanagedType.IDispatch)]get; [DispId(1610940430)][param: In][param: MarshalAs(UnmanagedType.IDispatch)]set; }
    }
}
