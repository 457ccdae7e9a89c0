/*
 * Shows the query history for the current connection in a Query History window. It binds the
 * entries that QueryHistoryDictionary selects for that connection string.
 * RefreshQueryHistoryWindow rebinds an already open window, which it finds by caption, so the
 * caption constant ties the two paths together.
 */
using MiveZa.SSMS.AddIn.Common;
using MiveZa.VS.Extensions.Common;
using MiveZa.VS.Extensions.Common.Commands;
using System.Reflection;
using EnvDTE;
using System.Windows.Forms;
using Window = EnvDTE.Window;
using SqlSharp.Util;
using WindowHelper = MiveZa.SSMS.AddIn.Common.WindowHelper;
using Clipboard = System.Windows.Forms.Clipboard;

namespace MiveZa.SqlSharp.Components.QueryHistory
{
    public class QueryHistoryCommand: ICommand
    {
        private const string WindowCaption = "Query History"; 

        public void Execute(object arg = null)
        {
            // Despite the name server, the lookup key is the connection string; with none, nothing
            // opens.
            string server = SsmsAccessorFactory.ConnectionHelper.GetConnString();
            if (string.IsNullOrEmpty(server))
            {
                return;
            }

            var wi = new WindowInfo
            {
                AssemblyLocation = Assembly.GetExecutingAssembly().Location,
                Caption = WindowCaption,
                Picture = Resource.history
            };

            var historyView = WindowHelper.NewWindow<QueryHistoryView>(wi);
            if (null != historyView)
            {
                historyView.Binding(QueryHistoryDictionary.Instance.Select(server));
            }
        }

        public static void RefreshQueryHistoryWindow(string server)
        {
            var window = WindowHelper.FindWindowByCaption(WindowCaption);
            if (window != null)
            {
                // If the window's object is not a QueryHistoryView, the refresh does nothing.
                var control = window.Object as QueryHistoryView;
                if (control != null)
                {
                    control.Binding(QueryHistoryDictionary.Instance.Select(server));
                }
            }
        }
    }
}
