// Stand-in for SQL Server: a small T-SQL tokenizer and the few rewrites that turn the statements
// UltraCheque sends (and its database script) into SQL that SQLite accepts. Nothing else is changed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SqlServerStandIn;

enum Tok { Space, Comment, Word, Quoted, Str, Param, Number, Symbol }

sealed class Token
{
    public readonly Tok Kind;
    public readonly string Text;
    public Token(Tok kind, string text) { Kind = kind; Text = text; }
    public bool Is(string word) => Kind == Tok.Word && Text.Equals(word, StringComparison.OrdinalIgnoreCase);
    public bool IsSym(char c) => Kind == Tok.Symbol && Text[0] == c;
    public bool Blank => Kind is Tok.Space or Tok.Comment;
    public bool IsName => Kind is Tok.Word or Tok.Quoted;
    /// <summary>An identifier without its [] or "" quotes.</summary>
    public string Name => Kind == Tok.Quoted ? Text[1..^1] : Text;
    public override string ToString() => Text;
}

static class TSql
{
    /// <summary>GETDATE(): local time as text that sorts, the form every datetime is stored in.</summary>
    public const string Now = "strftime('%Y-%m-%d %H:%M:%f','now','localtime')";

    static readonly Dictionary<string, string> CatalogViews = new(StringComparer.OrdinalIgnoreCase)
    {
        ["indexes"] = "(SELECT name, tbl_name FROM sqlite_master WHERE type = 'index')",
        ["tables"] = "(SELECT name FROM sqlite_master WHERE type = 'table')",
        ["objects"] = "(SELECT name, type FROM sqlite_master)",
    };

    static readonly HashSet<string> CharTypes = new(StringComparer.OrdinalIgnoreCase)
        { "char", "varchar", "nchar", "nvarchar", "text", "ntext", "uniqueidentifier", "xml", "sysname" };

    // ---- tokens ----

    public static List<Token> Tokenize(string s)
    {
        var list = new List<Token>();
        int i = 0;
        while (i < s.Length)
        {
            char c = s[i];
            int start = i;
            Tok kind;
            if (char.IsWhiteSpace(c)) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; kind = Tok.Space; }
            else if (c == '-' && At(s, i + 1) == '-') { while (i < s.Length && s[i] != '\n') i++; kind = Tok.Comment; }
            else if (c == '/' && At(s, i + 1) == '*') { int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal); i = e < 0 ? s.Length : e + 2; kind = Tok.Comment; }
            else if (c == '\'' || ((c == 'N' || c == 'n') && At(s, i + 1) == '\'')) { if (c != '\'') i++; i = SkipQuoted(s, i, '\''); kind = Tok.Str; }
            else if (c == '[') { i = SkipQuoted(s, i, ']'); kind = Tok.Quoted; }
            else if (c == '"') { i = SkipQuoted(s, i, '"'); kind = Tok.Quoted; }
            else if (c == '@') { i++; while (i < s.Length && (IsWordChar(s[i]) || s[i] == '@')) i++; kind = Tok.Param; }
            else if (char.IsDigit(c) || (c == '.' && char.IsDigit(At(s, i + 1)))) { while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '.')) i++; kind = Tok.Number; }
            else if (char.IsLetter(c) || c == '_' || c == '#') { while (i < s.Length && IsWordChar(s[i])) i++; kind = Tok.Word; }
            else { i++; kind = Tok.Symbol; }
            list.Add(new Token(kind, s.Substring(start, i - start)));
        }
        return list;
    }

    static char At(string s, int i) => i < s.Length ? s[i] : '\0';
    static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c is '_' or '$' or '#';

    /// <summary>Index just past the closing quote; a doubled closing character is an escape.</summary>
    static int SkipQuoted(string s, int i, char close)
    {
        for (i++; i < s.Length; i++)
        {
            if (s[i] != close) continue;
            if (At(s, i + 1) != close) return i + 1;
            i++;
        }
        return i;
    }

    public static string Render(IEnumerable<Token> tokens) => string.Concat(tokens.Select(t => t.Text));

    static Token W(string text) => new(Tok.Word, text);

    /// <summary>Index of the next token after i that is not blank, or t.Count.</summary>
    public static int Next(List<Token> t, int i) { do i++; while (i < t.Count && t[i].Blank); return i; }

    static int Prev(List<Token> t, int i) { do i--; while (i >= 0 && t[i].Blank); return i; }

    static Token At(List<Token> t, int i) => i >= 0 && i < t.Count ? t[i] : null;

    /// <summary>Index of the ')' that closes the '(' at open.</summary>
    static int Match(List<Token> t, int open)
    {
        int depth = 0;
        for (int i = open; i < t.Count; i++)
        {
            if (t[i].IsSym('(')) depth++;
            else if (t[i].IsSym(')') && --depth == 0) return i;
        }
        throw new SqlError(102, "Incorrect syntax: missing ')'.");
    }

    public static string FirstWord(List<Token> t) => At(t, Next(t, -1)) is { Kind: Tok.Word } w ? w.Text.ToUpperInvariant() : null;

    /// <summary>Splits a batch into statements at the semicolons outside parentheses.</summary>
    public static List<List<Token>> SplitStatements(List<Token> tokens)
    {
        var result = new List<List<Token>>();
        var cur = new List<Token>();
        int depth = 0;
        foreach (var t in tokens)
        {
            if (t.IsSym('(')) depth++;
            else if (t.IsSym(')')) depth--;
            if (depth == 0 && t.IsSym(';')) { Flush(); continue; }
            cur.Add(t);
        }
        Flush();
        return result;

        void Flush()
        {
            if (cur.Any(t => !t.Blank)) result.Add(cur);
            cur = new List<Token>();
        }
    }

    // ---- rewrites of what SQLite lacks ----

    /// <summary>
    /// CREATE TABLE types (see RewriteCreateTable), N'..' literals, dbo. prefixes, GETDATE(), LEN, ISNULL, @@IDENTITY/SCOPE_IDENTITY(), sys.indexes,
    /// string + string, TOP n, DROP INDEX .. ON t, [NON]CLUSTERED; and parameter names spelled the
    /// way the client declared them (T-SQL names are case-insensitive, SQLite's are not).
    /// </summary>
    public static List<Token> Rewrite(List<Token> src, IReadOnlyDictionary<string, string> paramNames)
    {
        var t = FirstWord(src) == "CREATE" && At(src, Next(src, Next(src, -1))) is { } table && table.Is("TABLE")
            ? RewriteCreateTable(src) : new List<Token>(src);
        for (int i = 0; i < t.Count; i++)
        {
            var tok = t[i];
            int n = Next(t, i);
            var next = At(t, n);
            if (tok.Kind == Tok.Str && tok.Text[0] != '\'')
                t[i] = new Token(Tok.Str, tok.Text[1..]);
            else if (tok.Kind == Tok.Param && tok.Text.Equals("@@IDENTITY", StringComparison.OrdinalIgnoreCase))
                t[i] = W("last_insert_rowid()");
            else if (tok.Kind == Tok.Param && paramNames != null && paramNames.TryGetValue(tok.Text.ToUpperInvariant(), out var declared))
                t[i] = new Token(Tok.Param, declared);
            else if (tok.IsName && tok.Name.Equals("dbo", StringComparison.OrdinalIgnoreCase) && At(t, i + 1) is { } dot && dot.IsSym('.'))
                t.RemoveRange(i--, 2);
            else if (tok.Is("sys") && next != null && next.IsSym('.') && At(t, Next(t, n)) is { } view && CatalogViews.TryGetValue(view.Name, out var sub))
            {
                t.RemoveRange(i, Next(t, n) - i + 1);
                t.Insert(i, W(sub));
            }
            else if (tok.Is("CLUSTERED") || tok.Is("NONCLUSTERED"))
                t.RemoveAt(i--);
            else if (tok.Kind == Tok.Word && next != null && next.IsSym('('))
            {
                string fn = tok.Text.ToUpperInvariant();
                if (fn is "GETDATE" or "SCOPE_IDENTITY" && At(t, Next(t, n)) is { } close && close.IsSym(')'))
                {
                    t.RemoveRange(i, Next(t, n) - i + 1);
                    t.Insert(i, W(fn == "GETDATE" ? Now : "last_insert_rowid()"));
                }
                else if (fn == "LEN") t[i] = W("length");
                else if (fn == "ISNULL") t[i] = W("ifnull");
            }
            else if (tok.IsSym('+') && (At(t, Prev(t, i))?.Kind == Tok.Str || next?.Kind == Tok.Str))
                t[i] = new Token(Tok.Symbol, "||");
        }
        RewriteTop(t);
        RewriteDropIndex(t);
        return t;
    }

    /// <summary>SELECT [DISTINCT] TOP n|(n) ... → SELECT [DISTINCT] ... LIMIT n, at the end of that SELECT.</summary>
    static void RewriteTop(List<Token> t)
    {
        for (int i = 0; i < t.Count; i++)
        {
            if (!t[i].Is("SELECT")) continue;
            int k = Next(t, i);
            if (At(t, k) is { } d && (d.Is("DISTINCT") || d.Is("ALL"))) k = Next(t, k);
            if (At(t, k) is not { } top || !top.Is("TOP")) continue;
            int v = Next(t, k), end = v;
            string limit = At(t, v)?.Text ?? throw new SqlError(102, "Incorrect syntax near 'TOP'.");
            if (t[v].IsSym('(')) { end = Match(t, v); limit = Render(t.GetRange(v + 1, end - v - 1)); }
            t.RemoveRange(k, end - k + 1);
            // The SELECT ends at the ')' that closes the parenthesis it stands in, or at the statement's end.
            int depth = 0, j = i + 1;
            for (; j < t.Count; j++)
            {
                if (t[j].IsSym('(')) depth++;
                else if (t[j].IsSym(')') && depth-- == 0) break;
            }
            while (j > i + 1 && t[j - 1].Blank) j--;
            t.Insert(j, W(" LIMIT " + limit));
        }
    }

    /// <summary>DROP INDEX name ON table → DROP INDEX name.</summary>
    static void RewriteDropIndex(List<Token> t)
    {
        for (int i = 0; i < t.Count; i++)
        {
            if (!t[i].Is("DROP") || At(t, Next(t, i)) is not { } idx || !idx.Is("INDEX")) continue;
            int on = Next(t, Next(t, Next(t, i)));
            if (At(t, on) is not { } o || !o.Is("ON")) continue;
            int end = Next(t, on);
            while (At(t, Next(t, end)) is { } dot && dot.IsSym('.')) end = Next(t, Next(t, end));
            t.RemoveRange(on, Math.Min(end, t.Count - 1) - on + 1);
        }
    }

    /// <summary>IF [NOT] EXISTS (...) statement → the condition and the statement.</summary>
    public static (List<Token> Condition, List<Token> Body) SplitIf(List<Token> t)
    {
        int start = Next(t, Next(t, -1)), c = start;
        if (At(t, c) is { } not && not.Is("NOT")) c = Next(t, c);
        if (At(t, c) is not { } exists || !exists.Is("EXISTS") || At(t, Next(t, c)) is not { } open || !open.IsSym('('))
            throw new SqlError(102, "The SQL Server stand-in runs only IF [NOT] EXISTS (...) <statement>.");
        int close = Match(t, Next(t, c));
        return (t.GetRange(start, close - start + 1), t.GetRange(close + 1, t.Count - close - 1));
    }

    /// <summary>
    /// The expression a result column alias stands for ("COUNT(1) AS RowNum" → "COUNT(1)"), searched
    /// anywhere in the statement so that an alias defined in a subquery is found too.
    /// </summary>
    public static string AliasExpression(List<Token> t, string alias)
    {
        for (int i = 0; i < t.Count; i++)
        {
            if (!t[i].IsName || !t[i].Name.Equals(alias, StringComparison.OrdinalIgnoreCase)) continue;
            int asIdx = Prev(t, i);
            if (At(t, asIdx) is not { } a || !a.Is("AS")) continue;
            int j = asIdx - 1, depth = 0;
            for (; j >= 0; j--)
            {
                if (t[j].IsSym(')')) depth++;
                else if (t[j].IsSym('(') && depth-- == 0) break;
                else if (depth == 0 && (t[j].IsSym(',') || t[j].Is("SELECT") || t[j].Is("DISTINCT"))) break;
            }
            return Render(t.GetRange(j + 1, asIdx - j - 1)).Trim();
        }
        return null;
    }

    // ---- the database script ----

    /// <summary>The script's statements (GO separates batches), rewritten for SQLite; SET/USE/PRINT are left out.</summary>
    public static IEnumerable<string> ScriptStatements(string script)
    {
        foreach (var batch in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            foreach (var stmt in SplitStatements(Tokenize(batch)))
            {
                string first = FirstWord(stmt);
                if (first is null or "SET" or "USE" or "PRINT") continue;
                yield return Render(Rewrite(stmt, null));
            }
    }

    /// <summary>
    /// CREATE TABLE: "int IDENTITY(1,1)" → INTEGER (with the column's PRIMARY KEY it numbers rows like
    /// IDENTITY), "(max)" dropped, and text columns compare case-insensitively as under SQL Server's
    /// default CI collation (COLLATE NOCASE). The declared type names stay, so results carry them.
    /// </summary>
    static List<Token> RewriteCreateTable(List<Token> src)
    {
        var t = new List<Token>(src);
        for (int i = 0; i < t.Count; i++)
        {
            if (t[i].Is("IDENTITY"))
            {
                int end = At(t, Next(t, i)) is { } p && p.IsSym('(') ? Match(t, Next(t, i)) : i;
                t.RemoveRange(i, end - i + 1);
                t[Prev(t, i)] = W("INTEGER");
                continue;
            }
            if (t[i].Is("COLLATE") && At(t, Next(t, i)) is { } coll)
            {
                t[Next(t, i)] = W(coll.Text.Contains("_CS", StringComparison.OrdinalIgnoreCase) ? "BINARY" : "NOCASE");
                continue;
            }
            // A type follows a column name, which follows '(' or ','.
            if (t[i].Kind != Tok.Word || At(t, Prev(t, i)) is not { IsName: true } || At(t, Prev(t, Prev(t, i))) is not { } before
                || !(before.IsSym('(') || before.IsSym(','))) continue;
            int last = i;
            if (At(t, Next(t, i)) is { } open && open.IsSym('('))
            {
                int close = Match(t, Next(t, i));
                if (Render(t.GetRange(Next(t, i) + 1, close - Next(t, i) - 1)).Trim().Equals("max", StringComparison.OrdinalIgnoreCase))
                    t.RemoveRange(i + 1, close - i);
                else last = close;
            }
            if (CharTypes.Contains(t[i].Text) && !(At(t, Next(t, last)) is { } nx && nx.Is("COLLATE")))
                t.Insert(last + 1, W(" COLLATE NOCASE"));
        }
        return t;
    }
}
