/*
 * Sets up and tears down one test environment. The constructor starts the database server through
 * a script, creates a database with a unique name, loads the schema and sample rows into it, and
 * starts a copy of the runtime host on a free loopback port. It then writes settings and shell
 * configuration files that point at that database and port. Shell creates a new application domain
 * with a given configuration file and starts a ShellDriver in it on the settings file, and Value
 * reads single values back. Dispose stops the host, deletes the copied host files, drops the
 * database and removes the temporary folder.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace IxleRen.Odin.OdinViews.Tests
{
    /// <summary>
    /// An Odin database of its own on the SQL Server stand-in (024's script and the shell's sample
    /// rows, loaded with 009), the Basic OWS service on a free port (examples/RuntimeHost serve), and
    /// the shell (examples/OdinViewsShell) in an application domain of its own whose configuration
    /// names that system, alias and port.
    /// </summary>
    public sealed class ShellSandbox : IDisposable
    {
        private static readonly string TestFolder = Path.GetDirectoryName(typeof(ShellSandbox).Assembly.Location);
        /// <summary>
        /// The name is "odinviews_" plus the first eight hex digits of a new GUID, for example
        /// "odinviews_3f2a9c1e". It names the database, the temporary folder and the host copies,
        /// so sandboxes that exist at the same time don't share any of them.
        /// </summary>
        private readonly string name = "odinviews_" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string server;
        private readonly Process host;

        public ShellSandbox()
        {
            // The folder five levels above the test assembly is taken as the repository root,
            // which holds the stubs and the data access scripts.
            string root = Path.GetFullPath(Path.Combine(TestFolder, "../../../../.."));
            string output;
            Assert.True(Run("bash", Quote(Path.Combine(root, "stubs/SqlServer/start.sh")), out output) == 0, output);
            // Only the last line of the start script's output is used, as the server connection
            // string. Trimming first keeps a trailing newline from leaving an empty last element.
            string[] lines = output.Trim().Split('\n');
            server = lines[lines.Length - 1];
            Execute(server, "CREATE DATABASE [" + name + "]");
            // The same server connection, with InitialCatalog set to the new database; every later
            // step uses this string.
            ConnectionString = new SqlConnectionStringBuilder(server) { InitialCatalog = name }.ConnectionString;
            // The schema script runs before the sample rows, which go into the tables it creates.
            foreach (string script in new[] { Path.Combine(root, "IxleRen.Odin.DataAccess/sql/OdinRuntime.sql"), Path.Combine(TestFolder, "sample/odinviews-data.sql") })
            {
                // Each script is run by ExecuteSQLScript.exe under mono. A nonzero exit code fails
                // the test, and the tool's standard output and error are shown as the message.
                Assert.True(Run("mono", Quote(Path.Combine(TestFolder, "ExecuteSQLScript.exe")) + " sqlserver " + Quote(ConnectionString) + " " + Quote(script), out output) == 0, output);
            }

            Folder = Path.Combine(Path.GetTempPath(), name);
            Directory.CreateDirectory(Folder);
            int port = FreePort();
            string hostConfig = File.ReadAllText(Path.Combine(TestFolder, "RuntimeHost.exe.config")).Replace("127.0.0.1:8731/", "127.0.0.1:" + port + "/");
            File.WriteAllText(Path.Combine(Folder, "host.config"), hostConfig);
            // This alias is written both into host.xml and into the shell's settings, so the host
            // and the shell reach the same database through one connection string.
            XElement alias = new XElement("item", new XAttribute("type", "DbAlias"), new XAttribute("name", "OdinDb"), new XAttribute("oid", "DBALIAS-ODIN"),
                new XElement("attribute", new XAttribute("name", "dbtype"), new XAttribute("value", "SQLServer")),
                new XElement("attribute", new XAttribute("name", "connectionstring"), new XAttribute("value", ConnectionString)));
            new XElement("runtime", new XAttribute("system", "ODINSYS"), new XAttribute("user", "odin"), alias,
                new XElement("service", new XAttribute("type", "IxleRen.OWS.OwsRuntimeServiceBasic, IxleRen.OWS.RuntimeService")))
                .Save(Path.Combine(Folder, "host.xml"));
            // The host runs from the test folder with its configuration on the free port.
            File.Copy(Path.Combine(TestFolder, "RuntimeHost.exe"), Path.Combine(TestFolder, "RuntimeHost-" + name + ".exe"));
            File.Copy(Path.Combine(Folder, "host.config"), Path.Combine(TestFolder, "RuntimeHost-" + name + ".exe.config"));
            // The host runs with host.xml and "serve", working in the temporary folder. Standard
            // input is redirected so that Dispose can close it.
            host = Process.Start(new ProcessStartInfo("mono", Quote(Path.Combine(TestFolder, "RuntimeHost-" + name + ".exe")) + " " + Quote(Path.Combine(Folder, "host.xml")) + " serve")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = Folder
            });
            // This blocks until the host prints its first line, and that line must be exactly
            // "started OWSBasic".
            Assert.Equal("started OWSBasic", host.StandardOutput.ReadLine());
            // The host's later output is read off so that it never blocks on a full pipe.
            new Thread(() => host.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();

            // The shell's repository: its sample items with the alias on this database.
            XDocument settings = XDocument.Load(Path.Combine(TestFolder, "sample/odinviews.xml"));
            // The first DbAlias item is replaced; First throws if the sample has none.
            settings.Root.Elements("item").First(e => (string)e.Attribute("type") == "DbAlias").ReplaceWith(alias);
            foreach (XElement view in settings.Root.Elements("item").Where(e => e.Attribute("file") != null))
            {
                // Each view's file path keeps only its file name and is moved into the test
                // folder's views directory.
                view.SetAttributeValue("file", Path.Combine(TestFolder, "views", Path.GetFileName((string)view.Attribute("file"))));
            }
            SettingsFile = Path.Combine(Folder, "odinviews.xml");
            settings.Save(SettingsFile);
            ShellConfig = Path.Combine(Folder, "shell.config");
            File.WriteAllText(ShellConfig, Regex.Replace(File.ReadAllText(Path.Combine(TestFolder, "OdinViewsShell.exe.config")), "127\\.0\\.0\\.1:[0-9]+/", "127.0.0.1:" + port + "/"));
        }

        public string ConnectionString { get; private set; }

        public string Folder { get; private set; }

        public string SettingsFile { get; private set; }

        public string ShellConfig { get; private set; }

        /// <summary>A shell in a new application domain with the given configuration file.</summary>
        public ShellDriver Shell(string configurationFile)
        {
            // The domain name is the configuration file's name plus a GUID, so each call gets a
            // distinct domain. ApplicationBase is the test folder, which is where the test
            // assembly is found.
            AppDomain domain = AppDomain.CreateDomain(Path.GetFileName(configurationFile) + Guid.NewGuid().ToString("N"), null, new AppDomainSetup
            {
                ApplicationBase = TestFolder, ConfigurationFile = configurationFile
            });
            // ShellDriver derives from MarshalByRefObject, so this is a proxy and each call on it
            // runs inside the new domain.
            ShellDriver driver = (ShellDriver)domain.CreateInstanceAndUnwrap(typeof(ShellDriver).Assembly.FullName, typeof(ShellDriver).FullName);
            driver.Start(SettingsFile);
            return driver;
        }

        public object Value(string sql)
        {
            using (var connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                // ExecuteScalar returns the first column of the first row: null when there are no
                // rows and DBNull.Value when the column holds SQL NULL.
                return new SqlCommand(sql, connection).ExecuteScalar();
            }
        }

        private static void Execute(string connectionString, string sql)
        {
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                new SqlCommand(sql, connection).ExecuteNonQuery();
            }
        }

        private static int FreePort()
        {
            // Port 0 lets the system choose a free loopback port. The listener is stopped before
            // returning, so the port is free only at that moment.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static string Quote(string value)
        {
            // The value is wrapped in double quotes so that a path containing spaces stays a
            // single command-line argument.
            return "\"" + value + "\"";
        }

        private static int Run(string program, string arguments, out string output)
        {
            var info = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
            using (var process = Process.Start(info))
            {
                // Standard output is read to its end before standard error, and the two are joined
                // into one string for assertion messages.
                output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        public void Dispose()
        {
            // Standard input is closed, then the host gets ten seconds to exit before it is
            // killed.
            host.StandardInput.Close();
            if (!host.WaitForExit(10000))
            {
                host.Kill();
            }
            File.Delete(Path.Combine(TestFolder, "RuntimeHost-" + name + ".exe"));
            File.Delete(Path.Combine(TestFolder, "RuntimeHost-" + name + ".exe.config"));
            // Pooled connections left from Value would keep the database in use, so they are
            // cleared before the drop.
            SqlConnection.ClearAllPools();
            // IF EXISTS keeps the drop from raising an error when the database is already gone.
            Execute(server, "DROP DATABASE IF EXISTS [" + name + "]");
            Directory.Delete(Folder, true);
        }
    }
}
