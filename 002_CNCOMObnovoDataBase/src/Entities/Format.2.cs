namespace CN.COM.Obnovo.DataBase.Entities
{
    /// <summary>
    /// Image bytes under a caller-supplied ImageId, matching the TB_IMAGES columns.
    /// </summary>
    public class UltraImage : BaseEntity
    {
        private string _imageId;
        private string _imageName;
        private byte[] _imageContent;

        public string ImageId
        {
            get { return _imageId; }
            set { _imageId = value; }
        }

        public string ImageName
        {
            get { return _imageName; }
            set { _imageName = value; }
        }

        public byte[] ImageContent
        {
            get { return _imageContent; }
            set { _imageContent = value; }
        }

        public UltraImage()
        { }

        /// <summary>
        /// ImageContent stays null until it is set.
        /// </summary>
        public UltraImage(string imageId, string imageName)
        {
            _imageId = imageId;
            _imageName = imageName;
        }
    }

    public class Format : BaseEntity
    {
        public Format()
        { }

        /// <summary>
        /// FormatCode1 is not set by either constructor.
        /// </summary>
        public Format(string formatId, string formatInfoId, string companyId, string formatCode, string name, string formatXml, string description)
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
        /// Leaves FormatXml, Description and FormatCode1 null.
        /// </summary>
        public Format(string formatId, string formatInfoId, string companyId, string formatCode, string name)
        {
            _formatId = formatId;
            _formatInfoId = formatInfoId;
            _companyId = companyId;
            _formatCode = formatCode;
            _name = name;
        }

        private string _formatCode;
        private string _name;
        private string _formatCode1;
        private string _description;
        private string _formatXml;
        private string _formatId;
        private string _formatInfoId;
        private string _companyId;

        public string FormatCode
        {
            get { return _formatCode; }
            set { _formatCode = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string FormatCode1
        {
            get { return _formatCode1; }
            set { _formatCode1 = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public string CompanyId
        {
            get { return _companyId; }
            set { _companyId = value; }
        }

        public string FormatInfoId
        {
            get { return _formatInfoId; }
            set { _formatInfoId = value; }
        }

        public string FormatId
        {
            get { return _formatId; }
            set { _formatId = value; }
        }

        public string FormatXml
        {
            get { return _formatXml; }
            set { _formatXml = value; }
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
