/*
 * Adds a Truncate menu entry that empties the table named in the parent's context path once the
 * user confirms. The handler parses the database, schema and table from that path and builds a
 * bracket-quoted TRUNCATE TABLE statement. It runs the statement over a connection pointed at the
 * matched database, then shows either success or the error message in a dialog.
 */
using System;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;

namespace MiveZa.SSMS.Demo.MenuItems
{
    public class TruncateTableMenuItem : ToolsMenuItemBase, IWinformsMenuHandler
    {
        public TruncateTableMenuItem()
        {
            Text = "Truncate";
        }

        public ToolStripItem[] GetMenuItems()
        {
            ToolStripMenuItem taskMenu = new ToolStripMenuItem(Text);
            taskMenu.Click += item_Click;
            return new ToolStripItem[] { taskMenu };
        }

        void item_Click(object sender, EventArgs e)
        {
            // Unlike the other groups, Server stops only at ']', so a server name containing an
            // apostrophe still matches; a non-table context returns without prompting.
            var regex = new Regex(@"^Server\[@Name='(?<Server>[^\]]*)'\]/Database\[@Name='(?<Database>[^']*)'\]/Table\[@Name='(?<Table>[^']*)' and @Schema='(?<Schema>[^']*)'\]$");
            {
                Match match = regex.Match(Parent.Context);
                if (!match.Success)
                    return;
                var tableName = match.Groups["Table"].Value;

                // Cancel is the default button, so pressing Enter leaves the data untouched; only
                // OK continues.
                if (MessageBox.Show(string.Format("This operation will clear all data in table [{0}],continue?", tableName), "SQL Sharp Demo", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2)
     != DialogResult.OK)
                    return;
                string databaseName = match.Groups["Database"].Value;
                string connectionString = Parent.Connection.ConnectionString + ";Database=" + databaseName;
                // Doubling "]" keeps the schema and the name inside the brackets, so a]b becomes [a]]b].
                var command = new SqlCommand(string.Format("TRUNCATE TABLE [{0}].[{1}]", match.Groups["Schema"].Value.Replace("]", "]]"), tableName.Replace("]", "]]")));
                using (var connection = new SqlConnection(connectionString))
                {
                    // Failures from Open or ExecuteNonQuery are shown as a message instead of
                    // escaping the click handler, and the using block still closes the connection.
                    try
                    {
                        command.Connection = connection;
                        connection.Open();
                        command.ExecuteNonQuery();
                        MessageBox.Show("Done.", "SQL Sharp Demo", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "SQL Sharp Demo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        public override object Clone()
        {
            return new TruncateTableMenuItem();
        }

        protected override void Invoke()
        {
            
        }
    }
}
