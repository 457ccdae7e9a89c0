/*
 * Writes parameterized INSERT, UPDATE, DELETE and SELECT text for one type's metadata, naming each
 * parameter with the provider's prefix followed by the property name. The prefix is worked out
 * whenever DbProviderName is set. Each Build method reads Meta's columns at the time it is called,
 * so its output follows later changes to Meta.
 */
using System;
using System.Collections.Generic;

namespace MiveZa.Data.ORM
{
    public class StatementBuilder
    {
        private const string InsertTemplate = "INSERT INTO {0}({1}) VALUES({2});";

        private const string UpdateTemplate = "UPDATE {0} SET {1} WHERE {2};";

        private const string DeleteTemplate = "DELETE FROM {0} WHERE {1};";

        private const string SelectStatement = "SELECT * FROM {0};";


        private string parameterPrefix;

        private string dbProviderName;

        public StatementBuilder(string dbProviderName,OrmMeta meta)
        {
            DbProviderName = dbProviderName;
            Meta = meta;
        }

        public string DbProviderName
        {
            get
            {
                return dbProviderName;
            }
            set
            {
                dbProviderName = value; 
                // Recomputes the prefix so it never lags behind the provider name; because the
                // constructor runs this setter, a null name throws there.
                parameterPrefix = GetParameterPrefix();
            }
        }

        public OrmMeta Meta { get; set; }

        public string ParameterPrefix
        {
            get { return parameterPrefix; }
        }

        private string GetParameterPrefix()
        {
            // Matched case-insensitively: SqlClient gets @, OracleClient gets a colon, and any
            // other name falls back to @.
            switch (DbProviderName.ToLower())
            {
                case "system.data.sqlclient":
                    return "@";
                case "system.data.oracleclient":
                    return ":";
            }

            return "@";
        }

        public string BuildInsertSQL()
        {

            var columnList = new List<string>();

            var parameterList = new List<string>();

            foreach (var column in Meta.Columns)
            {
                columnList.Add(column.Name);
                // Example: table Orders with columns Id and Name gives INSERT INTO Orders(Id,Name)
                // VALUES(@Id,@Name);.
                parameterList.Add(parameterPrefix + column.Name);
            }

            return string.Format(InsertTemplate, Meta.Table, string.Join(",", columnList.ToArray()), string.Join(",", parameterList.ToArray()));
        }

        public string BuildUpdateSQL()
        {

            var setItems = new List<string>();

            var conditionItems = new List<string>();

            foreach (var column in Meta.Columns)
            {
                // Non-key columns go to SET and key columns to WHERE joined with AND, e.g. UPDATE
                // Orders SET Name=@Name WHERE Id=@Id;.
                if (!column.ColumnInfo.PrimaryKey)
                {
                    setItems.Add(string.Format("{0}={1}{0}", column.Name, parameterPrefix));
                }
                else
                {
                    conditionItems.Add(string.Format("{0}={1}{0}", column.Name, parameterPrefix));
                }
            }

            return string.Format(UpdateTemplate, Meta.Table, string.Join(",", setItems.ToArray()), string.Join(" AND ", conditionItems.ToArray()));
        }

        public string BuildDeleteSQL()
        {
            var conditionItems = new List<string>();

            foreach (var column in Meta.Columns)
            {
                // Only key columns form the condition; two keys A and B give DELETE FROM T WHERE
                // A=@A AND B=@B;.
                if (column.ColumnInfo.PrimaryKey)
                {
                    conditionItems.Add(string.Format("{0}={1}{0}", column.Name, parameterPrefix));
                }
            }

            return string.Format(DeleteTemplate, Meta.Table, string.Join(" AND ", conditionItems.ToArray()));
        }

        public string BuildSelectSQL()
        {
            // Selects every column; RepostoryHelper.Query puts its condition before the trailing
            // semicolon.
            return string.Format(SelectStatement, Meta.Table);
        }

    }
}
