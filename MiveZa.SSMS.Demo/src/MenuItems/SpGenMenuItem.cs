/*
 * Generates stored-procedure SQL for the table named in the parent's context path and writes it
 * into a new blank SQL script. A click reads the table through MsSql and serializes it, with its
 * server and database names, to XML. That XML is then transformed with the XSLT template chosen by
 * the clicked entry's Tag.
 */
using System;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MiveZa.Database.Core;
using MiveZa.Database.MsSql;
using MiveZa.Database.Objects;
using MiveZa.Xml;
using EnvDTE;
using Microsoft.SqlServer.Management.UI.VSIntegration;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using Microsoft.SqlServer.Management.UI.VSIntegration.Editors;
using MiveZa.SqlSharp.CodeGen;
using SqlSharp.Util;

namespace MiveZa.SSMS.Demo.MenuItems
{
    public class SpGenMenuItem :ToolsMenuItemBase ,IWinformsMenuHandler
    {
        public SpGenMenuItem()
        {
            Text = "Generate Stored Generate";
        }

        /// <summary>
        /// Builds one top-level item whose four children share ItemClick; each child's Tag, not its
        /// display text, picks the template, so Tag "Paging" leads to Sp_Paging.xslt.
        /// </summary>
        public ToolStripItem[] GetMenuItems()
        {
            ToolStripMenuItem taskMenu = new ToolStripMenuItem(Text);
            ToolStripMenuItem miInsert = new ToolStripMenuItem("INSERT");
            miInsert.Tag = "Insert";
            miInsert.Click += new EventHandler(ItemClick);
            taskMenu.DropDownItems.Add(miInsert);
            ToolStripMenuItem miUpdate= new ToolStripMenuItem("UPDATE");
            miUpdate.Tag = "Update";
            miUpdate.Click += new EventHandler(ItemClick);
            taskMenu.DropDownItems.Add(miUpdate);
            ToolStripMenuItem miSelect = new ToolStripMenuItem("SELECT");
            miSelect.Tag = "Select";
            miSelect.Click += new EventHandler(ItemClick);
            taskMenu.DropDownItems.Add(miSelect);
            ToolStripMenuItem miPaging = new ToolStripMenuItem("PAGING");
            miPaging.Tag = "Paging";
            miPaging.Click += new EventHandler(ItemClick);
            taskMenu.DropDownItems.Add(miPaging);
            return new ToolStripItem[] { taskMenu };
        }

        void ItemClick(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            // Only a context of the form
            // Server[@Name='S1']/Database[@Name='Sales']/Table[@Name='Order' and @Schema='dbo']
            // matches, giving Server S1, Database Sales and Table Order; any other path makes the
            // click do nothing.
            Regex regex = new Regex(@"^Server\[@Name='(?<Server>[^']*)'\]/Database\[@Name='(?<Database>[^']*)'\]/Table\[@Name='(?<Table>[^']*)' and @Schema='(?<Schema>[^']*)'\]$");
            Match match = regex.Match(Parent.Context);
            if(match.Success)
            {
                DbObjectContext dbObjectContext = new DbObjectContext();
                dbObjectContext.Server = match.Groups["Server"].Value;
                dbObjectContext.Database = match.Groups["Database"].Value;
                dbObjectContext.Name = match.Groups["Table"].Value;
                // SqlClient keeps the last value of a repeated keyword, so the appended Database
                // setting replaces any database already named in the parent connection string.
                dbObjectContext.ConnectionString = Parent.Connection.ConnectionString + ";Database=" + match.Groups["Database"].Value;
                var msSql = new Database.MsSql.MsSql(dbObjectContext.ConnectionString);
                var table = msSql.GetTable(dbObjectContext.Name);
                var codeInfo = new CodeInfo<Table>(table, dbObjectContext.Server, dbObjectContext.Database);
                var objectXml = codeInfo.GetXmlStringFromObject();
                var templatePath = GetSpTemplatePath(item.Tag.ToString());
                var code = Util.CodeGenerator.GenerateFromFile(templatePath, objectXml);
                // Opening the blank script first makes it the active document, so the code goes
                // into that new editor rather than into whatever was open before.
                ServiceCache.ScriptFactory.CreateNewBlankScript(ScriptType.Sql);
                TextDocument textDocument = (TextDocument)ServiceCache.ExtensibilityModel.Application.ActiveDocument.Object(null);
                textDocument.EndPoint.CreateEditPoint().Insert(code);
            }
        }

        /// <summary>
        /// Joins the add-in root with a fixed subfolder; commandName "Insert" gives
        /// AddinRoot\InnerTemplate\Table\Sql\Sp_Insert.xslt.
        /// </summary>
        public string GetSpTemplatePath(string commandName)
        {
            return string.Format(@"{0}\InnerTemplate\Table\Sql\Sp_{1}.xslt", Paths.AddinRoot, commandName);
        }

        public override object Clone()
        {
            return new SpGenMenuItem();
        }

        /// <summary>
        /// Left empty; generation runs from the submenu click handlers instead.
        /// </summary>
        protected override void Invoke()
        {
            
        }
    }
}
