/*
 * Reads functions and per-user function permissions from the TB_FUNCTION and TB_USERFUNCTION
 * tables in SQL Server and writes permission rows back. Each method opens its own connection from
 * the inherited ConnectionString in a using block, runs one parameterized text command and passes
 * any reader to inherited helpers that build Function or UserFunction objects. For one user,
 * GetFunctionNotExistsInUserFunction returns the functions with no permission row and
 * GetUserControlFunctions returns the rows that exist, each with its function name.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

using CN.COM.Obnovo.DataBase.Entities;

namespace CN.COM.Obnovo.DataBase.SqlClient
{
    /// <summary>
    /// Provides the access methods of Microsoft SQL Sever database related to the security.
    /// </summary>
    public class SqlSecurityProvider : SecurityProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:SqlSecurityProvider"/> class.
        /// </summary>
        public SqlSecurityProvider()
        {
        }

        /// <summary>
        /// Gets the function by action.
        /// </summary>
        /// <param name="functionAction">The function action.</param>
        public override Function GetFunctionByAction(string functionAction)
        {
            using (SqlConnection sqlConnection = new SqlConnection(this.ConnectionString))
            {
                SqlCommand cmd = new SqlCommand("SELECT * FROM TB_FUNCTION WHERE FunctionAction = @FunctionAction", sqlConnection);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@FunctionAction", SqlDbType.NVarChar).Value = functionAction;

                sqlConnection.Open();
                // SingleRow keeps only the first row for the action; if no function has that
                // action, the method returns null.
                IDataReader rdr = this.ExecuteReader(cmd, CommandBehavior.SingleRow);
                if (rdr.Read())
                {
                    return this.GetFunctionFromReader(rdr);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the functions which are not exists in user function.
        /// </summary>
        /// <param name="userId">The user id.</param>
        public override List<Function> GetFunctionNotExistsInUserFunction(string userId)
        {
            using (SqlConnection sqlConnection = new SqlConnection(this.ConnectionString))
            {
                // The correlated NOT EXISTS keeps a function only when the user has no
                // TB_USERFUNCTION row with its FunctionID; with functions F1, F2 and F3 and a user
                // holding a row for F2 only, F1 and F3 come back. Any row counts, whatever its
                // IsAllow value.
                SqlCommand cmd = new SqlCommand("SELECT F.* FROM TB_FUNCTION F WHERE NOT EXISTS (SELECT * FROM TB_USERFUNCTION UF WHERE F.FunctionID = UF.FunctionID AND UF.UserID = @UserID)", sqlConnection);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@UserID", SqlDbType.NVarChar).Value =userId;

                sqlConnection.Open();
                IDataReader rdr = this.ExecuteReader(cmd);

                return this.GetFunctionCollectionFromReader(rdr);

            }
        }

        /// <summary>
        /// Gets the function collection.
        /// </summary>
        public override List<Function> GetFunctionCollection()
        {
            using (SqlConnection sqlConnection = new SqlConnection(this.ConnectionString))
            {
                // No filter and no parameters: every function row is returned.
                SqlCommand cmd = new SqlCommand("SELECT F.* FROM TB_FUNCTION F", sqlConnection);
                cmd.CommandType = CommandType.Text;

                sqlConnection.Open();
                IDataReader rdr = this.ExecuteReader(cmd);

                return this.GetFunctionCollectionFromReader(rdr);

            }
        }

        /// <summary>
        /// Gets the user functions.
        /// </summary>
        /// <param name="userId">The user id.</param>
        public override List<UserFunction> GetUserControlFunctions(string userId)
        {
            using (SqlConnection sqlConnection = new SqlConnection(this.ConnectionString))
            {
                // The comma join with the FunctionID condition acts as an inner join, so a user
                // function row whose FunctionID has no match in TB_FUNCTION is left out;
                // FunctionName is added to each row from TB_FUNCTION.
                SqlCommand cmd = new SqlCommand("SELECT UF.*, F.FunctionName FROM TB_USERFUNCTION UF, TB_FUNCTION F WHERE UF.FunctionID = F.FunctionID AND UserID = @userId", sqlConnection);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@userId", SqlDbType.NVarChar).Value = userId;

                sqlConnection.Open();
                IDataReader rdr = this.ExecuteReader(cmd);

                return this.GetUserFunctionCollectionFromReader(rdr, true);

            }
        }

        /// <summary>
        /// Inserts the user function.
        /// </summary>
        /// <param name="userFunction">The user function.</param>
        /// <param name="userName">Name of the user.</param>
        public override void InsertUserFunction(UserFunction userFunction, string userName)
        {
            using (SqlConnection sqlConnection = new SqlConnection(this.ConnectionString))
            {
                // CreatedOn comes from GETDATE(), the database server's clock, and ControlID is
                // supplied by the caller; the bracketed column names are quoted because DELETE and
                // PRINT are reserved words in T-SQL.
                SqlCommand cmd = new SqlCommand("INSERT INTO TB_USERFUNCTION (ControlID,UserID,FunctionID,IsAllow,[Search],[New],[Edit],[Delete],[Print],CreatedBy,CreatedOn) VALUES (@ControlID,@UserID,@FunctionID,@IsAllow,@Search,@New,@Edit,@Delete,@Print,@CreatedBy,GETDATE())", sqlConnection);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@ControlID", SqlDbType.VarChar).Value = userFunction.ControlId;
                cmd.Parameters.Add("@UserID", SqlDbType.NVarChar).Value = userFunction.UserId;
                cmd.Parameters.Add("@FunctionID", SqlDbType.NVarChar).Value = userFunction.FunctionId;
                cmd.Parameters.Add("@IsAllow", SqlDbType.Bit).Value = userFunction.IsAllow;
                cmd.Parameters.Add("@Search", SqlDbType.Bit).Value = userFunction.Search;
                cmd.Parameters.Add("@New", SqlDbType.Bit).Value = userFunction.New; 
                cmd.Parameters.Add("@Edit", SqlDbType.Bit).Value = userFunction.Edit;
                cmd.Parameters.Add("@Delete", SqlDbType.Bit).Value = userFunction.Delete;
                cmd.Parameters.Add("@Print", SqlDbType.Bit).Value = userFunction.Print;
                cmd.Parameters.Add("@CreatedBy", SqlDbType.NVarChar).Value = userName;

                sqlConnection.Open();
                int effect = this.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// Saves the user function.
        /// </summary>
        /// <param name="userFunction">The user function.</param>
        /// <param name="userName">Name of the user.</param>
        public override void SaveUserFunction(UserFunction userFunction, string userName)
        {
            using (SqlConnection sqlConnection = new SqlConnection(this.ConnectionString))
            {
                // The row is matched on ControlID, and because UserID and FunctionID are
                // overwritten too, an update can move it to another user or function; CreatedBy
                // and CreatedOn keep their first values and UpdatedOn takes the server time.
                SqlCommand cmd = new SqlCommand("UPDATE TB_USERFUNCTION SET UserID = @UserID,FunctionID = @FunctionID,IsAllow = @IsAllow,[Search]=@Search,[New]=@New,[Edit]=@Edit,[Delete]=@Delete,[Print]=@Print,UpdatedBy=@UpdatedBy,UpdatedOn=GETDATE() WHERE ControlID= @ControlID", sqlConnection);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@ControlID", SqlDbType.VarChar).Value = userFunction.ControlId;
                cmd.Parameters.Add("@UserID", SqlDbType.NVarChar).Value = userFunction.UserId;
                cmd.Parameters.Add("@FunctionID", SqlDbType.NVarChar).Value = userFunction.FunctionId;
                cmd.Parameters.Add("@IsAllow", SqlDbType.Bit).Value = userFunction.IsAllow;
                cmd.Parameters.Add("@Search", SqlDbType.Bit).Value = userFunction.Search;
                cmd.Parameters.Add("@New", SqlDbType.Bit).Value = userFunction.New;
                cmd.Parameters.Add("@Edit", SqlDbType.Bit).Value = userFunction.Edit;
                cmd.Parameters.Add("@Delete", SqlDbType.Bit).Value = userFunction.Delete;
                cmd.Parameters.Add("@Print", SqlDbType.Bit).Value = userFunction.Print;
                // userName is written only to UpdatedBy; the row's own UserID still comes from the
                // userFunction object.
                cmd.Parameters.Add("@UpdatedBy", SqlDbType.NVarChar).Value = userName;

                sqlConnection.Open();
                int effect = this.ExecuteNonQuery(cmd);
            }
        }
    }
}
