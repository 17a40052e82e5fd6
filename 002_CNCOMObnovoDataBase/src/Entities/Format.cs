/*
 * Models a format record with its ids, codes, name, XML body and description, plus a derived
 * CodeName for display. The two filled constructors differ only in whether FormatXml and
 * Description are set, matching the two reading modes in FormatProvider. No constructor sets
 * FormatCode1, so callers assign it separately.
 */
using System;

namespace CN.COM.Obnovo.DataBase.Entities
{
    public class Format : BaseEntity
    {
        #region private fields

        private string _formatId;
        private string _formatInfoId;
        private string _companyId;
        /// <summary>
        /// Set only through its property; CodeName appends it when it is non-empty.
        /// </summary>
        private string _formatCode1;
        private string _formatCode;
        private string _name;
        private string _formatXml;
        private string _description;

        #endregion


        public string FormatId
        {
            set { _formatId = value; }
            get { return _formatId; }
        }
        public string FormatInfoId
        {
            set { _formatInfoId = value; }
            get { return _formatInfoId; }
        }

        /// <summary>
        /// The Format公司ID.
        /// </summary>
        public string CompanyId
        {
            set { _companyId = value; }
            get { return _companyId; }

        }
        public string FormatCode1
        {
            set { _formatCode1 = value; }
            get { return _formatCode1; }

        }
        public string FormatCode
        {
            set { _formatCode= value; }
            get { return _formatCode; }

        }

        public string Name
        {
            set { _name = value; }
            get { return _name; }

        }

        public string FormatXml
        {
            set { _formatXml = value; }
            get { return _formatXml; }
        }

        /// <summary>
        /// The Format备注.
        /// </summary>
        public string Description
        {
            set { _description = value; }
            get { return _description; }

        }

        public Format(string formatId,
            string formatInfoId,
            string companyId,
            string formatCode,
            string name,
            string formatXml,
            string description)
        {
            _formatId = formatId;
            _formatInfoId = formatInfoId;
            _companyId = companyId;
            _formatCode = formatCode;
            _name = name;
            _formatXml = formatXml;
            _description = description;
        }
        /// <summary>
        /// Leaves FormatXml and Description null, for rows read without those columns.
        /// </summary>
        public Format(string formatId,
            string formatInfoId,
            string companyId,
            string formatCode,
            string name)
        {
            _formatId = formatId;
            _formatInfoId = formatInfoId;
            _companyId = companyId;
            _formatCode = formatCode;
            _name = name;
            

        }
        public Format()
        {
        }

        public string CodeName
        {
            get
            {
                return _name + (string.IsNullOrEmpty(_formatCode1) ? "" : "\u3000：\u3000" + _formatCode1);
            }
        }

    }
}
