/*
 * Builds the SSMS context menus for code generation from the template folders on disk. Each
 * subclass fixes one object group. The base constructor uses the group name to create the matching
 * CodeGenCommand by reflection. Generate walks each configured folder's directory for that group,
 * turning subfolders into submenus and .xslt files into items bound to that one command. The
 * folder list is loaded once, into a static field shared by all generators.
 */
namespace MiveZa.SqlSharp.CodeGen.Menus
{
    using SSMS.AddIn.Common;
    using Commands;
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.IO;
    using VS.Extensions.Common.Commands;
    using Resource = MiveZa.SqlSharp.CodeGen.Properties.Resources;

    /// <summary>
    /// Generate menu item for code generating.
    /// </summary>
    public abstract class CodeMenuGenerator : IObjectContextMenuGenerator
    {
        private static readonly IEnumerable<TemplateFolder> Folders = Util.ConfigManager.LoadTemplateFolders();
        private readonly ObjectContextMenuGroup _group;
        private CodeGenCommand _command;

        protected CodeMenuGenerator(){}

        protected CodeMenuGenerator(ObjectContextMenuGroup group)
        {
            _group = group;
            GetCommand();
        }

        private void GetCommand()
        {
            // The enum name picks the command class; for example, ObjectContextMenuGroup.Table
            // gives MiveZa.SqlSharp.CodeGen.Commands.TableCodeGenCommand. A group with no matching
            // class leaves _command null.
            var className = string.Format("{0}.{1}CodeGenCommand", typeof(CodeGenCommand).Namespace, _group);
            _command = Assembly.GetExecutingAssembly().CreateInstance(className) as CodeGenCommand;
        }

        /// <summary>
        /// Runs lazily through yield, so the directories are read again each time the result of
        /// Generate is enumerated.
        /// </summary>
        private IEnumerable<ObjectContextMenu> BuildObjectContextMenu()
        {
            foreach (var folder in Folders)
            {
                var dir = Util.GetCodeTemplateDir(folder.Location, _group.ToString());
                var menu = BuildMenuFromDir(new DirectoryInfo(dir), folder, _command);
                // A folder with non-blank MenuItemText appears as one menu under that text.
                // Otherwise the children of its group directory are listed directly, and
                // whitespace-only text counts as none.
                if (!string.IsNullOrEmpty(folder.MenuItemText) && folder.MenuItemText.Trim().Length > 0)
                {
                    menu.Text = folder.MenuItemText; 
                    yield return menu;
                }
                else
                {
                    foreach (var subMenu in menu.SubMenus)
                    {
                        yield return subMenu as ObjectContextMenu;
                    }
                }
            }
        }

        /// <summary>
        /// Subdirectories are added before the templates of the same directory, so folders come
        /// first in each menu. A directory with neither still yields an empty submenu.
        /// </summary>
        private static ObjectContextMenu BuildMenuFromDir(DirectoryInfo dir, TemplateFolder folder,
            CodeGenCommand command)
        {
            var item = new ObjectContextMenu { Text = dir.Name };
            var childDirs = dir.GetDirectories();
            foreach (var cd in childDirs)
            {
                var submenu = BuildMenuFromDir(cd, folder, command);
                item.SubMenus.Add(submenu);
            }

            var xsltFiles = dir.GetFiles("*.xslt");
            foreach (var xslt in xsltFiles)
            {
                BuildMenuFromFile(item,xslt,folder,command);
            }
            return item;
        }

        private static void BuildMenuFromFile(ObjectContextMenu item, FileInfo file, TemplateFolder folder,
            CodeGenCommand command)
        {
            // The Tag holds the TemplateFile that CodeGenCommand.Execute casts its argument to,
            // and every item of this generator shares the same command instance.
            var menuFile = new ObjectContextMenu
                          {
                              Tag = new TemplateFile
                                   {
                                       Location = file.FullName,
                                       Folder = folder
                                   },
                              Image = Resource.templateFile,
                              Text = Path.GetFileNameWithoutExtension(file.Name),
                              Command = command,
                          };
            item.SubMenus.Add(menuFile);
        }

        public IEnumerable<ObjectContextMenu> Generate()
        {
            return BuildObjectContextMenu();
        }

    }

    public class DatabaseCodeMenuGenerator : CodeMenuGenerator
    {
        public DatabaseCodeMenuGenerator():base(ObjectContextMenuGroup.Database){}
    }

    public class TableCodeMenuGenerator : CodeMenuGenerator
    {
        public TableCodeMenuGenerator():base(ObjectContextMenuGroup.Table){}
    }

    public class ViewCodeMenuGenerator : CodeMenuGenerator
    {
        public ViewCodeMenuGenerator():base(ObjectContextMenuGroup.View){}
    }

    public class ProcedureCodeMenuGenerator : CodeMenuGenerator
    {
        public ProcedureCodeMenuGenerator():base(ObjectContextMenuGroup.Procedure){}
    }
}
