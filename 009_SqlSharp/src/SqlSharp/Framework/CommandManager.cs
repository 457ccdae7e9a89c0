using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using EnvDTE;
using Microsoft.SqlServer.Management;
using Microsoft.SqlServer.Management.SqlStudio.Explorer;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using Microsoft.VisualStudio.CommandBars;
using SqlSharp.Framework.AddinControls;
using SqlSharp.Util;
using System.Linq;

using ServiceCache = Microsoft.SqlServer.Management.UI.VSIntegration.ServiceCache;

namespace SqlSharp.Framework
{
    /// <summary>
    /// Builds menus and buttons from CommandConfig, keeps what it created so Disconnect can remove
    /// it, and runs the class each entry names.
    /// </summary>
    public class CommandManager
    {
        #region Fields
        private CommandConfig _config;
        private readonly IList<Command> _commands = new List<Command>();
        private readonly IList<string> _objectContextMenus = new List<string>();
        readonly IList<CommandBarControl> _menus = new List<CommandBarControl>();
        private readonly AddIn _addInInstance;
        private readonly Assembly _entryAssembly;
        public ObjectContextEventHandler ObjectContextEventHandler;
        /// <summary>
        /// Static, so each form class name maps to one shared instance across managers, reused
        /// until it is disposed.
        /// </summary>
        private static readonly Dictionary<string, Form> _forms = new Dictionary<string, Form>(); 
        #endregion

        #region Ctors
        ContextService _contextService;
        public ILogger Logger { get; set; }
        public CommandConfig CommandConfig
        {
            get { return _config; }
        }
        ResourceManager _resourceManager;
        public CommandManager(Assembly entryAssembly,CommandConfig commandConfig,AddIn addInInstance)
        {
            _entryAssembly = entryAssembly;
            _addInInstance = addInInstance;
            _config = commandConfig;
            _resourceManager = new ResourceManager(_config.ResourceManager, _entryAssembly);
        } 
        #endregion

        #region Public Methods

        public  void Load()
        {
            try
            {
            // Buttons are added first, then menus, then context menus. A failure stops the
            // remaining items, but the selection handler below is still hooked.
            _config.Buttons.ForEach(AddButton);
            _config.Menus.ForEach(AddMenu);
            _config.ContextMenus.ForEach(AddMenu);
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message + Environment.NewLine + ex.StackTrace);
            }
            _contextService =
                (ContextService) ServiceCache.ServiceProvider.GetService(typeof (IContextService));
            // Object Explorer context items are added on selection change, not at load.
            _contextService.ActionContext.CurrentContextChanged +=
                ActionContextOnCurrentContextChanged;
        }

        private void ActionContextOnCurrentContextChanged(object sender, EventArgs eventArgs)
        {
            try
            {
                var node = ObjectExplorerHelper.GetSelectedNode();
                if (node==null)
                {
                    return;
                }
                var group = ObjectContextMenuGroupHelper.JudgeMenuGroup(node);
                AddObjectExplorerContextMenu(group, node);
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        public void LoadAfterExpired()
        {
           try
           {
               // Rebuilds only the first configured menu with its menuAbout entry. An empty Menus
               // list throws here, and the exception is logged.
               var firstMenu = _config.Menus[0];
               var toolsMenu = AddMainMenu(firstMenu);
               if (firstMenu.SubMenus.Count > 0)
               {
                   var toolsPopup = (CommandBarPopup)toolsMenu;
                   firstMenu.SubMenus.ForEach(m =>
                   {
                       if (m.Id == "menuAbout")
                       {
                           AddSubMenu(toolsPopup, m);
                       }
                   });
               }
           }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Executes a menu item by name
        /// </summary>
        /// <param name="commandName"></param>
        public void Execute(string commandName)
        {
            // Searches menus and their nested sub-menus first, then buttons, then top-level
            // context menus. Ids compare case-insensitively and the first match wins. An unknown
            // name does nothing.
            var foundMenu = FindCommandMenu(_config.Menus, commandName);
            if (foundMenu!=null)
            {
                Execute(foundMenu);
                return;
            }

            foreach (var btn in _config.Buttons)
            {
                if (string.Compare(btn.Id, commandName, true) == 0)
                {
                    Execute(btn);
                    return;
                }
            }
            foreach (var menu in _config.ContextMenus)
            {
                if (string.Compare(menu.Id, commandName, true) == 0)
                {
                    Execute(menu);
                    return;
                }
            }
        }

        /// <summary>
        /// Depth-first: a parent is tested before its sub-menus, and earlier siblings are searched
        /// fully before later ones.
        /// </summary>
        private CommandMenu FindCommandMenu(List<CommandMenu> menus, string commandName)
        {
            foreach (var menu in menus)
            {
                if (string.Compare(menu.Id, commandName, true) == 0)
                {
                    return menu;
                }
                if (menu.SubMenus.Count>0)
                {
                    var found = FindCommandMenu(menu.SubMenus, commandName);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        public void Disconnect()
        {
            foreach (var cmd in _commands)
            {
                cmd.Delete();
            }
            foreach (var menu in _menus)
            {
                try
                {
                    menu.Delete(true);
                }
                catch
                {
                }
            }
        }

        public event ObjectContextEventHandler ObjectContextChanged
        {
            add
            {
                // A handler that is already subscribed is ignored, so it is never invoked twice
                // per event.
                if (_foo == null || !_foo.GetInvocationList().Contains(value))
                {
                    _foo += value;
                }
            }

            remove
            {
                _foo -= value;
            }
        }

        private ObjectContextEventHandler _foo;

        #endregion

        #region Private Methods
       

        private Command AddCommond(CommandControl menu)
        {
            object[] contextGUIDS = new object[] {};
            Command cmd = null;
            var dte = ServiceCache.ExtensibilityModel;
            try
            {
                // Reuses the named command "ProgID.Id" if it exists. Item throws when it does not,
                // which is treated as not found.
                cmd = ServiceCache.ExtensibilityModel.Commands.Item(_addInInstance.ProgID+"."+menu.Id, -1);
            }
            catch
            {
                // ignored
            }
            if (cmd == null)
            {
                // Registered as supported and enabled from the start.
                cmd = dte.Commands.AddNamedCommand(_addInInstance, menu.Id, menu.Text, menu.Tooltip, true, menu.FaceId, ref contextGUIDS, (int)(vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled));
            }
            _commands.Add(cmd);
            return cmd;
        }

        private CommandBarButton AddCommandBarButton(CommandControl menu, Command cmd)
        {
            var commandBars = (CommandBars)ServiceCache.ExtensibilityModel.CommandBars;
            CommandBar parent = commandBars[menu.AttachTo];
            
            //remove if exists
            foreach (CommandBarControl btn1 in parent.Controls)
            {
                // Removes one control with the same caption so that loading again does not
                // duplicate the button.
                if (btn1.Caption == menu.Text)
                {
                    btn1.Delete(false);
                    break;
                }
            }
            // Position is an offset from the current end of the bar's controls.
            var btn = (CommandBarButton)cmd.AddControl(parent, parent.Controls.Count + menu.Position);
            FormatCommandBarButton(menu, btn);
            _menus.Add(btn);
            return btn;
        }

        private void AddObjectExplorerContextMenu(ObjectContextMenuGroup group, INodeInformation node)
        {
            if (group == ObjectContextMenuGroup.Other)
            {
                return;
            }
            var menu = (HierarchyObject)node.GetService(typeof(IMenuHandler));
            foreach (var m in _config.ObjectContextMenus)
            {
                // Each id is added once for the life of this manager. Later selections in the same
                // group skip it.
                if (!_objectContextMenus.Contains(m.Id) && m.Group==group)
                {
                    _objectContextMenus.Add(m.Id);
                    var item = GetMenuItem(m.ClassName);                    
                    menu.AddChild(m.Id, item);
                }
            }
            // Raised for every recognized group, even when no new items were added.
            if (ObjectContextEventHandler != null)
            {
                ObjectContextEventHandler(group, node);
            }
        }

        private void AddMenu(CommandMenu menu)
        {
            var toolsMenu = AddMainMenu(menu);
            
            if (menu.SubMenus.Count > 0)
            {
                var toolsPopup = (CommandBarPopup) toolsMenu;
                menu.SubMenus.ForEach(m =>
                {
                    AddSubMenu(toolsPopup, m);
                });
            }
        }

        public CommandBarControl AddMainMenu(CommandMenu menu)
        {
            CommandBarControl toolsMenu;
            // With no AttachTo, the entry becomes a popup on the main menu bar and AttachTo is set
            // to "MenuBar". Otherwise it becomes a command button on the named bar.
            if (string.IsNullOrWhiteSpace(menu.AttachTo))
            {
                //SqlSharp self
                menu.AttachTo = "MenuBar";
                var parent = (CommandBars)ServiceCache.ExtensibilityModel.CommandBars;
                var commandBar = parent[menu.AttachTo];
                //remove if exists
                foreach (CommandBarControl btn in commandBar.Controls)
                {
                    if (btn.Caption == menu.Text)
                    {
                        btn.Delete(true);
                        break;
                    }
                }
                toolsMenu = commandBar.Controls.Add(MsoControlType.msoControlPopup, Missing.Value,
                    Missing.Value,
                    commandBar.Controls.Count + menu.Position, true);
            }
            else
            {
                var cmd = AddCommond(menu);
                toolsMenu = AddCommandBarButton(menu, cmd);
            }
            toolsMenu.Caption = menu.Text;
            toolsMenu.Visible = true;
            return toolsMenu;
        }

        private void AddSubMenu(CommandBarPopup parentMenu, CommandMenu menu)
        {
            var cmd = AddCommond(menu);
            var bar = (CommandBarButton)cmd.AddControl(parentMenu.CommandBar, parentMenu.Controls.Count+menu.Position);
            FormatCommandBarButton(menu, bar);
            _menus.Add(bar);
            // Nested sub-menus are added recursively under this entry.
            if (menu.SubMenus!=null && menu.SubMenus.Count > 0)
            {
                menu.SubMenus.ForEach(sub =>AddSubMenu((CommandBarPopup)bar, sub));
            }
           
        }


        private void AddButton(CommandButton button)
        {
            var cmd = AddCommond(button);
            var btn = AddCommandBarButton(button, cmd);
            btn.Style = MsoButtonStyle.msoButtonIcon;
        }

        private void FormatCommandBarButton(CommandControl button, CommandBarButton btn)
        {
            btn.Caption = button.Text;
            // A picture takes precedence. With no picture and a FaceId of zero or less, only the
            // caption is shown.
            if (!string.IsNullOrEmpty(button.Picture))
            {
                btn.Picture = ResourceHelper.LoadPicture(_resourceManager, button.Picture);
            }else if (button.FaceId <=0)
            {
                btn.Style = MsoButtonStyle.msoButtonCaption;
            }
            btn.Visible = true;
            btn.BeginGroup = button.BeginGroup;
        }

        private ToolsMenuItemBase GetMenuItem(string name)
        {
            return (ToolsMenuItemBase)LoadInstance(name);
        }

        private ICommand GetCommand(string name)
        {
            return (ICommand)LoadInstance(name);
        }

        private object LoadInstance(string typeName)
        {
            try
            {
                // "TypeName,AssemblyName" loads the type from that assembly, e.g. "Ns.Cmd,MyLib"
                // creates Ns.Cmd from MyLib. Only the first two comma parts are used.
                if (typeName.Contains(","))
                {
                    string[] ss = typeName.Split(',');
                    if (ss.Length < 2)
                    {
                        return null;
                    }
                    var assemblyName = ss[1];
                    var assembly = Assembly.Load(assemblyName);
                    return assembly.CreateInstance(ss[0]);
                }
                // Without a comma, the type is looked up in the entry assembly.
                return _entryAssembly.CreateInstance(typeName);
            }
            catch (Exception ex)
            {
                // Load failures are logged and give null.
                Logger.WriteLog(string.Format("Load type [{0}] failed:{1}\r\n{2}", typeName, ex.Message, ex.StackTrace));
                return null;
            }
        }

        private Form GetForm(string name)
        {
            // A window shown with Show is disposed when closed and is recreated here next time. A
            // dialog closed after ShowDialog is not disposed, so the same instance and its state
            // are reused.
            if (_forms.ContainsKey(name))
            {
                if (!_forms[name].IsDisposed)
                {
                    return _forms[name];
                }
                _forms.Remove(name);
            }
            var form = (Form)LoadInstance(name);
            _forms.Add(name, form);
            return form;
        }

        private void Execute(CommandControl menu)
        {
            // Action types not listed here do nothing.
            switch (menu.CommandActionType)
            {
                case CommandActionType.program:
                    var cmd = GetCommand(menu.ClassName);
                    cmd.Execute();
                    break;
                case CommandActionType.window:
                    var form = GetForm(menu.ClassName);
                    form.Show();
                    break;
                case CommandActionType.dialog:
                    var dialog = GetForm(menu.ClassName);
                    dialog.ShowDialog();
                    break;
            } 
        }

        #endregion
    }
}
