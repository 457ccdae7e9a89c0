/*
 * Reads a database's tables, views, stored procedures and functions from the shared ObjectCache,
 * keyed by the context's server and database names. Each method makes one Get call, and returns
 * null when Get returns null for that pair.
 */
using System.Collections.Generic;
using MiveZa.Database.Cache;
using MiveZa.Database.Meta;
namespace MiveZa.Database.Cache
{
    public class DbObjectLoader
    {
        public static List<Table> GetTables(DbObjectContext context)
        {
            return ObjectCache.Instance.Get(context.Server, context.Database)?.Tables;
        }

        public static List<View> GetViews(DbObjectContext context)
        {
            return ObjectCache.Instance.Get(context.Server, context.Database)?.Views;
        }

        public static List<ProgramScript> GetProcedures(DbObjectContext context)
        {
            return ObjectCache.Instance.Get(context.Server, context.Database)?.StoredProcedures;
        }

        public static List<ProgramScript> GetFunctions(DbObjectContext context)
        {
            return ObjectCache.Instance.Get(context.Server, context.Database)?.Functions;
        }
    }
}
