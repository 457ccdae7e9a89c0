using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using MiveZa.Database.Core;
using MiveZa.Database.Objects;
using SqlServerStandIn;
using Xunit;

namespace MiveZa.Database.Tests
{
    /// <summary>
    /// MsSql reading the sample database from the SQL Server stand-in, started on a free loopback port.
    /// </summary>
    public class MsSqlStandInTests : IClassFixture<MsSqlStandInTests.Server>
    {
        public class Server : IDisposable
        {
            /// <summary>
            /// Start runs in the field initializer, so the server is up before any test constructor
            /// asks it for a connection string.
            /// </summary>
            public readonly TdsServer StandIn =
                TdsServer.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleDatabase.xml"));

            public void Dispose() => StandIn.Dispose();
        }

        private readonly MsSql.MsSql db, archive;

        public MsSqlStandInTests(Server fixture)
        {
            db = new MsSql.MsSql(fixture.StandIn.ConnectionString("Shop"));
            archive = new MsSql.MsSql(fixture.StandIn.ConnectionString("Archive"));
        }

        [Fact]
        public void ReadsTablesWithColumns()
        {
            // TableItemOptions.Column loads each table's columns with it. The expected names are
            // in alphabetical order, so the indexes below depend on that order: 0 is Customer and
            // 3 is Product.
            var tables = db.GetTables(TableItemOptions.Column);
            Assert.Equal(new[] {"Customer", "OrderLine", "Orders", "Product"}, tables.Select(t => t.Name));
            var customer = tables[0];
            Assert.Equal("People who place orders", customer.Description);
            // Column 0 of Customer is expected to be an identity primary key that is reported as
            // not nullable.
            Assert.True(customer.Columns[0].IsPrimaryKey && customer.Columns[0].AutoIncrement && !customer.Columns[0].Nullable);
            Assert.Equal("Customer number", customer.Columns[0].Description);
            Assert.Equal("nvarchar(50)", customer.Columns[1].ColumnType);
            Assert.Equal("getdate()", customer.Columns[3].DefaultValue);
            // Product's third column keeps its precision and scale in ColumnType.
            Assert.Equal("decimal(10,2)", tables[3].Columns[2].ColumnType);
        }

        [Fact]
        public void ReadsOneTableWithKeysIndexesAndConstraints()
        {
            // GetTable reads a single table together with its foreign keys, indexes and
            // constraints.
            var line = db.GetTable("OrderLine");
            Assert.Equal("Products on an order", line.Description);
            // The composite key comes back in key order, with OrderId before LineNo.
            Assert.Equal(new[] {"OrderId", "LineNo"}, line.Columns.Where(c => c.IsPrimaryKey).Select(c => c.Name));
            Assert.True(line.Columns.Single(c => c.Name == "Amount").IsComputed);
            Assert.Equal(new[] {"Orders.Id", "Product.Id"}, line.ForeignKeys.Select(f => f.RefTableName + "." + f.RefColumnName));
            var pk = line.Indices.Single();
            Assert.True(pk.IsPrimaryKey && pk.IsUnique);
            Assert.Equal(new[] {"OrderId", "LineNo"}, pk.Columns.Select(c => c.Name));
            // The constraint definition is compared as the exact text the server stores,
            // parentheses included.
            Assert.Equal("((1))", line.Constraints.Single(c => c.Type == ConstraintType.DefaultValue && c.ColumnName == "Quantity").Definition);

            // GetChildren lists the columns of other tables that refer to Orders. The single
            // reference from OrderLine.OrderId is reported as One2One.
            var child = db.GetChildren("Orders").Single();
            Assert.Equal("OrderLine.OrderId", child.TableName + "." + child.ColumnName);
            Assert.Equal(Relationship.One2One, child.Relationship);
            Assert.Equal("CK_Product_Price", db.GetConstraint("Product").Single(c => c.Type == ConstraintType.Check).Name);
            Assert.Equal("PK_Customer", db.GetPrimaryKeys("Customer").Single().Name);
            Assert.Equal(new[] {"OrderId", "LineNo"}, db.GetPrimaryKeys("OrderLine").Select(k => k.ColumnName));
        }

        [Fact]
        public void ReadsATableWithAChineseName()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "<sqlserver><database name='Shop'><table name='客户'><column name='编号' type='int' /></table></database></sqlserver>");
            using (var server = TdsServer.Start(file))
                Assert.Equal("编号", new MsSql.MsSql(server.ConnectionString("Shop")).GetTable("客户").Columns.Single().Name);
            File.Delete(file);
        }

        [Fact]
        public void ChangesTheDatabaseThatTheConnectionStringNames()
        {
            // The connection string is rewritten to name the catalog with Initial Catalog instead
            // of Database, which checks that ChangeDB still switches it.
            var shop = new MsSql.MsSql(db.ConnectionString.Replace("Database=", "Initial Catalog="));
            shop.ChangeDB("Archive");
            Assert.Equal(new[] {"ImportLog", "OldOrder"}, shop.GetTables(TableItemOptions.Column).Select(t => t.Name));
            // Setting DefaultDB switches the same instance back to Shop.
            shop.DefaultDB = "Shop";
            Assert.Contains("Customer", shop.GetTables(TableItemOptions.Column).Select(t => t.Name));
        }

        [Fact]
        public void ReadsSchemas()
        {
            // The call's result is not used. The test reads the Schemas property that the call
            // fills, and expects it in this order.
            db.GetSchemas();
            Assert.Equal(new[] {"dbo", "guest", "INFORMATION_SCHEMA", "sys"}, db.Schemas);
        }

        [Fact]
        public void ReadsViews()
        {
            var view = db.GetViews().Single();
            Assert.Equal("CustomerOrders", view.Name);
            Assert.Equal(new[] {"CustomerName", "OrderId", "OrderDate"}, view.Columns.Select(c => c.Name));
            // GetView reads column details such as length and nullability, and it gives null for a
            // name that belongs to a table.
            var one = db.GetView("CustomerOrders");
            Assert.Equal(50, one.Columns[0].Length);
            Assert.False(one.Columns[0].Nullable);
            Assert.Null(db.GetView("Customer"));
        }

        [Fact]
        public void ReadsProceduresFunctionsAndTheirParameters()
        {
            var procedures = db.GetProcedures();
            Assert.Equal(new[] {"AddProduct", "GetCustomerOrders"}, procedures.Select(p => p.Name));
            // procedures[0] is AddProduct, because of the alphabetical order asserted above.
            var parameters = procedures[0].Parameters;
            Assert.Equal(new[] {"@Name", "@Price", "@NewId"}, parameters.Select(p => p.Name));
            Assert.Equal("decimal(10,2)", parameters[1].DataType);
            Assert.Equal(ParameterDirection.InputOutput, parameters[2].Direction);

            var function = db.GetFunctions().Single();
            Assert.Equal("OrderTotal", function.Name);
            Assert.Equal("decimal(12,2)", function.ReturnType);
            Assert.Equal("@OrderId", function.Parameters.Single().Name);

            // With true, GetSpParameters derives the parameters with the return value at index 0,
            // so @Name moves to index 1 and reports its size.
            var derived = db.GetSpParameters("AddProduct", true);
            Assert.Equal(ParameterDirection.ReturnValue, derived[0].Direction);
            Assert.Equal("nvarchar", derived[1].DataType);
            Assert.Equal(80, derived[1].Size);
        }

        [Fact]
        public void QueryGivesTheRowsOfASelectAndTheCountOfADelete()
        {
            // Query returns a DataSet for a SELECT. The row count from its out parameter is
            // discarded here.
            var rows = archive.Query("SELECT Note FROM OldOrder WHERE Id < 3 ORDER BY Id", out _).Tables[0].Rows;
            Assert.Equal(new object[] {"Archived", "Archived too"}, rows.Cast<DataRow>().Select(r => r[0]));
            // For a DELETE, Query returns null and reports the affected rows, which is the one
            // sample row of ImportLog.
            Assert.Null(archive.Query("DELETE FROM ImportLog", out var count));
            Assert.Equal(1, count);
            // A malformed statement reaches the caller as a SqlException.
            Assert.Throws<SqlException>(() => archive.Query("SELEC Note FROM OldOrder", out _));
            Assert.Equal(new[] {"Id", "Note", "JoinedOn", "Fee"}, archive.GetColumns("OldOrder").Select(c => c.Name));
        }

        [Fact]
        public void QueryRunsATextThatFailsOnce()
        {
            // The batch inserts row 9 and then divides by zero. The exception reaches the caller,
            // but the next query finds exactly one row 9, so the text ran once and the insert was
            // not repeated.
            Assert.Throws<SqlException>(() => archive.Query("INSERT INTO OldOrder (Id, Note) VALUES (9, 'Once'); SELECT 1/0", out _));
            Assert.Single(archive.Query("SELECT Note FROM OldOrder WHERE Id = 9", out _).Tables[0].Rows);
        }

        [Fact]
        public void UpdatesTableDescriptions()
        {
            // A table without a description reads as the empty string, not null.
            Assert.Equal("", archive.GetTableDesc("ImportLog"));
            archive.UpdateTableDescription("ImportLog", "Lines of old imports");
            archive.UpdateTableDescription("OldOrder", "Shop's old orders");
            Assert.Equal(("Lines of old imports", "Shop's old orders"), (archive.GetTableDesc("ImportLog"), archive.GetTableDesc("OldOrder")));
            // Describing a table that does not exist throws.
            Assert.Throws<SqlException>(() => archive.UpdateTableDescription("Missing", "None"));
            // A non-ASCII description is written and read back unchanged.
            archive.UpdateTableDescription("OldOrder", "旧订单");
            Assert.Equal("旧订单", archive.GetTableDesc("OldOrder"));
        }

        [Fact]
        public void ReadsObjectScripts()
        {
            // GetObjectScript returns the CREATE text with the bracketed, schema-qualified name.
            Assert.StartsWith("CREATE PROCEDURE [dbo].[GetCustomerOrders]", db.GetObjectScript("GetCustomerOrders", DbObjectType.Procedure));
            Assert.StartsWith("CREATE VIEW [dbo].[CustomerOrders]", db.GetObjectScript("CustomerOrders", DbObjectType.View));
        }
    }
}
