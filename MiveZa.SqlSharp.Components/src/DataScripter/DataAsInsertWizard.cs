/*
 * Lets the user edit a SELECT query against one table, runs it and turns the returned rows into a
 * script of INSERT statements for that table. The constructor fills the query box with a default
 * read of the whole table. It shows the identity checkbox only when the table has an
 * auto-increment column. Clicking OK runs the query and passes the rows, the table metadata and
 * the checkbox state to ScriptDataAsInsertStatements; it then stores the script for the Sql
 * property and closes the dialog, while errors and empty results keep it open. The scripting
 * method is static and can be called without the dialog.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using MiveZa.Data;
using MiveZa.Database.Objects;
using SqlSharp.Util;

namespace MiveZa.SqlSharp.Components.DataScripter
{
    public class DataAsInsertWizard : BaseDialog
    {
        private readonly string _connectionString;
        private readonly Table _table;
        private string _sql;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private TextBox txtSQL;
        private Button button1;
        private Button button2;
        private CheckBox chbIdentity;

        public DataAsInsertWizard(Table table, string connectionString)
        {
            InitializeComponent();
            _table = table;
            _connectionString = connectionString;
            // The default query reads every row without taking shared locks; the name is
            // bracket-escaped, so a table named a]b becomes [a]]b].
            txtSQL.Text = string.Format("SELECT  * FROM [{0}] WITH (NOLOCK)", EscapeName(table.Name));
            // Puts the caret at the end of the query text with nothing selected.
            txtSQL.Select(txtSQL.Text.Length, 0);

            // The checkbox is hidden in the designer, so it appears only for tables with at least
            // one auto-increment column; otherwise it stays unchecked and identity values are left
            // out of the script.
            if (table.Columns.Any(column => column.AutoIncrement))
            {
                chbIdentity.Show();
            }
        }

        /// <summary>
        /// The generated script; it stays null until OK has produced one.
        /// </summary>
        public string Sql
        {
            get { return _sql; }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                // Both buttons are disabled while the query runs; every path that keeps the dialog
                // open enables them again and restores the cursor.
                button1.Enabled = button2.Enabled = false;
                Cursor = Cursors.WaitCursor;
                var db = new DbHelper("System.Data.SqlClient", _connectionString);

                // Only the first result table is scripted; it is renamed after the table so the
                // INSERT targets that table rather than whatever name the query result carries.
                DataTable dt = db.ExecuteDataSet(txtSQL.Text).Tables[0];
                dt.TableName = _table.Name;

                // An empty result would give a script with no INSERT rows, so the dialog stays
                // open and reports it instead.
                if (dt.Rows.Count == 0)
                {
                    button1.Enabled = button2.Enabled = true; 
                    Cursor = Cursors.Default;
                    MessageBoxHelper.ShowErrorMessageBox("The table is empty!", Settings.ProductName);
                    return;
                }

                _sql = ScriptDataAsInsertStatements(dt, _table, chbIdentity.Checked);

                // Setting DialogResult closes the modal dialog; the caller reads Sql afterwards.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                button1.Enabled = button2.Enabled = true;
                Cursor = Cursors.Default;
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Doubles each closing bracket so the name can sit safely inside [ ]; null passes through
        /// unchanged.
        /// </summary>
        private static string EscapeName(string name)
        {
            return name == null ? null : name.Replace("]", "]]");
        }

        /// <summary>
        /// Builds one INSERT per row of dt, named after dt.TableName, with the column list taken
        /// from table.Columns. When includeIdentityColumn is set, the rows are wrapped in SET
        /// IDENTITY_INSERT ON and OFF so explicit identity values are accepted.
        /// </summary>
        public static string ScriptDataAsInsertStatements(DataTable dt, Table table, bool includeIdentityColumn)
        {
            if (dt == null) throw new Exception("data table is null");
            if (string.IsNullOrEmpty(dt.TableName.Trim()))
            {
                throw new Exception("lack table name of DataTable");
            }

            var columnList = new List<string>();
            var identityColumns = new List<int>();
            // i tracks each column's position in table.Columns; identity positions are recorded
            // whether or not they are scripted and are later matched against dt's column
            // positions, so the query's columns must follow the table's column order.
            int i = 0;
            foreach (Column c in table.Columns)
            {
                if (c.AutoIncrement)
                {
                    identityColumns.Add(i);
                    if (!includeIdentityColumn)
                    {
                        i++;
                        continue;
                    }
                }
                columnList.Add(string.Format("[{0}]", EscapeName(c.Name)));
                i++;
            }



            // Example: columns Id (auto-increment) and Name with includeIdentityColumn false give
            // INSERT INTO [T]([Name]), then VALUES(...) on the next line, where {0} is filled with
            // each row's values below.
            var sqlStmt = string.Format("INSERT INTO [{0}]({1})", EscapeName(dt.TableName), string.Join(",", columnList.ToArray()));
            sqlStmt += Environment.NewLine + "VALUES({0});";

            var strSqlStmt = new StringBuilder();

            // To include identity columns in the INSERT statements,
            // do the following first.
            if (includeIdentityColumn)
            {
                strSqlStmt.AppendFormat("SET IDENTITY_INSERT [{0}] ON", EscapeName(dt.TableName));
                strSqlStmt.AppendLine();
            }

            // Create an INSERT statement for each row in the table
            foreach (DataRow row in dt.Rows)
            {
                var values = new List<string>();

                for (var i2 = 0; i2 < dt.Columns.Count; i2++)
                {
                    // Skips the same positions that were left out of the column list, so each
                    // value lines up with its column.
                    if (includeIdentityColumn || !identityColumns.Contains(i2))
                    {
                        string value = string.Empty;

                        if (row.IsNull(i2))
                        {
                            value = "NULL";
                        }
                        else if (dt.Columns[i2].DataType == typeof(int)
                                 || dt.Columns[i2].DataType == typeof(decimal)
                                 || dt.Columns[i2].DataType == typeof(Int64)
                                 || dt.Columns[i2].DataType == typeof(double)
                                 || dt.Columns[i2].DataType == typeof(float)
                                 || dt.Columns[i2].DataType == typeof(byte))
                        {
                            // Numbers use the invariant culture so 1.5 is never written as 1,5.
                            value = Convert.ToString(row[i2], CultureInfo.InvariantCulture);
                        }
                        else if (dt.Columns[i2].DataType == typeof(bool))
                        {
                            // Booleans become 1 or 0, the bit literals SQL Server accepts.
                            value = Convert.ToBoolean(row[i2]) ? "1" : "0";
                        }
                        else if (dt.Columns[i2].DataType == typeof(byte[]))
                        {
                            // Binary becomes a hex literal: bytes 0A and FF give 0x0AFF.
                            value = "0x" + BitConverter.ToString((byte[])row[i2]).Replace("-", string.Empty);
                        }
                        else if (dt.Columns[i2].DataType == typeof(DateTime))
                        {
                            // ISO 8601 reads the same under any language and date format; trailing
                            // zeros of the fraction are left out, so a datetime takes it too.
                            value = string.Format("'{0}'", ((DateTime)row[i2]).ToString("yyyy-MM-ddTHH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            //`'` replace as `''`
                            value = string.Format("'{0}'", row[i2].ToString().Replace("'", "''"));
                        }

                        values.Add(value);
                    }
                }


                // Each statement goes on its own line, with values joined by commas in column
                // order.
                strSqlStmt.AppendFormat(sqlStmt, string.Join(",", values.ToArray()));
                strSqlStmt.AppendLine();
            }
            // OFF is written after the last row so identity insert is turned back off for the
            // session.
            if (includeIdentityColumn)
            {
                strSqlStmt.AppendLine();
                strSqlStmt.AppendFormat("SET IDENTITY_INSERT [{0}] OFF", EscapeName(dt.TableName));
            }

            return strSqlStmt.ToString();
        }

        private void txtSQL_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.A)
            {
                txtSQL.SelectAll();
            }
        }



        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            txtSQL = new System.Windows.Forms.TextBox();
            button1 = new System.Windows.Forms.Button();
            button2 = new System.Windows.Forms.Button();
            chbIdentity = new System.Windows.Forms.CheckBox();
            SuspendLayout();
            // 
            // txtSQL
            // 
            txtSQL.Location = new System.Drawing.Point(29, 22);
            txtSQL.Multiline = true;
            txtSQL.Name = "txtSQL";
            txtSQL.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            txtSQL.Size = new System.Drawing.Size(559, 248);
            txtSQL.TabIndex = 8;
            txtSQL.KeyDown += new KeyEventHandler(txtSQL_KeyDown);
            // 
            // button1
            // 
            button1.Location = new System.Drawing.Point(360, 293);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(75, 23);
            button1.TabIndex = 9;
            button1.Text = "OK";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new EventHandler(button1_Click);
            // 
            // button2
            // 
            button2.CausesValidation = false;
            button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            button2.Location = new System.Drawing.Point(495, 293);
            button2.Name = "button2";
            button2.Size = new System.Drawing.Size(75, 23);
            button2.TabIndex = 10;
            button2.Text = "Cancel";
            button2.UseVisualStyleBackColor = true;
            // 
            // chbIdentity
            // 
            chbIdentity.AutoSize = true;
            chbIdentity.Location = new System.Drawing.Point(41, 293);
            chbIdentity.Name = "chbIdentity";
            chbIdentity.Size = new System.Drawing.Size(156, 16);
            chbIdentity.TabIndex = 11;
            chbIdentity.Text = "SET IDENTITY_INSERT ON";
            chbIdentity.UseVisualStyleBackColor = true;
            chbIdentity.Visible = false;
            // 
            // DataAsInsertWizard
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(624, 339);
            Controls.Add(chbIdentity);
            Controls.Add(button2);
            Controls.Add(button1);
            Controls.Add(txtSQL);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DataAsInsertWizard";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Script Data as Insert Statements";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
