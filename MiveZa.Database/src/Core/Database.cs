/*
 * Base class for a database connection: it holds connection settings, capability flags and a
 * provider helper, and its virtual methods let each database type supply its own schema reading
 * and SQL formatting. Most schema readers here return null or an empty string, so results come
 * from subclass overrides. The statements that actually run (DropObject, ExecuteBatch, Query,
 * TruncateTable, TestConnection, GetArrayFromSQL) all go through the protected dbHelper field.
 * This class never assigns dbHelper, so a subclass must set it before any of those calls. Only the
 * single-string constructor sets connectionString.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using MiveZa.Data;
using MiveZa.Database.Core.Helpers;
using MiveZa.Database.Objects;
using MiveZa.Xml;

#endregion

namespace MiveZa.Database.Core
{
    /// <summary>
    ///     Base class for all databases.
    /// </summary>
    [Serializable]
    public class Database
    {
        /// <summary>
        /// Composite format with one {0} slot, used by FormatDbObjectWithQuot; with this default,
        /// "Order Items" becomes "[Order Items]".
        /// </summary>
        protected string dbObjectQuot = "[{0}]";
        protected string language = "SQL";
        /// <summary>
        /// The capability flags start true, and a subclass clears the ones it lacks; callers read
        /// them through the matching Support* properties.
        /// </summary>
        protected bool supportIdentity = true;
        protected bool supportIndexDirection = true;
        protected bool supportSP = true;
        protected bool supportTransaction = true;
        protected bool supportUDF = true;
        protected bool supportView = true;
        protected string connectionString;
        protected string currentDb;
        /// <summary>
        /// Exposed through DataTypes; nothing in this class fills it, so it stays null unless a
        /// subclass sets it.
        /// </summary>
        protected List<FieldDataType> dataTypes;
        protected DbHelper dbHelper;
        /// <summary>
        /// Private and set only through SetDatabases; Databases returns this same reference.
        /// </summary>
        private IList<Objects.Database> dbs;
        /// <summary>
        /// Unlike the other capability flags this one is not initialised, so it starts false.
        /// </summary>
        protected bool supportInnerDb;


        protected Database()
        {
        }

        /// <summary>
        /// Only fills the connection properties; connectionString stays null after this
        /// constructor.
        /// </summary>
        protected Database(string server, int port, string userId, string userPassword)
            : this()
        {
            Server = server;
            Port = port;
            UserId = userId;
            Password = userPassword;
        }

        /// <summary>
        /// Passes port 0.
        /// </summary>
        protected Database(string server, string userId, string userPassword)
            : this(server, 0, userId, userPassword)
        {
        }

        /// <summary>
        /// Sets Windows authentication without a user id or password.
        /// </summary>
        protected Database(string server, bool windowsAuthenticate)
            : this()
        {
            Server = server;
            WindowsAuthentication = windowsAuthenticate;
        }

        /// <summary>
        /// Does not chain to this(), so Server, Port and the credentials keep their defaults and
        /// only the raw string is kept.
        /// </summary>
        protected Database(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        ///     Gets the connection string
        /// </summary>
        public string ConnectionString
        {
            get { return connectionString; }
        }

        public List<FieldDataType> DataTypes
        {
            get { return dataTypes; }
        }

        public IList<Objects.Database> Databases
        {
            get { return dbs; }
        }

        public DbHelper DbHelper
        {
            get { return dbHelper; }
        }

        public string DefaultDB
        {
            get { return currentDb; }
            // The field is stored before ChangeDB runs, so an override that reads DefaultDB
            // already sees the new name.
            set
            {
                currentDb = value;
                ChangeDB(currentDb);
            }
        }

        public string Id { get; set; }

        public string[] InnerDBs { get; set; }

        public string Language
        {
            get { return language; }
        }

        /// <summary>
        /// Takes the part before the first dot: "10.50.1600" gives 10. A null or empty Version
        /// gives 0, and a first part that is not an integer makes int.Parse throw.
        /// </summary>
        public int MainVersion
        {
            get
            {
                if (!String.IsNullOrEmpty(Version))
                {
                    return int.Parse(Version.Split('.')[0]);
                }

                return 0;
            }
        }

        public string Password { get; set; }

        public int Port { get; set; }
        /// <summary>
        ///     Gets/sets the ProviderName of the database
        /// </summary>
        public string ProviderName { get; set; }

        /// <summary>
        ///     Gets or sets the schemas.
        /// </summary>
        /// <value>The schemas.</value>
        public string[] Schemas { get; set; }

        /// <summary>
        ///     Gets host server or computer with network host name
        /// </summary>
        public string Server { get; set; }

        /// <summary>
        ///     Gets a value indicating if the database supports identity columns
        /// </summary>
        public bool SupportIdentity
        {
            get { return supportIdentity; }
        }

        /// <summary>
        ///     Gets a value indicating if the database supports index sort directions
        /// </summary>
        public bool SupportIndexDirection
        {
            get { return supportIndexDirection; }
        }

        public bool SupportInnerDb
        {
            get { return supportInnerDb; }
        }

        public bool SupportSP
        {
            get { return supportSP; }
        }

        public bool SupportUDF
        {
            get { return supportUDF; }
        }

        /// <summary>
        ///     Gets a value indicating if the database supports views
        /// </summary>
        public bool SupportView
        {
            get { return supportView; }
        }

        public string UserId { get; set; }
        public string[] Users { get; set; }
        public string Version { get; set; }

        public bool WindowsAuthentication { get; set; }

        /// <summary>
        /// Does nothing here; the DefaultDB setter calls it after every assignment.
        /// </summary>
        public virtual void ChangeDB(string db)
        {
        }

        public virtual Database Copy()
        {
            return XmlSerializerHelper.Copy(this);
        }

        public void DropObject(string objectName, DbObjectType objectType)
        {
            // Unkown names no object kind, so there is no DROP statement for it.
            if (objectType == DbObjectType.Unkown)
            {
                throw new ArgumentException("invalid object type");
            }

            // The enum member name becomes the SQL keyword, e.g. DbObjectType.Table gives "DROP
            // Table Orders"; the object name is quoted as TruncateTable quotes it.
            dbHelper.ExecuteNonQuery(string.Format("DROP {0} {1}",
                                                   Enum.GetName(typeof (DbObjectType), objectType),
                                                   FormatDbObjectWithQuot(objectName)));
        }

        /// <summary>
        /// Splits the text on ';' and runs every non-blank piece in one transaction. "A; B;" splits
        /// into "A", " B" and "", so two statements run. If any statement throws, Commit is never
        /// reached and the transaction is disposed without committing.
        /// </summary>
        protected virtual void ExecuteBatch(string queryText)
        {
            var sqlList = queryText.Split(';');
            using (DbTransaction tran = dbHelper.BeginTransaction())
            {
                foreach (var query in sqlList)
                {
                    if (query.Trim().Length > 0)
                    {
                        dbHelper.ExecuteNonQuery(tran, query);
                    }
                }
                tran.Commit();
            }
        }

        /// <summary>
        /// Placeholder: returns null unless overridden.
        /// </summary>
        public virtual DataSet ExecuteDataSet(string queryText)
        {
            return null;
        }

        /// <summary>
        /// Placeholder: returns -1 unless overridden.
        /// </summary>
        public virtual int ExecuteNonQuery(string queryText)
        {
            return -1;
        }

        public virtual void FormatColumnType(Column column)
        {
            // The type is compared in lower case, but the output keeps the original casing:
            // DECIMAL with precision 10 and scale 2 gives "DECIMAL(10,2)".
            var typeName = column.DataType.ToLower();
            if ((typeName == "decimal") || (typeName == "numeric"))
            {
                column.ColumnType = string.Format("{0}({1},{2})", column.DataType, column.Precision, column.Scale);
            }
            else if (typeName.Contains("char"))
            {
                column.ColumnType = (column.Length <= 0)
                                        ? String.Concat(column.DataType, "(max)")
                                        : String.Concat(column.DataType, "(", column.Length, ")");
            }
            else
            {
                column.ColumnType = column.DataType;
            }
        }

        /// <summary>
        /// Both null and DBNull become the unquoted literal NULL. The "bit" check is
        /// case-sensitive, and Convert.ToBoolean decides between 0 and 1. Every other type is
        /// handed to DbDataTypeHelper with the concrete type and MainVersion, so quoting can vary
        /// by provider and major version.
        /// </summary>
        public virtual string FormatColumnValue(Column col, object value)
        {
            if ((value == null) || (value == DBNull.Value))
            {
                return "NULL";
            }
            if (col.DataType == "bit")
            {
                if (!Convert.ToBoolean(value))
                {
                    return "0";
                }

                return "1";
            }

            return DbDataTypeHelper.FormatDataColumnWithQuotMarks(GetType(), MainVersion, col.DataType, value);
        }

        public virtual void FormatReadingDefaultValue(Column col)
        {
        }

        public virtual string FormatDbObjectWithQuot(string objectName)
        {
            // Only names containing a space get quoted, in the dbObjectQuot format.
            return objectName.Contains(" ") ? String.Format(dbObjectQuot, objectName) : objectName;
        }

        /// <summary>
        /// Returns null here, like the other schema readers below, so GetTable gets nulls for these
        /// parts until a subclass overrides them.
        /// </summary>
        public virtual List<Column> GetColumns(string table)
        {
            return null;
        }

        public virtual List<Objects.Constraint> GetConstraint(string table)
        {
            return null;
        }

        public virtual string[] GetDatabases()
        {
            return null;
        }

        /// <summary>
        /// Records the runtime type rather than Database, so each subclass is identified as itself.
        /// </summary>
        public DbVersion GetDbVersion()
        {
            return new DbVersion() {DbType = GetType(), Version = Version};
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

        public virtual List<SpParameter> GetSpParameters(string spName, bool includeReturnValue)
        {
            return null;
        }

        /// <summary>
        /// Looked up by the runtime type, so each subclass gets its own type list without
        /// overriding.
        /// </summary>
        public virtual List<DbDataType> GetSupportDataTypes()
        {
            return DbDataTypeHelper.GetDataTypes(GetType());
        }

        /// <summary>
        /// Builds the table from six overridable calls, one query path each. GetPrimaryKeys is not
        /// called here, so primary keys are not filled in by this method.
        /// </summary>
        public virtual Table GetTable(string name)
        {
            return new Table()
                              {
                                  Name = name,
                                  Description = GetTableDescription(name),
                                  Columns = GetColumns(name),
                                  Constraints = GetConstraint(name),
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
            DataSet data;
            // dbHelper.Query returns the row count and fills the DataSet through its out
            // parameter.
            rowCount = dbHelper.Query(queryText, out data);
            return data;
        }

        public void SetDatabases(IList<Objects.Database> databases)
        {
            // Keeps the caller's list reference as is, so later changes to that list show through
            // Databases.
            dbs = databases;
        }

        /// <summary>
        /// Success means Open returned without throwing. The connection is disposed at once, so
        /// nothing stays open, and connection failures reach the caller as exceptions.
        /// </summary>
        public void TestConnection()
        {
            using (DbConnection conn = dbHelper.DbProvider.CreateConnection())
            {
                conn.ConnectionString = connectionString;
                conn.Open();
            }
        }

        public virtual void TruncateTable(string table)
        {
            // The table name is bracketed only when it contains a space, through
            // FormatDbObjectWithQuot.
            dbHelper.ExecuteNonQuery("truncate table " + FormatDbObjectWithQuot(table));
        }

        public virtual void UpdateTableDescription(string table, string description)
        {
        }

        public virtual void UpdateColumnDescription(string table, string column, string description)
        {
        }

        #region Privates

        /// <summary>
        /// Iterator method: the query does not run until enumeration starts. The reader is disposed
        /// when enumeration finishes or the enumerator is disposed. Only the first column is read,
        /// as a string.
        /// </summary>
        protected IEnumerable<string> GetArrayFromSQL(string sql)
        {
            using (DbDataReader dr = dbHelper.ExecuteReader(sql))
            {
                while (dr.Read())
                {
                    yield return dr.GetString(0);
                }
            }
        }

        protected bool IsColumnAKey(string columnName, IList<Key> keys)
        {
            // Matches column names case-insensitively; an empty key list gives false.
            return keys.Any(k => (String.Compare(columnName, k.ColumnName, true) == 0));
        }

        #endregion
    }

}
