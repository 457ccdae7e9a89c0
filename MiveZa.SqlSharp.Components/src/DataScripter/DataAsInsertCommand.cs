/*
 * Shows DataAsInsertWizard for the Context table and its connection string. It opens the wizard's
 * Sql text in a new document only when the dialog closes with OK.
 */
using System.Data.SqlClient;
using System.Windows.Forms;
using MiveZa.Database.Objects;
using MiveZa.SSMS.AddIn.Common;
using SqlSharp.Util;
using SqlSharp.Util.Cache;

namespace MiveZa.SqlSharp.Components.DataScripter
{
    using MiveZa.Data;

    public class DataAsInsertCommand :IObjectContextCommand
    {
        public void Execute(object arg=null)
        {
            var context = Context;
            Table table = DbObjectLoader.GetTable(context);
            
            var wizard = new DataAsInsertWizard(table, context.ConnectionString); 
            if (wizard.ShowDialog() != DialogResult.OK)
                return;

            SsmsAccessorFactory.DocumentAccessor.NewDocument(wizard.Sql);
        }

        public DbObjectContext Context { get; set; }
    }
}
