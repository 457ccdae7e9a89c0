/*
 * Describes one database server: how to reach it (server, port and credentials, or a connection
 * string), which features it supports, and the schema and query operations on it. Most schema
 * readers are virtual and here return null, empty or -1, so a server subclass supplies them.
 * GetTable and AppendTableProperties build a Table from those readers. The concrete operations
 * DropObject, ExecuteBatch, Query, TestConnection and TruncateTable run through dbHelper, which
 * this class never assigns, so a subclass must set it before they are called. Copy duplicates the
 * object through XmlSerializerHelper.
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
    /// Base class for a database server and the schema operations it supports.
    /// </summary>
    [Serializable]
    public class DbBase
    {
        #region Fields
        /// <summary>
        /// Set here only by the connection-string constructor. TestConnection uses it.
        /// </summary>
        protected string connectionString;
        protected string currentDb;
        /// <summary>
        /// Exposed through DataTypes but not filled in this class.
        /// </summary>
        protected List<FieldDataType> dataTypes;
        /// <summary>
        /// Never assigned in this class. Every member that executes SQL dereferences it.
        /// </summary>
        protected DbHelper dbHelper;

        /// <summary>
        /// Format string used by FormatDbObjectWithQuot. A subclass can replace it to use a
        /// different pair of quote marks.
        /// </summary>
        protected string dbObjectQuot = "[{0}]";

        protected string language = "SQL";

        /// <summary>
        /// Filled only by SetDatabases. Until then, Databases returns null.
        /// </summary>
        private IList<Objects.Database> dbs;
        protected bool supportIdentity = true;

        protected bool supportIndexDirection = true;

        protected bool supportInnerDb; //like informationschema,etc.

        protected bool supportSP = true;
        protected bool supportTransaction = true;
        protected bool supportUDF = true;
        protected bool supportView = true;

        #endregion

        #region Constructors
        protected DbBase() { }

        protected DbBase(string server, int port, string userId, string userPassword)
            : this()
        {
            Server = server;
            Port = port;
            UserId = userId;
            Password = userPassword;
        }

        /// <summary>
        /// Chains to the four-argument constructor with Port 0.
        /// </summary>
        protected DbBase(string server, string userId, string userPassword)
            : this(server, 0, userId, userPassword)
        {
            
        }

        /// <summary>
        /// UserId and Password stay null, and Port stays 0.
        /// </summary>
        protected DbBase(string server, bool windowsAuthenticate)
            : this()
        {
            Server = server;
            WindowsAuthentication = windowsAuthenticate;
        }

        /// <summary>
        /// Only the connection string is set. Server, Port and the credentials keep their defaults.
        /// </summary>
        protected DbBase(string connectionString)
        {
            this.connectionString = connectionString;
        }
        #endregion

        #region Public Properties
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
            get
            {
                return dbs;
            }
        }

        public DbHelper DbHelper
        {
            get
            {
                return dbHelper;
            }
        }

        public string DefaultDB
        {
            get
            {
                return currentDb;
            }
            set
            {
                // Setting the default database calls ChangeDB, which is empty here and left to
                // subclasses, before the name is kept, so a subclass sees the database it leaves.
                ChangeDB(value);
                currentDb = value;
            }
        }

        public string Id { get; set; }

        public string[] InnerDBs { get; set; }

        public string Language
        {
            get { return language; }
        }
        public int MainVersion
        {
            get
            {
                if(!string.IsNullOrEmpty(Version))
                {
                    // Parses the part before the first dot, so "10.50.1600" gives 10. A first part
                    // that isn't an integer makes int.Parse throw FormatException.
                    return int.Parse(Version.Split('.')[0]);
                }
                return 0;
            }
        }

        public string Password { get; set; }

        public int Port { get; set; }
        public string ProviderName { get; set; }
        public string[] Schemas { get; set; }

        public string Server { get; set; }
        public bool SupportIdentity
        {
            get { return supportIdentity; }
        }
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
        public bool SupportView
        {
            get { return supportView; }
        }

        public string UserId { get; set; }

        public string[] Users { get; set; }

        public string Version { get; set; }

        /// <summary>
        /// NT authenticate,used for sqlserver only.
        /// </summary>
        public bool WindowsAuthentication { get; set; }
        #endregion

        #region Public Methods
        public virtual void ChangeDB(string db){}

        /// <summary>
        /// A subclass may override this with its own copy.
        /// </summary>
        public virtual DbBase Copy()
        {
            return XmlSerializerHelper.Copy(this);
        }

        //drop a object
        public void DropObject(string objectName, DbObjectType objectType)
        {
            // The enum member name becomes the SQL keyword, which is why Unkown is refused. For
            // example, View with "my view" runs "DROP View [my view]".
            if (objectType == DbObjectType.Unkown)
                throw new ArgumentException("invalid object type");
            dbHelper.ExecuteNonQuery(string.Format("DROP {0} {1}", Enum.GetName(typeof (DbObjectType), objectType),
                                                   FormatDbObjectWithQuot(objectName)));
        }

        public virtual void ExecuteBatch(string queryText)
        {
            // The text is split at every ';' and blank pieces are skipped. Every piece runs in one
            // transaction, which is committed only after all have run; if one throws, Commit is
            // never reached.
            var sqls = queryText.Split(';');
            using (var trans = dbHelper.BeginTransaction())
            {
                foreach (string sql in sqls)
                {
                    if (sql.Trim().Length > 0)
                    {
                        dbHelper.ExecuteNonQuery(trans, sql);
                    }
                }
                trans.Commit();
            }
        }

        public virtual DataSet ExecuteDataSet(string queryText)
        {
            // Base returns null; a server subclass supplies the real query.
            return null;
        }

        public virtual int ExecuteNonQuery(string queryText)
        {
            // Base returns -1 without running anything.
            return -1;
        }

        public virtual void FormatColumnType(Column column)
        {
            // Only the lower-cased copy is compared; the original casing is written out. For
            // example, decimal with precision 18 and scale 2 gives "decimal(18,2)". Any type
            // containing "char" with Length 50 gives "nvarchar(50)", and with Length 0 gives
            // "nvarchar(max)".
            var columnType = column.DataType.ToLower();
            if (columnType == "decimal" || columnType == "numeric")
            {
                column.ColumnType = string.Format("{0}({1},{2})", column.DataType, column.Precision, column.Scale);
            }
            else if (columnType.Contains("char"))
            {
                column.ColumnType = column.Length > 0
                                        ? column.DataType + "(" + column.Length + ")"
                                        : column.DataType + "(max)";
            }
            else
            {
                column.ColumnType = column.DataType;
            }
        }

        public virtual string FormatColumnValue(Column col, object value)
        {
            // Both null and DBNull.Value become unquoted NULL.
            if (value == null || value == DBNull.Value)
            {
                return "NULL";
            }
            // The match on "bit" is exact and case-sensitive. A true value gives "1" and a false
            // value gives "0".
            if (col.DataType == "bit")
                return Convert.ToBoolean(value) ? "1" : "0";

            // Other types are looked up in the data type list for this runtime type and
            // MainVersion, which decides the quote mark.
            return DbDataTypeHelper.FormatDataColumnWithQuotMarks(GetType(), MainVersion, col.DataType, value);
        }

        public virtual string FormatDbObjectWithQuot(string objectName)
        {
            // Only names containing a space are quoted, in the dbObjectQuot format.
            if (objectName.Contains(" "))
                return string.Format(dbObjectQuot, objectName);
            return objectName;
        }

        public virtual List<Column> GetColumns(string table)
        {
            return null;
        }


        public virtual List<Objects.Constraint> GetConstraint(string table)
        {
            return null;
        }

        public virtual void GetDatabases(){}

        public DbVersion GetDbVersion()
        {
            // Pairs the runtime subclass type with the Version string as it stands.
            return new DbVersion {DbType = GetType(), Version = Version};
        }

        public virtual List<ForeignKey> GetForeignKeys(string table)
        {
            return null;
        }

        public virtual List<ForeignKey> GetChildren(string table)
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

        public virtual void GetSchemas(){}


        public virtual List<SpParameter> GetSpParameters(string spName, bool includeReturnValue)
        {
            return null;
        }

        public virtual List<DbDataType> GetSupportDataTypes()
        {
            // Loads the list without a version (key version 0), unlike FormatColumnValue, which
            // uses MainVersion.
            return DbDataTypeHelper.GetDataTypes(GetType());
        }


        public virtual Table GetTable(string name)
        {
            // Each reader is called once. Readers the subclass doesn't override leave their part
            // null, and Description stays empty.
            return new Table
                        {
                            Name = name,
                            Description = GetTableDesc(name),
                            Columns = GetColumns(name),
                            Constraints = GetConstraint(name),
                            ForeignKeys = GetForeignKeys(name),
                            Indices = GetIndices(name),
                            Children = GetChildren(name),
                        };
        }

        public virtual string GetTableDesc(string name){ return string.Empty;}

        public virtual List<Table> GetTables(TableItemOptions options) { return null; }

        public virtual View GetView(string name) { return null; }

        public virtual List<View> GetViews() { return null; }

        public virtual DataSet Query(string queryText, out int rowCount)
        {
            DataSet dataSet;
            // dbHelper.Query fills the DataSet through its out parameter and returns the row
            // count.
            rowCount = dbHelper.Query(queryText, out dataSet);
            return dataSet;
        }

        public void SetDatabases(IList<Objects.Database> databases)
        {
            // Keeps the reference it is given; the list is not copied.
            dbs = databases;
        }

        public void TestConnection()
        {
            // Opens a connection with this object's connectionString and disposes it right away.
            // Any failure from Open reaches the caller as an exception.
            using (var conn = dbHelper.DbProvider.CreateConnection())
            {
                conn.ConnectionString = connectionString;
                conn.Open();
            }

        }

        public virtual void TruncateTable(string table)
        {
            // The name is quoted only if it contains a space.
            dbHelper.ExecuteNonQuery("truncate table " + FormatDbObjectWithQuot(table));
        }

        public virtual void UpdateTableDescription(string table, string description)
        {
        }

        #endregion

        #region Protected

        protected void AppendTableProperties(Table table, TableItemOptions options)
        {
            // Each flag set in options fills its part only when that part is still null, so parts
            // already loaded are not fetched again. Column | Index, for example, loads just those
            // two parts.
            if ((options & TableItemOptions.Column) != 0 && table.Columns == null)
                table.Columns = GetColumns(table.Name);
            if ((options & TableItemOptions.Children) != 0 && table.Children == null)
                table.Children = GetChildren(table.Name);
            if ((options & TableItemOptions.ForeignKey) != 0 && table.ForeignKeys == null)
                table.ForeignKeys = GetForeignKeys(table.Name);
            if ((options & TableItemOptions.Index) != 0 && table.Indices == null)
                table.Indices = GetIndices(table.Name);
        }

        protected IEnumerable<string> GetArrayFromSQL(string sql)
        {

            // The iterator is lazy: the SQL runs only when enumeration starts. The reader is
            // disposed when enumeration ends or the enumerator is disposed.
            using (var dr = dbHelper.ExecuteReader(sql))
            {
                // Reads the first column of each row as a string.
                while (dr.Read())
                    yield return dr.GetString(0);
            }
        }

        protected bool IsColumnAKey(string columnName,IList<Key> keys)
        {
            // Compares names without regard to case. An empty key list gives false.
            return keys.Any(k => string.Compare(columnName, k.ColumnName, true) == 0);
        }

        #endregion
    }
}
