using System.Configuration;
using System.Data;
using System.Drawing;

namespace CN.COM.Obnovo.Common
{
    /// <summary>
    /// Values shared by every part of the program: the date format of stored dates, the colours of
    /// read-only and editable fields, layout row reading and the providers' settings.
    /// </summary>
    public class Globals
    {
        public static readonly Color ReadOnlyColor = SystemColors.Control;
        public static readonly Color EditableColor = SystemColors.Window;

        /// <summary>
        /// The format dates are stored in as text; Convert.ToDateTime reads it back.
        /// </summary>
        public static string GetDateFormat()
        {
            return "yyyy-MM-dd";
        }

        /// <summary>
        /// The value of a layout row's column, or null where the row's table lacks that column
        /// (a layout saved before the column was added) or the value is empty.
        /// </summary>
        public static object GetRowValue(DataRow row, string columnName)
        {
            if (!row.Table.Columns.Contains(columnName) || row.IsNull(columnName))
                return null;
            return row[columnName];
        }

        /// <summary>
        /// The providers' settings, from the connectionStrings section of the program's
        /// configuration file: the connection string and, as providerName, the provider's type.
        /// </summary>
        public class Settings
        {
            public static readonly ProviderSettings Users = new ProviderSettings("Users");
            public static readonly ProviderSettings System = new ProviderSettings("System");
            public static readonly ProviderSettings Security = new ProviderSettings("Security");
            public static readonly ProviderSettings Format = new ProviderSettings("Format");
            public static readonly ProviderSettings Payee = new ProviderSettings("Payee");
            public static readonly ProviderSettings Content = new ProviderSettings("Content");
            public static readonly ProviderSettings ValdaLor = new ProviderSettings("ValdaLor");
        }

        public class ProviderSettings
        {
            public ProviderSettings(string name)
            {
                ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[name];
                if (settings != null)
                {
                    ConnectionString = settings.ConnectionString;
                    ProviderType = settings.ProviderName;
                }
            }

            public string ConnectionString { get; set; }

            public string ProviderType { get; set; }
        }
    }
}
