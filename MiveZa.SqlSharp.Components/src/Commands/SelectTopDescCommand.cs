/*
 * Opens a new SQL script that selects the top Rows rows of the Context table, ordered descending
 * by its primary key columns. It then sends F5 so the editor runs the script.
 */
using System.Windows.Forms;
using MiveZa.Database.Objects;
using MiveZa.SqlSharp.Components;
using MiveZa.SSMS.AddIn.Common;
using SqlSharp.Util;
using SqlSharp.Util.Cache;
using VsShell = MiveZa.VS.Extensions.Common.Commands;
using cInterface = MiveZa.SSMS.Interface;

namespace MiveZa.SqlSharp.Components.Commands
{
    using System.Linq;
    using System.Text;
    

    public class SelectTopDescCommand : IObjectContextCommand
    {
        public SelectTopDescCommand()
        {
            Rows = 100;
            // Text is built once here, so changing Rows later does not update it.
            Text = $"Select Top {Rows} Rows DESC";
        }

        public int Rows { get; set; }

        public string Text { get; set; }
        public DbObjectContext Context { get; set; }



        public void Execute(object arg = null)
        {
            string sql;
            var context = Context;
            Table table = DbObjectLoader.GetTableRealTime(context);
            sql = GetSql(table);
            SsmsAccessorFactory.DocumentAccessor.NewDocument(sql, cInterface.ScriptType.SqlScript);

            // SendKeys goes to whichever window has focus, so this relies on the new document
            // having focus.
            SendKeys.Send("{F5}");
        }

        private  string GetSql(Table table)
        {
            var sb = new StringBuilder();
            sb.AppendFormat("SELECT TOP {0} * FROM {1}", Rows, table.Name);
            sb.AppendLine();
            sb.AppendLine("ORDER BY ");

            var pks =
                table.Columns.Where(m => m.IsPrimaryKey).Select(m => m.Name + " DESC")
                    .ToArray();
            // Example: keys Id and Code give ORDER BY Id DESC,Code DESC. A table without keys
            // falls back to the first column object, written out in its string form.
            if (pks.Length ==0)
            {
                sb.AppendFormat("{0} DESC", table.Columns[0]);

            }
            else
            {
                sb.Append(string.Join(",", pks));
            }

            return sb.ToString();
        }
    }
}
