/*
 * A WinForms user control that searches the databases of the server selected in Object Explorer
 * for tables, views, stored procedures and functions by name, and opens what the user picks. On
 * load it takes the selected node's context, fills the database box from that server, and then
 * follows later node changes. A search loads every object list of the chosen database, keeps those
 * whose name holds the keywords, and fills the list view. A double-click opens a table schema
 * window for a table, or a new script document for any other object. Derived classes can preset
 * the type filter, lock the database and supply their own results.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MiveZa.Database.Core;
using MiveZa.Database.MsSql;
using MiveZa.Database.Objects;
using MiveZa.SqlSharp.Components.SchemaDoc;
using MiveZa.SSMS.AddIn.Common;
using MiveZa.SSMS.Interface;
using MiveZa.VS.Extensions.Common;
using SqlSharp.Util;
using WindowHelper = MiveZa.SSMS.AddIn.Common.WindowHelper;

namespace MiveZa.SqlSharp.Components.ObjectFinder
{
    [ComVisible(true)]
    public partial class FindControl : UserControl
    {
        protected const string FindObjectSql =
    @"SELECT id, name, xtype,schemaName,definition
        from (
         SELECT a.id, a.name, a.xtype,c.definition,b.name schemaName,  
         (case a.xtype 
        when 'U' then 1
        when 'V' then 2
        when 'P' then 3
        when 'FN' then 4
        when 'TF' then 5
        else 99
        end  
        ) as SortNo
        FROM  {0}.sys.sysobjects  a
        join {0}.sys.sysusers  b on  a.uid=b.uid
        left outer     JOIN  {0}.sys.sql_modules  c
        ON  a.id = c.object_id 
        WHERE (c.definition LIKE @search or a.name  LIKE @search)
        and a.xtype in ({1})
        ) t 
        ORDER BY SortNo
         ";

        /// <summary>
        /// Object Explorer context of the last selected node that had one; it supplies the server,
        /// connection string and schema for searches.
        /// </summary>
        protected DbObjectContext DbNode;
        /// <summary>
        /// Database, loaded objects and connection string of the last Search; the double-click
        /// handlers read them back.
        /// </summary>
        string _database;
        MiveZa.Database.Objects.Database _db;
        string _connString;

        public FindControl()
        {
            InitializeComponent();
        }

        protected string Keywords
        {
            get { return txtKeywords.Text.Trim(); }
        }

        void chb_CheckedChanged(object sender, EventArgs e)
        {
            var chb = sender as CheckBox;
            // Re-checking below raises this event again with Checked true, which returns here and
            // ends the loop.
            if (chb.Checked)
                return;
            // Unchecking the last checked box is undone, so at least one object type always stays
            // in the filter.
            var noChecked = gbFilter.Controls.OfType<CheckBox>().All(box => box.Checked == false);
            if (noChecked)
            {
                MessageBoxHelper.ShowWarningMessageBox("At least one option required.", Settings.ProductName);
                chb.Checked = true;
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible)
                txtKeywords.Select();
        }

        void UpdateObjectExplorerInfo()
        {
            // A node with no database in its context, such as a folder, keeps the last one.
            DbNode = SsmsAccessorFactory.ObjectExplorerAccessor.GetSelectedNodeContext() ?? DbNode;
        }

        void BindingDbs()
        {
            // Lists the databases of DbNode's server and preselects the node's own database. If no
            // name matches, the first entry is chosen; for example [master, model, Sales] with
            // node database Sales selects index 2.
            var db = new MsSql(DbNode.ConnectionString);
            db.GetDatabases();
            dbBox.Items.Clear();
            int i = 0, selectedIndex = 0;
            db.InnerDBs.ToList().ForEach(m =>
                                         {
                                             dbBox.Items.Add(m);
                                             if (m == DbNode.Database)
                                                 selectedIndex = i;
                                             i++;
                                         });
            dbBox.SelectedIndex = selectedIndex;
        }

        string ChangeDb(string connectionString, string db)
        {
            // Swaps the Database key for the chosen one, or appends it when the key is absent.
            // Example: "Server=s;Database=master;Integrated Security=true" with "Sales" gives
            // "Server=s;Database=Sales;Integrated Security=true", and "Server=s;" gives
            // "Server=s;Database=Sales;".
            if (Regex.IsMatch(connectionString, @"Database=[^;]*;?"))
            {
                connectionString = Regex.Replace(connectionString, @"Database=[^;]*;?", string.Format("Database={0};", db),
                                                 RegexOptions.IgnoreCase);
                return connectionString;
            }
            connectionString += string.Format(@"Database={0};", db);
            return connectionString;
        }

        protected virtual void Search()
        {
            // An empty box means no database list could be filled, so there is nothing to search.
            _database = dbBox.Text.Trim();
            if (string.IsNullOrEmpty(_database))
            {
                MessageBoxHelper.ShowErrorMessageBox("Select a database in the Object Explorer first.", Settings.ProductName);
                return;
            }
            _connString = ChangeDb(DbNode.ConnectionString, _database);
            // Every table (with columns), view, procedure and function is loaded and kept in _db,
            // so the table window opened on double-click can reuse the loaded table.
            var db = new MsSql(_connString);
            _db = new MiveZa.Database.Objects.Database
            {
                Tables = db.GetTables(TableItemOptions.Column),
                Views = db.GetViews(),
                Procedures = db.GetProcedures(),
                Functions = db.GetFunctions(),
            };
             
            // Matching is a case-insensitive substring test on the untrimmed text, so empty
            // keywords list every object of the checked types. Results are added in type order:
            // tables, views, procedures, functions.
            string keywords = txtKeywords.Text.ToLower();

            if (chbTable.Checked)
            {
                var tables = _db.Tables.Where(m => m.Name.ToLower().Contains(keywords));
                foreach (var item in tables)
                {
                    var result = new ResultItem
                                     {
                                         Text = item.Name,
                                         Type = ShortObjectTypes.U.ToString()
                                     };
                    listViewResults.Items.Add(result);
                }  
            }

            if (chbView.Checked)
            {
                var views = _db.Views.Where(m => m.Name.ToLower().Contains(keywords));
                foreach (var item in views)
                {
                    var result = new ResultItem
                    {
                        Text = item.Name,
                        Type = ShortObjectTypes.V.ToString()
                    };
                    listViewResults.Items.Add(result);
                }
            }

            if (chbSP.Checked)
            {
                var sps = _db.Procedures.Where(m => m.Name.ToLower().Contains(keywords));
                foreach (var item in sps)
                {
                    var result = new ResultItem
                    {
                        Text = item.Name,
                        Type = ShortObjectTypes.P.ToString()
                    };
                    listViewResults.Items.Add(result);
                }
            }

            // Every function is tagged FN, whether it is scalar or table-valued.
            if (chbFunc.Checked)
            {
                var functions = _db.Functions.Where(m => m.Name.ToLower().Contains(keywords));
                foreach (var item in functions)
                {
                    var result = new ResultItem
                    {
                        Text = item.Name,
                        Type = ShortObjectTypes.FN.ToString()
                    };
                    listViewResults.Items.Add(result);
                }
            }
        }

        /// <summary>
        /// Appends without clearing, so a derived class can show its own results in place of or
        /// after Search.
        /// </summary>
        protected void BindItems(IEnumerable<ResultItem> items)
        {
            foreach (var item in items)
            {
                listViewResults.Items.Add(item);
            }
        }

        protected void Limits(IEnumerable<ShortObjectTypes> types)
        {
            // A box is checked only when its Tag equals one of the mapped names, so the mapper's
            // output must match the designer Tags: Table, View, StoredProcedure,
            // UserDefinedFunction. The filter and its toolbar button are then hidden, so the user
            // can't change the preset.
            var typeList = types.Select(m => ObjectTypeMapper.ToSqlObjectType(m)).ToList();
            foreach (Control ctl in gbFilter.Controls)
            {
                if (ctl is CheckBox)
                {
                    var checkbox = ctl as CheckBox;
                    checkbox.Checked = false;
                    foreach (string type in typeList)
                    {
                        if (checkbox.Tag.ToString() == type)
                        {
                            checkbox.Checked = true;
                            break;
                        }
                    }
                }
            }
            gbFilter.Visible = false;
            tsbFilter.Visible = false;

        }

        /// <summary>
        /// Keeps searches on the database already selected in the box.
        /// </summary>
        protected void FixDb()
        {
            dbBox.Enabled = false;
        }

        void toolStripButtonSearch_Click(object sender, EventArgs e)
        {
            // The count is reset first, so if Search returns early the status shows 0 and not the
            // old count.
            listViewResults.Items.Clear();
            toolStripStatusLabelResults.Text = "0";
            Search();
            toolStripStatusLabelResults.Text = listViewResults.Items.Count.ToString();
        }

        void listViewResults_DoubleClick(object sender, EventArgs e)
        {
            // Tables open a schema view window; every other type opens its script.
            if (listViewResults.SelectedItems.Count == 1)
            {
                var item = (ResultItem)listViewResults.SelectedItems[0];
                if (item.Type == "U")
                {
                    var context = new DbObjectContext
                            {
                                Server = DbNode.Server,
                                ConnectionString = _connString,
                                Database = _database,
                                Name = item.Text,
                                Schema = DbNode.Schema
                            };
                    // The schema comes from the Object Explorer node, not from the found object,
                    // and it appears in the window caption.
                    var sqlName = string.Format("{0}.{1}.{2}.{3}", context.Server, context.Database, context.Schema,
                                                     context.Name);

                    var windowInfo = new WindowInfo
                    {
                        AssemblyLocation = Assembly.GetExecutingAssembly().Location,
                        Caption = sqlName,
                        IsDocument = true
                    };
                    var tableView = WindowHelper.NewWindow<TableSchemaView>(windowInfo);
                    if (tableView != null)
                    {
                        // Takes the first table in the loaded list whose name matches exactly.
                        tableView.Table = _db.Tables.FirstOrDefault(m => m.Name == context.Name);
                        tableView.Context = context;
                    }
                }
                else
                {
                    OpenScriptDocument(item);
                }
            }
        }

        private void OpenScriptDocument(ResultItem item)
        {
            // Falls back to the node's connection when _connString is still null, as it is when
            // results came from BindItems before any Search.
            var mssql = new MsSql(_connString ?? DbNode.ConnectionString);
            item.Definition = mssql.GetObjectScript(item.Text, ObjectTypeMapper.ToDbObjectType(item.ShortObjectType));
            // Only the first CREATE PROCEDURE, in any case, becomes ALTER PROCEDURE, so running
            // the script changes the existing procedure. Scripts of other types keep their CREATE
            // text.
            var regex = new Regex(Regex.Escape("CREATE PROCEDURE"), RegexOptions.IgnoreCase);
            string script = regex.Replace(item.Definition, "ALTER PROCEDURE", 1);
            SsmsAccessorFactory.DocumentAccessor.NewDocument(script, ScriptType.SqlPlain);
        }

        void toolStripTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter runs the same clear, search and count steps as the search button.
                toolStripButtonSearch_Click(null, EventArgs.Empty);
            }
        }

        void listViewResults_SizeChanged(object sender, EventArgs e)
        {
            // The single Name column is stretched to the list's client width.
            listViewResults.Columns[0].Width = listViewResults.ClientSize.Width;
        }

        private void tsbFilter_Click(object sender, EventArgs e)
        {
            gbFilter.Visible = !gbFilter.Visible;
        }

        protected string GetFilter()
        {
            // Builds the xtype list for FindObjectSql's {1}; for example, with Table and Function
            // checked it returns 'U','FN','TF'. Function adds both scalar (FN) and table-valued
            // (TF) codes.
            var filter = new List<ShortObjectTypes>();
            if (chbTable.Checked)
                filter.Add(ShortObjectTypes.U);
            if (chbView.Checked)
                filter.Add(ShortObjectTypes.V);
            if (chbSP.Checked)
                filter.Add(ShortObjectTypes.P);
            if (chbFunc.Checked)
            {
                filter.Add(ShortObjectTypes.FN);
                filter.Add(ShortObjectTypes.TF);
            }

            var quoted = filter.Select(e => "'" + e + "'");
            return string.Join(",", quoted.ToArray());
        }

        private void FindControl_Load(object sender, EventArgs e)
        {
            ActiveControl = txtKeywords.Control;
            // DbNode must be set before BindingDbs, which reads its connection string and
            // database.
            UpdateObjectExplorerInfo();
            BindingDbs();
            // ChangeNode refreshes DbNode on each node change; the database box is not refilled.
            SsmsAccessorFactory.ObjectExplorerAccessor.Actions.Add(ChangeNode);
            // Handlers are attached only here, after the designer has checked every box, so that
            // first state doesn't trigger the at-least-one check.
            foreach (Control ctl in gbFilter.Controls)
            {
                if (ctl is CheckBox)
                {
                    var checkbox = ctl as CheckBox;
                    checkbox.CheckedChanged += chb_CheckedChanged;
                }
            }
            gbFilter.Visible = false;
        }

        void ChangeNode(ObjectContextMenuGroup group, object node)
        {
            // Later searches use the new node's connection string with whatever database the box
            // still shows.
            UpdateObjectExplorerInfo();
        }
    }
}
