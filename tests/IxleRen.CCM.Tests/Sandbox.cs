/*
 * Gives each test an environment of its own that no other run can touch. The constructor copies
 * the data files, creates and fills the database, starts the core server on a free port, and last
 * writes a settings file that points at all of these, because that file needs both the connection
 * string and the port. Run, Value and Execute then act on this environment. Dispose takes it down
 * again: it stops the server, clears the pooled connections, drops the database and deletes the
 * folder.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using Xunit;

namespace IxleRen.CCM.Tests
{
    /// <summary>
    /// One run of the CCM components as a user starts them: a folder with the settings of data/
    /// (absolute paths, its own database and CCM Core port), a fresh runtime database made by 009
    /// from 024's OdinRuntime.sql on the SQL Server stand-in, and the CCM Core stand-in serving
    /// data/templates. Run starts examples/RuntimeHost on a component's job.
    /// </summary>
    public sealed class Sandbox : IDisposable
    {
        public static readonly string TestFolder = Path.GetDirectoryName(typeof(Sandbox).Assembly.Location);
        /// <summary>
        /// Eight hex digits of a new GUID keep the database name, and with it the temporary folder
        /// name, apart between runs.
        /// </summary>
        private readonly string database = "ccm_tests_" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string server;
        private readonly Process core;

        public Sandbox()
        {
            Folder = Path.Combine(Path.GetTempPath(), database);
            Directory.CreateDirectory(Path.Combine(Folder, "work", "requests"));
            // Each data file is copied to the same relative path under the folder, after its
            // directory is created.
            foreach (string file in new[] { "bom.xml", "request.xml", "templates/Letters/Welcome.xml", "templates/Letters/Cover.xml", "scripts/RequestAccounting.cs", "scripts/CommunicationAccounting.cs", "scripts/StackDistribution.cs", "scripts/StampPage.cs", "legacy.xml", "templates/Legacy/Welcome.xml" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Folder, file)));
                File.Copy(Path.Combine(TestFolder, "data", file), Path.Combine(Folder, file));
            }

            // Five levels up from the assembly folder is taken as the root that holds the start
            // script and the SQL script.
            string root = Path.GetFullPath(Path.Combine(TestFolder, "../../../../.."));
            string output;
            Assert.True(Start("bash", "\"" + Path.Combine(root, "stubs/SqlServer/start.sh") + "\"", out output) == 0, output);
            // The last line that the start script prints is used as the server connection string,
            // so any other output must come before it.
            string[] lines = output.Trim().Split('\n');
            server = lines[lines.Length - 1];
            // The database is created over the server connection; ConnectionString then names it
            // as the initial catalog.
            Execute(server, "CREATE DATABASE [" + database + "]");
            ConnectionString = new SqlConnectionStringBuilder(server) { InitialCatalog = database }.ConnectionString;
            // Runs the runtime schema script against the new database; an exit code other than
            // zero fails the test and shows the tool's output.
            Assert.True(Start("mono", "\"" + Path.Combine(TestFolder, "ExecuteSQLScript.exe") + "\" sqlserver \"" + ConnectionString + "\" \""
                + Path.Combine(root, "IxleRen.Odin.DataAccess/sql/OdinRuntime.sql") + "\"", out output) == 0, output);

            // Binding to port 0 lets the system pick a free port, which is released again so that
            // the core server can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // core.def, passed as the server's first argument, holds the port followed by
            // 'CORE-1'.
            File.WriteAllText(Path.Combine(Folder, "core.def"), port + " CORE-1");
            core = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" core.def templates delivered", Path.Combine(TestFolder, "CcmCoreServer.exe")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = Folder
            });
            string line;
            // Lines are read until the server prints Ready; a null line means its output ended
            // first, and the test fails.
            while ((line = core.StandardOutput.ReadLine()) != "Ready")
            {
                Assert.True(line != null, "The CCM Core stand-in did not start");
            }
            // The rest of the output is drained in the background so the server is not blocked by
            // a full pipe.
            core.StandardOutput.ReadToEndAsync();

            XDocument settings = XDocument.Load(Path.Combine(TestFolder, "data", "ccm.settings.xml"));
            XElement system = settings.Root.Element("system");
            foreach (string folder in new[] { "storagefolder", "defaultrequestsfolder", "defaultoutputfolder" })
            {
                // The three folder attributes are joined onto the sandbox folder.
                system.SetAttributeValue(folder, Path.Combine(Folder, (string)system.Attribute(folder)));
            }
            system.SetAttributeValue("ccmcoreport", port);
            // Every attribute element named connectionstring, at any depth, gets the new
            // database's connection string.
            foreach (XElement attribute in settings.Root.Descendants("attribute"))
            {
                if ((string)attribute.Attribute("name") == "connectionstring")
                {
                    attribute.SetAttributeValue("value", ConnectionString);
                }
            }
            settings.Save(Path.Combine(Folder, "ccm.settings.xml"));
        }

        public string Folder { get; private set; }

        public string ConnectionString { get; private set; }

        /// <summary>
        /// Puts data/request.xml into the requests folder under the given name, with its request
        /// and correspondence references and its channel replaced.
        /// </summary>
        public void AddRequest(string name, string reference, string channel = "Post")
        {
            // Plain text replacement: REQ-1 becomes the reference, COR-1 becomes 'COR-' plus the
            // reference, and '>Post<' takes the channel, so reference 7 gives COR-7.
            string text = File.ReadAllText(Path.Combine(Folder, "request.xml"))
                .Replace("REQ-1", reference).Replace("COR-1", "COR-" + reference).Replace(">Post<", ">" + channel + "<");
            File.WriteAllText(Path.Combine(Folder, "work", "requests", name), text);
        }

        /// <summary>
        /// RuntimeHost &lt;settings&gt; run &lt;component&gt; &lt;job&gt;: its exit code, output
        /// and error output.
        /// </summary>
        public int Run(string component, string job, out string output)
        {
            // RuntimeHost runs with the sandbox folder as working directory, so the relative
            // ccm.settings.xml it reads is the rewritten one.
            return Start("mono", string.Format("\"{0}\" ccm.settings.xml run {1} {2}", Path.Combine(TestFolder, "RuntimeHost.exe"), component, job), out output, Folder);
        }

        public void Run(string component, string job)
        {
            string output;
            // Fails the test with the combined output when the exit code is not zero.
            Assert.True(Run(component, job, out output) == 0, output);
        }

        /// <summary>The first column of the first row of a query, DBNull when it is NULL, null without a row.</summary>
        public object Value(string sql)
        {
            using (var connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                return new SqlCommand(sql, connection).ExecuteScalar();
            }
        }

        public void Execute(string sql)
        {
            Execute(ConnectionString, sql);
        }

        /// <summary>
        /// Opens a new connection for each statement; it is used with the server string for CREATE
        /// and DROP DATABASE and with ConnectionString for everything else.
        /// </summary>
        private static void Execute(string connectionString, string sql)
        {
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                new SqlCommand(sql, connection).ExecuteNonQuery();
            }
        }

        private static int Start(string program, string arguments, out string output, string folder = null)
        {
            var info = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
            // Makes Mono match file paths without regard to letter case or slash direction in
            // every started process.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            if (folder != null)
            {
                info.WorkingDirectory = folder;
            }
            using (var process = Process.Start(info))
            {
                // Standard error is read asynchronously while standard output is read to the end,
                // so neither pipe can fill and block the child; the error text is appended after
                // the output.
                var error = process.StandardError.ReadToEndAsync();
                output = process.StandardOutput.ReadToEnd() + error.Result;
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        public void Dispose()
        {
            // The core process is stopped and waited for before the folder is deleted, because it
            // runs with that folder as its working directory.
            core.Kill();
            core.WaitForExit();
            core.Dispose();
            // Pooled connections are cleared first, since open connections to the database would
            // keep DROP DATABASE from succeeding.
            SqlConnection.ClearAllPools();
            Execute(server, "DROP DATABASE IF EXISTS [" + database + "]");
            Directory.Delete(Folder, true);
        }
    }
}
