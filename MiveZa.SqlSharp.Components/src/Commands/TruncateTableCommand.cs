/*
 * Asks the user to confirm, then empties the context's table with a TRUNCATE TABLE statement on a
 * new connection built from the context's connection string, and reports success or the error text
 * in a message box.
 */
using MiveZa.Database.Objects;
using MiveZa.SSMS.AddIn.Common;
using SqlSharp.Util;
using System.Data.SqlClient;
using System.Windows.Forms;
using VsShell = MiveZa.VS.Extensions.Common.Commands;

namespace MiveZa.SqlSharp.Components.Commands
{
    using System;



    public class TruncateTableCommand : IObjectContextCommand
    {
        /// <summary>
        /// Must be set before Execute; a null value throws when the name is read.
        /// </summary>
        public DbObjectContext Context { get; set; }

        public void Execute(object arg = null)
        {
            var context = Context;
            string tableName = context.Name;

            // Cancel is the default button, so pressing Enter does not truncate.
            if (MessageBox.Show($"This operation will clear all data in table [{tableName}],continue?", Settings.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) !=
                DialogResult.OK)
            {
                return;
            }

            string connStr = context.ConnectionString;
            // Closing brackets are doubled so that the schema and the name each stay one bracketed
            // identifier. A null one becomes "[]".
            var cmd = new SqlCommand($"TRUNCATE TABLE [{(context.Schema ?? string.Empty).Replace("]", "]]")}].[{(tableName ?? string.Empty).Replace("]", "]]")}]");
            using (var conn = new SqlConnection(connStr))
            {
                // Failures from opening or executing are shown as the exception message instead of
                // propagating, and the using block still closes the connection.
                try
                {
                    cmd.Connection = conn;
                    conn.Open();

                    // The returned row count is not used.
                    cmd.ExecuteNonQuery();
                    MessageBoxHelper.ShowMessageBox("Done.", Settings.ProductName, MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    MessageBoxHelper.ShowErrorMessageBox(ex.Message, Settings.ProductName);
                }
            }
        }


    }
}
