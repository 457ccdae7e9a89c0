/*
 * Opens the Find Object tool window, which hosts FindControl, for the server of the selected
 * Object Explorer node. It needs a node context with both a connection string and a database;
 * without them it shows an error box. The fixed Guid keeps the window to a single instance, so a
 * later run activates the existing window.
 */
using System.Reflection;
using System.Windows.Forms;
using MiveZa.SSMS.AddIn.Common;
using SqlSharp.Util;
using WindowHelper = MiveZa.SSMS.AddIn.Common.WindowHelper;
using MiveZa.VS.Extensions.Common.Commands;
using VsShell = MiveZa.VS.Extensions.Common;

namespace MiveZa.SqlSharp.Components.ObjectFinder
{
    public class FindObjectCommand : ICommand
    {
        public const string Guid = "{35F56F0D-4D0D-433C-9061-6C51639E3B2D}";

        public void Execute(object arg=null)
        {
            var context = SsmsAccessorFactory.ObjectExplorerAccessor.GetSelectedNodeContext();
            if (null == context || string.IsNullOrEmpty(context.ConnectionString) ||
                string.IsNullOrEmpty(context.Database))
            {
                MessageBox.Show("Select a database in the Object Explorer first", Settings.ProductName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // An existing window is only activated, so its caption keeps the server it was first
            // opened for, even when a node on another server is now selected.
            var window = WindowHelper.FindWindowByGuid(Guid);
            if (window != null)
            {
                window.Activate();
                return;
            }

            var wi = new VsShell.WindowInfo()
                         {
                             AssemblyLocation = Assembly.GetExecutingAssembly().Location,
                             ClassName = typeof(FindControl).FullName,
                             Caption = "Find Object - "+context.Server,
                             Width = 450, Height = 350,
                             Guid = Guid
                         };

            WindowHelper.AddWindow(wi);
        }
    }
}
