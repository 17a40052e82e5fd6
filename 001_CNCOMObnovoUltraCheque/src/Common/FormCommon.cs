/*
 * Loads a data set for a given id from an XSD schema and an XML data file in the schema folder
 * under the startup path. Each result is cached per id for the life of the process.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Windows.Forms;
using System.IO;

using CN.COM.Obnovo.DataBase.Entities;

namespace CN.COM.Obnovo.UltraCheque.Common
{
	public static class FormCommon
	{
		private static HybridDictionary _schemaDictionary;
		public static string DateFormat = "dd/MM/yyyy";

		public static DataSet GetSchemaByID(string id)
		{
			if (_schemaDictionary == null)
			{
				_schemaDictionary = new HybridDictionary();
			}

			// A cached set is returned as the same instance, so one caller's changes are visible
			// to later callers until undone.
			if (_schemaDictionary.Contains(id))
			{
				return (DataSet)_schemaDictionary[id];
			}
			else
			{
				DataSet result = new DataSet();
				// The schema is read first so the XML rows load into its typed tables. If either
				// read throws, nothing is cached for that id.
				result.ReadXmlSchema(Path.Combine(Application.StartupPath, String.Format("schema\\{0}.xsd", id)));
				result.ReadXml(Path.Combine(Application.StartupPath,String.Format("schema\\{0}.xml", id)));
				_schemaDictionary[id] = result;
				return result;
			}
		}
	}
}
