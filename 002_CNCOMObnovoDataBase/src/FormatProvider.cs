/*
 * Defines the data-access contract for formats, format info records and format images, and
 * supplies the shared row-to-entity mapping for subclasses. A concrete subclass, named by a type
 * string in the format settings, is created on the first access to Instance and reused afterwards.
 * Subclasses run their queries and pass the open IDataReader to the protected helpers, which turn
 * each row into a Format, FormatInfo or UltraImage object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CN.COM.Obnovo.DataBase.Entities;
using CN.COM.Obnovo.DataBase.Common;



namespace CN.COM.Obnovo.DataBase
{
   /// <summary>
   /// Represents the provider for Format management functionality.
   /// </summary>
	public abstract class FormatProvider : DataAccess
	{
		#region private fields

		/// <summary>
		/// The instance of FormatProvider
		/// </summary>
		private static FormatProvider _instance = null;
		
        /// <summary>
		/// Instantiate the instance of this class.
		/// </summary>
		public static FormatProvider Instance
		{
			get
			{
				// Resolves the provider type from the configured type name. Type.GetType returns
				// null for an unknown name, and Activator.CreateInstance then throws
				// ArgumentNullException. The type needs a public parameterless constructor and
				// must derive from FormatProvider, otherwise the creation or the cast throws.
				if (_instance == null)
					_instance = (FormatProvider)Activator.CreateInstance(Type.GetType(CN.COM.Obnovo.Common.Globals.Settings.Format.ProviderType));

				return _instance;
			}
		}

		#endregion

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public FormatProvider()
		{
            // Runs for every subclass, so each concrete provider starts with the format connection
            // string from settings unless its own constructor replaces it.
            ConnectionString = CN.COM.Obnovo.Common.Globals.Settings.Format.ConnectionString;
		}
		
		#region abstract methods

        /// <summary>
        /// Implementations come from the subclass chosen in settings; this class declares only
        /// their signatures.
        /// </summary>
        public abstract FormatInfo GetFormatInfoById(string infoId);
        public abstract Format GetFormatById(string formatId);
        public abstract void SaveFormat(Format format, string userName);
        public abstract void InsertFormat(Format format, string userName);
        public abstract void DeleteFormat(Format format);
        public abstract bool CheckCodeExistence(string formatCode, string formatInfoId);
        public abstract bool CheckHasExistence(string formatId, string formatInfoId);
        public abstract int GetRowNumByFormatId(string formatId,string formatInfoId);
        public abstract int GetTemplateRowNumByFormatId(string formatId, string formatInfoId);
        public abstract List<Format> GetFormatCollection(string formatInfoId);
        public abstract List<Format> GetFormatCollection(string formatInfoId, string formatCode, string name,string description);
        public abstract List<Format> GetFormatTemplateCollection(string formatInfoId);
        public abstract List<Format> GetFormatTemplateCollection(string formatInfoId, string formatCode, string name, string description);
        public abstract int GetFormatCount(string formatInfoId);
        public abstract Format GetFormatByRowNum(int rownum, string formatInfoId);
        public abstract Format GetFormatTemplateByRowNum(int rownum, string formatInfoId);
        public abstract void InsertFormatImage(UltraImage image);
        public abstract UltraImage GetFormatImageById(string imageId);
        public abstract void DeleteFormatImage(string imageId);


        #endregion

        #region protected methods

        protected virtual UltraImage GetFormatImageFromReader(IDataReader reader)
        {
            UltraImage image = new UltraImage(reader["ImageID"].ToString(), reader["ImageName"].ToString());
            // The as cast yields null instead of throwing when the column holds DBNull or a
            // non-byte value, so callers must allow for a null ImageContent.
            image.ImageContent = reader["ImageContent"] as byte[];
            return image;
        }

        protected virtual FormatInfo GetFormatInfoFromReader(IDataReader reader)
        {

            // ToString turns a database null into an empty string, so missing names arrive as ""
            // rather than null.
            FormatInfo formatinfo = new FormatInfo(reader["FormatInfoID"].ToString(), reader["FormatName"].ToString(),
                                                   reader["FormatChnName"].ToString(), reader["FormatChnTName"].ToString());
             return formatinfo;
        }

        protected virtual Format GetFormatReader(IDataReader reader,bool isXml)
        {
            Format format;
            // isXml selects the seven-argument constructor, which also reads FormatXml and
            // Description. Without it those columns are not touched and the properties stay null.
            if (isXml)
            {
                format = new Format(reader["FormatID"].ToString(), reader["FormatInfoID"].ToString(), reader["CompanyID"].ToString(), reader["FormatCode"].ToString(), reader["Name"].ToString(),
                    reader["FormatXml"].ToString(), reader["Description"].ToString());
            }
            else
            {
                format = new Format(reader["FormatID"].ToString(), reader["FormatInfoID"].ToString(), reader["CompanyID"].ToString(), reader["FormatCode"].ToString(), reader["Name"].ToString());
            }
            // Read in both modes, so every query feeding this method must return a FormatCode1
            // column or the indexer throws.
            format.FormatCode1 = reader["FormatCode1"].ToString();
            return format;
        }

        /// <summary>
        /// Reads to the end of the reader and gives an empty list for no rows.
        /// </summary>
        protected virtual List<Format> GetFormatCollectionFromReader(IDataReader reader,bool isXml)
        {
            List<Format> list = new List<Format>();
            while (reader.Read())
            {

                // Each row is mapped with the same isXml flag, so a query must return the XML
                // columns for all rows or for none.
                list.Add(GetFormatReader(reader,isXml));
            }

            return list;



        }



        #endregion


    }
}
