/*
 * Reads and changes SQL Server metadata through ADO.NET and maps the rows into the Meta types:
 * tables, columns, keys, indexes, constraints, views, procedures and functions. Each constructor
 * first sets the T-SQL language and the SqlClient provider factory. The connecting constructors
 * then settle the current database, build a DbHelper on a connection string, read the server
 * version and list the databases. Later calls branch on that version: major version 8 or lower
 * uses sysproperties for descriptions, and anything newer uses sys.extended_properties. Most
 * queries are filled in with string.Format using names whose single quotes EscapeSqlLiteral
 * doubles, and one shared helper turns a raw type plus length, precision and scale into text such
 * as nvarchar(50) or decimal(18,2).
 */
using MiveZa.Database.Meta;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace MiveZa.Database
{
    /// <summary>
    /// The members rely on state that the constructors set up: connectionString, currentDb,
    /// DbHelper and Version. A method that reads Version or DbHelper before a connecting
    /// constructor or ChangeDB has run has nothing to work with.
    /// </summary>
    [Serializable]
    public class MsSql : DbBase
    {
        #region Ctor

        /// <summary>
        /// Only the language and the provider factory are set here, so DbHelper stays null until
        /// ChangeDB builds a connection string from the stored server parts. Until then
        /// ExecuteDataSet, ExecuteNonQuery and Query throw InvalidOperationException.
        /// </summary>
        public MsSql()
        {
            Init();
        }

        /// <summary>
        /// The base constructor stores the server and credentials, and BuildConnectionString later
        /// turns them into the uid/pwd form. Init() has to run before Init(db), because Init(db)
        /// opens a connection through DbProviderFactory, which Init() sets.
        /// </summary>
        public MsSql(string server, string userId, string userPassword, string db) : base(server, userId, userPassword)
        {
            Init();
            Init(db);
        }

        /// <summary>
        /// With windowsAuthenticate set, BuildConnectionString emits Integrated Security=true
        /// instead of uid and pwd. The call order is the same as in the credential constructor.
        /// </summary>
        public MsSql(string server, bool windowsAuthenticate, string db) : base(server, windowsAuthenticate)
        {
            Init();
            Init(db);
        }

        /// <summary>
        /// The caller's string is kept as given. The current database is read from its database
        /// entry, or from Initial Catalog when that is empty. If neither entry is present,
        /// currentDb stays empty and the server's default database applies.
        /// </summary>
        public MsSql(string connectionString) : base(connectionString)
        {
            Init();
            currentDb = ConnectionStringParser.GetItemValueFromConnectionString(connectionString, "database");
            if (string.IsNullOrEmpty(currentDb))
            {
                currentDb = ConnectionStringParser.GetItemValueFromConnectionString(connectionString, "Initial Catalog");
            }
            // The connection string is already set, so BuildDbHelper wraps it without rebuilding
            // it.
            BuildDbHelper();
            // GetVersion opens a real connection, so a bad server or bad credentials make this
            // constructor throw.
            GetVersion();
            GetDatabases();
        }

        #endregion

        /// <summary>
        /// {0} is the table and {1} the description, both under the dbo user. The batch updates the
        /// MS_Description property when fn_listextendedproperty finds one, and adds it otherwise,
        /// so it works for a first or a later description.
        /// </summary>
        private const string AddOrUpdateTableDescriptionSql
            = "if(SELECT count(*) FROM ::fn_listextendedproperty \r\n(\'MS_Description\', \'user\', \'dbo\', \'table\', N\'{0}\', null, default)) > 0\r\n\tEXECUTE sp_updateextendedproperty N\'MS_Description\', N\'{1}\', N\'user\', N\'dbo\', N\'table\', N\'{0}\', NULL, NULL\r\nelse\r\n\tEXECUTE sp_addextendedproperty N\'MS_Description\', N\'{1}\', N\'user\', N\'dbo\', N\'table\', N\'{0}\', NULL, NULL\r\n";

        /// <summary>
        /// The three columns (constraint name, column name, definition) are read by position in
        /// GetConstraints. The column is found by matching parent_column_id against
        /// syscolumns.colid of the same object.
        /// </summary>
        private const string GetCheckConstraintSql
            = "SELECT cc.name,c.name columnName,cc.definition FROM sys.check_constraints cc \r\njoin sys.objects o on cc.parent_object_id=o.object_id \r\njoin syscolumns c on cc.parent_column_id=c.colid and c.id=o.object_id\r\nwhere o.name=N\'{0}\'";

        /// <summary>
        /// This is the per-table column query used when the major version is 8 or lower, with
        /// descriptions taken from sysproperties. isPK is 1 when the column belongs to any index
        /// whose name matches a PK object of the table. colLen is the byte length from syscolumns,
        /// and rows come back in colorder.
        /// </summary>
        private const string GetColumnSql
            = "SELECT  \r\n\t    colOrder   = a.colorder,\r\n\t    colName     = a.name,\r\n\t    isIdentity       =  COLUMNPROPERTY( a.id,a.name,\'IsIdentity\') ,\r\n\t    isPK       = case when exists(SELECT 1 FROM sysobjects where xtype=\'PK\' and parent_obj=a.id and name in (\r\n\t                     SELECT name FROM sysindexes WHERE indid in(\r\n\t                        SELECT indid FROM sysindexkeys WHERE id = a.id AND colid=a.colid))) then 1 else 0 end,\r\n\t    typeName       = b.name,\r\n\t    colLen = a.length,\r\n\t    prec       = COLUMNPROPERTY(a.id,a.name,\'PRECISION\'),\r\n\t    sca   = isnull(COLUMNPROPERTY(a.id,a.name,\'Scale\'),0),\r\n\t    nullable     = case when a.isnullable=1 then 1 else 0 end,\r\n\t    defvalue     = isnull(e.text,\'\'),\r\n\t    colDesp   = isnull(g.[value],\'\')\r\n\tFROM     syscolumns a\r\n\tleft join     systypes b \r\n\ton     a.xusertype=b.xusertype\r\n\tinner join     sysobjects d \r\n\ton     a.id=d.id  and d.xtype=\'U\' and  d.name=N\'{0}\'\r\n\tleft join     syscomments e \r\n\ton     a.cdefault=e.id\r\n\t\tleft join     sysproperties g \r\n\ton    a.id=g.id and a.colid=g.smallid  and g.name=\'MS_Description\'\r\n\torder by   a.colorder\r\n";

        /// <summary>
        /// Same output as GetColumnSql, but the description comes from sys.extended_properties,
        /// matched on major_id for the table and minor_id for the column.
        /// </summary>
        private const string GetColumnSql2005
            = "SELECT  \r\n\t    colOrder   = a.colorder,\r\n\t    colName     = a.name,\r\n\t    isIdentity       =  COLUMNPROPERTY( a.id,a.name,\'IsIdentity\') ,\r\n\t    isPK       = case when exists(SELECT 1 FROM sysobjects where xtype=\'PK\' and parent_obj=a.id and name in (\r\n\t                     SELECT name FROM sysindexes WHERE indid in(\r\n\t                        SELECT indid FROM sysindexkeys WHERE id = a.id AND colid=a.colid))) then 1 else 0 end,\r\n\t    typeName       = b.name,\r\n\t    colLen = a.length,\r\n\t    prec       = COLUMNPROPERTY(a.id,a.name,\'PRECISION\'),\r\n\t    sca   = isnull(COLUMNPROPERTY(a.id,a.name,\'Scale\'),0),\r\n\t    nullable     = case when a.isnullable=1 then 1 else 0 end,\r\n\t    defvalue     = isnull(e.text,\'\'),\r\n\t    colDesp   = isnull(g.[value],\'\')\r\n\tFROM     syscolumns a\r\n\tleft join     systypes b \r\n\ton     a.xusertype=b.xusertype\r\n\tinner join     sysobjects d \r\n\ton     a.id=d.id  and d.xtype=\'U\' and  d.name=N\'{0}\'\r\n\tleft join     syscomments e \r\n\ton     a.cdefault=e.id\r\n\tleft join     sys.extended_properties g \r\n\ton    a.id=g.major_id and a.colid=g.minor_id  and g.name=\'MS_Description\'\r\n\torder by   a.colorder\r\n";

        /// <summary>
        /// Same shape as the check query, read from sys.default_constraints, so GetConstraints maps
        /// both result sets with the same column positions.
        /// </summary>
        private const string GetDefaultValueConstraintSql
            = "SELECT cc.name,c.name columnName,cc.definition FROM sys.default_constraints cc \r\njoin sys.objects o on cc.parent_object_id=o.object_id \r\njoin syscolumns c on cc.parent_column_id=c.colid and c.id=o.object_id\r\nwhere o.name=N\'{0}\'";

        /// <summary>
        /// Result positions are 0 key name, 1 parent table, 2 parent column, 3 child table and 4
        /// child column. The parent is the referenced table, and {0} filters on the child table.
        /// </summary>
        private const string GetForeignKeysSql
            = "select d.name as keyname ,\t\r\nobject_name(rkeyid) as parent_table ,c.name as parent_reference_column ,\r\nobject_name(fkeyid) as child_table ,b.name as child_foreign_column  \r\n\tfrom dbo.sysforeignkeys a join  syscolumns b\r\n\ton a.fkeyid=b.id and a.fkey=b.colid\r\n\tjoin  syscolumns c\r\n\ton a.rkeyid=c.id and a.rkey=c.colid\r\n\tjoin sysobjects d\r\n\ton d.xtype=\'F\' and a.constid=d.id\r\n\twhere object_name(fkeyid)=N\'{0}\'";

        /// <summary>
        /// This lists one row per column of each type K constraint on table {0}. Ordering by
        /// constraint name and then keyno keeps a composite key's columns in key order.
        /// </summary>
        private const string GetPkSql
            = "SELECT a.NAME,c.name\r\n  FROM sysobjects  a\r\n JOIN sysobjects b ON a.parent_obj=b.id\r\n JOIN sysindexes i ON i.id=b.id AND i.name=a.name\r\n JOIN sysindexkeys k ON k.id=i.id AND k.indid=i.indid\r\n JOIN syscolumns c ON c.id=k.id AND c.colid=k.colid\r\n WHERE a.TYPE=\'K\' AND b.NAME=N\'{0}\'\r\n ORDER by a.name,k.keyno\r\n";

        /// <summary>
        /// {0} is an sysobjects xtype, and names like sp_ms% are left out. The left join gives a
        /// program without parameters one row whose parameter columns are null. Ordering by name
        /// and then ordinal position lets GetPrograms detect each new program by a change of name.
        /// </summary>
        private const string GetProgramScript
            = "select  so.name,PARAMETER_NAME,DATA_TYPE,CHARACTER_MAXIMUM_LENGTH,\r\nNUMERIC_PRECISION,NUMERIC_SCALE,PARAMETER_MODE,IS_RESULT\r\nfrom sysobjects  so\r\nleft outer join information_schema.parameters sp on so.name=sp.SPECIFIC_NAME\r\nwhere    xtype ='{0}'  and status >=0  and so.name not like \'sp_ms%\'\r\norder by  name,ORDINAL_POSITION";

        /// <summary>
        /// Used when the major version is above 8.
        /// </summary>
        private const string GetSchemasSql = "SELECT   name FROM  sys.schemas";
        /// <summary>
        /// Used for major version 8 or lower, where owners come from sysusers.
        /// </summary>
        private const string GetSchemasSql2000 = "SELECT   name AS OwnerName FROM   sysusers";

        /// <summary>
        /// Lists user tables apart from dtproperties, names starting with sys and names starting
        /// with Msmerge_. minor_id = 0 selects the table-level description rather than a column's.
        /// </summary>
        private const string GetTablesSql
            = "SELECT\r\n\td.NAME,\r\n\ttableDesp = isnull(f.value,\'\')\r\nFROM sysobjects d \r\n\tleft join    sys.extended_properties f \r\n\ton     d.id=f.major_id and f.minor_id=0 and f.name=\'MS_Description\'\r\nWHERE d.xtype = \'U\'\r\n\tAND d.NAME <> \'dtproperties\'\r\n\tAND d.NAME NOT LIKE \'sys%\'\r\n\tAND d.NAME NOT LIKE \'Msmerge_%\'\r\nORDER BY d.NAME\r\n";

        /// <summary>
        /// Same output as GetTablesSql, with the table-level description found through
        /// sysproperties where smallid = 0.
        /// </summary>
        private const string GetTablesSql2000
            =
            "SELECT\r\n\td.NAME,\r\n\ttableDesp = isnull(f.value,\'\')\r\nFROM sysobjects d \r\n\tleft join   sysproperties f \r\n\ton     d.id=f.id and f.smallid=0 and f.name=\'MS_Description\'\r\nWHERE d.xtype = \'U\'\r\n\tAND d.NAME <> \'dtproperties\'\r\n\tAND d.NAME NOT LIKE \'sys%\'\r\n\tAND d.NAME NOT LIKE \'Msmerge_%\'\r\nORDER BY d.NAME\r\n";

        private const string GetTableColumnSql
            =
            "SELECT \r\n\t    colOrder   = a.colorder,\r\n\t    colName     = a.name,\r\n\t    isIdentity       =  COLUMNPROPERTY( a.id,a.name,\'IsIdentity\') ,\r\n\t    isPK       = case when exists(SELECT 1 FROM sysobjects where xtype=\'PK\' and parent_obj=a.id and name in (\r\n\t                     SELECT name FROM sysindexes WHERE indid in(\r\n\t                        SELECT indid FROM sysindexkeys WHERE id = a.id AND colid=a.colid))) then 1 else 0 end,\r\n\t    typeName       = b.name,\r\n\t    colLen = a.length,\r\n\t    prec       = COLUMNPROPERTY(a.id,a.name,\'PRECISION\'),\r\n\t    sca   = isnull(COLUMNPROPERTY(a.id,a.name,\'Scale\'),0),\r\n\t    nullable     = case when a.isnullable=1 then 1 else 0 end,\r\n\t    defvalue     = isnull(e.text,\'\'),\r\n\t    colDesp   = isnull(g.[value],\'\')\r\n\tFROM     syscolumns a\r\n\tleft join     systypes b \r\n\ton     a.xusertype=b.xusertype\r\n\tinner join     sysobjects d \r\n\ton     a.id=d.id  and d.xtype=\'U\' and  d.name<>\'dtproperties\' AND d.NAME NOT LIKE \'sys%\' AND d.NAME NOT LIKE \'Msmerge_%\'\r\n\tleft join     syscomments e \r\n\ton     a.cdefault=e.id\r\n\tleft join     sys.extended_properties g \r\n\ton    a.id=g.major_id and a.colid=g.minor_id  and g.name=\'MS_Description\'\r\n    where d.name = @tableName\r\n\torder by   a.colorder\r\n";

        /// <summary>
        /// Version 8 or lower counterpart of GetTableColumnSql, with descriptions from
        /// sysproperties.
        /// </summary>
        private const string GetTableColumnSql2000
            =
            "SELECT \r\n\t    colOrder   = a.colorder,\r\n\t    colName     = a.name,\r\n\t    isIdentity       =  COLUMNPROPERTY( a.id,a.name,\'IsIdentity\') ,\r\n\t    isPK       = case when exists(SELECT 1 FROM sysobjects where xtype=\'PK\' and parent_obj=a.id and name in (\r\n\t                     SELECT name FROM sysindexes WHERE indid in(\r\n\t                        SELECT indid FROM sysindexkeys WHERE id = a.id AND colid=a.colid))) then 1 else 0 end,\r\n\t    typeName       = b.name,\r\n\t    colLen = a.length,\r\n\t    prec       = COLUMNPROPERTY(a.id,a.name,\'PRECISION\'),\r\n\t    sca   = isnull(COLUMNPROPERTY(a.id,a.name,\'Scale\'),0),\r\n\t    nullable     = case when a.isnullable=1 then 1 else 0 end,\r\n\t    defvalue     = isnull(e.text,\'\'),\r\n\t    colDesp   = isnull(g.[value],\'\')\r\n\tFROM     syscolumns a\r\n\tleft join     systypes b \r\n\ton     a.xusertype=b.xusertype\r\n\tinner join     sysobjects d \r\n\ton     a.id=d.id  and d.xtype=\'U\' and  d.name<>\'dtproperties\' AND d.NAME NOT LIKE \'sys%\' AND d.NAME NOT LIKE \'Msmerge_%\'\r\n\tleft join     syscomments e \r\n\ton     a.cdefault=e.id\r\n\tleft join     sysproperties g \r\n\ton    a.id=g.id and a.colid=g.smallid  and g.name=\'MS_Description\'\r\n\twhere d.name = @tableName\r\n\torder by   a.colorder\r\n";

        /// <summary>
        /// A single scalar: the table-level MS_Description, or an empty string through isnull.
        /// </summary>
        private const string GetTableDescriptionSql
            =
            "SELECT \r\n   tableDesp     =  isnull(f.value,\'\')\r\n\tFROM   sysobjects d \r\n\tleft join    sys.extended_properties f \r\n\ton     d.id=f.major_id and f.minor_id=0 and f.name=\'MS_Description\'\r\n\twhere   d.name=N\'{0}\'\r\n";

        /// <summary>
        /// Version 8 or lower counterpart, reading sysproperties with smallid = 0.
        /// </summary>
        private const string GetTableDescriptionSql2000
            =
            "SELECT \r\n   tableDesp     =  isnull(f.value,\'\')  \r\n\tFROM   sysobjects d \t\r\n\tleft join    sysproperties f \r\n\ton     d.id=f.id and f.smallid=0 and f.name=\'MS_Description\'\r\n\twhere    d.name=N\'{0}\'\r\n";

        /// <summary>
        /// Returns every view's columns in one result, with the view name first. Column positions 1
        /// to 5 are read by GetColumnOfView. Views named syncobj% are skipped.
        /// </summary>
        private const string GetViewsSql
            =
            "select  so.name,COLUMN_NAME,DATA_TYPE,CHARACTER_MAXIMUM_LENGTH,NUMERIC_PRECISION,NUMERIC_SCALE\r\nfrom sysobjects so join INFORMATION_SCHEMA.COLUMNS sc on so.name=sc.TABLE_NAME\r\nwhere so.xtype ='V'  and  so.status >=0 \r\nand so.name not like 'syncobj%' \r\norder by  so.name,sc.ORDINAL_POSITION";

        /// <summary>
        /// One view's columns, ordered by position. IS_NULLABLE at position 5 feeds Column.Nullable
        /// in GetView.
        /// </summary>
        private const string GetViewSql
            =
            "select COLUMN_NAME,DATA_TYPE,CHARACTER_MAXIMUM_LENGTH,NUMERIC_PRECISION,NUMERIC_SCALE,IS_NULLABLE\r\nfrom sysobjects so join INFORMATION_SCHEMA.COLUMNS sc on so.name=sc.TABLE_NAME\r\nwhere so.xtype ='V'  and  so.status >=0 \r\nand so.name = N\'{0}\' \r\norder by  sc.ORDINAL_POSITION";

        /// <summary>
        /// Each read creates and opens a new connection. The caller owns it and must dispose it, as
        /// GetVersion and GetSqlParameters do with using.
        /// </summary>
        private SqlConnection DbConn
        {
            get
            {
                var conn = DbProviderFactory.CreateConnection();
                conn.ConnectionString = connectionString;
                conn.Open();
                return conn as SqlConnection;
            }
        }

        /// <summary>
        /// A case-insensitive match with the current database leaves everything unchanged.
        /// Otherwise a Database= or Initial Catalog= entry, in any case and up to its ';', is rewritten
        /// as Database=name, or that entry is appended after a ';', e.g. "Server=s;Database=a;"
        /// becomes "Server=s;Database=b;", and the helper is rebuilt on the new string. Without a
        /// connection string, it is built again from the stored parts.
        /// </summary>
        public override void ChangeDB(string db)
        {
            // Only an empty connection string takes this branch: the string is rebuilt from
            // Server, UserId and Password with the new database, and the same-name check below is
            // skipped.
            if (string.IsNullOrEmpty(connectionString))
            {
                currentDb = db;
                BuildConnectionString();
            }
            else
            {
                if (string.Compare(currentDb, db, true) == 0)
                {
                    return;
                }
                if (Regex.IsMatch(connectionString, @"(Database|Initial Catalog)\s*=[^;]*;?", RegexOptions.IgnoreCase))
                {
                    // Every Database or Initial Catalog entry is rewritten, so a string that holds
                    // both ends up with two Database= entries naming the same database.
                    connectionString = Regex.Replace(connectionString, @"(Database|Initial Catalog)\s*=[^;]*;?", string.Format("Database={0};", db), RegexOptions.IgnoreCase | RegexOptions.Multiline);
                }
                else
                {
                    // For example, "Server=s" becomes "Server=s;Database=b;", and "Server=s;"
                    // becomes "Server=s;Database=b;".
                    connectionString += string.Format(connectionString.EndsWith(";") ? "Database={0};" : ";Database={0};", db);
                }
                currentDb = db;
            }
            // Only the helper is rebuilt. Version and InnerDBs keep the values read by the
            // constructor.
            DbHelper = new DbHelper(DbProviderFactory, connectionString);
        }

        public override DataSet ExecuteDataSet(string queryText)
        {
            EnsureConnection();
            return DbHelper.ExecuteDataSet(queryText);
        }

        /// <summary>
        /// This only checks that a DbHelper exists; no connection is opened or tested here.
        /// </summary>
        private void EnsureConnection()
        {
            if (DbHelper == null)
            {
                throw new InvalidOperationException("Connect a database first.");
            }
        }

        public override int ExecuteNonQuery(string queryText)
        {
            EnsureConnection();
            return DbHelper.ExecuteNonQuery(queryText);
        }

        /// <summary>
        /// Here Length is taken as a character count, with no halving. For example, nvarchar with
        /// Length 50 gives nvarchar(50), and Length -1 gives nvarchar(max). The "char" suffix test
        /// covers char, varchar, nchar and nvarchar, and turns DataType into, say, nvarchar(max).
        /// </summary>
        public override void FormatColumnType(Column col)
        {
            col.ColumnType = FormatColumnTypeFromDb(col.DataType, col.Length, col.Precision, col.Scale, false);

            if (col.DataType.ToLower().EndsWith("char") && col.Length < 0)
            {
                col.DataType += "(max)";
            }
        }

        /// <summary>
        /// Columns are numbered 1, 2, 3 in read order rather than from colOrder. colLen is in
        /// bytes, so the static overload halves unicode lengths: an nvarchar column with colLen 100
        /// becomes nvarchar(50).
        /// </summary>
        public override List<Column> GetColumns(string table)
        {
            List<Column> columns = new List<Column>();
            string sql = IsVersionAbove2000() ? GetColumnSql2005 : GetColumnSql;
            // The table name is formatted into N'{0}' after its quotes are doubled, so a name like
            // a'b is sent as N'a''b'.
            sql = string.Format(sql, EscapeSqlLiteral(table));
            using (DbDataReader dr = DbHelper.ExecuteReader(sql))
            {
                int no = 1;
                while (dr.Read())
                {
                    Column col = new Column
                    {
                        No = no,
                        Name = dr["colName"].ToString(),
                        DataType = dr["typeName"].ToString(),
                        DefaultValue = dr["defvalue"].ToString(),
                        Description = dr["colDesp"].ToString(),
                        IsPrimaryKey = Convert.ToBoolean(dr["isPK"]),
                        Length = Convert.ToInt32(dr["colLen"]),
                        Precision = Convert.ToInt32(dr["prec"]),
                        Scale = Convert.ToInt32(dr["sca"]),
                        AutoIncrement = Convert.ToBoolean(dr["isIdentity"]),
                        Nullable = Convert.ToBoolean(dr["nullable"])
                    };
                    FormatColumnTypeFromDb(col);
                    columns.Add(col);

                    no += 1;
                }
            }
            return columns;
        }

        /// <summary>
        /// Two queries fill one list: all check constraints first, then all default constraints,
        /// each tagged with its ConstraintType and the table name that was passed in.
        /// </summary>
        public override List<Constraint> GetConstraints(string table)
        {
            List<Constraint> constraints = new List<Constraint>();
            string sql = string.Format(GetCheckConstraintSql, EscapeSqlLiteral(table));
            using (DbDataReader dr = DbHelper.ExecuteReader(sql))
            {
                while (dr.Read())
                {
                    constraints.Add(new Constraint
                    {
                        Name = dr[0].ToString(),
                        TableName = table,
                        ColumnName = dr[1].ToString(),
                        Definition = dr[2].ToString(),
                        Type = ConstraintType.Check

                    });
                }
            }

            sql = string.Format(GetDefaultValueConstraintSql, EscapeSqlLiteral(table));
            using (IDataReader dr = DbHelper.ExecuteReader(sql))
            {
                while (dr.Read())
                {
                    constraints.Add(new Constraint
                    {
                        Name = dr[0].ToString(),
                        TableName = table,
                        ColumnName = dr[1].ToString(),
                        Definition = dr[2].ToString(),
                        Type = ConstraintType.Default

                    });
                }
            }

            return constraints;
        }

        public override void GetDatabases()
        {
            // The database names come from sp_helpdb through GetArrayFromSQL and are stored in
            // InnerDBs.
            InnerDBs = GetArrayFromSQL("sp_helpdb").ToArray();
        }

        /// <summary>
        /// Each foreign key column becomes one ForeignKey. The child column (position 4) is
        /// ColumnName and the referenced table and column (positions 1 and 2) are RefTableName and
        /// RefColumnName. A multi-column key yields several entries with the same Name.
        /// </summary>
        public override List<ForeignKey> GetForeignKeys(string table)
        {
            string sql = string.Format(GetForeignKeysSql, EscapeSqlLiteral(table));
            List<ForeignKey> keys = new List<ForeignKey>();
            using (IDataReader dr = DbHelper.ExecuteReader(sql))
            {
                while (dr.Read())
                {
                    keys.Add(new ForeignKey
                    {
                        Name = dr[0].ToString(),
                        TableName = table,
                        ColumnName = dr[4].ToString(),
                        RefTableName = dr[1].ToString(),
                        RefColumnName = dr[2].ToString()
                    });
                }
            }
            return keys;
        }

        public override List<ProgramScript> GetFunctions()
        {
            // Only objects with xtype FN are listed.
            return GetPrograms("FN");
        }

        public override List<Index> GetIndices(string table)
        {
            // sp_helpindex returns the index name, a description and the key list, read by
            // position with GetString.
            string sql = string.Format("sp_helpindex @objname=N'{0}'", EscapeSqlLiteral(table));
            List<Index> indices = new List<Index>();
            using (var dr = DbHelper.ExecuteReader(sql))
            {
                while (dr.Read())
                {
                    var index = new Index
                    {
                        Name = dr.GetString(0),
                        Description = dr.GetString(1),
                        Columns = GetIndexColumns(dr.GetString(2)).ToList()
                    };
                    // For example, the description "clustered, unique, primary key located on
                    // PRIMARY" sets both flags, while "nonclustered located on PRIMARY" sets
                    // neither.
                    index.IsUnique = index.Description.Contains(" unique");
                    index.IsPrimaryKey = index.Description.Contains("primary key");

                    indices.Add(index);
                }
            }
            return indices;
        }

        /// <summary>
        /// The definition text comes from syscomments. A long definition spans several rows, which
        /// are appended in the order the reader returns them.
        /// </summary>
        public override string GetObjectScript(string objectName, DbObjectType objectType)
        {
            var sql = "select b.text   from sysobjects a,syscomments b \r\nwhere a.xtype ='{1}'  and a.id = b.id and a.status >=0\r\nand a.name=N'{0}'";
            var type = string.Empty;
            switch (objectType)
            {
                case DbObjectType.View:
                    type = "V";
                    break;
                case DbObjectType.Procedure:
                    type = "P";
                    break;
                case DbObjectType.Function:
                    type = "FN";
                    break;
            }
            // Object types other than view, procedure and function return an empty string without
            // querying the server.
            if (string.IsNullOrEmpty(type))
            {
                return string.Empty;
            }

            sql = string.Format(sql, EscapeSqlLiteral(objectName), type);

            var sb = new StringBuilder();
            using (var dr = DbHelper.ExecuteReader(sql))
            {
                while (dr.Read())
                {
                    sb.Append(dr[0]);
                }
            }
            return sb.ToString();
        }


        /// <summary>
        /// Returns one Key per key column, so a composite key gives several entries sharing a Name,
        /// in keyno order.
        /// </summary>
        public override List<Key> GetPrimaryKeys(string table)
        {
            string sql = string.Format(GetPkSql, EscapeSqlLiteral(table));
            List<Key> keys = new List<Key>();
            using (DbDataReader dr = DbHelper.ExecuteReader(sql))
            {
                while (dr.Read())
                {
                    Key key = new Key
                    {
                        Name = dr[0].ToString(),
                        ColumnName = dr[1].ToString()
                    };
                    keys.Add(key);
                }
            }
            return keys;
        }

        public override List<ProgramScript> GetProcedures()
        {
            // Procedures are the objects with xtype P, and GetReturnType gives each of them the
            // type int.
            return GetPrograms("P");
        }

        public override void GetSchemas()
        {
            // Major version 8 or lower has no sys.schemas, so owner names from sysusers are listed
            // instead.
            string sql = IsVersionAbove2000() ? GetSchemasSql : GetSchemasSql2000;
            Schemas = GetArrayFromSQL(sql).ToArray();
        }

        /// <summary>
        /// The derived SqlParameters are copied into ProgramScriptParameters. DataType is the
        /// lower-cased SqlDbType name, so SqlDbType.NVarChar becomes nvarchar, with no length
        /// appended, unlike the types built by GetProgramParameters.
        /// </summary>
        public override List<ProgramScriptParameter> GetSpParameters(string spName, bool includeReturnValue)
        {
            var sqlParms = GetSqlParameters(spName, includeReturnValue);

            var parms = new List<ProgramScriptParameter>(sqlParms.Length);
            parms.AddRange(sqlParms.Select(sqlParm => new ProgramScriptParameter(sqlParm)
            {
                DataType = Enum.GetName(typeof(SqlDbType), sqlParm.SqlDbType).ToLower(),
                Precision = sqlParm.Precision,
                Scale = sqlParm.Scale
            }));

            return parms;
        }

        /// <summary>
        /// Opens its own connection through DbConn, because SqlCommandBuilder.DeriveParameters asks
        /// the server for the procedure's parameters on an open connection.
        /// </summary>
        public SqlParameter[] GetSqlParameters(string spName, bool includeReturnValue)
        {
            using (SqlConnection connection = DbConn)
            {
                SqlCommand cmd = connection.CreateCommand();
                cmd.CommandText = spName;
                cmd.CommandType = CommandType.StoredProcedure;
                SqlCommandBuilder.DeriveParameters(cmd);

                // DeriveParameters puts the return value first, so removing index 0 drops it when
                // the caller does not want it.
                if (!includeReturnValue)
                {
                    cmd.Parameters.RemoveAt(0);
                }

                SqlParameter[] parms = new SqlParameter[cmd.Parameters.Count];
                cmd.Parameters.CopyTo(parms, 0);
                // Every value is reset to DBNull, so the array carries no leftover values.
                foreach (SqlParameter parm in parms)
                {
                    parm.Value = DBNull.Value;
                }
                return parms;
            }
        }

        /// <summary>
        /// The isnull in both queries turns a table with no description into an empty string.
        /// </summary>
        public override string GetTableDescription(string name)
        {
            string sql = IsVersionAbove2000() ? string.Format(GetTableDescriptionSql, EscapeSqlLiteral(name)) : string.Format(GetTableDescriptionSql2000, EscapeSqlLiteral(name));
            return DbHelper.ExecuteScalar(sql).ToString();
        }

        /// <summary>
        /// With options None, only names and descriptions are returned. Otherwise each table costs
        /// one column query plus one query for each of Index, Key and Constraint that is requested.
        /// The per-table loop runs after the reader is disposed, so those queries don't overlap it.
        /// </summary>
        public override List<Table> GetTables(TableItemOptions options)
        {
            List<Table> tables = new List<Table>();

            string sql = IsVersionAbove2000() ? GetTablesSql : GetTablesSql2000;
            using (DbDataReader dr = DbHelper.ExecuteReader(sql, CommandType.Text))
            {
                while (dr.Read())
                {
                    var t = new Table
                    {
                        Name = dr["NAME"].ToString(),
                        Description = dr["tableDesp"].ToString()
                    };

                    tables.Add(t);
                }
            }

            if (options == TableItemOptions.None)
            {
                return tables;
            }

            tables.ForEach(t =>
            {
                var schema = GetTableSchema(t.Name, options);
                t.Columns = schema.Columns;
                t.ForeignKeys = schema.ForeignKeys;
                t.Indices = schema.Indices;
                t.Constraints = schema.Constraints;
            });

            return tables;
        }

        /// <summary>
        /// The table object is created on the first row, so a missing or excluded table returns
        /// null. The Columns list is always created, but it is filled only when the Column flag is
        /// set. No comes from colOrder here, and unicode byte lengths are halved as in GetColumns.
        /// </summary>
        public override Table GetTableSchema(string name, TableItemOptions options)
        {
            Table t = null;
            int rowIndex = 0;
            string sql = IsVersionAbove2000() ? GetTableColumnSql : GetTableColumnSql2000;

            using (
                var dr = DbHelper.ExecuteReader(sql, CommandType.Text,
                    new SqlParameter("tableName", SqlDbType.NVarChar) { Value = name }))
            {
                while (dr.Read())
                {
                    if (rowIndex == 0)
                    {
                        t = new Table { Name = name, Columns = new List<Column>() };
                    }

                    if ((options & TableItemOptions.Column) != 0)
                    {
                        Column col = new Column
                        {
                            No = Convert.ToInt32(dr["colOrder"]),
                            Name = dr["colName"].ToString(),
                            DataType = dr["typeName"].ToString(),
                            DefaultValue = dr["defvalue"].ToString(),
                            Description = dr["colDesp"].ToString(),
                            IsPrimaryKey = Convert.ToBoolean(dr["isPK"]),
                            Length = Convert.ToInt32(dr["colLen"]),
                            Precision = Convert.ToInt32(dr["prec"]),
                            Scale = Convert.ToInt32(dr["sca"]),
                            AutoIncrement = Convert.ToBoolean(dr["isIdentity"]),
                            Nullable = Convert.ToBoolean(dr["nullable"])
                        };
                        FormatColumnTypeFromDb(col);
                        t.Columns.Add(col);
                    }

                    rowIndex += 1;
                }
            }
            if (t == null)
            {
                return null;
            }

            // Indexes, foreign keys and constraints are loaded only after the column reader is
            // disposed, and only for the flags that are set.
            if ((options & TableItemOptions.Index) != 0)
            {
                t.Indices = GetIndices(name);
            }
            if ((options & TableItemOptions.Key) != 0)
            {
                t.ForeignKeys = GetForeignKeys(name);
            }
            if ((options & TableItemOptions.Constraint) != 0)
            {
                t.Constraints = GetConstraints(name);
            }

            return t;
        }

        /// <summary>
        /// A single query fetches every view's columns. ToTable(true, "name") gives the distinct
        /// view names, and each view's columns are then filtered from the same table, so there is
        /// one round trip. Nullable is not filled here, unlike in GetView.
        /// </summary>
        public override List<View> GetViews()
        {
            var dt = DbHelper.ExecuteDataSet(GetViewsSql).Tables[0];
            return dt.DefaultView.ToTable(true, new[] { "name" }).Rows.Cast<DataRow>().Select(row => new View
            {
                Name = row[0].ToString(),
                Columns = GetColumnOfView(row[0].ToString(), dt).ToList()
            }).ToList();
        }

        /// <summary>
        /// Returns null when the query yields no columns, which is the case for a name that is not
        /// a view. Nulls in length, precision or scale become 0.
        /// </summary>
        public override View GetView(string name)
        {
            string sql = string.Format(GetViewSql, EscapeSqlLiteral(name));

            var columns = new List<Column>();
            using (var dr = DbHelper.ExecuteReader(sql, CommandType.Text))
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

        /// <summary>
        /// Everything runs in one transaction. A first pass under SHOWPLAN_ALL returns plan rows
        /// instead of running the text. If that plan has a top-level SELECT, the text runs once
        /// through ExecuteDataSet. Otherwise it runs through ExecuteNonQuery, ds stays null and
        /// rowCount gets the affected-row count.
        /// </summary>
        public override DataSet Query(string queryText, out int rowCount)
        {
            EnsureConnection();
            DataSet ds = null;
            rowCount = 0;
            using (DbTransaction transaction = DbHelper.BeginTransaction())
            {
                // analysed marks the end of the plan pass, so the filter below catches only errors
                // thrown while plan mode may still be on.
                bool analysed = false;
                try
                {
                    // Each SET runs as its own call, because SET SHOWPLAN_ALL has to be the only
                    // statement in its batch.
                    DbHelper.ExecuteNonQuery(transaction, "Set ShowPlan_All On");
                    DataSet dsAnalysis = DbHelper.ExecuteDataSet(transaction, queryText);
                    DbHelper.ExecuteNonQuery(transaction, "Set ShowPlan_All Off");
                    analysed = true;
                    if (ContainsSelectCommand(dsAnalysis))
                    {
                        ds = DbHelper.ExecuteDataSet(transaction, queryText);
                    }
                    else
                    {
                        rowCount = DbHelper.ExecuteNonQuery(transaction, queryText);
                    }
                }
                catch when (!analysed)
                {
                    // When the plan pass throws, plan mode may still be on, so it is switched off
                    // and the text runs once, keeping the rows of any select in it. An error of the
                    // real run is not caught: it reaches the caller and nothing is committed.
                    DbHelper.ExecuteNonQuery(transaction, "Set ShowPlan_All Off");
                    ds = DbHelper.ExecuteDataSet(transaction, queryText);
                    // A run that produces no result set returns null, the same as the non-query
                    // path, and rowCount stays 0.
                    if (ds.Tables.Count == 0)
                    {
                        ds = null;
                    }
                }
                // Commit is reached only when no exception escapes. Otherwise the transaction is
                // disposed by the using block without a commit.
                transaction.Commit();
                return ds;
            }
        }

        public override void UpdateTableDescription(string table, string description)
        {
            // Both the table name and the description have their quotes doubled, because both are
            // placed inside N'...' literals.
            string sql = string.Format(AddOrUpdateTableDescriptionSql, EscapeSqlLiteral(table), EscapeSqlLiteral(description));
            DbHelper.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Doubles each single quote, for example a'b becomes a''b. Null passes through, and
        /// string.Format then renders it as an empty string.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// In SHOWPLAN_ALL output, rows whose Parent is 0 are the statement rows, and their Type
        /// column holds the statement kind. For example, "update t set x=1; select * from t" has
        /// one top-level SELECT row, so the result is true. A null DataSet gives false.
        /// </summary>
        private static bool ContainsSelectCommand(DataSet dsAnalysis)
        {

            if (dsAnalysis == null)
            {
                return false;
            }
            return dsAnalysis.Tables.Cast<DataTable>()
                .SelectMany(table => table.Select("[Parent]='0'"))
                .Any(row => row["Type"].ToString() == "SELECT");
        }

        /// <summary>
        /// unicodeLength is true here because the column queries report syscolumns byte lengths.
        /// Two bytes per nvarchar or nchar character are halved to a character count.
        /// </summary>
        private static void FormatColumnTypeFromDb(Column col)
        {
            col.ColumnType = FormatColumnTypeFromDb(col.DataType, col.Length, col.Precision, col.Scale, true);
            if (col.DataType.ToLower().EndsWith("char") && col.Length < 0)
            {
                col.DataType += "(max)";
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive. Traces: nvarchar with length 100 and halving gives
        /// 50, so nvarchar(50). Length -1 halves to 0 in integer division, which becomes
        /// nvarchar(max). varbinary with -1 gives varbinary(max). decimal with 18 and 2 gives
        /// decimal(18,2). Any other type is returned unchanged.
        /// </summary>
        private static string FormatColumnTypeFromDb(string type, int length, int precision, int scale,
            bool unicodeLength)
        {
            if (type == "nvarchar" || type == "nchar")
            {
                if (unicodeLength)
                {
                    length /= 2;
                }
                return string.Format("{0}({1})", type, length > 0 ? length.ToString() : "max");
            }
            if (type == "varchar" || type == "char" || type == "binary" || type == "varbinary")
            {
                return string.Format("{0}({1})", type, length > 0 ? length.ToString() : "max");

            }
            if (type == "decimal" || type == "numeric")
            {
                return string.Format("{0}({1},{2})", type, precision, scale);
            }
            return type;
        }

        private static IEnumerable<Column> GetColumnOfView(string view, DataTable dt)
        {
            // The rows come from the GetViewsSql table, where position 0 is the view name, so
            // every column index sits one higher than in GetView.
            return dt.Select("name='" + view + "'").Select(row => new Column
            {
                Name = row[1].ToString(),
                DataType = row[2].ToString(),
                Length = row[3] == DBNull.Value ? 0 : Convert.ToInt32(row[3]),
                Precision = row[4] == DBNull.Value ? 0 : Convert.ToInt32(row[4]),
                Scale = row[5] == DBNull.Value ? 0 : Convert.ToInt32(row[5])
            });
        }

        /// <summary>
        /// Expects a table that carries a tableName column next to the usual column-query fields.
        /// Quotes in the name are doubled for the DataTable filter expression, and the columns are
        /// yielded lazily, one per matching row.
        /// </summary>
        private static IEnumerable<Column> GetColumnsFromDataRows(DataTable dt, string curTable)
        {
            DataRow[] drs = dt.Select(string.Format("tableName='{0}'", curTable.Replace("'", "''")));
            foreach (DataRow dr in drs)
            {
                Column col = new Column
                {
                    No = Convert.ToInt32(dr["colOrder"]),
                    Name = dr["colName"].ToString(),
                    DataType = dr["typeName"].ToString(),
                    DefaultValue = dr["defvalue"].ToString(),
                    Description = dr["colDesp"].ToString(),
                    IsPrimaryKey = Convert.ToBoolean(dr["isPK"]),
                    Length = Convert.ToInt32(dr["colLen"]),
                    Precision = Convert.ToInt32(dr["prec"]),
                    Scale = Convert.ToInt32(dr["sca"]),
                    AutoIncrement = Convert.ToBoolean(dr["isIdentity"]),
                    Nullable = Convert.ToBoolean(dr["nullable"])
                };
                FormatColumnTypeFromDb(col);
                yield return col;
            }
        }

        /// <summary>
        /// Keys arrive comma separated, and a "(-)" suffix marks a descending key, e.g. "Id(-)"
        /// becomes Id with SortDirection false. True means ascending. Names are trimmed of the space
        /// that follows each comma.
        /// </summary>
        private static IEnumerable<IndexColumn> GetIndexColumns(string columnString)
        {
            // Splitting on commas and trimming removes the space that follows each comma in
            // sp_helpindex key lists.
            string[] columns = Array.ConvertAll(columnString.Split(','), s => s.Trim());
            foreach (string s in columns)
            {
                var c = new IndexColumn { Name = s, SortDirection = true };
                if (s.Contains("(-)"))
                {
                    c.Name = s.Replace("(-)", "");
                    c.SortDirection = false;
                }
                yield return c;
            }
        }

        /// <summary>
        /// Rows with an empty parameter name are skipped. This covers a program with no parameters
        /// (null prints as empty) and a function's result row. Direction is ReturnValue when
        /// IS_RESULT is YES, Input for mode IN, and Output for any other mode, such as INOUT.
        /// </summary>
        private static List<ProgramScriptParameter> GetProgramParameters(string prog, DataTable dt)
        {
            var parms = new List<ProgramScriptParameter>();

            foreach (DataRow drp in dt.Select(string.Format("name='{0}'", prog)))
            {
                if (!string.IsNullOrEmpty(drp[1].ToString()))
                {
                    ProgramScriptParameter p = new ProgramScriptParameter
                    {
                        Name = drp[1].ToString()
                    };
                    if (drp[3] != DBNull.Value)
                    {
                        // The unboxing cast expects CHARACTER_MAXIMUM_LENGTH to arrive as an int.
                        p.Size = (int)drp[3];
                    }
                    if (drp[4] != DBNull.Value)
                    {
                        p.Precision = byte.Parse(drp[4].ToString());
                    }
                    if (drp[5] != DBNull.Value)
                    {
                        p.Scale = byte.Parse(drp[5].ToString());
                    }

                    // No halving here, because CHARACTER_MAXIMUM_LENGTH counts characters:
                    // nvarchar with size 50 gives nvarchar(50), and size -1 gives nvarchar(max).
                    p.DataType = FormatColumnTypeFromDb(drp[2].ToString(), p.Size, p.Precision, p.Scale, false);

                    if (drp[7].ToString() == "YES")
                    {
                        p.Direction = ParameterDirection.ReturnValue;
                    }
                    else
                    {
                        p.Direction = drp[6].ToString() == "IN" ? ParameterDirection.Input : ParameterDirection.Output;
                    }

                    parms.Add(p);
                }
            }

            return parms;
        }

        /// <summary>
        /// Procedures always report int. A function takes its type from the first row whose
        /// parameter name is empty, which is its result row. Any other xtype gives an empty string.
        /// </summary>
        private static string GetReturnType(string prog, string type, DataTable dt)
        {
            switch (type)
            {
                case "P":
                    return "int";
                case "FN":
                    {
                        var r = dt.Select(string.Format("name='{0}' and  PARAMETER_NAME=''", prog))[0];

                        var dataType = r["DATA_TYPE"].ToString();
                        var size = r["CHARACTER_MAXIMUM_LENGTH"] != DBNull.Value
                            ? Convert.ToInt32(r["CHARACTER_MAXIMUM_LENGTH"])
                            : 0;
                        var precision = r["NUMERIC_PRECISION"] == DBNull.Value
                            ? 0
                            : Convert.ToInt32(r["NUMERIC_PRECISION"]);
                        var scale = r["NUMERIC_SCALE"] == DBNull.Value ? 0 : Convert.ToInt32(r["NUMERIC_SCALE"]);
                        return FormatColumnTypeFromDb(dataType, size, precision, scale, false);
                    }
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Credentials give, for example, "Server=s;uid=u;pwd=p;Database=d". The Database entry has
        /// no trailing ';', which the ';?' in ChangeDB's pattern allows for.
        /// </summary>
        private void BuildConnectionString()
        {
            connectionString = WindowsAuthentication
                ? string.Format("Server={0};Integrated Security=true;", Server)
                : string.Format("Server={0};uid={1};pwd={2};", Server, UserId, Password);
            if (!string.IsNullOrEmpty(currentDb))
            {
                connectionString += string.Format("Database={0}",
                    currentDb);
            }
        }

        private void BuildDbHelper()
        {
            // An existing connection string, such as one passed to the constructor, is kept as it
            // is.
            if (string.IsNullOrEmpty(connectionString))
            {
                BuildConnectionString();
            }
            DbHelper = new DbHelper(DbProviderFactory, connectionString);
        }

        private List<ProgramScript> GetPrograms(string type)
        {
            List<ProgramScript> ps = new List<ProgramScript>();
            string sql = string.Format(GetProgramScript, type);
            DataTable dt = DbHelper.ExecuteDataSet(sql).Tables[0];
            var name = string.Empty;
            foreach (DataRow dr in dt.Rows)
            {
                if (name != dr[0].ToString())
                {
                    name = dr[0].ToString();
                    ProgramScript p = new ProgramScript
                    {
                        Name = name,
                        Parameters = GetProgramParameters(name, dt),
                        ReturnType = GetReturnType(name, type, dt)
                    };
                    ps.Add(p);
                }
            }

            return ps;
        }

        private void GetVersion()
        {
            using (SqlConnection conn = DbConn)
            {
                // ServerVersion is a dotted string such as 08.00.2039 or 15.00.2000, which
                // IsVersionAbove2000 parses. The using block disposes the connection after it is
                // closed.
                Version = conn.ServerVersion;
                conn.Close();
            }
        }

        private void Init()
        {
            // DbProviderFactory must be set before BuildDbHelper or DbConn runs, which is why each
            // constructor calls this first.
            language = "T-SQL";
            DbProviderFactory = SqlClientFactory.Instance;
        }

        /// <summary>
        /// The order matters: the helper is built first, then GetVersion opens a connection to read
        /// Version, then GetDatabases uses DbHelper to list the databases.
        /// </summary>
        private void Init(string db)
        {
            currentDb = db;
            BuildDbHelper();
            GetVersion();
            GetDatabases();
        }

        private bool IsVersionAbove2000()
        {
            // Only the part before the first dot is parsed. "08.00.2039" gives 8, which selects
            // the sysproperties queries, and "15.00.2000" gives 15, which selects the
            // sys.extended_properties ones.
            return int.Parse(Version.Split('.')[0]) > 8;
        }
    }
}
