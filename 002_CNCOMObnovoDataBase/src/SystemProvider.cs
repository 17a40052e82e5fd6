/*
 * Abstract base for company and system data access. The constructor takes its connection string
 * from Settings.System, and Instance builds one shared provider by reflection from the configured
 * provider type name. Subclasses supply the queries, while the FromReader methods here turn result
 * rows into CompanyProfile objects.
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
    public abstract class SystemProvider : DataAccess
    {
        #region Construction

        public SystemProvider()
        {
            ConnectionString = Settings.System.ConnectionString;
        }

        #endregion

        #region Instance
        /// <summary>
        /// Created on first access and reused afterwards, so the configured type name is read once
        /// per process. Type.GetType returns null for a name it cannot resolve, and
        /// Activator.CreateInstance then throws.
        /// </summary>
        private static SystemProvider _instance = null;
        public static SystemProvider Instance
        {
            get
            {   
                if (_instance == null)
                    _instance = (SystemProvider) Activator.CreateInstance(Type.GetType(Settings.System.ProviderType));
                return _instance;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// State kept on the provider object; through Instance, every caller of the shared provider
        /// sees the same value.
        /// </summary>
        private CompanyProfile _currentComapny = null;
        public CompanyProfile CurrentCompany
        {
            get { return _currentComapny; }
            set { _currentComapny = value; }
        }

        #endregion

        #region Methods
        public abstract CompanyProfile GetCompanyProfileById(string companyId);

        public abstract void SaveCompanyProfile(CompanyProfile profile,string userName);

        public abstract void InsertCompanyProfile(CompanyProfile profile, string userName); 

        public abstract void DeleteCompanyProfile(CompanyProfile profile);

        public abstract int GetRowNumByCompanyId(string companyId);

        public abstract void CreateSystemIndex();

        public abstract bool CheckCodeExistence(string companyCode);

        public abstract List<CompanyProfile> GetCompanyCollection();

        public abstract void DetachDatabase();

        public abstract int GetCompanyCount();

        public abstract CompanyProfile GetCompanyProfileByRowNum(int rownum);


        #endregion

        #region FromReader

        /// <summary>
        /// Reads columns by name, so extra columns such as RowNumber are ignored. ToString on a
        /// NULL value gives an empty string, not null.
        /// </summary>
        protected virtual CompanyProfile GetCompanyProfileFromReader(IDataReader reader)
        {
            CompanyProfile profile = new CompanyProfile(
                reader["CompanyID"].ToString(),
                reader["CompanyCode"].ToString(),
                reader["CompanyName"].ToString(),
                reader["ChineseName"].ToString(),
                reader["ChineseNameT"].ToString());
                
            return profile;
        }

        /// <summary>
        /// Advances the reader itself until it is exhausted. An empty result gives an empty list,
        /// never null.
        /// </summary>
        protected virtual List<CompanyProfile> GetCompanyProfileCollectionFromReader(IDataReader reader)
        {
            List<CompanyProfile> companyProfileCollection = new List<CompanyProfile>();
            while (reader.Read())
            {
                companyProfileCollection.Add(GetCompanyProfileFromReader(reader));
            }
            return companyProfileCollection;
        }

        #endregion
    }
}
