using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Drawing.Printing;
using System.Data;
using System.Windows.Forms;


namespace CN.COM.Obnovo.UltraCheque.Common
{
	/// <summary>
	/// Stored data is keyed by the names in GetObjectData, not by field names. Renaming a field is
	/// harmless, but renaming a key breaks reading of existing data.
	/// </summary>
	[Serializable]
	public class PrintInfo:ISerializable
	{
		private int _printLayout;
		private int _printCount;
		private float _pageMargin;
		private bool _paperDown;

		/// <summary>
		/// paper up-down or not
		/// </summary>
		public bool PaperDown
		{
			get
			{
				return _paperDown;
			}
			set
			{
				_paperDown = value;
			}
		}
		/// <summary>
		/// the max distance from edge of frameset to print area
		/// </summary>
		public float PageMargin
		{
			get
			{
				return _pageMargin;
			}
			set
			{
				_pageMargin = value;
			}
		}

		/// <summary>
		/// max print count
		/// </summary>
		public int PrintCount
		{
			get
			{
				return _printCount;
			}
			set
			{
				_printCount = value;
			}
		}

		/// <summary>
		/// the print layout of all print tableFrameset
		/// </summary>
		public int PrintLayout
		{
			get
			{
				return _printLayout;
			}
			set
			{
				_printLayout = value;
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public PrintInfo()
		{}

		/// <summary>
		/// For Serializing
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		private PrintInfo(SerializationInfo info,StreamingContext context)
		{
			_printLayout = info.GetInt32("printLayout");
			_printCount = info.GetInt32("printCount");
			_pageMargin=(float)info.GetValue("pageMargin",typeof(float));
			// A stream holding only the first three values loads with paperDown as false. Any
			// other member count is read as if paperDown is present.
			if (info.MemberCount == 3)
			{
				_paperDown = false;
			}else
			{
				_paperDown = info.GetBoolean("paperDown");
			}
		}

		/// <summary>
		/// For Serializing
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public void GetObjectData(SerializationInfo info,StreamingContext context)
		{
			// These key names must match the reads in the serialization constructor. Adding a
			// value changes MemberCount, which that constructor checks.
			info.AddValue("printLayout",_printLayout);
			info.AddValue("printCount",_printCount);
			info.AddValue("pageMargin",_pageMargin);
			info.AddValue("paperDown",_paperDown);
		}
	}
}
