/*
 * Stand-in for the Visual FoxPro ODBC driver: a small, read-only ODBC 3 driver
 * for unixODBC that reads Visual FoxPro / FoxPro tables (.dbf files, with their
 * .fpt memo files) from the folder named by SourceDB= in the connection string.
 * It exists so that UltraCheque's import of the older program's data
 * (002_CNCOMObnovoDataBase/src/ODBCClient/ODBCValdaLorProvider.cs) can run on
 * Linux under Mono, where Microsoft's driver does not exist. Every answer comes
 * from the files.
 *
 * What it does:
 *  - connection strings as the real driver takes them:
 *      Dsn=...;SourceDB=<folder>;SourceType=DBF;Deleted=Yes;...
 *    '\' in SourceDB counts as '/', and each folder name is looked up
 *    case-insensitively when the exact spelling does not exist (Windows paths).
 *    Deleted=Yes (the default) hides records marked deleted; Deleted=No shows
 *    them.  Exclusive, BackgroundFetch, Collate and Null are accepted and
 *    ignored (the driver only reads).  Settings missing from the connection
 *    string are taken from the DSN's entry in odbc.ini.
 *  - SQL: only  SELECT * FROM t  and  SELECT col, col, ... FROM t  (no WHERE,
 *    no expressions) -- what ODBCValdaLorProvider sends.  Table names map to
 *    <t>.dbf in SourceDB, looked up case-insensitively; column names too.
 *  - long field names: a .dbf holds names of at most 10 characters; a table
 *    that belongs to a database container (.dbc) names it in its header, and
 *    the driver then takes the long names from the .dbc, as Visual FoxPro does
 *    (see dbc_long_names).  Columns are named in lower case.
 *  - field types: C (SQL_CHAR), N and F (SQL_DECIMAL), Y currency (SQL_DECIMAL
 *    19,4; stored as an int64 scaled by 10000), I (SQL_INTEGER), B (SQL_DOUBLE),
 *    L (SQL_BIT), D (SQL_TYPE_DATE), T (SQL_TYPE_TIMESTAMP), M (SQL_LONGVARCHAR,
 *    or SQL_LONGVARBINARY when the field is NOCPTRANS), G/W/P blobs
 *    (SQL_LONGVARBINARY).  A blank date or datetime comes back as 1899-12-30
 *    (the "zero" date Microsoft's FoxPro drivers give for empty dates); a blank
 *    number as 0.  Fields that allow .NULL. are NULL when their bit in
 *    _NullFlags is set.
 *  - text: SQL_C_CHAR and SQL_C_BINARY give the bytes as stored (e.g. Big5);
 *    SQL_C_WCHAR decodes them with the table's code page mark (header byte 29;
 *    no mark is read as Windows-1252) through iconv.
 *  - ODBC calls: ANSI and wide ("W") forms of the calls that take strings, so
 *    the driver manager passes a Unicode application's calls (Mono's
 *    System.Data.Odbc uses the W forms) straight through. Calls traced from
 *    Mono (unixODBC trace): SQLAllocHandle, SQLSetEnvAttr, SQLSetConnectAttrW,
 *    SQLDriverConnectW, SQLGetInfoW (SQL_DRIVER_ODBC_VER; SQL_DRIVER_NAME after
 *    an error), SQLGetConnectAttrW (SQL_ATTR_CONNECTION_DEAD), SQLSetStmtAttrW
 *    (query timeout, and SQL Server's 1227/1228, answered HY092),
 *    SQLExecDirectW, SQLRowCount, SQLNumResultCols, SQLColAttributeW (name,
 *    concise type, type name, unsigned), SQLFetch, SQLGetData (SQL_C_WCHAR for
 *    GetString and text columns, SQL_C_BINARY for GetBytes, SQL_C_BIT,
 *    SQL_C_TYPE_DATE, SQL_C_TYPE_TIMESTAMP, SQL_C_SLONG), SQLMoreResults,
 *    SQLFreeStmt, SQLGetDiagRecW / SQLGetDiagFieldW, SQLDisconnect,
 *    SQLFreeHandle.  isql (ANSI) also uses SQLPrepare, SQLExecute and
 *    SQLDescribeCol.
 *
 * Build: see build.sh next to this file (gcc, unixODBC headers, -lodbcinst).
 */

#include <ctype.h>
#include <dirent.h>
#include <errno.h>
#include <iconv.h>
#include <limits.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>

#include <sql.h>
#include <sqlext.h>
#include <sqlucode.h>
#include <odbcinst.h>

#define VFP_EXPORT __attribute__((visibility("default")))

/* ------------------------------------------------------------------ handles */

enum { K_ENV = 0x7e01, K_DBC, K_STMT };

typedef struct {
    int kind;
    int has_diag;
    SQLRETURN diag_rc;
    char state[6];
    SQLINTEGER native;
    char msg[1024];
} hdr_t;

typedef struct {
    hdr_t h;
    SQLINTEGER odbc_ver;
} env_t;

typedef struct {
    hdr_t h;
    env_t *env;
    int connected;
    char dsn[256];
    char dir[PATH_MAX];         /* resolved SourceDB folder */
    int show_deleted;           /* Deleted=No */
    SQLUINTEGER autocommit, login_timeout, access_mode, txn_isolation;
} dbc_t;

typedef struct {
    char name[129];             /* lower case; the long name when the table is in a .dbc */
    char type;
    int off, len, dec, flags;
    int nullbit;                /* bit in _NullFlags, or -1 */
} fld_t;

typedef struct {
    unsigned char *dbf;
    size_t dbfsz;
    unsigned char *fpt;
    size_t fptsz;
    unsigned blocksize;
    int nrec, hdrlen, reclen;
    const char *charset;        /* iconv name of the code page */
    fld_t *f;
    int nf;
    int nullflags;              /* index of _NullFlags, or -1 */
    int backlink;               /* header offset of the path of the table's .dbc */
    char name[256];
} tbl_t;

typedef struct {
    hdr_t h;
    dbc_t *dbc;
    tbl_t *t;
    int *cols;                  /* result column -> field index */
    int ncols;
    int prepared;               /* SQLPrepare done and still valid */
    int open;                   /* cursor open */
    long rec;                   /* current record, -1 before the first */
    int onrow;
    /* SQLGetData state for the column being read */
    int gd_col, gd_ctype, gd_done;
    unsigned char *gd_buf;
    size_t gd_len, gd_off;
    SQLULEN max_rows, query_timeout;
} stmt_t;

static void diag_clear(void *h)
{
    if (h) ((hdr_t *)h)->has_diag = 0;
}

static SQLRETURN diag_set(void *hp, SQLRETURN rc, const char *state, const char *fmt, ...)
{
    hdr_t *h = hp;
    va_list ap;
    int n;
    if (!h) return rc;          /* reading a .dbc: problems there are not reported */
    h->has_diag = 1;
    h->diag_rc = rc;
    snprintf(h->state, sizeof h->state, "%s", state);
    h->native = 0;
    n = snprintf(h->msg, sizeof h->msg, "[vfpodbc stand-in]");
    va_start(ap, fmt);
    vsnprintf(h->msg + n, sizeof h->msg - n, fmt, ap);
    va_end(ap);
    return rc;
}

#define ERR(h, st, ...) diag_set((h), SQL_ERROR, (st), __VA_ARGS__)

static int is_kind(void *h, int kind)
{
    return h && ((hdr_t *)h)->kind == kind;
}

/* ---------------------------------------------------------- text encodings */

/* Converts n bytes from charset `from` to UTF-16LE (SQLWCHAR) or to `to`.
 * Undecodable bytes become U+FFFD (or '?'), one byte at a time. Returns a
 * malloc'ed buffer; *outn gets its length in bytes. */
static unsigned char *recode(const char *from, const char *to, const unsigned char *in,
                             size_t n, size_t *outn)
{
    int wide_out = strcmp(to, "UTF-16LE") == 0;
    size_t cap = n * 4 + 8, used = 0;
    unsigned char *out = malloc(cap);
    iconv_t cd = iconv_open(to, from);
    char *ip = (char *)in;
    size_t il = n;
    if (!out) return NULL;
    if (cd == (iconv_t)-1) {
        /* unknown charset: map each byte to the code point of the same value */
        for (size_t i = 0; i < n; i++) {
            if (wide_out) { out[used++] = in[i]; out[used++] = 0; }
            else out[used++] = in[i] < 0x80 ? in[i] : '?';
        }
        *outn = used;
        return out;
    }
    while (il > 0) {
        char *op = (char *)out + used;
        size_t ol = cap - used - 4;
        size_t r = iconv(cd, &ip, &il, &op, &ol);
        used = (size_t)((unsigned char *)op - out);
        if (r != (size_t)-1) break;
        if (errno == E2BIG) {
            cap *= 2;
            unsigned char *nb = realloc(out, cap);
            if (!nb) { free(out); iconv_close(cd); return NULL; }
            out = nb;
            continue;
        }
        /* EILSEQ or EINVAL: replace one byte and go on */
        if (wide_out) { out[used++] = 0xFD; out[used++] = 0xFF; }
        else out[used++] = '?';
        ip++;
        il--;
        iconv(cd, NULL, NULL, NULL, NULL);
    }
    iconv_close(cd);
    *outn = used;
    return out;
}

/* SQLWCHAR string (length in characters, or SQL_NTS) to a malloc'ed UTF-8 string */
static char *from_wide(const SQLWCHAR *w, SQLINTEGER nch)
{
    size_t n, outn = 0;
    unsigned char *u;
    char *s;
    if (!w) return strdup("");
    if (nch == SQL_NTS) { for (nch = 0; w[nch]; nch++) ; }
    n = (size_t)nch * 2;
    u = recode("UTF-16LE", "UTF-8", (const unsigned char *)w, n, &outn);
    s = malloc(outn + 1);
    if (u) memcpy(s, u, outn);
    s[outn] = 0;
    free(u);
    return s;
}

static char *from_narrow(const SQLCHAR *a, SQLINTEGER n)
{
    char *s;
    if (!a) return strdup("");
    if (n == SQL_NTS) n = (SQLINTEGER)strlen((const char *)a);
    s = malloc((size_t)n + 1);
    memcpy(s, a, (size_t)n);
    s[n] = 0;
    return s;
}

/* Writes a UTF-8 string to an application buffer, narrow or wide.
 * `cap` is the buffer size, in characters if `in_chars` else in bytes; the
 * length written back (without terminator) uses the same unit.
 * Returns 1 if the value was truncated. */
static int put_str(const char *s, int wide, SQLPOINTER buf, SQLLEN cap, int in_chars,
                   SQLLEN *outlen)
{
    size_t n = strlen(s);
    if (!wide) {
        if (outlen) *outlen = (SQLLEN)n;
        if (buf && cap > 0) {
            size_t k = n < (size_t)cap - 1 ? n : (size_t)cap - 1;
            memcpy(buf, s, k);
            ((char *)buf)[k] = 0;
            return k < n;
        }
        return n > 0 && buf != NULL;
    } else {
        size_t wn = 0, nch, capch;
        unsigned char *w = recode("UTF-8", "UTF-16LE", (const unsigned char *)s, n, &wn);
        nch = wn / 2;
        if (outlen) *outlen = (SQLLEN)(in_chars ? nch : nch * 2);
        capch = cap > 0 ? (in_chars ? (size_t)cap : (size_t)cap / 2) : 0;
        if (buf && capch > 0) {
            size_t k = nch < capch - 1 ? nch : capch - 1;
            memcpy(buf, w, k * 2);
            ((SQLWCHAR *)buf)[k] = 0;
            free(w);
            return k < nch;
        }
        free(w);
        return nch > 0 && buf != NULL;
    }
}

/* Three-way wrapper so SQLSMALLINT length pointers can use put_str */
static int put_str16(const char *s, int wide, SQLPOINTER buf, SQLLEN cap, int in_chars,
                     SQLSMALLINT *outlen)
{
    SQLLEN l = 0;
    int t = put_str(s, wide, buf, cap, in_chars, &l);
    if (outlen) *outlen = (SQLSMALLINT)(l > 32767 ? 32767 : l);
    return t;
}

/* Visual FoxPro code page marks (table header byte 29) -> iconv charset */
static const char *charset_of(unsigned char mark)
{
    switch (mark) {
    case 0x01: return "CP437";
    case 0x02: return "CP850";
    case 0x03: return "CP1252";
    case 0x04: return "MACINTOSH";
    case 0x64: return "CP852";
    case 0x65: return "CP866";
    case 0x66: return "CP865";
    case 0x67: return "CP861";
    case 0x6A: return "CP737";
    case 0x6B: return "CP857";
    case 0x78: return "BIG5";       /* Chinese (Big5, Windows code page 950) */
    case 0x79: return "CP949";
    case 0x7A: return "GBK";        /* Chinese (PRC, Windows code page 936) */
    case 0x7B: return "CP932";
    case 0x7C: return "CP874";
    case 0x7D: return "CP1255";
    case 0x7E: return "CP1256";
    case 0xC8: return "CP1250";
    case 0xC9: return "CP1251";
    case 0xCA: return "CP1254";
    case 0xCB: return "CP1253";
    default:   return "CP1252";
    }
}

/* ------------------------------------------------------------ file lookup */

/* Finds `name` in folder `dir`, exactly or ignoring case. */
static int find_ci(const char *dir, const char *name, char *out, size_t outsz, int want_dir)
{
    struct stat sb;
    DIR *d;
    struct dirent *e;
    int found = 0;
    snprintf(out, outsz, "%s/%s", dir, name);
    if (stat(out, &sb) == 0 && (!!S_ISDIR(sb.st_mode)) == want_dir) return 1;
    d = opendir(dir[0] ? dir : "/");
    if (!d) return 0;
    while ((e = readdir(d)) != NULL) {
        if (strcasecmp(e->d_name, name) == 0) {
            snprintf(out, outsz, "%s/%s", dir, e->d_name);
            if (stat(out, &sb) == 0 && (!!S_ISDIR(sb.st_mode)) == want_dir) { found = 1; break; }
        }
    }
    closedir(d);
    return found;
}

/* SourceDB (Windows or Unix spelling) -> existing folder, case-insensitively */
static int resolve_dir(const char *src, char *out, size_t outsz)
{
    char buf[PATH_MAX], cur[PATH_MAX], next[PATH_MAX];
    char *p, *tok, *save = NULL;
    struct stat sb;
    snprintf(buf, sizeof buf, "%s", src);
    for (p = buf; *p; p++) if (*p == '\\') *p = '/';
    if (stat(buf, &sb) == 0 && S_ISDIR(sb.st_mode)) {
        size_t n = strlen(buf);
        while (n > 1 && buf[n - 1] == '/') buf[--n] = 0;
        snprintf(out, outsz, "%s", buf);
        return 1;
    }
    if (buf[0] == '/') cur[0] = 0; else snprintf(cur, sizeof cur, ".");
    for (tok = strtok_r(buf, "/", &save); tok; tok = strtok_r(NULL, "/", &save)) {
        if (strcmp(tok, ".") == 0) continue;
        if (!find_ci(cur[0] ? cur : "", tok, next, sizeof next, 1)) return 0;
        snprintf(cur, sizeof cur, "%s", next);
    }
    snprintf(out, outsz, "%s", cur[0] ? cur : "/");
    return 1;
}

static unsigned char *slurp(const char *path, size_t *sz)
{
    FILE *f = fopen(path, "rb");
    long n;
    unsigned char *b;
    if (!f) return NULL;
    if (fseek(f, 0, SEEK_END) != 0 || (n = ftell(f)) < 0) { fclose(f); return NULL; }
    rewind(f);
    b = malloc((size_t)n + 1);
    if (b && fread(b, 1, (size_t)n, f) != (size_t)n) { free(b); b = NULL; }
    fclose(f);
    if (b) *sz = (size_t)n;
    return b;
}

/* ------------------------------------------------------------ .dbf reading */

static unsigned le16(const unsigned char *p) { return p[0] | (p[1] << 8); }
static uint32_t le32(const unsigned char *p) { return p[0] | (p[1] << 8) | (p[2] << 16) | ((uint32_t)p[3] << 24); }
static uint32_t be32(const unsigned char *p) { return ((uint32_t)p[0] << 24) | (p[1] << 16) | (p[2] << 8) | p[3]; }

static void tbl_free(tbl_t *t)
{
    if (!t) return;
    free(t->dbf);
    free(t->fpt);
    free(t->f);
    free(t);
}

/* Reads a table file (and its memo file, .fpt or for a .dbc .dct, found next
 * to it ignoring case). Problems are reported on errh (a statement, or NULL). */
static tbl_t *tbl_load(void *errh, const char *path, const char *name, const char *memo_ext)
{
    char dir[PATH_MAX], mpath[PATH_MAX];
    const char *slash = strrchr(path, '/');
    tbl_t *t;
    int i, off, nullbits = 0;
    const unsigned char *p;

    snprintf(dir, sizeof dir, "%.*s", slash ? (int)(slash - path) : 1, slash ? path : ".");
    t = calloc(1, sizeof *t);
    snprintf(t->name, sizeof t->name, "%s", name);
    t->dbf = slurp(path, &t->dbfsz);
    if (!t->dbf || t->dbfsz < 33) {
        ERR(errh, "HY000", "Cannot read '%s'.", path);
        tbl_free(t);
        return NULL;
    }
    p = t->dbf;
    t->nrec = (int)le32(p + 4);
    t->hdrlen = (int)le16(p + 8);
    t->reclen = (int)le16(p + 10);
    t->charset = charset_of(p[29]);
    t->nullflags = -1;
    if (t->hdrlen < 33 || (size_t)t->hdrlen > t->dbfsz || t->reclen < 1) {
        ERR(errh, "HY000", "'%s' is not a table (bad header).", path);
        tbl_free(t);
        return NULL;
    }
    /* records actually in the file */
    if ((size_t)t->hdrlen + (size_t)t->nrec * t->reclen > t->dbfsz)
        t->nrec = (int)((t->dbfsz - t->hdrlen) / t->reclen);

    t->f = calloc((size_t)(t->hdrlen / 32), sizeof(fld_t));
    off = 1;                    /* byte 0 of a record is the deleted flag */
    for (i = 32; i + 32 <= t->hdrlen && p[i] != 0x0D; i += 32) {
        fld_t *f = &t->f[t->nf];
        int k;
        for (k = 0; k < 11 && p[i + k]; k++) f->name[k] = (char)tolower(p[i + k]);
        f->name[k] = 0;
        f->type = (char)toupper(p[i + 11]);
        f->len = p[i + 16];
        f->dec = p[i + 17];
        f->flags = p[i + 18];
        if (f->type == 'C' && p[0] != 0x30 && p[0] != 0x31 && p[0] != 0x32)
            f->len = p[i + 16] | (p[i + 17] << 8), f->dec = 0;   /* Clipper/FoxPro long char */
        f->off = off;
        off += f->len;
        f->nullbit = -1;
        if (f->type == '0' && strcasecmp(f->name, "_nullflags") == 0) t->nullflags = t->nf;
        t->nf++;
    }
    t->backlink = i + 1;        /* VFP: 263 bytes after the 0x0D that ends the fields */
    /* nullable fields take bits of _NullFlags in field order */
    for (i = 0; i < t->nf; i++)
        if ((t->f[i].flags & 0x02) && t->f[i].type != '0') t->f[i].nullbit = nullbits++;
    if (off > t->reclen) {
        ERR(errh, "HY000", "'%s' is not a table (fields longer than the record).", path);
        tbl_free(t);
        return NULL;
    }
    /* memo file: same name, other extension */
    for (i = 0; i < t->nf; i++) if (strchr("MGWP", t->f[i].type)) break;
    if (i < t->nf) {
        char base[PATH_MAX], mname[PATH_MAX + 8];
        char *dot;
        snprintf(base, sizeof base, "%s", slash ? slash + 1 : path);
        if ((dot = strrchr(base, '.')) != NULL) *dot = 0;
        snprintf(mname, sizeof mname, "%s.%s", base, memo_ext);
        if (find_ci(dir, mname, mpath, sizeof mpath, 0)) {
            t->fpt = slurp(mpath, &t->fptsz);
            if (t->fpt && t->fptsz >= 8) {
                t->blocksize = (t->fpt[6] << 8) | t->fpt[7];
                if (t->blocksize == 0) t->blocksize = 1;
            }
        }
    }
    return t;
}

static void dbc_long_names(tbl_t *t, const char *path);

/* Opens <name>.dbf in the connection's folder. */
static tbl_t *tbl_open(stmt_t *st, const char *name)
{
    char fname[300], path[PATH_MAX];
    const char *dir = st->dbc->dir;
    tbl_t *t;
    size_t n = strlen(name);

    if (n > 4 && strcasecmp(name + n - 4, ".dbf") == 0) snprintf(fname, sizeof fname, "%s", name);
    else snprintf(fname, sizeof fname, "%s.dbf", name);
    if (!find_ci(dir, fname, path, sizeof path, 0)) {
        ERR(st, "42S02", "File '%s' does not exist in %s.", fname, dir);
        return NULL;
    }
    t = tbl_load(st, path, name, "fpt");
    if (t) dbc_long_names(t, path);
    return t;
}

static const unsigned char *rec_ptr(tbl_t *t, long r)
{
    return t->dbf + t->hdrlen + (size_t)r * t->reclen;
}

/* --------------------------------------------------------------- values */

typedef enum { V_NULL, V_TEXT, V_BIN, V_NUM, V_INT, V_DBL, V_BIT, V_DATE, V_TS } vkind;

typedef struct {
    vkind k;
    const unsigned char *p;     /* V_TEXT, V_BIN */
    size_t n;
    char num[48];               /* V_NUM: plain decimal text */
    long long i;                /* V_INT, V_BIT */
    double d;                   /* V_DBL */
    int y, mo, da, h, mi, s;    /* V_DATE, V_TS */
} val_t;

static SQLSMALLINT sql_type(const fld_t *f)
{
    switch (f->type) {
    case 'C': return SQL_CHAR;
    case 'N': case 'F': case 'Y': return SQL_DECIMAL;
    case 'I': return SQL_INTEGER;
    case 'B': return SQL_DOUBLE;
    case 'L': return SQL_BIT;
    case 'D': return SQL_TYPE_DATE;
    case 'T': return SQL_TYPE_TIMESTAMP;
    case 'M': return (f->flags & 0x04) ? SQL_LONGVARBINARY : SQL_LONGVARCHAR;
    case 'G': case 'W': case 'P': return SQL_LONGVARBINARY;
    default: return SQL_CHAR;
    }
}

static const char *type_name(const fld_t *f)
{
    switch (f->type) {
    case 'C': return "char";
    case 'N': return "numeric";
    case 'F': return "float";
    case 'Y': return "currency";
    case 'I': return "integer";
    case 'B': return "double";
    case 'L': return "logical";
    case 'D': return "date";
    case 'T': return "datetime";
    case 'M': return "memo";
    case 'G': return "general";
    default: return "char";
    }
}

/* column size (precision) and decimal digits as SQLDescribeCol reports them */
static void col_size(const fld_t *f, SQLULEN *size, SQLSMALLINT *digits)
{
    SQLULEN s = (SQLULEN)f->len;
    SQLSMALLINT d = 0;
    switch (f->type) {
    case 'N': case 'F': d = (SQLSMALLINT)f->dec; break;
    case 'Y': s = 19; d = 4; break;
    case 'I': s = 10; break;
    case 'B': s = 15; break;
    case 'L': s = 1; break;
    case 'D': s = 10; break;
    case 'T': s = 19; break;
    case 'M': case 'G': case 'W': case 'P': s = 2147483647; break;
    }
    if (size) *size = s;
    if (digits) *digits = d;
}

static void jdn_to_ymd(long jd, int *y, int *m, int *d)
{
    long a = jd + 32044, b = (4 * a + 3) / 146097, c = a - 146097 * b / 4;
    long dd = (4 * c + 3) / 1461, e = c - 1461 * dd / 4, mm = (5 * e + 2) / 153;
    *d = (int)(e - (153 * mm + 2) / 5 + 1);
    *m = (int)(mm + 3 - 12 * (mm / 10));
    *y = (int)(100 * b + dd - 4800 + mm / 10);
}

static int all_blank(const unsigned char *p, size_t n)
{
    for (size_t i = 0; i < n; i++) if (p[i] != ' ' && p[i] != 0) return 0;
    return 1;
}

/* Reads field fi of record rec. Returns 0, or -1 with a diagnostic on errh. */
static int get_val(void *errh, tbl_t *t, long rec, int fi, val_t *v)
{
    const fld_t *f = &t->f[fi];
    const unsigned char *r = rec_ptr(t, rec), *p = r + f->off;
    memset(v, 0, sizeof *v);

    if (f->nullbit >= 0 && t->nullflags >= 0) {
        const fld_t *nf = &t->f[t->nullflags];
        int byte = f->nullbit / 8;
        if (byte < nf->len && (r[nf->off + byte] >> (f->nullbit % 8) & 1)) { v->k = V_NULL; return 0; }
    }
    switch (f->type) {
    case 'N': case 'F': {
        size_t a = 0, b = (size_t)f->len, k = 0;
        while (a < b && (p[a] == ' ' || p[a] == 0)) a++;
        while (b > a && (p[b - 1] == ' ' || p[b - 1] == 0)) b--;
        v->k = V_NUM;
        if (a == b) { strcpy(v->num, "0"); break; }
        if (p[a] == '-' || p[a] == '+') { if (p[a] == '-') v->num[k++] = '-'; a++; }
        if (a < b && p[a] == '.') v->num[k++] = '0';
        while (a < b && k < sizeof v->num - 1) v->num[k++] = (char)p[a++];
        v->num[k] = 0;
        break;
    }
    case 'Y': {
        long long c = (long long)((uint64_t)le32(p) | ((uint64_t)le32(p + 4) << 32));
        unsigned long long u = c < 0 ? 0ULL - (unsigned long long)c : (unsigned long long)c;
        v->k = V_NUM;
        snprintf(v->num, sizeof v->num, "%s%llu.%04llu", c < 0 ? "-" : "", u / 10000, u % 10000);
        break;
    }
    case 'I':
        v->k = V_INT;
        v->i = (int32_t)le32(p);
        break;
    case 'B': {
        uint64_t u = (uint64_t)le32(p) | ((uint64_t)le32(p + 4) << 32);
        v->k = V_DBL;
        memcpy(&v->d, &u, sizeof v->d);
        break;
    }
    case 'L':
        v->k = V_BIT;
        v->i = strchr("TtYy", p[0]) && p[0] ? 1 : 0;
        break;
    case 'D':
        v->k = V_DATE;
        if (all_blank(p, 8) || sscanf((const char *)p, "%4d%2d%2d", &v->y, &v->mo, &v->da) != 3) {
            v->y = 1899; v->mo = 12; v->da = 30;
        }
        break;
    case 'T': {
        long jd = (long)le32(p), ms = (long)le32(p + 4);
        v->k = V_TS;
        if (jd == 0 || all_blank(p, 8)) { v->y = 1899; v->mo = 12; v->da = 30; break; }
        jdn_to_ymd(jd, &v->y, &v->mo, &v->da);
        ms = (ms + 500) / 1000;
        v->h = (int)(ms / 3600); v->mi = (int)(ms / 60 % 60); v->s = (int)(ms % 60);
        if (v->h > 23) v->h = 23;
        break;
    }
    case 'M': case 'G': case 'W': case 'P': {
        unsigned long blk = 0;
        v->k = sql_type(f) == SQL_LONGVARCHAR ? V_TEXT : V_BIN;
        v->p = (const unsigned char *)"";
        v->n = 0;
        if (f->len == 4) blk = le32(p);
        else if (!all_blank(p, f->len)) {
            char tmp[24];
            size_t k = (size_t)f->len < sizeof tmp - 1 ? (size_t)f->len : sizeof tmp - 1;
            memcpy(tmp, p, k); tmp[k] = 0;
            blk = strtoul(tmp, NULL, 10);
        }
        if (blk == 0) break;
        if (!t->fpt) {
            ERR(errh, "HY000", "Memo file for table '%s' is missing.", t->name);
            return -1;
        }
        {
            size_t o = (size_t)blk * t->blocksize;
            if (o + 8 > t->fptsz || o + 8 + be32(t->fpt + o + 4) > t->fptsz) {
                ERR(errh, "HY000", "Memo file for table '%s' is invalid or corrupt.", t->name);
                return -1;
            }
            v->p = t->fpt + o + 8;
            v->n = be32(t->fpt + o + 4);
        }
        break;
    }
    default:                    /* C and anything else: the bytes as stored */
        v->k = V_TEXT;
        v->p = p;
        v->n = (size_t)f->len;
        break;
    }
    return 0;
}

/* ------------------------------------------------- database container (.dbc) */

/* Field names in a .dbf are at most 10 characters. A table that belongs to a
 * Visual FoxPro database keeps its long field names in the database container
 * (.dbc, itself a table, with memo file .dct), which the table names in its
 * header ("backlink"). Visual FoxPro opens that database whenever such a table
 * is used, so the long names are the ones SQL sees. In the .dbc, the record of
 * type "Table" whose OBJECTNAME is the table's name has an OBJECTID; the records
 * of type "Field" with that PARENTID give the long names, in field order. */

static int dbc_text(tbl_t *d, long rec, int fi, char *out, size_t sz)
{
    val_t v;
    size_t n;
    if (fi < 0 || get_val(NULL, d, rec, fi, &v) < 0 || v.k != V_TEXT) return -1;
    n = v.n < sz - 1 ? v.n : sz - 1;
    memcpy(out, v.p, n);
    while (n > 0 && (out[n - 1] == ' ' || out[n - 1] == 0)) n--;
    out[n] = 0;
    return 0;
}

static long dbc_int(tbl_t *d, long rec, int fi)
{
    val_t v;
    if (fi < 0 || get_val(NULL, d, rec, fi, &v) < 0) return -1;
    if (v.k == V_INT) return (long)v.i;
    if (v.k == V_NUM) return atol(v.num);
    return -1;
}

static int dbc_field(tbl_t *d, const char *name)
{
    for (int i = 0; i < d->nf; i++) if (strcasecmp(d->f[i].name, name) == 0) return i;
    return -1;
}

static void dbc_long_names(tbl_t *t, const char *path)
{
    char link[264], full[PATH_MAX * 2], dir[PATH_MAX], dbcpath[PATH_MAX], base[300], buf[300];
    const unsigned char *p = t->dbf;
    const char *slash;
    char *q, *dot;
    tbl_t *d;
    long r, tid = -1;
    int fid, fpar, ftype, fname, nuser = 0, k = 0, i;
    char **names;

    if ((p[0] != 0x30 && p[0] != 0x31 && p[0] != 0x32) || t->backlink + 263 > t->hdrlen) return;
    memcpy(link, p + t->backlink, 263);
    link[263] = 0;
    if (!link[0]) return;       /* a free table */
    for (q = link; *q; q++) if (*q == '\\') *q = '/';
    slash = strrchr(path, '/');
    snprintf(full, sizeof full, "%.*s/%s", (int)(slash - path), path, link);
    /* the folder part and the file part, each found ignoring case */
    q = strrchr(full, '/');
    *q = 0;
    if (!resolve_dir(full, dir, sizeof dir) || !find_ci(dir, q + 1, dbcpath, sizeof dbcpath, 0)) return;
    d = tbl_load(NULL, dbcpath, "dbc", "dct");
    if (!d) return;
    fid = dbc_field(d, "objectid");
    fpar = dbc_field(d, "parentid");
    ftype = dbc_field(d, "objecttype");
    fname = dbc_field(d, "objectname");
    snprintf(base, sizeof base, "%s", slash + 1);
    if ((dot = strrchr(base, '.')) != NULL) *dot = 0;
    for (r = 0; r < d->nrec && tid < 0; r++) {
        if (rec_ptr(d, r)[0] == '*') continue;
        if (dbc_text(d, r, ftype, buf, sizeof buf) == 0 && strcasecmp(buf, "Table") == 0 &&
            dbc_text(d, r, fname, buf, sizeof buf) == 0 && strcasecmp(buf, base) == 0)
            tid = dbc_int(d, r, fid);
    }
    for (i = 0; i < t->nf; i++) if (t->f[i].type != '0' && !(t->f[i].flags & 0x01)) nuser++;
    names = calloc((size_t)nuser + 1, sizeof *names);
    for (r = 0; tid >= 0 && r < d->nrec; r++) {
        if (rec_ptr(d, r)[0] == '*') continue;
        if (dbc_int(d, r, fpar) == tid && dbc_text(d, r, ftype, buf, sizeof buf) == 0 &&
            strcasecmp(buf, "Field") == 0 && dbc_text(d, r, fname, buf, sizeof buf) == 0) {
            if (k == nuser) { k++; break; }
            names[k++] = strdup(buf);
        }
    }
    if (k == nuser) {           /* only when the database describes this very table */
        for (i = 0, k = 0; i < t->nf; i++) {
            if (t->f[i].type == '0' || (t->f[i].flags & 0x01)) continue;
            snprintf(t->f[i].name, sizeof t->f[i].name, "%s", names[k++]);
            for (q = t->f[i].name; *q; q++) *q = (char)tolower((unsigned char)*q);
        }
    }
    for (i = 0; i < nuser; i++) free(names[i]);
    free(names);
    tbl_free(d);
}

/* text form of a non-text value */
static void val_text(const val_t *v, char *buf, size_t sz)
{
    switch (v->k) {
    case V_NUM: snprintf(buf, sz, "%s", v->num); break;
    case V_INT: case V_BIT: snprintf(buf, sz, "%lld", v->i); break;
    case V_DBL: snprintf(buf, sz, "%.15g", v->d); break;
    case V_DATE: snprintf(buf, sz, "%04d-%02d-%02d", v->y, v->mo, v->da); break;
    case V_TS: snprintf(buf, sz, "%04d-%02d-%02d %02d:%02d:%02d", v->y, v->mo, v->da, v->h, v->mi, v->s); break;
    default: buf[0] = 0;
    }
}

static SQLSMALLINT default_ctype(SQLSMALLINT sqlt)
{
    switch (sqlt) {
    case SQL_INTEGER: return SQL_C_SLONG;
    case SQL_DOUBLE: return SQL_C_DOUBLE;
    case SQL_BIT: return SQL_C_BIT;
    case SQL_TYPE_DATE: return SQL_C_TYPE_DATE;
    case SQL_TYPE_TIMESTAMP: return SQL_C_TYPE_TIMESTAMP;
    case SQL_LONGVARBINARY: return SQL_C_BINARY;
    default: return SQL_C_CHAR;
    }
}

/* Builds the whole value of a character or binary C type (no terminator). */
static int build_var(stmt_t *st, const val_t *v, SQLSMALLINT ctype, unsigned char **out, size_t *n)
{
    char tmp[64];
    const unsigned char *src;
    size_t sn;
    if (v->k == V_TEXT || v->k == V_BIN) {
        src = v->p;
        sn = v->n;
    } else {
        val_text(v, tmp, sizeof tmp);
        src = (const unsigned char *)tmp;
        sn = strlen(tmp);
    }
    if (v->k == V_BIN && ctype != SQL_C_BINARY) {   /* binary -> hex text */
        static const char hx[] = "0123456789ABCDEF";
        unsigned char *h = malloc(sn * 2 + 1);
        for (size_t i = 0; i < sn; i++) { h[2 * i] = hx[src[i] >> 4]; h[2 * i + 1] = hx[src[i] & 15]; }
        if (ctype == SQL_C_WCHAR) {
            *out = recode("ASCII", "UTF-16LE", h, sn * 2, n);
            free(h);
        } else { *out = h; *n = sn * 2; }
        return 0;
    }
    if (ctype == SQL_C_WCHAR) {
        *out = recode(v->k == V_TEXT ? st->t->charset : "ASCII", "UTF-16LE", src, sn, n);
    } else {
        *out = malloc(sn + 1);
        memcpy(*out, src, sn);
        *n = sn;
    }
    return *out ? 0 : -1;
}

static int num_of(const val_t *v, double *d, long long *ll)
{
    char tmp[64], *end;
    switch (v->k) {
    case V_NUM: *d = strtod(v->num, NULL); *ll = strtoll(v->num, NULL, 10); return 0;
    case V_INT: case V_BIT: *d = (double)v->i; *ll = v->i; return 0;
    case V_DBL: *d = v->d; *ll = (long long)v->d; return 0;
    case V_TEXT: {
        size_t k = v->n < sizeof tmp - 1 ? v->n : sizeof tmp - 1;
        memcpy(tmp, v->p, k); tmp[k] = 0;
        *d = strtod(tmp, &end);
        while (*end == ' ') end++;
        if (end == tmp || *end) return -1;
        *ll = (long long)*d;
        return 0;
    }
    default: return -1;
    }
}

static int date_of(const val_t *v, int *y, int *mo, int *da, int *h, int *mi, int *s)
{
    *h = *mi = *s = 0;
    if (v->k == V_DATE || v->k == V_TS) {
        *y = v->y; *mo = v->mo; *da = v->da;
        if (v->k == V_TS) { *h = v->h; *mi = v->mi; *s = v->s; }
        return 0;
    }
    if (v->k == V_TEXT) {
        char tmp[32];
        size_t k = v->n < sizeof tmp - 1 ? v->n : sizeof tmp - 1;
        memcpy(tmp, v->p, k); tmp[k] = 0;
        if (sscanf(tmp, "%d-%d-%d %d:%d:%d", y, mo, da, h, mi, s) >= 3) return 0;
    }
    return -1;
}

/* ----------------------------------------------------- environment handles */

static SQLRETURN alloc_handle(SQLSMALLINT type, SQLHANDLE in, SQLHANDLE *out)
{
    if (!out) return SQL_ERROR;
    switch (type) {
    case SQL_HANDLE_ENV: {
        env_t *e = calloc(1, sizeof *e);
        e->h.kind = K_ENV;
        e->odbc_ver = SQL_OV_ODBC3;
        *out = e;
        return SQL_SUCCESS;
    }
    case SQL_HANDLE_DBC: {
        dbc_t *c;
        if (!is_kind(in, K_ENV)) return SQL_INVALID_HANDLE;
        c = calloc(1, sizeof *c);
        c->h.kind = K_DBC;
        c->env = in;
        c->autocommit = SQL_AUTOCOMMIT_ON;
        c->access_mode = SQL_MODE_READ_ONLY;
        c->txn_isolation = SQL_TXN_READ_COMMITTED;
        *out = c;
        return SQL_SUCCESS;
    }
    case SQL_HANDLE_STMT: {
        stmt_t *s;
        if (!is_kind(in, K_DBC)) return SQL_INVALID_HANDLE;
        if (!((dbc_t *)in)->connected) return ERR(in, "08003", "Connection not open.");
        s = calloc(1, sizeof *s);
        s->h.kind = K_STMT;
        s->dbc = in;
        s->gd_col = -1;
        s->rec = -1;
        *out = s;
        return SQL_SUCCESS;
    }
    default:
        if (is_kind(in, K_DBC) || is_kind(in, K_ENV))
            return ERR(in, "HYC00", "Optional feature not implemented (handle type %d).", type);
        return SQL_ERROR;
    }
}

VFP_EXPORT SQLRETURN SQL_API SQLAllocHandle(SQLSMALLINT type, SQLHANDLE in, SQLHANDLE *out)
{
    return alloc_handle(type, in, out);
}

static void stmt_reset(stmt_t *s, int keep_prepared);

static SQLRETURN free_handle(SQLSMALLINT type, SQLHANDLE h)
{
    switch (type) {
    case SQL_HANDLE_ENV: if (!is_kind(h, K_ENV)) return SQL_INVALID_HANDLE; break;
    case SQL_HANDLE_DBC: if (!is_kind(h, K_DBC)) return SQL_INVALID_HANDLE; break;
    case SQL_HANDLE_STMT:
        if (!is_kind(h, K_STMT)) return SQL_INVALID_HANDLE;
        stmt_reset(h, 0);
        break;
    default: return SQL_INVALID_HANDLE;
    }
    ((hdr_t *)h)->kind = 0;
    free(h);
    return SQL_SUCCESS;
}

VFP_EXPORT SQLRETURN SQL_API SQLFreeHandle(SQLSMALLINT type, SQLHANDLE h)
{
    return free_handle(type, h);
}

VFP_EXPORT SQLRETURN SQL_API SQLSetEnvAttr(SQLHENV h, SQLINTEGER attr, SQLPOINTER val, SQLINTEGER len)
{
    env_t *e = h;
    (void)len;
    if (!is_kind(h, K_ENV)) return SQL_INVALID_HANDLE;
    diag_clear(e);
    if (attr == SQL_ATTR_ODBC_VERSION) e->odbc_ver = (SQLINTEGER)(intptr_t)val;
    return SQL_SUCCESS;         /* connection pooling, null termination: nothing to do */
}

VFP_EXPORT SQLRETURN SQL_API SQLGetEnvAttr(SQLHENV h, SQLINTEGER attr, SQLPOINTER val, SQLINTEGER cap,
                                       SQLINTEGER *len)
{
    env_t *e = h;
    SQLINTEGER v;
    (void)cap;
    if (!is_kind(h, K_ENV)) return SQL_INVALID_HANDLE;
    diag_clear(e);
    switch (attr) {
    case SQL_ATTR_ODBC_VERSION: v = e->odbc_ver; break;
    case SQL_ATTR_OUTPUT_NTS: v = SQL_TRUE; break;
    case SQL_ATTR_CONNECTION_POOLING: v = SQL_CP_OFF; break;
    case SQL_ATTR_CP_MATCH: v = SQL_CP_STRICT_MATCH; break;
    default: return ERR(e, "HY092", "Invalid attribute/option identifier %d.", (int)attr);
    }
    if (val) *(SQLINTEGER *)val = v;
    if (len) *len = sizeof v;
    return SQL_SUCCESS;
}

/* ------------------------------------------------------------- connecting */

/* Looks up key in a "k=v;k={v};..." string; returns a malloc'ed value or NULL */
static char *conn_get(const char *cs, const char *key)
{
    const char *p = cs;
    size_t kl = strlen(key);
    while (*p) {
        const char *k, *ke, *v, *ve;
        while (*p == ' ' || *p == ';' || *p == '\t') p++;
        k = p;
        while (*p && *p != '=' && *p != ';') p++;
        ke = p;
        while (ke > k && ke[-1] == ' ') ke--;
        if (*p != '=') continue;
        p++;
        if (*p == '{') {
            v = ++p;
            while (*p && *p != '}') p++;
            ve = p;
            if (*p) p++;
        } else {
            v = p;
            while (*p && *p != ';') p++;
            ve = p;
        }
        if ((size_t)(ke - k) == kl && strncasecmp(k, key, kl) == 0) {
            char *r;
            while (v < ve && *v == ' ') v++;
            while (ve > v && ve[-1] == ' ') ve--;
            r = malloc((size_t)(ve - v) + 1);
            memcpy(r, v, (size_t)(ve - v));
            r[ve - v] = 0;
            return r;
        }
    }
    return NULL;
}

/* A setting from the connection string, else from the DSN's odbc.ini entry */
static char *setting(const char *cs, const char *dsn, const char *key)
{
    char *v = cs ? conn_get(cs, key) : NULL;
    if (!v && dsn && dsn[0]) {
        char buf[PATH_MAX];
        buf[0] = 0;
        SQLGetPrivateProfileString(dsn, key, "", buf, sizeof buf, "odbc.ini");
        if (buf[0]) v = strdup(buf);
    }
    return v;
}

static SQLRETURN do_connect(dbc_t *c, const char *cs, const char *dsn_in)
{
    char *dsn = dsn_in ? strdup(dsn_in) : conn_get(cs, "DSN");
    char *src, *del, *stype;
    SQLRETURN rc = SQL_SUCCESS;
    if (c->connected) { free(dsn); return ERR(c, "08002", "Connection name in use."); }
    snprintf(c->dsn, sizeof c->dsn, "%s", dsn ? dsn : "");
    src = setting(cs, c->dsn, "SourceDB");
    del = setting(cs, c->dsn, "Deleted");
    stype = setting(cs, c->dsn, "SourceType");
    if (!src || !src[0]) {
        rc = ERR(c, "08001", "No SourceDB given: name the folder of the .dbf tables.");
    } else if (stype && strcasecmp(stype, "DBF") != 0) {
        rc = ERR(c, "08001", "SourceType=%s is not supported; only free tables (SourceType=DBF).", stype);
    } else if (!resolve_dir(src, c->dir, sizeof c->dir)) {
        rc = ERR(c, "08001", "Invalid path or file name: folder '%s' does not exist.", src);
    } else {
        c->show_deleted = del && (strcasecmp(del, "No") == 0 || strcasecmp(del, "Off") == 0 ||
                                  strcmp(del, "0") == 0);
        c->connected = 1;
    }
    free(dsn); free(src); free(del); free(stype);
    return rc;
}

static SQLRETURN driver_connect(SQLHDBC h, char *in, SQLPOINTER out, SQLSMALLINT cap,
                                SQLSMALLINT *outlen, int wide)
{
    dbc_t *c = h;
    SQLRETURN rc;
    rc = do_connect(c, in, NULL);
    if (SQL_SUCCEEDED(rc) && (out || outlen)) {
        if (put_str16(in, wide, out, cap, 1, outlen))
            rc = diag_set(c, SQL_SUCCESS_WITH_INFO, "01004", "String data, right truncated.");
    }
    free(in);
    return rc;
}

VFP_EXPORT SQLRETURN SQL_API SQLDriverConnect(SQLHDBC h, SQLHWND hwnd, SQLCHAR *in, SQLSMALLINT inlen,
                                          SQLCHAR *out, SQLSMALLINT cap, SQLSMALLINT *outlen,
                                          SQLUSMALLINT completion)
{
    (void)hwnd; (void)completion;
    if (!is_kind(h, K_DBC)) return SQL_INVALID_HANDLE;
    diag_clear(h);
    return driver_connect(h, from_narrow(in, inlen), out, cap, outlen, 0);
}

VFP_EXPORT SQLRETURN SQL_API SQLDriverConnectW(SQLHDBC h, SQLHWND hwnd, SQLWCHAR *in, SQLSMALLINT inlen,
                                           SQLWCHAR *out, SQLSMALLINT cap, SQLSMALLINT *outlen,
                                           SQLUSMALLINT completion)
{
    (void)hwnd; (void)completion;
    if (!is_kind(h, K_DBC)) return SQL_INVALID_HANDLE;
    diag_clear(h);
    return driver_connect(h, from_wide(in, inlen), out, cap, outlen, 1);
}

VFP_EXPORT SQLRETURN SQL_API SQLConnect(SQLHDBC h, SQLCHAR *dsn, SQLSMALLINT dsnlen, SQLCHAR *uid,
                                    SQLSMALLINT uidlen, SQLCHAR *pwd, SQLSMALLINT pwdlen)
{
    char *d;
    SQLRETURN rc;
    (void)uid; (void)uidlen; (void)pwd; (void)pwdlen;
    if (!is_kind(h, K_DBC)) return SQL_INVALID_HANDLE;
    diag_clear(h);
    d = from_narrow(dsn, dsnlen);
    rc = do_connect(h, NULL, d);
    free(d);
    return rc;
}

VFP_EXPORT SQLRETURN SQL_API SQLConnectW(SQLHDBC h, SQLWCHAR *dsn, SQLSMALLINT dsnlen, SQLWCHAR *uid,
                                     SQLSMALLINT uidlen, SQLWCHAR *pwd, SQLSMALLINT pwdlen)
{
    char *d;
    SQLRETURN rc;
    (void)uid; (void)uidlen; (void)pwd; (void)pwdlen;
    if (!is_kind(h, K_DBC)) return SQL_INVALID_HANDLE;
    diag_clear(h);
    d = from_wide(dsn, dsnlen);
    rc = do_connect(h, NULL, d);
    free(d);
    return rc;
}

VFP_EXPORT SQLRETURN SQL_API SQLDisconnect(SQLHDBC h)
{
    dbc_t *c = h;
    if (!is_kind(h, K_DBC)) return SQL_INVALID_HANDLE;
    diag_clear(c);
    c->connected = 0;
    c->dir[0] = 0;
    return SQL_SUCCESS;
}

static SQLRETURN set_conn_attr(SQLHDBC h, SQLINTEGER attr, SQLPOINTER val)
{
    dbc_t *c = h;
    if (!is_kind(h, K_DBC)) return SQL_INVALID_HANDLE;
    diag_clear(c);
    switch (attr) {
    case SQL_ATTR_AUTOCOMMIT: c->autocommit = (SQLUINTEGER)(uintptr_t)val; break;
    case SQL_ATTR_LOGIN_TIMEOUT: c->login_timeout = (SQLUINTEGER)(uintptr_t)val; break;
    case SQL_ATTR_ACCESS_MODE: c->access_mode = (SQLUINTEGER)(uintptr_t)val; break;
    case SQL_ATTR_TXN_ISOLATION: c->txn_isolation = (SQLUINTEGER)(uintptr_t)val; break;
    case SQL_ATTR_CONNECTION_TIMEOUT: case SQL_ATTR_QUIET_MODE: case SQL_ATTR_PACKET_SIZE:
    case SQL_ATTR_ODBC_CURSORS: case SQL_ATTR_METADATA_ID: case SQL_ATTR_CURRENT_CATALOG:
        break;                  /* nothing to do for files */
    default:
        /* includes SQL_ATTR_ANSI_APP: answering an error there tells the driver
         * manager this driver behaves the same for ANSI and Unicode programs */
        return ERR(c, "HY092", "Invalid attribute/option identifier %d.", (int)attr);
    }
    return SQL_SUCCESS;
}

VFP_EXPORT SQLRETURN SQL_API SQLSetConnectAttr(SQLHDBC h, SQLINTEGER attr, SQLPOINTER val, SQLINTEGER len)
{
    (void)len;
    return set_conn_attr(h, attr, val);
}

VFP_EXPORT SQLRETURN SQL_API SQLSetConnectAttrW(SQLHDBC h, SQLINTEGER attr, SQLPOINTER val, SQLINTEGER len)
{
    (void)len;
    return set_conn_attr(h, attr, val);
}

static SQLRETURN get_conn_attr(SQLHDBC h, SQLINTEGER attr, SQLPOINTER val, SQLINTEGER cap,
                               SQLINTEGER *len, int wide)
{
    dbc_t *c = h;
    SQLUINTEGER v;
    if (!is_kind(h, K_DBC)) return SQL_INVALID_HANDLE;
    diag_clear(c);
    switch (attr) {
    case SQL_ATTR_AUTOCOMMIT: v = c->autocommit; break;
    case SQL_ATTR_LOGIN_TIMEOUT: v = c->login_timeout; break;
    case SQL_ATTR_CONNECTION_TIMEOUT: v = 0; break;
    case SQL_ATTR_ACCESS_MODE: v = c->access_mode; break;
    case SQL_ATTR_TXN_ISOLATION: v = c->txn_isolation; break;
    case SQL_ATTR_CONNECTION_DEAD: v = c->connected ? SQL_CD_FALSE : SQL_CD_TRUE; break;
    case SQL_ATTR_CURRENT_CATALOG: {
        SQLLEN l = 0;
        put_str(c->dir, wide, val, cap, 0, &l);
        if (len) *len = (SQLINTEGER)l;
        return SQL_SUCCESS;
    }
    default: return ERR(c, "HY092", "Invalid attribute/option identifier %d.", (int)attr);
    }
    if (val) *(SQLUINTEGER *)val = v;
    if (len) *len = sizeof v;
    return SQL_SUCCESS;
}

VFP_EXPORT SQLRETURN SQL_API SQLGetConnectAttr(SQLHDBC h, SQLINTEGER attr, SQLPOINTER val, SQLINTEGER cap,
                                           SQLINTEGER *len)
{
    return get_conn_attr(h, attr, val, cap, len, 0);
}

VFP_EXPORT SQLRETURN SQL_API SQLGetConnectAttrW(SQLHDBC h, SQLINTEGER attr, SQLPOINTER val, SQLINTEGER cap,
                                            SQLINTEGER *len)
{
    return get_conn_attr(h, attr, val, cap, len, 1);
}

VFP_EXPORT SQLRETURN SQL_API SQLEndTran(SQLSMALLINT type, SQLHANDLE h, SQLSMALLINT op)
{
    (void)op;
    if (type == SQL_HANDLE_DBC && is_kind(h, K_DBC)) { diag_clear(h); return SQL_SUCCESS; }
    if (type == SQL_HANDLE_ENV && is_kind(h, K_ENV)) { diag_clear(h); return SQL_SUCCESS; }
    return SQL_INVALID_HANDLE;
}

/* --------------------------------------------------------------- SQLGetInfo */

static SQLRETURN get_info(SQLHDBC h, SQLUSMALLINT type, SQLPOINTER val, SQLSMALLINT cap,
                          SQLSMALLINT *len, int wide)
{
    dbc_t *c = h;
    const char *s = NULL;
    SQLUSMALLINT u16 = 0;
    SQLUINTEGER u32 = 0;
    int kind = 0;               /* 1 = string, 2 = 16 bit, 4 = 32 bit */
    if (!is_kind(h, K_DBC)) return SQL_INVALID_HANDLE;
    diag_clear(c);
#define STR(v) do { s = (v); kind = 1; } while (0)
#define U16(v) do { u16 = (SQLUSMALLINT)(v); kind = 2; } while (0)
#define U32(v) do { u32 = (SQLUINTEGER)(v); kind = 4; } while (0)
    switch (type) {
    case SQL_DRIVER_ODBC_VER: STR("03.00"); break;
    case SQL_DRIVER_NAME: STR("libvfpodbc.so"); break;
    case SQL_DRIVER_VER: STR("01.00.0000"); break;
    case SQL_DBMS_NAME: STR("Visual FoxPro"); break;
    case SQL_DBMS_VER: STR("06.00.0000"); break;
    case SQL_DATA_SOURCE_NAME: STR(c->dsn); break;
    case SQL_SERVER_NAME: STR(""); break;
    case SQL_DATABASE_NAME: STR(c->dir); break;
    case SQL_USER_NAME: STR(""); break;
    case SQL_DATA_SOURCE_READ_ONLY: STR("Y"); break;
    case SQL_ACCESSIBLE_TABLES: STR("Y"); break;
    case SQL_ACCESSIBLE_PROCEDURES: STR("N"); break;
    case SQL_PROCEDURES: STR("N"); break;
    case SQL_IDENTIFIER_QUOTE_CHAR: STR("`"); break;
    case SQL_SEARCH_PATTERN_ESCAPE: STR("\\"); break;
    case SQL_CATALOG_NAME_SEPARATOR: STR("\\"); break;
    case SQL_CATALOG_TERM: STR("directory"); break;
    case SQL_CATALOG_NAME: STR("Y"); break;
    case SQL_SCHEMA_TERM: STR(""); break;
    case SQL_TABLE_TERM: STR("table"); break;
    case SQL_PROCEDURE_TERM: STR(""); break;
    case SQL_KEYWORDS: STR(""); break;
    case SQL_SPECIAL_CHARACTERS: STR(""); break;
    case SQL_MULT_RESULT_SETS: STR("N"); break;
    case SQL_MULTIPLE_ACTIVE_TXN: STR("Y"); break;
    case SQL_NEED_LONG_DATA_LEN: STR("N"); break;
    case SQL_ORDER_BY_COLUMNS_IN_SELECT: STR("N"); break;
    case SQL_EXPRESSIONS_IN_ORDERBY: STR("N"); break;
    case SQL_COLUMN_ALIAS: STR("N"); break;
    case SQL_LIKE_ESCAPE_CLAUSE: STR("N"); break;
    case SQL_OUTER_JOINS: STR("N"); break;
    case SQL_ROW_UPDATES: STR("N"); break;
    case SQL_MAX_ROW_SIZE_INCLUDES_LONG: STR("N"); break;
    case SQL_DESCRIBE_PARAMETER: STR("N"); break;
    case SQL_INTEGRITY: STR("N"); break;
    case SQL_XOPEN_CLI_YEAR: STR("1995"); break;
    case SQL_ODBC_VER: STR("03.00"); break;
    case SQL_COLLATION_SEQ: STR("Machine"); break;
    case SQL_ACTIVE_ENVIRONMENTS: U16(0); break;
    case SQL_MAX_DRIVER_CONNECTIONS: U16(0); break;
    case SQL_MAX_CONCURRENT_ACTIVITIES: U16(0); break;
    case SQL_TXN_CAPABLE: U16(SQL_TC_NONE); break;
    case SQL_CURSOR_COMMIT_BEHAVIOR: U16(SQL_CB_PRESERVE); break;
    case SQL_CURSOR_ROLLBACK_BEHAVIOR: U16(SQL_CB_PRESERVE); break;
    case SQL_IDENTIFIER_CASE: U16(SQL_IC_MIXED); break;
    case SQL_QUOTED_IDENTIFIER_CASE: U16(SQL_IC_MIXED); break;
    case SQL_CONCAT_NULL_BEHAVIOR: U16(SQL_CB_NULL); break;
    case SQL_NULL_COLLATION: U16(SQL_NC_LOW); break;
    case SQL_CORRELATION_NAME: U16(SQL_CN_NONE); break;
    case SQL_NON_NULLABLE_COLUMNS: U16(SQL_NNC_NON_NULL); break;
    case SQL_FILE_USAGE: U16(SQL_FILE_TABLE); break;
    case SQL_GROUP_BY: U16(SQL_GB_NOT_SUPPORTED); break;
    case SQL_CATALOG_LOCATION: U16(SQL_CL_START); break;
    case SQL_MAX_COLUMN_NAME_LEN: U16(10); break;
    case SQL_MAX_TABLE_NAME_LEN: U16(128); break;
    case SQL_MAX_CATALOG_NAME_LEN: U16(PATH_MAX); break;
    case SQL_MAX_SCHEMA_NAME_LEN: U16(0); break;
    case SQL_MAX_CURSOR_NAME_LEN: U16(0); break;
    case SQL_MAX_COLUMNS_IN_SELECT: U16(255); break;
    case SQL_MAX_COLUMNS_IN_TABLE: U16(255); break;
    case SQL_MAX_TABLES_IN_SELECT: U16(1); break;
    case SQL_MAX_IDENTIFIER_LEN: U16(128); break;
    case SQL_ODBC_API_CONFORMANCE: U16(SQL_OAC_LEVEL1); break;
    case SQL_ODBC_SQL_CONFORMANCE: U16(SQL_OSC_MINIMUM); break;
    case SQL_ODBC_SAG_CLI_CONFORMANCE: U16(SQL_OSCC_NOT_COMPLIANT); break;
    case SQL_GETDATA_EXTENSIONS: U32(SQL_GD_ANY_COLUMN | SQL_GD_ANY_ORDER); break;
    case SQL_TXN_ISOLATION_OPTION: U32(0); break;
    case SQL_DEFAULT_TXN_ISOLATION: U32(0); break;
    case SQL_SCROLL_OPTIONS: U32(SQL_SO_FORWARD_ONLY); break;
    case SQL_SCROLL_CONCURRENCY: U32(SQL_SCCO_READ_ONLY); break;
    case SQL_CURSOR_SENSITIVITY: U32(SQL_INSENSITIVE); break;
    case SQL_ASYNC_MODE: U32(SQL_AM_NONE); break;
    case SQL_MAX_ASYNC_CONCURRENT_STATEMENTS: U32(0); break;
    case SQL_BATCH_SUPPORT: U32(0); break;
    case SQL_BATCH_ROW_COUNT: U32(0); break;
    case SQL_PARAM_ARRAY_ROW_COUNTS: U32(SQL_PARC_NO_BATCH); break;
    case SQL_PARAM_ARRAY_SELECTS: U32(SQL_PAS_NO_SELECT); break;
    case SQL_ODBC_INTERFACE_CONFORMANCE: U32(SQL_OIC_CORE); break;
    case SQL_SQL_CONFORMANCE: U32(SQL_SC_SQL92_ENTRY); break;
    case SQL_SCHEMA_USAGE: U32(0); break;
    case SQL_CATALOG_USAGE: U32(SQL_CU_DML_STATEMENTS); break;
    case SQL_SQL92_PREDICATES: U32(0); break;
    case SQL_SQL92_RELATIONAL_JOIN_OPERATORS: U32(0); break;
    case SQL_SUBQUERIES: U32(0); break;
    case SQL_UNION: U32(0); break;
    case SQL_STATIC_SENSITIVITY: U32(0); break;
    case SQL_POS_OPERATIONS: U32(0); break;
    case SQL_LOCK_TYPES: U32(0); break;
    case SQL_POSITIONED_STATEMENTS: U32(0); break;
    case SQL_BOOKMARK_PERSISTENCE: U32(0); break;
    case SQL_STRING_FUNCTIONS: case SQL_NUMERIC_FUNCTIONS: case SQL_TIMEDATE_FUNCTIONS:
    case SQL_SYSTEM_FUNCTIONS: case SQL_CONVERT_FUNCTIONS: U32(0); break;
    case SQL_MAX_ROW_SIZE: case SQL_MAX_STATEMENT_LEN: case SQL_MAX_CHAR_LITERAL_LEN:
    case SQL_MAX_BINARY_LITERAL_LEN: case SQL_MAX_INDEX_SIZE: U32(0); break;
    case SQL_DYNAMIC_CURSOR_ATTRIBUTES1: case SQL_DYNAMIC_CURSOR_ATTRIBUTES2:
    case SQL_KEYSET_CURSOR_ATTRIBUTES1: case SQL_KEYSET_CURSOR_ATTRIBUTES2:
    case SQL_STATIC_CURSOR_ATTRIBUTES1: case SQL_STATIC_CURSOR_ATTRIBUTES2: U32(0); break;
    case SQL_FORWARD_ONLY_CURSOR_ATTRIBUTES1: U32(SQL_CA1_NEXT); break;
    case SQL_FORWARD_ONLY_CURSOR_ATTRIBUTES2: U32(SQL_CA2_READ_ONLY_CONCURRENCY); break;
    default:
        return ERR(c, "HY096", "Information type %u is not supported.", (unsigned)type);
    }
#undef STR
#undef U16
#undef U32
    if (kind == 1) {
        if (put_str16(s, wide, val, cap, 0, len))
            return diag_set(c, SQL_SUCCESS_WITH_INFO, "01004", "String data, right truncated.");
    } else if (kind == 2) {
        if (val) *(SQLUSMALLINT *)val = u16;
        if (len) *len = sizeof u16;
    } else {
        if (val) *(SQLUINTEGER *)val = u32;
        if (len) *len = sizeof u32;
    }
    return SQL_SUCCESS;
}

VFP_EXPORT SQLRETURN SQL_API SQLGetInfo(SQLHDBC h, SQLUSMALLINT type, SQLPOINTER val, SQLSMALLINT cap,
                                    SQLSMALLINT *len)
{
    return get_info(h, type, val, cap, len, 0);
}

VFP_EXPORT SQLRETURN SQL_API SQLGetInfoW(SQLHDBC h, SQLUSMALLINT type, SQLPOINTER val, SQLSMALLINT cap,
                                     SQLSMALLINT *len)
{
    return get_info(h, type, val, cap, len, 1);
}

/* ------------------------------------------------------------- statements */

static void gd_reset(stmt_t *s)
{
    free(s->gd_buf);
    s->gd_buf = NULL;
    s->gd_col = -1;
    s->gd_len = s->gd_off = 0;
    s->gd_done = 0;
}

static void stmt_reset(stmt_t *s, int keep_prepared)
{
    gd_reset(s);
    s->open = 0;
    s->onrow = 0;
    s->rec = -1;
    if (keep_prepared && s->prepared) return;
    tbl_free(s->t);
    s->t = NULL;
    free(s->cols);
    s->cols = NULL;
    s->ncols = 0;
    s->prepared = 0;
}

static int is_ident(int ch)
{
    return isalnum(ch) || ch == '_' || ch >= 0x80;
}

/* Reads an identifier, optionally in `backquotes`, "double quotes" or [brackets]. */
static const char *read_ident(const char *p, char *out, size_t sz)
{
    size_t k = 0;
    char close = 0;
    if (*p == '`' || *p == '"') close = *p++;
    else if (*p == '[') { close = ']'; p++; }
    while (*p && (close ? *p != close : (is_ident((unsigned char)*p) || *p == '.'))) {
        if (k < sz - 1) out[k++] = *p;
        p++;
    }
    if (close && *p == close) p++;
    out[k] = 0;
    return p;
}

static const char *skip_ws(const char *p)
{
    while (isspace((unsigned char)*p)) p++;
    return p;
}

static int keyword(const char **pp, const char *kw)
{
    const char *p = skip_ws(*pp);
    size_t n = strlen(kw);
    if (strncasecmp(p, kw, n) == 0 && !is_ident((unsigned char)p[n])) { *pp = p + n; return 1; }
    return 0;
}

static int find_field(tbl_t *t, const char *name)
{
    for (int i = 0; i < t->nf; i++)
        if (t->f[i].type != '0' && !(t->f[i].flags & 0x01) && strcasecmp(t->f[i].name, name) == 0)
            return i;
    return -1;
}

/* Parses "SELECT * | col, col ... FROM table", opens the table, sets the columns. */
static SQLRETURN prepare(stmt_t *s, const char *sql)
{
    const char *p = sql, *list, *from = NULL;
    char tname[256], col[256];
    int star = 0, depth = 0;
    stmt_reset(s, 0);
    if (!s->dbc->connected) return ERR(s, "08003", "Connection not open.");
    if (!keyword(&p, "SELECT"))
        return ERR(s, "42000", "Only SELECT ... FROM table is supported: %s", sql);
    list = skip_ws(p);
    /* find FROM outside quotes */
    for (const char *q = list; *q; q++) {
        if (*q == '[' || *q == '`' || *q == '"') depth = !depth;
        if (!depth && (q == list || !is_ident((unsigned char)q[-1])) && strncasecmp(q, "FROM", 4) == 0 &&
            !is_ident((unsigned char)q[4])) { from = q; break; }
    }
    if (!from) return ERR(s, "42000", "Syntax error: missing FROM: %s", sql);
    p = from + 4;
    p = skip_ws(p);
    p = read_ident(p, tname, sizeof tname);
    p = skip_ws(p);
    if (*p == ';') p = skip_ws(p + 1);
    if (!tname[0] || *p)
        return ERR(s, "42000", "Only SELECT ... FROM table (no WHERE, joins or aliases) is supported: %s", sql);
    s->t = tbl_open(s, tname);
    if (!s->t) return SQL_ERROR;
    s->cols = calloc((size_t)s->t->nf + 1, sizeof(int));

    p = list;
    if (*p == '*') { star = 1; p = skip_ws(p + 1); }
    if (star) {
        if (p != from) { stmt_reset(s, 0); return ERR(s, "42000", "Syntax error after *: %s", sql); }
        for (int i = 0; i < s->t->nf; i++)
            if (s->t->f[i].type != '0' && !(s->t->f[i].flags & 0x01)) s->cols[s->ncols++] = i;
    } else {
        int cap = s->t->nf + 1;
        while (p < from) {
            const char *dot;
            int fi;
            p = read_ident(skip_ws(p), col, sizeof col);
            p = skip_ws(p);
            if (!col[0] || (p < from && *p != ',')) {
                stmt_reset(s, 0);
                return ERR(s, "42000", "Only plain column names are supported in the select list: %s", sql);
            }
            if (*p == ',') p++;
            p = skip_ws(p);
            dot = strrchr(col, '.');  /* table.column */
            fi = find_field(s->t, dot ? dot + 1 : col);
            if (fi < 0) {
                ERR(s, "42S22", "SQL: Column '%s' is not found in table '%s'.", col, tname);
                stmt_reset(s, 0);
                return SQL_ERROR;
            }
            if (s->ncols == cap) { cap *= 2; s->cols = realloc(s->cols, (size_t)cap * sizeof(int)); }
            s->cols[s->ncols++] = fi;
        }
        if (s->ncols == 0) { stmt_reset(s, 0); return ERR(s, "42000", "Empty select list: %s", sql); }
    }
    s->prepared = 1;
    return SQL_SUCCESS;
}

static SQLRETURN execute(stmt_t *s)
{
    if (!s->prepared || !s->t) return ERR(s, "HY010", "Function sequence error (no prepared statement).");
    gd_reset(s);
    s->open = 1;
    s->onrow = 0;
    s->rec = -1;
    return SQL_SUCCESS;
}

/* The exported names are never called from inside the driver: inside the driver
 * manager's process they could bind to the manager's functions of the same name. */
static SQLRETURN prepare_text(SQLHSTMT h, char *q, int and_execute)
{
    SQLRETURN rc = prepare(h, q);
    free(q);
    return SQL_SUCCEEDED(rc) && and_execute ? execute(h) : rc;
}

VFP_EXPORT SQLRETURN SQL_API SQLPrepare(SQLHSTMT h, SQLCHAR *sql, SQLINTEGER len)
{
    if (!is_kind(h, K_STMT)) return SQL_INVALID_HANDLE;
    diag_clear(h);
    return prepare_text(h, from_narrow(sql, len), 0);
}

VFP_EXPORT SQLRETURN SQL_API SQLPrepareW(SQLHSTMT h, SQLWCHAR *sql, SQLINTEGER len)
{
    if (!is_kind(h, K_STMT)) return SQL_INVALID_HANDLE;
    diag_clear(h);
    return prepare_text(h, from_wide(sql, len), 0);
}

VFP_EXPORT SQLRETURN SQL_API SQLExecute(SQLHSTMT h)
{
    if (!is_kind(h, K_STMT)) return SQL_INVALID_HANDLE;
    diag_clear(h);
    return execute(h);
}

VFP_EXPORT SQLRETURN SQL_API SQLExecDirect(SQLHSTMT h, SQLCHAR *sql, SQLINTEGER len)
{
    if (!is_kind(h, K_STMT)) return SQL_INVALID_HANDLE;
    diag_clear(h);
    return prepare_text(h, from_narrow(sql, len), 1);
}

VFP_EXPORT SQLRETURN SQL_API SQLExecDirectW(SQLHSTMT h, SQLWCHAR *sql, SQLINTEGER len)
{
    if (!is_kind(h, K_STMT)) return SQL_INVALID_HANDLE;
    diag_clear(h);
    return prepare_text(h, from_wide(sql, len), 1);
}

VFP_EXPORT SQLRETURN SQL_API SQLNumResultCols(SQLHSTMT h, SQLSMALLINT *n)
{
    stmt_t *s = h;
    if (!is_kind(h, K_STMT)) return SQL_INVALID_HANDLE;
    diag_clear(s);
    if (n) *n = (SQLSMALLINT)(s->prepared ? s->ncols : 0);
    return SQL_SUCCESS;
}

VFP_EXPORT SQLRETURN SQL_API SQLRowCount(SQLHSTMT h, SQLLEN *n)
{
    if (!is_kind(h, K_STMT)) return SQL_INVALID_HANDLE;
    diag_clear(h);
    if (n) *n = -1;             /* SELECT: number of rows not known in advance */
    return SQL_SUCCESS;
}

VFP_EXPORT SQLRETURN SQL_API SQLMoreResults(SQLHSTMT h)
{
    stmt_t *s = h;
    if (!is_kind(h, K_STMT)) return SQL_INVALID_HANDLE;
    diag_clear(s);
    if (s->open) stmt_reset(s, 1);
    return SQL_NO_DATA;         /* one result set per statement */
}

static fld_t *col_field(stmt_t *s, SQLUSMALLINT col)
{
    if (!s->prepared || col < 1 || col > s->ncols) {
        ERR(s, s->prepared ? "07009" : "HY010", "Invalid descriptor index %u.", (unsigned)col);
        return NULL;
    }
    return &s->t->f[s->cols[col - 1]];
}

static SQLRETURN describe_col(SQLHSTMT h, SQLUSMALLINT col, SQLPOINTER name, SQLSMALLINT cap,
                              SQLSMALLINT *namelen, SQLSMALLINT *type, SQLULEN *size,
                              SQLSMALLINT *digits, SQLSMALLINT *nullable, int wide)
{
    stmt_t *s = h;
    fld_t *f;
    if (!is_kind(h, K_STMT)) return SQL_INVALID_HANDLE;
    diag_clear(s);
    if (!(f = col_field(s, col))) return SQL_ERROR;
    if (type) *type = sql_type(f);
    col_size(f, size, digits);
    if (nullable) *nullable = f->nullbit >= 0 ? SQL_NULLABLE : SQL_NO_NULLS;
    if (put_str16(f->name, wide, name, cap, 1, namelen))
        return diag_set(s, SQL_SUCCESS_WITH_INFO, "01004", "String data, right truncated.");
    return SQL_SUCCESS;
}

VFP_EXPORT SQLRETURN SQL_API SQLDescribeCol(SQLHSTMT h, SQLUSMALLINT col, SQLCHAR *name, SQLSMALLINT cap,
                                        SQLSMALLINT *namelen, SQLSMALLINT *type, SQLULEN *size,
                                        SQLSMALLINT *digits, SQLSMALLINT *nullable)
{
    return describe_col(h, col, name, cap, namelen, type, size, digits, nullable, 0);
}

VFP_EXPORT SQLRETURN SQL_API SQLDescribeColW(SQLHSTMT h, SQLUSMALLINT col, SQLWCHAR *name, SQLSMALLINT cap,
                                         SQLSMALLINT *namelen, SQLSMALLINT *type, SQLULEN *size,
                                         SQLSMALLINT *digits, SQLSMALLINT *nullable)
{
    return describe_col(h, col, name, cap, namelen, type, size, digits, nullable, 1);
}

static SQLRETURN col_attribute(SQLHSTMT h, SQLUSMALLINT col, SQLUSMALLINT field, SQLPOINTER cbuf,
                               SQLSMALLINT cap, SQLSMALLINT *clen, SQLLEN *num, int wide)
{
    stmt_t *s = h;
    fld_t *f;
    const char *str = NULL;
    SQLLEN n = 0;
    SQLULEN size;
    SQLSMALLINT digits;
    if (!is_kind(h, K_STMT)) return SQL_INVALID_HANDLE;
    diag_clear(s);
    if (field == SQL_DESC_COUNT || field == SQL_COLUMN_COUNT) {
        if (num) *num = s->prepared ? s->ncols : 0;
        return SQL_SUCCESS;
    }
    if (!(f = col_field(s, col))) return SQL_ERROR;
    col_size(f, &size, &digits);
    switch (field) {
    case SQL_DESC_NAME: case SQL_COLUMN_NAME: case SQL_DESC_LABEL:
    case SQL_DESC_BASE_COLUMN_NAME: str = f->name; break;
    case SQL_DESC_TABLE_NAME: case SQL_DESC_BASE_TABLE_NAME: str = s->t->name; break;
    case SQL_DESC_CATALOG_NAME: str = s->dbc->dir; break;
    case SQL_DESC_SCHEMA_NAME: str = ""; break;
    case SQL_DESC_TYPE_NAME: str = type_name(f); break;
    case SQL_DESC_LOCAL_TYPE_NAME: str = type_name(f); break;
    case SQL_DESC_LITERAL_PREFIX: case SQL_DESC_LITERAL_SUFFIX:
        str = sql_type(f) == SQL_CHAR || sql_type(f) == SQL_LONGVARCHAR ? "'" : ""; break;
    case SQL_DESC_CONCISE_TYPE: n = sql_type(f); break;
    case SQL_DESC_TYPE: {
        SQLSMALLINT t = sql_type(f);
        n = (t == SQL_TYPE_DATE || t == SQL_TYPE_TIMESTAMP) ? SQL_DATETIME : t;
        break;
    }
    case SQL_DESC_DATETIME_INTERVAL_CODE:
        n = sql_type(f) == SQL_TYPE_DATE ? SQL_CODE_DATE : sql_type(f) == SQL_TYPE_TIMESTAMP ? SQL_CODE_TIMESTAMP : 0;
        break;
    case SQL_DESC_LENGTH: case SQL_COLUMN_LENGTH: case SQL_DESC_OCTET_LENGTH:
        switch (f->type) {
        case 'I': n = 4; break;
        case 'B': n = 8; break;
        case 'L': n = 1; break;
        case 'D': n = field == SQL_DESC_OCTET_LENGTH ? 6 : 10; break;
        case 'T': n = field == SQL_DESC_OCTET_LENGTH ? 16 : 19; break;
        case 'N': case 'F': case 'Y': n = (SQLLEN)size + 2; break;
        default: n = (SQLLEN)size;
        }
        break;
    case SQL_DESC_PRECISION: case SQL_COLUMN_PRECISION: n = (SQLLEN)size; break;
    case SQL_DESC_SCALE: case SQL_COLUMN_SCALE: n = digits; break;
    case SQL_DESC_DISPLAY_SIZE: n = (SQLLEN)size + (sql_type(f) == SQL_DECIMAL ? 2 : 0); break;
    case SQL_DESC_NULLABLE: n = f->nullbit >= 0 ? SQL_NULLABLE : SQL_NO_NULLS; break;
    case SQL_DESC_UNSIGNED: n = (f->type == 'I' || sql_type(f) == SQL_DECIMAL || f->type == 'B') ? SQL_FALSE : SQL_TRUE; break;
    case SQL_DESC_FIXED_PREC_SCALE: n = f->type == 'Y' ? SQL_TRUE : SQL_FALSE; break;
    case SQL_DESC_AUTO_UNIQUE_VALUE: n = (f->flags & 0x0C) == 0x0C ? SQL_TRUE : SQL_FALSE; break;
    case SQL_DESC_CASE_SENSITIVE: n = (sql_type(f) == SQL_CHAR || sql_type(f) == SQL_LONGVARCHAR) ? SQL_TRUE : SQL_FALSE; break;
    case SQL_DESC_SEARCHABLE: n = SQL_PRED_NONE; break;
    case SQL_DESC_UPDATABLE: n = SQL_ATTR_READONLY; break;
    case SQL_DESC_UNNAMED: n = SQL_NAMED; break;
    case SQL_DESC_NUM_PREC_RADIX: n = (sql_type(f) == SQL_DECIMAL || f->type == 'I') ? 10 : f->type == 'B' ? 2 : 0; break;
    default:
        return ERR(s, "HY091", "Invalid descriptor field identifier %u.", (unsigned)field);
    }
    if (str) {
        if (put_str16(str, wide, cbuf, cap, 0, clen))
            return diag_set(s, SQL_SUCCESS_WITH_INFO, "01004", "String data, right truncated.");
    } else if (num) {
        *num = n;
    }
    return SQL_SUCCESS;
}

VFP_EXPORT SQLRETURN SQL_API SQLColAttribute(SQLHSTMT h, SQLUSMALLINT col, SQLUSMALLINT field, SQLPOINTER cbuf,
                                         SQLSMALLINT cap, SQLSMALLINT *clen, SQLLEN *num)
{
    return col_attribute(h, col, field, cbuf, cap, clen, num, 0);
}

VFP_EXPORT SQLRETURN SQL_API SQLColAttributeW(SQLHSTMT h, SQLUSMALLINT col, SQLUSMALLINT field, SQLPOINTER cbuf,
                                          SQLSMALLINT cap, SQLSMALLINT *clen, SQLLEN *num)
{
    return col_attribute(h, col, field, cbuf, cap, clen, num, 1);
}

VFP_EXPORT SQLRETURN SQL_API SQLFetch(SQLHSTMT h)
{
    stmt_t *s = h;
    tbl_t *t;
    if (!is_kind(h, K_STMT)) return SQL_INVALID_HANDLE;
    diag_clear(s);
    if (!s->open) return ERR(s, "24000", "Invalid cursor state (no open result set).");
    t = s->t;
    gd_reset(s);
    for (;;) {
        s->rec++;
        if (s->rec >= t->nrec) { s->rec = t->nrec; s->onrow = 0; return SQL_NO_DATA; }
        if (s->max_rows && (SQLULEN)s->rec >= s->max_rows) { s->onrow = 0; return SQL_NO_DATA; }
        if (s->dbc->show_deleted || rec_ptr(t, s->rec)[0] != '*') break;
    }
    s->onrow = 1;
    return SQL_SUCCESS;
}

static SQLLEN fixed_put(SQLPOINTER buf, const void *v, size_t n)
{
    if (buf) memcpy(buf, v, n);
    return (SQLLEN)n;
}

VFP_EXPORT SQLRETURN SQL_API SQLGetData(SQLHSTMT h, SQLUSMALLINT col, SQLSMALLINT ctype, SQLPOINTER buf,
                                    SQLLEN cap, SQLLEN *ind)
{
    stmt_t *s = h;
    fld_t *f;
    val_t v;
    SQLLEN n = 0;
    if (!is_kind(h, K_STMT)) return SQL_INVALID_HANDLE;
    diag_clear(s);
    if (!s->open || !s->onrow) return ERR(s, "24000", "Invalid cursor state (no current row).");
    if (!(f = col_field(s, col))) return SQL_ERROR;
    if (ctype == SQL_C_DEFAULT) ctype = default_ctype(sql_type(f));
    if (s->gd_col != col || s->gd_ctype != ctype) {
        gd_reset(s);
        s->gd_col = col;
        s->gd_ctype = ctype;
    }
    if (s->gd_done) return SQL_NO_DATA;
    if (get_val(s, s->t, s->rec, s->cols[col - 1], &v) < 0) return SQL_ERROR;
    if (v.k == V_NULL) {
        s->gd_done = 1;
        if (!ind) return ERR(s, "22002", "Indicator variable required but not supplied.");
        *ind = SQL_NULL_DATA;
        return SQL_SUCCESS;
    }

    switch (ctype) {
    case SQL_C_CHAR: case SQL_C_WCHAR: case SQL_C_BINARY: {
        size_t term = ctype == SQL_C_CHAR ? 1 : ctype == SQL_C_WCHAR ? 2 : 0, left, room = 0, k;
        if (!s->gd_buf) {
            if (build_var(s, &v, ctype, &s->gd_buf, &s->gd_len) < 0)
                return ERR(s, "HY001", "Memory allocation error.");
            s->gd_off = 0;
        }
        left = s->gd_len - s->gd_off;
        if (cap > 0 && buf) room = (size_t)cap > term ? (size_t)cap - term : 0;
        if (ctype == SQL_C_WCHAR) room &= ~(size_t)1;
        k = left < room ? left : room;
        if (buf && cap > 0) {
            memcpy(buf, s->gd_buf + s->gd_off, k);
            if (term) memset((unsigned char *)buf + k, 0, term);
        }
        if (ind) *ind = (SQLLEN)left;
        s->gd_off += k;
        if (k < left)
            return diag_set(s, SQL_SUCCESS_WITH_INFO, "01004", "String data, right truncated.");
        s->gd_done = 1;
        return SQL_SUCCESS;
    }
    case SQL_C_BIT: case SQL_C_TINYINT: case SQL_C_STINYINT: case SQL_C_UTINYINT:
    case SQL_C_SHORT: case SQL_C_SSHORT: case SQL_C_USHORT:
    case SQL_C_LONG: case SQL_C_SLONG: case SQL_C_ULONG:
    case SQL_C_SBIGINT: case SQL_C_UBIGINT: case SQL_C_FLOAT: case SQL_C_DOUBLE: {
        double d;
        long long ll;
        if (num_of(&v, &d, &ll) < 0)
            return ERR(s, "22018", "Invalid character value for cast specification (column %u).", (unsigned)col);
        switch (ctype) {
        case SQL_C_BIT: { unsigned char b = d != 0; n = fixed_put(buf, &b, 1); break; }
        case SQL_C_TINYINT: case SQL_C_STINYINT: { signed char b = (signed char)ll; n = fixed_put(buf, &b, 1); break; }
        case SQL_C_UTINYINT: { unsigned char b = (unsigned char)ll; n = fixed_put(buf, &b, 1); break; }
        case SQL_C_SHORT: case SQL_C_SSHORT: { short x = (short)ll; n = fixed_put(buf, &x, sizeof x); break; }
        case SQL_C_USHORT: { unsigned short x = (unsigned short)ll; n = fixed_put(buf, &x, sizeof x); break; }
        case SQL_C_LONG: case SQL_C_SLONG: { SQLINTEGER x = (SQLINTEGER)ll; n = fixed_put(buf, &x, sizeof x); break; }
        case SQL_C_ULONG: { SQLUINTEGER x = (SQLUINTEGER)ll; n = fixed_put(buf, &x, sizeof x); break; }
        case SQL_C_SBIGINT: { SQLBIGINT x = ll; n = fixed_put(buf, &x, sizeof x); break; }
        case SQL_C_UBIGINT: { SQLUBIGINT x = (SQLUBIGINT)ll; n = fixed_put(buf, &x, sizeof x); break; }
        case SQL_C_FLOAT: { float x = (float)d; n = fixed_put(buf, &x, sizeof x); break; }
        default: n = fixed_put(buf, &d, sizeof d); break;
        }
        break;
    }
    case SQL_C_TYPE_DATE: case SQL_C_DATE: case SQL_C_TYPE_TIMESTAMP: case SQL_C_TIMESTAMP:
    case SQL_C_TYPE_TIME: case SQL_C_TIME: {
        int y, mo, da, hh, mi, ss;
        if (date_of(&v, &y, &mo, &da, &hh, &mi, &ss) < 0)
            return ERR(s, "07006", "Restricted data type attribute violation (column %u is not a date).", (unsigned)col);
        if (ctype == SQL_C_TYPE_DATE || ctype == SQL_C_DATE) {
            SQL_DATE_STRUCT x = { (SQLSMALLINT)y, (SQLUSMALLINT)mo, (SQLUSMALLINT)da };
            n = fixed_put(buf, &x, sizeof x);
        } else if (ctype == SQL_C_TYPE_TIME || ctype == SQL_C_TIME) {
            SQL_TIME_STRUCT x = { (SQLUSMALLINT)hh, (SQLUSMALLINT)mi, (SQLUSMALLINT)ss };
            n = fixed_put(buf, &x, sizeof x);
        } else {
            SQL_TIMESTAMP_STRUCT x = { (SQLSMALLINT)y, (SQLUSMALLINT)mo, (SQLUSMALLINT)da,
                                       (SQLUSMALLINT)hh, (SQLUSMALLINT)mi, (SQLUSMALLINT)ss, 0 };
            n = fixed_put(buf, &x, sizeof x);
        }
        break;
    }
    default:
        return ERR(s, "HYC00", "Conversion to C type %d is not supported.", (int)ctype);
    }
    if (ind) *ind = n;
    s->gd_done = 1;
    return SQL_SUCCESS;
}

VFP_EXPORT SQLRETURN SQL_API SQLFreeStmt(SQLHSTMT h, SQLUSMALLINT opt)
{
    stmt_t *s = h;
    if (!is_kind(h, K_STMT)) return SQL_INVALID_HANDLE;
    diag_clear(s);
    switch (opt) {
    case SQL_CLOSE: stmt_reset(s, 1); return SQL_SUCCESS;
    case SQL_DROP: return free_handle(SQL_HANDLE_STMT, h);
    case SQL_UNBIND: case SQL_RESET_PARAMS: return SQL_SUCCESS;   /* nothing is ever bound */
    default: return ERR(s, "HY092", "Invalid attribute/option identifier %u.", (unsigned)opt);
    }
}

VFP_EXPORT SQLRETURN SQL_API SQLCloseCursor(SQLHSTMT h)
{
    stmt_t *s = h;
    if (!is_kind(h, K_STMT)) return SQL_INVALID_HANDLE;
    diag_clear(s);
    if (!s->open) return ERR(s, "24000", "Invalid cursor state (no open cursor).");
    stmt_reset(s, 1);
    return SQL_SUCCESS;
}

VFP_EXPORT SQLRETURN SQL_API SQLCancel(SQLHSTMT h)
{
    if (!is_kind(h, K_STMT)) return SQL_INVALID_HANDLE;
    diag_clear(h);
    return SQL_SUCCESS;
}

static SQLRETURN set_stmt_attr(SQLHSTMT h, SQLINTEGER attr, SQLPOINTER val)
{
    stmt_t *s = h;
    SQLULEN v = (SQLULEN)(uintptr_t)val;
    if (!is_kind(h, K_STMT)) return SQL_INVALID_HANDLE;
    diag_clear(s);
    switch (attr) {
    case SQL_ATTR_QUERY_TIMEOUT: s->query_timeout = v; return SQL_SUCCESS;
    case SQL_ATTR_MAX_ROWS: s->max_rows = v; return SQL_SUCCESS;
    case SQL_ATTR_ROW_ARRAY_SIZE: case SQL_ROWSET_SIZE:
        if (v != 1) return ERR(s, "HYC00", "Only one row at a time is supported.");
        return SQL_SUCCESS;
    case SQL_ATTR_CURSOR_TYPE:
        if (v != SQL_CURSOR_FORWARD_ONLY)
            return diag_set(s, SQL_SUCCESS_WITH_INFO, "01S02", "Option value changed (forward-only cursor).");
        return SQL_SUCCESS;
    case SQL_ATTR_CONCURRENCY:
        if (v != SQL_CONCUR_READ_ONLY)
            return diag_set(s, SQL_SUCCESS_WITH_INFO, "01S02", "Option value changed (read-only cursor).");
        return SQL_SUCCESS;
    case SQL_ATTR_NOSCAN: case SQL_ATTR_MAX_LENGTH: case SQL_ATTR_RETRIEVE_DATA:
    case SQL_ATTR_ASYNC_ENABLE: case SQL_ATTR_USE_BOOKMARKS: case SQL_ATTR_CURSOR_SENSITIVITY:
    case SQL_ATTR_CURSOR_SCROLLABLE: case SQL_ATTR_METADATA_ID:
        return SQL_SUCCESS;     /* harmless for a forward-only, read-only cursor */
    default:
        /* e.g. SQL Server's 1227/1228, which System.Data.Odbc tries and then
         * remembers as unsupported on HY092 */
        return ERR(s, "HY092", "Invalid attribute/option identifier %d.", (int)attr);
    }
}

VFP_EXPORT SQLRETURN SQL_API SQLSetStmtAttr(SQLHSTMT h, SQLINTEGER attr, SQLPOINTER val, SQLINTEGER len)
{
    (void)len;
    return set_stmt_attr(h, attr, val);
}

VFP_EXPORT SQLRETURN SQL_API SQLSetStmtAttrW(SQLHSTMT h, SQLINTEGER attr, SQLPOINTER val, SQLINTEGER len)
{
    (void)len;
    return set_stmt_attr(h, attr, val);
}

static SQLRETURN get_stmt_attr(SQLHSTMT h, SQLINTEGER attr, SQLPOINTER val, SQLINTEGER *len)
{
    stmt_t *s = h;
    SQLULEN v;
    if (!is_kind(h, K_STMT)) return SQL_INVALID_HANDLE;
    diag_clear(s);
    switch (attr) {
    case SQL_ATTR_QUERY_TIMEOUT: v = s->query_timeout; break;
    case SQL_ATTR_MAX_ROWS: v = s->max_rows; break;
    case SQL_ATTR_ROW_ARRAY_SIZE: case SQL_ROWSET_SIZE: v = 1; break;
    case SQL_ATTR_CURSOR_TYPE: v = SQL_CURSOR_FORWARD_ONLY; break;
    case SQL_ATTR_CONCURRENCY: v = SQL_CONCUR_READ_ONLY; break;
    case SQL_ATTR_CURSOR_SCROLLABLE: v = SQL_NONSCROLLABLE; break;
    case SQL_ATTR_CURSOR_SENSITIVITY: v = SQL_INSENSITIVE; break;
    case SQL_ATTR_RETRIEVE_DATA: v = SQL_RD_ON; break;
    case SQL_ATTR_NOSCAN: v = SQL_NOSCAN_ON; break;
    case SQL_ATTR_MAX_LENGTH: v = 0; break;
    case SQL_ATTR_ASYNC_ENABLE: v = SQL_ASYNC_ENABLE_OFF; break;
    case SQL_ATTR_USE_BOOKMARKS: v = SQL_UB_OFF; break;
    case SQL_ATTR_ROW_NUMBER: v = s->onrow ? (SQLULEN)s->rec + 1 : 0; break;
    default:
        return ERR(s, "HY092", "Invalid attribute/option identifier %d.", (int)attr);
    }
    if (val) *(SQLULEN *)val = v;
    if (len) *len = sizeof v;
    return SQL_SUCCESS;
}

VFP_EXPORT SQLRETURN SQL_API SQLGetStmtAttr(SQLHSTMT h, SQLINTEGER attr, SQLPOINTER val, SQLINTEGER cap,
                                        SQLINTEGER *len)
{
    (void)cap;
    return get_stmt_attr(h, attr, val, len);
}

VFP_EXPORT SQLRETURN SQL_API SQLGetStmtAttrW(SQLHSTMT h, SQLINTEGER attr, SQLPOINTER val, SQLINTEGER cap,
                                         SQLINTEGER *len)
{
    (void)cap;
    return get_stmt_attr(h, attr, val, len);
}

/* ------------------------------------------------------------ diagnostics */

static hdr_t *diag_handle(SQLSMALLINT type, SQLHANDLE h)
{
    int kind = type == SQL_HANDLE_ENV ? K_ENV : type == SQL_HANDLE_DBC ? K_DBC :
               type == SQL_HANDLE_STMT ? K_STMT : 0;
    return kind && is_kind(h, kind) ? h : NULL;
}

static SQLRETURN diag_rec(SQLSMALLINT type, SQLHANDLE h, SQLSMALLINT rec, SQLPOINTER state,
                          SQLINTEGER *native, SQLPOINTER msg, SQLSMALLINT cap, SQLSMALLINT *msglen,
                          int wide)
{
    hdr_t *d = diag_handle(type, h);
    if (!d) return SQL_INVALID_HANDLE;
    if (rec < 1) return SQL_ERROR;
    if (!d->has_diag || rec > 1) return SQL_NO_DATA;
    if (state) put_str(d->state, wide, state, 6, 1, NULL);
    if (native) *native = d->native;
    return put_str16(d->msg, wide, msg, cap, 1, msglen) ? SQL_SUCCESS_WITH_INFO : SQL_SUCCESS;
}

VFP_EXPORT SQLRETURN SQL_API SQLGetDiagRec(SQLSMALLINT type, SQLHANDLE h, SQLSMALLINT rec, SQLCHAR *state,
                                       SQLINTEGER *native, SQLCHAR *msg, SQLSMALLINT cap,
                                       SQLSMALLINT *msglen)
{
    return diag_rec(type, h, rec, state, native, msg, cap, msglen, 0);
}

VFP_EXPORT SQLRETURN SQL_API SQLGetDiagRecW(SQLSMALLINT type, SQLHANDLE h, SQLSMALLINT rec, SQLWCHAR *state,
                                        SQLINTEGER *native, SQLWCHAR *msg, SQLSMALLINT cap,
                                        SQLSMALLINT *msglen)
{
    return diag_rec(type, h, rec, state, native, msg, cap, msglen, 1);
}

static SQLRETURN diag_field(SQLSMALLINT type, SQLHANDLE h, SQLSMALLINT rec, SQLSMALLINT field,
                            SQLPOINTER val, SQLSMALLINT cap, SQLSMALLINT *len, int wide)
{
    hdr_t *d = diag_handle(type, h);
    const char *str = NULL;
    if (!d) return SQL_INVALID_HANDLE;
    /* header fields */
    switch (field) {
    case SQL_DIAG_NUMBER:
        if (val) *(SQLINTEGER *)val = d->has_diag ? 1 : 0;
        return SQL_SUCCESS;
    case SQL_DIAG_RETURNCODE:
        if (val) *(SQLRETURN *)val = d->has_diag ? d->diag_rc : SQL_SUCCESS;
        return SQL_SUCCESS;
    case SQL_DIAG_ROW_COUNT: case SQL_DIAG_CURSOR_ROW_COUNT:
        if (type != SQL_HANDLE_STMT) return SQL_ERROR;
        if (val) *(SQLLEN *)val = -1;
        return SQL_SUCCESS;
    case SQL_DIAG_DYNAMIC_FUNCTION:
        str = "";
        break;
    case SQL_DIAG_DYNAMIC_FUNCTION_CODE:
        if (val) *(SQLINTEGER *)val = SQL_DIAG_UNKNOWN_STATEMENT;
        return SQL_SUCCESS;
    default:
        /* record fields */
        if (rec < 1) return SQL_ERROR;
        if (!d->has_diag || rec > 1) return SQL_NO_DATA;
        switch (field) {
        case SQL_DIAG_SQLSTATE: str = d->state; break;
        case SQL_DIAG_MESSAGE_TEXT: str = d->msg; break;
        case SQL_DIAG_CLASS_ORIGIN: case SQL_DIAG_SUBCLASS_ORIGIN:
            str = strncmp(d->state, "IM", 2) == 0 || strncmp(d->state, "HY", 2) == 0 ? "ODBC 3.0" : "ISO 9075";
            break;
        case SQL_DIAG_CONNECTION_NAME: case SQL_DIAG_SERVER_NAME: str = ""; break;
        case SQL_DIAG_NATIVE:
            if (val) *(SQLINTEGER *)val = d->native;
            return SQL_SUCCESS;
        case SQL_DIAG_ROW_NUMBER:
            if (val) *(SQLLEN *)val = SQL_ROW_NUMBER_UNKNOWN;
            return SQL_SUCCESS;
        case SQL_DIAG_COLUMN_NUMBER:
            if (val) *(SQLINTEGER *)val = SQL_COLUMN_NUMBER_UNKNOWN;
            return SQL_SUCCESS;
        default:
            return SQL_ERROR;
        }
    }
    return put_str16(str, wide, val, cap, 0, len) ? SQL_SUCCESS_WITH_INFO : SQL_SUCCESS;
}

VFP_EXPORT SQLRETURN SQL_API SQLGetDiagField(SQLSMALLINT type, SQLHANDLE h, SQLSMALLINT rec, SQLSMALLINT field,
                                         SQLPOINTER val, SQLSMALLINT cap, SQLSMALLINT *len)
{
    return diag_field(type, h, rec, field, val, cap, len, 0);
}

VFP_EXPORT SQLRETURN SQL_API SQLGetDiagFieldW(SQLSMALLINT type, SQLHANDLE h, SQLSMALLINT rec, SQLSMALLINT field,
                                          SQLPOINTER val, SQLSMALLINT cap, SQLSMALLINT *len)
{
    return diag_field(type, h, rec, field, val, cap, len, 1);
}
