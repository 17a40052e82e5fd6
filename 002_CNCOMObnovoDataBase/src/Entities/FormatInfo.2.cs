namespace CN.COM.Obnovo.DataBase.Entities
{
    /// <summary>
    /// Format category record. The name fields come straight from the reader, where DBNull becomes
    /// an empty string. The parameterless constructor leaves everything null.
    /// </summary>
    public class FormatInfo : BaseEntity
    {
        #region private fields

        private string _formatInfoId;
        private string _formatName;
        private string _formatChnName;
        private string _formatChnTName;
        #endregion
        public FormatInfo()
        {
        }
        public FormatInfo(string formatInfoId, string formatName, string formatChnName, string formatChnTName)
        {
            _formatInfoId = formatInfoId;
            _formatName = formatName;
            _formatChnName = formatChnName;
            _formatChnTName = formatChnTName;
        }

        public string FormatInfoId
        {
            get { return _formatInfoId; }
            set { _formatInfoId = value; }
        }

        public string FormatName
        {
            get { return _formatName; }
            set { _formatName = value; }
        }

        public string FormatChnName
        {
            get { return _formatChnName; }
            set { _formatChnName = value; }
        }

        public string FormatChnTName
        {
            get { return _formatChnTName; }
            set { _formatChnTName = value; }
        }
    }
}
