// Stand-in for SQL Server: builds the TDS tokens of a server reply (LOGINACK, ENVCHANGE, COLMETADATA,
// ROW, DONE/DONEPROC/DONEINPROC, RETURNSTATUS, ERROR) and encodes values by SQL Server type.
using System;
using System.IO;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

sealed class TdsWriter
{
    public const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
    public const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;

    /// <summary>Chinese_PRC_CI_AS (LCID 0x0804, code page 936): the client encodes varchar parameters with it.</summary>
    public static readonly byte[] Collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 };

    readonly MemoryStream ms = new();
    readonly BinaryWriter w;

    public TdsWriter() { w = new BinaryWriter(ms); }

    public byte[] ToArray() => ms.ToArray();

    static void BVarChar(BinaryWriter w, string s) { w.Write((byte)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }
    static void UsVarChar(BinaryWriter w, string s) { w.Write((ushort)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }
    static void BVarByte(BinaryWriter w, byte[] b) { w.Write((byte)b.Length); w.Write(b); }

    /// <summary>A token whose body is preceded by its USHORT length.</summary>
    void Token(byte token, Action<BinaryWriter> body)
    {
        var inner = new MemoryStream();
        body(new BinaryWriter(inner));
        w.Write(token);
        w.Write((ushort)inner.Length);
        w.Write(inner.ToArray());
    }

    public void EnvChange(byte type, string newValue, string oldValue) =>
        Token(0xE3, b => { b.Write(type); BVarChar(b, newValue); BVarChar(b, oldValue); });

    public void EnvChange(byte type, byte[] newValue, byte[] oldValue) =>
        Token(0xE3, b => { b.Write(type); BVarByte(b, newValue); BVarByte(b, oldValue); });

    public void LoginAck() => Token(0xAD, b =>
    {
        // The reply is fixed at TDS 7.4 and server version 12.0.2000, whereas a real SQL Server
        // reports its own build and the TDS version it agreed with the client.
        b.Write((byte)1);                            // SQL_TSQL
        b.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 }); // TDS 7.4
        BVarChar(b, "Microsoft SQL Server");
        b.Write(new byte[] { 12, 0, 0x07, 0xD0 });    // 12.0.2000
    });

    public void Error(int number, string message, string server, string proc = "", byte severity = 16) => Token(0xAA, b =>
    {
        b.Write(number);
        // State and line number are always 1 here, whereas SQL Server reports the state the error
        // was raised with and the line where it happened.
        b.Write((byte)1);   // state
        b.Write(severity);
        UsVarChar(b, message.Length > 4000 ? message[..4000] : message);
        BVarChar(b, server);
        BVarChar(b, proc);
        b.Write(1);         // line number
    });

    public void DoneToken(byte token, ushort status, ushort curCmd, long count)
    {
        w.Write(token);
        w.Write(status);
        w.Write(curCmd);
        w.Write(count < 0 ? 0L : count);
    }

    public void ReturnStatus(int value) { w.Write((byte)0x79); w.Write(value); }

    /// <summary>COLMETADATA and one ROW per row.</summary>
    public void ResultSet(Result r)
    {
        w.Write((byte)0x81);
        w.Write((ushort)r.Columns.Count);
        foreach (var c in r.Columns)
        {
            w.Write(0);               // user type
            // Every column is declared nullable with user type 0, whereas SQL Server sets these
            // flags from each column's own definition.
            w.Write((ushort)0x0001);  // flags: nullable
            TypeInfo(c);
            BVarChar(w, c.Name.Length > 128 ? c.Name[..128] : c.Name);
        }
        foreach (var row in r.Rows)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < row.Length; i++) Value(r.Columns[i], row[i]);
        }
    }

    void TypeInfo(Column c)
    {
        switch (c.Type)
        {
            case SqlType.TinyInt: w.Write((byte)0x26); w.Write((byte)1); break;   // INTN
            case SqlType.SmallInt: w.Write((byte)0x26); w.Write((byte)2); break;
            case SqlType.Int: w.Write((byte)0x26); w.Write((byte)4); break;
            case SqlType.BigInt: w.Write((byte)0x26); w.Write((byte)8); break;
            case SqlType.Bit: w.Write((byte)0x68); w.Write((byte)1); break;       // BITN
            case SqlType.Float: w.Write((byte)0x6D); w.Write((byte)8); break;     // FLTN
            case SqlType.Money: w.Write((byte)0x6E); w.Write((byte)8); break;     // MONEYN
            // Precision is always sent as 38 with a 17-byte length, whereas SQL Server sends the
            // precision the column was declared with.
            case SqlType.Decimal: w.Write((byte)0x6A); w.Write((byte)17); w.Write((byte)38); w.Write(c.Scale); break; // DECIMALN(38,s)
            case SqlType.DateTime: w.Write((byte)0x6F); w.Write((byte)8); break;  // DATETIMN
            case SqlType.Guid: w.Write((byte)0x24); w.Write((byte)16); break;     // GUIDTYPE
            // Every NVarChar column carries the one fixed collation above, whereas SQL Server
            // sends the collation of the column or of its database.
            case SqlType.NVarChar: w.Write((byte)0xE7); w.Write(c.Max ? (ushort)0xFFFF : (ushort)8000); w.Write(Collation); break;
            case SqlType.VarBinary: w.Write((byte)0xA5); w.Write(c.Max ? (ushort)0xFFFF : (ushort)8000); break;
        }
    }

    static readonly DateTime Epoch1900 = new(1900, 1, 1);

    void Value(Column c, object v)
    {
        if (v == null)
        {
            if (c.Type is SqlType.NVarChar or SqlType.VarBinary)
            {
                if (c.Max) w.Write(ulong.MaxValue); else w.Write((ushort)0xFFFF);
            }
            else w.Write((byte)0);
            return;
        }
        switch (c.Type)
        {
            case SqlType.TinyInt: w.Write((byte)1); w.Write((byte)(long)v); break;
            case SqlType.SmallInt: w.Write((byte)2); w.Write((short)(long)v); break;
            case SqlType.Int: w.Write((byte)4); w.Write((int)(long)v); break;
            case SqlType.BigInt: w.Write((byte)8); w.Write((long)v); break;
            case SqlType.Bit: w.Write((byte)1); w.Write((bool)v ? (byte)1 : (byte)0); break;
            case SqlType.Float: w.Write((byte)8); w.Write((double)v); break;
            case SqlType.Money:
                long money = (long)decimal.Round((decimal)v * 10000m);
                w.Write((byte)8); w.Write((int)(money >> 32)); w.Write((uint)money);
                break;
            case SqlType.Decimal: Decimal((decimal)v, c.Scale); break;
            case SqlType.DateTime:
                var dt = (DateTime)v;
                int days = (dt.Date - Epoch1900).Days;
                long ticks = (long)Math.Round(dt.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                if (ticks >= 300L * 86400) { days++; ticks = 0; }
                w.Write((byte)8); w.Write(days); w.Write((uint)ticks);
                break;
            case SqlType.Guid: w.Write((byte)16); w.Write(((Guid)v).ToByteArray()); break;
            case SqlType.NVarChar: Bytes(c, Encoding.Unicode.GetBytes((string)v)); break;
            case SqlType.VarBinary: Bytes(c, (byte[])v); break;
        }
    }

    void Bytes(Column c, byte[] b)
    {
        if (!c.Max) { w.Write((ushort)b.Length); w.Write(b); return; }
        w.Write((ulong)b.Length);                          // PLP: total length, chunks, terminator
        if (b.Length > 0) { w.Write(b.Length); w.Write(b); }
        w.Write(0);
    }

    void Decimal(decimal v, byte scale)
    {
        int[] bits = decimal.GetBits(decimal.Round(v, scale));
        var mantissa = (BigInteger)(uint)bits[0] | (BigInteger)(uint)bits[1] << 32 | (BigInteger)(uint)bits[2] << 64;
        mantissa *= BigInteger.Pow(10, scale - ((bits[3] >> 16) & 0xFF));
        var bytes = new byte[16];
        mantissa.TryWriteBytes(bytes, out _, isUnsigned: true);
        w.Write((byte)17);
        w.Write(bits[3] < 0 ? (byte)0 : (byte)1);
        w.Write(bytes);
    }
}
