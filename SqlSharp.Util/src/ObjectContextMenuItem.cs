using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using MiveZa.SSMS.AddIn.Common;
using MiveZa.VS.Extensions.Common.Commands;

namespace SqlSharp.Util
{
    /// <summary>
    /// An Object Explorer context menu entry built from an ObjectContextMenu: its sub-menus become
    /// sub-items, and a leaf runs its command with the node's context and the entry's Tag.
    /// </summary>
    public class ObjectContextMenuItem : ToolsMenuItemBase, IWinformsMenuHandler
    {
        private readonly ObjectContextMenu _menu;
        private readonly ICollection<ObjectContextMenu> _loaded;

        /// <param name="loaded">The menus in force; once the menu is taken out, the entry shows nothing.</param>
        public ObjectContextMenuItem(ObjectContextMenu menu, ICollection<ObjectContextMenu> loaded)
        {
            _menu = menu;
            _loaded = loaded;
            Text = menu.Text;
        }

        public ToolStripItem[] GetMenuItems()
        {
            return _loaded.Contains(_menu) ? new ToolStripItem[] {Build(_menu)} : new ToolStripItem[0];
        }

        /// <summary>
        /// Sub-menus are loaded each time the menu opens, so generated ones follow their source.
        /// </summary>
        private ToolStripMenuItem Build(CommandMenu menu)
        {
            menu.LoadSubMenus();
            var item = new ToolStripMenuItem(menu.Text, menu.Image);
            if (menu.SubMenus.Count > 0)
                item.DropDownItems.AddRange(menu.SubMenus.Select(Build).ToArray());
            else
                item.Click += (sender, e) => Run(menu);
            return item;
        }

        private void Run(CommandMenu menu)
        {
            var command = menu.Command;
            var contextCommand = command as IObjectContextCommand;
            if (contextCommand != null)
                contextCommand.Context = ObjectExplorerHelper.GetContext(Parent);
            command.Execute(menu.Tag);
        }

        public override object Clone()
        {
            return new ObjectContextMenuItem(_menu, _loaded);
        }

        protected override void Invoke()
        {
        }
    }
}
