/*
 * Entry point. Main reads three arguments (database type, connection string and script path),
 * checks them, and hands the run to DatabaseConnection. The exit code is 0 on success, 1 for bad
 * arguments and 2 when the run throws.
 */
using System;
using System.IO;
using System.Linq;
using System.Data.SqlClient;

namespace ExecuteSQLScript
{
    class Program
    {
        private enum DatabaseType
        {
            /// <summary>
            /// unknown is the default value and marks an unrecognized type argument.
            /// </summary>
            unknown,
            SQLServer,
            Oracle
        }

        private static string dbConnectionString;
        private static string sqlScript;
        private static DatabaseType dbType;

        static int Main(string[] args)
        {
            if (!ParseParameters(args))
            {
                return 1;
            }

            try
            {
                RunSQLScript();

            }
            catch (Exception)
            {                        
                // DatabaseConnection has already written the message to stderr, so the exception
                // is dropped here and reported only through the exit code.
                return 2;
            }         
            
            return 0;
        }

        private static bool ParseParameters(string[] args)
        {
            // Arguments after the third are ignored.
            if (args.Count() < 3)
            {
                Console.WriteLine("Usage: ExecuteSQLScript <databasetype> <connectionstring> <sqlscript>");
                return false;
            }
            
            // Lowercasing lets "SQLServer", "ORACLE" and similar spellings match.
            switch (args[0].ToLower())
            {
                case "sqlserver":
                    dbType = DatabaseType.SQLServer;
                    break;
                case "oracle":
                    dbType = DatabaseType.Oracle;
                    break; 
                default:
                    dbType = DatabaseType.unknown;
                    break;
            }

            if (dbType == DatabaseType.unknown)
            {
                Console.WriteLine("Databasetype must be either SQLServer or Oracle");
                return false;
            }

            dbConnectionString = args[1];
            sqlScript = args[2];

            // Only the file's existence is checked here. It is read later, when the script runs.
            if (!File.Exists(sqlScript))
            {
                Console.WriteLine("Cannot locate the sqlscript file");
                return false;
            }

            return true;
        }

        private static void RunSQLScript()
        {
            // ParseParameters has already rejected unknown, so exactly one of the two branches
            // runs.
            if (dbType == DatabaseType.SQLServer)
            {
                DatabaseConnection db = new DatabaseConnection(dbConnectionString, sqlScript);
                db.RunSQLServerScript();
            }

            if (dbType == DatabaseType.Oracle)
            {
                DatabaseConnection db = new DatabaseConnection(dbConnectionString, sqlScript);
                db.RunOracleScript();
            }          
        }            
    }
}
