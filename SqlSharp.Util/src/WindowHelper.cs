/*
 * Finds, creates and writes to windows of the host IDE through the extensibility model in
 * ServiceCache. The find helpers scan the Windows collection and return the first match or null.
 * AddWindow creates a tool window hosting a control class from an assembly, lays it out as either
 * a docked document window or a sized and optionally tabbed one, and returns the hosted control.
 * WriteToOutputWindow writes a line to a named Output pane, creating the pane on first use.
 */
using System.Collections.Generic;
using System.Linq;
using EnvDTE;
using EnvDTE80;
using Microsoft.SqlServer.Management.UI.VSIntegration;
using MiveZa.VS.Extensions.Common;

namespace SqlSharp.Util
{
    public class WindowHelper
    {
        public static Window FindWindowByGuid(string guid)
        {
            var windows = ServiceCache.ExtensibilityModel.Windows;

            // The Windows collection is indexed from 1, so i runs from 1 to Count inclusive.
            for (var i = 1; i <= windows.Count; i++)
            {
                if (windows.Item(i).ObjectKind == guid)
                {
                    return windows.Item(i);
                }
            }

            return null;
        }

        public static Window FindWindowByCaption(string caption)
        {
            var windows = ServiceCache.ExtensibilityModel.Windows;

            for (var i = 1; i <= windows.Count; i++)
            {
                if (windows.Item(i).Caption == caption)
                {
                    return windows.Item(i);
                }
            }

            return null;
        }

        public static Window FindWindow(System.Func<Window, bool> expression)
        {
            // The collection is copied into a list so LINQ FirstOrDefault can apply the predicate
            // and return null when nothing matches.
            var windows = new List<Window>();

            var itemWindows = ServiceCache.ExtensibilityModel.Windows;

            for (var i = 1; i <= itemWindows.Count; i++)
            {
                windows.Add(itemWindows.Item(i));
            }

            return windows.FirstOrDefault(expression);
        }

        public static object AddWindow(WindowInfo window)
        {
            var windows = (Windows2) ServiceCache.ExtensibilityModel.Windows;
            var assemblyLocation = window.AssemblyLocation;
            // The tool window is registered under the first add-in in the collection.
            var addIn = ServiceCache.ExtensibilityModel.AddIns.Item(1);
            object controlObject = null; // will be filled in with the new tool window's control

            // CreateToolWindow2 sets controlObject to the instance of window.ClassName hosted in
            // the new window, which is what the method returns.
            var toolWindow = windows.CreateToolWindow2(addIn, assemblyLocation, window.ClassName, window.Caption, window.Guid, ref controlObject);
            toolWindow.Visible = true;

            if (window.Picture != null)
            {
                toolWindow.SetTabPicture(window.Picture);
            }

            // Document windows are docked and not linkable; width, height and LinkToWindow are
            // ignored for them.
            if (window.IsDocument)
            {
                toolWindow.IsFloating = false;
                toolWindow.Linkable = false;
			} else
            {
                // A zero or negative size leaves the default width or height.
                if (window.Width > 0)
                {
                    toolWindow.Width = window.Width;
                }

                if (window.Height > 0)
                {
					toolWindow.Height = window.Height;   
                }

                if (window.LinkToWindow != null)
                {
				    windows.CreateLinkedWindowFrame(window.LinkToWindow, toolWindow, vsLinkedWindowType.vsLinkedWindowTypeTabbed);   
                }
            }

            return controlObject;
        }
        /// <summary>
        /// write a message to the Output window
        /// </summary>
        /// <param name="message">message to write</param>
        public static void WriteToOutputWindow(string paneName, string message)
        {
            var dte = ServiceCache.ExtensibilityModel.Application;
            var window = dte.Windows.Item("Output");
            var outputWindow = (OutputWindow)window.Object;
            OutputWindowPane panel = null;

            try
            {
                // Item throws when no pane has this name, so the catch creates one.
                panel = outputWindow.OutputWindowPanes.Item(paneName);
            }
            catch
            {
                panel = outputWindow.OutputWindowPanes.Add(paneName);
            }

            // Stops the Output window from auto-hiding and brings it and the pane forward before
            // writing.
            outputWindow.Parent.AutoHides = false;
            outputWindow.Parent.Activate();
            panel.Activate();
            // CR LF is appended so each message ends its own line.
            panel.OutputString(message + "\r\n");
        }
    }
}
