/*
 * Fetches table and view metadata for a database object, preferring the shared ObjectCache and
 * querying the server when the cache has no answer.
 */
using System.Collections.Generic;
using MiveZa.Database.MsSql;
using MiveZa.Database.Objects;
using SqlSharp.Util;

namespace SqlSharp.Util.Cache
{
    public class DbObjectLoader
    {
        public static List<Table> GetTables(DbObjectContext context)
        {
            // Returns null when this server and database were never cached.
            var db = ObjectCache.Instance.Get(context.Server, context.Database);
            if (db == null)
            {
                return null;
            }
            return db.Tables;
        }

        public static Table GetTable(DbObjectContext context)
        {
            // A miss, whether the database is not cached or no table has that name, falls back to
            // a live query. The live result is not added to the cache.
            return ObjectCache.Instance.GetTable(context) ??
                   GetTableRealTime(context);
        }
        public static Table GetTableRealTime(DbObjectContext context)
        {
            // Connects using the context's connection string and looks the table up by its name.
            var db = new MsSql(context.ConnectionString);
            return db.GetTable(context.Name);
        }

        public static View GetView(DbObjectContext context)
        {
            return ObjectCache.Instance.GetView(context) ??
                   GetViewRealTime(context);
        }

        public static View GetViewRealTime(DbObjectContext context)
        {
            var db = new MsSql(context.ConnectionString);
            return db.GetView(context.Name);
        }
    }
}
