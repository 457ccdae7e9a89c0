using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MiveZa.SqlSharp.SSMS;
using SqlServerStandIn;
using SsmsHost;
using Xunit;

namespace MiveZa.SqlSharp.Tests
{
    [CollectionDefinition("Host", DisableParallelization = true)]
    public class HostCollection
    {
    }

    /// <summary>
    /// The host stand-in on the sample database, with the add-in loaded as SSMS loads it; closed
    /// after each test.
    /// </summary>
    [Collection("Host")]
    public abstract class HostTest : IDisposable
    {
        protected readonly TdsServer Sql = TdsServer.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleDatabase.xml"));
        protected readonly HostForm Host;

        protected HostTest()
        {
            Host = new HostForm(Sql.ConnectionString("master"));
            Host.Show();
            Host.LoadAddIn(typeof(Connect).Assembly.Location, typeof(Connect).FullName);
        }

        protected string Server => "127.0.0.1," + Sql.Port;

        protected string Node(string path) => $"Server[@Name='{Server}']/Database[@Name='Shop']" + path;

        /// <summary>
        /// The captions of the add-in's entries on the context menu of the node.
        /// </summary>
        protected string[] ContextMenu(string context)
        {
            Host.SelectNode(context);
            return Host.ObjectExplorer.GetMenuItems(Host.ObjectExplorer.FindNode(context)).Select(i => i.Text).ToArray();
        }

        protected void Click(params string[] path) => Host.MenuItem(new[] {"SQL Sharper"}.Concat(path).ToArray()).PerformClick();

        public void Dispose()
        {
            Host.Close();
            Sql.Dispose();
        }
    }
}
