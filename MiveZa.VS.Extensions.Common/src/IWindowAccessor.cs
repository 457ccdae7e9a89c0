/*
 * Contract for finding tool windows by GUID or caption, adding windows, and writing messages to a
 * named output pane.
 */
using EnvDTE;
using EnvDTE80;

namespace MiveZa.VS.Extensions.Common
{
    public interface IWindowAccessor
    {
        Windows2 Windows { get; set; }
        AddIn AddIn { get; set; }
        Window FindWindowByGuid(string guid);
        Window FindWindowByCaption(string caption);
        object AddWindow(WindowInfo window);
        void WriteToOutputWindow(string paneName, string message);
    }
}
