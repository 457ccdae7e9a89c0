/*
 * Runs the table context-menu commands of Object Explorer against the test databases: Select Top
 * 100 Rows DESC, Truncate, Data as INSERT and Stored Procedure Scripts. Document reads the active
 * editor with \n line ends, and Results reads the DataTable behind its result grid. Select queries
 * a database directly through MsSql, so table contents can be checked without the UI. Modal
 * dialogs are answered by handlers registered before each click, in the order the dialogs appear.
 */
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MiveZa.SqlSharp.Tests
{
    public class TableCommandTests : HostTest
    {
        /// <summary>
        /// The schema is always dbo here. TruncateEmptiesTheTableOfItsSchema swaps it by replacing
        /// the string.
        /// </summary>
        private string Table(string name, string database = "Shop") =>
            $"Server[@Name='{Server}']/Database[@Name='{database}']/Table[@Name='{name}' and @Schema='dbo']";

        private string Document => Host.ActiveEditor.Editor.Text.Replace("\r\n", "\n");

        /// <summary>
        /// Null if the grid is bound to anything other than a DataTable.
        /// </summary>
        private DataTable Results => Dialogs.Find<DataGridView>(Host.ActiveEditor).DataSource as DataTable;

        /// <summary>
        /// Returns only the first table of the result.
        /// </summary>
        private DataTable Select(string sql, string database = "Shop") => new Database.MsSql.MsSql(Sql.ConnectionString(database)).ExecuteDataSet(sql).Tables[0];

        [Fact]
        public void SelectTopDescOrdersByTheKeyOrTheFirstColumnAndRuns()
        {
            Host.ContextClick(Table("OrderLine"), "Select Top 100 Rows DESC");

            // OrderLine is ordered by OrderId and then LineNo, each descending.
            Assert.Equal("SELECT TOP 100 * FROM OrderLine\nORDER BY \nOrderId DESC,LineNo DESC", Document);
            // The command's F5 comes through SendKeys, which reaches no window under Xvfb without a
            // window manager (Mono has no active window there); the key is pressed here instead.
            Host.MenuItem("Query", "Execute").PerformClick();
            // The top row starts 2, 1, 3, which shows the descending query was run.
            Assert.Equal(new object[] {2, 1, 3}, Results.Rows[0].ItemArray.Take(3));

            Host.ContextClick(Table("ImportLog", "Archive"), "Select Top 100 Rows DESC");
            // ImportLog is ordered by Line alone.
            Assert.Equal("SELECT TOP 100 * FROM ImportLog\nORDER BY \nLine DESC", Document);
        }

        [Fact]
        public void TruncateAsksFirstThenEmptiesTheTable()
        {
            string question = null, defaultButton = null, done = null;
            // Records the confirmation's focused button, to check that Cancel is the default, and
            // then presses Cancel.
            Dialogs.OnModal(f => { question = Dialogs.Message(f); defaultButton = f.ActiveControl?.Text; Dialogs.Press(f, "Cancel"); });
            Host.ContextClick(Table("OrderLine"), "Truncate");
            Assert.Equal("This operation will clear all data in table [OrderLine],continue?", question);
            Assert.Equal("Cancel", defaultButton);
            // Cancelling leaves all three rows.
            Assert.Equal(3, Select("SELECT * FROM OrderLine").Rows.Count);

            // Second run: OK to confirm, then OK on the Done. box.
            Dialogs.OnModal(f => Dialogs.Press(f, "OK"), f => { done = Dialogs.Message(f); Dialogs.Press(f, "OK"); });
            Host.ContextClick(Table("OrderLine"), "Truncate");
            Assert.Equal("Done.", done);
            Assert.Empty(Select("SELECT * FROM OrderLine").Rows);
        }

        [Fact]
        public void TruncateShowsTheServersError()
        {
            string error = null;
            Dialogs.OnModal(f => Dialogs.Press(f, "OK"), f => { error = Dialogs.Message(f); Dialogs.Press(f, "OK"); });

            Host.ContextClick(Table("Customer"), "Truncate");

            Assert.StartsWith("Cannot truncate table 'Customer' because it is being referenced by a FOREIGN KEY constraint.", error);
            // The server's error is shown and the rows stay.
            Assert.Equal(3, Select("SELECT * FROM Customer").Rows.Count);
        }

        [Fact]
        public void TruncateEmptiesTheTableOfItsSchema()
        {
            string done = null;
            Dialogs.OnModal(f => Dialogs.Press(f, "OK"), f => { done = Dialogs.Message(f); Dialogs.Press(f, "OK"); });

            // Truncates Staging.Customer in Shop-2019. dbo.Customer there still has its one row,
            // so the schema comes from the node.
            Host.ContextClick(Table("Customer", "Shop-2019").Replace("'dbo'", "'Staging'"), "Truncate");

            Assert.Equal("Done.", done);
            Assert.Single(Select("SELECT * FROM dbo.Customer", "Shop-2019").Rows);
        }

        [Fact]
        public void DataAsInsertScriptsTheRowsWithOrWithoutIdentity()
        {
            var identityOffered = false;
            Dialogs.OnModal(f =>
            {
                // For Product, the identity checkbox must be visible.
                identityOffered = Dialogs.Find<CheckBox>(f).Visible;
                // Appends a WHERE to the dialog's query so only some rows are scripted.
                Dialogs.Find<TextBox>(f).Text += " WHERE Id < 3";
                Dialogs.Press(f, "OK");
            });
            Host.ContextClick(Table("Product"), "Data as INSERT");
            Assert.True(identityOffered);
            // With the box unchecked, the identity column Id is left out.
            Assert.Equal("INSERT INTO [Product]([Name],[Price],[InStock])\nVALUES('Notebook',3.50,1);\n" +
                         "INSERT INTO [Product]([Name],[Price],[InStock])\nVALUES('Pencil',0.75,1);\n", Document);

            Dialogs.OnModal(f =>
            {
                Dialogs.Find<CheckBox>(f).Checked = true;
                Dialogs.Find<TextBox>(f).Text += " WHERE Id = 3";
                Dialogs.Press(f, "OK");
            });
            Host.ContextClick(Table("Product"), "Data as INSERT");
            // With the box checked, Id is included and the inserts are wrapped in IDENTITY_INSERT
            // ON and OFF.
            Assert.Equal("SET IDENTITY_INSERT [Product] ON\nINSERT INTO [Product]([Id],[Name],[Price],[InStock])\nVALUES(3,'Slide rule',24.00,0);\n\n" +
                         "SET IDENTITY_INSERT [Product] OFF", Document);
        }

        [Fact]
        public void DataAsInsertWritesValuesAsSqlServerReadsThemInAnyCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            // In de-DE, 2.5 formats as 2,5 and dates are day-first, so the culture is changed for
            // the command and restored in finally.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Dialogs.OnModal(f => Dialogs.Press(f, "OK"));
                Host.ContextClick(Table("Picture", "Shop-2019"), "Data as INSERT");
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            // Binary is written as 0x hex, the datetime as ISO 8601 with its fraction, and the
            // decimal with a point.
            Assert.Equal("INSERT INTO [Picture]([Id],[Data],[TakenOn],[Width])\nVALUES(1,0x0102FF,'2019-06-01T12:30:45.5',2.5);\n", Document);
        }

        [Fact]
        public void DataAsInsertOfNoRowsSaysTheTableIsEmptyAndStaysOpen()
        {
            string message = null;
            var stillOpen = false;
            // The filter matches no rows. The second handler answers the empty-table message,
            // after which the dialog is still visible and is cancelled, and no editor opens.
            Dialogs.OnModal(f =>
            {
                Dialogs.Find<TextBox>(f).Text += " WHERE Id = 99";
                Dialogs.Press(f, "OK");
                stillOpen = f.Visible;
                Dialogs.Press(f, "Cancel");
            }, f => { message = Dialogs.Message(f); Dialogs.Press(f, "OK"); });

            Host.ContextClick(Table("Product"), "Data as INSERT");

            Assert.Equal("The table is empty!", message);
            Assert.True(stillOpen);
            Assert.Null(Host.ActiveEditor);
        }

        /// <summary>
        /// Rows without a database argument use Shop. The Update row keys on Line and sets
        /// LoggedOn.
        /// </summary>
        [Theory]
        [InlineData("Product", "Insert", "CREATE PROCEDURE [dbo].[Product_Insert]\n    @Name nvarchar(80),\n    @Price decimal(10,2),\n    @InStock bit\nAS\n" +
                                         "INSERT INTO [Product] ([Name], [Price], [InStock])\nVALUES (@Name, @Price, @InStock)")]
        [InlineData("ImportLog", "Update", "CREATE PROCEDURE [dbo].[ImportLog_Update]\n    @Line nvarchar(200),\n    @LoggedOn datetime\nAS\n" +
                                           "UPDATE [ImportLog] SET [LoggedOn] = @LoggedOn\nWHERE [Line] = @Line", "Archive")]
        public void StoredProcedureScriptsOpenTheTemplatesProcedure(string table, string entry, string script, string database = "Shop")
        {
            // The last argument chooses the entry under Stored Procedure Scripts.
            Host.ContextClick(Table(table, database), "Stored Procedure Scripts", entry);

            Assert.Equal(script, Document);
        }
    }
}
