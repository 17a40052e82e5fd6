/*
 * Implements the user operations against SQL Server in the same way as the company provider. Each
 * method opens its own connection from the inherited ConnectionString, runs a parameterised
 * command through the DataAccess helpers, and maps any reader with the UserProvider methods.
 * Passwords go through DataProtection: InsertUser and UpdateUserPassword store the result of
 * ComputePassword, and CheckOldPassword reads that stored value back with GetDecryptPassword and
 * passes it to VerifyPassword. Users are positioned by CreatedOn, newest first, in both
 * GetRowNumByUserId and GetUserByRowNum.
 */
using System;
using System.Collections.Generic;
using CN.COM.Obnovo.DataBase.Entities;
using CN.COM.Obnovo.DataBase.Common;
using System.Data.SqlClient;
using System.Data;
using System.Data.Common;

namespace CN.COM.Obnovo.DataBase.SqlClient
{
    public class SqlUserProvider : UserProvider
    {
        public SqlUserProvider()
            : base()
        {

        }

        #region Methods

        /// <summary>
        /// Returns the stored Password column for user.UserID. Returns null when no user row
        /// matches, because ExecuteScalar yields null for an empty result.
        /// </summary>
        public override string GetDecryptPassword(UltraUser user)
        {
            using (SqlConnection sqlConnection = new SqlConnection(ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand("SELECT Password FROM TB_USER WHERE UserID = @UserID",
                sqlConnection);
                sqlCommand.CommandType = CommandType.Text;
                sqlCommand.Parameters.Add("@UserID", SqlDbType.NVarChar).Value = user.UserID;
                sqlConnection.Open();
                object obj = ExecuteScalar(sqlCommand);
                if (obj != null)
                    return (string)obj;
                return null;
            }
        }

        /// <summary>
        /// Returns null for an unknown id. Otherwise the row is mapped by GetUserFromReader, which
        /// does not read the Password column.
        /// </summary>
        public override UltraUser GetUser(string userId)
        {
            using (SqlConnection sqlConnection = new SqlConnection(ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand("SELECT * FROM TB_USER WHERE UserID = @UserID",
                sqlConnection);
                sqlCommand.CommandType = CommandType.Text;
                sqlCommand.Parameters.Add("@UserID", SqlDbType.NVarChar).Value = userId;
                sqlConnection.Open();
                IDataReader dr = ExecuteReader(sqlCommand,CommandBehavior.SingleRow);
                if (dr.Read())
                {
                    return GetUserFromReader(dr);
                }
                return null;
            }
        }

        /// <summary>
        /// Changes the display name, department and email for user.UserID. UpdatedOn comes from the
        /// server's GETDATE(), unlike the company save, which sends the local clock.
        /// </summary>
        public override void SaveUser(UltraUser user, string userName)
        {
            using (SqlConnection sqlConnection = new SqlConnection(ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand(@"UPDATE TB_USER SET DisplayName = @DisplayName,Department = @Department, Email = @Email , UpdatedBy=@UpdatedBy,UpdatedOn=GETDATE() WHERE UserID= @UserID",
                sqlConnection);
                sqlCommand.CommandType = CommandType.Text;
                sqlCommand.Parameters.Add("@UserID", SqlDbType.VarChar).Value = user.UserID;
                // The entity's Name property supplies the DisplayName column.
                sqlCommand.Parameters.Add("@DisplayName", SqlDbType.NVarChar).Value = user.Name;
                sqlCommand.Parameters.Add("@Department", SqlDbType.NVarChar).Value = user.Department;
                sqlCommand.Parameters.Add("@Email", SqlDbType.NVarChar).Value = user.Email;
                sqlCommand.Parameters.Add("@UpdatedBy", SqlDbType.NVarChar).Value = userName;
                sqlConnection.Open();
                int len = ExecuteNonQuery(sqlCommand);
            }
        }

        /// <summary>
        /// Creates the user row using the password argument, which is not part of the entity.
        /// CreatedOn is set by the server.
        /// </summary>
        public override void InsertUser(UltraUser user, string userName, string password)
        {
            using (SqlConnection sqlConnection = new SqlConnection(ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand(@"INSERT INTO TB_USER (UserID , DisplayName ,Department , Email, Password, CreatedBy,CreatedOn) VALUES (@UserID,@DisplayName,@Department,@Email,@Password, @CreatedBy,GETDATE())",
                sqlConnection);
                sqlCommand.CommandType = CommandType.Text;
                sqlCommand.Parameters.Add("@UserID", SqlDbType.VarChar).Value = user.UserID;
                sqlCommand.Parameters.Add("@DisplayName", SqlDbType.NVarChar).Value = user.Name;
                sqlCommand.Parameters.Add("@Department", SqlDbType.NVarChar).Value = user.Department;
                sqlCommand.Parameters.Add("@Email", SqlDbType.NVarChar).Value = user.Email;
                // The column receives what ComputePassword returns, not the password argument
                // itself. CheckOldPassword later checks against this stored value.
                sqlCommand.Parameters.Add("@Password", SqlDbType.NVarChar).Value = DataProtection.ComputePassword(password, null, null);
                sqlCommand.Parameters.Add("@CreatedBy", SqlDbType.NVarChar).Value = userName;
                sqlConnection.Open();
                int len = ExecuteNonQuery(sqlCommand);
            }
        }

        /// <summary>
        /// Replaces only the Password column. It uses the same ComputePassword call as InsertUser,
        /// so the stored form stays comparable by VerifyPassword.
        /// </summary>
        public override void UpdateUserPassword(UltraUser user, string password)
        {
            using (SqlConnection sqlConnection = new SqlConnection(ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand(@"UPDATE TB_USER SET Password = @Password WHERE UserID= @UserID",
                sqlConnection);
                sqlCommand.CommandType = CommandType.Text;
                sqlCommand.Parameters.Add("@UserID", SqlDbType.VarChar).Value = user.UserID;
                sqlCommand.Parameters.Add("@Password", SqlDbType.NVarChar).Value = DataProtection.ComputePassword(password, null, null);
                sqlConnection.Open();
                int len = ExecuteNonQuery(sqlCommand);
            } 
        }

        /// <summary>
        /// Reads the stored value over a separate connection through GetDecryptPassword and leaves
        /// the decision to VerifyPassword. For an unknown user, the stored value passed on is null.
        /// </summary>
        public override bool CheckOldPassword(UltraUser user, string password)
        {
            string mPassword = GetDecryptPassword(user);
            if (DataProtection.VerifyPassword(password, null, mPassword))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes the user row and then the user's TB_USERFUNCTION rows, both on the same open
        /// connection. An unknown id deletes nothing in either table.
        /// </summary>
        public override void DeleteUser(UltraUser user)
        {
            using (SqlConnection sqlConnection = new SqlConnection(ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand("DELETE FROM TB_USER WHERE UserID=@UserID",
                sqlConnection);
                sqlCommand.CommandType = CommandType.Text;
                sqlCommand.Parameters.Add("@UserID", SqlDbType.VarChar).Value = user.UserID;
                sqlConnection.Open();
                ExecuteNonQuery(sqlCommand);
                // A new command is needed for the second table. The connection is still open from
                // the first delete, so it is not opened again.
                sqlCommand = new SqlCommand("DELETE FROM TB_USERFUNCTION WHERE UserID=@UserID",
                sqlConnection);
                sqlCommand.CommandType = CommandType.Text;
                sqlCommand.Parameters.Add("@UserID", SqlDbType.VarChar).Value = user.UserID;
                ExecuteNonQuery(sqlCommand);
            }
        }

        /// <summary>
        /// The position is 1-based, with the most recently created user as 1; if three users were
        /// created one after another, the first one created is 3. An unknown id gives a null
        /// scalar, which Convert.ToInt32 turns into 0.
        /// </summary>
        public override int GetRowNumByUserId(string userId)
        {
            using (SqlConnection sqlConnection = new SqlConnection(ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand("SELECT RowNumber FROM (SELECT ROW_NUMBER() OVER(ORDER BY CreatedOn DESC) AS RowNumber,UserID FROM TB_USER)V WHERE  UserID=@UserID",
                sqlConnection);
                sqlCommand.CommandType = CommandType.Text;
                sqlCommand.Parameters.Add("@UserID", SqlDbType.VarChar).Value = userId;
                sqlConnection.Open();
                object obj = ExecuteScalar(sqlCommand);
                int num = System.Convert.ToInt32(obj);
                return num;
            }
        }

        /// <summary>
        /// Returns users newest first, the same order the row-number methods use. An empty table
        /// gives an empty list.
        /// </summary>
        public override List<UltraUser> GetUserCollection()
        {
            using (SqlConnection sqlConnection = new SqlConnection(ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand("SELECT * FROM TB_USER ORDER BY CreatedOn DESC",
                sqlConnection);
                sqlCommand.CommandType = CommandType.Text;
                sqlConnection.Open();
                IDataReader dr = ExecuteReader(sqlCommand);
                return GetUserCollectionFromReader(dr);
            }
            

        }

        /// <summary>
        /// COUNT yields an int, so the cast holds. An empty table gives 0.
        /// </summary>
        public override int GetUserCount()
        {
            using (SqlConnection sqlConnection = new SqlConnection(ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand("SELECT COUNT(1) AS RowNum FROM TB_USER",
                sqlConnection);
                sqlCommand.CommandType = CommandType.Text;
                sqlConnection.Open();
                int num = (int)ExecuteScalar(sqlCommand); 
                return num;
            }
        }

        /// <summary>
        /// The inverse of GetRowNumByUserId: rownum 1 is the newest user. Any rownum outside 1 to
        /// the user count returns null.
        /// </summary>
        public override UltraUser GetUserByRowNum(int rownum)
        {
            using (SqlConnection sqlConnection = new SqlConnection(ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand("SELECT * FROM (SELECT ROW_NUMBER() OVER(ORDER BY CreatedOn DESC) AS RowNumber,* FROM TB_USER)V WHERE  RowNumber = @rownum",
                sqlConnection);
                sqlCommand.CommandType = CommandType.Text;
                sqlCommand.Parameters.Add("@rownum", SqlDbType.Int).Value = rownum;
                sqlConnection.Open();
                IDataReader dr = ExecuteReader(sqlCommand, CommandBehavior.SingleRow);
                if (dr.Read())
                {
                    return GetUserFromReader(dr);
                }
                return null;
            }

        }

        /// <summary>
        /// True when at least one row has this user id.
        /// </summary>
        public override bool CheckUserIdExistence(string userId)
        {
            using (SqlConnection sqlConnection = new SqlConnection(ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand("SELECT COUNT(1) AS RowNum FROM TB_USER WHERE userID=@UserId",
                sqlConnection);
                sqlCommand.CommandType = CommandType.Text;
                sqlCommand.Parameters.Add("@UserId", SqlDbType.VarChar).Value = userId;
                sqlConnection.Open();
                int num = (int)ExecuteScalar(sqlCommand); 
                if (num > 0)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Returns each distinct Department value once, sorted. A NULL department comes first as an
        /// empty string, because SQL Server sorts NULL lowest and the mapper turns it into empty
        /// text.
        /// </summary>
        public override List<string> GetDepartmentCollection()
        { 
            using (SqlConnection sqlConnection = new SqlConnection(ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand("SELECT DISTINCT Department FROM TB_USER ORDER BY Department",
                sqlConnection);
                sqlCommand.CommandType = CommandType.Text;
                sqlConnection.Open();
                IDataReader dr = ExecuteReader(sqlCommand);
                return GetDepartmentCollectionFromReader(dr);
            }
        }

        #endregion
    }
}
