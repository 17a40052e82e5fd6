/*
 * Abstract base for user data access, built the same way as SystemProvider. Its constructor takes
 * the connection string from Settings.Users, and Instance creates one shared provider by
 * reflection from Settings.Users.ProviderType. The FromReader methods map result rows to UltraUser
 * objects or to department names for the subclass.
 */
using System;
using System.Collections.Generic;
using CN.COM.Obnovo.DataBase.Entities;
using System.Data;
using CN.COM.Obnovo.DataBase.Common;
using System.Data.Common;
using static CN.COM.Obnovo.Common.Globals;

namespace CN.COM.Obnovo.DataBase
{
    public abstract class UserProvider : DataAccess
    {
        #region Construction

        public UserProvider()
        {
            ConnectionString = Settings.Users.ConnectionString;
        }

        #endregion

        #region Instance
        /// <summary>
        /// Built on first access and reused afterwards. An unresolvable type name makes
        /// Type.GetType return null, and creating the instance then throws.
        /// </summary>
        private static UserProvider _instance = null;
        public static UserProvider Instance
        {
            get
            {   
                if (_instance == null)
                    _instance = (UserProvider) Activator.CreateInstance(Type.GetType(Settings.Users.ProviderType));
                return _instance;
            }
        }
        #endregion

        #region Abstract Methods

        public abstract UltraUser GetUser(string userId);

        public abstract string GetDecryptPassword(UltraUser user);

        public abstract void SaveUser(UltraUser user,string userName);

        public abstract void InsertUser(UltraUser user,string userName,string password);

        public abstract void UpdateUserPassword(UltraUser user,string password); 

        public abstract bool CheckOldPassword(UltraUser user, string password);

        public abstract void DeleteUser(UltraUser user); 

        public abstract bool CheckUserIdExistence(string userId); 

        public abstract int GetRowNumByUserId(string userId);

        public abstract List<UltraUser> GetUserCollection();

        public abstract int GetUserCount();

        public abstract UltraUser GetUserByRowNum(int rownum);

        public abstract List<string> GetDepartmentCollection();

        #endregion

        #region FromReader

        /// <summary>
        /// Builds the user from four columns read by name. The Password column is never read, and
        /// NULL values become empty strings through ToString.
        /// </summary>
        protected virtual UltraUser GetUserFromReader(IDataReader reader)
        {
            UltraUser user = new UltraUser(
                reader["UserID"].ToString(),
                reader["DisplayName"].ToString(),
                reader["Department"].ToString(),
                reader["Email"].ToString());
            return user;
        }

        /// <summary>
        /// Reads until the reader is exhausted. No rows give an empty list.
        /// </summary>
        protected virtual List<UltraUser> GetUserCollectionFromReader(IDataReader reader)
        {
            List<UltraUser> userCollection = new List<UltraUser>();
            while (reader.Read())
            {
                userCollection.Add(GetUserFromReader(reader));
            }
            return userCollection;
        }

        /// <summary>
        /// Adds one entry per row read. A NULL Department is added as an empty string.
        /// </summary>
        protected virtual List<string> GetDepartmentCollectionFromReader(IDataReader reader)
        {
            List<string> departments = new List<string>();
            while (reader.Read())
            {
                departments.Add(
                    reader["Department"].ToString());
            }
            return departments;
        }

        #endregion

        
    }
}
