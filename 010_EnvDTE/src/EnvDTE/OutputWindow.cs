namespace EnvDTE {
    using System.Reflection;
    using System.Runtime.InteropServices;


    /// <summary>
    /// The Object of the window captioned "Output".
    /// </summary>
    [ComImport]
    [Guid("EAB0A63D-C3A8-496E-9ACF-A82CEF6A43B3")]
    public interface OutputWindow {

        [DispId(3)]
        Window Parent {
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(4)]
        OutputWindowPanes OutputWindowPanes {
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    /// <summary>
    /// Item takes a pane name or a 1-based number and throws when there is no such pane.
    /// </summary>
    [ComImport]
    [Guid("B02CF62A-9470-4308-A521-9675FBA395AB")]
    [DefaultMember("Item")]
    public interface OutputWindowPanes : System.Collections.IEnumerable {

        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        OutputWindowPane Add([In()] [MarshalAs(UnmanagedType.BStr)] string Name);

        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        OutputWindowPane Item([In()] [MarshalAs(UnmanagedType.Struct)] object index);
    }

    [ComImport]
    [Guid("FFC9DFC4-61CA-4B0C-83C2-0703A24F5C16")]
    [DefaultMember("Name")]
    public interface OutputWindowPane {

        [DispId(5)]
        void OutputString([In()] [MarshalAs(UnmanagedType.BStr)] string Text);

        [DispId(7)]
        void Activate();
    }
}
