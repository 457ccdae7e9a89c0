using System.Data;
using MiveZa.Data;
using MiveZa.Data.ORM;
using Xunit;

namespace MiveZa.Database.Tests
{
    /// <summary>
    /// RepostoryHelper on the stand-in's Archive.OldOrder.
    /// </summary>
    public class OrmTests : IClassFixture<MsSqlStandInTests.Server>
    {
        public class OldOrder
        {
            [Column("Id", DbType.Int32, true, false, false, 0, 0, 0)]
            public int? Id { get; set; }

            [Column("Note", DbType.String, true, 200)]
            public string Note { get; set; }
        }

        private readonly DbHelper db;

        public OrmTests(MsSqlStandInTests.Server fixture)
        {
            db = new DbHelper("System.Data.SqlClient", fixture.StandIn.ConnectionString("Archive"));
        }

        [Fact]
        public void SavesQueriesAndDeletes()
        {
            var orm = new RepostoryHelper<OldOrder>(db, new OldOrder {Id = 7, Note = "Moved"});
            orm.Save();
            var found = Assert.Single(orm.Query("Id=@Id"));
            Assert.Equal("Moved", found.Note);

            orm.Delete();
            Assert.Empty(orm.Query("Id=@Id"));
            Assert.Equal(2, orm.Query(null).Count);
        }

        [Fact]
        public void KeyWithoutValueThrows()
        {
            var orm = new RepostoryHelper<OldOrder>(db, new OldOrder {Note = "No key"});
            Assert.Equal("Id", Assert.Throws<PrimaryKeyNotAssignedException>(() => orm.Save()).PropertyName);
        }
    }
}
