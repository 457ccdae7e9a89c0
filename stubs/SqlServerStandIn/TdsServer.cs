// Stand-in for SQL Server (stubs/SqlServerStandIn): listens on 127.0.0.1 and speaks TDS 7.4 to
// System.Data.SqlClient: PRELOGIN without encryption, LOGIN7 with a SQL login (any user and password),
// SQL batches and RPC calls (sp_executesql with parameters, and the system procedures), answering from
// the databases of its data file, and transaction requests (acknowledged; nothing is undone). Errors go
// back as TDS ERROR tokens.
// Run alone: SqlServerStandIn.exe --data <file> --port <n>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    public class TdsServer : IDisposable
    {
        const int PacketSize = 4096;
        static readonly byte[] Collation = {0x09, 0x04, 0xD0, 0x00, 0x34}; // SQL_Latin1_General_CP1_CI_AS
        static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        readonly Catalog data;
        readonly TcpListener listener;
        readonly List<TcpClient> clients = new List<TcpClient>();

        TdsServer(Catalog data, int port)
        {
            this.data = data;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint) listener.LocalEndpoint).Port;
            new Thread(Accept) {IsBackground = true}.Start();
        }

        public int Port { get; }

        public IList<string> DatabaseNames => data.Databases.Select(d => d.Name).ToList();

        /// <summary>Loads the data file and listens on 127.0.0.1 at the port; 0 takes a free port.</summary>
        public static TdsServer Start(string dataFile, int port = 0) => new TdsServer(new Catalog(dataFile), port);

        /// <summary>A System.Data.SqlClient connection string for the database; any login is accepted.</summary>
        public string ConnectionString(string database) =>
            $"Data Source=127.0.0.1,{Port};User ID=sa;Password=standin;Database={database}";

        public void Dispose()
        {
            listener.Stop();
            lock (clients) clients.ForEach(c => c.Close());
        }

        public static void Main(string[] args)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleDatabase.xml");
            int port = 0;
            for (int i = 0; i + 1 < args.Length; i += 2)
                if (args[i] == "--data") file = args[i + 1];
                else if (args[i] == "--port") port = int.Parse(args[i + 1]);
            using (var server = Start(file, port))
            {
                Console.WriteLine($"SqlServerStandIn listening on 127.0.0.1,{server.Port}; databases: {string.Join(", ", server.DatabaseNames)}");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    lock (clients) clients.Add(client);
                    new Thread(() => Serve(client)) {IsBackground = true}.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        void Serve(TcpClient client)
        {
            // The session starts in the first database of the data file, and a login that names no
            // database stays there, whereas SQL Server would use the login's default database.
            var session = new Ctx {Srv = data, Db = data.Databases[0]};
            try
            {
                var stream = client.GetStream();
                for (byte[] message; (message = Receive(stream, out var type, out var status)) != null;)
                {
                    // The reset-connection statuses (0x08, and 0x10 keeping the transaction) of a pooled connection's
                    // next use set the session's options back to their defaults; its database stays the login's.
                    if ((status & 0x18) != 0) session.ShowPlan = false;
                    var w = new Tokens();
                    if (type == 0x12) w.Prelogin();
                    else if (type == 0x10) Login(message, session, w);
                    else if (type == 0x01 || type == 0x03) Request(type == 0x03, message, session, w);
                    else if (type == 0x06) w.Done(0xFD, 0x20, 0, 0); // attention: nothing runs in the background
                    else if (type == 0x0E) w.Transaction(BitConverter.ToUInt16(message, BitConverter.ToInt32(message, 0)));
                    else w.Fail(0xFD, new SqlError(50000, $"SqlServerStandIn does not understand TDS message type 0x{type:X2}."));
                    Send(stream, w.ToArray());
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                client.Close();
                lock (clients) clients.Remove(client);
            }
        }

        void Login(byte[] m, Ctx session, Tokens w)
        {
            // LOGIN7 keeps the database name at the offset and length in bytes 68 to 71.
            var name = Encoding.Unicode.GetString(m, BitConverter.ToUInt16(m, 68), BitConverter.ToUInt16(m, 70) * 2);
            var db = name == "" ? data.Databases[0] : data.Find(name);
            if (db == null)
            {
                w.Fail(0xFD, new SqlError(4060, $"Cannot open database \"{name}\" requested by the login. The login failed."));
                return;
            }
            session.Db = db;
            w.EnvChange(1, db.Name, "master");
            w.CollationChange();
            w.EnvChange(2, "us_english", "");
            w.EnvChange(4, PacketSize.ToString(), PacketSize.ToString());
            w.LoginAck();
            w.Done(0xFD, 0, 0, 0);
        }

        void Request(bool rpc, byte[] m, Ctx session, Tokens w)
        {
            var r = new BinaryReader(new MemoryStream(m));
            r.BaseStream.Position = r.ReadInt32(); // ALL_HEADERS
            // SHOWPLAN_ALL stays set for the connection.
            var ctx = new Ctx {Srv = data, Db = session.Db, ShowPlan = session.ShowPlan};
            var results = new List<object>();
            SqlError error = null;
            try
            {
                // Requests from all connections run one at a time under this lock, whereas SQL
                // Server runs sessions concurrently.
                lock (data)
                {
                    if (!rpc) new Parser(Encoding.Unicode.GetString(m, (int) r.BaseStream.Position, m.Length - (int) r.BaseStream.Position)).Execute(ctx, results);
                    else
                    {
                        int length = r.ReadUInt16();
                        // Only procedure ID 10 is mapped to a name; the other well-known procedure
                        // IDs that SQL Server accepts, such as those of sp_prepare and sp_execute,
                        // give an empty name here.
                        var proc = length == 0xFFFF ? (r.ReadUInt16() == 10 ? "sp_executesql" : "") : Encoding.Unicode.GetString(r.ReadBytes(length * 2));
                        r.ReadUInt16(); // option flags
                        var args = new List<KeyValuePair<string, object>>();
                        while (r.BaseStream.Position < m.Length)
                        {
                            var name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
                            r.ReadByte(); // status flags
                            args.Add(new KeyValuePair<string, object>(name, ReadValue(r)));
                        }
                        if (proc == "sp_executesql")
                        {
                            // The first two arguments, the statement and its parameter
                            // declarations, are skipped, so the declarations are never checked
                            // against the values passed, as SQL Server checks them.
                            foreach (var a in args.Skip(2)) ctx.Params[a.Key] = a.Value;
                            new Parser((string) args[0].Value).Execute(ctx, results);
                        }
                        else
                            results.Add(Engine.CallProc(ctx, Parser.SplitName(proc), args.Where(a => a.Key != "").ToDictionary(a => a.Key, a => a.Value,
                                StringComparer.OrdinalIgnoreCase), args.Where(a => a.Key == "").Select(a => a.Value).ToList()));
                    }
                }
            }
            catch (SqlError e)
            {
                error = e;
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is EndOfStreamException || e is OverflowException)
            {
                // Conversion and read failures come back as the generic error 50000, not with the
                // specific error numbers SQL Server gives for them.
                error = new SqlError(50000, "SqlServerStandIn: " + e.Message);
            }
            session.ShowPlan = ctx.ShowPlan;
            for (int i = 0; i < results.Count; i++)
            {
                // A Rowset, the command and row count of an INSERT or DELETE, or -1 or null for neither
                var rows = results[i] as Rowset;
                var count = results[i] as (ushort Command, int Rows)?;
                if (rows != null) w.Rows(rows);
                bool more = rpc || i < results.Count - 1 || error != null;
                w.Done(rpc ? (byte) 0xFF : (byte) 0xFD, (ushort) ((more ? 1 : 0) | (rows != null || count != null ? 0x10 : 0)),
                    rows != null ? (ushort) 0xC1 : count?.Command ?? 0, rows?.Rows.Count ?? count?.Rows ?? 0);
            }
            if (error != null) w.Fail(rpc ? (byte) 0xFE : (byte) 0xFD, error);
            else if (rpc)
            {
                // Every RPC returns status 0 whatever the procedure did, unlike SQL Server, which
                // returns the procedure's RETURN value.
                w.ReturnStatus(0);
                w.Done(0xFE, 0, 0, 0);
            }
            else if (results.Count == 0) w.Done(0xFD, 0, 0, 0);
        }

        /// <summary>A parameter value of an RPC call: its TYPE_INFO, then the value.</summary>
        static object ReadValue(BinaryReader r)
        {
            byte t = r.ReadByte();
            switch (t)
            {
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                {
                    // n/var/char and var/binary; a maximum length of 0xFFFF marks (max), sent in chunks.
                    int max = r.ReadUInt16();
                    bool text = t != 0xA5 && t != 0xAD;
                    if (text) r.ReadBytes(5);
                    byte[] b;
                    if (max == 0xFFFF)
                    {
                        if (r.ReadUInt64() == ulong.MaxValue) return null;
                        var chunks = new MemoryStream();
                        for (int n; (n = r.ReadInt32()) > 0;) chunks.Write(r.ReadBytes(n), 0, n);
                        b = chunks.ToArray();
                    }
                    else
                    {
                        int n = r.ReadUInt16();
                        if (n == 0xFFFF) return null;
                        b = r.ReadBytes(n);
                    }
                    return !text ? b : (t == 0xE7 || t == 0xEF ? Encoding.Unicode : Latin1).GetString(b);
                }
                case 0x63: case 0x23:
                {
                    r.ReadInt32();
                    r.ReadBytes(5);
                    int n = r.ReadInt32();
                    return n < 0 ? null : (t == 0x63 ? Encoding.Unicode : Latin1).GetString(r.ReadBytes(n));
                }
                case 0x26: case 0x68:
                {
                    // int types and bit
                    r.ReadByte();
                    int n = r.ReadByte();
                    if (n == 0) return null;
                    if (t == 0x68) return r.ReadByte() != 0;
                    return n == 1 ? r.ReadByte() : n == 2 ? r.ReadInt16() : n == 4 ? r.ReadInt32() : (object) r.ReadInt64();
                }
                case 0x6F: case 0x6D: case 0x6E: case 0x24:
                {
                    // datetime/smalldatetime, float/real, money/smallmoney and uniqueidentifier
                    r.ReadByte();
                    int n = r.ReadByte();
                    if (n == 0) return null;
                    if (t == 0x6F) return n == 4 ? new DateTime(1900, 1, 1).AddDays(r.ReadUInt16()).AddMinutes(r.ReadUInt16())
                        : new DateTime(1900, 1, 1).AddDays(r.ReadInt32()).AddTicks(r.ReadUInt32() * TimeSpan.TicksPerSecond / 300);
                    if (t == 0x6D) return n == 4 ? r.ReadSingle() : r.ReadDouble();
                    if (t == 0x6E) return (n == 4 ? r.ReadInt32() : (long) r.ReadInt32() << 32 | r.ReadUInt32()) / 10000m;
                    return new Guid(r.ReadBytes(16));
                }
                case 0x6A: case 0x6C:
                {
                    // decimal/numeric: precision and scale, then a sign byte and the magnitude
                    r.ReadBytes(2);
                    byte scale = r.ReadByte();
                    int n = r.ReadByte();
                    if (n == 0) return null;
                    bool negative = r.ReadByte() == 0;
                    var b = new byte[16];
                    r.Read(b, 0, n - 1);
                    // Magnitudes above 96 bits, which decimal(38) holds in SQL Server, fail here
                    // because a .NET decimal cannot hold them.
                    if (BitConverter.ToInt32(b, 12) != 0) throw new OverflowException("The decimal parameter is too large.");
                    return new decimal(BitConverter.ToInt32(b, 0), BitConverter.ToInt32(b, 4), BitConverter.ToInt32(b, 8), negative, scale);
                }
                case 0x28: case 0x29: case 0x2A:
                {
                    // date (days since 0001-01-01), time (units of 10^-scale seconds), datetime2 (time, then date)
                    byte scale = t == 0x28 ? (byte) 0 : r.ReadByte();
                    int n = r.ReadByte();
                    if (n == 0) return null;
                    var time = t == 0x28 ? 0 : (long) UInt(r, t == 0x29 ? n : n - 3) * (long) Math.Pow(10, 7 - scale);
                    if (t == 0x29) return new TimeSpan(time);
                    return new DateTime(TimeSpan.TicksPerDay * (long) UInt(r, 3) + time);
                }
                default:
                    throw new SqlError(50000, $"SqlServerStandIn does not understand parameter type 0x{t:X2}.");
            }
        }

        static ulong UInt(BinaryReader r, int bytes)
        {
            ulong v = 0;
            for (int i = 0; i < bytes; i++) v |= (ulong) r.ReadByte() << 8 * i;
            return v;
        }

        /// <summary>One message; <paramref name="status"/> is the status of its first packet.</summary>
        static byte[] Receive(Stream s, out byte type, out byte status)
        {
            var message = new MemoryStream();
            type = 0;
            status = 0;
            while (true)
            {
                var header = ReadExactly(s, 8);
                var body = header == null ? null : ReadExactly(s, (header[2] << 8 | header[3]) - 8);
                if (body == null) return null;
                if (message.Length == 0) status = header[1];
                type = header[0];
                message.Write(body, 0, body.Length);
                if ((header[1] & 1) != 0) return message.ToArray();
            }
        }

        static byte[] ReadExactly(Stream s, int n)
        {
            var b = new byte[n];
            for (int at = 0, k; at < n; at += k)
                if ((k = s.Read(b, at, n - at)) <= 0) return null;
            return b;
        }

        /// <summary>Sends the reply in packets of at most PacketSize bytes, in one write.</summary>
        static void Send(Stream s, byte[] data)
        {
            var packets = new MemoryStream();
            byte id = 1;
            int at = 0;
            do
            {
                int n = Math.Min(PacketSize - 8, data.Length - at);
                packets.Write(new byte[] {4, (byte) (at + n >= data.Length ? 1 : 0), (byte) ((n + 8) >> 8), (byte) (n + 8), 0, 0, id++, 0}, 0, 8);
                packets.Write(data, at, n);
                at += n;
            } while (at < data.Length);
            s.Write(packets.ToArray(), 0, (int) packets.Length);
        }

        /// <summary>The token stream of one reply.</summary>
        class Tokens
        {
            readonly MemoryStream ms = new MemoryStream();
            readonly BinaryWriter w;

            public Tokens()
            {
                w = new BinaryWriter(ms);
            }

            public byte[] ToArray() => ms.ToArray();

            void Text(string s, bool shortLength = false)
            {
                if (shortLength) w.Write((ushort) s.Length);
                else w.Write((byte) s.Length);
                w.Write(Encoding.Unicode.GetBytes(s));
            }

            /// <summary>A token with a two-byte length, filled in once its body is written.</summary>
            void Sized(byte token, Action body)
            {
                w.Write(token);
                long at = ms.Position;
                w.Write((ushort) 0);
                body();
                long end = ms.Position;
                ms.Position = at;
                w.Write((ushort) (end - at - 2));
                ms.Position = end;
            }

            /// <summary>The PRELOGIN reply: version 13.0.4001, encryption not supported, no instance, no MARS.</summary>
            public void Prelogin()
            {
                byte[] options = {0, 1, 2, 4}, lengths = {6, 1, 1, 1};
                int at = options.Length * 5 + 1;
                for (int i = 0; i < options.Length; at += lengths[i++]) w.Write(new[] {options[i], (byte) (at >> 8), (byte) at, (byte) 0, lengths[i]});
                w.Write(new byte[] {0xFF, 13, 0, 0x0F, 0xA1, 0, 0, 2, 0, 0});
            }

            public void EnvChange(byte type, string value, string old) => Sized(0xE3, () =>
            {
                w.Write(type);
                Text(value);
                Text(old);
            });

            public void CollationChange() => Sized(0xE3, () =>
            {
                w.Write((byte) 7);
                w.Write((byte) Collation.Length);
                w.Write(Collation);
                w.Write((byte) 0);
            });

            /// <summary>TDS 7.4, server version 13.00.4001.</summary>
            public void LoginAck() => Sized(0xAD, () =>
            {
                w.Write((byte) 1);
                w.Write(new byte[] {0x74, 0, 0, 4});
                Text("SqlServerStandIn");
                w.Write(new byte[] {13, 0, 0x0F, 0xA1});
            });

            public void Fail(byte doneToken, SqlError e)
            {
                Sized(0xAA, () =>
                {
                    w.Write(e.Number);
                    w.Write((byte) 1);
                    w.Write((byte) 16);
                    Text(e.Message, true);
                    Text("SqlServerStandIn");
                    Text("");
                    w.Write(1);
                });
                Done(doneToken, 2, 0, 0);
            }

            /// <summary>
            /// The reply to a transaction manager request after its ALL_HEADERS: begin (5) gives the transaction 1, commit (7)
            /// and rollback (8) end it. Nothing is undone: statements take effect as they run.
            /// </summary>
            public void Transaction(ushort request)
            {
                Sized(0xE3, () =>
                {
                    w.Write(request == 5 ? (byte) 8 : request == 7 ? (byte) 9 : (byte) 10);
                    if (request != 5) w.Write((byte) 0);
                    w.Write((byte) 8);
                    w.Write(1L);
                    if (request == 5) w.Write((byte) 0);
                });
                Done(0xFD, 0, 0, 0);
            }

            public void Done(byte token, ushort status, ushort command, long count)
            {
                w.Write(token);
                w.Write(status);
                w.Write(command);
                w.Write(count);
            }

            public void ReturnStatus(int value)
            {
                w.Write((byte) 0x79);
                w.Write(value);
            }

            /// <summary>COLMETADATA and a ROW token for each row. Strings and binaries go as (max) types,
            /// decimals with the largest scale of their column, times with 7 decimals.</summary>
            public void Rows(Rowset r)
            {
                var scales = new byte[r.Names.Length];
                w.Write((byte) 0x81);
                w.Write((ushort) r.Names.Length);
                for (int i = 0; i < r.Names.Length; i++)
                {
                    var t = r.Types[i];
                    w.Write(0);
                    w.Write((ushort) 1); // nullable
                    if (t == typeof(string)) w.Write(new byte[] {0xE7, 0xFF, 0xFF}.Concat(Collation).ToArray());
                    else if (t == typeof(byte[])) w.Write(new byte[] {0xA5, 0xFF, 0xFF});
                    else if (t == typeof(bool)) w.Write(new byte[] {0x68, 1});
                    else if (t == typeof(DateTime)) w.Write(new byte[] {0x6F, 8});
                    else if (t == typeof(double) || t == typeof(float)) w.Write(new byte[] {0x6D, 8});
                    else if (t == typeof(Guid)) w.Write(new byte[] {0x24, 16});
                    else if (t == typeof(TimeSpan)) w.Write(new byte[] {0x29, 7});
                    else if (t == typeof(decimal))
                    {
                        scales[i] = r.Rows.Where(row => row[i] != null).Select(row => (byte) (decimal.GetBits(Convert.ToDecimal(row[i]))[3] >> 16)).DefaultIfEmpty().Max();
                        w.Write(new byte[] {0x6A, 17, 38, scales[i]});
                    }
                    else w.Write(new byte[] {0x26, (byte) Size(t)});
                    Text(r.Names[i]);
                }
                foreach (var row in r.Rows)
                {
                    w.Write((byte) 0xD1);
                    for (int i = 0; i < row.Length; i++) Value(row[i], r.Types[i], scales[i]);
                }
            }

            static int Size(Type t) => t == typeof(byte) ? 1 : t == typeof(short) ? 2 : t == typeof(long) ? 8 : 4;

            void Value(object v, Type t, byte scale)
            {
                if (t == typeof(string) || t == typeof(byte[]))
                {
                    if (v == null)
                    {
                        w.Write(ulong.MaxValue);
                        return;
                    }
                    var b = v as byte[] ?? Encoding.Unicode.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
                    w.Write((ulong) b.Length);
                    if (b.Length > 0) w.Write(b.Length);
                    w.Write(b);
                    w.Write(0);
                }
                else if (v == null) w.Write((byte) 0);
                else if (t == typeof(bool)) w.Write(new[] {(byte) 1, Convert.ToByte(v)});
                else if (t == typeof(DateTime))
                {
                    var d = Convert.ToDateTime(v);
                    w.Write((byte) 8);
                    w.Write((d.Date - new DateTime(1900, 1, 1)).Days);
                    w.Write((uint) (d.TimeOfDay.Ticks * 300 / TimeSpan.TicksPerSecond));
                }
                else if (t == typeof(double) || t == typeof(float))
                {
                    w.Write((byte) 8);
                    w.Write(Convert.ToDouble(v));
                }
                else if (t == typeof(Guid))
                {
                    w.Write((byte) 16);
                    w.Write(((Guid) v).ToByteArray());
                }
                else if (t == typeof(TimeSpan))
                {
                    w.Write((byte) 5);
                    w.Write(BitConverter.GetBytes(((TimeSpan) v).Ticks), 0, 5);
                }
                else if (t == typeof(decimal))
                {
                    // Adding a zero of the column's scale gives the value that scale.
                    var d = Convert.ToDecimal(v);
                    var bits = decimal.GetBits(Math.Abs(d) + new decimal(0, 0, 0, false, scale));
                    w.Write(new byte[] {17, (byte) (d < 0 ? 0 : 1)});
                    for (int i = 0; i < 3; i++) w.Write(bits[i]);
                    w.Write(0);
                }
                else
                {
                    int size = Size(t);
                    w.Write((byte) size);
                    if (size == 1) w.Write(Convert.ToByte(v));
                    else if (size == 2) w.Write(Convert.ToInt16(v));
                    else if (size == 8) w.Write(Convert.ToInt64(v));
                    else w.Write(Convert.ToInt32(v));
                }
            }
        }
    }
}
