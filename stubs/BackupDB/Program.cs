// Stand-in for the BackupDB.exe tool that UltraCheque's BackupForm starts: reads the "System" connection
// string from UltraCheque.exe.config in its own folder and sends BACKUP DATABASE [<Initial Catalog>]
// TO DISK = @path, with the file Backup/UltraCheque_yyyyMMddHHmmss.bak beside the program.
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;

namespace BackupDB
{
    internal static class Program
    {
        private const string ConfigFileName = "UltraCheque.exe.config";
        private const string ConnectionName = "System";

        private static int Main()
        {
            try
            {
                string folder = AppDomain.CurrentDomain.BaseDirectory;
                string connectionString = ReadConnectionString(Path.Combine(folder, ConfigFileName));
                string database = new SqlConnectionStringBuilder(connectionString).InitialCatalog;
                if (string.IsNullOrEmpty(database))
                    throw new InvalidOperationException("The connection string \"" + ConnectionName + "\" names no Initial Catalog.");

                string backupFolder = Path.Combine(folder, "Backup");
                Directory.CreateDirectory(backupFolder);
                string path = Path.Combine(backupFolder, "UltraCheque_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".bak");

                using (SqlConnection connection = new SqlConnection(connectionString))
                using (SqlCommand command = connection.CreateCommand())
                {
                    command.CommandText = "BACKUP DATABASE " + QuoteName(database) + " TO DISK = @path";
                    command.Parameters.AddWithValue("@path", path);
                    command.CommandTimeout = 600;
                    try
                    {
                        connection.Open();
                    }
                    catch (SqlException e)
                    {
                        throw new InvalidOperationException("Cannot connect to the database server "
                            + connection.DataSource + ": " + e.Message, e);
                    }
                    command.ExecuteNonQuery();
                }

                Console.WriteLine(path);
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }

        private static string ReadConnectionString(string configFile)
        {
            if (!File.Exists(configFile))
                throw new FileNotFoundException("The configuration file " + configFile + " was not found.", configFile);
            ExeConfigurationFileMap map = new ExeConfigurationFileMap { ExeConfigFilename = configFile };
            Configuration configuration = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            ConnectionStringSettings settings = configuration.ConnectionStrings.ConnectionStrings[ConnectionName];
            if (settings == null || string.IsNullOrEmpty(settings.ConnectionString))
                throw new InvalidOperationException("The configuration file " + configFile + " has no connection string named \"" + ConnectionName + "\".");
            return settings.ConnectionString;
        }

        /// <summary>T-SQL QUOTENAME: [name] with any ] doubled.</summary>
        private static string QuoteName(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }
    }
}
