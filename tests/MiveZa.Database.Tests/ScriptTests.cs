using System;
using System.Data;
using System.Globalization;
using MiveZa.Database.Core;
using MiveZa.Database.Core.Clause;
using MiveZa.Database.Core.Helpers;
using MiveZa.Database.Objects;
using Xunit;

namespace MiveZa.Database.Tests
{
    /// <summary>
    /// Scripts made from tables that MsSql reads from the SQL Server stand-in.
    /// </summary>
    public class ScriptTests : IClassFixture<MsSqlStandInTests.Server>
    {
        private readonly MsSql.MsSql db;

        public ScriptTests(MsSqlStandInTests.Server fixture)
        {
            db = new MsSql.MsSql(fixture.StandIn.ConnectionString("Shop"));
        }

        // What a table editor hands on: the table as read, and an edited copy whose columns know their first names.
        private TableChangeData Change(string table)
        {
            // The two GetTable calls give separate objects, so edits to NewTable leave OrigTable
            // as read. OriginalName is the name the scripts use to pair a renamed column with its
            // old one.
            var edited = db.GetTable(table);
            edited.Columns.ForEach(c => c.OriginalName = c.Name);
            return new TableChangeData {DbBase = db, OrigTable = db.GetTable(table), NewTable = edited};
        }

        [Fact]
        public void AddedAndRenamedColumnsAreAlteredInPlace()
        {
            var data = Change("Customer");
            // Columns[2] is Email. Because its OriginalName is kept, the new name is scripted as a
            // rename rather than a drop and an add.
            data.NewTable.Columns[2].Name = "Mail";
            data.NewTable.Columns.Add(new Column {Name = "Phone", DataType = "varchar", Length = 20, ColumnType = "varchar(20)"});

            var script = new TableModifier(data).GenerateScript();

            Assert.Contains("ALTER TABLE [Customer] ADD [Phone] varchar(20)", script);
            Assert.Contains("EXEC sp_rename 'Customer.Email','Mail','column'", script);
            // Adding and renaming columns alone does not rebuild the table, so no data is copied.
            Assert.DoesNotContain("INSERT INTO", script);
        }

        [Fact]
        public void ChangedTypeAndDescriptionKeepNullabilityAndText()
        {
            var data = Change("Customer");
            // The new description is updated through sp_updateextendedproperty, guarded by a check
            // that one exists.
            data.NewTable.Description = "顾客";
            data.NewTable.Columns[1].Length = 160;
            // Only ColumnType appears in the script, and the ALTER COLUMN keeps the column's
            // original NOT NULL.
            data.NewTable.Columns[1].ColumnType = "nvarchar(80)";

            var script = new TableModifier(data).GenerateScript();

            Assert.StartsWith("IF EXISTS (SELECT* FROM ::fn_listextendedproperty('MS_Description', 'user', 'dbo', 'table', N'Customer', null, default)) ", script);
            Assert.Contains("EXECUTE sp_updateextendedproperty N'MS_Description', N'顾客',", script);
            Assert.Matches(@"ALTER TABLE \[Customer\] ALTER COLUMN \[Name\] nvarchar\(80\) +NOT NULL", script);
        }

        [Fact]
        public void ChangedColumnOrderRebuildsTheTableAndCopiesItsData()
        {
            var data = Change("Customer");
            var columns = data.NewTable.Columns;
            // Reverse(1, 2) swaps Name and Email, so the column order changes. The script then
            // builds a temporary table, copies the rows, drops the original and renames the copy.
            columns.Reverse(1, 2);
            columns[1].Name = "Mail";

            var script = new TableModifier(data).GenerateScript();
            var temp = data.NewTable.Name;

            // The temporary name is the table name followed by a suffix of 14 to 16 word
            // characters.
            Assert.Matches(@"^CREATE TABLE \[Customer\w{14,16}\] \(\s+\[Id\] int IDENTITY\(1,1\) NOT NULL,\s+\[Mail\] varchar\(100\) NULL,", script);
            // IDENTITY_INSERT is switched on so the Id values are kept. The renamed Mail column is
            // filled from its old name Email, and the source is locked during the copy.
            Assert.Matches(@"SET IDENTITY_INSERT \[Customer\w+\] ON;\r\nINSERT INTO Customer\w+\(Id,Mail,Name,CreatedOn\) SELECT Id,Email,Name,CreatedOn FROM Customer WITH \(HOLDLOCK TABLOCKX\);", script);
            // After the rename, the primary key is added back to the rebuilt table, and the index
            // follows.
            Assert.Matches(@"DROP TABLE \[Customer\];\r\nEXEC sp_rename 'Customer\w+','Customer';\r\nALTER TABLE \[Customer\] ADD CONSTRAINT \[PK_Customer\] PRIMARY KEY \(\[Id\]\);", script);
            Assert.Contains("CREATE INDEX [IX_Customer_Name] ON [Customer] ([Name] ASC)", script);
        }

        [Fact]
        public void RenameWhoseFirstNameDiffersInCaseIsARename()
        {
            var data = Change("Customer");
            // OriginalName differs from the read name only in case, and the rename uses
            // OriginalName as written.
            data.NewTable.Columns[2].OriginalName = "EMAIL";
            data.NewTable.Columns[2].Name = "Mail";

            Assert.Contains("EXEC sp_rename 'Customer.EMAIL','Mail','column'", new TableModifier(data).GenerateScript());
        }

        [Fact]
        public void RebuildCopiesARenamedColumnWhoseLengthChanged()
        {
            var data = Change("Customer");
            data.NewTable.Columns.Reverse(1, 2);
            data.NewTable.Columns[1].Name = "Mail";
            // A renamed column whose length also changed is still copied from its old name.
            data.NewTable.Columns[1].Length = 200;

            Assert.Matches(@"INSERT INTO Customer\w+\(Id,Mail,Name,CreatedOn\) SELECT Id,Email,Name,CreatedOn ", new TableModifier(data).GenerateScript());
        }

        [Fact]
        public void IndexIsDroppedBeforeItsColumnAndDescriptionIsQuoted()
        {
            var data = Change("Orders");
            // SQL Server refuses to drop a column that an index uses, so IX_Orders_OrderDate must
            // be dropped before OrderDate.
            data.NewTable.Columns.RemoveAll(c => c.Name == "OrderDate");
            data.NewTable.Indices.RemoveAll(i => !i.IsPrimaryKey);
            data.NewTable.Description = "Customers' orders";

            var script = new TableModifier(data).GenerateScript();

            Assert.Contains("DROP INDEX Orders.IX_Orders_OrderDate;\r\nALTER TABLE [Orders] DROP COLUMN [OrderDate]", script);
            // The apostrophe in the description is doubled inside the N'' literal.
            Assert.Contains("N'MS_Description', N'Customers'' orders'", script);
        }

        [Fact]
        public void PrimaryKeyChangesOnATableWithoutIndexList()
        {
            var data = Change("Customer");
            // Both index lists are null, and the primary key change must still be scripted, here
            // as a clustered key.
            data.OrigTable.Indices = data.NewTable.Indices = null;
            data.NewTable.Columns[1].IsPrimaryKey = true;

            Assert.Contains("PRIMARY KEY CLUSTERED", new TableModifier(data).GenerateScript());
        }

        [Fact]
        public void DataIsScriptedWithAPointAndPlainBackslashes()
        {
            var table = new DataTable("Files");
            table.Columns.Add("Size", typeof(decimal));
            table.Columns.Add("Path", typeof(string));
            table.Rows.Add(1.5m, @"C:\Temp");
            var culture = CultureInfo.CurrentCulture;
            // German culture would write 1,5 with a comma, and the script must still show 1.5.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // Backslashes stay single because T-SQL string literals have no escape character.
                Assert.StartsWith("INSERT INTO [Files]([Size],[Path]) \r\nVALUES(1.5, 'C:\\Temp');", ClauseFactory.GetBuilder(db).ScriptDataAsInsertStatements(table));
                Assert.Equal("1.5", db.FormatColumnValue(new Column {DataType = "decimal"}, 1.5m));
            }
            finally
            {
                // The caller's culture is restored even when an assertion fails.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void DroppedForeignKeyAndIndexAreDropped()
        {
            var data = Change("Orders");
            data.NewTable.ForeignKeys.Clear();
            data.NewTable.Indices.RemoveAll(i => !i.IsPrimaryKey);

            var script = new TableModifier(data).GenerateScript();

            // Only the foreign key and index drops are scripted, with nothing for unchanged
            // columns. Statements are separated by \r\n, and the last one ends with
            // Environment.NewLine.
            Assert.Equal("ALTER TABLE [Orders] DROP CONSTRAINT FK_Orders_Customer;\r\nDROP INDEX Orders.IX_Orders_OrderDate" + Environment.NewLine, script);
        }

        [Fact]
        public void TableIsCreatedAndDropped()
        {
            var table = db.GetTable("Orders");

            // Defaults are written inline as named constraints, while foreign keys and indexes
            // follow as ALTER TABLE and CREATE INDEX statements with \n line ends.
            var create = ScriptHelper.GenerateCreateTableStatement(db, table);

            Assert.StartsWith("CREATE TABLE [Orders] (\n    [Id] int IDENTITY(1,1) NOT NULL,", create);
            Assert.Contains("[OrderDate] datetime NOT NULL CONSTRAINT [DF_Orders_OrderDate] DEFAULT (getdate())", create);
            Assert.Contains("ADD CONSTRAINT [FK_Orders_Customer] FOREIGN KEY ([CustomerId]) REFERENCES [Customer] ([Id])", create);
            Assert.Contains("CREATE INDEX [IX_Orders_OrderDate] ON [Orders] ([OrderDate] DESC)", create);
            Assert.Equal("DROP TABLE [Orders]", ScriptHelper.GenerateDropTableStatement(db, table));
        }

        [Theory]
        [InlineData(SqlCommandType.Insert, "INSERT INTO [OrderLine] ([OrderId], [LineNo], [ProductId], [Quantity], [UnitPrice])\nVALUES (@OrderId, @LineNo, @ProductId, @Quantity, @UnitPrice)")]
        [InlineData(SqlCommandType.Update, "UPDATE [OrderLine] SET [ProductId] = @ProductId, [Quantity] = @Quantity, [UnitPrice] = @UnitPrice\nWHERE [OrderId] = @OrderId AND [LineNo] = @LineNo")]
        [InlineData(SqlCommandType.Select, "SELECT [OrderId], [LineNo], [ProductId], [Quantity], [UnitPrice], [Amount] FROM [OrderLine]\nWHERE [OrderId] = @OrderId AND [LineNo] = @LineNo")]
        [InlineData(SqlCommandType.Paging, "SELECT [OrderId], [LineNo], [ProductId], [Quantity], [UnitPrice], [Amount] FROM (SELECT ROW_NUMBER() OVER (ORDER BY [OrderId], [LineNo]) AS [RowNumber], * FROM [OrderLine]) AS [Paged]\nWHERE [RowNumber] BETWEEN (@PageIndex - 1) * @PageSize + 1 AND @PageIndex * @PageSize")]
        public void DmlStatementsLeaveOutIdentityAndComputedColumns(SqlCommandType type, string expected)
        {
            // Insert and Update leave out the computed Amount, and Update moves the key columns
            // into its WHERE. Paging numbers rows by the key and takes rows (PageIndex - 1) *
            // PageSize + 1 to PageIndex * PageSize, so PageIndex 2 with PageSize 10 gives rows 11
            // to 20.
            Assert.Equal(expected, ScriptHelper.GenerateDML(db, db.GetTable("OrderLine"), type));
        }

        [Fact]
        public void StoredProcedureTakesTheStatementsParameters()
        {
            // The insert procedure takes one parameter per inserted column, typed by ColumnType,
            // and leaves out the identity Id.
            var sp = ScriptHelper.GenerateSP(db, db.GetTable("Customer"), SqlCommandType.Insert, null);

            Assert.StartsWith("CREATE PROCEDURE [Customer_Insert]\n    @Name nvarchar(50),\n    @Email varchar(100),\n    @CreatedOn datetime\nAS\nINSERT INTO [Customer]", sp);
        }

        [Fact]
        public void ValuesAreFormattedByColumnType()
        {
            var columns = db.GetTable("Customer").Columns;

            // Strings are quoted with inner quotes doubled, numbers are bare, null becomes NULL
            // and a false bit becomes 0.
            Assert.Equal("'O''Brien'", db.FormatColumnValue(columns[1], "O'Brien"));
            Assert.Equal("7", db.FormatColumnValue(columns[0], 7));
            Assert.Equal("NULL", db.FormatColumnValue(columns[2], null));
            Assert.Equal("0", db.FormatColumnValue(new Column {DataType = "bit"}, false));
            // The supported types list nvarchar with a maximum length of 4000.
            Assert.Contains(db.GetSupportDataTypes(), t => t.Name == "nvarchar" && t.MaxLength == 4000);
        }

        [Fact]
        public void ObjectScriptsAreTurnedIntoAlterScripts()
        {
            // GetObjectAlterScript turns the leading CREATE into ALTER, while
            // GetObjectCreateScript keeps CREATE.
            Assert.StartsWith("ALTER PROCEDURE [dbo].[GetCustomerOrders]", ScriptHelper.GetObjectAlterScript(db, "GetCustomerOrders", DbObjectType.Procedure));
            Assert.StartsWith("CREATE VIEW [dbo].[CustomerOrders]", ScriptHelper.GetObjectCreateScript(db, "CustomerOrders", DbObjectType.View));
        }

        [Fact]
        public void NewObjectsAndKeywordsComeFromTheShippedFiles()
        {
            // The new-object template fills in the author, with \n line ends. The keywords come
            // from files shipped with the library.
            Assert.Contains("-- Author:      me\n", ScriptHelper.GenerateNewObjectStatement(db, DbObjectType.Procedure, "me"));
            Assert.Contains("IDENTITY_INSERT", KeyWordsHelper.GetWords(db));
        }
    }
}
