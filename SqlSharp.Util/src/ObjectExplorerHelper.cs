/*
 * Adds custom context menu items to Object Explorer nodes and resolves the selected node into a
 * server, database, schema and object name context. Registering a menu or reading Actions
 * subscribes once to the context service's selection change event. Each change takes the first
 * selected node and classifies its context into a menu group. It then adds the menus of that group
 * not yet added and calls every registered action with the group and node. Disconnect unsubscribes
 * and clears all lists, so a later call subscribes again; the static helpers parse node context
 * strings with regexes and find nodes in the tree.
 */
using System;
using System.Collections.Generic;
using Microsoft.SqlServer.Management;
using MiveZa.SSMS.AddIn.Common;
using MiveZa.SSMS.Interface;
using Microsoft.SqlServer.Management.SqlStudio.Explorer;
using EnvDTE;
using Microsoft.SqlServer.Management.UI.VSIntegration;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.Management.Smo;

namespace SqlSharp.Util
{
    public class ObjectExplorerHelper : IObjectExplorerAccessor
    {
        private readonly List<ObjectContextMenu> _menus = new List<ObjectContextMenu>();
        /// <summary>
        /// Ids of menu items already added to the explorer, so no item is added twice.
        /// </summary>
        private readonly IList<string> _objectContextMenus = new List<string>();
        /// <summary>
        /// Callbacks run after the menus are added on each selection change; callers add to them
        /// through Actions.
        /// </summary>
        private readonly List<ObjectContextEventHandler> _actions = new List<ObjectContextEventHandler>();
        private ContextService _contextService;

        public IList<ObjectContextEventHandler> Actions
        {
            get
            {
                // Reading Actions subscribes to selection changes, so handlers added to the
                // returned list fire from the next selection change on.
                Hook();
                return _actions;
            }
        }

        DbObjectContext IObjectExplorerAccessor.GetSelectedNodeContext()
        {
            return GetContext();
        }

        public void AppendContextMenu(ObjectContextMenu menu)
        {
            Hook();
            _menus.Add(menu);
        }

        public void Disconnect()
        {
            if (_contextService != null)
                _contextService.ActionContext.CurrentContextChanged -= ActionContextOnCurrentContextChanged;
            // Clearing the service lets a later Hook subscribe again.
            _contextService = null;
            _menus.Clear();
            _objectContextMenus.Clear();
            _actions.Clear();
        }

        /// <summary>
        /// Object Explorer context items are added on selection change, not when they are appended.
        /// </summary>
        private void Hook()
        {
            if (_contextService != null)
                return;
            // Cast to the concrete ContextService, whose ActionContext event is subscribed.
            _contextService = (ContextService) ServiceCache.ServiceProvider.GetService(typeof (IContextService));
            _contextService.ActionContext.CurrentContextChanged += ActionContextOnCurrentContextChanged;
        }

        private void ActionContextOnCurrentContextChanged(object sender, EventArgs eventArgs)
        {
            // Exceptions are logged here instead of propagating out of the event handler.
            try
            {
                var node = GetSelectedNode();
                if (node==null)
                {
                    return;
                }
                var group = MiveZa.SSMS.AddIn.Common.ObjectExplorerHelper.JudgeMenuGroup(node.Context);
                AddObjectExplorerContextMenu(group, node);
            }
            catch (Exception ex)
            {
                new Logger().WriteLog(ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        private void AddObjectExplorerContextMenu(ObjectContextMenuGroup group, INodeInformation node)
        {
            // Nodes classified as Other get neither menu items nor action callbacks.
            if (group == ObjectContextMenuGroup.Other)
            {
                return;
            }
            var menu = (HierarchyObject)node.GetService(typeof(IMenuHandler));
            foreach (var m in _menus)
            {
                // Each id is added once for the life of this accessor. Later selections in the same
                // group skip it.
                if (!_objectContextMenus.Contains(m.Id) && m.Group==group)
                {
                    _objectContextMenus.Add(m.Id);
                    menu.AddChild(m.Id, new ObjectContextMenuItem(m, _menus));
                }
            }
            // Iterating a copy lets an action add or remove actions without breaking the loop over
            // the list.
            foreach (var action in _actions.ToArray())
            {
                action(group, node);
            }
        }

        public static DbObjectContext GetContext()
        {
            var node = GetSelectedNode();

            if (node != null)
            {
                return GetContext(node);
            }

            return null;
        }

        public static DbObjectContext GetContext(INodeInformation node)
        {
            DbObjectContext context = null;

            // Get context by checking node context is instance of table, view or stored procedure
            var match = TryToMatch(ObjectNodeContextRegex.TableRegex, node, out context);
            // The first pattern that matches wins: table, then view, then stored procedure. The
            // database pattern, tried last, sets no Name.
            if (context != null)
            {
                context.Name = match.Groups["Table"].Value;
                return context;
            }

            match = TryToMatch(ObjectNodeContextRegex.ViewRegex, node, out context);
            if (context != null)
            {
                context.Name = match.Groups["View"].Value;
                return context;
            }

            match = TryToMatch(ObjectNodeContextRegex.SpRegex, node, out context);
            if (context != null)
            {
                context.Name = match.Groups["StoredProcedure"].Value;
                return context;
            }

            TryToMatch(ObjectNodeContextRegex.DbRegex, node, out context);

            // Null when none of the patterns match.
            return context;
        }

        private static Match TryToMatch(Regex regex, INodeInformation node, out DbObjectContext context)
        {
            // context stays null unless the regex matches, and callers test context rather than
            // match.Success.
            context = null;
            var match = regex.Match(node.Context);

            if (match.Success)
            {
                context = GetContext(match, node);
            }

            return match;
        }

        private static DbObjectContext GetContext(Match match, INodeInformation node)
        {
            DbObjectContext context = new DbObjectContext { Server = match.Groups["Server"].Value, Database = match.Groups["Database"].Value, Schema = match.Groups["Schema"].Value };

            // The parsed database is appended to the node's connection string. For example, a node
            // in database Sales yields "...;Database=Sales".
            context.ConnectionString = node.Connection.ConnectionString + ";Database=" + context.Database;
            return context;
        }

        /// <summary>
        /// Get the Object Explorer service
        /// </summary>
        /// <returns>ObjectExplorerService OR null</returns>
        private static ObjectExplorerService GetObjectExplorerService()
        {
            return (ObjectExplorerService)ServiceCache.ServiceProvider.GetService(typeof(IObjectExplorerService));
        }

        /// <summary>
        /// Get current select node Object Explorer
        /// </summary>
        /// <returns>INodeInformation OR null</returns>
        public static INodeInformation GetSelectedNode()
        {
            var explorerService = GetObjectExplorerService();
            INodeInformation[] nodes;
            int size;

            // size is the number of selected nodes; with several selected, only the first is
            // returned.
            explorerService.GetSelectedNodes(out size, out nodes);

            if (size <= 0)
            {
                return null;
            }

            return nodes[0];
        }

        public static void LocateObject(string objectType, string name)
        {
            // The server and database come from the selected node, so the object is searched for
            // in that node's database.
            DbObjectContext context = GetContext();

            if (context == null)
            {
                return;
            }

            var explorerService = GetObjectExplorerService();

            // objectType becomes the element name in the path, and the schema must be dbo. For
            // example, "Table" and "Orders" finds only dbo.Orders in that database.
            INodeInformation node = explorerService.FindNode(string.Format(@"Server[@Name='{0}']/Database[@Name='{1}']/{2}[@Name='{3}' and @Schema='dbo']",
                                                context.Server, context.Database, objectType, name));

		    if (node == null)
		    {
				return;   
		    }

            // Selects and reveals the found node in the tree before any window is activated.
            explorerService.SynchronizeTree(node);
          
            // The window is matched by a fixed ObjectKind GUID. If no such window exists, the tree
            // is still synchronized but nothing is activated.
            Window window = WindowHelper.FindWindow(w => w.ObjectKind == "{D114938F-591C-46CF-A785-500A82D97410}");

		    if (window == null)
		    {
				return;   
		    }

            window.Activate();
        }
    }
}
