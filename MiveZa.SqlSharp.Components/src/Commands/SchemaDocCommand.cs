/*
 * Produces table documentation for a database through DocWizard. It takes the context from the
 * Context property or, if that is unset, from the selected Object Explorer node. With no argument
 * or false it shows the wizard. With true it writes an .htm file straight into a product folder
 * under the temp path.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MiveZa.Database.Objects;
using MiveZa.SqlSharp.Components.SchemaDoc;
using MiveZa.SSMS.AddIn.Common;
using SqlSharp.Util;
using SqlSharp.Util.Cache;

namespace MiveZa.SqlSharp.Components.Commands
{
    public class SchemaDocCommand : IObjectContextCommand
    {
        public void Execute(object arg = null)
        {
            var context = this.Context ?? SsmsAccessorFactory.ObjectExplorerAccessor.GetSelectedNodeContext();
            if (null == context)
            {
                return;
            }
            List<Table> tables = DbObjectLoader.GetTables(context);
            
            // A null table list shows an error box with the DataInCache text and stops.
            if (null == tables)
            {
                MessageBoxHelper.ShowErrorMessageBox(Language.en_us.DataInCache, Settings.ProductName);
                return;
            }
            var wizard = new Components.SchemaDoc.DocWizard(tables);
            if (arg==null || !(bool)arg)
            {
                wizard.ShowDialog();
                return;
            }

            // Example: server S and database D produce a file named S.D.htm.
            wizard.Output(tables.ToList(), Path.GetTempPath() + @"\" + Settings.ProductName + @"\" + context.Server + "." + context.Database + ".htm");
        }

        public DbObjectContext Context { get; set; }
    }
}
