/*
 * Finds the template browser's selected folder by loading the studio and editors assemblies from
 * the SSMS root, calling the script factory's non-public active-frame lookup, and reading private
 * members off the result. GetSelectedFolderPath drives the chain: it calls GetTemplateTreeView,
 * which loads both assemblies and stores the studio one in the static field. It then reads
 * SelectedFolder from the tree view and FullPath from that folder. The interface member only
 * forwards to the static reader.
 */
using Microsoft.SqlServer.Management.UI.VSIntegration;
using Microsoft.SqlServer.Management.UI.VSIntegration.Editors;
using System.Reflection;
using System.IO;

namespace SqlSharp.Util
{
	/// <summary>
	/// Reads the template browser's selected folder by reflection over studio assemblies.
	/// </summary>
	public class TemplateBrowserHelper : MiveZa.SSMS.Interface.ITemplateBrowserAccessor
	{
		/// <summary>
		/// Holds the studio assembly, not the editors one, and is replaced on every
		/// GetTemplateTreeView call.
		/// </summary>
		static Assembly _assembly;

		private static readonly byte[] _sqlEditorsToken = MiveZa.SSMS.AddIn.Common.SharedObjects.PublicToken;

		private static string SqlEditorsDllPath
		{
			get
			{
				return Path.Combine(Paths.SsmsRoot, @"Extensions\Application\SqlEditors.dll");
			}
		}

		private static string SqlStudioDllPath
		{
			get
			{
				return Path.Combine(Paths.SsmsRoot, @"Extensions\Application\Microsoft.SqlServer.Management.SqlStudio.dll");
			}
		}

		public static Assembly GetStudioAssembly()
		{
			// Uses the same token bytes as the editors assembly; the loader ignores them anyway.
			return LoadFromAssembly(SqlStudioDllPath, _sqlEditorsToken);
		}

		public static object GetTemplateTreeView()
		{
			// Must run before GetSelectedFolderPath reads types from the shared assembly field.
			_assembly = GetStudioAssembly();

			// The editors assembly is used only to find the ScriptFactory type and is not kept.
			var sqlEditorsAssembly = LoadFromAssembly(SqlEditorsDllPath, _sqlEditorsToken);

			var type = sqlEditorsAssembly.GetType("Microsoft.SqlServer.Management.UI.VSIntegration.Editors.ScriptFactory");
			var method = type.GetMethod(@"GetCurrentlyActiveFrameDocView", BindingFlags.NonPublic | BindingFlags.Instance);

			// The target instance is the cached script factory service, so the reflected method
			// runs against the live editor.
			var docView = method.Invoke(ServiceCache.ScriptFactory, new object[] { ServiceCache.VSMonitorSelection, false, null });

			var toolWindowType = _assembly.GetType("Microsoft.SqlServer.Management.TemplateBrowser.TemplateBrowserToolWindow");
			var templateTreeViewField = toolWindowType.GetField("templateTreeView", BindingFlags.NonPublic | BindingFlags.Instance);

			// Reads the tree view field from the active frame's view, which must be the template
			// browser window.
			return templateTreeViewField.GetValue(docView);
		}

		public static string GetSelectedFolderPath()
		{
			var templateTreeViewValue = GetTemplateTreeView();

			var templateTreeViewClass = _assembly.GetType("Microsoft.SqlServer.Management.TemplateBrowser.TemplateTreeView");
			// SelectedFolder needs non-public flags, while FullPath below is looked up with
			// default flags and so must be public.
			var selectedFolderProperty = templateTreeViewClass.GetProperty("SelectedFolder", BindingFlags.NonPublic | BindingFlags.Instance);

			var selectedFolderValue = selectedFolderProperty.GetValue(templateTreeViewValue, null);

			var folderClass = _assembly.GetType("Microsoft.SqlServer.Management.TemplateBrowser.Folder");
			var fullPathProperty = folderClass.GetProperty("FullPath");

			// If no folder is selected, this read throws instead of returning null, so the method
			// never returns null.
			return fullPathProperty.GetValue(selectedFolderValue, null).ToString();
		}

		private static Assembly LoadFromAssembly(string path, byte[] publicKeyToken)
		{
			var aname = new AssemblyName {Name = path};

			aname.SetPublicKeyToken(publicKeyToken);

			return Assembly.LoadFrom(path);
		}

		string MiveZa.SSMS.Interface.ITemplateBrowserAccessor.GetSelectedFolderPath()
		{
			return GetSelectedFolderPath();
		}
	}
}
