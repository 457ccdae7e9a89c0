/*
 * Static facade over an IWindowAccessor for finding tool windows, adding them and writing to the
 * output window. The static constructor wires the accessor to the host's DTE windows and add-in,
 * so SharedObjects.Host must be available at first use.
 */
using System.Windows.Forms;
using MiveZa.VS.Extensions.Common;
using EnvDTE80;

namespace MiveZa.SSMS.AddIn.Common
{
	public class WindowHelper
	{
		static WindowHelper()
		{
			WindowAccessor = new WindowAccessor();
			WindowAccessor.Windows = (Windows2)SharedObjects.Host.DTE.Windows;
			WindowAccessor.AddIn = SharedObjects.Host.AddIn;
		}

		public static IWindowAccessor WindowAccessor { get; set; }

		public static EnvDTE.Window FindWindowByGuid(string guid)
		{
			return WindowAccessor.FindWindowByGuid(guid);
		}

		public static EnvDTE.Window FindWindowByCaption(string caption)
		{
			return WindowAccessor.FindWindowByCaption(caption);
		}

		public static object AddWindow(WindowInfo window)
		{
			return  WindowAccessor.AddWindow(window);
		}

		public static void WriteToOutputWindow(string paneName, string message)
		{
			WindowAccessor.WriteToOutputWindow(paneName, message);
		}

		/// <summary>
		/// Activates and reuses a window with the same caption if it hosts a T. Otherwise it sets
		/// the class name to T's full name and adds a new window, returning null if the result
		/// isn't a T.
		/// </summary>
		public static T NewWindow<T>(WindowInfo win) where T : UserControl
		{
			var accessor = WindowAccessor;
			var window = accessor.FindWindowByCaption(win.Caption);
			T userControl = null;
			if (window != null)
			{
				window.Activate();
				userControl = window.Object as T;
			}
			if (userControl == null)
			{
				win.ClassName = typeof(T).FullName;
				userControl = accessor.AddWindow(win) as T;
			}
			return userControl;
		}
	}
}
