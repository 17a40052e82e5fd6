/*
 * Base for the provider classes. It holds the connection string that each subclass opens its own
 * connections with, and it wraps command execution so that the null-to-NULL rule for writes is
 * kept in one place.
 */
using System.Data.Common;
using System.Data.SqlClient;
using System.Data;

namespace CN.COM.Obnovo.DataBase.Common
{
    public abstract class DataAccess
    {
        #region Properties

        /// <summary>
        /// Starts empty. The SystemProvider and UserProvider constructors fill it from their
        /// settings.
        /// </summary>
        private string _connectionString = "";

        protected string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value; }
        }

        #endregion

        #region Methods

        protected IDataReader ExecuteReader(DbCommand cmd)
        {
            return ExecuteReader(cmd, CommandBehavior.Default);
        }

        /// <summary>
        /// Every reader call in the providers ends up here. The caller must keep the connection
        /// open until it has finished reading.
        /// </summary>
        protected IDataReader ExecuteReader(DbCommand cmd, CommandBehavior behavior)
        {
            return cmd.ExecuteReader(behavior);
        }

        protected object ExecuteScalar(DbCommand cmd)
        {
            return cmd.ExecuteScalar();
        }

        /// <summary>
        /// Returns the number of affected rows. The providers either store this count or drop it.
        /// </summary>
        protected int ExecuteNonQuery(DbCommand cmd)
        {
            // A parameter whose value is null would go as not supplied, which SQL Server rejects:
            // it is sent as NULL.
            foreach (DbParameter parameter in cmd.Parameters)
                if (parameter.Value == null) parameter.Value = System.DBNull.Value;
            return cmd.ExecuteNonQuery();
        }

        #endregion
    }
}
