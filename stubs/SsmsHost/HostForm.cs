// SSMS stand-in: the host's main window. It loads an add-in as SSMS does and can be driven by a
// test in-process: select a node, click a menu item, read a document's text.
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Extensibility;
using Microsoft.SqlServer.Management;
using Microsoft.SqlServer.Management.Smo.RegSvrEnum;
using Microsoft.SqlServer.Management.SqlStudio.Explorer;
using Microsoft.SqlServer.Management.TemplateBrowser;
using Microsoft.SqlServer.Management.UI.VSIntegration;
using Microsoft.SqlServer.Management.UI.VSIntegration.Editors;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;

namespace SsmsHost
{
    public class HostForm : Form
    {
        /// <summary>
        /// The Execute command (F5) of query windows, whose AfterExecute follows each run.
        /// </summary>
        public const string ExecuteGuid = "{52692960-56BC-4989-B5D3-94C47A513E8D}";
        public const int ExecuteId = 1;
        public const string ObjectExplorerKind = "{D114938F-591C-46CF-A785-500A82D97410}";
        public const string OutputKind = "{34E76E81-EE4A-11D0-AE2E-00A0C90FFFC3}";
        public const string QueryKind = "{EA8FC33B-0D69-4EAB-91D7-0BF6807D4F05}";
        public const string TemplateBrowserKind = "{1E68F9B8-0A79-44E3-A03F-3C1A16D8E5D9}";

        private readonly SqlConnectionStringBuilder _server;
        private readonly List<IDTExtensibility2> _addIns = new List<IDTExtensibility2>();
        private readonly SplitContainer _main = new SplitContainer { Dock = DockStyle.Fill };
        private readonly SplitContainer _right = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
        private int _queries;

        /// <summary>
        /// As .NET's default does, an exception from an event handler is shown and the host goes
        /// on; Abort ends it. (Mono's default, with no interactive user, ends the host.)
        /// </summary>
        static HostForm()
        {
            Application.ThreadException += (s, e) =>
            {
                if (new ThreadExceptionDialog(e.Exception).ShowDialog() == DialogResult.Abort)
                {
                    Application.Exit();
                }
            };
        }

        /// <summary>
        /// Opens on the server of the connection string and fills Object Explorer from it.
        /// </summary>
        public HostForm(string connectionString)
        {
            _server = new SqlConnectionStringBuilder(connectionString);
            Text = "SQL Server Management Studio (stand-in)";
            Size = new System.Drawing.Size(1100, 750);
            // Shortcut keys are set as properties: Mono's constructor that takes them drops them.
            MenuBar.Items.Add(new ToolStripMenuItem("&File", null,
                new ToolStripMenuItem("&New Query", null, (s, e) => NewQuery(null)) { ShortcutKeys = Keys.Control | Keys.N },
                new ToolStripMenuItem("&Open Project...", null, (s, e) => ChooseProject()),
                new ToolStripMenuItem("E&xit", null, (s, e) => Close())));
            MenuBar.Items.Add(new ToolStripMenuItem("&View", null, new ToolStripMenuItem("&Template Browser", null, (s, e) => ShowTemplateBrowser()) { ShortcutKeys = Keys.Control | Keys.Alt | Keys.T }));
            MenuBar.Items.Add(new ToolStripMenuItem("&Query", null, new ToolStripMenuItem("&Execute", null, (s, e) => Execute()) { ShortcutKeys = Keys.F5 }));
            MenuBar.Items.Add(new ToolStripMenuItem("&Tools"));
            var contextService = new ContextService();
            ObjectExplorer = new ObjectExplorerService(contextService);
            var services = new ServiceContainer();
            services.AddService(typeof(IObjectExplorerService), ObjectExplorer);
            services.AddService(typeof(IContextService), contextService);
            Dte = new Shell(this);
            ServiceCache.ExtensibilityModel = Dte;
            ServiceCache.ServiceProvider = services;
            ServiceCache.ScriptFactory = new QueryWindows(this);

            _main.Panel1.Controls.Add(ObjectExplorer.Tree);
            _main.Panel2.Controls.Add(_right);
            _right.Panel1.Controls.Add(Documents);
            _right.Panel2.Controls.Add(Tools);
            Controls.Add(_main);
            Controls.Add(MenuBar);
            MainMenuStrip = MenuBar;
            Windows.Add(new Wnd(this, "Object Explorer", ObjectExplorerKind, ObjectExplorer.Tree, null, true));
            Output = new Output();
            Output.Parent = new Wnd(this, "Output", OutputKind, Output.Box, Output) { Visible = true };
            Windows.Add((Wnd)Output.Parent);
            ObjectExplorer.Connect(connectionString);
        }

        public MenuStrip MenuBar { get; } = new MenuStrip();

        /// <summary>
        /// The project file of the solution's active project, or null when none is open.
        /// </summary>
        public string Project { get; set; }

        /// <summary>
        /// The folder of template files that the Template Browser shows.
        /// </summary>
        public string TemplatesFolder { get; set; } = Path.Combine(Path.GetDirectoryName(typeof(HostForm).Assembly.Location), "Templates");

        public ObjectExplorerService ObjectExplorer { get; }

        public Shell Dte { get; }

        public WindowList Windows => (WindowList)Dte.Windows;

        public Output Output { get; }

        public TabControl Documents { get; } = new TabControl { Dock = DockStyle.Fill };

        public TabControl Tools { get; } = new TabControl { Dock = DockStyle.Fill };

        public int ToolsHeight
        {
            set
            {
                if (_right.Height - value > 50)
                {
                    _right.SplitterDistance = _right.Height - value;
                }
            }
        }

        /// <summary>
        /// The active frame: the window activated, shown in front or entered last.
        /// </summary>
        public Wnd ActiveWindow { get; set; }

        /// <summary>
        /// The query window of the selected document tab, if it is one.
        /// </summary>
        public SqlScriptEditorControl ActiveEditor => (Documents.SelectedTab?.Tag as Wnd)?.Object as SqlScriptEditorControl;

        /// <summary>
        /// Creates the add-in's class from the assembly file and connects it as SSMS does after
        /// startup; its AddIn's ProgID is the class name.
        /// </summary>
        public object LoadAddIn(string assemblyPath, string progId)
        {
            var instance = Assembly.LoadFrom(assemblyPath).CreateInstance(progId) ?? throw new TypeLoadException(progId);
            var addIn = (IDTExtensibility2)instance;
            ((AddInList)Dte.AddIns).Add(new HostAddIn(progId, instance));
            _addIns.Add(addIn);
            Array custom = new object[0];
            addIn.OnConnection(Dte, ext_ConnectMode.ext_cm_AfterStartup, Dte.AddIns.Item(_addIns.Count), ref custom);
            addIn.OnStartupComplete(ref custom);
            return instance;
        }

        /// <summary>
        /// Selects the Object Explorer node of the context; false when there is none.
        /// </summary>
        public bool SelectNode(string context)
        {
            var node = ObjectExplorer.FindNode(context);
            if (node != null)
            {
                ObjectExplorer.SynchronizeTree(node);
            }
            return node != null;
        }

        /// <summary>
        /// The menu item at the path of captions, e.g. "Query", "Execute"; null when missing.
        /// </summary>
        public ToolStripMenuItem MenuItem(params string[] path)
        {
            var items = MenuBar.Items;
            ToolStripMenuItem item = null;
            foreach (var caption in path)
            {
                item = items.OfType<ToolStripMenuItem>().FirstOrDefault(i => i.Text.Replace("&", "") == caption);
                if (item == null)
                {
                    return null;
                }
                items = item.DropDownItems;
            }
            return item;
        }

        /// <summary>
        /// Opens a query window on the connection, or on Object Explorer's selected server and
        /// database, and activates it.
        /// </summary>
        public SqlScriptEditorControl NewQuery(UIConnectionInfo connection)
        {
            if (connection == null)
            {
                var database = Regex.Match(ObjectExplorer.Tree.SelectedNode?.Tag is INodeInformation node ? node.Context : "", @"Database\[@Name='(?<Database>[^']*)'\]");
                connection = new UIConnectionInfo
                {
                    ServerName = _server.DataSource,
                    UserName = _server.IntegratedSecurity ? Dns.GetHostName() + @"\" + Environment.UserName : _server.UserID,
                    Password = _server.Password,
                };
                connection.AdvancedOptions["DATABASE"] = database.Success ? database.Groups["Database"].Value : "master";
            }
            var editor = new SqlScriptEditorControl(connection);
            var window = new Wnd(this, $"SQLQuery{++_queries}.sql", QueryKind, editor, editor) { Linkable = false };
            Windows.Add(window);
            window.Activate();
            editor.Editor.Focus();
            return editor;
        }

        /// <summary>
        /// Shows the Template Browser (SSMS's, from its studio assembly) over TemplatesFolder and
        /// makes it the active window.
        /// </summary>
        public TemplateBrowserToolWindow ShowTemplateBrowser()
        {
            var window = Windows.FirstOrDefault(w => w.ObjectKind == TemplateBrowserKind);
            if (window == null)
            {
                var browser = new TemplateBrowserToolWindow(TemplatesFolder);
                window = new Wnd(this, "Template Browser", TemplateBrowserKind, browser, browser);
                Windows.Add(window);
            }
            window.Activate();
            return (TemplateBrowserToolWindow)window.Object;
        }

        private void ChooseProject()
        {
            using (var dialog = new OpenFileDialog { Filter = "SQL Server projects (*.ssmssqlproj)|*.ssmssqlproj|All files (*.*)|*.*" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    Project = dialog.FileName;
                }
            }
        }

        /// <summary>
        /// Runs the active query window, then raises AfterExecute of the Execute command.
        /// </summary>
        public void Execute()
        {
            if (ActiveEditor != null)
            {
                ActiveEditor.Execute();
                ((HostEvents)Dte.Events).Raise(ExecuteGuid, ExecuteId);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _main.SplitterDistance = 280;
            ToolsHeight = 200;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            Array custom = new object[0];
            _addIns.ForEach(a => a.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom));
            _addIns.Clear();
            base.OnFormClosed(e);
        }
    }
}
