/*
 * Covers the Query History window, which lists executed statements per connection, and the Export
 * Query Result form. The constructor empties the shared history dictionary and selects the default
 * node, so each test starts with no history. Execute sets an editor's text and runs it, and
 * HistoryList opens the history window and returns its single list.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MiveZa.SqlSharp.Components.QueryHistory;
using MiveZa.SqlSharp.Components.QueryResultTools;
using Xunit;

namespace MiveZa.SqlSharp.Tests
{
    public class QueryHistoryTests : HostTest
    {
        public QueryHistoryTests()
        {
            // The Instance is shared for the whole run, so without this, history from earlier
            // tests would show up here.
            QueryHistoryDictionary.Instance.Clear();
            Host.SelectNode(Node(""));
        }

        private void Execute(TextBox editor, string sql)
        {
            editor.Text = sql;
            Host.Execute();
        }

        private ListView HistoryList()
        {
            Click("Query History");
            return Host.Windows.Single(w => w.Caption == "Query History").Content.Controls.OfType<ListView>().Single();
        }

        private static string[] Items(ListView list) => list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();

        [Fact]
        public void HistoryListsTheStatementsOfTheConnectionAndPutsOneBack()
        {
            Click("Query History");
            // With no query document open, the command opens no window.
            Assert.DoesNotContain(Host.Windows, w => w.Caption == "Query History");

            var shop = Host.NewQuery(null);
            Execute(shop.Editor, "SELECT * FROM Customer");
            shop.Editor.Text = "SELECT * FROM Orders\r\nSELECT * FROM Product";
            // Selects 21 characters from index 22, which is past the 20-character first line and
            // its CR LF. That is exactly the second statement, so only that statement runs and is
            // recorded.
            shop.Editor.Select(22, 21);
            Host.Execute();
            Host.SelectNode($"Server[@Name='{Server}']/Database[@Name='Archive']");
            Host.NewQuery(null);
            // A document connected to Archive sees none of the Shop statements.
            Assert.Empty(Items(HistoryList()));

            Host.Windows.Single(w => w.Object == shop).Activate();
            var list = HistoryList();
            // Newest first, and only the selected part of the second run is recorded.
            Assert.Equal(new[] {"SELECT * FROM Product", "SELECT * FROM Customer"}, Items(list));

            var item = list.Items[1].Bounds;
            // Raises a double-click at a point inside the second item's bounds. The expected text
            // shows that the statement is appended on a new line.
            typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(list, new object[] {new MouseEventArgs(MouseButtons.Left, 2, item.X + 2, item.Y + 2, 0)});
            Assert.Equal("SELECT * FROM Orders\r\nSELECT * FROM Product" + Environment.NewLine + "SELECT * FROM Customer", shop.Editor.Text);
        }

        [Fact]
        public void TheEleventhDistinctStatementPushesOutTheFirst()
        {
            var editor = Host.NewQuery(null).Editor;
            var list = HistoryList();
            for (var top = 1; top <= 11; top++)
                Execute(editor, $"SELECT TOP {top} * FROM Customer");
            Execute(editor, "SELECT TOP 5 * FROM Customer");

            // After eleven distinct statements and a repeat of TOP 5, the list holds ten: TOP 11
            // down to TOP 2. TOP 1 has dropped out, and the repeat added no entry and did not move
            // TOP 5.
            Assert.Equal(Enumerable.Range(2, 10).Reverse().Select(top => $"SELECT TOP {top} * FROM Customer"), Items(list));
        }

        [Fact]
        public void ExportShowsAndSavesEachResultSet()
        {
            // GO splits the script into two batches, which gives two result sets.
            Execute(Host.NewQuery(null).Editor, "SELECT Id, Name FROM Customer WHERE Id < 3\r\nGO\r\nSELECT Name, Price FROM Product");

            Click("Export Query Result");

            var form = Application.OpenForms.OfType<FormExport>().Single();
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            form.Export(file, 0);
            form.Close();
            var data = new DataSet();
            // The written XML is read back with DataSet.ReadXml, one table per result set.
            data.ReadXml(file);
            File.Delete(file);
            Assert.Equal(new[] {"Id", "Name"}, data.Tables[0].Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // Each row's values are joined with | so whole rows can be compared. Prices keep two
            // decimals.
            Assert.Equal(new[] {"1|Ada Lovelace", "2|Alan Turing"}, data.Tables[0].Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));
            Assert.Equal(new[] {"Name", "Price"}, data.Tables[1].Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new[] {"Notebook|3.50", "Pencil|0.75", "Slide rule|24.00"}, data.Tables[1].Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));
        }

        [Fact]
        public void ExportOfNoResultSetOffersNoExport()
        {
            Execute(Host.NewQuery(null).Editor, "TRUNCATE TABLE OrderLine");

            Click("Export Query Result");

            var form = Application.OpenForms.OfType<FormExport>().Single();
            var enabled = Dialogs.Find<Button>(form).Enabled;
            form.Close();
            // A statement that returns no result set leaves the form's button disabled.
            Assert.False(enabled);
        }
    }
}
