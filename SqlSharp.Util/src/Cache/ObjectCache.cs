/*
 * Holds one process-wide cache of database object metadata, with one entry per server and
 * database. Cache reads tables, views, procedures and functions from a connection and replaces the
 * whole entry. The getters find an object by exact name within an entry. Update swaps a single
 * table in, but is skipped while a Cache call is running.
 */
using System.Collections.Concurrent;
using System.Linq;
using MiveZa.Database.Core;
using MiveZa.Database.MsSql;
using MiveZa.Database.Objects;
using Database = MiveZa.Database.Objects.Database;
using SqlSharp.Util;

namespace SqlSharp.Util.Cache
{
    public class ObjectCache:IObjectCache
    {
        /// <summary>
        /// Keys come from GetKey: server "srv1" and database "Sales" give "srv1.Sales".
        /// </summary>
        private readonly ConcurrentDictionary<string, Database> _databases = new ConcurrentDictionary<string, Database>();
        private static ObjectCache _cache;
        /// <summary>
        /// True only while Cache is running; Update checks it.
        /// </summary>
        public bool Processing { get; private set; }

        public static IObjectCache Instance
        {
            // Created on first access, then shared by all callers.
            get { return _cache ?? (_cache = new ObjectCache()); }
        }

        public Database Get(string server, string databaseName)
        {
            var key = GetKey(server, databaseName);
            Database db;
            // On a miss, TryGetValue leaves db null, and that null is returned.
            _databases.TryGetValue(key, out db);
            return db;
        }

        public Table GetTable(DbObjectContext context)
        {
            var db = Get(context.Server, context.Database);
            if (db==null)
            {
                return null;
            }
            // Exact, case-sensitive name match; the first table with that name is returned.
            return db.Tables.FirstOrDefault(m => m.Name == context.Name);
        }

        public View GetView(DbObjectContext context)
        {
            var db = Get(context.Server, context.Database);
            if (db == null)
            {
                return null;
            }
            return db.Views.FirstOrDefault(m => m.Name == context.Name);
        }

        public ProgramScript GetStoredProcedure(DbObjectContext context)
        {
            var db = Get(context.Server, context.Database);
            if (db == null)
            {
                return null;
            }
            return db.Procedures.FirstOrDefault(m => m.Name == context.Name);
        }

        public void Update(string server,string dbName,Table table)
        {
            // While a Cache call runs, the update is dropped and not retried.
            if (Processing)
            {
                return;
            }
            var db = Get(server, dbName);
            if (db == null)
            {
                return;
            }
            // Every table with that name is removed before the new one is added, so the name
            // occurs once. The list is then replaced by a copy sorted by name.
            db.Tables.RemoveAll(m => m.Name == table.Name);
            db.Tables.Add(table);
            db.Tables = db.Tables.OrderBy(m => m.Name).ToList();
        }

        private string GetKey(string server, string dbName)
        {
            return server + "."+ dbName;
        }

        /// <summary>
        /// All four object sets are read before anything is stored. If any query throws, the old
        /// entry stays, and finally still clears Processing.
        /// </summary>
        public void Cache(string server,string dbName, string connectionString)
        {
            Processing = true;
            try
            {
                var sqlServer = new MsSql(connectionString);
                var db = new Database
                {
                    Tables = sqlServer.GetTables(TableItemOptions.All),
                    Views = sqlServer.GetViews(),
                    Procedures = sqlServer.GetProcedures(),
                    Functions = sqlServer.GetFunctions()
                };
                // Replaces any earlier entry for the key outright.
                _databases.AddOrUpdate(GetKey(server, dbName), db, (key, oldValue) => db);
            }
            finally
            {
                Processing = false;
            }
        }
    }
}
