/*
 * Keeps loaded database metadata in memory, one entry per server and database key, and answers
 * lookups and in-place edits against it. A database enters only through Cache, which runs a
 * caller-supplied loader and stores the result under the key. The table, view and procedure
 * lookups return null when the key has no entry or no object has that exact name. Edits change the
 * stored lists directly and do nothing when the database is not cached. Four of the six edit
 * methods also skip keys whose loader is still running, as recorded in the static processing list.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using MiveZa.Database.Meta;

namespace MiveZa.Database.Cache
{
    public class ObjectCache : IObjectCache
    {
        private static ObjectCache _cache;
        /// <summary>
        /// Lazy creation without a lock; two threads may each build an instance on first use.
        /// </summary>
        public static IObjectCache Instance => _cache ?? (_cache = new ObjectCache());
        private readonly ConcurrentDictionary<string, Meta.Database> _databases = new ConcurrentDictionary<string, Meta.Database>();
        /// <summary>
        /// Static and shared by every instance; keys being reloaded are skipped by writes so
        /// partial data is not patched.
        /// </summary>
        private static readonly List<string> ProcessingDbs = new List<string>();
        #region Database
        public Meta.Database Get(string server,string databaseName)
        {
            var key = GetKey(server, databaseName);
            // TryGetValue leaves db null for an unknown key, so callers get null instead of an
            // exception.
            _databases.TryGetValue(key, out Meta.Database db);
            return db;
        }
        #endregion

        #region Tables 

        public Table GetTable(DbObjectContext context)
        {
            var dbBase = Get(context.Server, context.Database);
            // Names are compared with ==, so the match is case sensitive and the first match wins.
            return dbBase == null ? null : dbBase.Tables.FirstOrDefault(m => m.Name == context.Name);
        }
        #endregion

        #region Views 
        public View GetView(DbObjectContext context)
        {
            var dbBase = Get(context.Server, context.Database);
            return dbBase == null ? null : dbBase.Views.FirstOrDefault(m => m.Name == context.Name);
        }
        #endregion

        #region StoredProcedure
        public ProgramScript GetStoredProcedure(DbObjectContext context)
        {
            var dbBase = Get(context.Server, context.Database);
            return dbBase == null ? null : dbBase.StoredProcedures.FirstOrDefault(m => m.Name == context.Name);
        }
        #endregion
        
        #region private methods

        public bool IsProcessing(string server,string dbName)
        {
            var key = GetKey(server, dbName);
            // This is true only while a Cache call for the key is between adding and removing it,
            // that is, while its loader runs.
            return ProcessingDbs.Contains(key);
        }

        /// <summary>
        /// A second call for a key already loading returns at once without waiting; the key is
        /// cleared in finally even if the loader throws.
        /// </summary>
        public void Cache(string server, string dbName,Func<Meta.Database> funcGetDb)
        {
            var key = GetKey(server, dbName);
            lock (ProcessingDbs)
            {
                if (ProcessingDbs.Contains(key))
                    return;
                // The check and the add happen under one lock, so of two concurrent callers for
                // "srv1.db" only one runs the loader.
                ProcessingDbs.Add(key);
            }
            try
            {
                // The loader runs outside the lock, so different keys can load at the same time.
                // Its result replaces any earlier entry whole. If it throws, the previous entry
                // stays in place.
                _databases[key] = funcGetDb();
            }
            finally
            {
                lock (ProcessingDbs)
                    ProcessingDbs.Remove(key);
            }
        }

        public void AddOrUpdateTable(string server, string dbName, Table table)
        {
            var key = GetKey(server, dbName);
            // An edit made during a reload would go to the old object, which is replaced once the
            // loader's result is stored, so it is skipped.
            if (ProcessingDbs.Contains(key))
                return;
            var db = this.Get(server, dbName);
            if (db == null)
                return;
            // Replace by name, then re-sort so lists stay ordered by name.
            db.Tables.RemoveAll(m => m.Name == table.Name);
            db.Tables.Add(table);
            // The sort builds a new list and assigns it back, so a reference to the old list taken
            // earlier no longer sees later changes.
            db.Tables = db.Tables.OrderBy(m => m.Name).ToList();
        }

        public void RemoveTable(string server, string dbName, string table)
        {
            var key = GetKey(server, dbName);
            if (ProcessingDbs.Contains(key))
                return;
            var db = this.Get(server, dbName);
            if (db == null)
                return;
            // Every table with this name is removed, and a name that matches nothing is not an
            // error.
            db.Tables.RemoveAll(m => m.Name == table);
        }

        public void AddOrUpdateView(string server, string dbName, View view)
        {
            var key = GetKey(server, dbName);
            if (ProcessingDbs.Contains(key))
                return;
            var db = this.Get(server, dbName);
            if (db == null)
                return;
            db.Views.RemoveAll(m => m.Name == view.Name);
            db.Views.Add(view);
            db.Views= db.Views.OrderBy(m => m.Name).ToList();
        }

        /// <summary>
        /// Unlike the table removal, this does not check whether the database is being reloaded.
        /// </summary>
        public void RemoveView(string server, string dbName, string view)
        {
            var db = this.Get(server, dbName);
            if (db == null)
                return;
            db.Views.RemoveAll(m => m.Name == view);
        }

        public void AddOrUpdateStoredProcedure(string server, string dbName, ProgramScript procedure)
        {
            var key = GetKey(server, dbName);
            if (ProcessingDbs.Contains(key))
                return;
            var db = this.Get(server, dbName);
            if (db == null)
                return;
            db.StoredProcedures.RemoveAll(m => m.Name == procedure.Name);
            db.StoredProcedures.Add(procedure);
            db.StoredProcedures = db.StoredProcedures.OrderBy(m => m.Name).ToList();
        }

        public void RemoveStoredProcedure(string server, string dbName, string procedure)
        {
            // Like view removal, this runs even while the database is being reloaded, so the
            // removal can be lost when the new result is stored.
            var db = this.Get(server, dbName);
            if (db == null)
                return;
            db.StoredProcedures.RemoveAll(m => m.Name == procedure);
        }


        private static string GetKey(string server,string dbName)
        {
            // Key is "server.database", e.g. "srv1" and "db" give "srv1.db".
            return server + "." + dbName;
        }
        #endregion
    }
}
