/*
 * Builds an Object Explorer context submenu from the XSLT templates found under the configured
 * template folders, and turns a click on one into generated code shown in a window. Binding loads
 * the folders and builds the menu tree, and GetMenuItems rebuilds that tree from the same folder
 * list. A click runs the virtual GenerateCode, whose base step records the selected object and the
 * template path. Subclasses then fill Code and call ShowCode, which picks a highlighted code
 * window or a plain SQL script document.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MiveZa.Xml;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using MiveZa.SqlSharp.CodeGen;
using MiveZa.VS.Extensions.Common;
using Controls = MiveZa.SqlSharp.CodeGen.Controls;
using SqlSharp.Util;
using ObjectContextMenuGroup = MiveZa.SSMS.AddIn.Common.ObjectContextMenuGroup;

namespace MiveZa.SqlSharper.CodeGen
{
    /// <summary>
    /// ObjectExplorer Context Menu item to generate codes specifed for the database object, such as Table, View etc.
    /// </summary>
    public class CodeGenMenuItem : ToolsMenuItemBase, IWinformsMenuHandler
    {
        /// <summary>
        /// Language names matched case-insensitively against a template's xmlns:lang value; the
        /// matching entry is passed on to the code window in this exact spelling.
        /// </summary>
        private readonly string[] _hightLight = new string[] { "C#", "VBNet", "PHP", "Java", "HTML", "XML" };
        /// <summary>
        /// Path of the template last generated, set in GenerateCode and read by ShowCode for
        /// language detection and the window caption.
        /// </summary>
        private string _fileName;
        /// <summary>
        /// Null when the config file is absent, in which case the root item gets no children.
        /// </summary>
        private List<TemplateFolder> _templateFolders;
        private readonly ObjectContextMenuGroup _group;
        /// <summary>
        /// Generated output that subclasses assign; ShowCode does nothing while it is null or
        /// empty.
        /// </summary>
        protected string Code;
        /// <summary>
        /// Context of the selected Object Explorer node, captured per generation; its Name goes
        /// into the window caption.
        /// </summary>
        protected DbObjectContext Context;
        /// <summary>
        /// Root menu item, replaced by a new instance on every BuildMenus call.
        /// </summary>
        protected ToolStripMenuItem Item;
        public CodeGenMenuItem(ObjectContextMenuGroup group)
        {
            Text = "Generate Code"; 
            _group = group;
        }

        public void Binding()
        {
            // The folders must be loaded before BuildMenus runs; GetMenuItems does not load them,
            // so it relies on this having run first.
            _templateFolders = Util.ConfigManager.LoadTemplateFolders();
            BuildMenus();
        }
       
        private void BuildMenus()
        {
            Item = new ToolStripMenuItem(Text, Resource.icon_16);
            if (_templateFolders!=null)
            {
                _templateFolders.ForEach(f =>
                {
                    // Each folder contributes only its subdirectory for this item's object group.
                    var dir = Util.GetCodeTemplateDir(f.Location, _group.ToString());
                    var parent = Item;
                    // A folder with blank MenuItemText has its entries added straight under the
                    // root item; otherwise they are grouped in a named submenu.
                    if (!string.IsNullOrWhiteSpace(f.MenuItemText))
                    {
                        parent = new ToolStripMenuItem(f.MenuItemText);
                        Item.DropDownItems.Add(parent);
                    }
                    // GetDirectories throws DirectoryNotFoundException if this group directory
                    // does not exist.
                    var list = BuildMenusFromDir(new DirectoryInfo(dir), f);
                    list.ForEach(m=>parent.DropDownItems.Add(m));
                }) ;
            }
        }

        /// <summary>
        /// Recursively turns a directory into a submenu named after it, with subdirectories first
        /// and then its .xslt files; an empty directory still yields an empty submenu.
        /// </summary>
        private ToolStripMenuItem BuildMenuFromDir(DirectoryInfo dir, TemplateFolder folder)
        {
            var item = new ToolStripMenuItem(dir.Name);
            foreach (var directoryInfo in dir.GetDirectories())
            {
                var subItem = BuildMenuFromDir(directoryInfo, folder);
                item.DropDownItems.Add(subItem);
            }
            foreach (var fileInfo in dir.GetFiles("*.xslt"))
            {
                item.DropDownItems.Add(BuildMenuFromFile(fileInfo, folder));
            }
            return item;
        }

        private ToolStripMenuItem BuildMenuFromFile(FileInfo file, TemplateFolder folder)
        {
            var fileItem = new ToolStripMenuItem(Path.GetFileNameWithoutExtension(file.Name));
            // The Tag carries the template path to the click handler; items without a Tag are
            // folder submenus.
            fileItem.Tag = new TemplateFile {Location = file.FullName, Folder = folder};
            fileItem.Image = Resource.templateFile;
            fileItem.Click += fileItem_Click;
            return fileItem;
        }

       
        /// <summary>
        /// Only the path is forwarded; the Folder part of the TemplateFile is not used here.
        /// </summary>
        protected void GenerateCode(TemplateFile file)
        {
            GenerateCode(file.Location);
        }

        /// <summary>
        /// Overrides call this first: it generates nothing itself, only captures the context of the
        /// selected node (Parent) and the template path that later steps read.
        /// </summary>
        protected virtual void GenerateCode(string file)
        {
            Context = ObjectExplorerHelper.GetContext(Parent);
            _fileName = file;
        }

        /// <summary>
        /// Top-level variant: subfolders and then the .xslt files at this level come back as the
        /// returned list, which BuildMenus puts under the folder's MenuItemText parent.
        /// </summary>
        private List<ToolStripMenuItem> BuildMenusFromDir(DirectoryInfo dir, TemplateFolder folder)
        {
            var items = new List<ToolStripMenuItem>();
            foreach (var directoryInfo in dir.GetDirectories())
            {
                var subItem = BuildMenuFromDir(directoryInfo, folder);
                subItem.Text = directoryInfo.Name;
                items.Add(subItem);
            }
            foreach (var fileInfo in dir.GetFiles("*.xslt"))
            {
                items.Add(BuildMenuFromFile(fileInfo, folder));
            }
            return items;
        }

        /// <summary>
        /// Scans at most the first ten lines of the template for xmlns:lang="..."; a value matching
        /// an entry of _hightLight opens a highlighted code window, anything else goes to ShowSql.
        /// For example, lang="csharp" does not equal "c#", so it falls back to the script document.
        /// </summary>
        protected void ShowCode()
        {
            if (string.IsNullOrEmpty(Code))
                return;
            using (var sr = new StreamReader(_fileName,Encoding.UTF8))
            {
                int i = 0;
                while (!sr.EndOfStream)
                {
                    var line = sr.ReadLine();
                    Match m = Regex.Match(line, @"xmlns\:lang\=""(.*?)""", RegexOptions.Compiled | RegexOptions.IgnoreCase);
                    // An empty or whitespace-only value is skipped and the scan moves on to the
                    // next line.
                    if (m.Success && !string.IsNullOrWhiteSpace(m.Result("$1")))
                    {
                        var lang = m.Result("$1").Trim().ToLower();
                        foreach (string s in _hightLight)
                        {
                            if (s.ToLower() == lang)
                            {
                                ShowHightLight(s);
                                // Returning here skips ShowSql, so only one display is opened.
                                return;
                            }
                        }
                    }
                    i++;
                    if (i == 10)
                    {
                        break;
                    }
                }
            }

            ShowSql();         
        }

        private void ShowSql()
        {
            DocumentHelper.NewScriptDocument(Code);
        }

        private void ShowHightLight(string highLight)
        {
            // Each call adds a new document window with a fresh Guid, captioned with the object
            // name and the template name, e.g. "Orders-Entity" for Entity.xslt.
            var wi = new WindowInfo
                {
                    AssemblyLocation = typeof (Controls.CodeWindow).Assembly.Location,
                    Caption = string.Format("{0}-{1}", Context.Name, Path.GetFileNameWithoutExtension(_fileName)),
                    ClassName = typeof (Controls.CodeWindow).FullName,
                    Guid = string.Format("{{{0}}}", Guid.NewGuid()),
                    IsDocument = true,
                };
            var win = WindowHelper.AddWindow(wi) as Controls.CodeWindow;
            if (!string.IsNullOrEmpty(highLight))
                win.SetHighlighting(highLight);
            win.CodeText = Code;
        }

        /// <summary>
        /// Clicks on folder submenus arrive with a null Tag and are ignored.
        /// </summary>
        private void fileItem_Click(object sender, EventArgs e)
        {
            var menuItem = sender as ToolStripMenuItem;
            if (menuItem == null || menuItem.Tag == null)
                return;
            GenerateCode(menuItem.Tag as TemplateFile);
        }

        /// <summary>
        /// Returns a new base-type instance with the same group; loaded folders and built menus are
        /// not carried over.
        /// </summary>
        public override object Clone()
        {
            return new CodeGenMenuItem(_group);
        }

        /// <summary>
        /// Empty because generation is driven by the click handlers of the template items.
        /// </summary>
        protected override void Invoke()
        {
            
        }

        #region Implementation of IWinformsMenuHandler

        /// <summary>
        /// Rebuilds the tree from disk on each request, so added .xslt files appear, but the folder
        /// list itself is not reloaded here.
        /// </summary>
        public ToolStripItem[] GetMenuItems()
        {
            BuildMenus();
            return new ToolStripItem[]{Item};
        }

        #endregion
    }
}
