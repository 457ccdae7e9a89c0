using EnvDTE;
using EnvDTE80;

namespace MiveZa.VS.Extensions.Common
{
    /// <summary>
    /// Finds and creates the host's windows through its Windows collection, for the add-in AddIn.
    /// </summary>
    public class WindowAccessor : IWindowAccessor
    {
        public Windows2 Windows { get; set; }

        public AddIn AddIn { get; set; }

        /// <summary>
        /// DTE window collections are 1-based, hence the loop from 1 to Count.
        /// </summary>
        public Window FindWindowByGuid(string guid)
        {
            for (var i = 1; i <= Windows.Count; i++)
            {
                if (Windows.Item(i).ObjectKind == guid)
                    return Windows.Item(i);
            }
            return null;
        }

        public Window FindWindowByCaption(string caption)
        {
            for (var i = 1; i <= Windows.Count; i++)
            {
                if (Windows.Item(i).Caption == caption)
                    return Windows.Item(i);
            }
            return null;
        }

        /// <summary>
        /// Returns the control hosted by the new window.
        /// </summary>
        public object AddWindow(WindowInfo window)
        {
            object control = null;
            var toolWindow = Windows.CreateToolWindow2(AddIn, window.AssemblyLocation, window.ClassName, window.Caption, window.Guid, ref control);
            toolWindow.Visible = true;
            if (window.Picture != null)
                toolWindow.SetTabPicture(window.Picture);
            // Document-style windows stay docked and unlinked; size and linking apply only to tool
            // windows.
            if (window.IsDocument)
            {
                toolWindow.IsFloating = false;
                toolWindow.Linkable = false;
            }
            else
            {
                if (window.Width > 0)
                    toolWindow.Width = window.Width;
                if (window.Height > 0)
                    toolWindow.Height = window.Height;
                if (window.LinkToWindow != null)
                    Windows.CreateLinkedWindowFrame(window.LinkToWindow, toolWindow, vsLinkedWindowType.vsLinkedWindowTypeTabbed);
            }
            return control;
        }

        public void WriteToOutputWindow(string paneName, string message)
        {
            var output = (OutputWindow) Windows.Item("Output").Object;
            OutputWindowPane pane;
            // Item throws when the pane does not exist, so the catch creates it.
            try
            {
                pane = output.OutputWindowPanes.Item(paneName);
            }
            catch
            {
                pane = output.OutputWindowPanes.Add(paneName);
            }
            output.Parent.AutoHides = false;
            output.Parent.Activate();
            pane.Activate();
            pane.OutputString(message + "\r\n");
        }
    }
}
