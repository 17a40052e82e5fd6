/*
 * Reads and writes print formats in SQL Server: formats in TB_FORMAT, templates in
 * TB_FORMAT_TEMPLATE (only queried here), format info in TB_FORMATINFO and images in TB_IMAGES.
 * Each method opens its own connection in a using block, builds a parameterised text command, runs
 * it through the inherited Execute helpers and maps rows with inherited mapping methods before the
 * connection closes. Searches, counts, existence checks and row-number methods on TB_FORMAT filter
 * by the current company; lookup, update and delete by FormatID do not. The row-number methods
 * share one ordering, CreatedOn descending, so counts, positions and lookups by position agree.
 */
namespace CN.COM.Obnovo.DataBase.SqlClient
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using CN.COM.Obnovo.DataBase.Entities;
    using System.Text;

    /// <summary>
    /// Holds no fields of its own: every method builds a fresh connection from the inherited
    /// ConnectionString, so nothing carries over between calls and each call opens and closes its
    /// own connection.
    /// </summary>
    public class SqlFormatProvider : FormatProvider
    {
        public SqlFormatProvider() { }

        #region FormatInfoProvider

        /// <summary>
        /// 获取模板信息
        /// </summary>
        public override FormatInfo GetFormatInfoById(string infoId)
        {
            // The connection lives only for the using block, so it is disposed when the method
            // returns, including on the early return of a mapped row; that is why the reader is
            // read and mapped inside the block.
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                SqlCommand comm = new SqlCommand("SELECT * FROM TB_FORMATINFO WHERE FormatInfoID = @infoId", conn);
                comm.CommandType = CommandType.Text;
                comm.Parameters.Add("@infoId", SqlDbType.VarChar).Value = infoId;

                conn.Open();
                // SingleRow asks the provider for the first row only; an unknown FormatInfoID
                // makes Read return false, so the method yields null rather than throwing.
                IDataReader reader = ExecuteReader(comm, CommandBehavior.SingleRow);
                if (reader.Read())
                {
                    return GetFormatInfoFromReader(reader);
                }
                return null;
            }
        }

        #endregion

        #region FormatProvider

        /// <summary>
        /// 获取数据格式实例
        /// </summary>
        public override Format GetFormatById(string formatId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                SqlCommand comm = new SqlCommand("SELECT * FROM TB_FORMAT WHERE FormatID = @FormatID", conn);
                comm.CommandType = CommandType.Text;
                comm.Parameters.Add("@FormatID", SqlDbType.VarChar).Value = formatId;

                conn.Open();

                IDataReader reader = ExecuteReader(comm, CommandBehavior.SingleRow);
                if (reader.Read())
                {
                    // The second argument true is the same one passed by the row-number lookups
                    // and the filtered searches; the unfiltered list methods pass false.
                    return GetFormatReader(reader, true);
                }
                return null;
            }

        }

        /// <summary>
        /// 修改模板信息
        /// </summary>
        public override void SaveFormat(Format format, string userName)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Only the row whose FormatID matches is changed, and CreatedBy and CreatedOn are
                // left as they were, so an edited format keeps its place in the CreatedOn DESC
                // ordering used by the row-number methods. An unknown FormatID updates zero rows
                // without a SQL error.
                SqlCommand comm = new SqlCommand("UPDATE TB_FORMAT SET " +
                        "FormatInfoID = @FormatInfoID, " +
                        "CompanyID = @CompanyID," +
                        "FormatCode = @FormatCode," +
                        "FormatCode1=@FormatCode1, " +
                        "[Name] = @Name," +
                        "Description=@Description," +
                        "FormatXml=@FormatXml, " +
                        "UpdatedBy=@UpdatedBy," +
                        "UpdatedOn=@UpdatedOn" +
                        " WHERE FormatID= @FormatID", conn);
                comm.CommandType = CommandType.Text;
                comm.Parameters.Add("@FormatID", SqlDbType.VarChar).Value = format.FormatId;
                comm.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = format.FormatInfoId;
                comm.Parameters.Add("@CompanyID", SqlDbType.NVarChar).Value = format.CompanyId;
                comm.Parameters.Add("@FormatCode", SqlDbType.NVarChar).Value = format.FormatCode;
                comm.Parameters.Add("@FormatCode1", SqlDbType.NVarChar).Value = format.FormatCode1;
                comm.Parameters.Add("@Name", SqlDbType.NVarChar).Value = format.Name;
                comm.Parameters.Add("@Description", SqlDbType.VarChar).Value = format.Description;
                comm.Parameters.Add("@FormatXml", SqlDbType.Xml).Value = format.FormatXml;
                comm.Parameters.Add("@UpdatedBy", SqlDbType.NVarChar).Value = userName;
                // UpdatedOn takes the local clock of the machine running this code, read when the
                // command is built, not the database server's clock.
                comm.Parameters.Add("@UpdatedOn", SqlDbType.DateTime).Value = DateTime.Now;

                conn.Open();

                int status = ExecuteNonQuery(comm);
            }
        }

        /// <summary>
        /// 插入数据格式信息
        /// </summary>
        public override void InsertFormat(Format format, string userName)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // FormatID is written from the caller's Format rather than generated here, so the
                // caller must supply a new id before inserting.
                SqlCommand comm = new SqlCommand("INSERT INTO TB_FORMAT (FormatID , FormatInfoID ,CompanyID , FormatCode,FormatCode1, [Name] , Description ,FormatXml, CreatedBy,CreatedOn) VALUES (@FormatID,@FormatInfoID,@CompanyID,@FormatCode,@FormatCode1,@Name, @Description,@FormatXml,@CreatedBy,@CreatedOn)", conn);
                comm.CommandType = CommandType.Text;
                comm.Parameters.Add("@FormatID", SqlDbType.VarChar).Value = format.FormatId;
                comm.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = format.FormatInfoId;
                comm.Parameters.Add("@CompanyID", SqlDbType.NVarChar).Value = format.CompanyId;
                comm.Parameters.Add("@FormatCode", SqlDbType.NVarChar).Value = format.FormatCode;
                comm.Parameters.Add("@FormatCode1", SqlDbType.NVarChar).Value = format.FormatCode1;
                comm.Parameters.Add("@Name", SqlDbType.NVarChar).Value = format.Name;
                comm.Parameters.Add("@Description", SqlDbType.VarChar).Value = format.Description;
                comm.Parameters.Add("@FormatXml", SqlDbType.Xml).Value = format.FormatXml;
                comm.Parameters.Add("@CreatedBy", SqlDbType.NVarChar).Value = userName;
                // CreatedOn comes from the local clock, so a freshly inserted format is normally
                // the newest row and becomes row number 1 in GetRowNumByFormatId and
                // GetFormatByRowNum, unless another row carries a later timestamp.
                comm.Parameters.Add("@CreatedOn", SqlDbType.DateTime).Value = DateTime.Now;

                conn.Open();

                int status = ExecuteNonQuery(comm);
            }
        }

        /// <summary>
        /// 删除数据格式信息
        /// </summary>
        public override void DeleteFormat(Format format)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Deletion is keyed on FormatID alone, with no CompanyID condition, and only the
                // FormatId of the passed format is read.
                SqlCommand comm = new SqlCommand("DELETE FROM TB_FORMAT WHERE FormatID=@FormatID", conn);
                comm.CommandType = CommandType.Text;
                comm.Parameters.Add("@FormatID", SqlDbType.VarChar).Value = format.FormatId;

                conn.Open();

                ExecuteNonQuery(comm);
            }
        }

        /// <summary>
        /// 判断 输入或是修改编号是否已经存在
        /// </summary>
        public override bool CheckCodeExistence(string formatCode, string formatInfoId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Counts rows with this code inside the current company and FormatInfoID only; the
                // same code under another company or another FormatInfoID is not a match. Example:
                // code A01 present once for this company and info gives 1, so the method returns
                // true.
                SqlCommand comm = new SqlCommand("SELECT COUNT(1) AS RowNum FROM TB_FORMAT WHERE formatCode=@formatCode AND CompanyID = @CompanyID AND FormatInfoID = @FormatInfoID", conn);
                comm.CommandType = CommandType.Text;
                comm.Parameters.Add("@formatCode", SqlDbType.VarChar).Value = formatCode;
                // The company is read from AppProvider.System.CurrentCompany at call time, so
                // results follow whichever company is current when the method runs; the other
                // company-scoped queries read it the same way.
                comm.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;
                comm.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;

                conn.Open();

                // COUNT returns a SQL int, which arrives boxed as Int32, so the direct cast
                // matches; a count of 0 gives false and any higher count gives true.
                int count = (int)ExecuteScalar(comm);
                if (count > 0)
                    return true;
                return false;
            }

        }

        /// <summary>
        /// 查询格式是否存在
        /// </summary>
        public override bool CheckHasExistence(string formatId, string formatInfoId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Matches by FormatId instead of code, but still within the current company and
                // FormatInfoID, so an id that exists only under another company yields false.
                SqlCommand comm = new SqlCommand("SELECT COUNT(1) AS RowNum FROM TB_FORMAT WHERE FormatId=@formatId AND CompanyID = @CompanyID AND FormatInfoID = @FormatInfoID", conn);
                comm.CommandType = CommandType.Text;
                comm.Parameters.Add("@formatId", SqlDbType.VarChar).Value = formatId;
                comm.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;
                comm.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;

                conn.Open();

                int count = (int)ExecuteScalar(comm);
                if (count > 0)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// 根据 数据格式id 获取数据格式行序
        /// </summary>
        public override int GetRowNumByFormatId(string formatId, string formatInfoId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // ROW_NUMBER numbers this company's formats of the given FormatInfoID by CreatedOn
                // descending, then the outer query picks the number of the wanted id. Example:
                // formats created at 09:00, 10:00 and 11:00 get 3, 2 and 1, so the 09:00 one
                // returns 3. Filter and ordering match GetFormatByRowNum, so passing the result
                // there returns the same format.
                SqlCommand comm = new SqlCommand("SELECT RowNumber FROM (SELECT ROW_NUMBER() OVER(ORDER BY CreatedOn DESC) AS RowNumber,FormatID FROM TB_FORMAT WHERE CompanyID = @CompanyID AND FormatInfoID = @FormatInfoID )V WHERE  FormatID=@FormatID", conn);
                comm.CommandType = CommandType.Text;
                comm.Parameters.Add("@FormatID", SqlDbType.VarChar).Value = formatId;
                comm.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;
                comm.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;

                conn.Open();

                object count = ExecuteScalar(comm);

                // An id outside the filtered set yields no row; if the scalar then comes back
                // null, Convert.ToInt32 turns it into 0, which no format gets because numbering
                // starts at 1.
                int rowNum = Convert.ToInt32(count);

                return rowNum;

            }

        }

        /// <summary>
        /// 根据 数据格式id 获取数据格式行序(模板)
        /// </summary>
        public override int GetTemplateRowNumByFormatId(string formatId, string formatInfoId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Same numbering over TB_FORMAT_TEMPLATE but without a CompanyID condition, so
                // templates are numbered across all companies for the FormatInfoID; it pairs with
                // GetFormatTemplateByRowNum.
                SqlCommand comm = new SqlCommand("SELECT RowNumber FROM (SELECT ROW_NUMBER() OVER(ORDER BY CreatedOn DESC) AS RowNumber,FormatID FROM TB_FORMAT_TEMPLATE WHERE FormatInfoID = @FormatInfoID )V WHERE  FormatID=@FormatID", conn);
                comm.CommandType = CommandType.Text;
                comm.Parameters.Add("@FormatID", SqlDbType.VarChar).Value = formatId;
                comm.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;

                conn.Open();

                object count = ExecuteScalar(comm);

                int rowNum = Convert.ToInt32(count);

                return rowNum;

            }

        }

        /// <summary>
        /// 获取数据格式集合
        /// </summary>
        public override List<Format> GetFormatCollection(string formatInfoId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Returns every format of the current company for this FormatInfoID, newest first,
                // with no row cap, unlike the filtered overload that stops at 100.
                SqlCommand comm = new SqlCommand("SELECT * FROM TB_FORMAT WHERE CompanyID = @CompanyID AND FormatInfoID = @FormatInfoID  ORDER BY CreatedOn DESC", conn);
                comm.CommandType = CommandType.Text;
                comm.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;
                comm.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;

                conn.Open();

                IDataReader reader = ExecuteReader(comm);
                // The reader goes in with false as the second argument, as in the template list;
                // the filtered searches pass true.
                return GetFormatCollectionFromReader(reader, false);
            }
        }

        /// <summary>
        /// 获取搜索结果集合
        /// </summary>
        public override List<Format> GetFormatCollection(string formatInfoId, string formatCode, string name, string description)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                StringBuilder storedProcSql = new StringBuilder();

                // The base query always carries the company and FormatInfoID conditions; optional
                // LIKE clauses are appended after it and ORDER BY goes last. TOP 100 applies to
                // the ordered result, so the newest 100 matches are returned.
                storedProcSql.Append("SELECT TOP 100 FormatCode,Name,FormatID,FormatInfoID,CompanyID,FormatCode1,Description,FormatXml FROM TB_FORMAT WHERE CompanyID = @CompanyID AND FormatInfoID=@FormatInfoID");

                // Each clause is appended only when its argument is non-empty, and the same test
                // guards the matching parameter below; changing one test without the other leaves
                // the SQL naming an undeclared variable or adds a parameter the query never uses.
                if (!string.IsNullOrEmpty(formatCode))
                    storedProcSql.Append(" AND FormatCode LIKE @FormatCode");
                if (!string.IsNullOrEmpty(name))
                    storedProcSql.Append(" AND [Name] LIKE @Name");
                if (!string.IsNullOrEmpty(description))
                    storedProcSql.Append(" AND Description LIKE @Description");

                storedProcSql.Append(" ORDER BY CreatedOn DESC");

                SqlCommand comm = new SqlCommand(storedProcSql.ToString(), conn);

                comm.CommandType = CommandType.Text;

                comm.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;
                comm.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;
                // Values are wrapped in % for a contains match: formatCode A1 becomes %A1%, which
                // matches XA12. Any % or _ in the user's text also acts as a LIKE wildcard.
                if (!string.IsNullOrEmpty(formatCode))
                    comm.Parameters.Add("@FormatCode", SqlDbType.NVarChar).Value = "%" + formatCode + "%";
                if (!string.IsNullOrEmpty(name))
                    comm.Parameters.Add("@Name", SqlDbType.NVarChar).Value = "%" + name + "%";
                if (!string.IsNullOrEmpty(description))
                    comm.Parameters.Add("@Description", SqlDbType.NVarChar).Value = "%" + description + "%";

                conn.Open();

                IDataReader reader = ExecuteReader(comm);

                return GetFormatCollectionFromReader(reader, true);

            }
        }

        /// <summary>
        /// 获取模板格式集合
        /// </summary>
        public override List<Format> GetFormatTemplateCollection(string formatInfoId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Templates are read without a company condition, so every company gets the same
                // template list for a FormatInfoID.
                SqlCommand comm = new SqlCommand("SELECT * FROM TB_FORMAT_TEMPLATE WHERE FormatInfoID = @FormatInfoID  ORDER BY CreatedOn DESC", conn);
                comm.CommandType = CommandType.Text;
                comm.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;

                conn.Open();

                IDataReader reader = ExecuteReader(comm);
                return GetFormatCollectionFromReader(reader, false);
            }
        }

        /// <summary>
        /// 获取模板格式搜索结果集合
        /// </summary>
        public override List<Format> GetFormatTemplateCollection(string formatInfoId, string formatCode, string name, string description)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                StringBuilder storedProcSql = new StringBuilder();

                // Mirrors the filtered format search on TB_FORMAT_TEMPLATE, without the CompanyID
                // condition or parameter; the same pairing between appended clauses and added
                // parameters applies.
                storedProcSql.Append("SELECT TOP 100 FormatCode,Name,FormatID,FormatInfoID,CompanyID,FormatCode1,Description,FormatXml FROM TB_FORMAT_TEMPLATE WHERE FormatInfoID=@FormatInfoID");

                if (!string.IsNullOrEmpty(formatCode))
                    storedProcSql.Append(" AND FormatCode LIKE @FormatCode");
                if (!string.IsNullOrEmpty(name))
                    storedProcSql.Append(" AND [Name] LIKE @Name");
                if (!string.IsNullOrEmpty(description))
                    storedProcSql.Append(" AND Description LIKE @Description");

                storedProcSql.Append(" ORDER BY CreatedOn DESC");
                
                SqlCommand comm = new SqlCommand(storedProcSql.ToString(), conn);

                comm.CommandType = CommandType.Text;
                comm.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;
                if (!string.IsNullOrEmpty(formatCode))
                    comm.Parameters.Add("@FormatCode", SqlDbType.NVarChar).Value = "%" + formatCode + "%";
                if (!string.IsNullOrEmpty(name))
                    comm.Parameters.Add("@Name", SqlDbType.NVarChar).Value = "%" + name + "%";
                if (!string.IsNullOrEmpty(description))
                    comm.Parameters.Add("@Description", SqlDbType.NVarChar).Value = "%" + description + "%";

                conn.Open();

                IDataReader reader = ExecuteReader(comm);

                return GetFormatCollectionFromReader(reader, true);
            }
        }

        /// <summary>
        /// 获取格式记录总数
        /// </summary>
        public override int GetFormatCount(string formatInfoId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Uses the same filter as GetFormatByRowNum, so valid row numbers for that method
                // run from 1 up to this count; a count of 0 means no row number is valid.
                SqlCommand comm = new SqlCommand("SELECT COUNT(1) AS RowNum FROM TB_FORMAT WHERE CompanyID = @CompanyID AND FormatInfoID = @FormatInfoID", conn);
                comm.CommandType = CommandType.Text;
                comm.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;
                comm.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;

                conn.Open();

                int rowNum = (int)ExecuteScalar(comm);

                return rowNum;

            }
        }

        /// <summary>
        /// 根据行号获取格式信息
        /// </summary>
        public override Format GetFormatByRowNum(int rownum, string formatInfoId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // The inner query numbers rows exactly as GetRowNumByFormatId does and the outer
                // query keeps the row whose number equals rownum; a rownum of 0, a negative one or
                // one above GetFormatCount matches nothing and the method returns null.
                SqlCommand comm = new SqlCommand("SELECT * FROM (SELECT ROW_NUMBER() OVER(ORDER BY CreatedOn DESC) AS RowNumber,* FROM TB_FORMAT WHERE CompanyID = @CompanyID AND FormatInfoID = @FormatInfoID)V WHERE  RowNumber = @rownum", conn);
                comm.CommandType = CommandType.Text;
                comm.Parameters.Add("@rownum", SqlDbType.Int).Value = rownum;
                comm.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;
                comm.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;

                conn.Open();

                IDataReader reader = ExecuteReader(comm, CommandBehavior.SingleRow);

                if (reader.Read())
                {
                    return GetFormatReader(reader, true);
                }
                return null;

            }
        }

        /// <summary>
        /// 根据行号获取模板格式信息
        /// </summary>
        public override Format GetFormatTemplateByRowNum(int rownum, string formatInfoId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Template counterpart of GetFormatByRowNum, numbering TB_FORMAT_TEMPLATE rows of
                // the FormatInfoID across all companies; a rownum outside 1 to the template count
                // returns null.
                SqlCommand comm = new SqlCommand("SELECT * FROM (SELECT ROW_NUMBER() OVER(ORDER BY CreatedOn DESC) AS RowNumber,* FROM TB_FORMAT_TEMPLATE WHERE FormatInfoID = @FormatInfoID)V WHERE  RowNumber = @rownum", conn);
                comm.CommandType = CommandType.Text;
                comm.Parameters.Add("@rownum", SqlDbType.Int).Value = rownum;
                comm.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = formatInfoId;

                conn.Open();

                IDataReader reader = ExecuteReader(comm, CommandBehavior.SingleRow);

                if (reader.Read())
                {
                    return GetFormatReader(reader, true);
                }
                return null;

            }
        }

        #endregion

        #region UltraImage
        /// <summary>
        /// 插入图片
        /// </summary>
        public override void InsertFormatImage(UltraImage image)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // ImageID comes from the caller, and ImageContent is bound as SqlDbType.Image, a
                // binary column type, so it carries the image bytes.
                SqlCommand comm = new SqlCommand("INSERT INTO TB_IMAGES (ImageID , ImageName ,ImageContent)  VALUES (@ImageID,@ImageName,@ImageContent)", conn);
                comm.CommandType = CommandType.Text;
                comm.Parameters.Add("@ImageID", SqlDbType.VarChar).Value = image.ImageId;
                comm.Parameters.Add("@ImageName", SqlDbType.VarChar).Value = image.ImageName;
                comm.Parameters.Add("@ImageContent", SqlDbType.Image).Value = image.ImageContent;

                conn.Open();

                int status = ExecuteNonQuery(comm);
            }
        }

        /// <summary>
        /// 根据 id 获取图片
        /// </summary>
        public override UltraImage GetFormatImageById(string imageId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Looks up one image by exact ImageID and maps it through GetFormatImageFromReader
                // inside the connection scope; an unknown id returns null.
                SqlCommand comm = new SqlCommand("SELECT * FROM TB_IMAGES WHERE ImageID = @ImageID", conn);
                comm.CommandType = CommandType.Text;
                comm.Parameters.Add("@ImageID", SqlDbType.VarChar).Value = imageId;

                conn.Open();
                IDataReader reader = ExecuteReader(comm, CommandBehavior.SingleRow);
                if (reader.Read())
                {
                    return GetFormatImageFromReader(reader);
                }
                return null;
            }
        }

        /// <summary>
        /// 删除图片
        /// </summary>
        public override void DeleteFormatImage(string imageId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Removes the TB_IMAGES row with this id; an unknown id deletes nothing and raises
                // no SQL error.
                SqlCommand comm = new SqlCommand("DELETE FROM TB_IMAGES WHERE imageId=@imageId", conn);
                comm.CommandType = CommandType.Text;
                comm.Parameters.Add("@imageId", SqlDbType.VarChar).Value = imageId;

                conn.Open();

                ExecuteNonQuery(comm);
            }
        }
        #endregion

    }
}
