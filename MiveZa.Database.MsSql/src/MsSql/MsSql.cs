/*
 * Reads SQL Server schema metadata and runs ad-hoc text as the SQL Server implementation of
 * DbBase. The metadata covers tables, columns, keys, constraints, indexes, views, procedures and
 * functions. Each constructor that gets a server or a connection string does three things in
 * order: it builds the DbHelper, reads the server version and lists the databases. The version
 * matters because it picks between the SQL Server 2000 (major version 8) catalog queries and the
 * later ones. Metadata methods fill a query template with an escaped name, run it through
 * dbHelper, and map reader or DataTable columns by position or alias into Column, Key, ForeignKey,
 * Index, View and ProgramScript objects. GetTables, GetViews and GetPrograms run one query for all
 * objects and split its rows per object in memory, while ad-hoc text goes through SMO's
 * ServerConnection instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.Management.Common;
using MiveZa.Data;
using MiveZa.Database.Core;
using MiveZa.Database.Core.Helpers;
using MiveZa.Database.Objects;
using Server = Microsoft.SqlServer.Management.Smo.Server;
using Constraint = MiveZa.Database.Objects.Constraint;

namespace MiveZa.Database.MsSql
{
    /// <summary>
    /// SQLServer数据库操作类
    /// </summary>
    [Serializable]
    public class MsSql : DbBase
    {
        #region Sql_Text

        /// <summary>
        /// Returns one row per column of every user table, ordered by table and then column
        /// position. The table and column MS_Description texts come from sys.extended_properties,
        /// and tables named dtproperties or starting with sys or Msmerge_ are left out. GetTables
        /// uses this text when the server is above version 8. GetColumnsFromDataRows reads its
        /// aliases (tableName, colOrder, colName, typeName, colLen and so on) by name, so renaming
        /// an alias breaks that mapping. colLen is the stored byte length, so nvarchar lengths come
        /// out doubled.
        /// </summary>
        private const string GetTableColumnSql = @"SELECT 
 tableName       =  d.name ,
   tableDesp     =  isnull(f.value,'') ,
	    colOrder   = a.colorder,
	    colName     = a.name,
	    isIdentity       =  COLUMNPROPERTY( a.id,a.name,'IsIdentity') ,
	    isPK       = case when exists(SELECT 1 FROM sysobjects where xtype='PK' and parent_obj=a.id and name in (
	                     SELECT name FROM sysindexes WHERE indid in(
	                        SELECT indid FROM sysindexkeys WHERE id = a.id AND colid=a.colid))) then 1 else 0 end,
	    typeName       = b.name,
	    colLen = a.length,
	    prec       = COLUMNPROPERTY(a.id,a.name,'PRECISION'),
	    sca   = isnull(COLUMNPROPERTY(a.id,a.name,'Scale'),0),
	    nullable     = case when a.isnullable=1 then 1 else 0 end,
	    defvalue     = isnull(e.text,''),
	    colDesp   = isnull(g.[value],'')
	FROM     syscolumns a
	left join     systypes b 
	on     a.xusertype=b.xusertype
	inner join     sysobjects d 
	on     a.id=d.id  and d.xtype='U' and  d.name<>'dtproperties' AND d.NAME NOT LIKE 'sys%' AND d.NAME NOT LIKE 'Msmerge_%'
	left join     syscomments e 
	on     a.cdefault=e.id
	left join     sys.extended_properties g 
	on    a.id=g.major_id and a.colid=g.minor_id  and g.name='MS_Description'
	left join    sys.extended_properties f 
	on     d.id=f.major_id and f.minor_id=0 and f.name='MS_Description'
	order by   d.name,a.colorder,a.colid
";


        /// <summary>
        /// Same rows and aliases as GetTableColumnSql, but the descriptions come from
        /// sysproperties, which SQL Server 2000 uses in place of sys.extended_properties. GetTables
        /// uses it when the major version is 8 or lower.
        /// </summary>
        private const string GetTableColumnSql2000 = @"SELECT 
 tableName       =  d.name ,
   tableDesp     =  isnull(f.value,'') ,
	    colOrder   = a.colorder,
	    colName     = a.name,
	    isIdentity       =  COLUMNPROPERTY( a.id,a.name,'IsIdentity') ,
	    isPK       = case when exists(SELECT 1 FROM sysobjects where xtype='PK' and parent_obj=a.id and name in (
	                     SELECT name FROM sysindexes WHERE indid in(
	                        SELECT indid FROM sysindexkeys WHERE id = a.id AND colid=a.colid))) then 1 else 0 end,
	    typeName       = b.name,
	    colLen = a.length,
	    prec       = COLUMNPROPERTY(a.id,a.name,'PRECISION'),
	    sca   = isnull(COLUMNPROPERTY(a.id,a.name,'Scale'),0),
	    nullable     = case when a.isnullable=1 then 1 else 0 end,
	    defvalue     = isnull(e.text,''),
	    colDesp   = isnull(g.[value],'')
	FROM     syscolumns a
	left join     systypes b 
	on     a.xusertype=b.xusertype
	inner join     sysobjects d 
	on     a.id=d.id  and d.xtype='U' and  d.name<>'dtproperties' AND d.NAME NOT LIKE 'sys%' AND d.NAME NOT LIKE 'Msmerge_%'
	left join     syscomments e 
	on     a.cdefault=e.id
	left join     sysproperties g 
	on    a.id=g.id and a.colid=g.smallid  and g.name='MS_Description'
	left join    sysproperties f 
	on     d.id=f.id and f.smallid=0   and f.name='MS_Description'
	order by   d.name,a.colorder,a.colid
";

        /// <summary>
        /// {0} is the escaped table name. The join with syscolumns gives one row per column, all
        /// carrying the same description, and GetTableDesc keeps only the first one through
        /// ExecuteScalar.
        /// </summary>
        private const string GetTableDescSql = @"SELECT 
   tableDesp     =  isnull(f.value,'')
	FROM     syscolumns a
	left join     systypes b 
	on     a.xusertype=b.xusertype
	inner join     sysobjects d 
	on     a.id=d.id  and d.xtype='U' and  d.name<>'dtproperties' AND d.NAME NOT LIKE 'sys%' AND d.NAME NOT LIKE 'Msmerge_%'
	left join    sys.extended_properties f 
	on     d.id=f.major_id and f.minor_id=0 and f.name='MS_Description'
	where   d.name=N'{0}'
";

        /// <summary>
        /// SQL Server 2000 form of GetTableDescSql, reading MS_Description from sysproperties,
        /// where smallid 0 marks the table itself rather than a column.
        /// </summary>
        private const string GetTableDescSql2000 = @"SELECT 
   tableDesp     =  isnull(f.value,'')  
	FROM     syscolumns a
	left join     systypes b 
	on     a.xusertype=b.xusertype
	inner join     sysobjects d 
	on     a.id=d.id  and d.xtype='U' and  d.name<>'dtproperties' AND d.NAME NOT LIKE 'sys%' AND d.NAME NOT LIKE 'Msmerge_%'		
	left join    sysproperties f 
	on     d.id=f.id and f.smallid=0 and f.name='MS_Description'
	where    d.name=N'{0}'
";


        /// <summary>
        /// Lists each key constraint of table {0} with its columns, one row per column, ordered by
        /// constraint name and then key position. A two-column key therefore yields two rows that
        /// share the constraint name.
        /// </summary>
        private const string GetPkSql = @"SELECT a.NAME,c.name
  FROM sysobjects  a
 JOIN sysobjects b ON a.parent_obj=b.id
 JOIN sysindexes i ON i.id=b.id AND i.name=a.name
 JOIN sysindexkeys k ON k.id=i.id AND k.indid=i.indid
 JOIN syscolumns c ON c.id=k.id AND c.colid=k.colid
 WHERE a.TYPE='K' AND b.NAME=N'{0}'
 ORDER by a.name,k.keyno
";
        /// <summary>
        /// Finds foreign keys declared on table {0}, which is the child side. The columns come back
        /// as key name, parent table, parent column, child table and child column, and
        /// GetForeignKeys reads them by positions 0 to 4. A key over several columns gives one row
        /// per column pair.
        /// </summary>
        private const string GetForeignKeysSql = @"select d.name as keyname ,	
object_name(rkeyid) as parent_table ,c.name as parent_reference_column ,
object_name(fkeyid) as child_table ,b.name as child_foreign_column  
	from dbo.sysforeignkeys a join  syscolumns b
	on a.fkeyid=b.id and a.fkey=b.colid
	join  syscolumns c
	on a.rkeyid=c.id and a.rkey=c.colid
	join sysobjects d
	on d.xtype='F' and a.constid=d.id
	where object_name(fkeyid)=N'{0}'";

        /// <summary>
        /// Mirror of GetForeignKeysSql, filtered on the referenced (parent) table {0}. It adds a
        /// sixth column, isChildPK, which is 1 when the child's foreign key column is also part of
        /// the child's primary key; GetChildren reads it as an int to pick the relationship kind.
        /// </summary>
        private const string GetChildrenSql = @"SELECT  d.name AS keyname ,
        OBJECT_NAME(rkeyid) AS parent_table ,
        c.name AS parent_reference_column ,
        OBJECT_NAME(fkeyid) AS child_table ,
        b.name AS child_foreign_column ,
        isChildPK =  (case when exists(SELECT 1 FROM sysobjects where xtype='PK' and parent_obj=b.id and name in (
	                     SELECT name FROM sysindexes WHERE indid in(
	                        SELECT indid FROM sysindexkeys WHERE id = b.id AND colid=b.colid))) then 1 else 0 end
							)
FROM    dbo.sysforeignkeys a
        JOIN syscolumns b ON a.fkeyid = b.id
                             AND a.fkey = b.colid
        JOIN syscolumns c ON a.rkeyid = c.id
                             AND a.rkey = c.colid
        JOIN sysobjects d ON d.xtype = 'F'
                             AND a.constid = d.id
     
WHERE   OBJECT_NAME(rkeyid) = N'{0}'";

        /// <summary>
        /// Returns every column of every view in one pass, ordered by view and then column
        /// position, skipping views whose names start with syncobj. GetViews splits these rows by
        /// the name column, and GetColumnOfView reads the other columns by positions 1 to 5.
        /// </summary>
        private const string GetViewSql = @"select  so.name,COLUMN_NAME,DATA_TYPE,CHARACTER_MAXIMUM_LENGTH,NUMERIC_PRECISION,NUMERIC_SCALE
from sysobjects so join INFORMATION_SCHEMA.COLUMNS sc on so.name=sc.TABLE_NAME
where so.xtype ='V'  and  so.status >=0 
and so.name not like 'syncobj%' 
order by  so.name,sc.ORDINAL_POSITION";

        /// <summary>
        /// Columns of the single view {0}, in position order. Unlike GetViewSql it adds IS_NULLABLE
        /// as the sixth column, which GetView compares with YES.
        /// </summary>
        private const string GetViewColumnsSql = @"select COLUMN_NAME,DATA_TYPE,CHARACTER_MAXIMUM_LENGTH,NUMERIC_PRECISION,NUMERIC_SCALE,IS_NULLABLE
from sysobjects so join INFORMATION_SCHEMA.COLUMNS sc on so.name=sc.TABLE_NAME
where so.xtype ='V'  and  so.status >=0 
and so.name = N'{0}' 
order by  sc.ORDINAL_POSITION";

        /// <summary>
        /// {0} is a sysobjects xtype, P or FN in this class. The outer join keeps a program without
        /// parameters as a single row whose parameter fields are null. Ordering by name keeps each
        /// program's rows together, which GetPrograms relies on to see where one program ends.
        /// Names beginning with sp_ms are excluded.
        /// </summary>
        private const string GetProgramScript = @"select  so.name,PARAMETER_NAME,DATA_TYPE,CHARACTER_MAXIMUM_LENGTH,
NUMERIC_PRECISION,NUMERIC_SCALE,PARAMETER_MODE,IS_RESULT
from sysobjects  so
left outer join information_schema.parameters sp on so.name=sp.SPECIFIC_NAME
where    xtype ='{0}'  and status >=0  and so.name not like 'sp_ms%'
order by  name,ORDINAL_POSITION";


        /// <summary>
        /// Schema names from sys.schemas, the catalog view GetSchemas uses above major version 8.
        /// </summary>
        private const string GetSchemaSql = @"SELECT   name FROM  sys.schemas";
        private const string GetSchemaSql2000 = @"SELECT   name AS OwnerName FROM   sysusers";

        /// <summary>
        /// Check constraints of table {0}, one row per constraint with the column name and the
        /// definition text. The definition is read from sys.check_constraints and the column is
        /// matched on parent_column_id.
        /// </summary>
        private const string GetCheckConstraintSql = @"SELECT cc.name,c.name columnName,cc.definition FROM sys.check_constraints cc 
join sys.objects o on cc.parent_object_id=o.object_id 
join syscolumns c on cc.parent_column_id=c.colid and c.id=o.object_id
where o.name=N'{0}'";

        /// <summary>
        /// Default constraints of table {0} in the same three-column shape as the check query, so
        /// GetConstraint maps both result sets with the same positions.
        /// </summary>
        private const string GetDefaultValueConstraintSql = @"SELECT cc.name,c.name columnName,cc.definition FROM sys.default_constraints cc 
join sys.objects o on cc.parent_object_id=o.object_id 
join syscolumns c on cc.parent_column_id=c.colid and c.id=o.object_id
where o.name=N'{0}'";

        #endregion Sql_Text

        #region Custom Constructor

        /// <summary>
        /// Initializes a default instance of the <see cref="MsSql" /> class.
        /// </summary>
        public MsSql()
        {
            // Only sets the flags; no connection string or DbHelper exists yet. ChangeDB builds
            // both from the server settings when the connection string is empty.
            Init();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MsSql" /> class.
        /// </summary>
        /// <param name="server">The server name.</param>
        /// <param name="userId">The user id.</param>
        /// <param name="userPassword">The user password.</param>
        /// <param name="db">The initial database.</param>
        public MsSql(string server, string userId, string userPassword, string db)
            : base(server, userId, userPassword)
        {
            // Init() sets the fixed flags. Init(db) then uses the server, user and password handed
            // to the base constructor to build the connection string before it connects.
            Init();
            Init(db);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MsSql" /> class.
        /// </summary>
        /// <param name="server">The server name.</param>
        /// <param name="windowsAuthenticate">if windows authentication , set to true.</param>
        /// <param name="db">The initial database.</param>
        public MsSql(string server, bool windowsAuthenticate, string db)
            : base(server, windowsAuthenticate)
        {
            // Same order as the SQL login constructor; with Windows authentication, the connection
            // string built later uses Integrated Security instead of uid and pwd.
            Init();
            Init(db);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MsSql" /> class.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        public MsSql(string connectionString)
            : base(connectionString)
        {
            supportInnerDb = true;
            // Looks up the database key first and falls back to Initial Catalog, so a string using
            // either keyword fills currentDb. If neither is present, currentDb is left null or
            // empty.
            currentDb = Utility.GetItemValueFromConnectionString(connectionString, "database");
            if (string.IsNullOrEmpty(currentDb))
                currentDb = Utility.GetItemValueFromConnectionString(connectionString, "Initial Catalog");
            // BuildDbHelper only builds a connection string when none is set, so a non-empty one
            // is used as it stands for the helper.
            BuildDbHelper();
            // GetVersion opens a real connection, so an unreachable server or a bad login fails
            // here, during construction.
            this.GetVersion();
            this.GetDatabases();
        }

        #endregion

        #region props
        /// <summary>
        /// Each read creates and opens a new connection from the current connectionString. The
        /// caller owns that connection and must dispose it, as GetVersion and GetSqlParameters do
        /// with using. The as cast yields null if the provider's connection is not a SqlConnection;
        /// wherever this class builds dbHelper, it sets ProviderName to System.Data.SqlClient
        /// first.
        /// </summary>
        SqlConnection DbConn
        {
            get
            {
                DbConnection conn = dbHelper.DbProvider.CreateConnection();
                conn.ConnectionString = connectionString;
                conn.Open();
                return conn as SqlConnection;
            }
        }
        #endregion

        #region Methods


        #region Public

        /// <summary>
        /// When no connection string exists yet, it is built from the server settings; otherwise
        /// the database entry in the existing string is rewritten. Either way dbHelper is recreated
        /// afterwards, so later queries use the new database. Asking for the current database again
        /// (compared case-insensitively) returns early and keeps the existing helper.
        /// </summary>
        public override void ChangeDB(string db)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                currentDb = db;
                BuildConnectionString();
            }
            else
            {
                if (string.Compare(currentDb, db, true) == 0)
                    return;
                // The pattern matches a "Database" or "Initial Catalog" entry in any case up to its
                // ';', so the whole old name is replaced, spaces, dashes or dots included; a string
                // without one gets the entry appended after a ';'.
                if (Regex.IsMatch(connectionString, "(Database|Initial Catalog)\\s*=[^;]*;?", RegexOptions.IgnoreCase))
                    connectionString = Regex.Replace(connectionString, "(Database|Initial Catalog)\\s*=[^;]*;?", string.Format("Database={0};", db),
                                                     RegexOptions.IgnoreCase | RegexOptions.Multiline);
                else
                    connectionString += string.Format(connectionString.EndsWith(";") ? "Database={0};" : ";Database={0};", db);
                currentDb = db;
            }
            ProviderName = "System.Data.SqlClient";
            // The helper is built from a connection string, so it is recreated to pick up the
            // changed database.
            dbHelper = new DbHelper(ProviderName, connectionString);
        }

        /// <summary>
        /// Derives the parameters from the server through GetSqlParameters and wraps each in an
        /// SpParameter. DataType is set to the lower-cased SqlDbType name without any length
        /// suffix; for example, SqlDbType.NVarChar becomes nvarchar.
        /// </summary>
        public override List<SpParameter> GetSpParameters(string spName, bool includeReturnValue)
        {
            SqlParameter[] sqlparms = GetSqlParameters(spName, includeReturnValue);
            List<SpParameter> parms = new List<SpParameter>(sqlparms.Length);
            parms.AddRange(sqlparms.Select(sqlParm => new SpParameter(sqlParm)
            {
                DataType = Enum.GetName(typeof(SqlDbType), sqlParm.SqlDbType).ToLower(),
                Precision = sqlParm.Precision,
                Scale = sqlParm.Scale
            }));

            return parms;
        }

        /// <summary>
        /// Creates an editable copy of this instance.
        /// </summary>
        public override DbBase Copy()
        {
            // The copy goes through the server and credential constructors with the current
            // database, so it opens its own connection and reads the version and database list
            // again while being constructed.
            MsSql mssql = WindowsAuthentication ? new MsSql(this.Server, true, currentDb) : new MsSql(Server, UserId, this.Password, currentDb);
            mssql.BuildDbHelper();
            return mssql;
        }

        /// <summary>
        /// Runs the text through SMO's ServerConnection on a fresh SqlConnection and returns the
        /// result sets it produces. The using block disposes the SqlConnection after the call.
        /// </summary>
        public override DataSet ExecuteDataSet(string queryText)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                var serverConnection = new ServerConnection(conn);
                var server = new Server(serverConnection);
                return server.ConnectionContext.ExecuteWithResults(queryText);
            }
        }

        /// <summary>
        /// Same path as ExecuteDataSet, but returns the affected-row count reported by SMO.
        /// </summary>
        public override int ExecuteNonQuery(string queryText)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                var serverConnection = new ServerConnection(conn);
                var server = new Server(serverConnection);
                return server.ConnectionContext.ExecuteNonQuery(queryText);
            }
        }

        /// <summary>
        /// Public variant for columns whose Length is already in characters, so unlike the private
        /// overload it does not halve nvarchar and nchar lengths. A DataType ending in char with a
        /// negative Length also gets (max) appended to DataType itself. For example, varchar with
        /// Length -1 gives ColumnType varchar(max) and DataType varchar(max).
        /// </summary>
        public override void FormatColumnType(Column col)
        {
            col.ColumnType = FormatColumnTypeFromDb(col.DataType, col.Length, col.Precision, col.Scale, false);
            if (col.DataType.ToLower().EndsWith("char") && col.Length < 0)
                col.DataType += "(max)";
        }

        /// <summary>
        /// Gets a list of <see cref="Column"/> of the specified table.
        /// </summary>
        public override List<Column> GetColumns(string table)
        {
            List<Column> cols = new List<Column>();
            // Above version 8 the query reads column descriptions from sys.extended_properties,
            // otherwise from sysproperties. Both select by the escaped table name and both include
            // iscomputed, which GetColumns maps to IsComputed.
            string sql = IsVersionAbove2000() ? GetTableColumnSql2005 : MsSql.GetColumnSql;
            sql = string.Format(sql, EscapeSqlLiteral(table));
            using (DbDataReader rdr = dbHelper.ExecuteReader(sql))
            {
                // No counts 1, 2, 3 in read order, and the query sorts by colorder, so No is a
                // dense sequence even where colorder has gaps.
                int i = 1;
                while (rdr.Read())
                {
                    var mssqlCol = new Column
                    {
                        No = i,
                        Name = rdr["colName"].ToString(),
                        DataType = rdr["typeName"].ToString(),
                        DefaultValue = rdr["defvalue"].ToString(),
                        Description = rdr["colDesp"].ToString(),
                        IsPrimaryKey = Convert.ToBoolean(rdr["isPK"]),
                        Length = Convert.ToInt32(rdr["colLen"]),
                        Precision = Convert.ToInt32(rdr["prec"]),
                        Scale = Convert.ToInt32(rdr["sca"]),
                        AutoIncrement = Convert.ToBoolean(rdr["isIdentity"]),
                        Nullable = Convert.ToBoolean(rdr["nullable"]),
                        IsComputed = Convert.ToBoolean(rdr["iscomputed"])
                    };

                    // The private overload halves nvarchar and nchar lengths because colLen is a
                    // byte count. A nvarchar(50) column reports 100 and ends up as nvarchar(50).
                    FormatColumnTypeFromDb(mssqlCol);

                    cols.Add(mssqlCol);
                    i++;
                }
            }

            return cols;
        }

        /// <summary>
        /// Gets a list of <see cref="Constraint"/> of the specified table.
        /// </summary>
        public override List<Constraint> GetConstraint(string table)
        {
            // Check constraints are read first and default constraints second, so the list holds
            // all checks before all defaults. Each query opens its own reader, and the first is
            // disposed before the second runs.
            var constraints = new List<Constraint>();
            string sql = string.Format(GetCheckConstraintSql, EscapeSqlLiteral(table));
            using (IDataReader rdr = dbHelper.ExecuteReader(sql))
            {
                while (rdr.Read())
                    constraints.Add(new Constraint
                    {
                        Name = rdr[0].ToString(),
                        TableName = table,
                        ColumnName = rdr[1].ToString(),
                        Definition = rdr[2].ToString(),
                        Type = ConstraintType.Check
                    });
            }

            sql = string.Format(GetDefaultValueConstraintSql, EscapeSqlLiteral(table));
            using (IDataReader rdr = dbHelper.ExecuteReader(sql))
            {
                while (rdr.Read())
                    constraints.Add(new Constraint
                    {
                        Name = rdr[0].ToString(),
                        TableName = table,
                        ColumnName = rdr[1].ToString(),
                        Definition = rdr[2].ToString(),
                        Type = ConstraintType.DefaultValue
                    });
            }
            return constraints;
        }


        public override void GetDatabases()
        {
            // Fills InnerDBs from the result of sp_helpdb. The constructors call this after
            // GetVersion, and the list only changes when it is called again.
            InnerDBs = GetArrayFromSQL("sp_helpdb").ToArray();
        }

        public override List<ForeignKey> GetForeignKeys(string table)
        {
            // table is the referencing (child) table. Each row becomes a ForeignKey whose
            // ColumnName is the child column (position 4), and whose RefTableName and
            // RefColumnName are the parent table and column (positions 1 and 2).
            string strSQL = string.Format(GetForeignKeysSql, EscapeSqlLiteral(table));
            var fks = new List<ForeignKey>();
            using (IDataReader dr = dbHelper.ExecuteReader(strSQL))
            {
                while (dr.Read())
                    fks.Add(new ForeignKey
                    {
                        Name = dr[0].ToString(),
                        TableName = table,
                        ColumnName = dr[4].ToString(),
                        RefTableName = dr[1].ToString(),
                        RefColumnName = dr[2].ToString()
                    });
            }
            return fks;
        }

        public override List<ForeignKey> GetChildren(string table)
        {
            // Inverse of GetForeignKeys: it lists keys in other tables that point at table.
            // TableName is therefore the child table, and RefTableName is table itself.
            string strSQL = string.Format(GetChildrenSql, EscapeSqlLiteral(table));
            var fks = new List<ForeignKey>();
            using (IDataReader dr = dbHelper.ExecuteReader(strSQL))
            {
                // A child column that is also part of the child's primary key makes the link
                // One2One (isChildPK 1); any other makes it One2Many. For example, a detail table
                // whose key includes its OrderId foreign key yields One2One.
                while (dr.Read())
                    fks.Add(new ForeignKey
                    {
                        Name = dr[0].ToString(),
                        TableName = dr[3].ToString(),
                        ColumnName = dr[4].ToString(),
                        RefTableName = table,
                        RefColumnName = dr[2].ToString(),
                        Relationship =
                            dr.GetInt32(5) > 0 ? Relationship.One2One : Relationship.One2Many,
                    });
            }
            return fks;
        }
        public override List<ProgramScript> GetFunctions()
        {
            // Only sysobjects with xtype FN (scalar functions) are listed; table-valued functions
            // carry other xtypes and are not included.
            return GetPrograms("FN");
        }

        /// <summary>
        /// Gets a list of <see cref="Index"/> of the specified table.
        /// </summary>
        public override List<Index> GetIndices(string table)
        {
            // sp_helpindex returns the index name, description and key list in that order, and the
            // loop reads them by positions 0 to 2.
            string sql = string.Format("sp_helpindex @objname=N'{0}'", EscapeSqlLiteral(table));
            var indeces = new List<Index>();
            using (DbDataReader rdr = dbHelper.ExecuteReader(sql))
            {
                while (rdr.Read())
                {
                    var index = new Index
                    {
                        Name = rdr.GetString(0),
                        Description = rdr.GetString(1),
                        Columns = GetIndexColumns(rdr.GetString(2)).ToList()
                    };
                    // The flags come from the description text, such as "clustered, unique,
                    // primary key located on PRIMARY". The leading space in " unique" matches the
                    // word where it follows a comma.
                    index.IsUnique = index.Description.Contains(" unique");
                    index.IsPrimaryKey = index.Description.Contains("primary key");
                    indeces.Add(index);
                }
            }
            return indeces;
        }

        public override string GetObjectScript(string objectName, DbObjectType objectType)
        {
            // syscomments can hold a long definition across several rows, so all matching rows are
            // read and joined in the order the reader returns them.
            string sqlGetScript = @"select b.text   from sysobjects a,syscomments b 
where a.xtype ='{1}'  and a.id = b.id and a.status >=0
and a.name=N'{0}'";
            string xtype = string.Empty;
            switch (objectType)
            {
                case DbObjectType.View:
                    xtype = "V";
                    break;
                case DbObjectType.Procedure:
                    xtype = "P";
                    break;
                case DbObjectType.Function:
                    xtype = "FN";
                    break;
            }
            // Only View, Procedure and Function map to an xtype; any other object type returns an
            // empty string without running a query.
            if (string.IsNullOrEmpty(xtype))
                return string.Empty;
            sqlGetScript = string.Format(sqlGetScript, EscapeSqlLiteral(objectName), xtype);
            var sb = new StringBuilder();
            using (var rd = dbHelper.ExecuteReader(sqlGetScript))
            {
                while (rd.Read())
                {
                    sb.Append(rd[0]);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Gets a list of <see cref="Key"/> of the specified table.
        /// </summary>
        public override List<Key> GetPrimaryKeys(string table)
        {
            // Returns one Key per key column, so a composite key gives several Key entries sharing
            // a Name.
            var keys = new List<Key>();
            string sql = string.Format(GetPkSql, EscapeSqlLiteral(table));
            using (IDataReader dr = dbHelper.ExecuteReader(sql))
            {
                while (dr.Read())
                {
                    keys.Add(new Key { Name = dr[0].ToString(), ColumnName = dr[1].ToString() });
                }
            }
            return keys;
        }

        public override List<ProgramScript> GetProcedures()
        {
            // Procedures are sysobjects with xtype P; GetReturnType gives each of them the return
            // type int.
            return GetPrograms("P");
        }

        public override void GetSchemas()
        {
            // Later versions list sys.schemas; SQL Server 2000 has none, and its owners are its users.
            string strSQL = IsVersionAbove2000() ? GetSchemaSql : GetSchemaSql2000;
            Schemas = GetArrayFromSQL(strSQL).ToArray();
        }

        public SqlParameter[] GetSqlParameters(string spName, bool includeReturnValue)
        {
            SqlParameter[] parms;
            // DeriveParameters needs an open connection, which DbConn provides. An unknown
            // procedure name makes it throw.
            using (SqlConnection conn = DbConn)
            {
                SqlCommand cmd = conn.CreateCommand();
                cmd.CommandText = spName;
                cmd.CommandType = CommandType.StoredProcedure;
                SqlCommandBuilder.DeriveParameters(cmd);
                // For a stored procedure, SqlClient puts the return value parameter first.
                // Removing index 0 therefore drops it when includeReturnValue is false.
                if (!includeReturnValue)
                    cmd.Parameters.RemoveAt(0);

                parms = new SqlParameter[cmd.Parameters.Count];
                cmd.Parameters.CopyTo(parms, 0);
                foreach (SqlParameter parm in parms)
                    parm.Value = DBNull.Value;
            }
            return parms;
        }

        public override List<DbDataType> GetSupportDataTypes()
        {
            // The supported types come from DbDataTypeHelper, keyed by this class's type and
            // MainVersion.
            return DbDataTypeHelper.GetDataTypes(this.GetType(), MainVersion);
        }

        /// <summary>
        /// Gets a list of <see cref="MiveZa.Database.Objects.Table"/> of the specified database.
        /// </summary>
        public override List<Table> GetTables(TableItemOptions options)
        {
            var tables = new List<Table>();
            // Above version 8 the sys.extended_properties query is used, otherwise the
            // sysproperties one. Either returns all columns of all user tables at once.
            string sql = IsVersionAbove2000() ? GetTableColumnSql : MsSql.GetTableColumnSql2000;
            DataTable dt = dbHelper.ExecuteDataSet(sql).Tables[0];
            // ToTable(true, ...) keeps the distinct name and description pairs, giving one row per
            // table in the query's name order.
            DataTable dtTable = dt.DefaultView.ToTable(true, "TableName", "tableDesp");
            foreach (DataRow row in dtTable.Rows)
            {
                var table = new Table
                {
                    Name = row[0].ToString(),
                    Description = row[1].ToString(),
                };
                // Columns are filled only when options includes the Column flag. They are cut from
                // the same DataTable, so no extra query runs per table, and No holds the raw
                // colorder rather than a 1-based count.
                if ((options & TableItemOptions.Column) == TableItemOptions.Column)
                {
                    table.Columns = GetColumnsFromDataRows(dt, row[0].ToString()).ToList();
                }
                tables.Add(table);
            }
            return tables;
        }

        /// <summary>
        /// Gets table description,if no description,empty string returned.
        /// </summary>
        public override string GetTableDesc(string name)
        {
            // The join yields one row per column, each with the same description, and
            // ExecuteScalar returns the first.
            string sql = IsVersionAbove2000() ? string.Format(GetTableDescSql, EscapeSqlLiteral(name)) : string.Format(GetTableDescSql2000, EscapeSqlLiteral(name));
            return dbHelper.ExecuteScalar(sql).ToString();
        }


        /// <summary>
        /// Gets a list of <see cref="View"/> of the specified database.
        /// </summary>
        public override List<View> GetViews()
        {
            // One query loads the columns of every view. The distinct names give the view list,
            // and each view's columns are filtered from the same table without nullability, which
            // only GetView reads.
            DataTable dt = dbHelper.ExecuteDataSet(GetViewSql).Tables[0];
            DataTable dtView = dt.DefaultView.ToTable(true, "name");
            return (from DataRow row in dtView.Rows
                    select new View
                    {
                        Name = row[0].ToString(),
                        Columns = GetColumnOfView(row[0].ToString(), dt).ToList()
                    }).ToList();
        }

        public override View GetView(string name)
        {
            // Returns null when the query finds no columns, which covers a name that is not a
            // view.
            string sql = string.Format(GetViewColumnsSql, EscapeSqlLiteral(name));

            var columns = new List<Column>();
            using (var dr = dbHelper.ExecuteReader(sql))
            {
                while (dr.Read())
                {
                    Column col = new Column
                    {
                        Name = dr[0].ToString(),
                        DataType = dr[1].ToString(),
                        Length = dr[2] == DBNull.Value ? 0 : Convert.ToInt32(dr[2]),
                        Precision = dr[3] == DBNull.Value ? 0 : Convert.ToInt32(dr[3]),
                        Scale = dr[4] == DBNull.Value ? 0 : Convert.ToInt32(dr[4]),
                        Nullable = dr[5].ToString() == "YES"
                    };
                    columns.Add(col);
                }
            }
            if (!columns.Any())
            {
                return null;
            }
            return new View
            {
                Name = name,
                Columns = columns
            };
        }

        public override DataSet Query(string queryText, out int rowCount)
        {
            DataSet ds = null;
            rowCount = 0;
            using (var conn = new SqlConnection(connectionString))
            {
                var serverConnection = new ServerConnection(conn);
                var server = new Server(serverConnection);
                bool analysed = false;
                try
                {
                    // With ShowPlan_All on, the server returns plan rows for the text instead of
                    // running it, so this first ExecuteWithResults only describes the statements.
                    server.ConnectionContext.ExecuteNonQuery("Set ShowPlan_All  On");
                    var dsAnalysis = server.ConnectionContext.ExecuteWithResults(queryText);
                    // Turned off on the same connection before the real run. That run uses its own
                    // connection through ExecuteDataSet or ExecuteNonQuery.
                    server.ConnectionContext.ExecuteNonQuery("Set ShowPlan_All   Off");
                    analysed = true;
                    // If any top-level statement is a SELECT, the text runs once through
                    // ExecuteDataSet and rowCount stays 0; otherwise it runs through
                    // ExecuteNonQuery and ds stays null. For "UPDATE t SET a=1; SELECT * FROM t",
                    // the plan has a top-level SELECT row, so the caller gets the DataSet and no
                    // count.
                    if (ContainsSelectCommand(dsAnalysis))
                        ds = ExecuteDataSet(queryText);
                    else
                        rowCount = ExecuteNonQuery(queryText);
                }
                catch when (!analysed)
                {
                    // No plan could be made (the text may use a temp table that it creates), so the
                    // text runs once, keeping the rows of any select in it; an error of the real run
                    // is not caught, so the text never runs twice.
                    ds = ExecuteDataSet(queryText);
                    // A text that produces no result set is reported as null, the same as on the
                    // non-select path.
                    if (ds.Tables.Count == 0)
                        ds = null;
                }

                return ds;
            }
        }

        /// <summary>
        /// Updates the table description.
        /// </summary>
        /// <param name="table">The table name.</param>
        /// <param name="description">The description.</param>
        public override void UpdateTableDescription(string table, string description)
        {
            // Checks for an MS_Description on the table under owner dbo, updates it if present and
            // adds it otherwise. Both the table name and the description are escaped, since they
            // are placed inside N'...' literals.
            const string sqlAddOrUpdate = @"if(SELECT count(*) FROM ::fn_listextendedproperty 
('MS_Description', 'user', 'dbo', 'table', N'{0}', null, default)) > 0
	EXECUTE sp_updateextendedproperty N'MS_Description', N'{1}', N'user', N'dbo', N'table', N'{0}', NULL, NULL
else
	EXECUTE sp_addextendedproperty N'MS_Description', N'{1}', N'user', N'dbo', N'table', N'{0}', NULL, NULL
";
            string sql = string.Format(sqlAddOrUpdate, EscapeSqlLiteral(table), EscapeSqlLiteral(description));
            dbHelper.ExecuteNonQuery(sql);
        }

        #endregion Public

        #region Private

        /// <summary>
        /// Determines whether the specified DataSet contains select statement.
        /// </summary>
        /// <param name="dsAnalysis">The ds analysis.</param>
        /// <returns>
        ///   <c>true</c> if the specified ds analysis contains select; otherwise, <c>false</c>.
        /// </returns>
        private static bool ContainsSelectCommand(DataSet dsAnalysis)
        {
            // A null DataSet counts as having no SELECT.
            if (dsAnalysis == null)
            {
                return false;
            }
            // Plan rows with Parent 0 are top-level statements, and only their Type is checked, so
            // a SELECT nested inside another statement, such as INSERT ... SELECT, does not count.
            return (from table in dsAnalysis.Tables.Cast<DataTable>()
                    from DataRow row in table.Select("[Parent]='0'")
                    where row["Type"].ToString() == "SELECT"
                    select row).Any();
        }

        /// <summary>
        /// Escapes a value for use inside a quoted SQL string literal.
        /// </summary>
        /// <param name="value">The value.</param>
        private static string EscapeSqlLiteral(string value)
        {
            // Doubles each single quote so the value stays inside a quoted literal; O'Brien
            // becomes O''Brien. Null stays null, and string.Format then writes it as an empty
            // string.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Formats the type of the column.
        /// </summary>
        /// <param name="col">The column.</param>

        private static void FormatColumnTypeFromDb(Column col)
        {

            // Used for values read from syscolumns, where lengths are in bytes, so the helper is
            // told to halve nvarchar and nchar lengths.
            col.ColumnType = FormatColumnTypeFromDb(col.DataType, col.Length, col.Precision, col.Scale, true);
            // Length -1 marks a (max) column. Halved, it gives 0 through integer division, which
            // the helper also prints as max.
            if (col.DataType.ToLower().EndsWith("char") && col.Length < 0)
                col.DataType += "(max)";
        }

        /// <summary>
        /// Formats the type of the column.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="length">The length.</param>
        /// <param name="precision">The precision.</param>
        /// <param name="scale">The scale.</param>
        private static string FormatColumnTypeFromDb(string type, int length, int precision, int scale, bool unicodeLength)
        {

            // Builds a T-SQL type string. Character and binary types get a length, with 0 or less
            // shown as max, and decimal and numeric get (precision,scale). Any other type is
            // returned unchanged. Matching is exact and case-sensitive, so "NVARCHAR" passes
            // through as it is.
            if (type == "nvarchar" || type == "nchar")
            {
                // For nvarchar, length 100 becomes 50, and -1 becomes 0 because integer division
                // truncates toward zero; 0 then prints as max.
                if (unicodeLength)
                    length = length / 2;
                return string.Format("{0}({1})", type, length > 0 ? length.ToString() : "max");
            }

            if (type == "varchar" || type == "char" || type == "binary" || type == "varbinary")
            {
                return string.Format("{0}({1})", type, length > 0 ? length.ToString() : "max");
            }

            if (type == "decimal" || type == "numeric")
            {
                // For example, decimal with precision 18 and scale 2 gives decimal(18,2).
                return string.Format("{0}({1},{2})", type, precision, scale);
            }

            return type;
        }

        /// <summary>
        /// Gets the views columns from the specified DataTable.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="dt">The dt.</param>
        private static IEnumerable<Column> GetColumnOfView(string view, DataTable dt)
        {

            // The view name is placed in a DataTable filter expression. The matching rows keep the
            // order of GetViewSql, which is column position.
            DataRow[] rows = dt.Select("name='" + view + "'");
            return from DataRow row in rows
                   select new Column
                       {
                           Name = row[1].ToString(),
                           DataType = row[2].ToString(),
                           Length = row[3] == DBNull.Value ? 0 : Convert.ToInt32(row[3]),
                           Precision = row[4] == DBNull.Value ? 0 : Convert.ToInt32(row[4]),
                           Scale = row[5] == DBNull.Value ? 0 : Convert.ToInt32(row[5]),
                       };
        }

        /// <summary>
        /// Gets the columns from the specified DataTable.
        /// </summary>
        /// <param name="dt">The dt.</param>
        private static IEnumerable<Column> GetColumnsFromDataRows(DataTable dt, string curTable)
        {

            // Quotes are doubled because DataTable.Select expressions quote strings the way SQL
            // literals do. The method is lazy, so the filter runs only when the caller enumerates
            // it, and rows come in the query's colorder.
            DataRow[] rows = dt.Select(string.Format("tableName='{0}'", curTable.Replace("'", "''")));
            foreach (DataRow row in rows)
            {
                var column = new Column
                {
                    No = Convert.ToInt32(row["colOrder"]),
                    Name = row["colName"].ToString(),
                    DataType = row["typeName"].ToString(),
                    DefaultValue = row["defvalue"].ToString(),
                    Description = row["colDesp"].ToString(),
                    IsPrimaryKey = Convert.ToBoolean(row["isPK"]),
                    Length = Convert.ToInt32(row["colLen"]),
                    Precision = Convert.ToInt32(row["prec"]),
                    Scale = Convert.ToInt32(row["sca"]),
                    AutoIncrement = Convert.ToBoolean(row["isIdentity"]),
                    Nullable = Convert.ToBoolean(row["nullable"])
                };
                FormatColumnTypeFromDb(column);
                yield return column;
            }
        }

        private static IEnumerable<IndexColumn> GetIndexColumns(string columnString)
        {
            // sp_helpindex lists key columns separated by a comma and a space, with "(-)" marking
            // descending ones; for "Id, Name(-)" this yields Id ascending and Name descending.
            string[] columns = Array.ConvertAll(columnString.Split(','), c => c.Trim());
            // SortDirection true stands for ascending; only a name carrying the (-) marker is
            // switched to false.
            foreach (string column in columns)
            {
                var indexColumn = new IndexColumn
                {
                    Name = column,
                    SortDirection = true
                };
                if (column.Contains("(-)"))
                {
                    indexColumn.Name = column.Replace("(-)", "");
                    indexColumn.SortDirection = false;
                }
                yield return indexColumn;
            }
        }

        /// <summary>
        /// Builds the parameter list of one program from the shared GetProgramScript table. It
        /// reads positions 1 to 7: name, type, length, precision, scale, mode and result flag. Rows
        /// with an empty name are skipped, which covers the null row of a program without
        /// parameters and a function's result row.
        /// </summary>
        private static List<SpParameter> GetProgramParameters(string prog, DataTable dt)
        {
            var parms = new List<SpParameter>();
            var spParms = dt.Select(string.Format("name='{0}'", prog));
            foreach (DataRow row in spParms)
            {
                if (!string.IsNullOrEmpty(row[1].ToString()))
                {
                    var parm = new SpParameter { Name = row[1].ToString() };

                    // Size stays 0 when the column is null. CHARACTER_MAXIMUM_LENGTH is already in
                    // characters, so unicode halving is turned off when the type is formatted
                    // below.
                    if (row[3] != DBNull.Value) parm.Size = (int)row[3];
                    if (row[4] != DBNull.Value) parm.Precision = byte.Parse(row[4].ToString());
                    if (row[5] != DBNull.Value) parm.Scale = byte.Parse(row[5].ToString());
                    parm.DataType = FormatColumnTypeFromDb(row[2].ToString(), parm.Size, parm.Precision,
                                                           parm.Scale, false);
                    if (row[7].ToString() == "YES")
                    {
                        parm.Direction = ParameterDirection.ReturnValue;
                    }
                    else
                    {
                        // Only mode IN maps to Input; OUT and INOUT both become InputOutput.
                        parm.Direction = row[6].ToString() == "IN" ? ParameterDirection.Input : ParameterDirection.InputOutput;
                    }
                    parms.Add(parm);
                }
            }
            return parms;
        }

        /// <summary>
        /// Procedures report int, the type of their status return value. A scalar function's return
        /// type comes from its row with an empty PARAMETER_NAME, which is the result row in
        /// INFORMATION_SCHEMA.PARAMETERS. Any other type returns an empty string.
        /// </summary>
        private static string GetReturnType(string prog, string type, DataTable dt)
        {
            switch (type)
            {
                case "P":
                    return "int";
                case "FN":
                    // The first matching row is taken. Its length, precision and scale default to
                    // 0 when null before formatting, so a function returning decimal(10,4) gives
                    // decimal(10,4).
                    var column = dt.Select(string.Format("name='{0}' and  PARAMETER_NAME=''", prog))[0];
                    var dataType = column["DATA_TYPE"].ToString();
                    int length = column["CHARACTER_MAXIMUM_LENGTH"] != DBNull.Value
                                     ? Convert.ToInt32(column["CHARACTER_MAXIMUM_LENGTH"])
                                     : 0;
                    return FormatColumnTypeFromDb(dataType, length,
                                                  column["NUMERIC_PRECISION"] == DBNull.Value ? 0 : Convert.ToInt32(column["NUMERIC_PRECISION"]),
                                                  column["NUMERIC_SCALE"] == DBNull.Value ? 0 : Convert.ToInt32(column["NUMERIC_SCALE"]), false);
            }

            return string.Empty;
        }

        private void BuildConnectionString()
        {
            // Windows authentication uses Integrated Security; otherwise uid and pwd come from the
            // stored credentials. The Database entry is added only when currentDb is set, and it
            // carries no trailing ';', which the pattern in ChangeDB still matches.
            connectionString = WindowsAuthentication
                                   ? string.Format("Server={0};Integrated Security=true;", Server)
                                   : string.Format("Server={0};uid={1};pwd={2};", Server, UserId, Password);
            if (!string.IsNullOrEmpty(currentDb))
                connectionString += string.Format("Database={0}", currentDb);
        }

        private void BuildDbHelper()
        {
            // A connection string that is already set is kept, so a caller-supplied string is not
            // replaced; only an empty one is built from the server settings.
            if (string.IsNullOrEmpty(connectionString))
                BuildConnectionString();
            ProviderName = "System.Data.SqlClient";
            dbHelper = new DbHelper(ProviderName, connectionString);
        }

        private List<ProgramScript> GetPrograms(string type)
        {
            List<ProgramScript> progs = new List<ProgramScript>();
            string strGetSpScript = string.Format(GetProgramScript, type);
            DataTable dt = dbHelper.ExecuteDataSet(strGetSpScript).Tables[0];
            string prog = string.Empty;
            foreach (DataRow row in dt.Rows)
            {
                if (prog != row[0].ToString())
                {
                    prog = row[0].ToString();
                    var prs = new ProgramScript
                    {
                        Name = prog,
                        Parameters = GetProgramParameters(prog, dt),
                        ReturnType = GetReturnType(prog, type, dt)
                    };
                    progs.Add(prs);
                }

            }
            return progs;
        }

        /// <summary>
        /// Opens a connection through DbConn and stores its ServerVersion string, of the form
        /// major.minor.build, which IsVersionAbove2000 parses.
        /// </summary>
        private void GetVersion()
        {
            using (SqlConnection conn = DbConn)
            {
                base.Version = conn.ServerVersion;
            }
        }

        /// <summary>
        /// Sets the flags shared by the server-based constructors: inner-database support and the
        /// T-SQL language.
        /// </summary>
        private void Init()
        {
            supportInnerDb = true;
            language = "T-SQL";
        }

        /// <summary>
        /// The order matters: BuildDbHelper must set the connection string before GetVersion opens
        /// a connection, and the version is read before anything that depends on it runs.
        /// </summary>
        private void Init(string db)
        {
            currentDb = db;
            BuildDbHelper();
            GetVersion();
            GetDatabases();
        }

        #region Versions
        private bool IsVersionAbove2000()
        {
            // SQL Server 2000 reports major version 8, so any major above 8 takes the sys.*
            // queries; "9.00.1399" gives 9 and true, and "8.00.2039" gives 8 and false. Version
            // must have been read before this is called.
            return int.Parse(base.Version.Split('.')[0]) > 8;
        }
        #endregion
        #endregion Private

        #endregion Methods

        #region sql_2005
        // 获取字段信息
        private const string GetColumnSql = @"SELECT  
	    colOrder   = a.colorder,
	    colName     = a.name,
	    isIdentity       =  COLUMNPROPERTY( a.id,a.name,'IsIdentity') ,
	    isPK       = case when exists(SELECT 1 FROM sysobjects where xtype='PK' and parent_obj=a.id and name in (
	                     SELECT name FROM sysindexes WHERE indid in(
	                        SELECT indid FROM sysindexkeys WHERE id = a.id AND colid=a.colid))) then 1 else 0 end,
	    typeName       = b.name,
	    colLen = a.length,
	    prec       = COLUMNPROPERTY(a.id,a.name,'PRECISION'),
	    sca   = isnull(COLUMNPROPERTY(a.id,a.name,'Scale'),0),
	    nullable     = case when a.isnullable=1 then 1 else 0 end,
	    defvalue     = isnull(e.text,''),
	    colDesp   = isnull(g.[value],''),
iscomputed    = a.iscomputed
	FROM     syscolumns a
	left join     systypes b 
	on     a.xusertype=b.xusertype
	inner join     sysobjects d 
	on     a.id=d.id  and d.xtype='U' and  d.name=N'{0}'
	left join     syscomments e 
	on     a.cdefault=e.id
		left join     sysproperties g 
	on    a.id=g.id and a.colid=g.smallid  and g.name='MS_Description'
	order by   a.colorder
";

        /// <summary>
        /// Columns of table {0} in colorder for servers above version 8, with descriptions read
        /// from sys.extended_properties and iscomputed added. GetColumns uses it above version 8
        /// and uses GetColumnSql, the sysproperties form, otherwise.
        /// </summary>
        private const string GetTableColumnSql2005 = @"SELECT  
	    colOrder   = a.colorder,
	    colName     = a.name,
	    isIdentity       =  COLUMNPROPERTY( a.id,a.name,'IsIdentity') ,
	    isPK       = case when exists(SELECT 1 FROM sysobjects where xtype='PK' and parent_obj=a.id and name in (
	                     SELECT name FROM sysindexes WHERE indid in(
	                        SELECT indid FROM sysindexkeys WHERE id = a.id AND colid=a.colid))) then 1 else 0 end,
	    typeName       = b.name,
	    colLen = a.length,
	    prec       = COLUMNPROPERTY(a.id,a.name,'PRECISION'),
	    sca   = isnull(COLUMNPROPERTY(a.id,a.name,'Scale'),0),
	    nullable     = case when a.isnullable=1 then 1 else 0 end,
	    defvalue     = isnull(e.text,''),
	    colDesp   = isnull(g.[value],''),
        iscomputed    = a.iscomputed
	FROM     syscolumns a
	left join     systypes b 
	on     a.xusertype=b.xusertype
	inner join     sysobjects d 
	on     a.id=d.id  and d.xtype='U' and  d.name=N'{0}'
	left join     syscomments e 
	on     a.cdefault=e.id
	left join     sys.extended_properties g 
	on    a.id=g.major_id and a.colid=g.minor_id  and g.name='MS_Description'
	order by   a.colorder
";
        #endregion sql_2005
    }
}
