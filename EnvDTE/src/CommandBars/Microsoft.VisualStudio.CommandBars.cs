/*
 * COM interop declarations for the host's command bars, through which a caller places and edits
 * menu and toolbar controls. A CommandBar's Controls collection creates controls through Add, and
 * each CommandBarControl can then be captioned, shown or hidden, grouped or deleted. A
 * CommandBarPopup is a control that carries its own CommandBar and Controls, so the same Add
 * pattern nests submenus. Each DispId names the host member to call, so changing one redirects the
 * call.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using Accessibility;

namespace Microsoft.VisualStudio.CommandBars
{
    /// <summary>
    /// The numbers are read by the host as they are and are not consecutive, so keep each explicit
    /// value unchanged when editing the list.
    /// </summary>
    public enum MsoButtonStyle
    {
        msoButtonAutomatic = 0,
        msoButtonIcon = 1,
        msoButtonCaption = 2,
        msoButtonIconAndCaption = 3,
        msoButtonIconAndWrapCaption = 7,
        msoButtonIconAndCaptionBelow = 11,
        msoButtonWrapCaption = 14,
        msoButtonIconAndWrapCaptionBelow = 15,
    }
    /// <summary>
    /// Each value is sent to the host as a plain number; the explicit assignments keep the meaning
    /// fixed even if members are reordered.
    /// </summary>
    public enum MsoControlType
    {
        msoControlCustom = 0,
        msoControlButton = 1,
        msoControlEdit = 2,
        msoControlDropdown = 3,
        msoControlComboBox = 4,
        msoControlButtonDropdown = 5,
        msoControlSplitDropdown = 6,
        msoControlOCXDropdown = 7,
        msoControlGenericDropdown = 8,
        msoControlGraphicDropdown = 9,
        msoControlPopup = 10,
        msoControlGraphicPopup = 11,
        msoControlButtonPopup = 12,
        msoControlSplitButtonPopup = 13,
        msoControlSplitButtonMRUPopup = 14,
        msoControlLabel = 15,
        msoControlExpandingGrid = 16,
        msoControlSplitExpandingGrid = 17,
        msoControlGrid = 18,
        msoControlGauge = 19,
        msoControlGraphicCombo = 20,
        msoControlPane = 21,
        msoControlActiveX = 22,
        msoControlSpinner = 23,
        msoControlLabelEx = 24,
        msoControlWorkPane = 25,
        msoControlAutoCompleteCombo = 26,
    }
    /// <summary>
    /// ComImport means no C# class implements this; the runtime forwards calls to the host object
    /// whose interface has this Guid.
    /// </summary>
    [Guid("D27B4DFE-351C-4AD4-9211-F49BEC19106D")]
    [ComImport]
    public interface CommandBar : _IVsMsoOleAccDispObj, IAccessible
    {
        CommandBarControls Controls { [DispId(1610874883)][return: MarshalAs(UnmanagedType.Interface)] get; }
    }
    [Guid("43FD5911-7BAC-4BDC-AB6C-2DE65B5C0233")]
    [ComImport]
    public interface CommandBarControl : _IVsMsoOleAccDispObj, IAccessible
    {
        string Caption { [DispId(1610874883)][return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1610874883)][param: In][param: MarshalAs(UnmanagedType.BStr)]set; }
        [DispId(1610874887)]
        void Delete([In][Optional][MarshalAs(UnmanagedType.Struct)] object Temporary);
        bool Visible { [DispId(1610874921)]get; [DispId(1610874921)][param: In]set; }
        bool BeginGroup { [DispId(1610874880)]get; [DispId(1610874880)][param: In]set; }
    }
    [Guid("9F0A2735-2303-4E7B-82A9-21101530B842")]
    [DefaultMember("Item")]
    [ComImport]
    public interface CommandBarControls : _IVsMsoDispObj, IEnumerable
    {
        /// <summary>
        /// All five arguments are optional VARIANTs, so a caller may pass only some of them; the
        /// call returns the new control.
        /// </summary>
        [DispId(1610809344)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CommandBarControl Add([In][Optional][MarshalAs(UnmanagedType.Struct)] object Type, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Id, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Parameter, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Before, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Temporary);
        int Count { [DispId(1610809345)]get; }
        /// <summary>
        /// DispId -4 is the standard COM enumerator id; the custom marshaler wraps the returned
        /// IEnumVARIANT as an IEnumerator so foreach works, and new hides the inherited IEnumerable
        /// member.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
    }
    [Guid("AAD0C7E1-12EB-4271-9538-2C91B460012B")]
    [ComImport]
    public interface CommandBarPopup : CommandBarControl, _IVsMsoOleAccDispObj, IAccessible
    {
        /// <summary>
        /// Controls added to a popup go through its own Controls collection, not the parent bar's.
        /// </summary>
        CommandBar CommandBar { [DispId(1610940416)][return: MarshalAs(UnmanagedType.Interface)]get;}
        CommandBarControls Controls { [DispId(1610940417)][return: MarshalAs(UnmanagedType.Interface)]get;}
    }
}
