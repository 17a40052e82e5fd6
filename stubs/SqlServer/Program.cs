// Stand-in for SQL Server: the entry point. Makes the SQLite data file from the T-SQL script when it
// does not exist yet, then serves TDS on 127.0.0.1, one thread per client connection.
//
//   dotnet SqlServer.dll [--port 14330] [--db UltraCheque.sqlite] [--script UltraCheque.sql] [--verbose]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn;

static class Program
{
    static int Main(string[] args)
    {
        int port = 14330;
        string dbPath = "UltraCheque.sqlite", script = null;
        bool verbose = false;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--port" when i + 1 < args.Length: port = int.Parse(args[++i]); break;
                case "--db" when i + 1 < args.Length: dbPath = args[++i]; break;
                case "--script" when i + 1 < args.Length: script = args[++i]; break;
                case "--verbose": verbose = true; break;
                default:
                    Console.Error.WriteLine("usage: SqlServer [--port N] [--db PATH] [--script PATH] [--verbose]");
                    return 2;
            }
        }
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);   // varchar parameters come in code page 936

        var db = new Database(dbPath) { Verbose = verbose };
        if (!File.Exists(db.Path))
        {
            if (script == null)
            {
                Console.Error.WriteLine($"{db.Path} does not exist; give --script to create it.");
                return 1;
            }
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(db.Path));
                db.CreateFromScript(script);
            }
            catch (Exception e) when (e is InvalidDataException or IOException)
            {
                Console.Error.WriteLine($"Could not create {db.Path} from {script}: {e.Message}");
                return 1;
            }
            Console.WriteLine($"Created {db.Path} from {script}");
        }

        // Binds to the loopback address only, on port 14330 unless --port is given, whereas SQL
        // Server's default instance listens on TCP port 1433 and can listen on other addresses.
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port}, data file {db.Path}");
        int spid = 50;
        while (true)
        {
            var client = listener.AcceptTcpClient();
            client.NoDelay = true;
            var connection = new TdsConnection(client, db, Interlocked.Increment(ref spid));
            new Thread(connection.Run) { IsBackground = true }.Start();
        }
    }
}
