using System;
using System.Collections.Generic;

namespace MiveZa.Data.ORM
{
    /// <summary>
    /// Binds one entity instance to a DbHelper, with cached meta and a statement builder.
    /// </summary>
    public class RepostoryHelper<T>
    {
        public RepostoryHelper(DbHelper db, T t)
        {
            // Instance must be assigned before Db, because the Db setter passes meta to the
            // StatementBuilder.
            this.Instance = t;
            this.Db = db;
        }

        private DbHelper db;
        public DbHelper Db
        {
            get { return db; }
            set
            {
                db = value;
                sqlBuilder = new StatementBuilder(db.DbProviderName, meta);
            }
        }

        private T instance;

        public T Instance
        {
            get { return instance; }
            set
            {
                instance = value;
                // Uses the runtime type, so a derived instance gets its own metadata.
                type = instance.GetType();
                meta = OrmMetaCache.Get(type);
            }
        }

        private OrmMeta meta;

        private Type type;

        private StatementBuilder sqlBuilder;

        private string sql;

        private void CheckPrimaryKey()
        {
            // Save and Delete both require at least one key column and non-null key values.
            if (!meta.HasPrimaryKey)
            {
                var exception = new LackOfPrimaryKeyException();
                exception.Table = meta.Table;
                throw exception;
            }

            ArePKAssigned();
        }

        private void ArePKAssigned()
        {
            foreach (var col in meta.Columns)
            {
                if (col.ColumnInfo.PrimaryKey)
                {
                    // This assumes the column name matches a readable public property, which holds
                    // because meta is built from those properties.
                    var val = type.GetProperty(col.Name).GetValue(instance, null);
                    // Only null counts as unassigned. A value-type key of 0 passes.
                    if (val == null)
                    {
                        var exception = new PrimaryKeyNotAssignedException();
                        exception.Instance = instance;
                        exception.PropertyName = col.Name;
                        throw exception;
                    }
                }
            }
        }



        public void Save()
        {
            CheckPrimaryKey();
            sql = sqlBuilder.BuildInsertSQL();


        }

        public void Delete()
        {
            CheckPrimaryKey();
        }

        public IList<T> Query(string condition)
        {

            return null;
        }
    }
}
