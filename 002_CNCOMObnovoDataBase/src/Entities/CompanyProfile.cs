/*
 * Holds one company's identifier, code and names as a plain data object with get/set properties
 * and no validation. Fields stay null until the five-argument constructor or the setters fill
 * them.
 */
namespace CN.COM.Obnovo.DataBase.Entities
{
    public class CompanyProfile : BaseEntity
    {
        #region private fields

        private string _companyId;
        private string _companyName;
        private string _chineseName;
        private string _chineseNameT;
        private string _companyCode;
        #endregion
        /// <summary>
        /// Leaves every field null, for callers that fill the properties afterwards.
        /// </summary>
        public CompanyProfile()
        {
        }
        /// <summary>
        /// Arguments run id, code, name, then the two Chinese-name values. This differs from the
        /// field declaration order, so companyCode must be passed second, before companyName;
        /// swapping these same-typed strings still compiles but stores values in the wrong fields.
        /// </summary>
        public CompanyProfile(string companyId, string companyCode,string companyName, string chineseName, string chineseNameT)
        {
            _companyId = companyId;
            _companyCode = companyCode;
            _companyName = companyName;
            _chineseName = chineseName;
            _chineseNameT = chineseNameT;
        }

        public string CompanyId 
        {
            get { return _companyId; }
            set { _companyId = value; }
        }
        public string CompanyCode
        {
            get { return _companyCode; }
            set { _companyCode = value; }
        }
        public string CompanyName
        {
            get { return _companyName; }
            set { _companyName = value; }
        }

        public string ChineseName
        {
            get { return _chineseName; }
            set { _chineseName = value; }
        }

        public string ChineseNameT
        {
            get { return _chineseNameT; }
            set { _chineseNameT = value; }
        }
    }
}
