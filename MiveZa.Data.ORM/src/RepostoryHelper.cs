/*
 * Saves, deletes and loads instances of one mapped type through a DbHelper. Setting Instance reads
 * the metadata from OrmMetaCache. Setting Db then builds a StatementBuilder from the provider name
 * and that metadata, which is why the constructor sets Instance first. Save and Delete check the
 * key before running the generated text, and Query runs a select and builds new objects from the
 * rows it returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace MiveZa.Data.ORM
{
    public class RepostoryHelper<T>
    {
        public RepostoryHelper(DbHelper db, T instance)
        {
            this.Instance = instance;
            this.Db = db;
        }

        private DbHelper db;
        public DbHelper Db
        {
            get { return db; }
            set
            {
                db = value;
                // Needs meta to be set already. An Instance of another type assigned later reaches
                // the builder only after Db is set again.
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
                // Uses the runtime type, not T, so a derived instance is mapped by its own
                // attributes; a null instance throws here.
                type = instance.GetType();
                meta = OrmMetaCache.Get(type);
            }
        }

        private OrmMeta meta;

        private Type type;

        private StatementBuilder sqlBuilder;

        private string sql;

        /// <summary>
        /// Throws LackOfPrimaryKeyException when no column is a key, then requires every key
        /// property to be non-null.
        /// </summary>
        private void CheckPrimaryKey()
        {
            if (!meta.HasPrimaryKey)
            {
                var exception = new LackOfPrimaryKeyException();
                exception.Table = meta.Table;
                throw exception;
            }

            CheckPKAssigned();
        }

        private void CheckPKAssigned()
        {
            foreach (var col in meta.Columns)
            {
                if (col.ColumnInfo.PrimaryKey)
                {
                    var val = type.GetProperty(col.Name).GetValue(instance, null);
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



        /// <summary>
        /// Every column's value goes as a parameter under the builder's name, e.g. "@Id"; a
        /// statement uses those it names.
        /// </summary>
        private DbParameter[] GetParameters()
        {
            var parameters = new List<DbParameter>();
            foreach (var col in meta.Columns)
            {
                var parameter = db.DbProvider.CreateParameter();
                parameter.ParameterName = sqlBuilder.ParameterPrefix + col.Name;
                parameter.DbType = col.ColumnInfo.DbType;
                // Values are read on each call, so they reflect the instance as it is when the
                // statement runs.
                parameter.Value = type.GetProperty(col.Name).GetValue(instance, null);
                parameters.Add(parameter);
            }
            return parameters.ToArray();
        }

        public void Save()
        {
            CheckPrimaryKey();
            sql = sqlBuilder.BuildInsertSQL();
            db.ExecuteNonQuery(sql, CommandType.Text, GetParameters());
        }

        public void Delete()
        {
            CheckPrimaryKey();
            sql = sqlBuilder.BuildDeleteSQL();
            db.ExecuteNonQuery(sql, CommandType.Text, GetParameters());
        }

        /// <summary>
        /// The condition may name the instance's values as parameters, e.g. "Id=@Id"; empty gives
        /// every row.
        /// </summary>
        public IList<T> Query(string condition)
        {
            sql = sqlBuilder.BuildSelectSQL();
            if (!string.IsNullOrEmpty(condition))
                sql = sql.TrimEnd(';') + " WHERE " + condition + ";";

            var list = new List<T>();
            foreach (DataRow row in db.ExecuteDataSet(sql, CommandType.Text, GetParameters()).Tables[0].Rows)
            {
                // Needs a public parameterless constructor on the runtime type; each row becomes a
                // new object, not the held instance.
                var item = (T)Activator.CreateInstance(type);
                foreach (var col in meta.Columns)
                {
                    // Reads the row by property name, so a row without a mapped column throws;
                    // DBNull becomes null.
                    type.GetProperty(col.Name).SetValue(item, row[col.Name] == DBNull.Value ? null : row[col.Name], null);
                }
                list.Add(item);
            }
            return list;
        }
    }
}
