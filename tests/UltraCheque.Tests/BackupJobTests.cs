/*
 * Checks that BackupDB.exe writes a backup holding the live company rows. The tool is copied into
 * a fresh temp folder with a config that points at the test server's port, then run under mono.
 * Its .bak file is then served by a separate SqlServer.dll process on port 14399, so the company
 * count in the backup can be compared with the live one.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using CN.COM.Obnovo.DataBase;
using Xunit;

namespace UltraCheque.Tests
{
    /// <summary>
    /// Backup: the BackupDB.exe that BackupForm's OK button starts (whose handler then exits the
    /// program, so the test starts the tool the same way in a folder of its own).
    /// </summary>
    [Collection("Program")]
    public class BackupJobTests
    {
        public BackupJobTests(ProgramFixture fixture)
        {
        }

        [Fact]
        public void BackupHoldsTheRowsThatWereThere()
        {
            string bin = System.Windows.Forms.Application.StartupPath;
            string folder = Path.Combine(Path.GetTempPath(), "backup" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.Copy(Path.Combine(bin, "BackupDB.exe"), Path.Combine(folder, "BackupDB.exe"));
            string port = Environment.GetEnvironmentVariable("ULTRACHEQUE_TEST_PORT") ?? "14331";
            // The test server's port is ULTRACHEQUE_TEST_PORT, or 14331 when that is unset. Every
            // ",14330" in the copied config is replaced by it, so "…,14330" becomes "…,14331".
            File.WriteAllText(Path.Combine(folder, "UltraCheque.exe.config"),
                File.ReadAllText(Path.Combine(bin, "UltraCheque.exe.config")).Replace(",14330", "," + port));
            // Counted before the tool runs, so the backup must hold exactly the rows present at
            // that moment.
            int companies = AppProvider.System.GetCompanyCount();

            Process tool = Process.Start(new ProcessStartInfo("mono", "BackupDB.exe") { WorkingDirectory = folder, UseShellExecute = false });
            tool.WaitForExit();
            Assert.Equal(0, tool.ExitCode);
            // Throws if the tool made no Backup folder or no matching file; with several matches
            // the first one listed is used.
            string backup = Directory.GetFiles(Path.Combine(folder, "Backup"), "UltraCheque_*.bak")[0];

            // Open the backup as a database of its own.
            string root = Path.GetFullPath(Path.Combine(bin, "../../../../.."));
            Process server = Process.Start(new ProcessStartInfo("dotnet",
                "\"" + Path.Combine(root, "stubs/SqlServer/bin/Release/net10.0/SqlServer.dll") + "\" --port 14399 --db \"" + backup + "\"")
                { UseShellExecute = false });
            try
            {
                using (SqlConnection connection = new SqlConnection("Data Source=127.0.0.1,14399;Initial Catalog=UltraCheque;User ID=sa;Password=sa;Connect Timeout=30"))
                {
                    // Retries while the server starts. Failures at i = 0 to 49 are caught with a
                    // 200 ms pause, about ten seconds in all; the 51st failure escapes because the
                    // filter no longer matches.
                    for (int i = 0; connection.State != System.Data.ConnectionState.Open; i++)
                    {
                        try { connection.Open(); }
                        catch (SqlException) when (i < 50) { System.Threading.Thread.Sleep(200); }
                    }
                    Assert.Equal(companies, (int)new SqlCommand("SELECT COUNT(1) FROM TB_COMPANYPROFILE", connection).ExecuteScalar());
                }
            }
            finally
            {
                // Killed in finally so the server process ends even when an assertion fails.
                server.Kill();
            }
        }
    }
}
