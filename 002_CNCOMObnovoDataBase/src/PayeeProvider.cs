/*
 * Defines the data-access contract for payees and the shared mapping from reader rows to Payee
 * objects. The concrete provider is the type named in the payee settings; it is created on the
 * first access to Instance and cached in a static field for later calls. Subclasses execute their
 * queries and hand the reader to the protected helpers, choosing detail or summary mapping.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CN.COM.Obnovo.DataBase.Entities;
using CN.COM.Obnovo.DataBase.Common;

namespace CN.COM.Obnovo.DataBase
{
    public abstract class PayeeProvider : DataAccess
    {

        #region private fields

        /// <summary>
        /// The instance of PayeeProvider
        /// </summary>
        private static PayeeProvider _instance = null;

        #endregion

       
        #region create an instance from Payee Configurations
        /// <summary>
        /// Instantiate the instance of this class.
        /// </summary>
        public static PayeeProvider Instance
        {
            get
            {
                // The first call creates the configured type. An unknown type name makes
                // Type.GetType return null, which makes Activator.CreateInstance throw, and a type
                // not derived from PayeeProvider fails the cast.
                if (_instance == null)
                    _instance = (PayeeProvider)Activator.CreateInstance(Type.GetType(CN.COM.Obnovo.Common.Globals.Settings.Payee.ProviderType));

                return _instance;
            }
        }
        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public PayeeProvider()
        {
            ConnectionString = CN.COM.Obnovo.Common.Globals.Settings.Security.ConnectionString;
        }
        #endregion

        #region abstract methods
        
        public abstract Payee GetPayeeById(string payeeId);
        public abstract void SavePayee(Payee payee, string userName);
        public abstract void InsertPayee(Payee payee, string userName);
        public abstract void DeletePayee(Payee payee);
        public abstract bool CheckCodeExistence(string payeeCode);
        public abstract int GetRowNumByPayeeId(string payeeId);
        public abstract List<Payee> GetPayeeCollection();
        public abstract List<Payee> GetPayeeCollection(string payeeCode, string contactPerson,string company);
        public abstract int GetPayeeCount();
        public abstract Payee GetPayeeByRowNum(int rownum);
       

        #endregion

        #region protected methods

        protected virtual Payee GetPayeeFromReader(IDataReader reader, bool isDetail)
        {
            Payee payee;
            // isDetail picks the nine-argument constructor and reads the five contact columns. The
            // summary path reads only PayeeID, CompanyID, PayeeCode and Company, so a summary
            // query may omit the contact columns and the payee keeps empty-string contact values.
            if (isDetail)
            {
                payee = new Payee(reader["PayeeID"].ToString(), reader["CompanyID"].ToString(), reader["PayeeCode"].ToString(), reader["Company"].ToString(), 
                reader["Address"].ToString(), reader["ContactPerson"].ToString(), reader["Phone"].ToString(), reader["Fax"].ToString(), reader["Email"].ToString());
            }
            else 
            {
                payee = new Payee(reader["PayeeID"].ToString(), reader["CompanyID"].ToString(), reader["PayeeCode"].ToString(), reader["Company"].ToString()); ;
            }
       
            return payee;
        }

        protected virtual List<Payee> GetPayeeCollectionFromReader(IDataReader reader, bool isDetail)
        {

            List<Payee> list = new List<Payee>();
            // Maps every remaining row with the same isDetail choice; a reader with no rows gives
            // an empty list, not null.
            while (reader.Read())
            {
                list.Add(GetPayeeFromReader(reader, isDetail));
            }
        return list;
        }
   
       


        #endregion

    }
}
