// Stand-in for SQL Server (stubs/SqlServerStandIn): a small SQL engine. It parses what the add-in sends
// (SELECT with joins, derived tables, subqueries, CASE, LIKE, IN, EXISTS, TOP, ORDER BY, count(*);
// TRUNCATE TABLE; INSERT INTO table (columns) VALUES (one row); DELETE FROM table [WHERE ...];
// EXEC of the system procedures it knows; IF ... [ELSE ...]; SET SHOWPLAN_ALL ON|OFF) and evaluates
// it against the held data and the catalog views computed from it. Anything else is an error that
// names the statement.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    /// <summary>An error sent to the client as a TDS ERROR token.</summary>
    public class SqlError : Exception
    {
        public readonly int Number;

        public SqlError(int number, string message) : base(message)
        {
            Number = number;
        }
    }

    class Tok
    {
        public char K; // i identifier, n number, s string, p @variable, o operator, e end
        public string T;
        public object V;
        public bool Quoted;
        public int Pos;
    }

    /// <summary>An expression; Col and Qual are set when it is a plain column reference.</summary>
    class Ex
    {
        public readonly Func<Scope, object> F;
        public string Qual, Col;
        public bool Aggregate;

        public Ex(Func<Scope, object> f)
        {
            F = f;
        }
    }

    class Source
    {
        public string[] Name;
        public List<Ex> Args;
        public Select Sub;
        public string Alias;
        public bool Left;
        public Ex On;
    }

    class Item
    {
        public Ex E;
        public string Alias, StarOf;
        public bool Star;
    }

    class Select
    {
        public Ex Top, Where;
        public readonly List<Item> Items = new List<Item>();
        public readonly List<Source> From = new List<Source>();
        public readonly List<Tuple<Ex, bool>> Order = new List<Tuple<Ex, bool>>();
    }

    /// <summary>What one request runs against: the server's data, the current database, parameter values,
    /// and the catalog views already computed for it.</summary>
    class Ctx
    {
        public Catalog Srv;
        public Database Db;
        public bool ShowPlan;
        public readonly Dictionary<string, object> Params = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, Rowset> Cache = new Dictionary<string, Rowset>();

        public object Param(string name)
        {
            if (Params.TryGetValue(name, out var v)) return v;
            throw new SqlError(137, $"Must declare the scalar variable \"{name}\".");
        }
    }

    /// <summary>The rows being looked at by a query, and those of the queries around it.</summary>
    class Scope
    {
        public Scope Outer;
        public Ctx Ctx;
        public Rowset[] Sets = new Rowset[0];
        public string[] Aliases = new string[0];
        public object[][] Cur = new object[0][];
        public Rowset OutSet;
        public object[] Out;
        public int Count;

        public object Get(string qual, string col)
        {
            for (var s = this; s != null; s = s.Outer)
            {
                // ORDER BY names the select list's columns first.
                if (qual == null && s.Out != null && s.OutSet.IndexOf(col) >= 0) return s.Out[s.OutSet.IndexOf(col)];
                // An unqualified column found in more than one source is taken from the first
                // source that has it, while SQL Server rejects such a reference with error 209,
                // "Ambiguous column name"; one that matches no source falls through to the
                // enclosing query's scopes.
                for (int i = 0; i < s.Sets.Length; i++)
                {
                    if (qual != null && !Engine.Eq(s.Aliases[i], qual)) continue;
                    int c = s.Sets[i].IndexOf(col);
                    if (c >= 0) return s.Cur[i]?[c];
                }
            }
            throw new SqlError(207, $"Invalid column name '{col}'.");
        }
    }

    class Parser
    {
        static readonly HashSet<string> Reserved = new HashSet<string>(("select from where order by group having join inner left right " +
            "outer full cross on and or not as with when then else end is null like in exists between case asc desc top distinct " +
            "union into values set exec execute truncate table insert update delete use if").Split(' '), StringComparer.OrdinalIgnoreCase);

        readonly string sql;
        readonly List<Tok> t;
        int p;

        public Parser(string sql)
        {
            this.sql = sql;
            t = Lex(sql);
        }

        Tok P => t[p];
        Tok At(int k) => t[Math.Min(p + k, t.Count - 1)];
        public bool End => P.K == 'e';
        bool IsReserved(Tok k) => k.K == 'i' && !k.Quoted && Reserved.Contains(k.T);
        bool IsKw(string w) => P.K == 'i' && !P.Quoted && string.Equals(P.T, w, StringComparison.OrdinalIgnoreCase);
        bool IsOp(string o) => P.K == 'o' && P.T == o;

        bool Kw(string w)
        {
            if (!IsKw(w)) return false;
            p++;
            return true;
        }

        public bool Op(string o)
        {
            if (!IsOp(o)) return false;
            p++;
            return true;
        }

        void Need(string w)
        {
            if (!(char.IsLetter(w[0]) ? Kw(w) : Op(w))) throw Syntax();
        }

        SqlError Syntax() => new SqlError(102, $"Incorrect syntax near '{(End ? "end of batch" : P.T)}'.");

        string Ident()
        {
            if (P.K != 'i') throw Syntax();
            return t[p++].T;
        }

        /// <summary>A multi-part name; "db..table" gives an empty schema part.</summary>
        List<string> Name()
        {
            var n = new List<string> {Ident()};
            while (Op(".")) n.Add(IsOp(".") ? "" : Ident());
            return n;
        }

        public static string[] SplitName(string name) => new Parser(name).Name().ToArray();

        static List<Tok> Lex(string s)
        {
            var r = new List<Tok>();
            for (int i = 0; i < s.Length;)
            {
                char c = s[i], n = i + 1 < s.Length ? s[i + 1] : '\0';
                int start = i;
                if (char.IsWhiteSpace(c)) i++;
                else if (c == '-' && n == '-') while (i < s.Length && s[i] != '\n') i++;
                else if (c == '/' && n == '*') i = s.IndexOf("*/", i + 2, StringComparison.Ordinal) is int e && e >= 0 ? e + 2 : s.Length;
                else if (c == '\'' || (c == 'N' || c == 'n') && n == '\'' || c == '[' || c == '"')
                {
                    if (c != '\'' && c != '[' && c != '"') i++;
                    char close = s[i] == '[' ? ']' : s[i];
                    var text = new StringBuilder();
                    for (i++;; i++)
                    {
                        if (i >= s.Length) throw new SqlError(105, $"Unclosed quotation mark after the character string '{text}'.");
                        if (s[i] != close) text.Append(s[i]);
                        else if (i + 1 < s.Length && s[i + 1] == close) text.Append(s[++i]);
                        else break;
                    }
                    i++;
                    bool name = close != '\'';
                    // A literal without N is varchar in the Latin1 code page of the default collation, which turns
                    // other characters into '?'.
                    var value = c == '\'' ? new string(text.ToString().Select(x => x > '\u00ff' ? '?' : x).ToArray()) : text.ToString();
                    r.Add(new Tok {K = name ? 'i' : 's', T = text.ToString(), V = value, Quoted = name, Pos = start});
                }
                else if (char.IsDigit(c) || c == '.' && char.IsDigit(n))
                {
                    while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    var text = s.Substring(start, i - start);
                    object v = text.Contains(".") ? decimal.Parse(text, CultureInfo.InvariantCulture)
                        : long.Parse(text) is long l && l <= int.MaxValue ? (int) l : (object) l;
                    r.Add(new Tok {K = 'n', T = text, V = v, Pos = start});
                }
                else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
                {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || "_@#$".IndexOf(s[i]) >= 0)) i++;
                    r.Add(new Tok {K = c == '@' ? 'p' : 'i', T = s.Substring(start, i - start), Pos = start});
                }
                else
                {
                    var two = i + 1 < s.Length ? s.Substring(i, 2) : "";
                    var op = two == "<>" || two == "!=" || two == "<=" || two == ">=" ? two : c.ToString();
                    i += op.Length;
                    r.Add(new Tok {K = 'o', T = op, Pos = start});
                }
            }
            r.Add(new Tok {K = 'e', T = "", Pos = s.Length});
            return r;
        }

        /// <summary>Runs the batch statement by statement, adding a Rowset or a row count for each.</summary>
        public void Execute(Ctx ctx, List<object> results)
        {
            for (bool first = true;; first = false)
            {
                while (Op(";")) { }
                if (End) return;
                int start = P.Pos;
                // While SHOWPLAN_ALL is on, a statement other than SET is not run but answered with its plan's
                // statement row: Parent 0 and the statement's type.
                bool plan = ctx.ShowPlan && !IsKw("set");
                var type = IsKw("exec") || IsKw("execute") || P.K == 'i' && !IsReserved(P) ? "EXECUTE" : P.T.ToUpperInvariant();
                try
                {
                    var result = Statement(ctx, first, !plan);
                    if (plan)
                    {
                        // SQL Server's SHOWPLAN_ALL rows carry many more columns, such as StmtId,
                        // NodeId and PhysicalOp, and add operator rows below each statement row;
                        // only these three columns and the single statement row are given here.
                        var row = new Rowset("StmtText:s Parent:i Type:s");
                        row.Add(sql.Substring(start, P.Pos - start).Trim(), 0, type);
                        result = row;
                    }
                    results.Add(result);
                }
                catch (SqlError e) when (e.Number == 102)
                {
                    var text = sql.Substring(start).Trim();
                    throw new SqlError(102, $"SqlServerStandIn does not understand the statement \"{(text.Length > 300 ? text.Substring(0, 300) + "..." : text)}\": {e.Message}");
                }
            }
        }

        /// <summary>Parses one statement and, when <paramref name="run"/> is set, runs it.</summary>
        object Statement(Ctx ctx, bool first, bool run)
        {
            if (IsKw("select"))
            {
                var q = SelectStmt();
                return run ? Engine.Run(q, new Scope {Ctx = ctx}) : null;
            }
            if (IsKw("set") && Engine.Eq(At(1).T, "showplan_all"))
            {
                // SQL Server requires SET SHOWPLAN_ALL to be the only statement in its batch,
                // failing otherwise; here it may share a batch with other statements, and the
                // switch takes effect for the statements that follow it.
                p += 2;
                bool on = Kw("on");
                if (!on) Need("off");
                if (run) ctx.ShowPlan = on;
                return -1;
            }
            if (Kw("if"))
            {
                var condition = Expr();
                bool yes = run && Equals(condition.F(new Scope {Ctx = ctx}), true);
                var then = Statement(ctx, false, yes);
                var otherwise = Kw("else") ? Statement(ctx, false, run && !yes) : -1;
                return yes ? then : otherwise;
            }
            if (Kw("truncate"))
            {
                Need("table");
                var table = Name().ToArray();
                if (run) Engine.Truncate(ctx, table);
                return -1;
            }
            if (Kw("insert"))
            {
                Kw("into");
                var name = Name().ToArray();
                var columns = new List<string>();
                Need("(");
                do columns.Add(Ident()); while (Op(","));
                Need(")");
                Need("values");
                Need("(");
                var values = List();
                Need(")");
                if (run) Engine.Insert(ctx, name, columns, values.Select(v => v.F(new Scope {Ctx = ctx})).ToList());
                return ((ushort) 0xC3, 1);
            }
            if (Kw("delete"))
            {
                Kw("from");
                var name = Name().ToArray();
                var where = Kw("where") ? Expr() : null;
                return ((ushort) 0xC4, run ? Engine.Delete(ctx, name, where) : 0);
            }
            // A procedure is called by EXEC, or by its bare name as the batch's first statement.
            if (Kw("exec") || Kw("execute") || first && P.K == 'i' && !IsReserved(P))
            {
                var name = Name().ToArray();
                var named = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                var positional = new List<object>();
                var scope = new Scope {Ctx = ctx};
                if (!End && !IsOp(";") && !IsReserved(P))
                    do
                    {
                        if (P.K == 'p' && At(1).T == "=")
                        {
                            var parameter = P.T;
                            p += 2;
                            named[parameter] = Expr().F(scope);
                        }
                        else positional.Add(Expr().F(scope));
                    } while (Op(","));
                return run ? Engine.CallProc(ctx, name, named, positional) : null;
            }
            throw Syntax();
        }

        public Select SelectStmt()
        {
            Need("select");
            var q = new Select();
            if (Kw("top")) q.Top = Primary();
            do q.Items.Add(SelectItem()); while (Op(","));
            if (Kw("from"))
            {
                q.From.Add(TableSource());
                while (true)
                {
                    if (Op(","))
                    {
                        q.From.Add(TableSource());
                        continue;
                    }
                    int save = p;
                    bool left = Kw("left"), cross = !left && Kw("cross");
                    if (left) Kw("outer");
                    else if (!cross) Kw("inner");
                    if (!Kw("join"))
                    {
                        p = save;
                        break;
                    }
                    var source = TableSource();
                    source.Left = left;
                    if (!cross)
                    {
                        Need("on");
                        source.On = Expr();
                    }
                    q.From.Add(source);
                }
            }
            if (Kw("where")) q.Where = Expr();
            if (Kw("order"))
            {
                Need("by");
                do
                {
                    var e = Expr();
                    bool desc = Kw("desc");
                    if (!desc) Kw("asc");
                    q.Order.Add(Tuple.Create(e, desc));
                } while (Op(","));
            }
            return q;
        }

        /// <summary>The SELECT of a view's definition, "CREATE VIEW name AS SELECT ...".</summary>
        public Select ViewSelect()
        {
            while (!End && !Kw("as")) p++;
            return SelectStmt();
        }

        Item SelectItem()
        {
            if (Op("*")) return new Item {Star = true};
            if (P.K == 'i' && At(1).T == "." && At(2).T == "*")
            {
                var q = P.T;
                p += 3;
                return new Item {Star = true, StarOf = q};
            }
            if (P.K == 'i' && !IsReserved(P) && At(1).K == 'o' && At(1).T == "=")
            {
                var alias = P.T;
                p += 2;
                return new Item {Alias = alias, E = Expr()};
            }
            var item = new Item {E = Expr()};
            if (Kw("as") || P.K == 's' || P.K == 'i' && !IsReserved(P)) item.Alias = t[p++].T;
            return item;
        }

        Source TableSource()
        {
            var s = new Source();
            if (Op("("))
            {
                s.Sub = SelectStmt();
                Need(")");
            }
            else
            {
                // "::" goes before a system table-valued function's name in older scripts.
                if (Op(":")) Need(":");
                s.Name = Name().ToArray();
                s.Alias = s.Name.Last();
                if (Op("("))
                {
                    s.Args = IsOp(")") ? new List<Ex>() : List();
                    Need(")");
                }
            }
            Kw("as");
            if (P.K == 'i' && !IsReserved(P)) s.Alias = t[p++].T;
            // Table hints such as NOLOCK: there are no locks here.
            if (Kw("with"))
            {
                Need("(");
                while (!End && !Op(")")) p++;
            }
            return s;
        }

        List<Ex> List()
        {
            var list = new List<Ex>();
            do list.Add(Expr()); while (Op(","));
            return list;
        }

        public Ex Expr()
        {
            var l = AndExpr();
            while (Kw("or"))
            {
                Ex a = l, b = AndExpr();
                l = new Ex(s =>
                {
                    var x = a.F(s);
                    if (Equals(x, true)) return true;
                    var y = b.F(s);
                    return Equals(y, true) ? true : x == null || y == null ? null : (object) false;
                });
            }
            return l;
        }

        Ex AndExpr()
        {
            var l = NotExpr();
            while (Kw("and"))
            {
                Ex a = l, b = NotExpr();
                l = new Ex(s =>
                {
                    var x = a.F(s);
                    if (Equals(x, false)) return false;
                    var y = b.F(s);
                    return Equals(y, false) ? false : x == null || y == null ? null : (object) true;
                });
            }
            return l;
        }

        Ex NotExpr()
        {
            if (!Kw("not")) return Predicate();
            var e = NotExpr();
            return new Ex(s => Engine.Not(true, e.F(s)));
        }

        Ex Predicate()
        {
            if (Kw("exists"))
            {
                Need("(");
                var q = SelectStmt();
                Need(")");
                return new Ex(s => Engine.Run(q, s).Rows.Count > 0);
            }
            var l = Additive();
            bool not = Kw("not");
            if (Kw("like"))
            {
                var r = Additive();
                return new Ex(s => Engine.Not(not, Engine.Like(l.F(s), r.F(s))));
            }
            if (Kw("in"))
            {
                Need("(");
                if (IsKw("select"))
                {
                    var q = SelectStmt();
                    Need(")");
                    return new Ex(s => Engine.Not(not, Engine.In(l.F(s), Engine.Run(q, s).Rows.Select(x => x[0]))));
                }
                var list = List();
                Need(")");
                return new Ex(s => Engine.Not(not, Engine.In(l.F(s), list.Select(e => e.F(s)))));
            }
            if (not) throw Syntax();
            if (Kw("is"))
            {
                bool isNot = Kw("not");
                Need("null");
                return new Ex(s => (l.F(s) == null) != isNot);
            }
            if (P.K == 'o' && new[] {"=", "<>", "!=", "<", ">", "<=", ">="}.Contains(P.T))
            {
                var op = t[p++].T;
                var r = Additive();
                return new Ex(s =>
                {
                    var c = Engine.Compare(l.F(s), r.F(s));
                    if (c == null) return null;
                    switch (op)
                    {
                        case "=": return c == 0;
                        case "<": return c < 0;
                        case ">": return c > 0;
                        case "<=": return c <= 0;
                        case ">=": return c >= 0;
                        default: return c != 0;
                    }
                });
            }
            return l;
        }

        Ex Additive()
        {
            var l = Multiplicative();
            while (IsOp("+") || IsOp("-"))
            {
                var op = t[p++].T;
                Ex a = l, b = Multiplicative();
                l = new Ex(s => Engine.Arith(op, a.F(s), b.F(s)));
            }
            return l;
        }

        Ex Multiplicative()
        {
            var l = Unary();
            while (IsOp("*") || IsOp("/") || IsOp("%"))
            {
                var op = t[p++].T;
                Ex a = l, b = Unary();
                l = new Ex(s => Engine.Arith(op, a.F(s), b.F(s)));
            }
            return l;
        }

        Ex Unary()
        {
            if (Op("+")) return Unary();
            if (!Op("-")) return Primary();
            var e = Unary();
            return new Ex(s => Engine.Arith("-", 0, e.F(s)));
        }

        Ex Primary()
        {
            var k = P;
            if (k.K == 'n' || k.K == 's')
            {
                p++;
                return new Ex(s => k.V);
            }
            if (k.K == 'p')
            {
                p++;
                return new Ex(s => s.Ctx.Param(k.T));
            }
            if (Op("("))
            {
                if (IsKw("select"))
                {
                    var q = SelectStmt();
                    Need(")");
                    return new Ex(s => Engine.Run(q, s).Rows.Select(r => r[0]).FirstOrDefault());
                }
                var e = Expr();
                Need(")");
                return e;
            }
            // DEFAULT as a function's argument stands for NULL.
            if (Kw("null") || Kw("default")) return new Ex(s => null);
            if (Kw("case")) return Case();
            if (k.K != 'i' || IsReserved(k)) throw Syntax();
            var name = Name();
            if (Op("("))
            {
                if (Engine.Eq(name.Last(), "count") && Op("*"))
                {
                    Need(")");
                    return new Ex(s => s.Count) {Aggregate = true};
                }
                var args = IsOp(")") ? new List<Ex>() : List();
                Need(")");
                return Function(name.Last(), args);
            }
            string col = name[name.Count - 1], qual = name.Count > 1 ? name[name.Count - 2] : null;
            return new Ex(s => s.Get(qual, col)) {Qual = qual, Col = col};
        }

        Ex Case()
        {
            var operand = IsKw("when") ? null : Expr();
            var whens = new List<Tuple<Ex, Ex>>();
            while (Kw("when"))
            {
                var c = Expr();
                Need("then");
                whens.Add(Tuple.Create(c, Expr()));
            }
            var otherwise = Kw("else") ? Expr() : null;
            Need("end");
            return new Ex(s =>
            {
                var o = operand?.F(s);
                foreach (var w in whens)
                    if (operand == null ? Equals(w.Item1.F(s), true) : Engine.Compare(o, w.Item1.F(s)) == 0)
                        return w.Item2.F(s);
                return otherwise?.F(s);
            });
        }

        static Ex Function(string name, List<Ex> a)
        {
            Func<Scope, int, string> text = (s, i) => Convert.ToString(a[i].F(s), CultureInfo.InvariantCulture);
            switch (name.ToLowerInvariant())
            {
                case "isnull":
                    // Any number of arguments is taken and the first non-null value is returned as
                    // it is, while SQL Server's ISNULL requires exactly two arguments and converts
                    // the result to the first argument's type.
                    return new Ex(s => a.Select(e => e.F(s)).FirstOrDefault(v => v != null));
                case "columnproperty":
                    return new Ex(s => a[0].F(s) is object id ? s.Ctx.Db.ColumnProperty(Convert.ToInt32(id), text(s, 1), text(s, 2)) : null);
                case "object_name":
                    return new Ex(s => a[0].F(s) is object id ? s.Ctx.Db.ById(Convert.ToInt32(id))?.Name : null);
                default:
                    throw new SqlError(195, $"'{name}' is not a recognized built-in function name.");
            }
        }
    }

    static class Engine
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static bool Eq(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        public static object Not(bool not, object v) => v == null ? null : not ? !(bool) v : v;

        public static object In(object v, IEnumerable<object> values)
        {
            if (v == null) return null;
            bool unknown = false;
            foreach (var x in values)
            {
                var c = Compare(v, x);
                if (c == 0) return true;
                unknown |= c == null;
            }
            return unknown ? null : (object) false;
        }

        public static object Like(object v, object pattern)
        {
            if (v == null || pattern == null) return null;
            var p = Convert.ToString(pattern, Inv);
            var rx = new StringBuilder("^");
            for (int i = 0; i < p.Length; i++)
            {
                int close = p[i] == '[' ? p.IndexOf(']', i + 1) : -1;
                if (p[i] == '%') rx.Append(".*");
                else if (p[i] == '_') rx.Append('.');
                else if (close > i)
                {
                    var set = p.Substring(i + 1, close - i - 1);
                    rx.Append('[').Append(set.StartsWith("^") ? "^" + set.Substring(1).Replace("\\", "\\\\") : set.Replace("\\", "\\\\")).Append(']');
                    i = close;
                }
                else rx.Append(Regex.Escape(p[i].ToString()));
            }
            return Regex.IsMatch(Convert.ToString(v, Inv), rx.Append("$").ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        /// <summary>Compares as the server's case-insensitive collation does; null when either is NULL.</summary>
        public static int? Compare(object a, object b)
        {
            if (a == null || b == null) return null;
            if (a is string x && b is string y) return string.Compare(x.TrimEnd(), y.TrimEnd(), StringComparison.OrdinalIgnoreCase);
            // SQL Server orders uniqueidentifier values by its own byte grouping rather than by
            // their text, so Guids sorted or compared here through their string form can come out
            // in a different order than on the server.
            if (a is Guid || b is Guid || a is TimeSpan || b is TimeSpan)
                return string.Compare(Convert.ToString(a, Inv), Convert.ToString(b, Inv), StringComparison.OrdinalIgnoreCase);
            if (a is DateTime || b is DateTime) return Convert.ToDateTime(a, Inv).CompareTo(Convert.ToDateTime(b, Inv));
            if (a is double || b is double) return Convert.ToDouble(a, Inv).CompareTo(Convert.ToDouble(b, Inv));
            return Number(a).CompareTo(Number(b));
        }

        static decimal Number(object v)
        {
            try
            {
                return Convert.ToDecimal(v is string s ? s.Trim() : v, Inv);
            }
            catch (FormatException)
            {
                throw new SqlError(245, $"Conversion failed when converting the value '{v}' to a number.");
            }
        }

        static bool Integral(object v) => v is int || v is short || v is byte || v is long || v is bool;

        public static object Arith(string op, object a, object b)
        {
            if (a == null || b == null) return null;
            // A string on either side of + concatenates here, so '1' + 1 gives '11', while SQL
            // Server converts the string to the other operand's higher-precedence type and gives
            // 2, or fails when the string is not a number.
            if (op == "+" && (a is string || b is string)) return Convert.ToString(a, Inv) + Convert.ToString(b, Inv);
            if ((op == "/" || op == "%") && Number(b) == 0) throw new SqlError(8134, "Divide by zero error encountered.");
            if (Integral(a) && Integral(b))
            {
                long x = Convert.ToInt64(a), y = Convert.ToInt64(b);
                long r = op == "+" ? x + y : op == "-" ? x - y : op == "*" ? x * y : op == "/" ? x / y : x % y;
                // When int operands overflow, the result widens to a long here, so 2147483647 + 1
                // gives 2147483648, while SQL Server raises an arithmetic overflow error for int
                // results outside the int range.
                return r >= int.MinValue && r <= int.MaxValue ? (int) r : (object) r;
            }
            if (a is double || b is double)
            {
                double x = Convert.ToDouble(a, Inv), y = Convert.ToDouble(b, Inv);
                return op == "+" ? x + y : op == "-" ? x - y : op == "*" ? x * y : op == "/" ? x / y : x % y;
            }
            decimal m = Number(a), n = Number(b);
            return op == "+" ? m + n : op == "-" ? m - n : op == "*" ? m * n : op == "/" ? m / n : m % n;
        }

        /// <summary>A table or view of the current database or the one the name gives, or a catalog view.</summary>
        static Rowset Load(Source f, Ctx ctx)
        {
            if (f.Sub != null) return Run(f.Sub, new Scope {Ctx = ctx});
            var n = f.Name;
            if (f.Args != null)
                return Eq(n.Last(), "fn_listextendedproperty")
                    ? ctx.Db.ExtendedProperties(f.Args.Select(a => Convert.ToString(a.F(new Scope {Ctx = ctx}), Inv)).ToArray())
                    : throw new SqlError(208, $"Invalid object name '{string.Join(".", n)}'.");
            string name = n[n.Length - 1], schema = n.Length > 1 ? n[n.Length - 2].ToLowerInvariant() : "", dbName = n.Length > 2 ? n[n.Length - 3] : "";
            var db = dbName == "" ? ctx.Db : ctx.Srv.Find(dbName) ?? throw new SqlError(911, $"Database '{dbName}' does not exist.");
            var key = (schema == "sys" || schema == "information_schema" ? schema + "." : "") + name.ToLowerInvariant();
            if (ctx.Cache.TryGetValue(db.Name + "|" + key, out var cached)) return cached;
            var rowset = db.CatalogView(key) ?? (schema == "sys" ? db.CatalogView(name.ToLowerInvariant()) : null);
            var o = rowset == null ? db.Find(name, "U", "V") : null;
            if (o?.Type == "U") rowset = Database.TableRowset(o);
            else if (o != null)
            {
                var viewCtx = new Ctx {Srv = ctx.Srv, Db = db};
                rowset = Run(new Parser(o.Definition).ViewSelect(), new Scope {Ctx = viewCtx});
            }
            if (rowset == null) throw new SqlError(208, $"Invalid object name '{string.Join(".", n)}'.");
            return ctx.Cache[db.Name + "|" + key] = rowset;
        }

        public static Rowset Run(Select q, Scope outer)
        {
            var ctx = outer.Ctx;
            var sets = q.From.Select(f => Load(f, ctx)).ToArray();
            var aliases = q.From.Select(f => f.Alias).ToArray();
            int count = 0;
            Func<object[][], Scope> scope = cur => new Scope {Outer = outer, Ctx = ctx, Sets = sets, Aliases = aliases, Cur = cur, Count = count};

            // Joins, left to right; a row missing on the outer join's side stays null.
            var combos = new List<object[][]> {new object[sets.Length][]};
            for (int k = 0; k < sets.Length; k++)
            {
                var next = new List<object[][]>();
                foreach (var c in combos)
                {
                    bool matched = false;
                    foreach (var row in sets[k].Rows)
                    {
                        var c2 = (object[][]) c.Clone();
                        c2[k] = row;
                        if (q.From[k].On != null && !Equals(q.From[k].On.F(scope(c2)), true)) continue;
                        next.Add(c2);
                        matched = true;
                    }
                    if (!matched && q.From[k].Left) next.Add((object[][]) c.Clone());
                }
                combos = next;
            }
            if (q.Where != null) combos = combos.Where(c => Equals(q.Where.F(scope(c)), true)).ToList();
            // count(*) makes one row of the rows found.
            if (q.Items.Any(i => i.E?.Aggregate == true))
            {
                count = combos.Count;
                combos = new List<object[][]> {new object[sets.Length][]};
            }

            var columns = new List<Tuple<string, Func<Scope, object>, Type>>();
            foreach (var item in q.Items)
            {
                if (!item.Star)
                {
                    int k = -1;
                    for (int i = 0; i < sets.Length && item.E.Col != null && k < 0; i++)
                        if (sets[i].IndexOf(item.E.Col) >= 0 && (item.E.Qual == null || Eq(aliases[i], item.E.Qual))) k = i;
                    columns.Add(Tuple.Create(item.Alias ?? item.E.Col ?? "", item.E.F, k < 0 ? null : sets[k].Types[sets[k].IndexOf(item.E.Col)]));
                    continue;
                }
                for (int k = 0; k < sets.Length; k++)
                    if (item.StarOf == null || Eq(aliases[k], item.StarOf))
                        for (int c = 0; c < sets[k].Names.Length; c++)
                        {
                            int kk = k, cc = c;
                            columns.Add(Tuple.Create(sets[k].Names[c], (Func<Scope, object>) (s => s.Cur[kk]?[cc]), sets[k].Types[c]));
                        }
            }
            var rows = combos.Select(c =>
            {
                var s = scope(c);
                return Tuple.Create(s, columns.Select(x => x.Item2(s)).ToArray());
            }).ToList();
            var result = new Rowset(columns.Select(c => c.Item1).ToArray(), columns.Select((c, i) =>
                c.Item3 ?? rows.Select(r => r.Item2[i]).FirstOrDefault(v => v != null)?.GetType() ?? typeof(string)).ToArray());

            IEnumerable<object[]> output = rows.Select(r => r.Item2);
            if (q.Order.Count > 0)
                output = rows.Select(r =>
                {
                    r.Item1.OutSet = result;
                    r.Item1.Out = r.Item2;
                    return Tuple.Create(q.Order.Select(o => o.Item1.F(r.Item1)).ToArray(), r.Item2);
                }).ToList().OrderBy(r => r.Item1, Comparer<object[]>.Create((x, y) =>
                {
                    for (int i = 0; i < x.Length; i++)
                    {
                        int c = Compare(x[i], y[i]) ?? (x[i] == null ? (y[i] == null ? 0 : -1) : 1);
                        if (c != 0) return q.Order[i].Item2 ? -c : c;
                    }
                    return 0;
                })).Select(r => r.Item2);
            if (q.Top != null) output = output.Take(Convert.ToInt32(q.Top.F(outer), Inv));
            result.Rows = output.ToList();
            return result;
        }

        public static void Truncate(Ctx ctx, string[] name)
        {
            var db = name.Length > 2 && name[name.Length - 3] != "" ? ctx.Srv.Find(name[name.Length - 3]) : ctx.Db;
            var schema = name.Length > 1 && name[name.Length - 2] != "" ? name[name.Length - 2] : "dbo";
            var table = db?.Objects.FirstOrDefault(o => o.Type == "U" && Eq(o.Name, name.Last()) && Eq(o.Schema, schema)) ?? throw new SqlError(4701,
                $"Cannot find the object \"{string.Join(".", name)}\" because it does not exist or you do not have permissions.");
            if (db.Objects.Any(o => o.Type == "F" && string.Equals(o.RefTable, table.Name, StringComparison.OrdinalIgnoreCase)))
                throw new SqlError(4712, $"Cannot truncate table '{table.Name}' because it is being referenced by a FOREIGN KEY constraint.");
            table.Rows.Clear();
        }

        static DbObject Table(Ctx ctx, string[] name)
        {
            var db = name.Length > 2 && name[name.Length - 3] != "" ? ctx.Srv.Find(name[name.Length - 3]) : ctx.Db;
            return db?.Find(name.Last(), "U") ?? throw new SqlError(208, $"Invalid object name '{string.Join(".", name)}'.");
        }

        /// <summary>One row; columns left out are NULL (defaults, identities and computed columns are not filled).</summary>
        public static void Insert(Ctx ctx, string[] name, List<string> columns, List<object> values)
        {
            var table = Table(ctx, name);
            if (columns.Count != values.Count)
                throw new SqlError(109, "The number of values in the VALUES clause must match the number of columns specified in the INSERT statement.");
            // No nullability, key, check or foreign-key rule is enforced here, so a NULL in a NOT
            // NULL column or a duplicate key is accepted, while SQL Server rejects these with an
            // error. Values are only converted to the column's type through Rowset.Cast.
            var row = new object[table.Columns.Count];
            for (int i = 0; i < columns.Count; i++)
            {
                int c = table.Columns.FindIndex(x => Eq(x.Name, columns[i]));
                if (c < 0) throw new SqlError(207, $"Invalid column name '{columns[i]}'.");
                row[c] = Rowset.Cast(values[i], table.Columns[c].Code);
            }
            table.Rows.Add(row);
        }

        public static int Delete(Ctx ctx, string[] name, Ex where)
        {
            var table = Table(ctx, name);
            var rowset = Database.TableRowset(table);
            // Rows are removed with no check for foreign keys that reference them, while SQL
            // Server fails a DELETE that would leave referencing rows behind. The WHERE clause
            // sees only this table's columns, under the table's last name part.
            return table.Rows.RemoveAll(row => where == null ||
                Equals(where.F(new Scope {Ctx = ctx, Sets = new[] {rowset}, Aliases = new[] {name.Last()}, Cur = new[] {row}}), true));
        }

        public static Rowset CallProc(Ctx ctx, string[] name, Dictionary<string, object> named, List<object> positional)
        {
            var db = name.Length > 2 && name[name.Length - 3] != "" ? ctx.Srv.Find(name[name.Length - 3]) : ctx.Db;
            if (db == null) throw new SqlError(911, $"Database '{name[name.Length - 3]}' does not exist.");
            Func<string, int, string> arg = (parameter, i) =>
                Convert.ToString(named.TryGetValue(parameter, out var v) ? v : i < positional.Count ? positional[i] : null, Inv);
            switch (name.Last().ToLowerInvariant())
            {
                // Any argument is ignored here and the whole list is returned, while SQL Server's
                // sp_helpdb given a @dbname reports on that database alone, including its files.
                case "sp_helpdb": return ctx.Srv.HelpDb();
                case "sp_helpindex": return db.HelpIndex(arg("@objname", 0));
                case "sp_procedure_params_100_managed": return db.ProcedureParameters(arg("@procedure_name", 0));
                case "sp_addextendedproperty":
                case "sp_updateextendedproperty":
                    db.SetDescription(name.Last().ToLowerInvariant() == "sp_addextendedproperty", arg("@name", 0), arg("@value", 1),
                        arg("@level1name", 5), arg("@level2type", 6));
                    return null;
            }
            if (db.Find(name.Last(), "P") != null)
                throw new SqlError(50000, $"SqlServerStandIn holds procedure '{name.Last()}' but does not run procedures.");
            throw new SqlError(2812, $"Could not find stored procedure '{string.Join(".", name)}'.");
        }
    }
}
