using System;
using System.Data;
using System.Data.SqlClient;
using MiveZa.Data;
using MiveZa.Data.ORM;
using Xunit;

namespace MiveZa.Database.Tests
{
    /// <summary>
    /// RepostoryHelper on the stand-in's Archive.OldOrder, with a DbHelper made from the provider's
    /// factory as the add-in makes it.
    /// </summary>
    public class OrmTests : IClassFixture<MsSqlStandInTests.Server>
    {
        /// <summary>
        /// Property names match the OldOrder columns. Id is the key, and
        /// PrimaryKeyNotAssignedException names Id when it is null.
        /// </summary>
        public class OldOrder
        {
            [Column("Id", DbType.Int32, true, false, false, 0, 0, 0)]
            public int? Id { get; set; }

            [Column("Note", DbType.String, true, 200)]
            public string Note { get; set; }

            [Column("JoinedOn", DbType.DateTime, true, 0)]
            public DateTime? JoinedOn { get; set; }

            [Column("Fee", DbType.Decimal, true, 0, 8, 2)]
            public decimal? Fee { get; set; }
        }

        private readonly DbHelper db;
        private readonly string archive;

        public OrmTests(MsSqlStandInTests.Server fixture)
        {
            archive = fixture.StandIn.ConnectionString("Archive");
            db = new DbHelper(SqlClientFactory.Instance, archive);
        }

        [Fact]
        public void SavesQueriesAndDeletes()
        {
            // A leap-day time with minutes checks that DateTime values survive both the save and a
            // query that filters on them.
            var joined = new DateTime(2020, 2, 29, 14, 15, 0);
            var orm = new RepostoryHelper<OldOrder>(db, new OldOrder {Id = 7, Note = "Moved", JoinedOn = joined, Fee = 19.99m});
            orm.Save();
            new RepostoryHelper<OldOrder>(db, new OldOrder {Id = 8, Note = "Moved too", JoinedOn = joined.AddDays(1), Fee = 0.5m}).Save();

            // Query takes a WHERE fragment whose @-parameters are filled from the entity
            // properties of the same name, here Id 7 from orm's entity.
            var found = Assert.Single(orm.Query("Id=@Id"));
            Assert.Equal(("Moved", joined, 19.99m), (found.Note, found.JoinedOn, found.Fee));
            Assert.Equal(7, Assert.Single(orm.Query("JoinedOn=@JoinedOn")).Id);
            Assert.Equal(7, Assert.Single(orm.Query("Fee=@Fee")).Id);

            orm.Delete();
            Assert.Empty(orm.Query("Id=@Id"));
            // The count is 2 because row 7 is already gone: row 8 and the sample's other row above
            // 1 are removed, and only Id 1 remains.
            Assert.Equal(2, db.ExecuteNonQuery("DELETE FROM OldOrder WHERE Id > 1"));
            // A null filter queries the whole table.
            Assert.Equal(1, Assert.Single(orm.Query(null)).Id);
        }

        [Fact]
        public void KeyWithoutValueThrows()
        {
            var orm = new RepostoryHelper<OldOrder>(db, new OldOrder {Note = "No key"});
            Assert.Equal("Id", Assert.Throws<PrimaryKeyNotAssignedException>(() => orm.Save()).PropertyName);
        }

        [Fact]
        public void ExternalConnectionRunsInItsTransactionAndQueries()
        {
            using (var connection = new SqlConnection(archive))
            {
                // The helper works on the caller's connection, and the using block disposes that
                // connection.
                var external = new DbHelper(connection);
                var t = external.BeginTransaction();
                Assert.Equal("Archived", external.ExecuteScalar(external.GetSqlStringCommand("SELECT Note FROM OldOrder WHERE Id = 1"), t));
                t.Commit();
                // After Commit the same helper still queries, and Query returns the SELECT's row
                // count of 1.
                Assert.Equal(1, external.Query("SELECT Note FROM OldOrder WHERE Id = 1", out _));
            }
        }

        [Fact]
        public void CommandInATransactionLetsItsOwnConnectionGo()
        {
            // The transaction has its own connection. The command from GetSqlStringCommand carries
            // a different one, which ExecuteDataSet must leave closed when it runs the command on
            // t.
            var t = db.BeginTransaction();
            var cmd = db.GetSqlStringCommand("SELECT Note FROM OldOrder WHERE Id = 1");
            var own = cmd.Connection;
            Assert.Equal("Archived", db.ExecuteDataSet(cmd, t).Tables[0].Rows[0][0]);
            Assert.Equal(ConnectionState.Closed, own.State);
            // The test closes the transaction's connection itself.
            t.Connection.Close();
        }

        [Fact]
        public void QueryTellsASelectByWholeKeywords()
        {
            // The alias LastUpdate contains "Update", yet Query still treats the text as a SELECT,
            // returning 1 and the data.
            Assert.Equal(1, db.Query("SELECT Note AS LastUpdate FROM OldOrder WHERE Id = 1", out var ds));
            Assert.Equal("Archived", ds.Tables[0].Rows[0][0]);
        }
    }
}
