using System;
using System.IO;
using EnvDTE;
using EnvDTE80;
using Extensibility;
using MiveZa.VS.Extensions.Common;

namespace MiveZa.SqlSharp.SSMS
{
    public partial class Connect
    {
        /// <summary>
        /// SSMS's Query.Execute command; the history records each query it runs.
        /// </summary>
        private const string ExecuteQueryGuid = "{52692960-56BC-4989-B5D3-94C47A513E8D}";
        private const int ExecuteQueryId = 1;

        /// <summary>
        /// Keeps the host's DTE and this add-in, loads the commands and menus of the embedded
        /// configuration, and hooks Object Explorer and the query execution.
        /// </summary>
        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            try
            {
                _dte = (EnvDTE80.DTE2) application;
                _addInInstance = (AddIn) addInInst;
                Host.Instance = new Host {DTE = _dte, AddIn = _addInInstance, Location = Path.GetDirectoryName(_dte.FullName)};
                _commandManager = new CommandManager(GetConfig()) {Logger = _logger, WindowAccessor = new WindowAccessor()};
                _commandManager.Load();
                _commandManager.AppendObjectExplorerAction(Cache);
                _cmdEvent = _dte.Events.get_CommandEvents(ExecuteQueryGuid, ExecuteQueryId);
                _cmdEvent.AfterExecute += cmdEvent_AfterExecute;
            }
            catch (Exception ex)
            {
                _logger.WriteLog("Connection error:" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }
    }
}
