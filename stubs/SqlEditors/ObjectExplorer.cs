// SSMS stand-in: Object Explorer, its nodes and the context menu items that add-ins hang on them.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;

namespace Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer
{
    public interface IObjectExplorerService
    {
        void GetSelectedNodes(out int size, out INodeInformation[] nodes);

        /// <summary>
        /// Takes a node's Context, e.g. "Server[@Name='s']/Database[@Name='d']/Table[@Name='t' and @Schema='dbo']".
        /// </summary>
        INodeInformation FindNode(string context);

        void SynchronizeTree(INodeInformation node);
    }

    /// <summary>
    /// GetService(typeof(IMenuHandler)) gives the node's HierarchyObject.
    /// </summary>
    public interface INodeInformation : IServiceProvider
    {
        string Context { get; }

        /// <summary>
        /// The server's connection, without a database.
        /// </summary>
        IDbConnection Connection { get; }
    }

    public interface IMenuHandler
    {
    }

    /// <summary>
    /// The context menu of one kind of node (all tables share one), so an item added once shows on
    /// every node of that kind.
    /// </summary>
    public class HierarchyObject : IMenuHandler
    {
        private readonly List<ToolsMenuItemBase> _children = new List<ToolsMenuItemBase>();

        public void AddChild(string name, ToolsMenuItemBase child)
        {
            _children.Add(child);
        }

        internal IEnumerable<ToolStripItem> GetMenuItems(INodeInformation node)
        {
            foreach (var child in _children)
            {
                child.Parent = node;
                var handler = child as IWinformsMenuHandler;
                var items = handler != null ? handler.GetMenuItems() : new ToolStripItem[] { new ToolStripMenuItem(child.Text, null, (s, e) => child.Run()) };
                foreach (var item in items)
                {
                    yield return item;
                }
            }
        }
    }

    /// <summary>
    /// An item of a node's context menu; Parent is the node it was opened on. An item that is
    /// also an IWinformsMenuHandler shows its own menu items, else Text runs Invoke.
    /// </summary>
    public abstract class ToolsMenuItemBase : ICloneable
    {
        public string Text { get; set; }

        public INodeInformation Parent { get; set; }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        protected virtual void Invoke()
        {
        }

        internal void Run()
        {
            Invoke();
        }
    }

    public interface IWinformsMenuHandler
    {
        ToolStripItem[] GetMenuItems();
    }
}

namespace Microsoft.SqlServer.Management.SqlStudio.Explorer
{
    /// <summary>
    /// Object Explorer over a TreeView: a server, its databases, and their tables, views, stored
    /// procedures and functions, read with plain queries. A selection change raises the context
    /// service's event; a right click shows the node's menu.
    /// </summary>
    public class ObjectExplorerService : IObjectExplorerService
    {
        private readonly Dictionary<string, HierarchyObject> _menus = new Dictionary<string, HierarchyObject>();

        public ObjectExplorerService(ContextService contextService)
        {
            Tree.AfterSelect += (s, e) => contextService.ActionContext.OnCurrentContextChanged();
            Tree.NodeMouseClick += (s, e) =>
            {
                if (e.Button == MouseButtons.Right)
                {
                    Tree.SelectedNode = e.Node;
                    var menu = new ContextMenuStrip();
                    menu.Items.AddRange(GetMenuItems((INodeInformation)e.Node.Tag));
                    menu.Show(Tree, e.Location);
                }
            };
        }

        public TreeView Tree { get; } = new TreeView { Dock = DockStyle.Fill, HideSelection = false };

        public void GetSelectedNodes(out int size, out INodeInformation[] nodes)
        {
            nodes = Tree.SelectedNode == null ? new INodeInformation[0] : new[] { (INodeInformation)Tree.SelectedNode.Tag };
            size = nodes.Length;
        }

        public INodeInformation FindNode(string context)
        {
            return (INodeInformation)Find(context)?.Tag;
        }

        public void SynchronizeTree(INodeInformation node)
        {
            Tree.SelectedNode = Find(node.Context);
            Tree.SelectedNode?.EnsureVisible();
        }

        /// <summary>
        /// The items the node's context menu shows.
        /// </summary>
        public ToolStripItem[] GetMenuItems(INodeInformation node)
        {
            return ((HierarchyObject)node.GetService(typeof(IMenuHandler))).GetMenuItems(node).ToArray();
        }

        /// <summary>
        /// Adds the server of the connection string with all its databases and objects.
        /// </summary>
        public void Connect(string connectionString)
        {
            var builder = new SqlConnectionStringBuilder(connectionString);
            builder.Remove("Initial Catalog");
            var connection = new SqlConnection(builder.ConnectionString);
            var server = $"Server[@Name='{builder.DataSource}']";
            var serverNode = Add(Tree.Nodes, builder.DataSource, server, "Server", connection);
            var databases = Add(serverNode.Nodes, "Databases", server + "/Folder[@Name='Databases']", "Databases", connection);
            foreach (DataRow db in Query(builder.ConnectionString, "exec sp_helpdb").Rows)
            {
                var name = (string)db[0];
                var database = $"{server}/Database[@Name='{name}']";
                var databaseNode = Add(databases.Nodes, name, database, "Database", connection);
                var folders = new[] { "Tables", "Views", "Stored Procedures", "Functions" }
                    .ToDictionary(f => f, f => Add(databaseNode.Nodes, f, $"{database}/Folder[@Name='{f}']", f, connection));
                builder.InitialCatalog = name;
                foreach (DataRow o in Query(builder.ConnectionString, "select u.name, o.name, o.xtype from sysobjects o join sysusers u on u.uid = o.uid where o.xtype in ('U', 'V', 'P', 'FN', 'IF', 'TF') order by u.name, o.name").Rows)
                {
                    var type = o[2].ToString().Trim();
                    var kind = type == "U" ? "Table" : type == "V" ? "View" : type == "P" ? "StoredProcedure" : "UserDefinedFunction";
                    var folder = folders[type == "U" ? "Tables" : type == "V" ? "Views" : type == "P" ? "Stored Procedures" : "Functions"];
                    Add(folder.Nodes, $"{o[0]}.{o[1]}", $"{database}/{kind}[@Name='{o[1]}' and @Schema='{o[0]}']", kind, connection);
                }
            }
            serverNode.Expand();
            databases.Expand();
        }

        private TreeNode Add(TreeNodeCollection nodes, string text, string context, string kind, IDbConnection connection)
        {
            if (!_menus.ContainsKey(kind))
            {
                _menus[kind] = new HierarchyObject();
            }
            var node = new TreeNode(text) { Tag = new NodeInformation(context, connection, _menus[kind]) };
            nodes.Add(node);
            return node;
        }

        private TreeNode Find(string context)
        {
            var pending = new Stack<TreeNode>(Tree.Nodes.Cast<TreeNode>());
            while (pending.Count > 0)
            {
                var node = pending.Pop();
                if (((INodeInformation)node.Tag).Context == context)
                {
                    return node;
                }
                foreach (TreeNode child in node.Nodes)
                {
                    pending.Push(child);
                }
            }
            return null;
        }

        private static DataTable Query(string connectionString, string sql)
        {
            var table = new DataTable();
            using (var adapter = new SqlDataAdapter(sql, connectionString))
            {
                adapter.Fill(table);
            }
            return table;
        }

        private class NodeInformation : INodeInformation
        {
            private readonly HierarchyObject _menu;

            public NodeInformation(string context, IDbConnection connection, HierarchyObject menu)
            {
                Context = context;
                Connection = connection;
                _menu = menu;
            }

            public string Context { get; }

            public IDbConnection Connection { get; }

            public object GetService(Type serviceType)
            {
                return serviceType == typeof(IMenuHandler) ? _menu : null;
            }
        }
    }
}
