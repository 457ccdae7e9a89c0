// SSMS stand-in: the SSMS services the add-in reaches through ServiceCache; the host sets them.
using System;
using EnvDTE80;
using Microsoft.SqlServer.Management.UI.VSIntegration.Editors;

namespace Microsoft.SqlServer.Management.UI.VSIntegration
{
    public static class ServiceCache
    {
        public static DTE2 ExtensibilityModel { get; set; }

        /// <summary>
        /// Gives the Object Explorer service for IObjectExplorerService and the context service
        /// for IContextService.
        /// </summary>
        public static IServiceProvider ServiceProvider { get; set; }

        public static ScriptFactory ScriptFactory { get; set; }

        public static object VSMonitorSelection { get; set; }
    }
}

namespace Microsoft.SqlServer.Management
{
    public interface IContextService
    {
    }

    /// <summary>
    /// Tells when the selection changes, e.g. another Object Explorer node.
    /// </summary>
    public class ContextService : IContextService
    {
        public ActionContext ActionContext { get; } = new ActionContext();
    }

    public class ActionContext
    {
        public event EventHandler CurrentContextChanged;

        public void OnCurrentContextChanged()
        {
            CurrentContextChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Microsoft.SqlServer.Management.Smo.RegSvrEnum
{
    using System.Collections.Specialized;

    /// <summary>
    /// A query window's connection; AdvancedOptions["DATABASE"] is its database.
    /// </summary>
    public class UIConnectionInfo
    {
        public string ServerName { get; set; }

        /// <summary>
        /// "host\user" for Windows authentication, else the SQL login.
        /// </summary>
        public string UserName { get; set; }

        public string Password { get; set; }

        public NameValueCollection AdvancedOptions { get; } = new NameValueCollection();
    }
}

namespace Extensibility
{
    /// <summary>
    /// What the host calls on an add-in's Connect class.
    /// </summary>
    public interface IDTExtensibility2
    {
        void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom);
        void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom);
        void OnAddInsUpdate(ref Array custom);
        void OnStartupComplete(ref Array custom);
        void OnBeginShutdown(ref Array custom);
    }

    public enum ext_ConnectMode
    {
        ext_cm_AfterStartup = 0
    }

    public enum ext_DisconnectMode
    {
        ext_dm_HostShutdown = 0,
        ext_dm_UserClosed = 1
    }
}
