using System;
using System.IO;
using System.Linq;
using SqlServerStandIn;
using SsmsHost;
using Xunit;

namespace MiveZa.SqlSharp.Tests
{
    /// <summary>
    /// The add-in as the README starts it: the host in its own output folder, the add-in in its own,
    /// with none of the binding redirects of the test folder.
    /// </summary>
    [Collection("Host")]
    public class AddInFolderTests
    {
        [Fact]
        public void AddInReadsItsResourcesFromItsOwnFolder()
        {
            // The configuration name is the folder above the net48 output folder; for example,
            // bin/Debug/net48/ gives Debug. The same name then locates the host and add-in builds.
            var configuration = Path.GetFileName(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)));
            // Five levels up from the test output folder is the root that holds the stubs and
            // MiveZa folders.
            var root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", ".."));
            var hostFolder = Path.Combine(root, "stubs", "SsmsHost", "bin", configuration, "net48");
            var addIn = Path.Combine(root, "MiveZa", "bin", configuration, "net48", "MiveZa.SqlSharp.SSMS.dll");
            var domain = AppDomain.CreateDomain("SSMS", null, new AppDomainSetup { ApplicationBase = hostFolder });
            try
            {
                // HostRun derives from MarshalByRefObject, so the caller gets a proxy and the call
                // runs inside the new domain.
                var run = (HostRun)domain.CreateInstanceFromAndUnwrap(typeof(HostRun).Assembly.Location, typeof(HostRun).FullName);

                Assert.Equal(new[] {"Schema View", "Select Top 100 Rows DESC", "Stored Procedure Scripts", "Truncate", "Data as INSERT", "Generate Code", "Code Templates"},
                    run.TableMenuAndOpenedWindow(addIn));
            }
            finally
            {
                // Unloading in finally releases the domain and the assemblies it loaded, even when
                // the assertion fails.
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// Runs the host inside the domain whose base folder is the host's.
        /// </summary>
        public class HostRun : MarshalByRefObject
        {
            public string[] TableMenuAndOpenedWindow(string addIn)
            {
                // BaseDirectory is now the host's folder, so the sample database is read from
                // there.
                using (var sql = TdsServer.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleDatabase.xml")))
                using (var host = new HostForm(sql.ConnectionString("master")))
                {
                    host.Show();
                    host.LoadAddIn(addIn, "MiveZa.SqlSharp.SSMS.Connect");
                    var table = $"Server[@Name='127.0.0.1,{sql.Port}']/Database[@Name='Shop']/Table[@Name='Customer' and @Schema='dbo']";
                    host.SelectNode(table);
                    var menu = host.ObjectExplorer.GetMenuItems(host.ObjectExplorer.FindNode(table)).Select(i => i.Text);

                    host.MenuItem("SQL Sharper", "Code Templates").PerformClick();

                    // The caption is appended only if the click opened a Code Templates window, so
                    // the last expected item checks that it did.
                    return menu.Concat(host.Windows.Where(w => w.Caption == "Code Templates").Select(w => w.Caption)).ToArray();
                }
            }
        }
    }
}
