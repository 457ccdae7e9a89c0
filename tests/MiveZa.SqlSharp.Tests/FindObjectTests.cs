/*
 * Exercises the Find Object and Search Stored Procedure windows and the table Schema View by
 * reaching their controls through designer names. Search types keywords, clicks the search button
 * and returns the result names in list order. Open selects one result and raises the list's
 * protected OnDoubleClick through reflection. Assertions then check the opened TableSchemaView or
 * the script in the active editor.
 */
using System.Linq;
using System.Windows.Forms;
using MiveZa.SqlSharp.Components.ObjectFinder;
using MiveZa.SqlSharp.Components.SchemaDoc;
using Xunit;

namespace MiveZa.SqlSharp.Tests
{
    public class FindObjectTests : HostTest
    {
        /// <summary>
        /// The database name is inserted without escaping, so it must not contain a single quote.
        /// </summary>
        private string Database(string name) => $"Server[@Name='{Server}']/Database[@Name='{name}']";

        /// <summary>
        /// Returns null when no window has the caption, which FindObjectWithoutDatabaseSaysSo
        /// relies on. Two windows with the same caption make it throw.
        /// </summary>
        private T Window<T>(string caption) where T : class => Host.Windows.SingleOrDefault(w => w.Caption == caption)?.Object as T;

        /// <summary>
        /// Controls[...] and Items[...] look up by Name. A missing name gives null, and then the
        /// cast or the access fails.
        /// </summary>
        private static ToolStripItem Tool(Control finder, string name) => ((ToolStrip)finder.Controls["toolStrip1"]).Items[name];

        private static ListView Results(Control finder) => (ListView)finder.Controls["listViewResults"];

        private static string[] Search(Control finder, string keywords)
        {
            Tool(finder, "txtKeywords").Text = keywords;
            Tool(finder, "toolStripButtonSearch").PerformClick();
            return Results(finder).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        }

        private static void Open(Control finder, string name)
        {
            Results(finder).Items.Cast<ListViewItem>().Single(i => i.Text == name).Selected = true;
            // OnDoubleClick is protected, so it is invoked on Control through reflection. The item
            // selected just before decides what opens.
            typeof(Control).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(Results(finder), new object[] {System.EventArgs.Empty});
        }

        [Fact]
        public void FindObjectSearchesNamesAndOpensWhatIsFound()
        {
            Host.SelectNode(Database("Shop"));
            Click("Find Object");
            // Clicked twice. Window uses SingleOrDefault, so a second Find Object window would
            // make the lookup throw.
            Click("Find Object");

            var finder = Window<FindControl>("Find Object - " + Server);
            // The database box starts on the database selected in the explorer.
            Assert.Equal("Shop", Tool(finder, "dbBox").Text);
            // "customer" matches Customer, so matching ignores case. Tables, views and procedures
            // all appear, in this order.
            Assert.Equal(new[] {"Customer", "CustomerOrders", "GetCustomerOrders"}, Search(finder, "customer"));
            Assert.Equal("3", ((StatusStrip)finder.Controls["statusStrip1"]).Items["toolStripStatusLabelResults"].Text);

            Open(finder, "Customer");
            // Opening a table brings up its schema view with the columns in table order.
            var view = Host.Windows.Select(w => w.Object).OfType<TableSchemaView>().Single();
            Assert.Equal(new[] {"Id", "Name", "Email", "CreatedOn"}, view.Table.Columns.Select(c => c.Name));

            Open(finder, "GetCustomerOrders");
            // Opening a procedure scripts it as ALTER into the active editor.
            Assert.StartsWith("ALTER PROCEDURE [dbo].[GetCustomerOrders]", Host.ActiveEditor.Editor.Text);
        }

        [Fact]
        public void FindObjectFiltersByTypeAndScriptsFromTheChosenDatabase()
        {
            Host.SelectNode(Database("Archive"));
            Click("Find Object");
            var finder = Window<FindControl>("Find Object - " + Server);
            ((ToolStripComboBox)Tool(finder, "dbBox")).SelectedItem = "Shop";
            ((CheckBox)finder.Controls.Find("chbTable", true)[0]).Checked = false;
            ((CheckBox)finder.Controls.Find("chbView", true)[0]).Checked = false;

            // The search starts from Archive, but the box now says Shop and tables and views are
            // unchecked, so only the procedure is left. It is scripted from Shop.
            Assert.Equal(new[] {"GetCustomerOrders"}, Search(finder, "customer"));
            Open(finder, "GetCustomerOrders");
            Assert.StartsWith("ALTER PROCEDURE [dbo].[GetCustomerOrders]", Host.ActiveEditor.Editor.Text);
        }

        [Fact]
        public void FindObjectFindsFunctions()
        {
            Host.SelectNode(Database("Shop"));
            Click("Find Object");
            var finder = Window<FindControl>("Find Object - " + Server);
            foreach (var box in new[] {"chbTable", "chbView", "chbSP"})
                ((CheckBox)finder.Controls.Find(box, true)[0]).Checked = false;

            // With tables, views and procedures unchecked, only functions are searched. A function
            // is scripted as CREATE, not ALTER.
            Assert.Equal(new[] {"OrderTotal"}, Search(finder, "order"));
            Open(finder, "OrderTotal");
            Assert.StartsWith("CREATE FUNCTION [dbo].[OrderTotal]", Host.ActiveEditor.Editor.Text);
        }

        [Fact]
        public void FindObjectKeepsTheDatabaseWhenAFolderIsSelected()
        {
            Host.SelectNode(Database("Shop"));
            Click("Find Object");
            var finder = Window<FindControl>("Find Object - " + Server);
            // Selecting a folder node under the same database after the finder is open must not
            // change the database that is searched.
            Host.SelectNode(Database("Shop") + "/Folder[@Name='Tables']");

            Assert.Equal(new[] {"Customer", "CustomerOrders", "GetCustomerOrders"}, Search(finder, "customer"));
        }

        [Fact]
        public void FindObjectSearchesAnotherDatabaseFromOneWithAHyphen()
        {
            Host.SelectNode(Database("Shop-2019"));
            Click("Find Object");
            var finder = Window<FindControl>("Find Object - " + Server);
            ((ToolStripComboBox)Tool(finder, "dbBox")).SelectedItem = "Shop";

            Assert.Equal(new[] {"Customer", "CustomerOrders", "GetCustomerOrders"}, Search(finder, "customer"));
        }

        [Fact]
        public void FindObjectWithoutDatabaseSaysSo()
        {
            string message = null;
            Host.SelectNode($"Server[@Name='{Server}']");
            // The form is closed directly, since only its message is checked.
            Dialogs.OnModal(f => { message = Dialogs.Message(f); f.Close(); });

            Click("Find Object");

            Assert.Equal("Select a database in the Object Explorer first", message);
            Assert.Null(Window<FindControl>("Find Object - " + Server));
        }

        [Fact]
        public void SearchStoredProcedureFindsWordsOfTheBodyAndOpensTheHit()
        {
            Host.SelectNode(Database("Shop"));
            Click("Search Stored Procedure");
            var finder = Window<SpFindControl>("Search Stored Procedure");

            // The body search finds AddProduct for scope_identity. The same window, searched
            // again, returns GetCustomerOrders.
            Assert.Equal(new[] {"AddProduct"}, Search(finder, "scope_identity"));
            Open(finder, "AddProduct");
            Assert.StartsWith("ALTER PROCEDURE [dbo].[AddProduct]", Host.ActiveEditor.Editor.Text);
            Assert.Equal(new[] {"GetCustomerOrders"}, Search(finder, "GetCustomer"));
        }

        [Fact]
        public void SchemaViewShowsColumnsKeysAndIndexes()
        {
            Host.ContextClick(Node("/Table[@Name='Customer' and @Schema='dbo']"), "Schema View");

            var view = Window<TableSchemaView>($"{Server}.Shop.dbo.Customer");
            var grids = view.Controls.OfType<DataGridView>().ToList();
            // grids[0] lists the columns in table order: Name is nvarchar(50) in row 1 and Id is
            // the identity column.
            Assert.Equal(new[] {"Id", "Name", "Email", "CreatedOn"}, grids[0].Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Name"].Value));
            Assert.Equal("nvarchar(50)", grids[0].Rows[1].Cells["Type"].Value);
            Assert.Equal(true, grids[0].Rows[0].Cells["Identity"].Value);
            // grids[1] holds keys and indexes. The names are sorted because their row order is not
            // asserted.
            Assert.Equal(new[] {"IX_Customer_Name", "PK_Customer"}, grids[1].Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Name"].Value).OrderBy(n => n));
        }
    }
}
