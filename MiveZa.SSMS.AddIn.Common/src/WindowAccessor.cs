using EnvDTE;
using EnvDTE80;
using SqlSharp.Util;

namespace MiveZa.VS.Extensions.Common
{
    /// <summary>
    /// Finds and creates the host's windows through SqlSharp.Util.WindowHelper, which works on
    /// SSMS's ServiceCache.ExtensibilityModel and its first add-in; Windows and AddIn are not read.
    /// </summary>
    public class WindowAccessor : IWindowAccessor
    {
        public Windows2 Windows { get; set; }

        public AddIn AddIn { get; set; }

        public Window FindWindowByGuid(string guid) => WindowHelper.FindWindowByGuid(guid);

        public Window FindWindowByCaption(string caption) => WindowHelper.FindWindowByCaption(caption);

        public object AddWindow(WindowInfo window) => WindowHelper.AddWindow(window);

        public void WriteToOutputWindow(string paneName, string message) => WindowHelper.WriteToOutputWindow(paneName, message);
    }
}
