/*
 * Holds one log entry for printed content: the ids that tie it to a company, a content row, a
 * format and a format-info record, plus the content code, its XML body, category, remark, and who
 * printed it and when. The class is a plain data holder on top of BaseEntity, and no property
 * checks or changes its value. The full constructor sets every field at once. The parameterless
 * constructor leaves them at their defaults so callers can fill the properties one by one.
 */
using System;

namespace CN.COM.Obnovo.DataBase.Entities
{
		public class ContentLog : BaseEntity
        {
            private int _logId;
	        private string _contentId;
			private string _formatInfoId;
			private string _formatId;
            private string _contentCode;
            private string _contentXml;
			private string _category;
			private string _remark;
        	private string _printedBy;
        	/// <summary>
        	/// A DateTime value type, so an entry made with the parameterless constructor reads
        	/// DateTime.MinValue here until PrintedOn is set.
        	/// </summary>
        	private DateTime _printedOn;

            private string _companyId;

            public string ContentCode
            {
                get { return _contentCode; }
                set { _contentCode = value; }
            }

            public string CompanyId
            {
                get { return _companyId; }
                set { _companyId = value; }
            }
            /// <summary>
            /// Parameter order differs from field order: companyId comes second, straight after
            /// logId. Nine of the parameters are strings, so swapping two of them still compiles
            /// and silently stores values in the wrong fields.
            /// </summary>
            public ContentLog(int logId,string companyId, string contentId, string formatInfoId, string formatId, string contentCode, string contentXml, string category, string remark, string printedBy, DateTime printedOn)
            {
                _logId = logId;
                _companyId = companyId;
                _contentId = contentId;
                _formatInfoId = formatInfoId;  
                _formatId = formatId;
                _contentCode = contentCode;
                _contentXml = contentXml;
                _category = category;
                _remark = remark;
                _printedBy = printedBy;
                _printedOn = printedOn;
	        }

            public DateTime PrintedOn
        	{
        		get { return _printedOn; }
        		set { _printedOn = value; }
        	}

            public string PrintedBy
        	{
        		get { return _printedBy; }
        		set { _printedBy = value; }
        	}

            public string Remark
            {
                get { return _remark; }
                set { _remark = value; }
            }

            public string Category
            {
                get { return _category; }
                set { _category = value; }
            }
            public string ContentXml
            {
                get { return _contentXml; }
                set { _contentXml = value; }
            }

            public string FormatId
			{
				get { return _formatId; }
				set { _formatId = value; }
			}

			public string FormatInfoId
			{
				get { return _formatInfoId; }
				set { _formatInfoId = value; }
			}

            public string ContentId
            {
                get { return _contentId; }
                set { _contentId = value; }
            }

            public int LogId
            {
                get { return _logId; }
                set { _logId = value; }
            }

            /// <summary>
            /// Leaves LogId at 0 and every string null, for callers that assign properties
            /// afterwards.
            /// </summary>
            public ContentLog() { }
        }
}
