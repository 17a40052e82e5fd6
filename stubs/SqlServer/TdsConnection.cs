// Stand-in for SQL Server: one client connection. Reads TDS messages (PRELOGIN, LOGIN7, SQL batch,
// RPC, transaction manager request, attention) and answers each with TDS tokens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

sealed class TdsConnection
{
    const byte SqlBatch = 1, Rpc = 3, Reply = 4, Attention = 6, TransactionManager = 14, Login7 = 16, PreLogin = 18;
    const byte StatusEom = 0x01, StatusResetConnection = 0x08;

    readonly TcpClient client;
    readonly NetworkStream stream;
    readonly Database db;
    readonly int spid;
    readonly Session session;
    readonly string server = Environment.MachineName;
    int packetSize = 4096;
    byte packetId;
    long transactionId;
    string database = "UltraCheque";

    public TdsConnection(TcpClient client, Database db, int spid)
    {
        this.client = client;
        stream = client.GetStream();
        this.db = db;
        this.spid = spid;
        session = new Session(db);
    }

    public void Run()
    {
        try
        {
            while (ReadMessage(out byte type, out byte status, out byte[] data))
            {
                if ((status & StatusResetConnection) != 0)
                {
                    session.Reset();
                    if (db.Verbose) Console.Error.WriteLine($"[{spid}] reset connection");
                }
                switch (type)
                {
                    // The client's PRELOGIN options are not read and the same fixed reply always
                    // goes back; because it declines encryption, no TLS handshake follows, whereas
                    // SQL Server can encrypt the login or the whole connection.
                    case PreLogin: Send(PreLoginReply()); break;
                    case Login7: Login(data); break;
                    case SqlBatch: Batch(data); break;
                    case Rpc: RpcRequest(data); break;
                    case TransactionManager: TmRequest(data); break;
                    // Each request is answered in full before the next one is read, so an
                    // attention only gets a DONE with the attention bit and nothing is cancelled,
                    // unlike SQL Server, which stops the running request.
                    case Attention:
                        if (db.Verbose) Console.Error.WriteLine($"[{spid}] attention");
                        var w = new TdsWriter();
                        w.DoneToken(TdsWriter.Done, TdsWriter.DoneAttn, 0, 0);
                        Send(w.ToArray());
                        break;
                    default: throw new InvalidDataException($"TDS packet type {type} is not handled by the stand-in.");
                }
            }
        }
        catch (IOException) { }   // client went away
        catch (Exception e) { Console.Error.WriteLine($"[{spid}] {e}"); }
        finally
        {
            session.Dispose();
            client.Dispose();
            if (db.Verbose) Console.Error.WriteLine($"[{spid}] closed");
        }
    }

    // ---- packets ----

    bool ReadMessage(out byte type, out byte status, out byte[] data)
    {
        type = status = 0;
        var body = new MemoryStream();
        var header = new byte[8];
        for (bool first = true; ; first = false)
        {
            if (!ReadExactly(header)) { data = null; return false; }
            if (first) { type = header[0]; status = header[1]; }
            var chunk = new byte[(header[2] << 8 | header[3]) - 8];
            if (!ReadExactly(chunk)) { data = null; return false; }
            body.Write(chunk);
            if ((header[1] & StatusEom) != 0) break;
        }
        data = body.ToArray();
        return true;
    }

    bool ReadExactly(byte[] buffer)
    {
        for (int got = 0; got < buffer.Length;)
        {
            int n = stream.Read(buffer, got, buffer.Length - got);
            if (n == 0) return false;
            got += n;
        }
        return true;
    }

    void Send(byte[] payload)
    {
        int max = packetSize - 8, offset = 0;
        do
        {
            int len = Math.Min(max, payload.Length - offset);
            bool last = offset + len == payload.Length;
            var packet = new byte[len + 8];
            packet[0] = Reply;
            packet[1] = last ? StatusEom : (byte)0;
            packet[2] = (byte)((len + 8) >> 8);
            packet[3] = (byte)(len + 8);
            packet[4] = (byte)(spid >> 8);
            packet[5] = (byte)spid;
            packet[6] = ++packetId;
            Buffer.BlockCopy(payload, offset, packet, 8, len);
            stream.Write(packet);
            offset += len;
        } while (offset < payload.Length);
    }

    // ---- login ----

    static byte[] PreLoginReply()
    {
        // Options: VERSION, ENCRYPTION (2 = ENCRYPT_NOT_SUP), INSTOPT, THREADID, MARS; then their data.
        var options = new (byte Token, byte[] Data)[]
        {
            (0, new byte[] { 12, 0, 0x07, 0xD0, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (3, new byte[4]), (4, new byte[] { 0 }),
        };
        var ms = new MemoryStream();
        int offset = options.Length * 5 + 1;
        foreach (var (token, data) in options)
        {
            ms.WriteByte(token);
            ms.WriteByte((byte)(offset >> 8)); ms.WriteByte((byte)offset);
            ms.WriteByte((byte)(data.Length >> 8)); ms.WriteByte((byte)data.Length);
            offset += data.Length;
        }
        ms.WriteByte(0xFF);
        foreach (var (_, data) in options) ms.Write(data);
        return ms.ToArray();
    }

    void Login(byte[] data)
    {
        // LOGIN7 fixed part: packet size at 8, (offset, length) of the database name at 68. Any login is accepted.
        int requested = BitConverter.ToInt32(data, 8);
        int dbOffset = BitConverter.ToUInt16(data, 68), dbLength = BitConverter.ToUInt16(data, 70);
        // Whatever database name the client sends is taken without a check, whereas SQL Server
        // refuses a login to a database that does not exist.
        if (dbLength > 0) database = Encoding.Unicode.GetString(data, dbOffset, dbLength * 2);
        int newSize = requested is >= 512 and <= 32767 ? requested : 4096;

        var w = new TdsWriter();
        w.EnvChange(1, database, "master");
        w.EnvChange(7, TdsWriter.Collation, Array.Empty<byte>());
        w.EnvChange(2, "us_english", "");
        w.LoginAck();
        w.EnvChange(4, newSize.ToString(), packetSize.ToString());
        w.DoneToken(TdsWriter.Done, 0, 0, 0);
        Send(w.ToArray());
        packetSize = newSize;
        if (db.Verbose) Console.Error.WriteLine($"[{spid}] login, database {database}, packet size {newSize}");
    }

    // ---- SQL batch and RPC ----

    static void SkipAllHeaders(Reader r) => r.Pos += (int)r.U32();   // TDS 7.2+: transaction descriptor etc.

    void Batch(byte[] data)
    {
        var r = new Reader(data);
        SkipAllHeaders(r);
        string sql = Encoding.Unicode.GetString(data, r.Pos, data.Length - r.Pos);
        if (db.Verbose) Console.Error.WriteLine($"[{spid}] batch: {sql.Trim()}");
        var results = new List<Result>();
        SqlError error = null;
        try { session.Execute(sql, new List<Param>(), results); }
        catch (SqlError e) { error = e; }

        var w = new TdsWriter();
        for (int i = 0; i < results.Count; i++)
            WriteResult(w, results[i], TdsWriter.Done, error != null || i < results.Count - 1);
        if (error != null) WriteError(w, error, TdsWriter.Done, "");
        else if (results.Count == 0) w.DoneToken(TdsWriter.Done, 0, 0, 0);
        Send(w.ToArray());
    }

    void RpcRequest(byte[] data)
    {
        var r = new Reader(data);
        SkipAllHeaders(r);
        var w = new TdsWriter();
        try
        {
            while (!r.End)
            {
                ushort nameLength = r.U16();
                string proc = nameLength == 0xFFFF ? ProcName(r.U16()) : r.Utf16(nameLength);
                r.U16();   // option flags
                var prms = new List<Param>();
                while (!r.End && r.Peek is not (0x80 or 0xFF or 0xFE))
                    if (ReadParam(r) is { } p) prms.Add(p);
                bool more = !r.End && r.U8() != 0 && !r.End;   // batch separator between RPCs
                RunProcedure(w, proc, prms, more);
            }
        }
        catch (SqlError e) { WriteError(w, e, TdsWriter.DoneProc, ""); }
        Send(w.ToArray());
    }

    static string ProcName(ushort id) => id switch
    {
        10 => "sp_executesql", 11 => "sp_prepare", 12 => "sp_execute", 13 => "sp_prepexec", 15 => "sp_unprepare",
        _ => "proc#" + id,
    };

    void RunProcedure(TdsWriter w, string proc, List<Param> prms, bool more)
    {
        if (db.Verbose) Console.Error.WriteLine($"[{spid}] rpc {proc}: {string.Join(", ", prms.ConvertAll(p => $"{p.Name}={Show(p.Value)}"))}");
        var results = new List<Result>();
        SqlError error = null;
        string name = proc.Replace("[", "").Replace("]", "");
        name = name[(name.LastIndexOf('.') + 1)..].ToLowerInvariant();
        try
        {
            // Only sp_executesql and sp_detach_db run. Any other name, including the sp_prepare,
            // sp_execute, sp_prepexec and sp_unprepare names that ProcName yields, gets error
            // 2812, whereas SQL Server runs them.
            switch (name)
            {
                case "sp_executesql":
                    // @stmt, then @params (the declarations), then the values by name.
                    session.Execute(prms[0].Value as string ?? "", prms.GetRange(Math.Min(2, prms.Count), Math.Max(0, prms.Count - 2)), results);
                    break;
                case "sp_detach_db":
                    string dbName = Convert.ToString(prms.Find(p => p.Name.Equals("@dbname", StringComparison.OrdinalIgnoreCase))?.Value ?? prms[0].Value);
                    if (!string.Equals(dbName, database, StringComparison.OrdinalIgnoreCase))
                        throw new SqlError(15010, $"The database '{dbName}' does not exist. Supply a valid database name.");
                    session.Detach();
                    break;
                default:
                    throw new SqlError(2812, $"Could not find stored procedure '{proc}'.");
            }
        }
        catch (SqlError e) { error = e; }
        catch (ArgumentException) { error = new SqlError(201, $"Procedure or function '{proc}' expects parameters which were not supplied."); }

        foreach (var result in results) WriteResult(w, result, TdsWriter.DoneInProc, true);
        if (error != null)
        {
            w.Error(error.Number, error.Message, server, proc);
            w.DoneToken(TdsWriter.DoneProc, (ushort)(TdsWriter.DoneError | (more ? TdsWriter.DoneMore : 0)), 0xE0, 0);
            return;
        }
        w.ReturnStatus(0);
        w.DoneToken(TdsWriter.DoneProc, more ? TdsWriter.DoneMore : (ushort)0, 0xE0, 0);
    }

    static void WriteResult(TdsWriter w, Result result, byte doneToken, bool more)
    {
        if (result.Columns != null) w.ResultSet(result);
        ushort status = (ushort)((more ? TdsWriter.DoneMore : 0) | (result.Count >= 0 ? TdsWriter.DoneCount : 0));
        w.DoneToken(doneToken, status, result.CurCmd, result.Count);
    }

    void WriteError(TdsWriter w, SqlError e, byte doneToken, string proc)
    {
        if (db.Verbose) Console.Error.WriteLine($"[{spid}] error {e.Number}: {e.Message}");
        w.Error(e.Number, e.Message, server, proc);
        w.DoneToken(doneToken, TdsWriter.DoneError, 0, 0);
    }

    static string Show(object v) => v switch
    {
        null => "NULL",
        string s => s.Length > 60 ? $"'{s[..60]}...' ({s.Length} chars)" : $"'{s}'",
        byte[] b => $"<{b.Length} bytes>",
        _ => v.ToString(),
    };

    // ---- RPC parameters: TYPE_INFO and value ----

    /// <summary>One parameter; null when the client sent it as "use the default".</summary>
    static Param ReadParam(Reader r)
    {
        var p = new Param { Name = r.Utf16(r.U8()) };
        // The by-reference (output) bit of this status is never looked at, so no output parameter
        // value is sent back, unlike SQL Server, which returns one in a RETURNVALUE token.
        byte status = r.U8();
        byte type = r.U8();
        int length = 0;
        byte scale = 0;
        bool plp = false;
        Encoding encoding = null;
        switch (type)
        {
            case 0x26 or 0x68 or 0x6D or 0x6E or 0x6F or 0x24: r.U8(); break;                 // INTN BITN FLTN MONEYN DATETIMN GUID
            case 0x6A or 0x6C: r.U8(); r.U8(); scale = r.U8(); break;                         // DECIMALN NUMERICN: size, precision, scale
            case 0x28: break;                                                                 // DATEN
            case 0x29 or 0x2A or 0x2B: scale = r.U8(); break;                                 // TIMEN DATETIME2N DATETIMEOFFSETN
            case 0xA5 or 0xAD: plp = r.U16() == 0xFFFF; break;                                // BIGVARBIN BIGBINARY
            case 0xA7 or 0xAF or 0xE7 or 0xEF:                                                // BIGVARCHR BIGCHAR NVARCHAR NCHAR
                plp = r.U16() == 0xFFFF;
                encoding = CodePage(r.Bytes(5));
                break;
            case 0x22: r.U32(); break;                                                        // IMAGE
            case 0x23 or 0x63: r.U32(); encoding = CodePage(r.Bytes(5)); break;               // TEXT NTEXT
            case 0xF1:                                                                        // XML
                if (r.U8() != 0) { r.Utf16(r.U8()); r.Utf16(r.U8()); r.Utf16(r.U16()); }
                plp = true;
                break;
            default:
                length = FixedLength(type);
                // Types that have no case above and no fixed length here, such as sql_variant or
                // table-valued parameters, are refused with error 8016, though SQL Server accepts
                // them.
                if (length < 0) throw new SqlError(8016, $"The stand-in cannot read parameter {p.Name} of TDS type 0x{type:X2}.");
                break;
        }

        byte[] raw;
        if (plp) raw = r.Plp();
        else if (type is 0xA5 or 0xAD or 0xA7 or 0xAF or 0xE7 or 0xEF) { int n = r.U16(); raw = n == 0xFFFF ? null : r.Bytes(n); }
        else if (type is 0x22 or 0x23 or 0x63) { uint n = r.U32(); raw = n == 0xFFFFFFFF ? null : r.Bytes((int)n); }
        else if (length > 0) raw = r.Bytes(length);
        else { int n = r.U8(); raw = n == 0 ? null : r.Bytes(n); }

        // fDefaultValue: no value given (SqlParameter.Value == null): left out, as SQL Server treats it
        // as not supplied (an error for sp_executesql, the default for a procedure).
        if ((status & 0x02) != 0) return null;
        p.Value = raw == null ? null : Decode(type, raw, scale, encoding);
        return p;
    }

    static int FixedLength(byte type) => type switch
    {
        0x1F => 0, 0x30 or 0x32 => 1, 0x34 => 2, 0x38 or 0x3B or 0x3A or 0x7A => 4, 0x7F or 0x3E or 0x3C or 0x3D => 8, _ => -1,
    };

    static Encoding CodePage(byte[] collation)
    {
        int lcid = collation[0] | collation[1] << 8 | (collation[2] & 0x0F) << 16;
        // Only a few Windows locale IDs get their own code page, and every SQL collation (non-zero
        // sort ID) is read as 1252, whereas SQL Server takes the code page from the full
        // collation.
        int codePage = collation[4] != 0 ? 1252 : lcid switch
        {
            0x0804 or 0x1004 => 936, 0x0404 or 0x0C04 or 0x1404 => 950, 0x0411 => 932, 0x0412 => 949, _ => 1252,
        };
        return Encoding.GetEncoding(codePage);
    }

    static readonly DateTime Epoch1900 = new(1900, 1, 1);

    static object Decode(byte type, byte[] b, byte scale, Encoding encoding)
    {
        switch (type)
        {
            case 0xE7 or 0xEF or 0x63: return Encoding.Unicode.GetString(b);
            case 0xA7 or 0xAF or 0x23: return encoding.GetString(b);
            case 0xF1: return Encoding.Unicode.GetString(b).TrimStart('\uFEFF');
            case 0xA5 or 0xAD or 0x22: return b;
            case 0x24: return new Guid(b);
            case 0x32 or 0x68: return b[0] != 0;
            case 0x30 or 0x34 or 0x38 or 0x7F or 0x26:
                return b.Length switch { 1 => (long)b[0], 2 => BitConverter.ToInt16(b), 4 => BitConverter.ToInt32(b), _ => BitConverter.ToInt64(b) };
            case 0x3B or 0x3E or 0x6D: return b.Length == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
            case 0x3C or 0x7A or 0x6E:
                return b.Length == 4 ? BitConverter.ToInt32(b) / 10000m
                    : ((long)BitConverter.ToInt32(b, 0) << 32 | BitConverter.ToUInt32(b, 4)) / 10000m;
            case 0x3D or 0x3A or 0x6F:
                return b.Length == 4
                    ? Epoch1900.AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2))
                    : Epoch1900.AddDays(BitConverter.ToInt32(b, 0)).AddTicks((long)Math.Round(BitConverter.ToUInt32(b, 4) * (TimeSpan.TicksPerSecond / 300.0)));
            case 0x6A or 0x6C:
                var magnitude = new BigInteger(b.AsSpan(1), isUnsigned: true);
                var value = (decimal)magnitude / (decimal)BigInteger.Pow(10, scale);
                return b[0] == 1 ? value : -value;
            case 0x28: return DateTime.MinValue.AddDays(b[0] | b[1] << 8 | b[2] << 16);
            case 0x2A:
                var timeBytes = new byte[8];
                Array.Copy(b, timeBytes, b.Length - 3);
                long time = BitConverter.ToInt64(timeBytes) * (long)Math.Pow(10, 7 - scale);
                int d = b[^3] | b[^2] << 8 | b[^1] << 16;
                return DateTime.MinValue.AddDays(d).AddTicks(time);
            // TIMEN and DATETIMEOFFSETN parameters get through the TYPE_INFO switch in ReadParam
            // but have no case here, so they end in this error, though SQL Server accepts both.
            default: throw new SqlError(8016, $"The stand-in cannot read a parameter of TDS type 0x{type:X2}.");
        }
    }

    // ---- transaction manager requests: begin, commit, rollback, save ----

    void TmRequest(byte[] data)
    {
        var r = new Reader(data);
        SkipAllHeaders(r);
        ushort request = r.U16();
        var w = new TdsWriter();
        try
        {
            switch (request)
            {
                case 5:   // TM_BEGIN_XACT: isolation level, name
                    // The isolation level byte is skipped and the transaction name is never read,
                    // whereas SQL Server applies the requested isolation level to the new
                    // transaction.
                    r.U8();
                    Begin(w);
                    break;
                case 7:   // TM_COMMIT_XACT: name, flags (1 = begin a new transaction)
                {
                    r.Utf16(r.U8());
                    byte flags = r.End ? (byte)0 : r.U8();
                    session.Commit();
                    w.EnvChange(9, Array.Empty<byte>(), BitConverter.GetBytes(transactionId));
                    if ((flags & 1) != 0) Begin(w);
                    break;
                }
                case 8:   // TM_ROLLBACK_XACT: name (a savepoint), flags
                {
                    string name = r.Utf16(r.U8());
                    byte flags = r.End ? (byte)0 : r.U8();
                    if (name.Length > 0) { session.RollbackTo(name); break; }
                    session.Rollback();
                    w.EnvChange(10, Array.Empty<byte>(), BitConverter.GetBytes(transactionId));
                    if ((flags & 1) != 0) Begin(w);
                    break;
                }
                case 9:   // TM_SAVE_XACT: name
                    session.Save(r.Utf16(r.U8()));
                    break;
                default:
                    throw new SqlError(8509, $"Transaction manager request {request} (distributed transactions) is not supported by the stand-in.");
            }
            w.DoneToken(TdsWriter.Done, 0, 0, 0);
        }
        catch (SqlError e) { WriteError(w, e, TdsWriter.Done, ""); }
        if (db.Verbose) Console.Error.WriteLine($"[{spid}] transaction request {request}");
        Send(w.ToArray());
    }

    void Begin(TdsWriter w)
    {
        session.Begin();
        transactionId++;
        w.EnvChange(8, BitConverter.GetBytes(transactionId), Array.Empty<byte>());
    }

    /// <summary>Little-endian reader over one message's payload.</summary>
    sealed class Reader
    {
        readonly byte[] b;
        public int Pos;
        public Reader(byte[] b) { this.b = b; }
        public bool End => Pos >= b.Length;
        public byte Peek => b[Pos];
        public byte U8() => b[Pos++];
        public ushort U16() { var v = BitConverter.ToUInt16(b, Pos); Pos += 2; return v; }
        public uint U32() { var v = BitConverter.ToUInt32(b, Pos); Pos += 4; return v; }
        public ulong U64() { var v = BitConverter.ToUInt64(b, Pos); Pos += 8; return v; }
        public byte[] Bytes(int n) { var v = b.AsSpan(Pos, n).ToArray(); Pos += n; return v; }
        public string Utf16(int chars) => Encoding.Unicode.GetString(Bytes(chars * 2));

        /// <summary>A PLP value: total length (all ones = NULL), then chunks until a zero-length one.</summary>
        public byte[] Plp()
        {
            if (U64() == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            for (uint n; (n = U32()) != 0;) ms.Write(Bytes((int)n));
            return ms.ToArray();
        }
    }
}
