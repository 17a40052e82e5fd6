/*
 * Holds one alternate-text record as four strings: an id, a name, and simplified and traditional
 * Chinese texts. Each string can be read or written through its property with no checks.
 */
using System.Data.OleDb;

namespace CN.COM.Obnovo.DataBase.Entities
{
    /// <summary>
    /// 替代文字信息
    /// </summary>
    public class FormatInfo: BaseEntity
    {
        private string _formatInfoId;       // 替代文字信息编号
        private string _formatName;         // 替代文字名称
        private string _formatChnName;      // 替代文字简体
        private string _formatChnTName;     // 替代文字繁体

        /// <summary>
        /// Leaves all four fields null until they are set through the properties.
        /// </summary>
        public FormatInfo()
        {
        }

        /// <summary>
        /// Stores the arguments exactly as given, including null or empty values. The parameter
        /// order matches the field order.
        /// </summary>
        public FormatInfo(string formatInfoId, string formatName, string formatChnName, string formatChnTName)
        {
            _formatInfoId = formatInfoId;
            _formatName = formatName;
            _formatChnName = formatChnName;
            _formatChnTName = formatChnTName;
        }

        /// <summary>
        /// Like the other three properties, this is a plain get/set pair with no validation, so
        /// null passes through unchanged.
        /// </summary>
        public string FormatChnTName
        {
            set
            {
                _formatChnTName = value;
            }
            get
            {
                return this._formatChnTName;
            }
        }

        public string FormatChnName
        {
            set
            {
                _formatChnName = value;
            }
            get
            {
                return this._formatChnName;
            }
        }

        public string FormatName
        {
            set
            {
                _formatName = value;
            }
            get
            {
                return this._formatName;
            }
        }

        /// <summary>
        /// Nothing here checks that the id is present or unique.
        /// </summary>
        public string FormatInfoId
        {
            set
            {
                _formatInfoId = value;
            }
            get
            {
                return this._formatInfoId;
            }
        }

    }
}
