/*
 * Tests the object cache that the schema commands read, and the Schema Document command that
 * writes an HTML description of cached tables. Clicking Cache, or selecting a table, is expected
 * to fill ObjectCache.Instance for the server and database. The document tests read the written
 * file through Html, so whole sequences of cells can be matched as one string. Opening lets
 * through the Win32Exception that comes after the file is written, when the document is handed to
 * the desktop.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MiveZa.SqlSharp.Components.Commands;
using SqlSharp.Util;
using SqlSharp.Util.Cache;
using Xunit;

namespace MiveZa.SqlSharp.Tests
{
    public class SchemaDocTests : HostTest
    {
        private string Database(string name) => $"Server[@Name='{Server}']/Database[@Name='{name}']";

        /// <summary>
        /// Runs what writes the document and then opens it: Mono's Process.Start cannot hand a
        /// document to the desktop (it fails on a file that is not executable), so that error is let pass.
        /// </summary>
        private static void Opening(Action write)
        {
            try
            {
                write();
            }
            catch (Win32Exception)
            {
            }
        }

        /// <summary>
        /// The document's text without the indentation between tags.
        /// </summary>
        private static string Html(string file) => System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(file), @">\s+<", "><");

        [Fact]
        public void CacheReadsTheSelectedDatabase()
        {
            Host.SelectNode(Database("Shop"));

            Click("Cache");

            // Names are sorted before comparing because their order is not asserted.
            var db = ObjectCache.Instance.Get(Server, "Shop");
            Assert.Equal(new[] {"Customer", "OrderLine", "Orders", "Product"}, db.Tables.Select(t => t.Name).OrderBy(n => n));
            Assert.Equal("CustomerOrders", db.Views.Single().Name);
            Assert.Equal(new[] {"AddProduct", "GetCustomerOrders"}, db.Procedures.Select(p => p.Name).OrderBy(n => n));
            Assert.Equal("OrderTotal", db.Functions.Single().Name);
        }

        [Fact]
        public void SelectingATableCachesEachDatabaseOnce()
        {
            Host.SelectNode(Node("/Table[@Name='Customer' and @Schema='dbo']"));
            Host.SelectNode(Database("Archive") + "/Table[@Name='OldOrder' and @Schema='dbo']");

            // Selecting one table in each database caches both, and Shop has exactly four tables.
            Assert.Equal(4, ObjectCache.Instance.Get(Server, "Shop").Tables.Count);
            Assert.Equal(new[] {"ImportLog", "OldOrder"}, ObjectCache.Instance.Get(Server, "Archive").Tables.Select(t => t.Name).OrderBy(n => n));
        }

        [Fact]
        public void CachingErrorsAreShown()
        {
            string message = null, caption = null;
            Host.SelectNode(Database("Shop"));
            // After Sql.Dispose, the connection made by the cache command is expected to fail.
            Sql.Dispose();
            Dialogs.OnModal(f => { message = Dialogs.Message(f); caption = f.Text; Dialogs.Press(f, "OK"); });

            Click("Cache");

            // The exception's text, here Mono's SqlClient's for a refused connection.
            Assert.Equal("Snix_Connect (provider: SNI_PN7, error: 40 - SNI_ERROR_40)\nSnix_Connect (provider: SNI_PN7, error: 40 - SNI_ERROR_40)", message);
            // The error box has the application name as its caption.
            Assert.Equal("SQL Sharper", caption);
            // A failed read leaves nothing cached for Shop.
            Assert.Null(ObjectCache.Instance.Get(Server, "Shop"));
        }

        [Fact]
        public void SchemaDocumentWritesThePickedTablesAndOpensTheFile()
        {
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".htm");
            Host.SelectNode(Node("/Table[@Name='Customer' and @Schema='dbo']"));
            Dialogs.OnModal(f =>
            {
                // One at a time: Mono's ListBox drops the other selections when an item is removed.
                var tables = Dialogs.Find<ListBox>(f, l => l.Left < 100);
                foreach (var name in new[] {"Customer", "Product"})
                {
                    // Looks up by display text and selects each table on its own before pressing
                    // the move button.
                    tables.SelectedIndex = tables.Items.Cast<object>().Select(t => t.ToString()).ToList().IndexOf(name);
                    Dialogs.Press(f, ">");
                }
                Dialogs.Find<TextBox>(f).Text = file;
                // OK writes the file and then opens it, which may throw the Win32Exception that
                // Opening lets through.
                Opening(() => Dialogs.Press(f, "OK"));
            });

            Host.ContextClick(Node(""), "Schema Document");

            var html = Html(file);
            Assert.Contains("<h2>Customer</h2>", html);
            // Matching a run of adjacent cells checks that the values belong to the same column's
            // row.
            Assert.Contains("<td>Email</td><td>varchar(100)</td><td>Yes</td>", html);
            Assert.Contains("<td>InStock</td><td>bit</td><td></td><td>1</td>", html);
            // Images are referenced by a backslash path under InnerTemplate.
            Assert.Contains(@"InnerTemplate\Database\Document\key.png", html);
            Assert.Contains("charset=utf-8", html);
            // Nothing containing Orders appears, so tables that were not picked are left out.
            Assert.DoesNotContain("Orders", html);
        }

        [Fact]
        public void SchemaDocumentWithoutDialogWritesEveryCachedTable()
        {
            Host.SelectNode(Database("Archive") + "/Table[@Name='OldOrder' and @Schema='dbo']");
            // Built with the explorer's current context so that Execute(true) can be called. The
            // test expects it to skip the dialog and write every cached table of Archive.
            var command = new SchemaDocCommand {Context = ObjectExplorerHelper.GetContext()};

            Opening(() => command.Execute(true));

            // Default output path: temp folder, then SQL Sharper, then a file named
            // server.database.htm.
            var html = Html(Path.Combine(Path.GetTempPath(), "SQL Sharper", Server + ".Archive.htm"));
            Assert.Contains("<td>Note</td><td>nvarchar(200)</td>", html);
            Assert.Contains("<td>LoggedOn</td><td>datetime</td>", html);
        }

        [Fact]
        public void SchemaDocumentOfAnUncachedDatabaseSaysSo()
        {
            string message = null;
            Dialogs.OnModal(f => { message = Dialogs.Message(f); Dialogs.Press(f, "OK"); });

            Host.ContextClick(Database("Archive"), "Schema Document");

            // Archive has not been cached in this test, so the command refuses with this message.
            Assert.Equal("DataInCache", message);
        }
    }
}
