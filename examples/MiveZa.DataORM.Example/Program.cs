// Saves, queries and deletes one entity through MiveZa.Data.ORM's RepostoryHelper<T>, against the SQL Server
// stand-in started in-process with its sample data (database Archive, table OldOrder).
using System;
using System.Data;
using System.IO;
using MiveZa.Data;
using MiveZa.Data.ORM;
using SqlServerStandIn;

namespace MiveZa.DataORM.Example
{
    /// <summary>
    /// TableAtrribute ties Order to the OldOrder table, which the helper reads and writes.
    /// </summary>
    [TableAtrribute("OldOrder")]
    public class Order
    {
        [Column("Id", DbType.Int32, true, false, false, 0, 0, 0)]
        public int? Id { get; set; }

        [Column("Note", DbType.String, true, 200)]
        public string Note { get; set; }
    }

    public static class Program
    {
        public static void Main()
        {
            // The server loads its databases from SampleDatabase.xml beside the program and is
            // disposed when the using block ends.
            using (var server = TdsServer.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleDatabase.xml")))
            {
                var db = new DbHelper("System.Data.SqlClient", server.ConnectionString("Archive"));
                // The helper wraps this one Order, and Save and Delete take no arguments, so they
                // act on it.
                var orm = new RepostoryHelper<Order>(db, new Order {Id = 3, Note = "Moved from Shop"});

                orm.Save();
                // Reads back the rows that match Id=@Id to show what Save wrote.
                foreach (var order in orm.Query("Id=@Id"))
                    Console.WriteLine("Saved and read back: {0} {1}", order.Id, order.Note);

                orm.Delete();
                Console.WriteLine("After Delete:");
                // A null filter is passed here to list the rows left after Delete.
                foreach (var order in orm.Query(null))
                    Console.WriteLine("  {0} {1}", order.Id, order.Note);
            }
        }
    }
}
