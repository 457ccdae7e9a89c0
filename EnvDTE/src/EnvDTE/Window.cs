/*
 * Declares the COM interop interface for an IDE window, letting managed code read and set its
 * caption, size, visibility, docking state and link state, activate it, set its tab picture and
 * reach its hosted object. Every property uses one DispId for both its getter and setter.
 * ObjectKind and Object are read-only.
 */
namespace EnvDTE {
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;


    /// <summary>
    /// ComImport with this Guid binds the type to an existing COM interface. InterfaceIsIDispatch
    /// makes each call resolve through the DispId attributes, so member order here does not affect
    /// dispatch.
    /// </summary>
    [ComImport]
    [Guid("0BEAB46B-4C07-4F94-A8D7-1626020E4E53")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [DefaultMember("Caption")]
    public interface Window {
        
        [DispId(106)]
        bool Visible {
            [DispId(106)]
            get;
            [DispId(106)]
            [param: In()]
            set;
        }
        
        [DispId(105)]
        int Width {
            [DispId(105)]
            get;
            [DispId(105)]
            [param: In()]
            set;
        }
        
        [DispId(107)]
        int Height {
            [DispId(107)]
            get;
            [DispId(107)]
            [param: In()]
            set;
        }
        
        [DispId(122)]
        string ObjectKind {
            [DispId(122)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// Marshalled as IDispatch, so the value arrives as a late-bound COM object that callers
        /// must cast to the interface they need.
        /// </summary>
        [DispId(123)]
        object Object {
            [DispId(123)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        
        [DispId(130)]
        bool Linkable {
            [DispId(130)]
            get;
            [DispId(130)]
            [param: In()]
            set;
        }
        
        [DispId(131)]
        void Activate();
        
        /// <summary>
        /// DispId 0 is the IDispatch default member, matching DefaultMember("Caption") on the
        /// interface.
        /// </summary>
        [DispId(0)]
        string Caption {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(0)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        [DispId(135)]
        bool IsFloating {
            [DispId(135)]
            get;
            [DispId(135)]
            [param: In()]
            set;
        }
        
        [DispId(136)]
        bool AutoHides {
            [DispId(136)]
            get;
            [DispId(136)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// UnmanagedType.Struct on an object parameter marshals the picture as a VARIANT.
        /// </summary>
        [DispId(138)]
        void SetTabPicture([MarshalAs(UnmanagedType.Struct)] object Picture);
    }
}
