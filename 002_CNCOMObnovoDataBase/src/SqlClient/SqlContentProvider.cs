/*
 * Reads and writes content records, their print log and a per-format-info sequence counter in SQL
 * Server, carrying out the ContentProvider operations with parameterized text commands. Each
 * method that touches the database opens its own connection in a using block and builds one
 * command, or two in GeneratePayeeCode. It runs the command through the inherited Execute helpers
 * and maps any reader into entities before the block closes the connection. Most queries are
 * scoped to the company read from AppProvider.System.CurrentCompany plus a format info id. The
 * lookup, update and delete by ContentID and the sequence read use their key alone. CreatedOn is
 * stamped from the client clock on insert and fixes the newest-first order shared by the lists,
 * the row-number pair and GenerateMaxContentCode, while log rows take PrintedOn from the server
 * clock.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using CN.COM.Obnovo.DataBase.Entities;

namespace CN.COM.Obnovo.DataBase.SqlClient
{
    /// <summary>
    /// Description of SqlContentProvider.
    /// </summary>
    public class SqlContentProvider : ContentProvider
    {
        /// <summary>
        /// Initializes a new instance of <see cref="SqlContentProvider"/> class.
        /// </summary>
        public SqlContentProvider() { }

        /// <summary>
        /// Gets <see cref="Content"/> entity  by  contentId.
        /// </summary>
        /// <param name="contentId"><see cref="Content"/> content identifier.</param>
        /// <returns>The <see cref="Content"/> if found, otherwise <see langword="null"/>.</returns>
        public override Content GetContentById(string contentId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Looks up by ContentID alone, with no company or format filter, so a row with
                // this key is returned whichever company is current.
                SqlCommand cmd = new SqlCommand("SELECT * FROM TB_CONTENT WHERE ContentID = @ContentID", conn);
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add("@ContentID", SqlDbType.VarChar).Value = contentId;
                conn.Open();
                // SingleRow asks the provider for at most one row, so only the first match is ever
                // mapped.
                IDataReader reader = ExecuteReader(cmd, CommandBehavior.SingleRow);
                if (reader.Read())
                {
                    // Mapping runs before the using block disposes the connection the reader
                    // depends on. The true flag matches the other full-row lookups,
                    // GetContentByRowNum and the code-range query, while the list and search
                    // queries pass false.
                    return GetContentFormReader(reader, true);
                }
                // No matching row yields null rather than an exception, so callers must check for
                // it.
                return null;
            }
        }

        /// <summary>
        /// Saves record.
        /// </summary>
        /// <param name="content"><see cref="Content"/>Entity.</param>
        /// <param name="userName">User Name.</param>
        public override void SaveContent(Content content, string userName)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Rewrites every editable column of the row whose ContentID matches. CreatedBy and
                // CreatedOn are not in the SET list, so the insert stamp survives each save, and
                // ContentID serves only as the key and never changes.
                SqlCommand cmd = new SqlCommand("UPDATE TB_CONTENT SET FormatInfoID = @FormatInfoID,CompanyID=@CompanyID, FormatID=@FormatID, ContentCode = @ContentCode,Content1 = @Content1, Content2 = @Content2,Content3=@Content3,Content4=@Content4,ContentNum=@ContentNum,ContentXml = @ContentXml,Category = @Category,Remark=@Remark, UpdatedBy=@UpdatedBy,UpdatedOn=@UpdatedOn WHERE ContentID= @ContentID", conn);
                cmd.CommandType = CommandType.Text;

                // Parameters are bound to the SQL by name, so the order they are added in does not
                // matter. A C# null assigned to Value leaves the parameter unsent and the command
                // fails, so a field meant to store SQL NULL needs DBNull.Value.
                cmd.Parameters.Add("@ContentID", SqlDbType.VarChar).Value = content.ContentId;
                cmd.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = content.FormatInfoId;
                cmd.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = content.CompanyId;
                cmd.Parameters.Add("@FormatID", SqlDbType.VarChar).Value = content.FormatId;
                cmd.Parameters.Add("@ContentCode", SqlDbType.VarChar).Value = content.ContentCode;
                cmd.Parameters.Add("@Content1", SqlDbType.NVarChar).Value = content.Content1;
                cmd.Parameters.Add("@Content2", SqlDbType.NVarChar).Value = content.Content2;
                cmd.Parameters.Add("@Content3", SqlDbType.NVarChar).Value = content.Content3;
                cmd.Parameters.Add("@Content4", SqlDbType.NVarChar).Value = content.Content4;
                cmd.Parameters.Add("@ContentNum", SqlDbType.Decimal).Value = content.ContentNum;
                // ContentXml is sent as SqlDbType.Xml, so the server parses it and rejects text
                // that is not well-formed XML.
                cmd.Parameters.Add("@ContentXml", SqlDbType.Xml).Value = content.ContentXml;
                cmd.Parameters.Add("@Category", SqlDbType.NVarChar).Value = content.Category;
                cmd.Parameters.Add("@Remark", SqlDbType.NVarChar).Value = content.Remark;
                cmd.Parameters.Add("@UpdatedBy", SqlDbType.NVarChar).Value = userName;
                // UpdatedOn comes from the client machine's local clock, not the database
                // server's, unlike the log's PrintedOn.
                cmd.Parameters.Add("@UpdatedOn", SqlDbType.DateTime).Value = DateTime.Now;

                // The connection is opened only after the command is fully built, so it stays open
                // just for the one statement.
                conn.Open();
                int result = ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// Inserts record.
        /// </summary>
        /// <param name="content"><see cref="Content"/>Entity.</param>
        /// <param name="userName">User Name.</param>
        public override void InsertContent(Content content, string userName)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // ContentID comes from the caller and nothing here generates or checks it.
                // UpdatedBy and UpdatedOn are not written on insert.
                SqlCommand cmd = new SqlCommand("INSERT INTO TB_CONTENT(ContentID, FormatInfoID ,CompanyID,FormatID, ContentCode ,Content1, Content2 ,Content3,Content4,ContentNum,ContentXml,Category ,Remark, CreatedBy,CreatedOn) VALUES(@ContentID,@FormatInfoID,@CompanyID,@FormatID, @ContentCode, @Content1, @Content2,@Content3,@Content4,@ContentNum , @ContentXml, @Category,@Remark,@CreatedBy,@CreatedOn)", conn);
                cmd.CommandType = CommandType.Text;

                // Same parameter set as SaveContent, except that the audit pair becomes CreatedBy
                // and CreatedOn.
                cmd.Parameters.Add("@ContentID", SqlDbType.VarChar).Value = content.ContentId;
                cmd.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = content.FormatInfoId;
                cmd.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = content.CompanyId;
                cmd.Parameters.Add("@FormatID", SqlDbType.VarChar).Value = content.FormatId;
                cmd.Parameters.Add("@ContentCode", SqlDbType.VarChar).Value = content.ContentCode;
                cmd.Parameters.Add("@Content1", SqlDbType.NVarChar).Value = content.Content1;
                cmd.Parameters.Add("@Content2", SqlDbType.NVarChar).Value = content.Content2;
                cmd.Parameters.Add("@Content3", SqlDbType.NVarChar).Value = content.Content3;
                cmd.Parameters.Add("@Content4", SqlDbType.NVarChar).Value = content.Content4;
                cmd.Parameters.Add("@ContentNum", SqlDbType.Decimal).Value = content.ContentNum;
                cmd.Parameters.Add("@ContentXml", SqlDbType.Xml).Value = content.ContentXml;
                cmd.Parameters.Add("@Category", SqlDbType.NVarChar).Value = content.Category;
                cmd.Parameters.Add("@Remark", SqlDbType.NVarChar).Value = content.Remark;
                cmd.Parameters.Add("@CreatedBy", SqlDbType.NVarChar).Value = userName;
                // CreatedOn is the client's local time and is the column every newest-first
                // ordering in this class sorts on: the content lists, the ROW_NUMBER window of
                // GetRowNumByContentId and GetContentByRowNum, and the TOP 1 in
                // GenerateMaxContentCode. Two inserts with the same timestamp have no defined
                // order between them.
                cmd.Parameters.Add("@CreatedOn", SqlDbType.DateTime).Value = DateTime.Now;

                conn.Open();
                int result = ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// Inserts <see cref="ContentLog"/> entity.
        /// </summary>
        /// <param name="log"><see cref="ContentLog"/> object.</param>
        public override void InsertContentLog(CN.COM.Obnovo.DataBase.Entities.ContentLog log)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Copies the identifying fields, ContentXml, Category and Remark of a content row
                // into the log; Content1 to Content4 and ContentNum are not logged and LogID is
                // not supplied. PrintedOn is filled by GETDATE() on the server, so log times
                // follow the database clock while content timestamps follow the client's.
                SqlCommand cmd = new SqlCommand("INSERT INTO TB_CONTENT_LOG( ContentID ,FormatInfoID,FormatID, CompanyID,ContentCode ,ContentXml, Category ,Remark,PrintedBy,PrintedOn ) VALUES(@ContentID,@FormatInfoID,@FormatID,@CompanyID, @ContentCode, @ContentXml, @Category,@Remark,@PrintedBy,GETDATE())", conn);
                cmd.CommandType = CommandType.Text;

                // The column list puts FormatID before CompanyID while the parameters are added in
                // another order; binding is by name, so the difference has no effect.
                cmd.Parameters.Add("@ContentID", SqlDbType.VarChar).Value = log.ContentId;
                cmd.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = log.FormatInfoId;
                cmd.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = log.CompanyId;
                cmd.Parameters.Add("@FormatID", SqlDbType.VarChar).Value = log.FormatId;
                cmd.Parameters.Add("@ContentCode", SqlDbType.VarChar).Value = log.ContentCode;
                cmd.Parameters.Add("@ContentXml", SqlDbType.Xml).Value = log.ContentXml;
                cmd.Parameters.Add("@Category", SqlDbType.NVarChar).Value = log.Category;
                cmd.Parameters.Add("@Remark", SqlDbType.NVarChar).Value = log.Remark;
                // PrintedBy comes from the log object itself, not from a separate userName
                // argument as in the content writes.
                cmd.Parameters.Add("@PrintedBy", SqlDbType.NVarChar).Value = log.PrintedBy;
                conn.Open();
                int result = ExecuteNonQuery(cmd);
            }
		}

        /// <summary>
        /// Deletes <see cref="Content"/> entity.
        /// </summary>
        /// <param name="content"><see cref="Content"/> object.</param>
        public override void DeleteContent(Content content)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Deletes by ContentID only, with no company or format check. The content's log
                // rows stay in TB_CONTENT_LOG. Afterwards they still appear in the log queries
                // that join only TB_FORMAT but drop out of the two overloads that also join
                // TB_CONTENT.
                SqlCommand cmd = new SqlCommand("DELETE FROM TB_CONTENT WHERE ContentID=@ContentID", conn);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@ContentID", SqlDbType.VarChar).Value = content.ContentId;
                conn.Open();
                ExecuteNonQuery(cmd);
            }
        }
        #region check
        /// <summary>
        /// Checks content code whether Exist on format info id.
        /// </summary>
        /// <param name="contentCode">Content Code.</param>
        /// <param name="formatInfoId">Format Info Id.</param>
        /// <returns>
        /// 	<c>true</c> if [has existence content Code on formatInfoId] otherwise, <c>false</c>.
        /// </returns>
        public override bool CheckCodeExistence(string contentCode,string formatInfoId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // A code counts as taken only within the current company and the given format
                // info. The same code under another company or format info returns false, and
                // FormatID plays no part in the test.
                SqlCommand cmd = new SqlCommand("SELECT COUNT(1) AS RowNum FROM TB_CONTENT " +
                    "WHERE ContentCode=@ContentCode AND CompanyID = @CompanyID AND FormatInfoID = @FormatInfoID", conn);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@ContentCode", SqlDbType.VarChar).Value = contentCode;
                // The company is not a parameter of this method; it is read from the application's
                // current-company state at call time, as in every company-scoped query below.
                cmd.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;
                cmd.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;
                conn.Open();
                // COUNT returns a SQL int, so the boxed result unboxes directly to int. Two
                // matching rows give 2 and the method returns true; none gives 0 and false.
                int rowNum = (int)ExecuteScalar(cmd);
                if (rowNum > 0) return true;
                return false;
            }
        }

        /// <summary>
        /// Checks content id with format info id whether Exist.
        /// </summary>
        /// <param name="contentId">Content Id.</param>
        /// <param name="formatInfoId">Format Info Id.</param>
        /// <returns>
        /// 	<c>true</c> if [has existence content id with formatInfoId] otherwise, <c>false</c>.
        /// </returns>
        public override bool CheckHasExistence(string contentId, string formatInfoId)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion

        #region getting content record
        /// <summary>
        /// Gets cateories by format info id.
        /// </summary>
        /// <param name="formatInfoId">Format Info Id.</param>
        /// <returns>Category list.</returns>
        public override List<string> GetCateoryCollection(string formatInfoId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // DISTINCT with ORDER BY gives each category once, in ascending collation order.
                // If some rows have a NULL Category, that NULL is one more distinct value and
                // sorts first in SQL Server.
                SqlCommand cmd = new SqlCommand("SELECT DISTINCT Category FROM TB_CONTENT WHERE CompanyID = @CompanyID AND FormatInfoID = @FormatInfoID  ORDER BY Category", conn);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;
                cmd.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;
                conn.Open();
                IDataReader reader = ExecuteReader(cmd);
                // The reader is turned into a List before return, which matters because the using
                // block closes the connection as soon as this statement completes.
                return GetCategoryCollectionFromReader(reader);
            }
        }

        /// <summary>
        /// Gets Content4 collection.
        /// </summary>
        /// <param name="formatInfoId">Format Info Id.</param>
        /// <returns></returns>
        public override List<string> GetContent4Collection(string formatInfoId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Same shape as the category list but over Content4: one entry per distinct value
                // for the current company and format info, in ascending order.
                SqlCommand cmd = new SqlCommand("SELECT DISTINCT Content4 FROM TB_CONTENT WHERE CompanyID = @CompanyID AND FormatInfoID = @FormatInfoID  ORDER BY Content4", conn);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;
                cmd.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;
                conn.Open();
                IDataReader reader = ExecuteReader(cmd);
                return GetContent4CollectionFromReader(reader);
            }
        }

        /// <summary>
        /// Gets the row number by content id.
        /// </summary>
        /// <param name="contentId">Content Id.</param>
        /// <param name="formatInfoId">Format Info Id.</param>
        /// <returns></returns>
        public override int GetRowNumByContentId(string contentId, string formatInfoId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Numbers the current company's rows for this format info by CreatedOn descending,
                // so 1 is the newest, then picks the number of the given ContentID. With rows
                // created at 9:00, 10:00 and 11:00, the 11:00 row is 1 and the 9:00 row is 3.
                // GetContentByRowNum reads the same window, so the two methods map a content to
                // its position and back.
                SqlCommand cmd = new SqlCommand("SELECT RowNumber FROM (SELECT ROW_NUMBER() OVER(ORDER BY CreatedOn DESC) AS RowNumber,ContentID FROM TB_CONTENT WHERE CompanyID = @CompanyID AND FormatInfoID = @FormatInfoID )V " +
                    "WHERE  ContentID=@ContentID", conn);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@ContentID", SqlDbType.VarChar).Value = contentId;
                cmd.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;
                cmd.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;
                conn.Open();
                // If the ContentID is not in the filtered set, the query returns no row. A null
                // scalar converts to 0 through Convert.ToInt32, a value ROW_NUMBER never produces,
                // so 0 means not found.
                object result= ExecuteScalar(cmd);
                int rowNum = Convert.ToInt32(result);
                return rowNum;
            }
        }

        /// <summary>
        /// Gets content  entity by formatInfoId.
        /// </summary>
        /// <param name="formatInfoId">Format Info Id.</param>
        /// <returns><see cref="Content"/> Entity.</returns>
        public override List<Content> GetContentCollection(string formatInfoId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Returns all content for the current company and format info, newest first by
                // CreatedOn, with no row limit, so the list grows with the table.
                SqlCommand cmd = new SqlCommand("SELECT * FROM TB_CONTENT WHERE CompanyID = @CompanyID AND FormatInfoID = @FormatInfoID  ORDER BY CreatedOn DESC", conn);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;
                cmd.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;
                conn.Open();
                IDataReader reader = ExecuteReader(cmd);
                // false is passed here as in the other list and search queries; only the
                // single-row lookups and the code-range query pass true.
                return GetContentCollectionFromReader(reader, false);
            }
        }

        /// <summary>
        /// Gets content Collection by format info  id and format  id.
        /// </summary>
        /// <param name="formatInfoId">Format Info Id.</param>
        /// <param name="formatId">Format Id.</param>
        /// <returns>Returns <see cref="Content"/> Entity Collection.</returns>
        public override List<Content> GetContentCollection(string formatInfoId, string formatId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Narrows the previous overload to one FormatID and keeps the newest-first order.
                SqlCommand cmd = new SqlCommand("SELECT * FROM TB_CONTENT WHERE CompanyID = @CompanyID AND FormatInfoID = @FormatInfoID AND FormatID=@FormatID  ORDER BY CreatedOn DESC", conn);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;
                cmd.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;
                cmd.Parameters.Add("@FormatID", SqlDbType.VarChar).Value = formatId;
                conn.Open();
                IDataReader reader = ExecuteReader(cmd);
                return GetContentCollectionFromReader(reader, false);
            }
        }

        /// <summary>
        /// Gets content collection by content code range.
        /// </summary>
        /// <param name="formatInfoId"><see cref="FormatInfo"/> Id.</param>
        /// <param name="formatId"><see cref="Format">Format</see> Id.</param>
        /// <param name="startCode">start Check Code.</param>
        /// <param name="endCode">end Check Code.</param>
        /// <returns>a collection of <see cref="Content"/> entity.</returns>
        public override List<Content> GetContentCollection(string formatInfoId, string formatId, string startCode, string endCode)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // BETWEEN is inclusive at both ends and compares ContentCode as text under the
                // column's collation, so codes sort numerically only when they have equal width:
                // "10" falls before "9". If startCode is greater than endCode nothing matches.
                // Unlike the other lists, results are ordered by ContentCode rather than by date.
                SqlCommand cmd = new SqlCommand("SELECT * FROM TB_CONTENT WHERE CompanyID = @CompanyID AND FormatInfoID = @FormatInfoID AND FormatID=@FormatID AND (ContentCode BETWEEN @StartCode AND @EndCode) ORDER BY ContentCode", conn);
                cmd.CommandType = CommandType.Text;
                // CommandTimeout is in seconds; 60 is double the SqlCommand default of 30.
                cmd.CommandTimeout = 60;

                cmd.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;
                cmd.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;
                cmd.Parameters.Add("@FormatID", SqlDbType.VarChar).Value = formatId;
                cmd.Parameters.Add("@StartCode", SqlDbType.VarChar).Value = startCode;
                cmd.Parameters.Add("@EndCode", SqlDbType.VarChar).Value = endCode;
                conn.Open();
                IDataReader reader = ExecuteReader(cmd);
                // The rows come from SELECT *, so the reader holds the full column set, and the
                // true flag matches GetContentById.
                return GetContentCollectionFromReader(reader, true);
            }
        }

        /// <summary>
        /// Gets content collection by likely search.
        /// </summary>
        /// <param name="formatInfoId"><see cref="FormatInfo"/> Id.</param>
        /// <param name="formatName"><see cref="Format">Format</see> Name.</param>
        /// <param name="contnetCode">content Code.</param>
        /// <param name="content1">content1.</param>
        /// <param name="category">Category.</param>
        /// <returns>a collection of <see cref="Content"/> entity.</returns>
        public override List<Content> GetContentCollection(string formatInfoId, string formatName, string contnetCode, string content1, string category)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Builds the WHERE clause in pieces. The company and format info tests always
                // apply, and each search argument that is non-null and non-empty adds one LIKE
                // test. An empty argument drops its filter, so with all arguments empty the result
                // is the newest 100 rows.
                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT TOP 100 A.ContentID, A.FormatInfoID, A.CompanyID,");
                // The joins put display names into two columns: FormatID carries TB_FORMAT.Name
                // and Content1 carries TB_PAYEE.Company, so the mapped Content objects hold names
                // there rather than ids. ContentXml, Remark and the audit columns are not
                // selected.
                sb.Append(" B.Name AS FormatID, A.ContentCode, C.Company AS Content1,");
                sb.Append(" A.Content2, A.Content3, A.Content4, A.ContentNum, A.Category");
                // The comma joins act as inner joins, so a content row whose FormatID has no
                // TB_FORMAT row, or whose Content1 matches no PayeeID, is left out entirely.
                sb.Append(" FROM TB_CONTENT A, TB_FORMAT B, TB_PAYEE C ");
                sb.Append(" WHERE");
                sb.Append(" A.FormatID = B.FormatID");
                sb.Append(" AND A.Content1 = C.PayeeID");
                sb.Append(" AND A.CompanyID = @CompanyID AND A.FormatInfoID=@FormatInfoID");
                if (!string.IsNullOrEmpty(formatName))
                    sb.Append(" AND B.Name LIKE '%' + @FormatName + '%'");
                if (!string.IsNullOrEmpty(contnetCode))
                    sb.Append(" AND A.ContentCode LIKE '%' + @ContentCode + '%'");
                if (!string.IsNullOrEmpty(content1))
                    sb.Append(" AND C.Company LIKE '%' + @Content1 + '%'");
                if (!string.IsNullOrEmpty(category))
                    sb.Append(" AND A.Category LIKE '%' + @Category + '%'");
                // TOP 100 applies after this ordering, so the result is the 100 newest matches.
                sb.Append(" ORDER BY A.CreatedOn DESC");
                SqlCommand cmd = new SqlCommand(sb.ToString(), conn);
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 60;

                cmd.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;
                cmd.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;
                // Each parameter is added under exactly the same condition that appended its
                // clause above. The two condition chains must stay in step, because a clause
                // without its parameter makes the command fail on an undeclared variable.
                if (!string.IsNullOrEmpty(formatName))
                    cmd.Parameters.Add("@FormatName", SqlDbType.NVarChar).Value = formatName;
                if (!string.IsNullOrEmpty(contnetCode))
                    cmd.Parameters.Add("@ContentCode", SqlDbType.VarChar).Value = contnetCode;
                if (!string.IsNullOrEmpty(content1))
                    cmd.Parameters.Add("@Content1", SqlDbType.NVarChar).Value = content1;
                if (!string.IsNullOrEmpty(category))
                    cmd.Parameters.Add("@Category", SqlDbType.NVarChar).Value = category;
                conn.Open();
                IDataReader reader = ExecuteReader(cmd);
                return GetContentCollectionFromReader(reader, false);
            }
        }

        /// <summary>
        /// Gets content collection by likely search on account number.
        /// </summary>
        /// <param name="formatInfoId"><see cref="FormatInfo"/> Id.</param>
        /// <param name="formatName"><see cref="Format">Format</see> Name.</param>
        /// <param name="contnetCode">content Code.</param>
        /// <param name="content1">content1.</param>
        /// <param name="accountNO">Account number.</param>
        /// <returns>a collection of <see cref="Content"/> entity.</returns>
        public override List<Content> GetContentCollectionByAccoutNo(string formatInfoId, string formatName, string contnetCode, string content1, string accountNO)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Same query as the five-argument search, except that the category filter is
                // replaced by a substring test on the format's FormatCode1.
                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT TOP 100 A.ContentID, A.FormatInfoID, A.CompanyID,");
                sb.Append(" B.Name AS FormatID, A.ContentCode, C.Company AS Content1,");
                sb.Append(" A.Content2, A.Content3, A.Content4, A.ContentNum, A.Category");
                sb.Append(" FROM TB_CONTENT A, TB_FORMAT B, TB_PAYEE C ");
                sb.Append(" WHERE");
                sb.Append(" A.FormatID = B.FormatID");
                sb.Append(" AND A.Content1 = C.PayeeID");
                sb.Append(" AND A.CompanyID = @CompanyID AND A.FormatInfoID=@FormatInfoID");
                if (!string.IsNullOrEmpty(formatName))
                    sb.Append(" AND B.Name LIKE '%' + @FormatName + '%'");
                if (!string.IsNullOrEmpty(contnetCode))
                    sb.Append(" AND A.ContentCode LIKE '%' + @ContentCode + '%'");
                if (!string.IsNullOrEmpty(content1))
                    sb.Append(" AND C.Company LIKE '%' + @Content1 + '%'");
                // The account number is matched against TB_FORMAT.FormatCode1, a format column
                // rather than a content column, so it selects content through the format the
                // content belongs to.
                if (!string.IsNullOrEmpty(accountNO))
                    sb.Append(" AND B.FormatCode1 LIKE '%' + @AccountNO + '%'");
                sb.Append(" ORDER BY A.CreatedOn DESC");
                SqlCommand cmd = new SqlCommand(sb.ToString(), conn);
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 60;
                cmd.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;
                cmd.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;
                if (!string.IsNullOrEmpty(formatName))
                    cmd.Parameters.Add("@FormatName", SqlDbType.NVarChar).Value = formatName;
                if (!string.IsNullOrEmpty(contnetCode))
                    cmd.Parameters.Add("@ContentCode", SqlDbType.VarChar).Value = contnetCode;
                if (!string.IsNullOrEmpty(content1))
                    cmd.Parameters.Add("@Content1", SqlDbType.NVarChar).Value = content1;
                // As in the search above, this condition must mirror the one that appended the
                // AccountNO clause.
                if (!string.IsNullOrEmpty(accountNO))
                    cmd.Parameters.Add("@AccountNO", SqlDbType.NVarChar).Value = accountNO;
                conn.Open();
                IDataReader reader = ExecuteReader(cmd);
                return GetContentCollectionFromReader(reader, false);
            }
        }

        /// <summary>
        /// Gets  <see cref="ContentLog"/> entity.
        /// </summary>
        /// <param name="formatInfoId"><see cref="FormatInfo"/> Id.</param>
        /// <param name="startDate">Start date for searching.</param>
        /// <param name="endDate">End date for searching.</param>
        /// <returns></returns>
        public override List<ContentLog> GetContentLogCollection(string formatInfoId, DateTime startDate, DateTime endDate)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Reads log rows joined to TB_FORMAT only, so logs still appear here after their
                // content row is deleted. The FormatID column in the result carries the format's
                // Name.
                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT A.LogID, A.ContentID, A.FormatInfoID,");
                sb.Append(" B.Name as FormatID, A.CompanyID, A.ContentCode,");
                sb.Append(" A.ContentXml,A.Category, A.Remark, A.PrintedBy, A.PrintedOn ");
                sb.Append(" FROM TB_CONTENT_LOG A, TB_FORMAT B");
                sb.Append(" WHERE");
                sb.Append(" A.FormatID = B.FORMATID");
                sb.Append(" AND A.CompanyID = @CompanyID AND A.FormatInfoID=@FormatInfoID ");
                // BETWEEN is inclusive and compares full date-times. An endDate at midnight
                // therefore excludes entries printed later that same day, and callers wanting the
                // whole last day must pass a later time.
                sb.Append(" AND A.PrintedOn BETWEEN @StartDate AND @EndDate");
                // Logs are listed oldest first, the reverse of the content lists.
                sb.Append(" ORDER BY A.PrintedOn");
                SqlCommand cmd = new SqlCommand(sb.ToString(), conn);
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 60;

                cmd.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;
                cmd.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;
                cmd.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = startDate;
                cmd.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = endDate;
                conn.Open();
				IDataReader reader = ExecuteReader(cmd);
				return GetContentLogCollectionFromReader(reader);
            }
        }

        /// <summary>
        /// Gets content log collection.
        /// </summary>
        /// <param name="formatInfoId"><see cref="FormatInfo"/> Id.</param>
        /// <returns></returns>
        public override List<ContentLog> GetContentLogCollection(string formatInfoId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Same query as the date-range overload without the PrintedOn test. It returns
                // every log row for the current company and format info, oldest first and with no
                // limit.
                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT A.LogID, A.ContentID, A.FormatInfoID,");
                sb.Append(" B.Name as FormatID, A.CompanyID, A.ContentCode,");
                sb.Append(" A.ContentXml,A.Category, A.Remark, A.PrintedBy, A.PrintedOn ");
                sb.Append(" FROM TB_CONTENT_LOG A, TB_FORMAT B");
                sb.Append(" WHERE");
                sb.Append(" A.FormatID = B.FORMATID");
                sb.Append(" AND A.CompanyID = @CompanyID AND A.FormatInfoID=@FormatInfoID ");
                sb.Append(" ORDER BY A.PrintedOn");
                SqlCommand cmd = new SqlCommand(sb.ToString(), conn);
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 60;

                cmd.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;
                cmd.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;
                conn.Open();
                IDataReader reader = ExecuteReader(cmd);
                return GetContentLogCollectionFromReader(reader);
            }
        }

        /// <summary>
        /// Gets content log collection.
        /// </summary>
        /// <param name="formatInfoId"><see cref="FormatInfo"/> Id.</param>
        /// <param name="startDate">Start date for searching.</param>
        /// <param name="endDate">End date for searching.</param>
        /// <param name="formatId"><see cref="Format">Format</see> Id.</param>
        /// <param name="payeeId"><see cref="Payee">Payee</see> id.</param>
        /// <param name="category">Category of <see cref="Content"/>.</param>
        /// <returns></returns>
        public override List<ContentLog> GetContentLogCollection(string formatInfoId, DateTime startDate, DateTime endDate,string formatId,string payeeId,string category)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Adds TB_CONTENT to the join so that the payee, held in the content's Content1,
                // can be tested. As an inner join it drops log rows whose content no longer
                // exists.
                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT A.LogID, A.ContentID, A.FormatInfoID,");
                sb.Append(" B.Name as FormatID, A.CompanyID, A.ContentCode,");
                sb.Append(" A.ContentXml,A.Category, A.Remark, A.PrintedBy, A.PrintedOn ");
                sb.Append(" FROM TB_CONTENT_LOG A, TB_FORMAT B, TB_CONTENT C");
                sb.Append(" WHERE");
                sb.Append(" A.FormatID = B.FORMATID AND A.ContentID = C.ContentID");
                sb.Append(" AND A.CompanyID = @CompanyID AND A.FormatInfoID=@FormatInfoID ");
                sb.Append(" AND A.PrintedOn BETWEEN @StartDate AND @EndDate");
                // The optional filters are written into fixed SQL rather than appended. The value
                // '_ALL_' makes the format and payee tests true, and the format's id is cast to
                // text of up to 36 characters so it can be compared with the string argument.
                sb.Append(" AND (@FormatID='_ALL_' OR CAST(B.FormatID AS varchar(36))=@FormatID)");
                sb.Append(" AND (@PayeeID='_ALL_' OR C.Content1=@PayeeID)");
                // The category test is off when the trimmed category is empty. SQL Server's len
                // also ignores trailing spaces, so "   " and "" both turn it off.
                sb.Append(" AND (len(@Category)<=0 OR A.Category=@Category)");
                sb.Append(" ORDER BY A.PrintedOn");
                SqlCommand cmd = new SqlCommand(sb.ToString(), conn);
                cmd.CommandTimeout = 60;
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;
                cmd.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;
                cmd.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = startDate;
                cmd.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = endDate;
                cmd.Parameters.Add("@FormatID", SqlDbType.VarChar).Value = formatId;
                cmd.Parameters.Add("@PayeeID", SqlDbType.VarChar).Value = payeeId;
                // Trim runs on the C# side, so category must not be null; pass an empty string to
                // turn the filter off. For example " A " is sent as "A" and matches only rows
                // whose Category equals A.
                cmd.Parameters.Add("@Category", SqlDbType.VarChar).Value = category.Trim();
                conn.Open();
                IDataReader reader = ExecuteReader(cmd);
				return GetContentLogCollectionFromReader(reader);
            }
        }

        /// <summary>
        /// Gets content log collection.
        /// </summary>
        /// <param name="formatInfoId"><see cref="FormatInfo"/> Id.</param>
        /// <param name="formatId"><see cref="Format">Format</see> Id.</param>
        /// <param name="payeeId"><see cref="Payee">Payee</see> id.</param>
        /// <param name="category">Category of <see cref="Content"/>.</param>
        /// <returns></returns>
        public override List<ContentLog> GetContentLogCollection(string formatInfoId, string formatId, string payeeId, string category)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Same filtering as the previous overload without the date window. With '_ALL_',
                // '_ALL_' and an empty category it returns the rows of the single-argument
                // overload, less the logs whose content was deleted.
                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT A.LogID, A.ContentID, A.FormatInfoID,");
                sb.Append(" B.Name as FormatID, A.CompanyID, A.ContentCode,");
                sb.Append(" A.ContentXml,A.Category, A.Remark, A.PrintedBy, A.PrintedOn ");
                sb.Append(" FROM TB_CONTENT_LOG A, TB_FORMAT B, TB_CONTENT C");
                sb.Append(" WHERE");
                sb.Append(" A.FormatID = B.FORMATID AND A.ContentID = C.ContentID");
                sb.Append(" AND A.CompanyID = @CompanyID AND A.FormatInfoID=@FormatInfoID ");
                sb.Append(" AND (@FormatID='_ALL_' OR CAST(B.FormatID AS varchar(36))=@FormatID)");
                sb.Append(" AND (@PayeeID='_ALL_' OR C.Content1=@PayeeID)");
                sb.Append(" AND (len(@Category)<=0 OR A.Category=@Category)");
                sb.Append(" ORDER BY A.PrintedOn");
                SqlCommand cmd = new SqlCommand(sb.ToString(), conn);
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 60;

                cmd.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;
                cmd.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;
                cmd.Parameters.Add("@FormatID", SqlDbType.VarChar).Value = formatId;
                cmd.Parameters.Add("@PayeeID", SqlDbType.VarChar).Value = payeeId;
                // As above, a null category throws here before the command runs.
                cmd.Parameters.Add("@Category", SqlDbType.VarChar).Value = category.Trim();
                conn.Open();
                IDataReader reader = ExecuteReader(cmd);
				return GetContentLogCollectionFromReader(reader);
            }
        }
        #endregion

        #region common
        /// <summary>
        /// Gets content count.
        /// </summary>
        /// <param name="formatInfoId">Format Info Id.</param>
        /// <returns></returns>
        public override int GetContentCount(string formatInfoId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Counts the same set that GetContentByRowNum numbers, so valid row numbers there
                // run from 1 to this count; for 3 rows, 1 to 3.
                SqlCommand cmd = new SqlCommand("SELECT COUNT(1) AS RowNum FROM TB_CONTENT WHERE CompanyID = @CompanyID AND FormatInfoID = @FormatInfoID", conn);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;
                cmd.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;
                conn.Open();
                // COUNT yields a SQL int, so the direct unboxing cast matches the returned type.
                int rowNum = (int)ExecuteScalar(cmd);
                return rowNum;
            }
        }

        /// <summary>
        /// Gets <see cref="Content"/> entity by row num.
        /// </summary>
        /// <param name="rownum">Row Number.</param>
        /// <param name="formatInfoId"><see cref="FormatInfo"/> Id.</param>
        /// <returns></returns>
        public override CN.COM.Obnovo.DataBase.Entities.Content GetContentByRowNum(int rownum, string formatInfoId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Uses the same ROW_NUMBER window as GetRowNumByContentId, so row 1 is the newest
                // content and GetContentCount gives the upper bound. The outer SELECT * also
                // returns the computed RowNumber column ahead of the table columns.
                SqlCommand cmd = new SqlCommand("SELECT * FROM (SELECT ROW_NUMBER() OVER(ORDER BY CreatedOn DESC) AS RowNumber,* FROM TB_CONTENT WHERE CompanyID = @CompanyID AND FormatInfoID = @FormatInfoID)V " +
                    "WHERE  RowNumber = @rownum", conn);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@rownum", SqlDbType.Int).Value = rownum;
                cmd.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;
                cmd.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;
                conn.Open();
                IDataReader reader = ExecuteReader(cmd, CommandBehavior.SingleRow);
                // A rownum of 0, a negative one, or one beyond the count matches nothing and
                // yields null.
                if (reader.Read())
                {
                    return GetContentFormReader(reader, true);
                }
                return null;
            }
        }

        /// <summary>
        /// Generates Payee Code.
        /// </summary>
        /// <param name="formatInfoId"><see cref="FormatInfo"/> Id.</param>
        /// <returns></returns>
        public override string GeneratePayeeCode(string formatInfoId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Reads the sequence row for this format info. Unlike most methods here, it has no
                // company filter.
                SqlCommand cmd = new SqlCommand("SELECT * FROM TB_SEQUENCE WHERE  FormatInfoId = @formatInfoId", conn);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;
                conn.Open();
                IDataReader reader = ExecuteReader(cmd, CommandBehavior.SingleRow);
                // If no sequence row exists, both stay at these defaults, the UPDATE below touches
                // no row, and the method returns an empty string.
                string fullCode = "";
                long newSeq = 0;
                if (reader.Read())
                {
                    // The code is the stored prefix followed by the incremented counter padded to
                    // six digits: prefix P with CurrentSequence 41 gives P000042, and 42 is
                    // written back. A counter above 999999 is not cut off; it prints with more
                    // digits.
                    string format = reader["SequenceFormat"].ToString();
                    long currentSeq = Convert.ToInt64(reader["CurrentSequence"]);
                    currentSeq += 1;
                    newSeq = currentSeq;
                    fullCode = format + currentSeq.ToString("000000");
                }
                // The reader must be closed before the second command runs on the same connection,
                // because a connection without multiple active result sets allows only one open
                // reader.
                reader.Close();
                // Writes the new counter back so the next call continues from it.
                SqlCommand cmd2 = new SqlCommand("UPDATE TB_SEQUENCE SET CurrentSequence = @newSeq WHERE FormatInfoId = @formatInfoId", conn);
                cmd2.CommandType = CommandType.Text;

                cmd2.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;
                cmd2.Parameters.Add("@newSeq", SqlDbType.Int).Value = newSeq;

                ExecuteNonQuery(cmd2);
                return fullCode;
            }
        }

        /// <summary>
        /// Generates Content Code.
        /// </summary>
        /// <param name="formatInfoId">Format Info Id.</param>
        /// <param name="formatId">Format Id.</param>
        /// <returns></returns>
        public override string GenerateMaxContentCode(string formatInfoId, string formatId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Takes the code of the most recently created row for this company, format info
                // and format, ordered by CreatedOn rather than by the code value.
                SqlCommand cmd = new SqlCommand("SELECT TOP 1 ContentCode FROM TB_CONTENT WHERE FormatInfoID=@FormatInfoID AND CompanyID=@CompanyID AND FormatID=@FormatID ORDER BY CreatedOn DESC", conn);
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;
                cmd.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;
                cmd.Parameters.Add("@FormatID", SqlDbType.VarChar).Value = formatId;
                conn.Open();
                object obj = ExecuteScalar(cmd);
                // A null scalar means there are no rows, and DBNull means the newest row has a
                // NULL ContentCode. Both start the series at the nine-digit seed.
                if (obj == null || obj == DBNull.Value)
                {
                    return "000000001";
                }
                else
                {
                    // Otherwise the latest code is passed to the single-argument
                    // GenerateMaxContentCode overload, and its return value becomes the result.
                    return GenerateMaxContentCode((string)obj);
                }
            }
        }
        #endregion
    }
}
