namespace MiveZa.VS.Extensions.Common
{
    /// <summary>
    /// What a tool or document window shows: the control class and the assembly it lives in, and
    /// how the window is laid out.
    /// </summary>
    public class WindowInfo
    {
        public string AssemblyLocation { get; set; }
        public string ClassName { get; set; }
        public string Caption { get; set; }
        public string Guid { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool IsDocument { get; set; }
        public object Picture { get; set; }
        public EnvDTE.Window LinkToWindow { get; set; }
    }
}
