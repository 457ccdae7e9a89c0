/*
 * Object Explorer menu item labelled "Reload to Cache" that runs CacheCommand when clicked.
 */
using System;
using System.Windows.Forms;
using MiveZa.SqlSharper.Commands;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;

namespace MiveZa.SqlSharper.MenuItems
{
    public class ReloadCacheMenuItem : ToolsMenuItemBase, IWinformsMenuHandler
    {
        public ReloadCacheMenuItem()
        {
            this.Text = "Reload to Cache";
        }

        #region IWinformsMenuHandler Members

        public ToolStripItem[] GetMenuItems()
        {
            // Uses the Text set in the constructor as the label.
            ToolStripMenuItem item = new ToolStripMenuItem(this.Text, Resource.icon_16);
            item.Click += new EventHandler(item_Click);
            // A fresh item and handler are built on every call.
            return new ToolStripItem[]{item };
        }

        void item_Click(object sender, EventArgs e)
        {
            new CacheCommand().Execute();
        }

        #endregion

        #region IToolsMenuItemProvider Members

        public override object Clone()
        {
            // Returns a new instance, so it starts with the default text rather than any changed
            // Text.
            return new ReloadCacheMenuItem();
        }

        /// <summary>
        /// Empty: the action runs only through the click handler.
        /// </summary>
        protected override void Invoke()
        {
            
        }

        #endregion
    }
}
