/*
 * Serves as the add-in entry point. It answers command status queries, sends executed commands to
 * a CommandManager using a key cut from the full command name, and hooks Object Explorer context
 * events to add code-generation menus and start database caching. The cmdEvent_AfterExecute and
 * DocumentOpened handlers feed a query history keyed by the server name parsed from the connection
 * string. SetUp dereferences _commandManager, so the manager must exist first, and OnDisconnection
 * releases it. Most event handlers here only pass their own name to debug_message.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using MiveZa.SqlSharper.CodeGen;
using MiveZa.SqlSharper.Commands;
using MiveZa.SqlSharper.Controls;
using MiveZa.SqlSharper.PlugIns.QueryHistory;
using EnvDTE;
using EnvDTE80;
using Extensibility;
using Microsoft.SqlServer.Management.UI.VSIntegration;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using SqlSharp.Common;
using SqlSharp.Framework;
using SqlSharp.Framework.Cache;
using SqlSharp.Util;
using System.Windows.Forms;
using MiveZa.CodeGenerator;

namespace MiveZa.SqlSharper
{
    /// <summary>
    /// The object for implementing an Add-in.
    /// </summary>
    /// <seealso class='IDTExtensibility2' />
    public partial class Connect : IDTExtensibility2, IDTCommandTarget
    {
        /// <summary>
        /// Receives the message and stack trace of any exception raised during disconnection.
        /// </summary>
        private readonly ILogger _logger = new Logger();
        /// <summary>
        /// Suffix appended to the menu group name to form keys in _menuRegister; for example, Table
        /// gives "Tablecodegen".
        /// </summary>
        private const string CodeGenerationKey = "codegen";

        private CommandManager _commandManager;
        private CommandEvents _cmdEvent;

        private DTE2 _dte;
        private EnvDTE.DTE _dte1;

        private void WindowEvents_WindowCreated(EnvDTE.Window window)
        {
            debug_message("WindowEvents_WindowCreated");  
        }

        private void WindowEvents_WindowClosing(EnvDTE.Window window)
        {
            debug_message("WindowEvents_WindowClosing");  
        }

        private void WindowEvents_WindowActivated(EnvDTE.Window GotFocus, EnvDTE.Window LostFocus)
        {
            debug_message("WindowEvents_WindowActivated");  
        }

        private void TextEditorEvents_LineChanged(EnvDTE.TextPoint StartPoint, EnvDTE.TextPoint EndPoint, int Hint)
        {
            debug_message("TextEditorEvents_LineChanged");  
        }

        private void TaskListEvents_TaskRemoved(EnvDTE.TaskItem taskItem)
        {
            debug_message("TaskListEvents_TaskRemoved");  
        }

        private void TaskListEvents_TaskNavigated(EnvDTE.TaskItem taskItem, ref bool navigateHandled)
        {
            debug_message("TaskListEvents_TaskNavigated");  
        }

        private void TaskListEvents_TaskModified(EnvDTE.TaskItem TaskItem, EnvDTE.vsTaskListColumn ColumnModified)
        {
            debug_message("TaskListEvents_TaskModified");  
        }

        private void TaskListEvents_TaskAdded(EnvDTE.TaskItem TaskItem)
        {
            debug_message("TaskListEvents_TaskAdded");  
        }

        private void FindEvents_FindDone(EnvDTE.vsFindResult Result, bool Cancelled)
        {
            debug_message("FindEvents_FindDone");  
        }

        private void DTEEvents_OnStartupComplete()
        {
            debug_message("DTEEvents_OnStartupComplete");  
        }

        private void DTEEvents_OnMacrosRuntimeReset()
        {
            debug_message("DTEEvents_OnMacrosRuntimeReset");  
        }

        private void DTEEvents_OnBeginShutdown()
        {
            debug_message("DTEEvents_OnBeginShutdown");  
        }

        private void DTEEvents_ModeChanged(EnvDTE.vsIDEMode LastMode)
        {
            debug_message("DTEEvents_ModeChanged");  
        }

        private void DocumentEvents_DocumentSaved(EnvDTE.Document Document)
        {
            debug_message("DocumentEvents_DocumentSaved");  
        }

        private void DocumentEvents_DocumentOpening(string DocumentPath, bool ReadOnly)
        {
            debug_message("DocumentEvents_DocumentOpening");  
        }

        /// <summary>
        /// Opens a query history window for the server of the current connection. The connection
        /// string comes from DocumentHelper, not from the document argument.
        /// </summary>
        private void DocumentEvents_DocumentOpened(EnvDTE.Document document)
        {
            var connstring = DocumentHelper.GetConnString();
            //get server
            var regexObj = new Regex(@"^Server=(.+?);");
            // The pattern matches only when the string starts with "Server=" and lazily captures
            // up to the first semicolon: "Server=db1;Database=x;" gives "db1". With no match,
            // Groups[1].Value is an empty string, and that is still passed on.
            var serverMatch = regexObj.Match(connstring);
            var server = serverMatch.Groups[1].Value;
            CustomWindowHelper.NewQueryHistoryWindow(server);

        }

        private void DocumentEvents_DocumentClosing(EnvDTE.Document Document)
        {
            debug_message("DocumentEvents_DocumentClosing");  
        }

        private void DebuggerEvents_OnExceptionThrown(string ExceptionType, string Name, int Code, string Description, ref EnvDTE.dbgExceptionAction ExceptionAction)
        {
            debug_message("DebuggerEvents_OnExceptionThrown");  
        }

        private void DebuggerEvents_OnExceptionNotHandled(string ExceptionType, string Name, int Code, string Description, ref EnvDTE.dbgExceptionAction ExceptionAction)
        {
            debug_message("DebuggerEvents_OnExceptionNotHandled");  
        }

        private void DebuggerEvents_OnEnterRunMode(EnvDTE.dbgEventReason Reason)
        {
            debug_message("DebuggerEvents_OnEnterRunMode");  
        }

        private void DebuggerEvents_OnEnterDesignMode(EnvDTE.dbgEventReason Reason)
        {
            debug_message("DebuggerEvents_OnEnterDesignMode");  
        }

        private void DebuggerEvents_OnEnterBreakMode(EnvDTE.dbgEventReason Reason, ref EnvDTE.dbgExecutionAction ExecutionAction)
        {
            debug_message("DebuggerEvents_OnEnterBreakMode");  
        }

        private void DebuggerEvents_OnContextChanged(EnvDTE.Process NewProcess, EnvDTE.Program NewProgram, EnvDTE.Thread NewThread, EnvDTE.StackFrame NewStackFrame)
        {
            debug_message("DebuggerEvents_OnContextChanged");  
        }

        private void MiscFilesEvents_ItemRenamed(EnvDTE.ProjectItem ProjectItem, string OldName)
        {
            debug_message("MiscFilesEvents_ItemRenamed");  
        }

        /// <summary>
        /// Stores the active document's statements in the shared QueryHistoryDictionary, tagged
        /// with the server parsed as in DocumentEvents_DocumentOpened. It then calls
        /// NewQueryHistoryWindow for that server, after the new entry is already stored.
        /// </summary>
        private void cmdEvent_AfterExecute(string Guid, int ID, object CustomIn, object CustomOut)
        {
            var sql = DocumentHelper.GetStatements();
            var connstring = DocumentHelper.GetConnString();
            var regexObj = new Regex(@"^Server=(.+?);");
            var serverMatch = regexObj.Match(connstring);
            var server = serverMatch.Groups[1].Value;
            // QueryItem pairs the statement text with the server string, which is empty when the
            // regex did not match.
            QueryHistoryDictionary.Instance.Add(new QueryItem() { Server = server, QueryText = sql });
            CustomWindowHelper.NewQueryHistoryWindow(server);
        }

        private void CommandEvents_BeforeExecute(string Guid, int ID, object CustomIn, object CustomOut, ref bool CancelDefault)
        {
            debug_message("CommandEvents_BeforeExecute");  
        }

        private void CommandEvents_AfterExecute(string Guid, int ID, object CustomIn, object CustomOut)
        {
            debug_message("CommandEvents_AfterExecute");  
        }

        private void BuildEvents_OnBuildProjConfigDone(string Project, string ProjectConfig, string Platform, string SolutionConfig, bool Success)
        {
            debug_message("BuildEvents_OnBuildProjConfigDone");  
        }

        private void BuildEvents_OnBuildProjConfigBegin(string Project, string ProjectConfig, string Platform, string SolutionConfig)
        {
            debug_message("BuildEvents_OnBuildProjConfigBegin");  
        }

        private void BuildEvents_OnBuildDone(EnvDTE.vsBuildScope Scope, EnvDTE.vsBuildAction Action)
        {
            debug_message("BuildEvents_OnBuildDone");  
        }

        private void BuildEvents_OnBuildBegin(EnvDTE.vsBuildScope Scope, EnvDTE.vsBuildAction Action)
        {
            debug_message("BuildEvents_OnBuildBegin");  
        }

        private void MiscFilesEvents_ItemRemoved(EnvDTE.ProjectItem ProjectItem)
        {
            debug_message("MiscFilesEvents_ItemRemoved");  
        }

        private void MiscFilesEvents_ItemAdded(EnvDTE.ProjectItem ProjectItem)
        {
            debug_message("MiscFilesEvents_ItemAdded");  
        }

        private void SolutionItemsEvents_ItemRenamed(EnvDTE.ProjectItem ProjectItem, string OldName)
        {
            debug_message("SolutionItemsEvents_ItemRenamed");  
        }

        private void SolutionItemsEvents_ItemRemoved(EnvDTE.ProjectItem ProjectItem)
        {
            debug_message("SolutionItemsEvents_ItemRemoved");  
        }

        private void SolutionItemsEvents_ItemAdded(EnvDTE.ProjectItem ProjectItem)
        {
            debug_message("SolutionItemsEvents_ItemAdded");  
        }

        private void SolutionEvents_ProjectAdded(EnvDTE.Project Project)
        {
            debug_message("SolutionEvents_ProjectAdded");  
        }

        private void SolutionEvents_Opened()
        {
            debug_message("SolutionEvents_Opened");  
        }

        private void SolutionEvents_BeforeClosing()
        {
            debug_message("SolutionEvents_BeforeClosing");  
        }

        private void SolutionEvents_AfterClosing()
        {
            debug_message("SolutionEvents_AfterClosing");  
        }

        private void SolutionEvents_Renamed(string OldName)
        {
            debug_message("SolutionEvents_Renamed");  
        }

        private void SolutionEvents_QueryCloseSolution(ref bool fCancel)
        {
            debug_message("SolutionEvents_QueryCloseSolution");  
        }

        private void SolutionEvents_ProjectRemoved(EnvDTE.Project Project)
        {
            debug_message("SolutionEvents_ProjectRemoved");  
        }

        private void SelectionEvents_OnChange()
        {
            debug_message("SelectionEvents_OnChange");  
        }

        private void OutputWindowEvents_PaneUpdated(EnvDTE.OutputWindowPane pPane)
        {
            debug_message("OutputWindowEvents_PaneUpdated");  
        }

        private void OutputWindowEvents_PaneClearing(EnvDTE.OutputWindowPane pPane)
        {
            debug_message("OutputWindowEvents_PaneClearing");  
        }

        private void OutputWindowEvents_PaneAdded(EnvDTE.OutputWindowPane pPane)
        {
       
            debug_message("OutputWindowEvents_PaneAdded");
        }

        /// <summary>
        /// The body is empty, so the event handlers above that only call this method do nothing
        /// when they fire.
        /// </summary>
        private void debug_message(string debug_string)
        {
        }

        /// <summary>
        /// Maps each group key built in AppendCodeGenMenu to the node object that received the
        /// menu, so each group gets its menu added at most once per Connect instance.
        /// </summary>
        private readonly Dictionary<string, HierarchyObject> _menuRegister = new Dictionary<string, HierarchyObject>();
        /// <summary>
        /// Implements the constructor for the Add-in object. Place your initialization code within this method.
        /// </summary>
        public Connect()
        {
           
        }

        /// <summary>
        /// Reports every command as supported and enabled without looking at commandName, but only
        /// when no name or status text is requested. For other text requests, status is left as the
        /// caller passed it.
        /// </summary>
        public void QueryStatus(string commandName, vsCommandStatusTextWanted neededText, ref vsCommandStatus status, ref object commandText)
        {
            if (neededText == vsCommandStatusTextWanted.vsCommandStatusTextWantedNone)
            {
                status = vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled;
            }
        }

        /// <summary>
        /// Only the default execute option runs a command; otherwise handled stays false.
        /// </summary>
        public void Exec(string commandName, vsCommandExecOption executeOption, ref object varIn, ref object varOut, ref bool handled)
        {
            handled = false;
            // Notes: combine the commandName and prefix to determine which command be executed 
            if (executeOption == vsCommandExecOption.vsCommandExecOptionDoDefault)
            {
                // Drops the add-in ProgID and the separator after it: with ProgID "Addin.Connect",
                // "Addin.Connect.FormatSql" yields "FormatSql". A commandName shorter than the
                // ProgID plus one character makes Substring throw ArgumentOutOfRangeException.
                var key=commandName.Substring(_addInInstance.ProgID.Length + 1);
                _commandManager.Execute(key);
                handled = true;
            }
        }

        /// <summary>
        /// When days is zero or above, the menu and caching handlers are attached to
        /// ObjectContextEventHandler before Load runs, so days = 0 still takes this branch. When
        /// days is negative, LoadAfterExpired runs and no context handlers are attached.
        /// BindingEvents runs in both cases.
        /// </summary>
        private void SetUp(int days)
        {
            if (days >= 0)
            {
                _commandManager.ObjectContextEventHandler += AppendCodeGenMenu;
                _commandManager.ObjectContextEventHandler += Cache;
                _commandManager.Load();
            }
            else
            {
                _commandManager.LoadAfterExpired();
            }
            BindingEvents();
        }

        /// <summary>
        /// Responds only to the Database and User context groups and ignores all others.
        /// CacheCommand reads the Object Explorer context again itself and shows its own progress
        /// form.
        /// </summary>
        private void Cache(ObjectContextMenuGroup group, INodeInformation node)
        {
            if(group==ObjectContextMenuGroup.Database ||group==ObjectContextMenuGroup.User )
            {
                DbObjectContext dbcontext = ObjectExplorerHelper.GetContext();
                // A non-null entry means this server and database are already cached, so opening
                // the context menu again does not start another caching run.
                var db = ObjectCache.Instance.Get(dbcontext.Server, dbcontext.Database);
                if (db != null)
                    return;

                var cmd = new CacheCommand();
                cmd.Execute();
            }
            

        }
        /// <summary>
        /// Implements the OnDisconnection method of the IDTExtensibility2 interface.
        /// Receives notification that the Add-in is being unloaded.
        /// </summary>
        /// <param name='disconnectMode'>Describes how the Add-in is being unloaded.</param>
        /// <param name='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
        {
            // Only host shutdown and user close release the command manager; other disconnect
            // modes do nothing. An exception is logged with its stack trace and not rethrown, so
            // the method returns normally.
            try
            {
                switch(disconnectMode)
                {
                    case ext_DisconnectMode.ext_dm_HostShutdown:
                    case ext_DisconnectMode.ext_dm_UserClosed:
                        if (_commandManager != null)
                            _commandManager.Disconnect();
                        break;
                    }
            }
            catch (Exception ex)
            {
                _logger.WriteLog("Disconnection error:" + ex.Message + Environment.NewLine + ex.StackTrace);

            }
        }

        /// <summary>
        /// Implements the OnAddInsUpdate method of the IDTExtensibility2 interface.
        /// Receives notification when the collection of Add-ins has changed.
        /// </summary>
        /// <param name='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />		
        public void OnAddInsUpdate(ref Array custom)
        {
        }

        /// <summary>
        /// Implements the OnStartupComplete method of the IDTExtensibility2 interface.
        /// Receives notification that the host application has completed loading.
        /// </summary>
        /// <param name='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnStartupComplete(ref Array custom)
        {
        }

        /// <summary>
        /// Implements the OnBeginShutdown method of the IDTExtensibility2 interface.
        /// Receives notification that the host application is being unloaded.
        /// </summary>
        /// <param name='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnBeginShutdown(ref Array custom)
        {
        }

        /// <summary>
        /// Adds a code-generation item to a node's context menu, once per group. Only the Table,
        /// View and Procedure groups get an item. For any other group, menu stays null and no key
        /// is registered, so the same check repeats on the next event.
        /// </summary>
        private void AppendCodeGenMenu(ObjectContextMenuGroup group, INodeInformation node)
        {
            string key = group + CodeGenerationKey;
            // Checked before any object is created, so repeated events for a handled group cost
            // only a dictionary lookup.
            if (_menuRegister.ContainsKey(key))
                return;
            CodeGenMenuItem menu = null;
            switch (group)
            {
                case ObjectContextMenuGroup.Table:
                    menu = new TableCodeGenMenuItem();
                    break;
                case ObjectContextMenuGroup.View:
                    menu = new ViewCodeGenMenuItem();
                    break;
                case ObjectContextMenuGroup.Procedure:
                    menu = new ProcedureCodeGenMenuItem();
                    break;
                
            }
            if (menu != null)
            {
                // The item is bound before it is attached under the node's IMenuHandler service,
                // cast to HierarchyObject, with an empty name. The key is stored last, so an
                // exception while attaching leaves the group unregistered.
                menu.Binding();
                var nodeHierarchyObj = (HierarchyObject)node.GetService(typeof(IMenuHandler));
                nodeHierarchyObj.AddChild(string.Empty, menu);
                _menuRegister.Add(key, nodeHierarchyObj);
            }

        }
    }
}
