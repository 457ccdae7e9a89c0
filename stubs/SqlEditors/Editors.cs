// SSMS stand-in: query windows (the script factory and the query editor with its results).
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.SqlServer.Management.Smo.RegSvrEnum;

namespace Microsoft.SqlServer.Management.UI.VSIntegration.Editors
{
    public enum ScriptType
    {
        Sql
    }

    public class WndConnectionInfo
    {
        public UIConnectionInfo UIConnectionInfo { get; set; }
    }

    /// <summary>
    /// Opens query windows; the host says which one is active.
    /// </summary>
    public abstract class ScriptFactory
    {
        /// <summary>
        /// The connection of the active query window, or null when it has none.
        /// </summary>
        public abstract WndConnectionInfo CurrentlyActiveWndConnectionInfo { get; }

        /// <summary>
        /// Opens an empty query window on the connection and makes it the active document.
        /// </summary>
        public abstract void CreateNewBlankScript(ScriptType scriptType, UIConnectionInfo connection, IDbConnection dbConnection);

        public void CreateNewBlankScript(ScriptType scriptType)
        {
            CreateNewBlankScript(scriptType, null, null);
        }

        /// <summary>
        /// The active document's view (a query window's SqlScriptEditorControl), or null.
        /// </summary>
        protected abstract object GetCurrentlyActiveFrameDocView(object monitorSelection, bool checkDocView, object frame);
    }

    /// <summary>
    /// A query window: the text above, and below it the result sets of the last run and its
    /// messages.
    /// </summary>
    public class SqlScriptEditorControl : UserControl
    {
        private readonly DisplaySQLResultsControl m_sqlResultsControl = new DisplaySQLResultsControl();

        public SqlScriptEditorControl(UIConnectionInfo connection)
        {
            Connection = connection;
            var split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            split.Panel1.Controls.Add(Editor);
            split.Panel2.Controls.Add(m_sqlResultsControl);
            Controls.Add(split);
            // SSMS's editor breaks lines with "\r\n"; Mono's text box stores a typed Enter as "\n".
            Editor.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    Editor.SelectedText = "\r\n";
                    e.SuppressKeyPress = true;
                }
            };
        }

        public UIConnectionInfo Connection { get; }

        public TextBox Editor { get; } = new TextBox { Dock = DockStyle.Fill, Multiline = true, AcceptsTab = true, AcceptsReturn = true, WordWrap = false, ScrollBars = ScrollBars.Both, Font = new Font(FontFamily.GenericMonospace, 10) };

        /// <summary>
        /// Runs the selection, or the whole text when nothing is selected, batch by batch (GO
        /// lines split them), and shows each result set in a grid.
        /// </summary>
        public void Execute()
        {
            m_sqlResultsControl.Clear();
            var messages = m_sqlResultsControl.Messages;
            var sql = Editor.SelectionLength > 0 ? Editor.SelectedText : Editor.Text;
            try
            {
                using (var connection = new SqlConnection(ConnectionString()))
                {
                    connection.InfoMessage += (s, e) => messages.AppendText(e.Message + Environment.NewLine);
                    connection.Open();
                    foreach (var batch in Regex.Split(sql, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                    {
                        if (batch.Trim().Length == 0)
                        {
                            continue;
                        }
                        var results = new DataSet();
                        new SqlDataAdapter(new SqlCommand(batch, connection)).Fill(results);
                        foreach (DataTable table in results.Tables)
                        {
                            m_sqlResultsControl.Add(table);
                            messages.AppendText($"({table.Rows.Count} rows affected){Environment.NewLine}");
                        }
                    }
                }
                messages.AppendText("Commands completed successfully.");
            }
            catch (Exception ex) when (ex is SqlException || ex is InvalidOperationException)
            {
                messages.AppendText(ex.Message);
                m_sqlResultsControl.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// Built from Connection: Windows authentication when UserName is this machine's user.
        /// </summary>
        private string ConnectionString()
        {
            var builder = new SqlConnectionStringBuilder { DataSource = Connection.ServerName, InitialCatalog = Connection.AdvancedOptions["DATABASE"] ?? "master" };
            if (Connection.UserName == Dns.GetHostName() + @"\" + Environment.UserName)
            {
                builder.IntegratedSecurity = true;
            }
            else
            {
                builder.UserID = Connection.UserName;
                builder.Password = Connection.Password;
            }
            return builder.ConnectionString;
        }
    }
}
