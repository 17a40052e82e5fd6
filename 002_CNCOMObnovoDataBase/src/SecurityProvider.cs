/*
 * Defines the data-access contract for functions and per-user function permissions. Protected
 * helpers turn reader rows into Function and UserFunction objects. The concrete provider is the
 * type named in the security settings, created on the first access to Instance and reused after
 * that; its base constructor assigns the security connection string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CN.COM.Obnovo.DataBase.Entities;
using CN.COM.Obnovo.DataBase.Common;

namespace CN.COM.Obnovo.DataBase
{
    /// <summary>
    /// Represents the provider for profiles and role management functionality.
    /// </summary>
    public abstract class SecurityProvider : DataAccess
    {
        #region private fields

        /// <summary>
        /// The instance of SecurityProvider
        /// </summary>
        private static SecurityProvider _instance = null;

        #endregion

       
        #region create an instance from Security Configurations
        /// <summary>
        /// Instantiate the instance of this class.
        /// </summary>
        public static SecurityProvider Instance
        {
            get
            {
                // Lazily creates the configured type. A null result from Type.GetType for an
                // unknown name makes Activator.CreateInstance throw, and the type must derive from
                // SecurityProvider and have a public parameterless constructor.
                if (_instance == null)
                    _instance = (SecurityProvider)Activator.CreateInstance(Type.GetType(CN.COM.Obnovo.Common.Globals.Settings.Security.ProviderType));

                return _instance;
            }
        }
        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public SecurityProvider()
        {
            ConnectionString = CN.COM.Obnovo.Common.Globals.Settings.Security.ConnectionString;
        }
        #endregion

        #region abstract methods
        public abstract Function GetFunctionByAction(string functionAction);
        public abstract List<UserFunction> GetUserControlFunctions(string userId);
        public abstract List<Function> GetFunctionNotExistsInUserFunction(string userId);
        public abstract List<Function> GetFunctionCollection();
        public abstract void InsertUserFunction(UserFunction userFunction, string userName);
        public abstract void SaveUserFunction(UserFunction userFunction, string userName);
        #endregion

        #region protected methods

        protected virtual Function GetFunctionFromReader(IDataReader reader)
        {
            // Reads the four function columns by name; ToString turns database nulls into empty
            // strings.
            Function function = new Function(reader["FunctionId"].ToString(), reader["FunctionName"].ToString(), reader["FunctionAction"].ToString(),
                reader["FunctionTag"].ToString());
            return function;
        }

        protected virtual UserFunction GetUserFunctionFromReader(IDataReader reader, bool hasFunctionName)
        {
            // Convert.ToBoolean maps numeric flag columns to true for any non-zero value and
            // throws for DBNull, so every flag column must be non-null in the query result.
            UserFunction userFunction=new UserFunction(reader["ControlID"].ToString(), reader["UserID"].ToString(), reader["FunctionID"].ToString(),
               Convert.ToBoolean(reader["IsAllow"]), Convert.ToBoolean(reader["Search"]), Convert.ToBoolean(reader["New"]), Convert.ToBoolean(reader["Edit"]),
               Convert.ToBoolean(reader["Delete"]), Convert.ToBoolean(reader["Print"]), Convert.ToBoolean(reader["Edit"]));
            // FunctionName is read only when the query includes it; otherwise the column may be
            // absent and the property is left untouched.
            if (hasFunctionName)
            {
                userFunction.FunctionName = reader["FunctionName"].ToString();
            }
            return userFunction;
        }

        protected virtual List<UserFunction> GetUserFunctionCollectionFromReader(IDataReader reader, bool hasFunctionName)
        {

            List<UserFunction> list = new List<UserFunction>();
            // Every row is mapped with the same hasFunctionName choice, and an empty reader gives
            // an empty list.
            while (reader.Read())
            {
                list.Add(GetUserFunctionFromReader(reader, hasFunctionName));

            }
            return list;

        }


        protected virtual List<Function> GetFunctionCollectionFromReader(IDataReader reader)
        {
            List<Function> list = new List<Function>();
            while (reader.Read())
            {
                list.Add(GetFunctionFromReader(reader));
            }
            return list;
        }
        #endregion
    }
}
