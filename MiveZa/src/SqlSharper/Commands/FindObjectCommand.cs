/*
 * Opens the Find Object tool window for the database selected in Object Explorer, or activates it
 * if it is already open.
 */
using System.Reflection;
using MiveZa.SqlSharp.Components.ObjectFinder;
using MiveZa.VS.Extensions.Common.Commands;
using MiveZa.VS.Extensions.Common;
using SqlSharp.Util;
using System.Windows.Forms;

namespace MiveZa.SqlSharper.Commands
{
    public class FindObjectCommand : ICommand
    {
        public void Execute(object arg = null)
        {
            DbObjectContext context = ObjectExplorerHelper.GetContext();
            // Both a connection string and a database are required; a server-level selection alone
            // shows this error.
            if(context==null || string.IsNullOrEmpty(context.ConnectionString) || string.IsNullOrEmpty(context.Database))
            {
                MessageBox.Show("Select a database in the Object Explorer first",
                                Common.ProductShortName, 
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Lookup by guid keeps a single instance, so an existing window is activated and its
            // caption keeps the server it was first opened with.
            EnvDTE.Window window = WindowHelper.FindWindowByGuid(Controls.Guids.FindObjectView);
            if(window!=null)
            {
                window.Activate();
                return;
            }
            WindowInfo winfo = new WindowInfo();
            // The host creates the control from this assembly path and type name.
            winfo.AssemblyLocation = typeof(FindControl).Assembly.Location;
            winfo.ClassName = typeof(FindControl).FullName;
            winfo.Caption = "Find Object - " + context.Server;
            winfo.Width = 450;
            winfo.Height = 350;
            // Same guid as the lookup above, which lets the next call find this window.
            winfo.Guid = Controls.Guids.FindObjectView;

            WindowHelper.AddWindow(winfo);
        }
    }
}
