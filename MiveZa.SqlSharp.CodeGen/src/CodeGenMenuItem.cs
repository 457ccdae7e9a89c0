/*
 * Builds a "Generate Code" context menu from XSLT template files, runs the chosen template against
 * metadata for a table, view or stored procedure, and shows the result. Binding loads the
 * configured template folders and builds the menu tree, and each template entry stores its path in
 * its Tag. A click passes that path to GenerateCode. The derived classes parse the node path in
 * Parent.Context, fetch the object's metadata through the connection, serialize it to XML, apply
 * the template into Code, then call ShowCode. The base GenerateCode must run first because
 * ShowCode decides where to display the output from the _fileName it records.
 */
#region

using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MiveZa.CodeGenerator;
using MiveZa.DbObjects;
using MiveZa.SqlSharp.CodeGen.Controls;
using MiveZa.Xml;
using EnvDTE;
using EnvDTE80;
using JacksonSoft;
using Microsoft.SqlServer.Management.UI.VSIntegration;
using Microsoft.SqlServer.Management.UI.VSIntegration.Editors;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using SqlSharp.Framework.AddinControls;
using MenuItem = System.Windows.Forms.MenuItem;

#endregion

namespace MiveZa.SqlSharp.CodeGen
{
    /// <summary>
    /// Base menu item for one object group; subclasses pass their group and override GenerateCode
    /// to supply Code and ObjectName.
    /// </summary>
    public class CodeGenMenuItem : ToolsMenuItemBase, IWinformsMenuHandler
    {
        /// <summary>
        /// Its ToString picks the template subdirectory inside each template folder, and Clone
        /// reuses it.
        /// </summary>
        private readonly ObjectContextMenuGroup _group;
        /// <summary>
        /// Null until Binding runs; BuildMenus then adds no template entries, leaving only the
        /// empty root item.
        /// </summary>
        private List<TemplateFolder> _templateFolders;


        /// <summary>
        /// Output of the last template run; ShowCode does nothing when it is null or empty.
        /// </summary>
        protected string Code;
        protected string ObjectName;

        /// <summary>
        /// Path of the last template chosen; its directory segments decide between the SQL editor
        /// and a tool window, and pick the highlighting.
        /// </summary>
        private string _fileName;
        protected ToolStripMenuItem Item;

        /// <summary>
        /// Parallel to _supportedLang: entry i here is the highlighting used when segment i there
        /// matches, so both arrays need the same order and length.
        /// </summary>
        private readonly string[] _hightLight = {"C#", "VBNet", "PHP", "Java", "HTML", "XML"};

        private readonly string[] _supportedLang = {"CSharp", "VB", "PHP", "Java", "Html", "XML"};


        public CodeGenMenuItem(ObjectContextMenuGroup group)
        {
            Text = "Generate Code";
            _group = group;
        }

        /// <summary>
        /// Reloads the folder list from configuration before building, so changes to the
        /// configuration show up on the next call.
        /// </summary>
        public void Binding()
        {
            _templateFolders = Util.ConfigManager.LoadTemplateFolders();
            BuildMenus();
        }

        /// <summary>
        /// Creates a new root item on each call and drops the old one, so the menu reflects the
        /// template files on disk at that moment.
        /// </summary>
        private void BuildMenus()
        {
            Item = new ToolStripMenuItem(Text);
            if (_templateFolders != null)
                _templateFolders.ForEach(f =>
                {
                    var dir = Util.GetCodeTemplateDir(f.Location, _group.ToString());
                    ToolStripMenuItem parent = Item;

                    // A folder with menu text gets its own submenu, while a folder without one
                    // adds its entries straight under the root.
                    if (!string.IsNullOrWhiteSpace(f.MenuItemText))
                    {
                        parent = new ToolStripMenuItem(f.MenuItemText);
                        Item.DropDownItems.Add(parent);
                    }
                    // If the group's template directory does not exist, GetDirectories throws
                    // DirectoryNotFoundException and menu building stops.
                    List<ToolStripMenuItem> items = BuildMenusFromDir(new DirectoryInfo(dir), f);
                    items.ForEach(m => parent.DropDownItems.Add(m));
                });
        }

        /// <summary>
        /// Recursive: adds one item per directory, named after it, with subdirectories listed
        /// before the .xslt files at that level. An empty directory becomes an item with no
        /// children.
        /// </summary>
        private ToolStripMenuItem BuildMenuFromDir(DirectoryInfo dir, TemplateFolder folder)
        {
            var item = new ToolStripMenuItem(dir.Name);

            //folder
            DirectoryInfo[] subDirs = dir.GetDirectories();
            foreach (DirectoryInfo sdir in subDirs)
            {
                ToolStripMenuItem subitem = BuildMenuFromDir(sdir, folder);
                item.DropDownItems.Add(subitem);
            }
            //file
            FileInfo[] files = dir.GetFiles("*.xslt");
            foreach (FileInfo file in files)
            {
                item.DropDownItems.Add(BuildMenuFromFile(file, folder));
            }
            return item;
        }

        private ToolStripMenuItem BuildMenuFromFile(FileInfo file, TemplateFolder folder)
        {
            // The Tag keeps the full path and owning folder so the click handler can recover them,
            // while the visible text drops the extension, e.g. "Insert.xslt" shows as "Insert".
            var subitem = new ToolStripMenuItem(Path.GetFileNameWithoutExtension(file.Name))
            {
                Tag = new TemplateFile {Location = file.FullName, Folder = folder},
                Image = Resource.templateFile
            };
            subitem.Click += fileItem_Click;
            return subitem;
        }

        /// <summary>
        /// Unlike BuildMenuFromDir, returns the directory's children as a flat list, so the group
        /// directory itself adds no menu level.
        /// </summary>
        private List<ToolStripMenuItem> BuildMenusFromDir(DirectoryInfo dir, TemplateFolder folder)
        {
            var ms = new List<ToolStripMenuItem>();
            //folder
            DirectoryInfo[] subDirs = dir.GetDirectories();
            foreach (DirectoryInfo sdir in subDirs)
            {
                ToolStripMenuItem subitem = BuildMenuFromDir(sdir, folder);
                subitem.Text = sdir.Name;
                ms.Add(subitem);
            }
            //file
            FileInfo[] files = dir.GetFiles("*.xslt");
            foreach (FileInfo file in files)
            {
                ms.Add(BuildMenuFromFile(file, folder));
            }
            return ms;
        }

        protected void GenerateCode(TemplateFile file)
        {
            GenerateCode(file.Location);
        }

        /// <summary>
        /// Only records the path; overrides call this before ShowCode.
        /// </summary>
        protected virtual void GenerateCode(string file)
        {
            _fileName = file;
        }

        protected void ShowCode()
        {
            if (string.IsNullOrEmpty(Code))
            {
                return;
            }
            // A case-insensitive "\sql\" segment anywhere in the template path, e.g.
            // "...\Table\Sql\Insert.xslt", sends the output to a new SQL query editor.
            if (_fileName.IndexOf(@"\sql\", StringComparison.CurrentCultureIgnoreCase) >= 0)
            {
                ShowSql();
            }
            else
            {
                ShowOthers();
            }
        }

        private void ShowSql()
        {
            // The next line takes the active document to be this new script.
            ServiceCache.ScriptFactory.CreateNewBlankScript(ScriptType.Sql);
            TextDocument doc = (TextDocument) ServiceCache.ExtensibilityModel.Application.ActiveDocument.Object(null);

            // Inserts the code at the end of the blank document.
            EditPoint pos = doc.EndPoint.CreateEditPoint();
            pos.Insert(Code);
        }

        /// <summary>
        /// Returns the highlighting for the first language in _supportedLang whose "\name\" segment
        /// occurs in the path, e.g. "...\VB\Entity.xslt" gives "VBNet". Returns an empty string
        /// when nothing matches.
        /// </summary>
        private string GetHighLightName()
        {
            int index = 0;
            foreach (string lang in _supportedLang)
            {
                if (_fileName.IndexOf(@"\" + lang + @"\", StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    return _hightLight[index];
                }
                index++;
            }
            return String.Empty;
        }

        private void ShowOthers()
        {
            // Hosts a CodeWindow control from this assembly in a new tool window. The fresh GUID
            // makes each run open its own window.
            var win2 = (Windows2) ServiceCache.ExtensibilityModel.Windows;
            string path = System.Reflection.Assembly.GetExecutingAssembly().Location;
            string type = typeof (CodeWindow).FullName;
            string uid = string.Format("{{{0}}}", Guid.NewGuid());
            // Takes the first add-in of the collection, whose indexes start at 1.
            AddIn addin = ServiceCache.ExtensibilityModel.AddIns.Item(1);
            // Caption joins object and template names, e.g. "Orders-Insert".
            string caption = string.Format("{0}-{1}", ObjectName,
                                           Path.GetFileNameWithoutExtension(_fileName));
            // Receives the created CodeWindow instance through the ref argument.
            object controlObject = null;
            Window tWin = win2.CreateToolWindow2(addin, path,
                                                 type,
                                                 caption,
                                                 uid,
                                                 ref controlObject);
            tWin.Visible = true;
            tWin.IsFloating = false;
            tWin.Linkable = false;
            var cw = controlObject as CodeWindow;
            string highlight = GetHighLightName();

            // With no matching language, the text is shown without setting highlighting.
            if (!string.IsNullOrEmpty(highlight))
            {
                cw.SetHighlighting(highlight);
            }
            cw.CodeText = Code;
        }


        private void fileItem_Click(object sender, EventArgs e)
        {
            var item = sender as ToolStripMenuItem;
            // Directory items never get this handler, and items without a Tag are ignored.
            if (item == null) return;
            if (item.Tag == null) return;

            GenerateCode(item.Tag as TemplateFile);
        }

        #region Implementation of ICloneable

        /// <summary>
        /// Copies only the group; the new item builds its own menus when Binding or GetMenuItems
        /// runs.
        /// </summary>
        public override object Clone()
        {
            return new CodeGenMenuItem(_group);
        }

        #endregion

        /// <summary>
        /// Left empty because code is generated only through the template entries' Click handlers.
        /// </summary>
        protected override void Invoke()
        {
        }

        public ToolStripItem[] GetMenuItems()
        {
            // Rebuilds the tree each time the host asks, so template files added on disk appear
            // without a restart.
            BuildMenus();

            return new ToolStripItem[] {Item};
        }
    }

    public class TableCodeGenMenuItem : CodeGenMenuItem
    {
        public TableCodeGenMenuItem()
            : base(ObjectContextMenuGroup.Table)
        {
        }

        protected override void GenerateCode(string fileName)
        {
            base.GenerateCode(fileName);
            // Expects a context such as Server[@Name='S']/Database[@Name='D']/Table[@Name='Orders'
            // and @Schema='dbo']; a name containing a quote does not match.
            var regex =
                new Regex(
                    @"^Server\[@Name='(?<Server>[^']*)'\]/Database\[@Name='(?<Database>[^']*)'\]/Table\[@Name='(?<Table>[^']*)' and @Schema='(?<Schema>[^']*)'\]$");
            // Without a match nothing is generated or shown, though _fileName is already updated.
            Match match = regex.Match(Parent.Context);
            if (match.Success)
            {
                string server = match.Groups["Server"].Value;
                string table = match.Groups["Table"].Value;
                ObjectName = table;
                string database = match.Groups["Database"].Value;
                // Appends a Database keyword so the metadata lookup runs in the database named by
                // the context.
                string connectionString = Parent.Connection.ConnectionString + ";Database=" + database;
                MiveZa.DbObjects.Table tbl = global::SqlSharp.Framework.SqlHelper.GetTable(table, connectionString);
                // Wraps the table with its server and database names so templates can use all
                // three from one XML document.
                var codeInfo = new CodeInfo<Table>(tbl, server, database);
                string objectXml =
                    XmlSerializerHelper.GetXmlStringFromObject(codeInfo);
                Code = Util.CodeGenerator.GenerateFromFile(fileName, objectXml);

                ShowCode();
            }
        }
    }

    public class ViewCodeGenMenuItem : CodeGenMenuItem
    {
        public ViewCodeGenMenuItem()
            : base(ObjectContextMenuGroup.View)
        {
        }

        protected override void GenerateCode(string fileName)
        {
            base.GenerateCode(fileName);
            // Same pattern as the table item, with a View step in place of Table.
            var regex =
                new Regex(
                    @"^Server\[@Name='(?<Server>[^']*)'\]/Database\[@Name='(?<Database>[^']*)'\]/View\[@Name='(?<View>[^']*)' and @Schema='(?<Schema>[^']*)'\]$");
            Match match = regex.Match(Parent.Context);
            if (match.Success)
            {
                string server = match.Groups["Server"].Value;
                string view = match.Groups["View"].Value;
                ObjectName = view;
                string database = match.Groups["Database"].Value;
                string connectionString = Parent.Connection.ConnectionString + ";Database=" + database;
                MiveZa.DbObjects.View dbView = global::SqlSharp.Framework.SqlHelper.GetView(view, connectionString);


                // Wrapped with server and database just like tables.
                var codeInfo = new CodeInfo<View>(dbView, server, database);
                string objectXml =
                    XmlSerializerHelper.GetXmlStringFromObject(codeInfo);
                Code = Util.CodeGenerator.GenerateFromFile(fileName, objectXml);


                ShowCode();
            }
        }
    }

    public class ProcedureCodeGenMenuItem : CodeGenMenuItem
    {
        public ProcedureCodeGenMenuItem()
            : base(ObjectContextMenuGroup.Procedure)
        {
        }

        protected override void GenerateCode(string fileName)
        {
            base.GenerateCode(fileName);
            var regex =
                new Regex(
                    @"^Server\[@Name='(?<Server>[^']*)'\]/Database\[@Name='(?<Database>[^']*)'\]/StoredProcedure\[@Name='(?<StoredProcedure>[^']*)' and @Schema='(?<Schema>[^']*)'\]$");
            Match match = regex.Match(Parent.Context);
            if (match.Success)
            {
                string sp = match.Groups["StoredProcedure"].Value;
                ObjectName = sp;
                string database = match.Groups["Database"].Value;
                string connectionString = Parent.Connection.ConnectionString + ";Database=" + database;
                System.Data.SqlClient.SqlParameter[] parameters = global::SqlSharp.Framework.SqlHelper.GetSpParameterSet(connectionString, sp, false);

                // Unlike tables and views, the parameter array is serialized directly, without a
                // CodeInfo wrapper, so procedure templates receive differently shaped XML.
                string objectXml =
                    XmlSerializerHelper.GetXmlStringFromObject(parameters);
                Code = Util.CodeGenerator.GenerateFromFile(fileName, objectXml);


                ShowCode();
            }
        }
    }
}
