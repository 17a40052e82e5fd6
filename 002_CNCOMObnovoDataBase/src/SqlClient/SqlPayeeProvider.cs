/*
 * Reads and writes payee rows in the TB_PAYEE table of a SQL Server database through parameterized
 * text commands, handing readers to inherited helpers that turn rows into Payee objects. Every
 * method opens its own connection from the inherited ConnectionString inside a using block, so
 * nothing stays open between calls and the connection is disposed even when a method returns from
 * inside the block. Listing, counting, code-checking and position queries are limited to
 * AppProvider.System.CurrentCompany, while lookup, update and delete by PayeeID are not. Positions
 * come from ROW_NUMBER over CreatedOn descending, so GetPayeeCount, GetRowNumByPayeeId and
 * GetPayeeByRowNum share one numbering that lets a caller step through a company's payees newest
 * first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;

using CN.COM.Obnovo.DataBase.Entities;

namespace CN.COM.Obnovo.DataBase.SqlClient
{
    /// <summary>
    /// Provides the access methods of sql server database related to the payee data.
    /// </summary>
    public class SqlPayeeProvider : PayeeProvider
    {
        public SqlPayeeProvider() 
        {
        }
        /// <summary>
        /// Gets the payee data object according to the payee id.
        /// </summary>
        /// <param name="payeeId">Id of the payee.</param>
        /// <returns>A payee data object.</returns>
        public override Payee GetPayeeById(string payeeId)
        {
            using (SqlConnection sqlConnection = new SqlConnection(this.ConnectionString))
            {
                SqlCommand cmd = new SqlCommand("SELECT * FROM TB_PAYEE WHERE PayeeId = @PayeeId", sqlConnection);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@PayeeId", SqlDbType.VarChar).Value = payeeId;

                sqlConnection.Open();
                // SingleRow asks for at most one row; when Read finds none the method returns
                // null, so callers have to check for null before using the result.
                IDataReader rdr = this.ExecuteReader(cmd, CommandBehavior.SingleRow);
                if (rdr.Read())
                {
                    return this.GetPayeeFromReader(rdr, true);
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Saves the payee to database.
        /// </summary>
        /// <param name="payee">The payee object to save.</param>
        /// <param name="userName">The user name of current login user.</param>
        public override void SavePayee(Payee payee, string userName)
        {
            using (SqlConnection sqlConnection = new SqlConnection(this.ConnectionString))
            {
              // Every editable column is overwritten from the payee, matched on PayeeID alone;
              // CreatedBy and CreatedOn are left untouched, while UpdatedBy and UpdatedOn record
              // the caller and the time of the change.
              SqlCommand cmd = new SqlCommand("UPDATE TB_PAYEE SET CompanyID = @CompanyID,PayeeCode = @PayeeCode, Company = @Company,Address = @Address, ContactPerson = @ContactPerson,Phone=@Phone,Fax=@Fax, Email=@Email, UpdatedBy=@UpdatedBy,UpdatedOn=@UpdatedOn WHERE PayeeID= @PayeeID", sqlConnection);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@PayeeID", SqlDbType.VarChar).Value = payee.PayeeId;
                cmd.Parameters.Add("@CompanyID", SqlDbType.NVarChar).Value = payee.CompanyId;
                cmd.Parameters.Add("@PayeeCode", SqlDbType.NVarChar).Value = payee.PayeeCode;
                cmd.Parameters.Add("@Company", SqlDbType.NVarChar).Value = payee.Company;
                cmd.Parameters.Add("@Address", SqlDbType.VarChar).Value = payee.Address;
                cmd.Parameters.Add("@ContactPerson", SqlDbType.VarChar).Value = payee.ContactPerson;
                cmd.Parameters.Add("@Phone", SqlDbType.VarChar).Value = payee.Phone;
                cmd.Parameters.Add("@Fax", SqlDbType.VarChar).Value = payee.Fax;
                cmd.Parameters.Add("@Email", SqlDbType.VarChar).Value = payee.Email;
                cmd.Parameters.Add("@UpdatedBy", SqlDbType.NVarChar).Value = userName;
                // DateTime.Now takes the local clock of the machine running this code, not the
                // database server's; InsertPayee stamps CreatedOn the same way, and CreatedOn
                // drives every ordering and row number in this class.
                cmd.Parameters.Add("@UpdatedOn", SqlDbType.DateTime).Value = DateTime.Now;

                sqlConnection.Open();
                int effect = this.ExecuteNonQuery(cmd);
            }
        }
        /// <summary>
        /// Inserts the payee.
        /// </summary>
        /// <param name="payee">The payee.</param>
        /// <param name="userName">The user name of current login user.</param>
        public override void InsertPayee(Payee payee, string userName)
        {
            using (SqlConnection sqlConnection = new SqlConnection(this.ConnectionString))
            {
                // The row is inserted with a PayeeID supplied by the caller and with the CompanyID
                // carried by the payee object rather than the current company; UpdatedBy and
                // UpdatedOn are not set here.
                SqlCommand cmd = new SqlCommand("INSERT INTO TB_PAYEE (PayeeID , CompanyID ,PayeeCode , Company,Address , ContactPerson ,Phone,Fax, Email, CreatedBy,CreatedOn) VALUES (@PayeeID,@CompanyID,@PayeeCode,@Company,@Address, @ContactPerson,@Phone,@Fax,@Email,@CreatedBy,@CreatedOn)", sqlConnection);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@PayeeID", SqlDbType.VarChar).Value = payee.PayeeId;
                cmd.Parameters.Add("@CompanyID", SqlDbType.NVarChar).Value = payee.CompanyId;
                cmd.Parameters.Add("@PayeeCode", SqlDbType.NVarChar).Value = payee.PayeeCode;
                cmd.Parameters.Add("@Company", SqlDbType.NVarChar).Value = payee.Company;
                cmd.Parameters.Add("@Address", SqlDbType.VarChar).Value = payee.Address;
                cmd.Parameters.Add("@ContactPerson", SqlDbType.VarChar).Value = payee.ContactPerson;
                cmd.Parameters.Add("@Phone", SqlDbType.VarChar).Value = payee.Phone;
                cmd.Parameters.Add("@Fax", SqlDbType.VarChar).Value = payee.Fax;
                cmd.Parameters.Add("@Email", SqlDbType.VarChar).Value = payee.Email;
                cmd.Parameters.Add("@CreatedBy", SqlDbType.NVarChar).Value = userName;
                cmd.Parameters.Add("@CreatedOn", SqlDbType.DateTime).Value = DateTime.Now;

                sqlConnection.Open();
                int effect = this.ExecuteNonQuery(cmd);
            }
        }
        /// <summary>
        /// Deletes the payee.
        /// </summary>
        /// <param name="payee">The payee.</param>
        public override void DeletePayee(Payee payee)
        {
            using (SqlConnection sqlConnection = new SqlConnection(this.ConnectionString))
            {
                // Only PayeeId is read from the payee object; none of its other fields affect
                // which row is deleted.
                SqlCommand cmd = new SqlCommand("DELETE FROM TB_PAYEE WHERE PayeeID=@PayeeId", sqlConnection);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@PayeeId", SqlDbType.VarChar).Value = payee.PayeeId;

                sqlConnection.Open();
                int effect = this.ExecuteNonQuery(cmd);
            }
        }
        /// <summary>
        ///Check whether the payee code is there in the database or not.
        /// </summary>
        /// <param name="payeeCode">The payee code.</param>
        public override bool CheckCodeExistence(string payeeCode)
        {
            using (SqlConnection sqlConnection = new SqlConnection(this.ConnectionString))
            {
                // The check is scoped to the current company, so a PayeeCode used only under
                // another company reports false. COUNT(1) always yields one integer row, which is
                // why the direct int cast below holds.
                SqlCommand cmd = new SqlCommand("SELECT COUNT(1) AS RowNum FROM TB_PAYEE WHERE PayeeCode=@PayeeCode AND  CompanyID = @CompanyID", sqlConnection);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@PayeeCode", SqlDbType.VarChar).Value = payeeCode;
                cmd.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;

                sqlConnection.Open();
                int rowNum = (int)this.ExecuteScalar(cmd);
                // Any count of one or more means the code is taken; a count of 2 also returns
                // true, and 0 returns false.
                if (rowNum > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Gets the row number by payee id.
        /// </summary>
        /// <param name="payeeId">The payee id.</param>
        /// <returns>The row number.</returns>
        public override int GetRowNumByPayeeId(string payeeId)
        {
            using (SqlConnection sqlConnection = new SqlConnection(this.ConnectionString))
            {
                // Numbers the current company's payees 1, 2, 3 from the newest CreatedOn down,
                // then picks the row for the given id; for payees created at times t1 < t2 < t3,
                // the t3 payee gets 1 and the t1 payee gets 3.
                SqlCommand cmd = new SqlCommand("SELECT RowNumber FROM (SELECT ROW_NUMBER() OVER(ORDER BY CreatedOn DESC) AS RowNumber,PayeeID FROM TB_PAYEE WHERE CompanyID = @CompanyID)V WHERE  PayeeID=@PayeeId", sqlConnection);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@PayeeId", SqlDbType.VarChar).Value = payeeId;
                cmd.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;

                sqlConnection.Open();
                object result = this.ExecuteScalar(cmd);
                // An id outside the current company matches no row; if the result is null,
                // Convert.ToInt32 gives 0, which lies outside the 1-based range GetPayeeByRowNum
                // can resolve.
                int returnVal = Convert.ToInt32(result);
                return returnVal;
            }
        }
        /// <summary>
        /// Gets the payee data collection.
        /// </summary>
        /// <returns>A payee data collection.</returns>
        public override List<Payee> GetPayeeCollection()
        {
            using (SqlConnection sqlConnection = new SqlConnection(this.ConnectionString))
            {
                // Returns every payee of the current company newest first, with no row limit,
                // unlike the filtered overload.
                SqlCommand cmd = new SqlCommand("SELECT * FROM TB_PAYEE WHERE CompanyID = @CompanyID ORDER BY CreatedOn DESC", sqlConnection);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;

                sqlConnection.Open();
                IDataReader rdr = this.ExecuteReader(cmd);

                return this.GetPayeeCollectionFromReader(rdr, false);

            }
        }

        public override List<Payee> GetPayeeCollection(string payeeCode, string contactPerson, string company)
        {
            using (SqlConnection sqlConnection = new SqlConnection(this.ConnectionString))
            {
                // The WHERE clause grows only for non-empty filters, and the parameters below are
                // added under the same conditions, so each placeholder in the SQL text has exactly
                // one matching parameter.
                StringBuilder sb = new StringBuilder();
                // TOP 100 together with the ORDER BY returns at most the 100 newest matches; when
                // all three filters are empty, this is the 100 newest payees of the company.
                sb.Append("SELECT TOP 100 * FROM TB_PAYEE WHERE CompanyID = @CompanyID ");
                // Wrapping the parameter in '%' gives a substring match while keeping the value
                // out of the SQL text; with payeeCode "A1" and the other filters empty, the
                // command becomes the base SELECT plus " AND PayeeCode LIKE '%' + @PayeeCode + '%'
                // ORDER BY CreatedOn DESC".
                if (!string.IsNullOrEmpty(payeeCode)) sb.Append(" AND PayeeCode LIKE '%' + @PayeeCode + '%'");
                if (!string.IsNullOrEmpty(contactPerson)) sb.Append(" AND ContactPerson LIKE '%' + @ContactPerson + '%'");
                if (!string.IsNullOrEmpty(company)) sb.Append(" AND Company LIKE '%' + @Company + '%'");
                sb.Append(" ORDER BY CreatedOn DESC");

                SqlCommand cmd = new SqlCommand(sb.ToString(), sqlConnection);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;
                if (!string.IsNullOrEmpty(payeeCode)) cmd.Parameters.Add("@PayeeCode", SqlDbType.NVarChar).Value = payeeCode;
                if (!string.IsNullOrEmpty(contactPerson)) cmd.Parameters.Add("@ContactPerson", SqlDbType.NVarChar).Value = contactPerson;
                if (!string.IsNullOrEmpty(company)) cmd.Parameters.Add("@Company", SqlDbType.NVarChar).Value = company;
                sqlConnection.Open();
                IDataReader rdr = this.ExecuteReader(cmd);

                return this.GetPayeeCollectionFromReader(rdr, true);

            }

        }
        /// <summary>
        /// Gets the number of payee data.
        /// </summary>
        /// <returns>The number of the payee collection.</returns>
        public override int GetPayeeCount()
        {
            using (SqlConnection sqlConnection = new SqlConnection(this.ConnectionString))
            {
                // Counts only the current company's payees; this count is the highest row number
                // GetPayeeByRowNum can resolve.
                SqlCommand cmd = new SqlCommand("SELECT COUNT(1) AS RowNum FROM TB_PAYEE WHERE CompanyID = @CompanyID ", sqlConnection);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;

                sqlConnection.Open();
                int rowNum = (int)this.ExecuteScalar(cmd);
                return rowNum;
            }
        }
        /// <summary>
        /// Gets the payee by row number.
        /// </summary>
        /// <param name="rownum">The row number.</param>
        public override Payee GetPayeeByRowNum(int rownum)
        {
            using (SqlConnection sqlConnection = new SqlConnection(this.ConnectionString))
            {
                // Uses the same ROW_NUMBER ordering as GetRowNumByPayeeId, so a number obtained
                // there fetches the same payee here as long as no payee of the company was
                // inserted or deleted in between.
                SqlCommand cmd = new SqlCommand("SELECT * FROM (SELECT ROW_NUMBER() OVER(ORDER BY CreatedOn DESC) AS RowNumber,* FROM TB_PAYEE WHERE CompanyID = @CompanyID )V WHERE  RowNumber = @rownum", sqlConnection);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@rownum", SqlDbType.Int).Value = rownum;
                cmd.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = AppProvider.System.CurrentCompany.CompanyId;

                sqlConnection.Open();
                IDataReader rdr = this.ExecuteReader(cmd, CommandBehavior.SingleRow);
                // A rownum below 1 or above GetPayeeCount matches no row and yields null.
                if (rdr.Read())
                {
                    return this.GetPayeeFromReader(rdr, true);
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
