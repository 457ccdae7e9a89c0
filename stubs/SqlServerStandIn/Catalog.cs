// Stand-in for SQL Server (stubs/SqlServerStandIn): the databases it holds, read from its XML data
// file, and the system catalog views (sysobjects, syscolumns, sys.*, INFORMATION_SCHEMA.*) and system
// procedures (sp_helpdb, sp_helpindex, sp_procedure_params_100_managed) computed from them on each call;
// fn_listextendedproperty and sp_addextendedproperty/sp_updateextendedproperty on tables' and views' descriptions.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SqlServerStandIn
{
    /// <summary>Rows with named, typed columns: a table, a catalog view or a result.</summary>
    public class Rowset
    {
        static readonly Dictionary<char, Type> Clr = new Dictionary<char, Type>
        {
            {'s', typeof(string)}, {'i', typeof(int)}, {'h', typeof(short)}, {'b', typeof(byte)}, {'l', typeof(long)},
            {'x', typeof(bool)}, {'d', typeof(decimal)}, {'t', typeof(DateTime)}, {'f', typeof(double)}, {'y', typeof(byte[])},
            {'g', typeof(Guid)}, {'k', typeof(TimeSpan)}
        };

        public readonly string[] Names;
        public readonly Type[] Types;
        public List<object[]> Rows = new List<object[]>();

        public Rowset(string[] names, Type[] types)
        {
            Names = names;
            Types = types;
        }

        /// <summary>Columns as "name:code ...", the codes being those of <see cref="ClrType"/>.</summary>
        public Rowset(string spec) : this(spec.Split(' ').Select(c => c.Split(':')[0]).ToArray(),
            spec.Split(' ').Select(c => ClrType(c.Split(':')[1][0])).ToArray())
        {
        }

        public static Type ClrType(char code) => Clr[code];

        /// <summary>A value as the type of the code; Guid and TimeSpan are parsed from their text.</summary>
        public static object Cast(object v, char code) => v == null || v.GetType() == Clr[code] ? v
            : code == 'g' ? Guid.Parse(Convert.ToString(v, CultureInfo.InvariantCulture))
            : code == 'k' ? TimeSpan.Parse(Convert.ToString(v, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)
            : Convert.ChangeType(v, Clr[code], CultureInfo.InvariantCulture);

        public int IndexOf(string name) =>
            Array.FindIndex(Names, n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));

        public void Add(params object[] row) => Rows.Add(row);
    }

    /// <summary>A column of a table or view, a routine's parameter, or a scalar function's result.</summary>
    class Column
    {
        // name, xtype, bytes, precision, scale ("-": none), value code
        public static readonly string[][] TypeNames = ("bigint 127 8 19 0 l|binary 173 0 0 - y|bit 104 1 1 0 x|char 175 0 0 - s|" +
            "date 40 3 10 0 t|datetime 61 8 23 3 t|datetime2 42 8 27 7 t|decimal 106 17 38 0 d|float 62 8 53 - f|" +
            "image 34 16 0 - y|int 56 4 10 0 i|money 60 8 19 4 d|nchar 239 0 0 - s|ntext 99 16 0 - s|" +
            "numeric 108 17 38 0 d|nvarchar 231 0 0 - s|real 59 4 24 - f|smalldatetime 58 4 16 0 t|smallint 52 2 5 0 h|" +
            "smallmoney 122 4 10 4 d|sql_variant 98 8016 0 - s|text 35 16 0 - s|time 41 5 16 7 k|tinyint 48 1 3 0 b|" +
            "uniqueidentifier 36 16 0 - g|varbinary 165 0 0 - y|varchar 167 0 0 - s|xml 241 -1 0 - s")
            .Split('|').Select(t => t.Split(' ')).ToArray();

        public string Name, Type, Default, Computed, Description;
        public int Length, Scale, DefaultId;
        public byte Precision;
        public bool Nullable = true, Identity, Output;

        /// <summary>Reads name and type ("nvarchar(50)", "decimal(18,2)", "varchar(max)") and the other attributes.</summary>
        public Column(XElement e, string typeAttribute = "type")
        {
            Name = (string) e.Attribute("name");
            var type = ((string) e.Attribute(typeAttribute)).ToLowerInvariant();
            var args = type.Contains("(") ? type.Substring(type.IndexOf('(') + 1).TrimEnd(')').Split(',') : new string[0];
            Type = args.Length > 0 ? type.Substring(0, type.IndexOf('(')).Trim() : type.Trim();
            if (Info == null) throw new InvalidDataException("Unknown type " + type);
            if (IsDecimal)
            {
                Precision = args.Length > 0 ? byte.Parse(args[0]) : (byte) 18;
                Scale = args.Length > 1 ? int.Parse(args[1]) : 0;
            }
            else if (HasLength) Length = args.Length == 0 ? 1 : args[0].Trim() == "max" ? -1 : int.Parse(args[0]);
            Nullable = (string) e.Attribute("nullable") != "0";
            Identity = (string) e.Attribute("identity") == "1";
            Output = (string) e.Attribute("output") == "1";
            Default = (string) e.Attribute("default");
            Computed = (string) e.Attribute("computed");
            Description = (string) e.Attribute("description");
        }

        string[] Info => TypeNames.FirstOrDefault(t => t[0] == Type);
        bool IsDecimal => Type == "decimal" || Type == "numeric";
        bool HasLength => "char varchar nchar nvarchar binary varbinary".Split(' ').Contains(Type);
        bool IsNumber => IsDecimal || "tinyint smallint int bigint money smallmoney float real".Split(' ').Contains(Type);

        public char Code => Info[5][0];
        public byte XType => byte.Parse(Info[1]);

        /// <summary>Stored length in bytes, as syscolumns gives it (-1 for max).</summary>
        public short Bytes => (short) (HasLength ? (Length < 0 ? -1 : Length * (Type[0] == 'n' ? 2 : 1))
            : IsDecimal ? (Precision <= 9 ? 5 : Precision <= 19 ? 9 : Precision <= 28 ? 13 : 17) : int.Parse(Info[2]));

        /// <summary>COLUMNPROPERTY's PRECISION: characters for character types, digits for numbers.</summary>
        public int Prec => HasLength ? Length : IsDecimal ? Precision : int.Parse(Info[3]);

        public object ScaleOrNull => IsDecimal ? Scale : Info[4] == "-" ? null : (object) int.Parse(Info[4]);
        /// <summary>
        /// text, ntext, image and xml give null here; SQL Server reports 2147483647, 1073741823,
        /// 2147483647 and -1 for them.
        /// </summary>
        public object CharMax => HasLength ? (object) Length : null;
        public object NumPrecision => IsNumber ? (object) (byte) Prec : null;
        public object NumScale => IsNumber ? ScaleOrNull : null;

        public short DbType => (short) (int) Enum.Parse(typeof(SqlDbType),
            IsDecimal ? "Decimal" : Type == "sql_variant" ? "Variant" : Type, true);

        public object Value(string text)
        {
            if (text == null) return null;
            switch (Code)
            {
                case 's': return text;
                case 'x': return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
                case 'y': return Convert.FromBase64String(text);
                default: return Rowset.Cast(text, Code);
            }
        }
    }

    class Index
    {
        public string Name;
        public string[] Columns;
        public bool Unique, Clustered, PrimaryKey;
    }

    /// <summary>Anything with an object id: table (U), view (V), procedure (P), function (FN, TF, IF), or a
    /// table's primary key (PK), foreign key (F), default (D) or check (C) constraint.</summary>
    class DbObject
    {
        public int Id, ParentId;
        public string Name, Type, Definition, Description, ColumnName, RefTable, Schema = "dbo";
        public string[] Keys, RefKeys;
        public List<Column> Columns = new List<Column>();
        public Column Returns;
        public List<object[]> Rows = new List<object[]>();
        public List<Index> Indexes = new List<Index>();
    }

    class Database
    {
        public readonly string Name;
        public readonly int Id;
        public readonly List<DbObject> Objects = new List<DbObject>();
        public readonly DateTime Created;

        public Database(XElement x, int id, DateTime created)
        {
            Name = (string) x.Attribute("name");
            Id = id;
            Created = created;
            foreach (var e in x.Elements())
            {
                var kind = e.Name.LocalName;
                var o = Add(kind == "table" ? "U" : kind == "view" ? "V" : kind == "procedure" ? "P" : (string) e.Attribute("type") ?? "FN",
                    (string) e.Attribute("name"), 0);
                o.Description = (string) e.Attribute("description");
                o.Schema = (string) e.Attribute("schema") ?? o.Schema;
                o.Definition = (string) e.Element("definition");
                o.Columns = e.Elements(kind == "table" || kind == "view" ? "column" : "parameter").Select(c => new Column(c)).ToList();
                if (e.Attribute("returns") != null) o.Returns = new Column(e, "returns");
                if (kind == "table") LoadTable(o, e);
            }
        }

        void LoadTable(DbObject t, XElement e)
        {
            foreach (var c in t.Columns.Where(c => c.Default != null))
            {
                var d = Add("D", "DF_" + t.Name + "_" + c.Name, t.Id);
                d.ColumnName = c.Name;
                d.Definition = c.Default;
                c.DefaultId = d.Id;
            }
            foreach (var k in e.Elements("primaryKey"))
            {
                var pk = Add("PK", (string) k.Attribute("name"), t.Id);
                pk.Keys = List(k, "columns");
                t.Indexes.Add(new Index {Name = pk.Name, Columns = pk.Keys, Unique = true, PrimaryKey = true,
                    Clustered = (string) k.Attribute("clustered") != "0"});
            }
            foreach (var k in e.Elements("foreignKey"))
            {
                // references="Table(Col1,Col2)"
                var fk = Add("F", (string) k.Attribute("name"), t.Id);
                var reference = (string) k.Attribute("references");
                fk.Keys = List(k, "columns");
                fk.RefTable = reference.Substring(0, reference.IndexOf('(')).Trim();
                fk.RefKeys = reference.Substring(reference.IndexOf('(') + 1).TrimEnd(')').Split(',').Select(s => s.Trim()).ToArray();
            }
            foreach (var k in e.Elements("check"))
            {
                var ck = Add("C", (string) k.Attribute("name"), t.Id);
                ck.ColumnName = (string) k.Attribute("column");
                ck.Definition = (string) k.Attribute("definition");
            }
            foreach (var k in e.Elements("index"))
                t.Indexes.Add(new Index {Name = (string) k.Attribute("name"), Columns = List(k, "columns"),
                    Unique = (string) k.Attribute("unique") == "1", Clustered = (string) k.Attribute("clustered") == "1"});
            t.Rows = e.Elements("row").Select(r => t.Columns.Select(c => c.Value((string) r.Attribute(c.Name))).ToArray()).ToList();
            // Computed columns take their value from their definition, evaluated on each row.
            var rowset = TableRowset(t);
            for (int i = 0; i < t.Columns.Count; i++)
            {
                if (t.Columns[i].Computed == null) continue;
                var expression = new Parser(t.Columns[i].Computed).Expr();
                foreach (var row in t.Rows)
                    row[i] = Rowset.Cast(expression.F(new Scope {Ctx = new Ctx {Db = this}, Sets = new[] {rowset}, Aliases = new[] {t.Name}, Cur = new[] {row}}),
                        t.Columns[i].Code);
            }
        }

        static string[] List(XElement e, string attribute) =>
            ((string) e.Attribute(attribute)).Split(',').Select(s => s.Trim()).ToArray();

        DbObject Add(string type, string name, int parent)
        {
            var o = new DbObject {Id = Id * 1000 + Objects.Count + 101, Type = type, Name = name, ParentId = parent};
            Objects.Add(o);
            return o;
        }

        /// <summary>
        /// Lookups match on the name alone, ignoring schema, and take the first object with that
        /// name; SQL Server resolves names within a schema, so same-named objects in two schemas
        /// stay distinct there.
        /// </summary>
        public DbObject Find(string name, params string[] types) => Objects.FirstOrDefault(o =>
            string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase) && (types.Length == 0 || types.Contains(o.Type)));

        string[] Principals => new[] {"public", "dbo", "guest", "INFORMATION_SCHEMA", "sys"}.Concat(Objects.Select(o => o.Schema)).Distinct().ToArray();

        public DbObject ById(int id) => Objects.FirstOrDefault(o => o.Id == id);

        static int ColId(DbObject table, string column) =>
            table.Columns.FindIndex(c => string.Equals(c.Name, column, StringComparison.OrdinalIgnoreCase)) + 1;

        public static Rowset TableRowset(DbObject t) => new Rowset(t.Columns.Select(c => c.Name).ToArray(),
            t.Columns.Select(c => Rowset.ClrType(c.Code)).ToArray()) {Rows = t.Rows};

        public object ColumnProperty(int id, string column, string property)
        {
            var c = ById(id)?.Columns.FirstOrDefault(x => string.Equals(x.Name, column, StringComparison.OrdinalIgnoreCase));
            if (c == null) return null;
            switch (property.ToLowerInvariant())
            {
                case "isidentity": return c.Identity ? 1 : 0;
                case "iscomputed": return c.Computed != null ? 1 : 0;
                case "precision": return c.Prec;
                case "scale": return c.ScaleOrNull;
                // Only these four properties are answered here, and any other, such as AllowsNull,
                // gives null; SQL Server's COLUMNPROPERTY answers many more.
                default: return null;
            }
        }

        /// <summary>Index ids as sysindexes numbers them: 1 for the clustered index, 2 on for the others.</summary>
        static IEnumerable<Tuple<Index, short>> IndexIds(DbObject t)
        {
            short next = 2;
            foreach (var ix in t.Indexes.OrderBy(i => !i.Clustered))
                yield return Tuple.Create(ix, ix.Clustered ? (short) 1 : next++);
        }

        /// <summary>A catalog view by its lower-case name ("sysobjects", "sys.objects",
        /// "information_schema.columns"); null if there is no such view.</summary>
        public Rowset CatalogView(string key)
        {
            Rowset r;
            var tables = Objects.Where(o => o.Type == "U" || o.Type == "V").ToList();
            var routines = Objects.Where(o => "P FN TF IF".Split(' ').Contains(o.Type)).ToList();
            switch (key)
            {
                case "sysobjects":
                    r = new Rowset("name:s id:i xtype:s uid:h type:s parent_obj:i status:i crdate:t");
                    var uids = Principals;
                    foreach (var o in Objects) r.Add(o.Name, o.Id, o.Type, (short) Array.IndexOf(uids, o.Schema), o.Type == "PK" ? "K" : o.Type, o.ParentId, 0, Created);
                    return r;
                case "sys.objects":
                    r = new Rowset("name:s object_id:i schema_id:i parent_object_id:i type:s");
                    // schema_id is always 1 here, the id of dbo; SQL Server gives the id of the
                    // object's own schema.
                    foreach (var o in Objects) r.Add(o.Name, o.Id, 1, o.ParentId, o.Type);
                    return r;
                case "syscolumns":
                    r = new Rowset("id:i name:s colid:h colorder:h xtype:b xusertype:h length:h prec:h scale:i isnullable:i iscomputed:i cdefault:i");
                    foreach (var o in tables)
                        for (int i = 0; i < o.Columns.Count; i++)
                        {
                            var c = o.Columns[i];
                            r.Add(o.Id, c.Name, (short) (i + 1), (short) (i + 1), c.XType, (short) c.XType, c.Bytes, (short) c.Prec,
                                c.ScaleOrNull, c.Nullable ? 1 : 0, c.Computed != null ? 1 : 0, c.DefaultId);
                        }
                    return r;
                case "systypes":
                    r = new Rowset("name:s xtype:b xusertype:h length:h");
                    // Character and binary types list length 0 here, where SQL Server's systypes
                    // gives 8000, and types such as sysname and timestamp have no row.
                    foreach (var t in Column.TypeNames) r.Add(t[0], byte.Parse(t[1]), short.Parse(t[1]), short.Parse(t[2]));
                    return r;
                case "syscomments":
                    // Definitions are kept in pieces of at most 4000 characters, as the server does.
                    r = new Rowset("id:i colid:h text:s");
                    foreach (var o in Objects.Where(o => o.Definition != null))
                        for (int at = 0, n = 1; at < o.Definition.Length; at += 4000, n++)
                            r.Add(o.Id, (short) n, o.Definition.Substring(at, Math.Min(4000, o.Definition.Length - at)));
                    return r;
                case "sys.sql_modules":
                    r = new Rowset("object_id:i definition:s");
                    foreach (var o in Objects.Where(o => o.Definition != null && (o.Type == "V" || routines.Contains(o)))) r.Add(o.Id, o.Definition);
                    return r;
                case "sys.extended_properties":
                case "sysproperties":
                    // Descriptions: of an object at minor id 0, of a table's or view's column at its column id.
                    var old = key == "sysproperties";
                    r = new Rowset(old ? "id:i smallid:h type:b name:s value:s" : "class:b major_id:i minor_id:i name:s value:s");
                    var described = Objects.Where(o => o.Description != null).Select(o => Tuple.Create(o.Id, 0, o.Description))
                        .Concat(tables.SelectMany(o => o.Columns.Select((c, i) => Tuple.Create(o.Id, i + 1, c.Description))).Where(d => d.Item3 != null));
                    foreach (var d in described)
                        if (old) r.Add(d.Item1, (short) d.Item2, (byte) 3, "MS_Description", d.Item3);
                        else r.Add((byte) 1, d.Item1, d.Item2, "MS_Description", d.Item3);
                    return r;
                case "sysindexes":
                    r = new Rowset("id:i indid:h name:s");
                    // A table with no clustered index gets no indid 0 row here; SQL Server's
                    // sysindexes lists such a heap with indid 0.
                    foreach (var t in tables)
                    foreach (var ix in IndexIds(t)) r.Add(t.Id, ix.Item2, ix.Item1.Name);
                    return r;
                case "sysindexkeys":
                    r = new Rowset("id:i indid:h colid:h keyno:h");
                    foreach (var t in tables)
                    foreach (var ix in IndexIds(t))
                        for (int k = 0; k < ix.Item1.Columns.Length; k++)
                            r.Add(t.Id, ix.Item2, (short) ColId(t, ix.Item1.Columns[k].Split(' ')[0]), (short) (k + 1));
                    return r;
                case "sysforeignkeys":
                    r = new Rowset("constid:i fkeyid:i rkeyid:i fkey:h rkey:h keyno:h");
                    foreach (var fk in Objects.Where(o => o.Type == "F"))
                    {
                        DbObject table = ById(fk.ParentId), referenced = Find(fk.RefTable, "U");
                        for (int k = 0; k < fk.Keys.Length; k++)
                            r.Add(fk.Id, table.Id, referenced.Id, (short) ColId(table, fk.Keys[k]), (short) ColId(referenced, fk.RefKeys[k]), (short) (k + 1));
                    }
                    return r;
                case "sys.check_constraints":
                case "sys.default_constraints":
                    r = new Rowset("name:s object_id:i parent_object_id:i parent_column_id:i definition:s");
                    foreach (var o in Objects.Where(o => o.Type == (key == "sys.check_constraints" ? "C" : "D")))
                        r.Add(o.Name, o.Id, o.ParentId, o.ColumnName == null ? 0 : ColId(ById(o.ParentId), o.ColumnName), o.Definition);
                    return r;
                case "sysusers":
                    // The principals every database has, then the other schemas of the held objects.
                    r = new Rowset("uid:h name:s");
                    var names = Principals;
                    for (int i = 0; i < names.Length; i++) r.Add((short) i, names[i]);
                    return r;
                case "sys.schemas":
                    // The schemas every database has (the principals but public), then those of the held objects.
                    r = new Rowset("name:s schema_id:i");
                    // Fixed-role schemas such as db_owner are absent here; SQL Server lists them
                    // from schema id 16384.
                    foreach (var name in Principals.Skip(1)) r.Add(name, r.Rows.Count + 1);
                    return r;
                case "information_schema.columns":
                    r = new Rowset("TABLE_CATALOG:s TABLE_SCHEMA:s TABLE_NAME:s COLUMN_NAME:s ORDINAL_POSITION:i COLUMN_DEFAULT:s IS_NULLABLE:s " +
                                   "DATA_TYPE:s CHARACTER_MAXIMUM_LENGTH:i NUMERIC_PRECISION:b NUMERIC_SCALE:i");
                    foreach (var o in tables)
                        for (int i = 0; i < o.Columns.Count; i++)
                        {
                            var c = o.Columns[i];
                            // TABLE_SCHEMA is always dbo here, even for objects given another
                            // schema, and the parameter views below do the same; SQL Server gives
                            // each object's own schema.
                            r.Add(Name, "dbo", o.Name, c.Name, i + 1, c.Default, c.Nullable ? "YES" : "NO", c.Type, c.CharMax, c.NumPrecision, c.NumScale);
                        }
                    return r;
                case "information_schema.parameters":
                    r = new Rowset("SPECIFIC_CATALOG:s SPECIFIC_SCHEMA:s SPECIFIC_NAME:s ORDINAL_POSITION:i PARAMETER_MODE:s IS_RESULT:s " +
                                   "PARAMETER_NAME:s DATA_TYPE:s CHARACTER_MAXIMUM_LENGTH:i NUMERIC_PRECISION:b NUMERIC_SCALE:i");
                    foreach (var o in routines)
                    {
                        // A function's result is the row at position 0 with an empty name.
                        if (o.Returns != null)
                            r.Add(Name, "dbo", o.Name, 0, "OUT", "YES", "", o.Returns.Type, o.Returns.CharMax, o.Returns.NumPrecision, o.Returns.NumScale);
                        else if (o.Type != "P") r.Add(Name, "dbo", o.Name, 0, "OUT", "YES", "", "TABLE", null, null, null);
                        for (int i = 0; i < o.Columns.Count; i++)
                        {
                            var c = o.Columns[i];
                            r.Add(Name, "dbo", o.Name, i + 1, c.Output ? "INOUT" : "IN", "NO", c.Name, c.Type, c.CharMax, c.NumPrecision, c.NumScale);
                        }
                    }
                    return r;
                default:
                    return null;
            }
        }

        /// <summary>fn_listextendedproperty(property, level 0 type and name, level 1 type and name, level 2 type and
        /// name), empty for NULL: the MS_Description of the table or view that level 1 names, if it has one.</summary>
        public Rowset ExtendedProperties(string[] a)
        {
            if (a.Length != 7) throw new SqlError(216, "Parameters were not supplied for the function 'fn_listextendedproperty'.");
            if (a[5] != "") throw new SqlError(50000, "SqlServerStandIn lists the descriptions of tables and views only.");
            var r = new Rowset("objtype:s objname:s name:s value:s");
            var o = Find(a[4], "U", "V");
            // objtype is always TABLE here, even for a view, and a NULL level 1 name matches
            // nothing; SQL Server gives VIEW for views and, for a NULL name, lists every object of
            // the level 1 type.
            if (o?.Description != null && (a[0] == "" || Engine.Eq(a[0], "MS_Description"))) r.Add("TABLE", o.Name, "MS_Description", o.Description);
            return r;
        }

        /// <summary>sp_addextendedproperty (add) or sp_updateextendedproperty: a table's or view's MS_Description,
        /// held in memory.</summary>
        public void SetDescription(bool add, string property, string value, string name, string level2Type)
        {
            if (!Engine.Eq(property, "MS_Description") || level2Type != "")
                throw new SqlError(50000, "SqlServerStandIn keeps only the MS_Description of tables and views.");
            var o = Find(name, "U", "V") ?? throw new SqlError(15135,
                $"Object is invalid. Extended properties are not permitted on 'dbo.{name}', or the object does not exist.");
            if (add && o.Description != null)
                throw new SqlError(15233, $"Property cannot be added. Property '{property}' already exists for 'dbo.{o.Name}'.");
            if (!add && o.Description == null)
                throw new SqlError(15217, $"Property cannot be updated or deleted. Property '{property}' does not exist for 'dbo.{o.Name}'.");
            o.Description = value;
        }

        /// <summary>sp_helpindex: one row per index of the table with its kind and key columns.</summary>
        public Rowset HelpIndex(string name)
        {
            var t = Find(name, "U") ?? throw new SqlError(15009,
                $"The object '{name}' does not exist in database '{Name}' or is invalid for this operation.");
            // A table with no indexes gives an empty rowset here; SQL Server's sp_helpindex
            // instead returns no result set and reports that the object has no indexes.
            var r = new Rowset("index_name:s index_description:s index_keys:s");
            foreach (var ix in t.Indexes)
                r.Add(ix.Name, (ix.Clustered ? "clustered" : "nonclustered") + (ix.Unique ? ", unique" : "") +
                               (ix.PrimaryKey ? ", primary key" : "") + " located on PRIMARY",
                    string.Join(", ", ix.Columns.Select(c => c.EndsWith(" desc", StringComparison.OrdinalIgnoreCase) ? c.Split(' ')[0] + "(-)" : c)));
            return r;
        }

        /// <summary>sp_procedure_params_100_managed, which SqlCommandBuilder.DeriveParameters calls: the
        /// return value, then each parameter, with SqlDbType numbers.</summary>
        public Rowset ProcedureParameters(string name)
        {
            var r = new Rowset("PROCEDURE_CATALOG:s PROCEDURE_SCHEMA:s PROCEDURE_NAME:s PARAMETER_NAME:s ORDINAL_POSITION:i PARAMETER_TYPE:h " +
                               "MANAGED_DATA_TYPE:h CHARACTER_MAXIMUM_LENGTH:i NUMERIC_PRECISION:h NUMERIC_SCALE:h TYPE_CATALOG_NAME:s " +
                               "TYPE_SCHEMA_NAME:s TYPE_NAME:s XML_CATALOGNAME:s XML_SCHEMANAME:s XML_SCHEMACOLLECTIONNAME:s SS_DATETIME_PRECISION:i");
            var o = Find(name, "P", "FN");
            if (o == null) return r;
            Action<string, int, short, Column> add = (parameter, position, direction, c) => r.Add(Name, "dbo", o.Name, parameter, position, direction,
                c == null ? (short) SqlDbType.Int : c.DbType, c?.CharMax, c?.NumPrecision == null ? null : (object) (short) c.Prec,
                c?.NumScale == null ? null : (object) (short) (int) c.NumScale, null, null, c?.Type ?? "int", null, null, null, null);
            add("@RETURN_VALUE", 0, 4, o.Returns);
            for (int i = 0; i < o.Columns.Count; i++) add(o.Columns[i].Name, i + 1, (short) (o.Columns[i].Output ? 2 : 1), o.Columns[i]);
            return r;
        }
    }

    /// <summary>All the databases of the data file.</summary>
    class Catalog
    {
        public readonly List<Database> Databases;

        public Catalog(string dataFile)
        {
            // Every database takes the data file's last write time as its creation date, and
            // sysobjects gives that same date as each object's crdate; SQL Server records when
            // each one was created.
            var created = File.GetLastWriteTime(dataFile);
            Databases = XDocument.Load(dataFile).Root.Elements("database").Select((d, i) => new Database(d, i + 5, created)).ToList();
        }

        public Database Find(string name) =>
            Databases.FirstOrDefault(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>sp_helpdb: one row per database.</summary>
        public Rowset HelpDb()
        {
            var r = new Rowset("name:s db_size:s owner:s dbid:h created:s status:s compatibility_level:b");
            foreach (var d in Databases)
                r.Add(d.Name, null, "sa", (short) d.Id, d.Created.ToString("MMM d yyyy", CultureInfo.InvariantCulture), "Status=ONLINE", (byte) 130);
            return r;
        }
    }
}
