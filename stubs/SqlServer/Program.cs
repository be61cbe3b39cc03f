// SQL Server stand-in (not SQL Server). SQL Server can't be had here, so this small listener takes
// the TDS connections of System.Data.SqlClient on 127.0.0.1 and hands each statement, with its
// parameters, to MariaDB (sql_mode MSSQL), which does the work. The login's user, password and
// database are MariaDB's. Start it with start.sh beside this file, which starts MariaDB too.
//
// Usage: SqlServer.exe [port (1433)] [MariaDB host:port (127.0.0.1:3306)]
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    internal static class Program
    {
        public const string ServerName = "SqlServerStandIn";

        private static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
            string mariaDb = args.Length > 1 ? args[1] : "127.0.0.1:3306";

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1,{0}, handing statements to MariaDB at {1}", port, mariaDb);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                TdsSession session = new TdsSession(client, mariaDb);
                new Thread(session.Run) { IsBackground = true }.Start();
            }
        }
    }
}
