/*
 * Builds a separate Odin system for one test. It starts the SQL Server through its start script
 * and creates a uniquely named database. It loads the runtime schema into that database with
 * ExecuteSQLScript.exe under mono, copies the sample host folder into the temp folder, and points
 * the OdinDb connection string in the copy's odin.xml at the new database. Tests then change
 * settings with AddSettings and read or change the database with Value and Execute, each opening a
 * new connection per call. Dispose undoes all of this: it restores the working directory, releases
 * pooled connections, drops the database and deletes the copied folder.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxleRen.Odin.RuntimeComponent.Tests
{
    /// <summary>
    /// A copy of examples/RuntimeHost/sample in a folder of its own, whose database alias points at
    /// a fresh Odin database on the SQL Server stand-in (stubs/SqlServer), made by 009 from 024's
    /// sql/OdinRuntime.sql.
    /// </summary>
    public sealed class OdinSystem : IDisposable
    {
        /// <summary>
        /// Directory of the test assembly; ExecuteSQLScript.exe is started from here, so it must be
        /// deployed next to the tests.
        /// </summary>
        private static readonly string Folder = Path.GetDirectoryName(typeof(OdinSystem).Assembly.Location);
        /// <summary>
        /// Five levels up from the assembly folder; stubs, the SQL script and the sample are all
        /// resolved from here, so a deeper or shallower output folder breaks every path.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(Folder, "../../../../.."));
        /// <summary>
        /// "odin_rc_" plus the first 8 hex digits of a new GUID; the same name is used for the
        /// database and the temp folder, so concurrent or leftover systems get distinct ones.
        /// </summary>
        private readonly string name = "odin_rc_" + Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Connection string of the server itself, without a catalog; the database is created and
        /// dropped through it.
        /// </summary>
        private readonly string server;
        /// <summary>
        /// Captured at construction so Dispose can put the process back in this directory whatever
        /// a test run changed it to.
        /// </summary>
        private readonly string previousDirectory = Environment.CurrentDirectory;

        public OdinSystem()
        {
            string output;
            // The start script must exit with 0; its combined output is the assertion message when
            // it does not. The path is quoted for folders with spaces.
            Assert.True(Start("bash", "\"" + Path.Combine(Root, "stubs/SqlServer/start.sh") + "\"", out output) == 0, output);
            string[] lines = output.Trim().Split('\n');
            // Only the last line of the trimmed output is taken as the server connection string,
            // so the script may print other lines before it.
            server = lines[lines.Length - 1];
            // Created over the server connection, because ConnectionString cannot name the catalog
            // until it exists.
            Execute(server, "CREATE DATABASE [" + name + "]");
            // The builder keeps every setting of the server string and only adds the new database
            // as the catalog.
            ConnectionString = new SqlConnectionStringBuilder(server) { InitialCatalog = name }.ConnectionString;
            string script = Path.Combine(Root, "IxleRen.Odin.DataAccess/sql/OdinRuntime.sql");
            // Arguments are provider, connection string and script path, each quoted; a non-zero
            // exit fails the constructor with the tool's output.
            Assert.True(Start("mono", "\"" + Path.Combine(Folder, "ExecuteSQLScript.exe") + "\" sqlserver \"" + ConnectionString + "\" \"" + script + "\"", out output) == 0, output);

            WorkFolder = Path.Combine(Path.GetTempPath(), name);
            // Each system works on its own copy, so tests can write scripts and files without
            // touching the sample.
            Copy(Path.Combine(Root, "examples/RuntimeHost/sample"), WorkFolder);
            SettingsFile = Path.Combine(WorkFolder, "odin.xml");
            XDocument settings = XDocument.Load(SettingsFile);
            // Single throws unless exactly one OdinDb item with exactly one connectionstring
            // attribute exists, so a changed sample fails here rather than later.
            settings.Root.Elements("item").Single(i => (string)i.Attribute("name") == "OdinDb")
                .Elements("attribute").Single(a => (string)a.Attribute("name") == "connectionstring").SetAttributeValue("value", ConnectionString);
            settings.Save(SettingsFile);
        }

        public string ConnectionString { get; private set; }

        public string WorkFolder { get; private set; }

        public string SettingsFile { get; private set; }

        /// <summary>Adds elements to the settings file (items, components).</summary>
        public void AddSettings(params XElement[] elements)
        {
            // Appends the elements at the end of the root. Tests call it before constructing a
            // Host from the file.
            XDocument settings = XDocument.Load(SettingsFile);
            settings.Root.Add(elements);
            settings.Save(SettingsFile);
        }

        /// <summary>The first column of the first row of a query; null without a row.</summary>
        public object Value(string sql)
        {
            using (var connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                // ExecuteScalar gives null when there is no row and DBNull.Value when the column
                // is NULL; tests compare against both.
                return new SqlCommand(sql, connection).ExecuteScalar();
            }
        }

        public void Execute(string sql)
        {
            Execute(ConnectionString, sql);
        }

        /// <summary>
        /// Static so the constructor and Dispose can run statements on the server connection before
        /// the database exists and after it is closed.
        /// </summary>
        private static void Execute(string connectionString, string sql)
        {
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                new SqlCommand(sql, connection).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Recursive copy; File.Copy without overwrite throws if a file already exists, so the
        /// target must be new, which the random name provides.
        /// </summary>
        private static void Copy(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source))
            {
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
            }
            foreach (string directory in Directory.GetDirectories(source))
            {
                Copy(directory, Path.Combine(target, Path.GetFileName(directory)));
            }
        }

        private static int Start(string program, string arguments, out string output)
        {
            var info = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
            using (var process = Process.Start(info))
            {
                // Standard output is read to its end before standard error, then the exit code is
                // taken after WaitForExit.
                output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        public void Dispose()
        {
            // Restored first, so the temp folder is no longer the current directory when it is
            // deleted.
            Environment.CurrentDirectory = previousDirectory;
            // Pooled connections still hold the database open; clearing them lets the drop
            // succeed.
            SqlConnection.ClearAllPools();
            Execute(server, "DROP DATABASE IF EXISTS [" + name + "]");
            Directory.Delete(WorkFolder, true);
        }
    }
}
