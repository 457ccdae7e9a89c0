using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using MiveZa.Localization;
using MiveZa.SqlSharp.Components.Commands;
using MiveZa.SqlSharp.Components;
using MiveZa.SSMS;
using EnvDTE;
using MiveZa.Xml;
using MiveZa.SSMS.AddIn.Common;
using SqlSharp.Util;
using MiveZa.VS.Extensions.Common.Commands;
using Extensibility;
using MiveZa.SqlSharp.CodeGen;

#pragma warning disable 0168,414
namespace MiveZa.SqlSharp.SSMS
{
    public partial class Connect:IDTExtensibility2, IDTCommandTarget
    {
        private CommandManager _commandManager;
        private AddIn _addInInstance;
        private EnvDTE80.DTE2 _dte;
        private CommandEvents _cmdEvent;
        private readonly ILogger _logger = new Logger();

        /// <summary>
        /// Assembly resolution is hooked in the constructor so dependencies resolve before any
        /// later host callback needs them.
        /// </summary>
        public Connect()
        {

            CodeSignature.Author = SettingItems.Instance.Author;
            Settings.ProductName = "SQL Sharper";
            Settings.SuccessColor = System.Drawing.Color.Green;
            Settings.ErrorColor = System.Drawing.Color.Red;
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomainOnAssemblyResolve;
        }

        /// <summary>
        /// Matches on the assembly's name, whatever version is asked for (as a binding redirect
        /// would); anything else returns null and normal probing continues.
        /// </summary>
        private Assembly CurrentDomainOnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            return Dependencies.Assemblies.FirstOrDefault(a => new AssemblyName(args.Name).Name == a.GetName().Name);
        }

        #region "IDTCommandTarget Implementation"
        /// <summary>Implements the QueryStatus method of the IDTCommandTarget interface. This is called when the command's availability is updated</summary>
        /// <param term='commandName'>The name of the command to determine state for.</param>
        /// <param term='neededText'>Text that is needed for the command.</param>
        /// <param term='status'>The state of the command in the user interface.</param>
        /// <param term='commandText'>Text requested by the neededText parameter.</param>
        /// <seealso class='Exec' />
        public void QueryStatus(string commandName, vsCommandStatusTextWanted neededText, ref vsCommandStatus status, ref object commandText)
        {
            // Every add-in command is reported as supported and enabled; status is left untouched
            // when text is requested.
            if (neededText == vsCommandStatusTextWanted.vsCommandStatusTextWantedNone)
            {
                status = vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled;
            }
        }

        /// <summary>Implements the Exec method of the IDTCommandTarget interface. This is called when the command is invoked.</summary>
        /// <param term='commandName'>The name of the command to execute.</param>
        /// <param term='executeOption'>Describes how the command should be run.</param>
        /// <param term='varIn'>Parameters passed from the caller to the command handler.</param>
        /// <param term='varOut'>Parameters passed from the command handler to the caller.</param>
        /// <param term='handled'>Informs the caller if the command was handled or not.</param>
        /// <seealso class='Exec' />
        public void Exec(string commandName, vsCommandExecOption executeOption, ref object varIn, ref object varOut, ref bool handled)
        {
            handled = false;
            if (executeOption == vsCommandExecOption.vsCommandExecOptionDoDefault)
            {
                // Host command names are "ProgID.Command"; skipping the ProgID plus its dot leaves
                // the name the command manager knows.
                var cmdname = commandName.Substring(_addInInstance.ProgID.Length+1);
                // A failing command is logged and handled stays false, so the host sees it as
                // unhandled instead of crashing.
                try
                {
                    _commandManager.Execute(cmdname);
                    handled = true;
                }
                catch (Exception ex)
                {
                    _logger.WriteLog(string.Format("Load command [{0}] failed:{1}\r\n{2}", commandName, ex.Message, ex.StackTrace));
                }
            }
        }

        #endregion

        /// <summary>
        /// Reads the menu file embedded as "&lt;namespace&gt;.Config.menu.xml"; returns null when
        /// the resource is absent.
        /// </summary>
        private AddInCommandConfig GetConfig()
        {
            var manifest = Assembly.GetExecutingAssembly().GetManifestResourceStream(GetType().Namespace + ".Config.menu.xml");
            if (manifest == null)
                return null;
            using (var sr = new StreamReader(manifest))
            {
                return XmlSerializerHelper.LoadObjectFromXmlString<AddInCommandConfig>(sr.ReadToEnd());
            }
        }

        /// <summary>
        /// Called after a watched host command runs, and records a query history entry.
        /// </summary>
        private void cmdEvent_AfterExecute(string Guid, int ID, object CustomIn, object CustomOut)
        {
            Components.QueryHistory.EntryPoint.Add();
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void Cache( MiveZa.SSMS.AddIn.Common.ObjectContextMenuGroup group, object node)
        {
            // Only table and view nodes trigger caching; the command is handed the node's server
            // and database, so each database is cached once.
            if (group==ObjectContextMenuGroup.Table||group==ObjectContextMenuGroup.View)
            {
                var context = global::SqlSharp.Util.ObjectExplorerHelper.GetContext((Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer.INodeInformation) node);
                var cmd = new CacheCommand();
                cmd.Execute(context.Server + "." + context.Database);
            }
        }

        #region IDTExtensibility2 Members

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        /// <summary>
        /// Notification that the add-in is being unloaded.
        /// </summary>
        /// <param name="disconnectMode"></param>
        /// <param name="custom">
        /// Array of parameters that are host application specific.
        /// </param>
        public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
        {
            try
            {
                // Only host shutdown and user close release the commands; other modes do nothing.
                switch (disconnectMode)
                {
                    case ext_DisconnectMode.ext_dm_HostShutdown:
                    case ext_DisconnectMode.ext_dm_UserClosed:
                        _commandManager.Disconnect();
                        break;
                }
            }
            catch(Exception ex)
            {
                // Errors are logged so unloading never throws back into the host.
                _logger.WriteLog("Disconnection error:"+ ex.Message+ Environment.NewLine + ex.StackTrace);
            }
            
        }

       
        #endregion

        #region IDTExtensibility2 Members

        public void OnAddInsUpdate(ref Array custom)
        {
           
        }

        #endregion

        #region IDTExtensibility2 Members

        public void OnStartupComplete(ref Array custom)
        {
            
        }

        #endregion

        #region IDTExtensibility2 Members

        public void OnBeginShutdown(ref Array custom)
        {
        }

        #endregion
    }
}
