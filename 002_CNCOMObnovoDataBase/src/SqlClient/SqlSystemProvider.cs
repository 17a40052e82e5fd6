/*
 * Implements the company and system operations against SQL Server. Each method opens its own
 * SqlConnection from the inherited ConnectionString inside a using block. It then builds a text or
 * stored-procedure command with typed parameters and runs it through the DataAccess helpers.
 * Lookups that use a reader pass the open reader to the mapping methods in SystemProvider before
 * the connection is disposed. Company rows are addressed in two ways: by CompanyID, or by a
 * 1-based position in CompanyCode order, which GetRowNumByCompanyId and GetCompanyProfileByRowNum
 * compute with the same ROW_NUMBER expression.
 */
using System;
using System.Collections.Generic;
using CN.COM.Obnovo.DataBase.Entities;
using System.Data.SqlClient;
using System.Data;
using System.Data.Common;

namespace CN.COM.Obnovo.DataBase.SqlClient
{
    /// <summary>
    /// This is the provider built when the configured provider type names this class, so it must
    /// keep a public parameterless constructor for Activator.CreateInstance.
    /// </summary>
    public class SqlSystemProvider : SystemProvider
    {
        public SqlSystemProvider()
            : base()
        {

        }

        #region Methods

        /// <summary>
        /// Builds the five indexes on TB_CONTENT and TB_CONTENT_LOG at most once per database,
        /// using ID_CONTENT_LOG_PRINTEDON, the last index the batch creates, as the marker. On a
        /// fresh database the check finds no row, so the batch runs and creates all five. On any
        /// later call the marker row is found and nothing more is executed.
        /// </summary>
        public override void CreateSystemIndex()
        {
            using (SqlConnection sqlConnection = new SqlConnection(ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand("SELECT name FROM sys.indexes WHERE name = N'ID_CONTENT_LOG_PRINTEDON'",
                sqlConnection);
                sqlCommand.CommandType = CommandType.Text;
                sqlConnection.Open();
                // SingleRow is enough here because only the presence of a row matters, not its
                // content.
                IDataReader dr = ExecuteReader(sqlCommand, CommandBehavior.SingleRow);
                bool indexExisted = false;
                if (dr.Read())
                {
                    indexExisted = true;
                }
                // Closing here ends the check and its reader before the same connection is
                // reopened for the batch below.
                sqlConnection.Close();
                if (!indexExisted)
                {
                    // Each index is dropped if it exists and then created again. This lets the
                    // batch succeed even when some of the five already exist but the marker index
                    // does not.
                    sqlCommand = new SqlCommand("IF EXISTS (SELECT name FROM sys.indexes\r\n" +
                                                        @"                                                        WHERE name = N'ID_CONTENT_COMPANY_FORMAT')
                                                            DROP INDEX ID_CONTENT_COMPANY_FORMAT ON dbo.TB_CONTENT;
                                                        CREATE INDEX ID_CONTENT_COMPANY_FORMAT 
                                                            ON dbo.TB_CONTENT (FormatInfoID,CompanyID,Category);
                                                        IF EXISTS (SELECT name FROM sys.indexes
                                                                    WHERE name = N'ID_CONTENT_COMPANY_FORMAT1')
                                                            DROP INDEX ID_CONTENT_COMPANY_FORMAT1 ON dbo.TB_CONTENT;
                                                        CREATE INDEX ID_CONTENT_COMPANY_FORMAT1 
                                                            ON dbo.TB_CONTENT (FormatInfoID,CompanyID); 
                                                        IF EXISTS (SELECT name FROM sys.indexes
                                                                    WHERE name = N'IX_CONTENT_CREATEDON')
                                                            DROP INDEX IX_CONTENT_CREATEDON ON dbo.TB_CONTENT;
                                                        CREATE INDEX IX_CONTENT_CREATEDON 
                                                            ON dbo.TB_CONTENT (CreatedOn); 
                                                        IF EXISTS (SELECT name FROM sys.indexes
                                                                    WHERE name = N'ID_CONTENT_LOG_COMPANY_FORMAT')
                                                            DROP INDEX ID_CONTENT_LOG_COMPANY_FORMAT ON dbo.TB_CONTENT_LOG;
                                                        CREATE INDEX ID_CONTENT_LOG_COMPANY_FORMAT 
                                                            ON dbo.TB_CONTENT_LOG (FormatInfoID,CompanyID,ContentID); 
                                                        IF EXISTS (SELECT name FROM sys.indexes
                                                                    WHERE name = N'ID_CONTENT_LOG_PRINTEDON')
                                                            DROP INDEX ID_CONTENT_LOG_PRINTEDON ON dbo.TB_CONTENT_LOG;
                                                        CREATE INDEX ID_CONTENT_LOG_PRINTEDON 
                                                            ON dbo.TB_CONTENT_LOG (PrintedOn); ",
                sqlConnection);

                    sqlCommand.CommandType = CommandType.Text;
                    sqlConnection.Open();
                    ExecuteNonQuery(sqlCommand);
                }
            }
            
        }

        /// <summary>
        /// Returns null when no company has this id. Otherwise the row is mapped by
        /// GetCompanyProfileFromReader while the connection is still open.
        /// </summary>
        public override CompanyProfile GetCompanyProfileById(string companyId)
        {
            using (SqlConnection sqlConnection = new SqlConnection(ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand("SELECT * FROM TB_COMPANYPROFILE WHERE CompanyID = @CompanyId",
                sqlConnection);
                sqlCommand.CommandType = CommandType.Text;
                sqlCommand.Parameters.Add("@CompanyId", SqlDbType.VarChar).Value = companyId;
                sqlConnection.Open();
                IDataReader dr = ExecuteReader(sqlCommand,CommandBehavior.SingleRow);
                if (dr.Read())
                {
                    return GetCompanyProfileFromReader(dr);
                }
                return null;
            }
        }

        /// <summary>
        /// Returns every company ordered by CompanyCode, the same order the row-number methods use.
        /// An empty table gives an empty list.
        /// </summary>
        public override List<CompanyProfile> GetCompanyCollection()
        { 
            using (SqlConnection sqlConnection = new SqlConnection(ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand("SELECT * FROM TB_COMPANYPROFILE ORDER BY CompanyCode",
                sqlConnection);
                sqlCommand.CommandType = CommandType.Text;
                sqlConnection.Open();
                IDataReader dr = ExecuteReader(sqlCommand);
                // The reader must be consumed here, inside the using block, because disposing the
                // connection ends it.
                return GetCompanyProfileCollectionFromReader(dr);
            }
            

        }

        /// <summary>
        /// COUNT returns an int on SQL Server, so the direct cast of the scalar holds. An empty
        /// table gives 0.
        /// </summary>
        public override int GetCompanyCount()
        {
            using (SqlConnection sqlConnection = new SqlConnection(ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand("SELECT COUNT(1) AS RowNum FROM TB_COMPANYPROFILE",
                sqlConnection);
                sqlCommand.CommandType = CommandType.Text;
                sqlConnection.Open();
                int num = (int)ExecuteScalar(sqlCommand); 
                return num;
            }
        }

        /// <summary>
        /// True when at least one row has this CompanyCode. A count of 2 from duplicate codes also
        /// gives true.
        /// </summary>
        public override bool CheckCodeExistence(string companyCode)
        {
            using (SqlConnection sqlConnection = new SqlConnection(ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand("SELECT COUNT(1) AS RowNum FROM TB_COMPANYPROFILE WHERE CompanyCode=@CompanyCode",
                sqlConnection);
                sqlCommand.CommandType = CommandType.Text;
                sqlCommand.Parameters.Add("@CompanyCode", SqlDbType.VarChar).Value = companyCode;
                sqlConnection.Open();
                int num = (int)ExecuteScalar(sqlCommand); 
                if (num > 0)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Detaches, through the system procedure sp_detach_db, the database whose name is fixed
        /// below rather than one taken from the connection string. keepfulltextindexfile is passed
        /// as the string 'true'.
        /// </summary>
        public override void DetachDatabase()
        {
            using (SqlConnection sqlConnection = new SqlConnection(ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand("sp_detach_db",
                    sqlConnection);
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.Parameters.Add("@dbname", SqlDbType.VarChar).Value = "UltraCheque";
                sqlCommand.Parameters.Add("@keepfulltextindexfile", SqlDbType.VarChar).Value = "true";
                sqlConnection.Open();
                ExecuteNonQuery(sqlCommand); 
            }
        }

        /// <summary>
        /// Gives the 1-based position of the company in CompanyCode order; with codes A, B and C,
        /// the company coded B yields 2. When no row matches, the scalar is null and
        /// Convert.ToInt32 turns it into 0, so 0 means not found.
        /// </summary>
        public override int GetRowNumByCompanyId(string companyId)
        {
            using (SqlConnection sqlConnection = new SqlConnection(ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand("SELECT RowNumber FROM (SELECT ROW_NUMBER() OVER(ORDER BY CompanyCode) AS RowNumber,CompanyID FROM TB_COMPANYPROFILE)V WHERE  CompanyID = @CompanyID",
                sqlConnection);
                sqlCommand.CommandType = CommandType.Text;
                sqlCommand.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = companyId;
                sqlConnection.Open();
                object obj = ExecuteScalar(sqlCommand);
                int num = System.Convert.ToInt32(obj);
                return num;
            }
        }

        /// <summary>
        /// Updates the four name and code fields and the audit columns of the row whose CompanyID
        /// equals profile.CompanyId. CompanyId only selects the row and is never changed. An
        /// unknown id changes no row.
        /// </summary>
        public override void SaveCompanyProfile(CompanyProfile profile, string userName)
        {
            using (SqlConnection sqlConnection = new SqlConnection(ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand(@"UPDATE TB_COMPANYPROFILE SET CompanyCode = @CompanyCode, CompanyName = @CompanyName,ChineseName = @ChineseName, ChineseNameT = @ChineseNameT,UpdatedBy=@UpdatedBy,UpdatedOn=@UpdatedOn WHERE CompanyID= @CompanyID ",
                sqlConnection);
                sqlCommand.CommandType = CommandType.Text;
                sqlCommand.Parameters.Add("@CompanyCode", SqlDbType.VarChar).Value = profile.CompanyCode;
                sqlCommand.Parameters.Add("@CompanyName", SqlDbType.NVarChar).Value = profile.CompanyName;
                sqlCommand.Parameters.Add("@ChineseName", SqlDbType.NVarChar).Value = profile.ChineseName;
                sqlCommand.Parameters.Add("@ChineseNameT", SqlDbType.NVarChar).Value = profile.ChineseNameT;
                sqlCommand.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = profile.CompanyId;
                sqlCommand.Parameters.Add("@UpdatedBy", SqlDbType.NVarChar).Value = userName;
                // UpdatedOn takes the clock of the machine running this code, not the server
                // clock.
                sqlCommand.Parameters.Add("@UpdatedOn", SqlDbType.DateTime).Value = DateTime.Now;
                
                sqlConnection.Open();
                int len = ExecuteNonQuery(sqlCommand);
            }
        }

        /// <summary>
        /// Inserts a new company row whose CompanyID is supplied by the caller, together with
        /// CreatedBy and CreatedOn. Any null profile field is sent as NULL by ExecuteNonQuery.
        /// </summary>
        public override void InsertCompanyProfile(CompanyProfile profile, string userName)
        {
            using (SqlConnection sqlConnection = new SqlConnection(ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand(@"INSERT INTO TB_COMPANYPROFILE(CompanyID,CompanyCode,CompanyName,ChineseName,ChineseNameT,CreatedBy,CreatedOn) VALUES(@CompanyID,@CompanyCode, @CompanyName,@ChineseName, @ChineseNameT,@CreatedBy,@CreatedOn)",
                sqlConnection);
                sqlCommand.CommandType = CommandType.Text;
                // SqlClient binds parameters by name, so their order here does not need to match
                // the column list in the statement.
                sqlCommand.Parameters.Add("@CompanyCode", SqlDbType.VarChar).Value = profile.CompanyCode;
                sqlCommand.Parameters.Add("@CompanyName", SqlDbType.NVarChar).Value = profile.CompanyName;
                sqlCommand.Parameters.Add("@ChineseName", SqlDbType.NVarChar).Value = profile.ChineseName;
                sqlCommand.Parameters.Add("@ChineseNameT", SqlDbType.NVarChar).Value = profile.ChineseNameT;
                sqlCommand.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = profile.CompanyId;
                sqlCommand.Parameters.Add("@CreatedBy", SqlDbType.NVarChar).Value = userName;
                sqlCommand.Parameters.Add("@CreatedOn", SqlDbType.DateTime).Value = DateTime.Now;

                sqlConnection.Open();
                int len = ExecuteNonQuery(sqlCommand);
            }
        }

        /// <summary>
        /// The inverse of GetRowNumByCompanyId: with codes A, B and C, rownum 2 returns the company
        /// coded B. A rownum below 1 or above the company count matches no row and gives null. The
        /// extra RowNumber column is ignored because the mapper reads columns by name.
        /// </summary>
        public override CompanyProfile GetCompanyProfileByRowNum(int rownum)
        {
            using (SqlConnection sqlConnection = new SqlConnection(ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand("SELECT * FROM (SELECT ROW_NUMBER() OVER(ORDER BY CompanyCode) AS RowNumber,* FROM TB_COMPANYPROFILE)V WHERE  RowNumber = @rownum",
                sqlConnection);
                sqlCommand.CommandType = CommandType.Text;
                sqlCommand.Parameters.Add("@rownum", SqlDbType.Int).Value = rownum;
                sqlConnection.Open();
                IDataReader dr = ExecuteReader(sqlCommand, CommandBehavior.SingleRow);
                if (dr.Read())
                {
                    return GetCompanyProfileFromReader(dr);
                }
                return null;
            }

        }

        /// <summary>
        /// Deletes by CompanyId only, so the other profile fields play no part. An unknown id
        /// deletes nothing.
        /// </summary>
        public override void DeleteCompanyProfile(CompanyProfile profile)
        {
            using (SqlConnection sqlConnection = new SqlConnection(ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand("DELETE FROM TB_COMPANYPROFILE WHERE CompanyID=@CompanyID",
                sqlConnection);
                sqlCommand.CommandType = CommandType.Text;
                sqlCommand.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = profile.CompanyId;
                sqlConnection.Open();
                int len = ExecuteNonQuery(sqlCommand);
            }
        }

        #endregion
    }
}
