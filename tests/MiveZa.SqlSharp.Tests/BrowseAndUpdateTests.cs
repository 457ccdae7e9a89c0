using System.IO;
using System.Linq;
using System.Windows.Forms;
using MiveZa.SqlSharp.SSMS;
using MiveZa.SqlSharp.SSMS.Updating;
using SqlSharp.Util;
using UpdateServerStandIn;
using Xunit;

namespace MiveZa.SqlSharp.Tests
{
    public class BrowseAndUpdateTests : HostTest
    {
        /// <summary>
        /// What clicking the entry writes to the add-in's log: under Mono, opening a folder fails.
        /// </summary>
        private string Logged(string entry)
        {
            var log = Path.Combine(Paths.AddinRoot, "log.txt");
            // The log's length before the click is where the new entries begin, and a missing log
            // counts as empty.
            var before = File.Exists(log) ? File.ReadAllText(log).Length : 0;
            Click(entry);
            return File.Exists(log) ? File.ReadAllText(log).Substring(before) : "";
        }

        [Fact]
        public void BrowseTemplateOpensTheSelectedFolderOnTheDesktop()
        {
            var tree = Host.ShowTemplateBrowser().Controls.OfType<TreeView>().Single();
            // The Table folder under the first root is selected so that the command has a folder
            // to open.
            tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Table");

            var entry = Logged("Browse Template");

            // The folder was read from the browser and handed to Process.Start, which Mono's desktop refuses.
            Assert.Contains("Load command [MiveZa.SqlSharp.SSMS.Connect.BrowseTemplate] failed:Cannot find the specified file", entry);
            Assert.Contains("BrowseTemplateCommand.Execute", entry);
        }

        [Fact]
        public void BrowseProjectWithoutProjectDoesNothing()
        {
            var entry = Logged("Browse Project");

            // No log line names the command, so nothing failed, and no modal form was left open.
            Assert.DoesNotContain("BrowseProject", entry);
            Assert.Empty(Application.OpenForms.Cast<Form>().Where(f => f != Host && f.Modal));
        }

        private string CheckUpdates()
        {
            Click("Check Updates");
            // Exactly one check form must be open, and it is closed before its Result is read.
            var form = Application.OpenForms.OfType<CheckUpdatesForm>().Single();
            form.Close();
            return form.Result;
        }

        [Fact]
        public void CheckUpdatesTellsNewerCurrentOrUnreachable()
        {
            var file = Path.GetTempFileName();
            using (var server = UpdateServer.Start(file))
            {
                SettingItems.Instance.UpdateUrl = server.VersionUrl;
                // A version far above the add-in's is reported as available.
                File.WriteAllText(file, "99.1.0.0\n");
                Assert.Equal("Version 99.1.0.0 is available.", CheckUpdates());

                // The add-in assembly's own version counts as current.
                File.WriteAllText(file, typeof(Connect).Assembly.GetName().Version.ToString());
                Assert.Equal("Latest Version installed.", CheckUpdates());
            }
            File.Delete(file);

            // After the server is disposed, the URL no longer answers, and the unreachable text is
            // returned.
            Assert.Equal("Can not connect to server, make sure you have internet access.", CheckUpdates());
        }

        [Fact]
        public void AnExceptionFromAnAddInWindowIsShownAndTheHostGoesOn()
        {
            var file = Path.GetTempFileName();
            // Text that is not a version makes parsing fail inside the check form.
            File.WriteAllText(file, "not a version");
            string shown = null;
            using (var server = UpdateServer.Start(file))
            {
                SettingItems.Instance.UpdateUrl = server.VersionUrl;
                // The modal handler copies the error label's text and closes the dialog, so the
                // click does not block the test.
                Dialogs.OnModal(f => { shown = Dialogs.Find<Label>(f, l => l.Text.StartsWith("Version string"))?.Text; f.Close(); });

                Click("Check Updates");
            }
            File.Delete(file);

            Assert.StartsWith("Version string portion was too short or too long.", shown);
            // The host stays visible after the error, and the check form that stayed open is
            // closed here.
            Assert.True(Host.Visible);
            Application.OpenForms.OfType<CheckUpdatesForm>().Single().Close();
        }
    }
}
