/*
 * Declares a schema metadata cache keyed by server and database name. Whole databases come from
 * Get, and single tables, views and stored procedures come from a DbObjectContext. Each of those
 * three kinds can be added, replaced or removed by name, and Cache receives a database through a
 * delegate.
 */
using System;
using MiveZa.Database.Meta;

namespace MiveZa.Database.Cache
{
    public interface IObjectCache
    {
        /// <summary>
        /// Meta.Database is qualified because plain Database would resolve to the MiveZa.Database
        /// namespace here.
        /// </summary>
        Meta.Database Get(string server, string databaseName);
        Table GetTable(DbObjectContext context);
        View GetView(DbObjectContext context);
        ProgramScript GetStoredProcedure(DbObjectContext context);
        bool IsProcessing(string server, string dbName);
        void Cache(string server, string dbName, Func<Meta.Database> funcGetDb);
        void AddOrUpdateTable(string server, string dbName, Table table);
        void RemoveTable(string server, string dbName, string table);
        void AddOrUpdateView(string server, string dbName, View view);
        void RemoveView(string server, string dbName, string view);
        void AddOrUpdateStoredProcedure(string server, string dbName, ProgramScript procedure);
        void RemoveStoredProcedure(string server, string dbName, string procedure);
    }
}
