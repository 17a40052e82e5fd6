/*
 * Carries one content record as a mutable data object. It holds identifiers that link it to a
 * company, a format and a format info entry, plus four free-text slots, a numeric value, an XML
 * payload, a code, a category and a remark. Values are copied in by the thirteen-argument
 * constructor or set one by one through properties, and nothing is validated or derived.
 */
namespace CN.COM.Obnovo.DataBase.Entities
{
    public class Content : BaseEntity
    {
        private string _contentId;
        private string _formatInfoId;
        private string _content1;
        private string _content2;
        private string _content3;
        private string _content4;
        /// <summary>
        /// This is a value type, so a Content made with the parameterless constructor reports 0
        /// here rather than null.
        /// </summary>
        private double _contentNum;
        /// <summary>
        /// Stored as raw text; nothing here parses the XML or checks that it is well formed.
        /// </summary>
        private string _contentXml;
        private string _contentCode;
        private string _category;
        private string _remark;
        private string _companyId;
        private string _formatId;

        public string FormatId
        {
            set { _formatId = value; }
            get { return _formatId; }

        }

        public string CompanyId
        {
            set { _companyId = value; }
            get { return _companyId; }

        }

        public string Remark
        {
            set { _remark = value; }
            get { return _remark; }

        }

        public string Category
        {
            set { _category = value; }
            get { return _category; }

        }

        public string ContentCode
        {
            set { _contentCode = value; }
            get { return _contentCode; }
        }
       
        public string FormatInfoId
        {
            set { _formatInfoId = value; }
            get { return _formatInfoId; }

        }

        /// <summary>
        /// Initializes a new instance of the Content class.
        /// </summary>
        public Content(string contentId,
            string formatInfoId,
            string companyId,
            string formatId,
            string content1,
            string content2,
            string content3,
            string content4,
            double contentNum,
            string contentXml,
            string contentCode,
            string category,
            string remark)
        {
            // The argument order puts companyId and formatId right after formatInfoId, ahead of
            // the four content slots, which differs from the field declaration order. Mixing up
            // these same-typed strings compiles but stores values in the wrong fields.
            _contentId = contentId;
            _formatInfoId = formatInfoId;
            _companyId = companyId;
            _formatId = formatId;
            _content1 = content1;
            _content2 = content2;
            _content3 = content3;
            _content4 = content4;
            _contentNum = contentNum;
            _contentXml = contentXml;
            _contentCode = contentCode;
            _category = category;
            _remark = remark;
        }

         /// <summary>
         /// Leaves every string null and ContentNum at 0, for callers that fill the properties
         /// afterwards.
         /// </summary>
         public Content()
        {
        }

        public string ContentXml
        {
            set { _contentXml = value; }
            get { return _contentXml; }
        }

        public double ContentNum
        {
            set { _contentNum = value; }
            get { return _contentNum; }
        }
        public string Content4
        {
            set { _content4 = value; }
            get { return _content4; }
        }
        public string Content3
        {
            set { _content3 = value; }
            get { return _content3; }
        }
        public string Content2
        {
            set { _content2 = value; }
            get { return _content2; }
        }
        public string Content1
        {
            set { _content1 = value; }
            get { return _content1; }
        }
        public string ContentId
        {
            set { _contentId = value; }
            get { return _contentId; }
        }
    }
}
