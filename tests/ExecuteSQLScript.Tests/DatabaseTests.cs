/*
 * Runs ExecuteSQLScript.exe under mono against a live database and checks both its console output
 * and the rows it leaves behind. Database runs start.sh, takes the last line of its output as a
 * server connection string, drops and recreates the named database, and returns a connection
 * string pointing at it. Run writes the script to a temporary file and passes "sqlserver", the
 * connection string and the file path to the program. Names reads the Customer rows back in Id
 * order. Each test uses its own database name, so the two tests share no tables.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace ExecuteSQLScript.Tests
{
    /// <summary>
    /// Scripts run from the program's start against the SQL Server stand-in (stubs/SqlServer, on
    /// MariaDB), which start.sh starts when it isn't running yet.
    /// </summary>
    public class DatabaseTests
    {
        /// <summary>
        /// The folder of the test assembly. The program and the relative path to start.sh are both
        /// resolved from it.
        /// </summary>
        private static readonly string Folder = Path.GetDirectoryName(typeof(DatabaseTests).Assembly.Location);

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
                // Standard output is read to its end before standard error, so the result is all
                // of stdout followed by all of stderr, not interleaved.
                output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        /// <summary>A fresh database on the stand-in; returns its connection string.</summary>
        private static string Database(string name)
        {
            string output;
            // The script is found five directories above the test output folder.
            string script = Path.GetFullPath(Path.Combine(Folder, "../../../../../stubs/SqlServer/start.sh"));
            Assert.Equal(0, Start("bash", "\"" + script + "\"", out output));
            // Trim removes the trailing newline that would otherwise make the last element empty.
            // Only the last line is parsed, so any earlier lines of output are ignored.
            string[] lines = output.Trim().Split('\n');
            var builder = new SqlConnectionStringBuilder(lines[lines.Length - 1]);
            using (var connection = new SqlConnection(builder.ConnectionString))
            {
                connection.Open();
                // Dropping and then creating gives every run an empty database, even when an
                // earlier run left one with this name.
                new SqlCommand("DROP DATABASE IF EXISTS [" + name + "]", connection).ExecuteNonQuery();
                new SqlCommand("CREATE DATABASE [" + name + "]", connection).ExecuteNonQuery();
            }
            // Setting InitialCatalog points the returned string at the new database and keeps the
            // server and credentials that start.sh printed.
            builder.InitialCatalog = name;
            return builder.ConnectionString;
        }

        private static int Run(string connectionString, string script, out string output)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, script);
            try
            {
                return Start("mono", "\"" + Path.Combine(Folder, "ExecuteSQLScript.exe") + "\" sqlserver \"" + connectionString + "\" \"" + file + "\"", out output);
            }
            finally
            {
                // The temporary script is deleted even when starting the process throws.
                File.Delete(file);
            }
        }

        private static string Names(string connectionString)
        {
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (var reader = new SqlCommand("SELECT [Name] FROM [Customer] ORDER BY [Id]", connection).ExecuteReader())
                {
                    string names = "";
                    while (reader.Read()) names += reader.GetString(0) + ";";
                    return names;
                }
            }
        }

        [Fact]
        public void ScriptRunsEachBatchAndEchoesPrint()
        {
            string cs = Database("ExecuteSQLScriptRuns");
            string output;

            // The "GO" inside the block comment must not end a batch, while the lowercase "go"
            // must. Both inserts landing ("Ann;Bob;") shows the script was split that way.
            int exit = Run(cs, "PRINT 'Creating tables'\nCREATE TABLE [Customer] ([Id] int NOT NULL PRIMARY KEY, [Name] nvarchar(50) NOT NULL)\nGO\n" +
                "/* the next line is no batch end\nGO\n*/\nINSERT INTO [Customer] VALUES (1, N'Ann')\nINSERT INTO [Customer] VALUES (2, N'Bob')\ngo\nPRINT 'Done'\n", out output);

            Assert.Equal(0, exit);
            Assert.Contains("Creating tables", output);
            Assert.Contains("Done", output);
            Assert.Contains("Finished executing SQL Commands in SQL file", output);
            Assert.Equal("Ann;Bob;", Names(cs));
        }

        [Fact]
        public void FailingBatchStopsTheScriptWithTwo()
        {
            string cs = Database("ExecuteSQLScriptStops");
            string output;

            // First batch: both tables and Ann. Second batch: an order for customer 2, who does
            // not exist, so the foreign key fails. The third batch, with Bob, never runs.
            int exit = Run(cs, "CREATE TABLE [Customer] ([Id] int NOT NULL PRIMARY KEY, [Name] nvarchar(50) NOT NULL)\n" +
                "CREATE TABLE [Order] ([Id] int NOT NULL PRIMARY KEY, [CustomerId] int NOT NULL REFERENCES [Customer] ([Id]))\n" +
                "INSERT INTO [Customer] VALUES (1, N'Ann')\nGO\nINSERT INTO [Order] VALUES (10, 2)\nGO\nINSERT INTO [Customer] VALUES (2, N'Bob')\nGO\n", out output);

            // The program exits with 2, prints the failing command after "Last SQL command: ",
            // skips the completion message, and leaves only "Ann;" in the table.
            Assert.Equal(2, exit);
            Assert.Contains("Last SQL command: INSERT INTO [Order] VALUES (10, 2)", output);
            Assert.DoesNotContain("Finished executing", output);
            Assert.Equal("Ann;", Names(cs));
        }
    }
}
