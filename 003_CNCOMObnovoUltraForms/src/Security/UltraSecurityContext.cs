/*
 * Authenticates a user against the user store, caches that user's function permissions, and
 * answers whether a form action is allowed. Current creates one shared instance on its first read
 * and returns it from then on. LoginUser must succeed before CheckFormPermission is called,
 * because the function list is only filled by AuthorizeUser. Until then, the foreach over the list
 * throws NullReferenceException.
 */
using System;
using System.Collections.Generic;
using CN.COM.Obnovo.DataBase.Entities;
using CN.COM.Obnovo.UltraForms.Utility;
using CN.COM.Obnovo.DataBase;
using CN.COM.Obnovo.DataBase.Common;
using CN.COM.Obnovo.Common;

namespace CN.COM.Obnovo.UltraForms.Security
{
    public class UltraSecurityContext:ISecurityContext
    {
        /// <summary>
        /// Backing field for Current; once created, every caller of Current gets this same object.
        /// </summary>
        private static ISecurityContext _securityContext;
        private UltraUser _user;
        /// <summary>
        /// Function rows for the logged-in user; null until AuthorizeUser has run.
        /// </summary>
        private List<UserFunction> _listUserFunctions;

        public UltraSecurityContext()
        {

        }


        public static  ISecurityContext Current
        {
            get
            {
                if (_securityContext == null)
                {
                    _securityContext = new UltraSecurityContext();
                }
                return _securityContext;
            }
        }

        /// <summary>
        /// Replaces the cached function list with the rows for user.UserID. It does not set _user,
        /// so LoginUser assigns _user first.
        /// </summary>
        public void AuthorizeUser(UltraUser user)
        {
            //Get Function
            _listUserFunctions=AppProvider.Security.GetUserControlFunctions(user.UserID);
        }

        /// <summary>
        /// Throws UltraException for an unknown id or a wrong password before touching any field,
        /// so a failed login leaves the previous user and functions in place.
        /// </summary>
        public UltraUser LoginUser(string userId,string password)
        {
            var users = AppProvider.Users;
            UltraUser user = users.GetUser(userId);
            if (user == null)
            {
                throw new UltraException("User not found");
            }
            string strPassword=users.GetDecryptPassword(user);
            if (!DataProtection.VerifyPassword(password, null, strPassword))
            {
                throw new UltraException("Password is Incorrect");
            }

            _user = user;
            AuthorizeUser(_user);
            

            return _user;
        }

        public UltraUser CurrentUser
        {
            get { return _user; }
        }
       /// <summary>
       /// Takes the first function whose FunctionId equals formId ignoring case; a form with no row
       /// yields false for every action.
       /// </summary>
       public bool CheckFormPermission(string formId,FormAction action)
        {
            UserFunction targetFunction = null;
            foreach (var v in _listUserFunctions)
            {
                if (v.FunctionId.Equals(formId, StringComparison.InvariantCultureIgnoreCase))
                {
                    targetFunction = v;
                    break;
                }
            }
            if (null == targetFunction)
                return false;
            //Set Max Privileges 
            if (action.Equals(FormAction.SetMaxPrivileges))
            {
                // SetMaxPrivileges is granted when at least one of the five flags is set.
                if (targetFunction.New || targetFunction.Print || targetFunction.Search||targetFunction.Delete || targetFunction.Edit)
                    return true;
                else 
                    return false;
            }

            bool bResult = false;
            // Actions without a case, including All, keep the default false.
            switch (action)
            {   
                case FormAction.All://All
                    break;
                case FormAction.New:
                // Browse is governed by the New flag, not by Search.
                case FormAction.Browse:
                    bResult = targetFunction.New;  
                    break;
                case FormAction.Search:
                    bResult = targetFunction.Search; 
                    break;
                case FormAction.Edit:
                    bResult = targetFunction.Edit;
                    break;
                case FormAction.Print:
                    bResult = targetFunction.Print;
                    break;
                case FormAction.Delete:
                    bResult = targetFunction.Delete;
                    break;
                case FormAction.Save:
                // Needs Edit or New. Example: a row with only New set gives true for Save and
                // false for Edit.
                case FormAction.OpenBrowseMode:
                    bResult = targetFunction.Edit || targetFunction.New;
                    break;
            }
            return bResult;
        }
       
    }
}
