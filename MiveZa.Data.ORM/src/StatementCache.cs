/*
 * Produces the four statement texts for a type and a provider name, taking the metadata from
 * OrmMetaCache and the text from a StatementBuilder.
 */
using System.Data.Common;
using MiveZa.Extensions.Collections;
using System;

namespace MiveZa.Data.ORM
{
    public class StatementCache
    {
        private static readonly SynchronizedDictionary<string, Statements> cache = new SynchronizedDictionary<string, Statements>();

        public static Statements Get(Type type, string dbProviderName)
        {
            // Joins the full type name and the provider, so one type has separate entries per
            // provider, e.g. App.Order:System.Data.SqlClient.
            var key = type.FullName + ":" + dbProviderName;

            if (cache.ContainsKey(key))
                return cache[key];

            var meta = OrmMetaCache.Get(type);

            var builder = new StatementBuilder(dbProviderName, meta);

            return new Statements
                          {
                              InsertSQL = builder.BuildInsertSQL(),
                              UpdateSQL = builder.BuildUpdateSQL(),
                              DeleteSQL = builder.BuildDeleteSQL(),
                              SelectSQL = builder.BuildSelectSQL()
                          };
        }

    }
}
