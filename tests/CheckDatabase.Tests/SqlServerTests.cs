/*
 * Runs CheckDatabase.exe's /permissions and /schema checks for database type sqlserver and asserts
 * its exit codes and report lines. Setup runs once, on first use of Server. It starts the server
 * through a shell script, creates database checkdb with its two logins, and yields the
 * administrator's connection string. SqlClient and Odbc derive per-login connection strings from
 * that string, and Run hands one of them to the program. The tests expect 0 when every requested
 * check passes and 3 when a role or permission is lacking.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace CheckDatabase.Tests
{
    /// <summary>
    /// The SQL Server checks, run from the program's start against the SQL Server stand-in
    /// (stubs/SqlServer, on MariaDB), over SqlClient and over ODBC with FreeTDS. Besides the
    /// stand-in's own login (sa), two logins of database checkdb: checkdb_owner holds all
    /// privileges on it but not the server-wide administration privilege, checkdb_rw only reads
    /// and writes rows.
    /// </summary>
    public class SqlServerTests
    {
        /// <summary>
        /// Folder is the directory of the test assembly; CheckDatabase.exe is expected there, and
        /// the script path is resolved from it.
        /// </summary>
        private static readonly string Folder = Path.GetDirectoryName(typeof(SqlServerTests).Assembly.Location);

        /// <summary>
        /// Lazy runs Setup at most once, on the first access to Value, and every test shares the
        /// result; if Setup throws, the same exception is rethrown to each later test.
        /// </summary>
        private static readonly Lazy<string> Server = new Lazy<string>(Setup);

        private static int Start(string program, string arguments, out string output)
        {
            var info = new ProcessStartInfo(program, arguments)
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
            };
            using (var process = Process.Start(info))
            {
                // Standard output and standard error are joined into one string, so assertions
                // find report lines whichever stream they were written to.
                output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        /// <summary>Starts the stand-in and creates database checkdb and its logins; returns the stand-in's connection string.</summary>
        private static string Setup()
        {
            string output;
            // The script path climbs five directories from the assembly folder to the repository
            // root, so it depends on the build output staying at that depth.
            string script = Path.GetFullPath(Path.Combine(Folder, "../../../../../stubs/SqlServer/start.sh"));
            Assert.Equal(0, Start("bash", "\"" + script + "\"", out output));
            // Trim drops the trailing newline, so the last element of the split is the script's
            // final line, which must be the connection string.
            string[] lines = output.Trim().Split('\n');
            string connectionString = lines[lines.Length - 1];
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                // IF NOT EXISTS and CREATE OR REPLACE let this run again on a server kept from an
                // earlier run, resetting the two logins' passwords each time.
                new SqlCommand(
                    "CREATE DATABASE IF NOT EXISTS checkdb;" +
                    "CREATE OR REPLACE USER 'checkdb_owner'@'%' IDENTIFIED BY 'Owner-1';" +
                    "GRANT ALL PRIVILEGES ON checkdb.* TO 'checkdb_owner'@'%';" +
                    "CREATE OR REPLACE USER 'checkdb_rw'@'%' IDENTIFIED BY 'ReadWrite-1';" +
                    "GRANT SELECT, INSERT, UPDATE, DELETE ON checkdb.* TO 'checkdb_rw'@'%'", connection).ExecuteNonQuery();
            }
            return connectionString;
        }

        private static string SqlClient(string user, string password)
        {
            // With user null the administrator's string comes back unchanged apart from the
            // builder's normalisation; otherwise only catalog, user and password are replaced.
            var builder = new SqlConnectionStringBuilder(Server.Value);
            if (user != null)
            {
                builder.InitialCatalog = "checkdb";
                builder.UserID = user;
                builder.Password = password;
            }
            return builder.ConnectionString;
        }

        private static string Odbc(string user, string password)
        {
            var builder = new SqlConnectionStringBuilder(Server.Value);
            // Takes the first /usr/lib subdirectory that holds odbc/libtdsodbc.so, for example
            // /usr/lib/x86_64-linux-gnu/odbc/libtdsodbc.so; First throws when no subdirectory has
            // it.
            string driver = Directory.GetDirectories("/usr/lib").Select(d => Path.Combine(d, "odbc/libtdsodbc.so")).First(File.Exists);
            string[] server = builder.DataSource.Split(',');
            // With user null, database, UID and PWD are taken from the administrator's string;
            // otherwise they are checkdb and the given login.
            return String.Format("Driver={0};Server={1};Port={2};Database={3};UID={4};PWD={5}",
                driver, server[0], server[1], user == null ? builder.InitialCatalog : "checkdb", user ?? builder.UserID, user == null ? builder.Password : password);
        }

        private static int Run(string command, string connectionString, string flags, out string output)
        {
            // The connection string is quoted so that its spaces do not split it into several
            // arguments.
            return Start("mono", "\"" + Path.Combine(Folder, "CheckDatabase.exe") + "\" " + command + " /databasetype=sqlserver \"/connectionstring=" + connectionString + "\" " + flags, out output);
        }

        [Fact]
        public void StandInLoginPassesOutputManagementChecks()
        {
            string output;
            Assert.Equal(0, Run("/permissions", SqlClient(null, null), "/outputmanagement /runtime", out output));
            Assert.Contains("Found role(s) db_owner for user", output);
        }

        [Fact]
        public void DatabaseOwnerWithoutServerAdministrationLacksAlterTraceForRuntimeOnly()
        {
            string output;
            // checkdb_owner fails /runtime with 3 for lack of ALTER TRACE yet passes /repository
            // with 0, so only the runtime check asks for that server-wide permission.
            Assert.Equal(3, Run("/permissions", SqlClient("checkdb_owner", "Owner-1"), "/outputmanagement /runtime", out output));
            Assert.Contains("Missing server-wide user permissions: ALTER TRACE", output);

            Assert.Equal(0, Run("/permissions", SqlClient("checkdb_owner", "Owner-1"), "/outputmanagement /repository", out output));
        }

        [Fact]
        public void ReadWriteLoginIsNoDatabaseOwner()
        {
            string output;
            Assert.Equal(3, Run("/permissions", SqlClient("checkdb_rw", "ReadWrite-1"), "/outputmanagement /repository", out output));
            Assert.Contains("Found role(s) db_datareader,db_datawriter for user", output);
        }

        [Fact]
        public void SchemaOverOdbcIsDbo()
        {
            string output;
            Assert.Equal(0, Run("/schema", Odbc(null, null), "", out output));
            Assert.Contains("Found default schema dbo for user", output);
        }

        [Fact]
        public void PermissionsOverOdbcNeedDbOwner()
        {
            string output;
            Assert.Equal(0, Run("/permissions", Odbc(null, null), "", out output));
            Assert.Contains("Found role(s) db_owner for user", output);

            // checkdb_rw only has row rights on checkdb, so over ODBC the permission check fails
            // with 3 and must not report db_owner.
            Assert.Equal(3, Run("/permissions", Odbc("checkdb_rw", "ReadWrite-1"), "", out output));
            Assert.DoesNotContain("db_owner", output);
        }
    }
}
