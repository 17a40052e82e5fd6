// Stand-in for SQL Server: the SQLite side. Runs each translated statement, binds the parameters,
// and gives every result column the SQL Server type the client expects (from the column's declared
// type, from the expression, or from the values).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

enum SqlType { TinyInt, SmallInt, Int, BigInt, Bit, Float, Money, Decimal, DateTime, Guid, NVarChar, VarBinary }

sealed class Column
{
    public string Name;
    public SqlType Type;
    public bool Max;     // nvarchar(max)/varbinary(max), sent as PLP
    public byte Scale;   // decimal
}

/// <summary>One statement's outcome: a result set (Columns != null) and/or a row count.</summary>
sealed class Result
{
    public List<Column> Columns;
    public List<object[]> Rows;
    public long Count = -1;   // rows returned or affected; -1 when there is none
    public byte CurCmd;       // DONE CurCmd: 0xC1 SELECT, 0xC3 INSERT, 0xC4 DELETE, 0xC5 UPDATE
}

sealed class Param
{
    public string Name;
    public object Value;   // null = SQL NULL
}

/// <summary>An error the client receives as a TDS ERROR token, and so as a SqlException.</summary>
sealed class SqlError : Exception
{
    public readonly int Number;
    public SqlError(int number, string message) : base(message) { Number = number; }
}

/// <summary>The data file, shared by all connections.</summary>
sealed class Database
{
    public readonly string Path;
    public bool Verbose;
    readonly object typesLock = new();
    Dictionary<string, string> columnTypes;   // column name → declared type, over all tables

    public Database(string path) { Path = System.IO.Path.GetFullPath(path); }

    public string ConnectionString => new SqliteConnectionStringBuilder { DataSource = Path, DefaultTimeout = 30 }.ToString();

    /// <summary>Makes a new data file from the T-SQL script; a failed run leaves no file behind.</summary>
    public void CreateFromScript(string scriptPath)
    {
        try
        {
            using var conn = new SqliteConnection(ConnectionString);
            conn.Open();
            using var tx = conn.BeginTransaction();
            foreach (var sql in TSql.ScriptStatements(File.ReadAllText(scriptPath)))
            {
                using var cmd = conn.CreateCommand();
                cmd.Transaction = tx;
                cmd.CommandText = sql;
                try { cmd.ExecuteNonQuery(); }
                catch (SqliteException e) { throw new InvalidDataException($"{e.Message}\n  in: {sql.Trim()}"); }
            }
            tx.Commit();
        }
        catch
        {
            SqliteConnection.ClearAllPools();
            File.Delete(Path);
            throw;
        }
    }

    /// <summary>The declared type of a column of that name in any table (for MAX(col) and the like).</summary>
    public string DeclaredType(SqliteConnection conn, string column)
    {
        lock (typesLock)
        {
            if (columnTypes == null)
            {
                columnTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                using var cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT p.name, p.type FROM sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type = 'table'";
                using var r = cmd.ExecuteReader();
                while (r.Read()) columnTypes.TryAdd(r.GetString(0), r.GetString(1));
            }
            return columnTypes.TryGetValue(column, out var t) ? t : null;
        }
    }

    public void SchemaChanged() { lock (typesLock) columnTypes = null; }
}

/// <summary>One client connection's SQLite connection and transaction.</summary>
sealed class Session : IDisposable
{
    readonly Database db;
    SqliteConnection conn;
    public bool InTransaction { get; private set; }

    public Session(Database db) { this.db = db; }

    SqliteConnection Conn
    {
        get
        {
            if (conn == null) { conn = new SqliteConnection(db.ConnectionString); conn.Open(); }
            return conn;
        }
    }

    /// <summary>Runs a batch statement by statement, adding each outcome to results; throws SqlError.</summary>
    public void Execute(string sql, IList<Param> prms, List<Result> results)
    {
        var names = new Dictionary<string, string>();
        foreach (var p in prms) names.TryAdd(p.Name.ToUpperInvariant(), p.Name);
        foreach (var stmt in TSql.SplitStatements(TSql.Tokenize(sql)))
            Run(TSql.Rewrite(stmt, names), prms, results);
    }

    void Run(List<Token> stmt, IList<Param> prms, List<Result> results)
    {
        string first = TSql.FirstWord(stmt);
        // This stub drops SET, USE and PRINT, whereas SQL Server applies the option, switches the
        // database or returns the message to the client.
        if (first is null or "SET" or "USE" or "PRINT") return;   // session options: nothing to do
        if (first == "IF")
        {
            var (condition, body) = TSql.SplitIf(stmt);
            if (Convert.ToInt64(Query("SELECT " + TSql.Render(condition), prms, null).Rows[0][0]) != 0)
                Run(body, prms, results);
            return;
        }
        if (first == "BACKUP")   // BACKUP DATABASE name TO DISK = path: a copy of the data file there
        {
            var disk = Regex.Match(TSql.Render(stmt), @"\bDISK\s*=\s*(.+?)[\s;]*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // BACKUP DATABASE copies the data file to the DISK path with SQLite's VACUUM INTO, so
            // the file written is an SQLite database and not a SQL Server backup set.
            results.Add(Query("VACUUM INTO " + disk.Groups[1].Value, prms, null));
            return;
        }
        foreach (var t in stmt)
            if (t.Kind == Tok.Param && !t.Text.StartsWith("@@") && !prms.Any(p => p.Name == t.Text))
                throw new SqlError(8178, $"The parameterized query expects the parameter '{t.Text}', which was not supplied.");
        var result = Query(TSql.Render(stmt), prms, stmt);
        if (result.Columns == null && first is "INSERT" or "UPDATE" or "DELETE")
            result.CurCmd = first switch { "INSERT" => (byte)0xC3, "DELETE" => (byte)0xC4, _ => (byte)0xC5 };
        else if (result.Columns == null)
            result.Count = -1;
        if (first is "CREATE" or "DROP" or "ALTER") db.SchemaChanged();
        results.Add(result);
    }

    Result Query(string sql, IList<Param> prms, List<Token> stmt)
    {
        if (db.Verbose) Console.Error.WriteLine("  sql: " + sql.Trim());
        try
        {
            using var cmd = Conn.CreateCommand();
            cmd.CommandText = sql;
            foreach (var p in prms) cmd.Parameters.AddWithValue(p.Name, ToSqlite(p.Value));
            using var reader = cmd.ExecuteReader();
            if (reader.FieldCount == 0) return new Result { Count = reader.RecordsAffected };
            return ReadResult(reader, stmt);
        }
        catch (SqliteException e) { throw Translate(e); }
    }

    /// <summary>
    /// Decimals are stored as doubles here, so values beyond about 15 significant digits lose
    /// precision, unlike SQL Server's exact decimal and money types.
    /// </summary>
    static object ToSqlite(object v) => v switch
    {
        null => DBNull.Value,
        DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture),
        bool b => b ? 1L : 0L,
        Guid g => g.ToString().ToUpperInvariant(),
        decimal m => (double)m,
        float f => (double)f,
        byte or short or int => Convert.ToInt64(v),
        _ => v,
    };

    static SqlError Translate(SqliteException e)
    {
        string m = e.Message;
        // Only these SQLite messages map to SQL Server error numbers, and every other error gets
        // 50000. In all cases the message text stays SQLite's own rather than SQL Server's.
        int number = m.Contains("no such table") ? 208
            : m.Contains("no such column") ? 207
            : m.Contains("UNIQUE constraint") ? 2627
            : m.Contains("NOT NULL constraint") ? 515
            : m.Contains("syntax error") || m.Contains("incomplete input") ? 102
            : e.SqliteErrorCode is 5 or 6 ? 1222   // busy/locked
            : 50000;
        return new SqlError(number, m);
    }

    // ---- result columns ----

    Result ReadResult(SqliteDataReader reader, List<Token> stmt)
    {
        int n = reader.FieldCount;
        var declared = new string[n];
        for (int i = 0; i < n; i++)
        {
            try { declared[i] = reader.GetDataTypeName(i)?.ToLowerInvariant(); } catch (InvalidOperationException) { }
            // Without a declared type SQLite names the stored value's class; the expression decides then.
            if (declared[i] is "integer" or "real" or "text" or "blob") declared[i] = null;
        }
        var rows = new List<object[]>();
        while (reader.Read())
        {
            var row = new object[n];
            reader.GetValues(row);
            rows.Add(row);
        }
        var columns = new List<Column>();
        for (int i = 0; i < n; i++)
        {
            var col = new Column { Name = reader.GetName(i) };
            // Where a column has no declared type, the type is guessed from the expression or from
            // the returned values. SQL Server takes it from the schema, so an empty result of a
            // computed column comes back as nvarchar here.
            col.Type = TypeOf(declared[i]) ?? TypeOfExpression(stmt, col.Name) ?? TypeOfValues(rows, i);
            foreach (var row in rows) row[i] = ToClr(row[i], col.Type);
            foreach (var row in rows)
                switch (row[i])
                {
                    // nvarchar(max) and varbinary(max) are chosen by the length of the returned
                    // values, not by the column's declaration as in SQL Server.
                    case string s when s.Length > 4000: col.Max = true; break;
                    case byte[] b when b.Length > 8000: col.Max = true; break;
                    case decimal d: col.Scale = Math.Max(col.Scale, d.Scale); break;
                }
            columns.Add(col);
        }
        return new Result { Columns = columns, Rows = rows, Count = rows.Count, CurCmd = 0xC1 };
    }

    static SqlType? TypeOf(string declared) => Regex.Replace(declared ?? "", @"\(.*", "").Trim().ToLowerInvariant() switch
    {
        "tinyint" => SqlType.TinyInt,
        "smallint" => SqlType.SmallInt,
        "int" or "integer" => SqlType.Int,
        "bigint" => SqlType.BigInt,
        "bit" => SqlType.Bit,
        "float" or "real" or "double" => SqlType.Float,
        "money" or "smallmoney" => SqlType.Money,
        "decimal" or "numeric" => SqlType.Decimal,
        "datetime" or "smalldatetime" or "date" or "datetime2" => SqlType.DateTime,
        "uniqueidentifier" => SqlType.Guid,
        "varbinary" or "binary" or "image" or "blob" => SqlType.VarBinary,
        "nvarchar" or "varchar" or "nchar" or "char" or "ntext" or "text" or "xml" or "sysname" => SqlType.NVarChar,
        _ => null,
    };

    /// <summary>COUNT → int, ROW_NUMBER → bigint, MAX(col) → col's type, CAST(.. AS t) → t, GETDATE() → datetime.</summary>
    SqlType? TypeOfExpression(List<Token> stmt, string name)
    {
        string expr = name.Contains('(') ? name : stmt == null ? null : TSql.AliasExpression(stmt, name);
        if (expr == null) return null;
        string e = Regex.Replace(expr, @"\s+", "").ToUpperInvariant();
        if (e.StartsWith("COUNT(")) return SqlType.Int;
        if (e.StartsWith("COUNT_BIG(") || Regex.IsMatch(e, @"^(ROW_NUMBER|RANK|DENSE_RANK|NTILE)\(")) return SqlType.BigInt;
        if (Regex.IsMatch(e, @"^(LENGTH|LEN)\(")) return SqlType.Int;
        if (e.StartsWith("STRFTIME(")) return SqlType.DateTime;
        var m = Regex.Match(e, @"^(MAX|MIN|SUM|AVG)\((?:[^().]+\.)?\[?([^().\[\]]+)\]?\)$");
        if (m.Success) return TypeOf(db.DeclaredType(Conn, m.Groups[2].Value));
        m = Regex.Match(expr, @"^\s*CAST\s*\(.*\bAS\s+(\w+)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        return m.Success ? TypeOf(m.Groups[1].Value) : null;
    }

    static SqlType TypeOfValues(List<object[]> rows, int i)
    {
        var values = rows.Select(r => r[i]).Where(v => v is not DBNull).ToList();
        return values.FirstOrDefault() switch
        {
            long => values.All(v => v is long l && l >= int.MinValue && l <= int.MaxValue) ? SqlType.Int : SqlType.BigInt,
            double => SqlType.Float,
            byte[] => SqlType.VarBinary,
            _ => SqlType.NVarChar,
        };
    }

    static readonly string[] DateFormats =
        { "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss.FFFFFFF" };

    /// <summary>A stored SQLite value as the CLR value the TDS writer sends for that type (null for NULL).</summary>
    static object ToClr(object v, SqlType type)
    {
        if (v is DBNull or null) return null;
        var inv = CultureInfo.InvariantCulture;
        try
        {
            switch (type)
            {
                case SqlType.TinyInt or SqlType.SmallInt or SqlType.Int or SqlType.BigInt:
                    long l = v is double dd ? (long)dd : Convert.ToInt64(v, inv);
                    long max = type switch { SqlType.TinyInt => byte.MaxValue, SqlType.SmallInt => short.MaxValue, SqlType.Int => int.MaxValue, _ => long.MaxValue };
                    long min = type switch { SqlType.TinyInt => 0, SqlType.SmallInt => short.MinValue, SqlType.Int => int.MinValue, _ => long.MinValue };
                    if (l < min || l > max) throw new SqlError(8115, $"Arithmetic overflow error converting expression to data type {type}.");
                    return l;
                case SqlType.Bit:
                    return v is string s ? s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) : Convert.ToDouble(v, inv) != 0;
                case SqlType.Float:
                    return Convert.ToDouble(v, inv);
                case SqlType.Money or SqlType.Decimal:
                    return v is string ds ? decimal.Parse(ds, NumberStyles.Float, inv) : Convert.ToDecimal(v, inv);
                case SqlType.DateTime:
                    string text = Convert.ToString(v, inv);
                    return DateTime.TryParseExact(text, DateFormats, inv, DateTimeStyles.None, out var d) ? d : DateTime.Parse(text, inv);
                case SqlType.Guid:
                    return v is byte[] { Length: 16 } g ? new Guid(g) : Guid.Parse(Convert.ToString(v, inv));
                case SqlType.VarBinary:
                    return v as byte[] ?? System.Text.Encoding.UTF8.GetBytes(Convert.ToString(v, inv));
                default:
                    return v switch { byte[] b => "0x" + Convert.ToHexString(b), double f => f.ToString("R", inv), _ => Convert.ToString(v, inv) };
            }
        }
        catch (Exception e) when (e is FormatException or InvalidCastException or OverflowException)
        {
            throw new SqlError(245, $"Conversion failed when converting the value '{v}' to data type {type.ToString().ToLowerInvariant()}.");
        }
    }

    // ---- transactions (TDS transaction manager requests) ----

    void Exec(string sql)
    {
        if (db.Verbose) Console.Error.WriteLine("  sql: " + sql);
        try
        {
            using var cmd = Conn.CreateCommand();
            cmd.CommandText = sql;
            cmd.ExecuteNonQuery();
        }
        catch (SqliteException e) { throw Translate(e); }
    }

    public void Begin()
    {
        if (InTransaction) throw new SqlError(3902, "A transaction is already open on this connection.");
        // BEGIN IMMEDIATE takes SQLite's write lock on the whole file, so another connection's
        // transaction waits or fails with 1222, where SQL Server locks only the rows or pages
        // involved.
        Exec("BEGIN IMMEDIATE");
        InTransaction = true;
    }

    public void Commit()
    {
        if (!InTransaction) throw new SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        Exec("COMMIT");
        InTransaction = false;
    }

    public void Rollback()
    {
        if (InTransaction && !Conn.AutoCommitOff()) { InTransaction = false; return; }   // SQLite already ended it
        if (InTransaction) Exec("ROLLBACK");
        InTransaction = false;
    }

    public void Save(string name) => Exec($"SAVEPOINT \"{name.Replace("\"", "\"\"")}\"");

    public void RollbackTo(string name) => Exec($"ROLLBACK TO \"{name.Replace("\"", "\"\"")}\"");

    /// <summary>A pooled connection being reused: nothing of the previous user's transaction stays.</summary>
    public void Reset() => Rollback();

    /// <summary>sp_detach_db: ends this connection's use of the file and closes the pooled handles, so the file is complete and free.</summary>
    public void Detach()
    {
        // After this stub's detach the file stays usable, because the next statement reopens it
        // through Conn. In SQL Server a detached database is unavailable until it is attached
        // again.
        if (InTransaction) throw new SqlError(3702, "Cannot detach the database because it is currently in use (open transaction).");
        conn?.Dispose();
        conn = null;
        SqliteConnection.ClearAllPools();
    }

    public void Dispose()
    {
        try { Rollback(); } catch (SqlError) { }
        conn?.Dispose();
    }
}

static class SqliteExtensions
{
    /// <summary>True while SQLite has an open transaction on the connection.</summary>
    public static bool AutoCommitOff(this SqliteConnection c) => SQLitePCL.raw.sqlite3_get_autocommit(c.Handle) == 0;
}
