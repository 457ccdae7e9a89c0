using System;
using MiveZa.Database.Core;
using MiveZa.Database.Core.Helpers;
using MiveZa.Database.Objects;
using SqlServerStandIn;

namespace MiveZa.Database.Example
{
    /// <summary>
    /// Reads the table Orders of the SQL Server stand-in through MsSql, prints its CREATE TABLE script,
    /// then adds and renames a column as a table editor does and prints the ALTER script.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            using (var server = TdsServer.Start(AppDomain.CurrentDomain.BaseDirectory + "SampleDatabase.xml"))
            {
                var db = new MsSql.MsSql(server.ConnectionString("Shop"));
                var table = db.GetTable("Orders");
                Console.WriteLine(ScriptHelper.GenerateCreateTableStatement(db, table));

                // Reading leaves OriginalName empty, which marks a new column: the edited copy's columns get their first names.
                var edited = db.GetTable("Orders");
                edited.Columns.ForEach(c => c.OriginalName = c.Name);
                edited.Columns.Add(new Column {Name = "ShippedOn", DataType = "datetime", ColumnType = "datetime"});
                edited.Columns.Find(c => c.Name == "Note").Name = "Remarks";
                Console.WriteLine(new TableModifier(new TableChangeData {DbBase = db, OrigTable = table, NewTable = edited}).GenerateScript());
            }
        }
    }
}
