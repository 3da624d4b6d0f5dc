// Stand-in for SQL Server, which can't be had here (stubs/): a small TDS server on loopback that
// keeps its data in an SQLite file. It speaks just enough TDS 7.4 for Mono's System.Data.SqlClient
// (PRELOGIN without encryption, LOGIN7, SQL batches and sp_executesql with nvarchar parameters)
// and turns the T-SQL that the news site sends and ships into SQLite's.
// Usage: SqlServer <sqlite file> <schema.sql> [port, 1433]; a missing file is made from the schema.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

// Each loopback connection is served on its own thread: TDS messages are read, their SQL is run on
// one SQLite file under a shared lock, and the answers are written back.
string db = args[0];
var gate = new object();
byte[] collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
const int PacketSize = 4096;

if (!File.Exists(db))
{
    string schema = File.ReadAllText(args[1]);
    schema = Regex.Replace(schema, @"\bint\s+identity\s*\(\s*\d+\s*,\s*\d+\s*\)\s+primary\s+key",
        "integer primary key autoincrement", RegexOptions.IgnoreCase);
    schema = Regex.Replace(schema, @"\(\s*max\s*\)", "", RegexOptions.IgnoreCase);
    using var conn = new SqliteConnection("Data Source=" + db);
    conn.Open();
    new SqliteCommand(schema, conn).ExecuteNonQuery();
}
var listener = new TcpListener(IPAddress.Loopback, args.Length > 2 ? int.Parse(args[2]) : 1433);
listener.Start();
Console.WriteLine("SQL Server stand-in on " + listener.LocalEndpoint);
while (true)
{
    var client = listener.AcceptTcpClient();
    new Thread(() =>
    {
        try { Serve(client.GetStream()); }
        catch (Exception e) { if (e is not EndOfStreamException) Console.Error.WriteLine(e); }
        finally { client.Close(); }
    }) { IsBackground = true }.Start();
}

void Serve(Stream s)
{
    while (true)
    {
        var (type, msg) = Receive(s);
        var r = new BinaryReader(new MemoryStream(msg));
        var w = new BinaryWriter(new MemoryStream());
        switch (type)
        {
            case 0x12: // PRELOGIN: VERSION 16.0, ENCRYPTION = not supported
                w.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 2 });
                break;
            case 0x10: // LOGIN7, taken as it comes
                w.Write((byte)0xAD);
                w.Write((ushort)(1 + 4 + 1 + 2 * "SqlServer".Length + 4));
                w.Write(new byte[] { 1, 0x74, 0, 0, 4 });
                BVarChar(w, "SqlServer");
                w.Write(new byte[] { 16, 0, 0, 0 });
                EnvChange(w, 1, "news", "master");
                w.Write(new byte[] { 0xE3, 8, 0, 7, 5 });
                w.Write(collation);
                w.Write((byte)0);
                EnvChange(w, 4, PacketSize.ToString(), PacketSize.ToString());
                Done(w, 0, 0, 0);
                break;
            case 0x01: // SQL batch, after ALL_HEADERS
                int headers = r.ReadInt32();
                Run(w, Encoding.Unicode.GetString(msg, headers, msg.Length - headers), []);
                break;
            case 0x03: // RPC: sp_executesql (procedure id 10) only
                r.BaseStream.Position = r.ReadInt32();
                if (r.ReadUInt16() != 0xFFFF || r.ReadUInt16() != 10)
                    throw new NotSupportedException("only sp_executesql is served");
                r.ReadUInt16();
                var values = new List<(string Name, object? Value)>();
                while (r.BaseStream.Position < msg.Length)
                {
                    string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
                    r.ReadByte();
                    if (r.ReadByte() != 0xE7) throw new NotSupportedException("only nvarchar parameters are served");
                    values.Add((name, NVarChar(r)));
                }
                Run(w, (string)values[0].Value!, values.Skip(2));
                break;
            default:
                throw new NotSupportedException("TDS packet type " + type);
        }
        Send(s, ((MemoryStream)w.BaseStream).ToArray());
    }
}

// Runs one statement on SQLite and writes its answer: COLMETADATA, ROW… and DONE, or ERROR and DONE.
void Run(BinaryWriter w, string sql, IEnumerable<(string Name, object? Value)> parameters)
{
    var top = Regex.Match(sql, @"^\s*select\s+top\s+(\d+)\s", RegexOptions.IgnoreCase);
    if (top.Success) sql = "select " + sql[top.Length..] + " limit " + top.Groups[1].Value;
    var rows = new List<object[]>();
    bool[] ints;
    string[] names;
    try
    {
        lock (gate)
        {
            // Each statement opens its own SQLite connection, so no session state such as an open
            // transaction lasts from one batch to the next, unlike SQL Server, where it lasts for
            // the connection.
            using var conn = new SqliteConnection("Data Source=" + db);
            conn.Open();
            var cmd = new SqliteCommand(sql, conn);
            foreach (var (name, value) in parameters) cmd.Parameters.AddWithValue(name, value ?? DBNull.Value);
            using var reader = cmd.ExecuteReader();
            if (reader.FieldCount == 0)
            {
                Done(w, 0x10, Math.Max(0, reader.RecordsAffected), 0);
                return;
            }
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            // A column is int when it holds only whole numbers, or only nulls and is declared so.
            ints = Enumerable.Range(0, reader.FieldCount).Select(i =>
                rows.All(row => row[i] is long or DBNull) && (rows.Any(row => row[i] is long)
                || reader.GetDataTypeName(i).Contains("int", StringComparison.OrdinalIgnoreCase))).ToArray();
            names = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray();
        }
    }
    catch (Exception e)
    {
        w.Write((byte)0xAA);
        w.Write((ushort)(4 + 1 + 1 + 2 + 2 * e.Message.Length + 1 + 1 + 4));
        // Every failure is reported as error number 50000 with state 1 and class 16, whatever went
        // wrong, unlike SQL Server, which sends the number and severity of the actual error.
        w.Write(50000);
        w.Write(new byte[] { 1, 16 });
        w.Write((ushort)e.Message.Length);
        w.Write(Encoding.Unicode.GetBytes(e.Message));
        w.Write(new byte[] { 0, 0, 0, 0, 0, 0 });
        Done(w, 0x02, 0, 0);
        return;
    }
    w.Write((byte)0x81);
    w.Write((ushort)names.Length);
    for (int i = 0; i < names.Length; i++)
    {
        w.Write(0u);
        w.Write((ushort)1); // nullable
        // Only two column types are ever reported, int and nvarchar(max), so values of any other
        // type reach the client as text, unlike SQL Server, which reports each column's declared
        // type.
        if (ints[i]) w.Write(new byte[] { 0x26, 4 });
        else
        {
            w.Write((byte)0xE7); // nvarchar(max)
            w.Write((ushort)0xFFFF);
            w.Write(collation);
        }
        BVarChar(w, names[i]);
    }
    foreach (var row in rows)
    {
        w.Write((byte)0xD1);
        for (int i = 0; i < row.Length; i++)
        {
            if (ints[i])
            {
                if (row[i] is long v) { w.Write((byte)4); w.Write((int)v); }
                else w.Write((byte)0);
                continue;
            }
            if (row[i] is DBNull) { w.Write(ulong.MaxValue); continue; }
            var text = Encoding.Unicode.GetBytes(Convert.ToString(row[i], CultureInfo.InvariantCulture)!);
            w.Write((ulong)text.Length);
            if (text.Length > 0) { w.Write(text.Length); w.Write(text); }
            w.Write(0);
        }
    }
    Done(w, 0x10, rows.Count, 0xC1);
}

static string? NVarChar(BinaryReader r)
{
    ushort max = r.ReadUInt16();
    r.ReadBytes(5);
    if (max != 0xFFFF)
    {
        ushort length = r.ReadUInt16();
        return length == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(length));
    }
    if (r.ReadUInt64() == ulong.MaxValue) return null;
    var text = new MemoryStream();
    for (uint chunk; (chunk = r.ReadUInt32()) != 0;) text.Write(r.ReadBytes((int)chunk));
    return Encoding.Unicode.GetString(text.ToArray());
}

static void BVarChar(BinaryWriter w, string text)
{
    w.Write((byte)text.Length);
    w.Write(Encoding.Unicode.GetBytes(text));
}

static void EnvChange(BinaryWriter w, byte type, string value, string old)
{
    w.Write((byte)0xE3);
    w.Write((ushort)(3 + 2 * (value.Length + old.Length)));
    w.Write(type);
    BVarChar(w, value);
    BVarChar(w, old);
}

// The client counts rows affected only where the command is not a SELECT (0xC1).
static void Done(BinaryWriter w, ushort status, long count, ushort command)
{
    w.Write((byte)0xFD);
    w.Write(status);
    w.Write(command);
    w.Write(count);
}

static (byte, byte[]) Receive(Stream s)
{
    var msg = new MemoryStream();
    var head = new byte[8];
    do
    {
        s.ReadExactly(head);
        var body = new byte[(head[2] << 8 | head[3]) - 8];
        s.ReadExactly(body);
        msg.Write(body);
    } while ((head[1] & 1) == 0);
    return (head[0], msg.ToArray());
}

static void Send(Stream s, byte[] data)
{
    byte id = 1;
    for (int at = 0; ; at += PacketSize - 8)
    {
        int n = Math.Min(PacketSize - 8, data.Length - at);
        bool last = at + n == data.Length;
        s.Write([4, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, id++, 0]);
        s.Write(data, at, n);
        if (last) return;
    }
}
