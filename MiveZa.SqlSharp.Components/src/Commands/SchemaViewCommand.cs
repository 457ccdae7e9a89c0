/*
 * Opens a document window captioned server.database.schema.name for the table in Context. It fills
 * that window with the table from DbObjectLoader.GetTableRealTime and with the context itself.
 */
using System.Reflection;
using MiveZa.Database.Objects;
using MiveZa.SqlSharp.Components.SchemaDoc;
using MiveZa.SSMS.AddIn.Common;
using SqlSharp.Util.Cache;
using DbObjectContext = SqlSharp.Util.DbObjectContext;
using VsShell = MiveZa.VS.Extensions.Common;

namespace MiveZa.SqlSharp.Components.Commands
{
    public class SchemaViewCommand : IObjectContextCommand
    {
        public void Execute(object arg = null)
        {
            // Context must be set beforehand; this command has no fallback to the selected node.
            var context = this.Context;

            var tab = string.Format("{0}.{1}.{2}.{3}", context.Server, context.Database, context.Schema, context.Name);
            var wi = new VsShell.WindowInfo()
                {
                    AssemblyLocation = Assembly.GetExecutingAssembly().Location,
                    Caption = tab,
                    IsDocument = true
                };

            var tableSchemaView = WindowHelper.NewWindow<TableSchemaView>(wi);
            var table = DbObjectLoader.GetTableRealTime(context);
            // The table is loaded even when no window comes back, but it is assigned only when
            // NewWindow returned a view.
            if (null != tableSchemaView)
            {
                tableSchemaView.Table = table;
                tableSchemaView.Context = context;
            }
        }

        public DbObjectContext Context { get; set; }
    }
}
