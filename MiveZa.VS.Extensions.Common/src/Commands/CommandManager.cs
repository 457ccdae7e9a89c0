/*
 * Registers add-in commands and command-bar controls in the host IDE from a CommandConfig, and
 * runs an entry's action when asked by id. Load walks the buttons, the menus and then the context
 * menus, in that order. Each entry gets a named command, which is reused if already registered,
 * and a control. Every command and control created is recorded, so Disconnect can remove them all.
 * Execute finds the entry by id, ignoring case, and dispatches on its action type: it runs the
 * entry's command, opens a tool window, or shows a cached modal form.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.CommandBars;

namespace MiveZa.VS.Extensions.Common.Commands
{
    public class CommandManager
    {
        #region Fields
        /// <summary>
        /// Set once by the constructor; the CommandConfig property exposes it with no setter.
        /// </summary>
        private CommandConfig _config;
        /// <summary>
        /// Filled by AddCommand, whether the command was found or newly registered; Disconnect
        /// deletes each one and clears the list.
        /// </summary>
        private readonly IList<Command> _commands = new List<Command>();
        /// <summary>
        /// Every popup and button this manager creates; Disconnect deletes them.
        /// </summary>
        readonly IList<CommandBarControl> _menus = new List<CommandBarControl>();
        /// <summary>
        /// Static, so dialogs keyed by class name are shared by every CommandManager instance in
        /// the process.
        /// </summary>
        private static readonly Dictionary<string, Form> _forms = new Dictionary<string, Form>(); 
        #endregion

        #region Ctors
        /// <summary>
        /// Load and LoadAfterExpired write to it from their catch blocks, so it must be set before
        /// either runs.
        /// </summary>
        public ILogger Logger { get; set; }
        /// <summary>
        /// Needed only for entries whose action is window.
        /// </summary>
        public IWindowAccessor WindowAccessor { get; set; }
        public CommandConfig CommandConfig
        {
            get { return _config; }
        }
        public CommandManager(CommandConfig commandConfig)
        {
            _config = commandConfig;
        } 
        #endregion

        /// <summary>
        /// Read on each use from the Host singleton rather than stored.
        /// </summary>
        private static DTE2 Dte
        {
            get { return Host.Instance.DTE; }
        }

        #region Public Methods

        public virtual void Load()
        {
            try
            {
            // Buttons are added first, then menus, then context menus. A failure stops the
            // remaining items and is written to Logger.
            _config.Buttons.ForEach(AddButton);
            // Context menus take the same path as menus: a popup on the main menu bar when
            // AttachTo is empty, or otherwise a button on the named bar.
            _config.Menus.ForEach(AddMenu);
            _config.ContextMenus.ForEach(AddMenu);
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds only the first configured menu and, among its direct sub-menus, just the one
        /// with id "menuAbout". Deeper entries are not searched.
        /// </summary>
        public void LoadAfterExpired()
        {
           try
           {
               // With no menus configured, the indexer throws, and the catch below logs it.
               var firstMenu = _config.Menus[0];
               var toolsMenu = AddMainMenu(firstMenu);
               if (firstMenu.SubMenus.Count > 0)
               {
                   // The cast holds only if AddMainMenu built a popup, that is, if the entry's
                   // AttachTo was empty. Otherwise it throws and the catch logs it.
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
            // Only the menu tree is searched in depth. Buttons and context menus are matched at
            // their top level only. An id found nowhere does nothing.
            var foundMenu = FindCommandMenu(_config.Menus, commandName);
            if (foundMenu!=null)
            {
                Execute(foundMenu);
                return;
            }

            foreach (var btn in _config.Buttons)
            {
                // The comparison ignores case, so "MenuAbout" matches an entry with id
                // "menuAbout".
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
        /// Pre-order search: an entry is tested before its sub-menus, and an earlier sibling's
        /// whole subtree before the next sibling. With duplicate ids, the first one reached wins.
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

        /// <summary>
        /// Commands are deleted first, then controls. Errors from a control are swallowed so the
        /// rest still go. The lists are cleared, so a second call finds nothing to delete.
        /// </summary>
        public virtual void Disconnect()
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
            _commands.Clear();
            _menus.Clear();
        }

        #endregion

        #region Private Methods
       

        /// <summary>
        /// Looks up the command by its full name, the add-in's ProgID, then a dot, then the id:
        /// "MyAddIn.Connect" and "menuAbout" give "MyAddIn.Connect.menuAbout". The lookup throws
        /// when the command is missing, hence the empty catch and the null test. A new command is
        /// registered as supported and enabled.
        /// </summary>
        private Command AddCommand(CommandMenu menu)
        {
            object[] contextGUIDS = new object[] {};
            Command cmd = null;
            var addIn = Host.Instance.AddIn;
            try
            {
                cmd = Dte.Commands.Item(addIn.ProgID+"."+menu.Id, -1);
            }
            catch
            {
                // ignored
            }
            if (cmd == null)
            {
                cmd = Dte.Commands.AddNamedCommand(addIn, menu.Id, menu.Text, menu.Tooltip, true, menu.FaceId, ref contextGUIDS, (int)(vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled));
            }
            // A command that already existed is recorded too, so Disconnect deletes it as well.
            _commands.Add(cmd);
            return cmd;
        }

        /// <summary>
        /// Puts the command's control on the bar named by AttachTo. The first control with the same
        /// caption is deleted first, so loading again does not duplicate it.
        /// </summary>
        private CommandBarButton AddCommandBarButton(CommandMenu menu, Command cmd)
        {
            var commandBars = (CommandBars)Dte.CommandBars;
            CommandBar parent = commandBars[menu.AttachTo];
            
            //remove if exists
            foreach (CommandBarControl control in parent.Controls)
            {
                // Exact, case-sensitive caption match against the entry's text.
                if (control.Caption == menu.Text)
                {
                    control.Delete(false);
                    break;
                }
            }
            // The index is taken after any deletion: with 5 controls left and Position 1, the
            // button goes at index 6, after the last control.
            var btn = (CommandBarButton)cmd.AddControl(parent, parent.Controls.Count + menu.Position);
            FormatCommandBarButton(menu, btn);
            _menus.Add(btn);
            return btn;
        }

        /// <summary>
        /// Builds a top-level entry, then each sub-menu under it recursively. A sub-menu needs a
        /// popup parent, so the cast below throws for an entry with AttachTo set, and that
        /// exception reaches Load's catch, stopping the remaining items.
        /// </summary>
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

        /// <summary>
        /// Has two branches. If AttachTo is empty, it builds a popup on the main menu bar.
        /// Otherwise it builds a command button on the named bar.
        /// </summary>
        public CommandBarControl AddMainMenu(CommandMenu menu)
        {
            CommandBarControl toolsMenu;
            if (string.IsNullOrWhiteSpace(menu.AttachTo))
            {
                //SqlSharp self
                menu.AttachTo = "MenuBar";
                var commandBars = (CommandBars)Dte.CommandBars;
                var commandBar = commandBars[menu.AttachTo];
                //remove if exists
                foreach (CommandBarControl control in commandBar.Controls)
                {
                    if (control.Caption == menu.Text)
                    {
                        // The old popup with this caption goes, together with its children, before
                        // the new one is added.
                        control.Delete(true);
                        break;
                    }
                }
                // Inserted at the bar's count plus Position, as for buttons; the last argument
                // marks the control temporary.
                toolsMenu = commandBar.Controls.Add(MsoControlType.msoControlPopup, Missing.Value,
                    Missing.Value,
                    commandBar.Controls.Count + menu.Position, true);
                _menus.Add(toolsMenu);
            }
            else
            {
                var cmd = AddCommand(menu);
                toolsMenu = AddCommandBarButton(menu, cmd);
            }
            // Applied in both branches; for the button branch, this repeats what
            // FormatCommandBarButton set.
            toolsMenu.Caption = menu.Text;
            toolsMenu.Visible = true;
            return toolsMenu;
        }

        private void AddSubMenu(CommandBarPopup parentMenu, CommandMenu menu)
        {
            // Nested sub-menus are added recursively under this entry, which is then a popup, as on
            // the menu bar: a command button holds no entries.
            if (menu.SubMenus!=null && menu.SubMenus.Count > 0)
            {
                // The popup is indexed against the parent popup's own controls.
                var popup = (CommandBarPopup)parentMenu.Controls.Add(MsoControlType.msoControlPopup, Missing.Value, Missing.Value, parentMenu.Controls.Count+menu.Position, true);
                popup.Caption = menu.Text;
                popup.Visible = true;
                popup.BeginGroup = menu.BeginGroup;
                _menus.Add(popup);
                menu.SubMenus.ForEach(sub =>AddSubMenu(popup, sub));
                return;
            }
            var cmd = AddCommand(menu);
            // Added to the popup's CommandBar, the bar whose controls Count was read from.
            var btn = (CommandBarButton)cmd.AddControl(parentMenu.CommandBar, parentMenu.Controls.Count+menu.Position);
            FormatCommandBarButton(menu, btn);
            _menus.Add(btn);
           
        }


        /// <summary>
        /// Buttons end up icon style, even when FaceId is zero or less: the style set by
        /// FormatCommandBarButton is overwritten here.
        /// </summary>
        private void AddButton(CommandButton button)
        {
            var cmd = AddCommand(button);
            var btn = AddCommandBarButton(button, cmd);
            btn.Style = MsoButtonStyle.msoButtonIcon;
        }

        private void FormatCommandBarButton(CommandMenu menu, CommandBarButton btn)
        {
            btn.Caption = menu.Text;
            // With a FaceId of zero or less, only the caption is shown.
            if (menu.FaceId <=0)
            {
                btn.Style = MsoButtonStyle.msoButtonCaption;
            }
            btn.Visible = true;
            btn.BeginGroup = menu.BeginGroup;
        }

        private Form GetForm(string name)
        {
            // A dialog closed after ShowDialog is not disposed, so the same instance and its state
            // are reused; one that was disposed is recreated here.
            if (_forms.ContainsKey(name))
            {
                if (!_forms[name].IsDisposed)
                {
                    return _forms[name];
                }
                _forms.Remove(name);
            }
            // LoadInstance is an instance method, so a blank CommandMenu is used just to call it.
            // An unknown type name throws, and a type that is not a Form fails the cast; neither
            // is caught here.
            var form = (Form)new CommandMenu().LoadInstance(name);
            _forms.Add(name, form);
            return form;
        }

        /// <summary>
        /// A window entry shows its control in a tool window of the host, captioned with the entry's
        /// text; a second call activates that window.
        /// </summary>
        private void ShowWindow(CommandMenu menu)
        {
            // Windows are found by caption, so two entries with the same Text share one window.
            var window = WindowAccessor.FindWindowByCaption(menu.Text);
            if (window != null)
            {
                window.Activate();
                return;
            }
            // The window is described by assembly path and full type name, for WindowAccessor to
            // create it.
            var type = CommandMenu.FindType(menu.ClassName);
            WindowAccessor.AddWindow(new WindowInfo {AssemblyLocation = type.Assembly.Location, ClassName = type.FullName, Caption = menu.Text});
        }

        /// <summary>
        /// Any action type other than these three falls through and nothing happens.
        /// </summary>
        private void Execute(CommandMenu menu)
        {
            switch (menu.CommandActionType)
            {
                case CommandActionType.program:
                    // Command is created from ClassName on first use and kept; the entry's Tag is
                    // its argument.
                    menu.Command.Execute(menu.Tag);
                    break;
                case CommandActionType.window:
                    ShowWindow(menu);
                    break;
                case CommandActionType.dialog:
                    var dialog = GetForm(menu.ClassName);
                    // Blocks until the dialog closes.
                    dialog.ShowDialog();
                    break;
            } 
        }

        #endregion
    }
}
