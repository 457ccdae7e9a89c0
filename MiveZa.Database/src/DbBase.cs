/*
 * Base type for database-specific providers: it carries server credentials, the current database
 * and capability flags, and declares virtual metadata and query methods whose base bodies do
 * nothing or return null, an empty string or -1, leaving the real work to subclasses. The members
 * here that execute SQL (DropObject, ExecuteBatch, Query, TruncateTable, GetArrayFromSQL) go
 * through the DbHelper property, which only a subclass can set, so it must be assigned before they
 * run. GetTable gathers one table's parts from the overridable getters. FormatColumnType and
 * FormatColumnValue turn column metadata and values into SQL text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text;
using MiveZa.Database.Meta;

namespace MiveZa.Database
{
    [Serializable]
    public class DbBase
    {
        /// <summary>
        /// Set only by the single-string constructor in this class; TestConnection reads this
        /// field, not the ConnectionString property, which only subclasses can set.
        /// </summary>
        protected string connectionString;
        /// <summary>
        /// Backing value for DefaultDB; in this class only that setter writes it.
        /// </summary>
        protected string currentDb;
        protected string language = "SQL";

        protected DbBase()
        {
        }

        /// <summary>
        /// Credential constructor; the three-argument overload forwards port 0 here.
        /// </summary>
        protected DbBase(string server, int port, string userId, string userPassword)
            : this()
        {
            Server = server;
            Port = port;
            UserId = userId;
            Password = userPassword;
        }

        protected DbBase(string server, string userId, string userPassword)
            : this(server, 0, userId, userPassword)
        {
        }

        /// <summary>
        /// Leaves UserId, Password and Port at their defaults; the flag alone records the login
        /// mode.
        /// </summary>
        protected DbBase(string server, bool windowsAuthenticate)
            : this()
        {
            Server = server;
            WindowsAuthentication = windowsAuthenticate;
        }

        /// <summary>
        /// Does not chain to the other constructors, so Server, the credentials and the
        /// ConnectionString property all stay unset.
        /// </summary>
        protected DbBase(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public string ConnectionString { get; protected set; }

        public List<FieldDataType> DataTypes { get; protected set; }

        public IList<Meta.Database> Databases { get; protected set; }

        public DbHelper DbHelper { get; protected set; }

        public DbProviderFactory DbProviderFactory { get; protected set; }

        public string DefaultDB
        {
            get => currentDb;
            // Assigning calls ChangeDB every time, even when the value is unchanged, before the
            // name is kept, so a subclass sees the database it leaves.
            set
            {
                ChangeDB(value);
                currentDb = value;
            }
        }

        public string Id { get; set; }

        public string[] InnerDBs { get; set; }

        public string Language { get; protected set; }

        /// <summary>
        /// Takes the text before the first dot: Version "14.0.2000" gives 14. Null or empty gives
        /// 0, and a leading part that is not an integer makes int.Parse throw FormatException.
        /// </summary>
        public int MainVersion
        {
            get
            {
                if (!string.IsNullOrEmpty(Version))
                {
                    return int.Parse(Version.Split('.')[0]);
                }

                return 0;
            }
        }

        public string Password { get; set; }

        public int Port { get; set; }

        public string[] Schemas { get; set; }

        public string Server { get; set; }

        public bool SupportIdentity { get; protected set; }

        public bool SupportIndexDirection { get; protected set; }

        public bool SupportInnerDb { get; protected set; }

        public bool SupportSP { get; protected set; }

        public bool SupportUDF { get; protected set; }

        public bool SupportView { get; protected set; }

        public string UserId { get; set; }

        public string[] Users { get; set; }

        public string Version { get; set; }

        public bool WindowsAuthentication { get; set; }

        public virtual void ChangeDB(string db)
        {
        }

        public void DropObject(string objectName, DbObjectType objectType)
        {
            // Unknown is rejected before any SQL is built.
            if (objectType == DbObjectType.Unknown)
            {
                throw new ArgumentException("invalid object type");
            }

            // The enum member's name is written verbatim after DROP, so the statement only works
            // where member names match the SQL keyword; objectName goes in as given, without
            // FormatDbObjectWithQuot.
            DbHelper.ExecuteNonQuery($"DROP {typeof(DbObjectType).GetEnumName(objectType)} {objectName}");
        }

        public virtual void ExecuteBatch(string queryText)
        {
            // Splits on every semicolon, including ones inside string literals or object bodies,
            // so each piece must be a complete statement by itself.
            var sqls = queryText.Split(';');
            // All pieces share one transaction; if any statement throws, the transaction is
            // disposed uncommitted.
            using var trans = DbHelper.BeginTransaction();
            foreach (var sql in sqls)
            {
                // Blank pieces, such as the one after a trailing semicolon, are skipped.
                if (sql.Trim().Length > 0)
                {
                    DbHelper.ExecuteNonQuery(trans, sql);
                }
            }

            trans.Commit();
        }

        public virtual DataSet ExecuteDataSet(string queryText)
        {
            return null;
        }

        public virtual int ExecuteNonQuery(string queryText)
        {
            return -1;
        }

        public virtual void FormatColumnType(Column column)
        {
            // Lowercased only for the comparisons; the written type keeps the original casing of
            // DataType.
            var dataType = column.DataType.ToLower();
            if (dataType == "decimal" || dataType == "numeric")
            {
                // DataType "decimal" with Precision 18 and Scale 2 gives decimal(18,2).
                column.ColumnType = $"{column.DataType}({column.Precision},{column.Scale})";
            }
            else if (dataType.Contains("char"))
            {
                // Any type whose name contains "char" (char, nchar, varchar, nvarchar) takes a
                // length: Length 50 gives varchar(50), while zero or negative gives varchar(max).
                column.ColumnType = column.Length > 0
                    ? $"{column.DataType}({column.Length.ToString()})"
                    : $"{column.DataType}(max)";
            }
            else
            {
                // Every other type is written bare, with no size.
                column.ColumnType = column.DataType;
            }
        }

        /// <summary>
        /// Null and DBNull become NULL, bit becomes 1 or 0, numeric CLR types are written bare with a
        /// decimal point, and everything else is quoted with inner quotes doubled, for example
        /// O'Brien becomes 'O''Brien'.
        /// </summary>
        public virtual string FormatColumnValue(Column col, object value)
        {
            if (null == value || value == DBNull.Value)
            {
                return "NULL";
            }

            // The match is case-sensitive, so only a DataType of exactly "bit" takes this branch;
            // Convert.ToBoolean accepts bools, numbers and "True"/"False" strings.
            if (col.DataType == "bit")
            {
                return Convert.ToBoolean(value) ? "1" : "0";
            }

            if (!IsNumeric(value))
            {
                return $"'{value.ToString().Replace("'", "''")}'";
            }

            // Invariant culture keeps the dot as decimal separator, so 1.5 is written 1.5 even
            // under a culture that uses a comma.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Byte, SByte, Boolean, Char and DateTime are not in the list, so FormatColumnValue quotes
        /// them as text; obj must not be null, which that caller has already checked.
        /// </summary>
        protected bool IsNumeric(object obj)
        {
            var code = Type.GetTypeCode(obj.GetType());

            switch (code)
            {
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.Double:
                case TypeCode.Single:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }

        public virtual string FormatDbObjectWithQuot(string objectName)
        {
            // Only names with a space are bracketed: "Order Details" becomes [Order Details],
            // while "Orders" stays as is.
            return objectName.Contains(" ") ? $"[{objectName}]" : objectName;
        }

        public virtual List<Column> GetColumns(string table)
        {
            return null;
        }

        public virtual List<Constraint> GetConstraints(string table)
        {
            return null;
        }

        public virtual void GetDatabases()
        {
        }

        public DbVersion GetDbVersion()
        {
            // DbType is the runtime subclass, not DbBase.
            return new DbVersion {DbType = GetType(), Version = Version};
        }

        public virtual List<ForeignKey> GetForeignKeys(string table)
        {
            return null;
        }

        public virtual List<ProgramScript> GetFunctions()
        {
            return null;
        }

        public virtual List<Index> GetIndices(string table)
        {
            return null;
        }

        public virtual string GetObjectScript(string objectName, DbObjectType objectType)
        {
            return string.Empty;
        }

        public virtual List<Key> GetPrimaryKeys(string table)
        {
            return null;
        }

        public virtual List<ProgramScript> GetProcedures()
        {
            return null;
        }

        public virtual void GetSchemas()
        {
        }

        public virtual List<ProgramScriptParameter> GetSpParameters(string spName, bool includeReturnValue)
        {
            return null;
        }

        public virtual List<DbDataType> GetSupportDataTypes()
        {
            return null;
        }

        public virtual Table GetTable(string name)
        {
            // Each part comes from its own virtual getter, so on the base class every list is null
            // and Description is empty.
            return new Table
            {
                Name = name,
                Description = GetTableDescription(name),
                Columns = GetColumns(name),
                Constraints = GetConstraints(name),
                ForeignKeys = GetForeignKeys(name),
                Indices = GetIndices(name)
            };
        }

        public virtual string GetTableDescription(string name)
        {
            return string.Empty;
        }

        public virtual List<Table> GetTables(TableItemOptions options)
        {
            return null;
        }

        public virtual Table GetTableSchema(string name, TableItemOptions options)
        {
            return null;
        }

        public virtual View GetView(string name)
        {
            return null;
        }

        public virtual List<View> GetViews()
        {
            return null;
        }

        public virtual DataSet Query(string queryText, out int rowCount)
        {
            // rowCount is the total rows over all result tables for a select, or rows affected
            // otherwise, as DbHelper.Query computes it.
            rowCount = DbHelper.Query(queryText, out var ds);
            return ds;
        }

        public void TestConnection()
        {
            // Opens a fresh connection only to prove it can connect, then disposes it; a failure
            // surfaces as the provider's exception.
            using var conn = DbHelper.DbProvider.CreateConnection();
            conn.ConnectionString = connectionString;
            conn.Open();
        }

        public virtual void TruncateTable(string table)
        {
            // The name passes through FormatDbObjectWithQuot, so a table name with a space is
            // bracketed.
            DbHelper.ExecuteNonQuery("truncate table " + FormatDbObjectWithQuot(table));
        }

        public virtual void UpdateTableDescription(string table, string description)
        {
        }

        /// <summary>
        /// Lazy iterator: the reader opens on the first MoveNext and is disposed when enumeration
        /// finishes or the enumerator is disposed; each row yields column 0, and GetString throws
        /// on NULL or a non-string value.
        /// </summary>
        protected IEnumerable<string> GetArrayFromSQL(string sql)
        {
            using var dr = DbHelper.ExecuteReader(sql);
            while (dr.Read())
            {
                yield return dr.GetString(0);
            }
        }

        protected bool IsColumnAKey(string columnName, IList<Key> keys)
        {
            // Case-insensitive match on column name; a null keys list makes Any throw
            // ArgumentNullException.
            return keys.Any(k => String.Compare(columnName, k.ColumnName, true) == 0);
        }
    }
}
