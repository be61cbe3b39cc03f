using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using IxleRen.Common.Types;
using IxleRen.Runtime.Types;
using IxleRen.Security.Types;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxleRen.OWS.Tests
{
    /// <summary>
    /// An Odin runtime database of its own on the SQL Server stand-in (stubs/SqlServer, started by its
    /// start.sh when it isn't running), made by 009 from 024's sql/OdinRuntime.sql; examples/RuntimeHost
    /// serving OwsRuntimeServiceBasic and OwsRuntimeServiceRest on a free port of 127.0.0.1 with that
    /// database as alias "OdinDb";
    /// and examples/OwsClient, whose endpoint points at it.
    /// </summary>
    public sealed class OwsSandbox : IDisposable
    {
        public const string SystemOId = "SYS-1";
        public const string AliasName = "OdinDb";
        private static readonly string TestFolder = Path.GetDirectoryName(typeof(OwsSandbox).Assembly.Location);
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "ows_tests_" + Guid.NewGuid().ToString("N"));
        private readonly string name = "ows_tests_" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string server;
        private readonly Process host;
        private readonly ProgramRunner client;

        public OwsSandbox()
        {
            string root = Path.GetFullPath(Path.Combine(TestFolder, "../../../../.."));
            string output;
            Assert.True(Run("bash", "\"" + Path.Combine(root, "stubs/SqlServer/start.sh") + "\"", out output) == 0, output);
            string[] lines = output.Trim().Split('\n');
            server = lines[lines.Length - 1];
            Execute(server, "CREATE DATABASE [" + name + "]");
            ConnectionString = new SqlConnectionStringBuilder(server) { InitialCatalog = name }.ConnectionString;
            string script = Path.Combine(root, "IxleRen.Odin.DataAccess/sql/OdinRuntime.sql");
            Assert.True(Run("mono", Quote(Path.Combine(TestFolder, "ExecuteSQLScript.exe")) + " sqlserver " + Quote(ConnectionString) + " " + Quote(script), out output) == 0, output);
            Alias = DatabaseAlias.CreateDatabaseAlias(AliasName, DBType.SQLServer, ConnectionString, null, null, null);

            Directory.CreateDirectory(Folder);
            foreach (string file in Directory.GetFiles(TestFolder).Where(f => !f.EndsWith(".exe.config")))
            {
                File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
            }
            int port = FreePort();
            foreach (string program in new[] { "RuntimeHost", "OwsClient" })
            {
                string config = File.ReadAllText(Path.Combine(TestFolder, program + ".exe.config"));
                File.WriteAllText(Path.Combine(Folder, program + ".exe.config"), config.Replace("127.0.0.1:8731/", "127.0.0.1:" + port + "/"));
            }
            RestAddress = "http://127.0.0.1:" + port + "/OWSRest/";
            new XElement("runtime", new XAttribute("system", SystemOId), new XAttribute("user", "odin"),
                new XElement("item", new XAttribute("type", "DbAlias"), new XAttribute("name", AliasName),
                    new XElement("attribute", new XAttribute("name", "dbtype"), new XAttribute("value", "SQLServer")),
                    new XElement("attribute", new XAttribute("name", "connectionstring"), new XAttribute("value", ConnectionString))),
                new XElement("service", new XAttribute("type", "IxleRen.OWS.OwsRuntimeServiceBasic, IxleRen.OWS.RuntimeService")),
                new XElement("service", new XAttribute("type", "IxleRen.OWS.OwsRuntimeServiceRest, IxleRen.OWS.RuntimeService")))
                .Save(Path.Combine(Folder, "settings.xml"));

            host = Process.Start(new ProcessStartInfo("mono", Quote(Path.Combine(Folder, "RuntimeHost.exe")) + " settings.xml serve")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = Folder
            });
            string started = host.StandardOutput.ReadLine();
            Assert.Equal("started OWSBasic", started);
            Assert.Equal("started OWSRest", host.StandardOutput.ReadLine());

            // OwsClient runs in an application domain of its own, with its own configuration file, so
            // that each call doesn't pay for starting a process.
            client = Domain(Path.Combine(Folder, "OwsClient.exe.config"));
        }

        /// <summary>
        /// A runner in a new application domain on the sandbox's folder, with the given configuration file.
        /// </summary>
        public ProgramRunner Domain(string configurationFile)
        {
            AppDomain domain = AppDomain.CreateDomain(Path.GetFileName(configurationFile), null, new AppDomainSetup
            {
                ApplicationBase = Folder, ConfigurationFile = configurationFile
            });
            return (ProgramRunner)domain.CreateInstanceFromAndUnwrap(Path.Combine(Folder, Path.GetFileName(typeof(ProgramRunner).Assembly.Location)), typeof(ProgramRunner).FullName);
        }

        /// <summary>
        /// The host's configuration with the services on another free port.
        /// </summary>
        public string HostConfigurationOnNewPort()
        {
            string file = Path.Combine(Folder, "host-" + Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(file, File.ReadAllText(Path.Combine(TestFolder, "RuntimeHost.exe.config")).Replace("127.0.0.1:8731/", "127.0.0.1:" + FreePort() + "/"));
            return file;
        }

        public string ConnectionString { get; private set; }

        public DatabaseAlias Alias { get; private set; }

        /// <summary>The address of the REST service, to which an operation's name is added.</summary>
        public string RestAddress { get; private set; }

        /// <summary>
        /// Calls an operation through OwsClient (028's OWSServiceClient on the OWSBasic endpoint): the
        /// lines it prints, the return value first, then the out parameters as name=value.
        /// </summary>
        public string[] Call(string operation, params object[] arguments)
        {
            int exit;
            string output = client.Run(Path.Combine(Folder, "OwsClient.exe"),
                new[] { operation }.Concat(arguments.Select(a => Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture))).ToArray(), out exit);
            Assert.True(exit == 0, output);
            return output.TrimEnd('\n').Split('\n');
        }

        /// <summary>
        /// Calls an operation of the form (systemOId, dbAlias, userId, ...) on alias OdinDb: its return
        /// code, and its message in result.
        /// </summary>
        public int Call(out string result, string operation, params object[] arguments)
        {
            string[] lines = Call(operation, new object[] { SystemOId, AliasName, OwsTests.User }.Concat(arguments).ToArray());
            result = string.Join("\n", lines.Skip(1)).Substring("result=".Length);
            return int.Parse(lines[0]);
        }

        /// <summary>The first column of the first row of a query, DBNull when it is NULL, null without a row.</summary>
        public object Value(string sql, params object[] values)
        {
            return Column(sql, values).FirstOrDefault();
        }

        /// <summary>The first column of each row of a query whose parameters are @p0, @p1, ...</summary>
        public List<object> Column(string sql, params object[] values)
        {
            using (var connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                var command = new SqlCommand(sql, connection);
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                var column = new List<object>();
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        column.Add(reader[0]);
                    }
                }
                return column;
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

        private static string Quote(string argument)
        {
            return "\"" + argument.Replace("\"", "\\\"") + "\"";
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static int Run(string program, string arguments, out string output)
        {
            var info = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
            using (var process = Process.Start(info))
            {
                string error = process.StandardError.ReadToEndAsync().Result;
                output = process.StandardOutput.ReadToEnd() + error;
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        public void Dispose()
        {
            host.StandardInput.WriteLine();
            if (!host.WaitForExit(20000))
            {
                host.Kill();
            }
            SqlConnection.ClearAllPools();
            Execute(server, "DROP DATABASE IF EXISTS [" + name + "]");
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// Runs a program's Main in the application domain it is made in, and gives back what it printed.
    /// </summary>
    public sealed class ProgramRunner : MarshalByRefObject
    {
        public string Run(string program, string[] arguments, out int exit)
        {
            var output = new StringWriter();
            Console.SetOut(output);
            Console.SetError(output);
            exit = AppDomain.CurrentDomain.ExecuteAssembly(program, arguments);
            return output.ToString();
        }

        /// <summary>
        /// Starts, stops and starts again the Basic service as the runtime does; the state of its host.
        /// </summary>
        public string StartStopStart()
        {
            using (var service = new OwsRuntimeServiceBasic())
            {
                service.StartService(new Repository());
                service.StopService();
                service.StartService(new Repository());
                string state = service.WcfServiceHost.State.ToString();
                service.StopService();
                return state;
            }
        }
    }

    /// <summary>
    /// The repository as CreateProcess asks it: every form, printer or channel reference is an item
    /// named after its object id.
    /// </summary>
    internal sealed class Repository : IRepositoryService, IRuntime
    {
        public IRepositoryService RepositoryService { get { return this; } }

        public RepositoryItem ObtainItem(RepositoryReference reference)
        {
            string id = reference.ItemOId ?? reference.ItemLabel;
            return new RepositoryItem(reference.ItemType) { ObjectId = id, ObjectName = "name of " + id };
        }

        public string ResolveVariables(string systemOId, string text) { throw new NotSupportedException(); }
        public SystemInfo GetSystemInfo(string systemOId) { throw new NotSupportedException(); }
        public ItemInfo GetItemInfo(RepositoryReference reference) { throw new NotSupportedException(); }
        public DatabaseAlias GetDatabaseAlias(RepositoryReference reference, bool decryptPassword) { throw new NotSupportedException(); }
        public Dictionary<string, string> GetLookupDictionary(RepositoryReference lookupTable) { throw new NotSupportedException(); }
        public string GetLookupValue(RepositoryReference lookupTable, string key) { throw new NotSupportedException(); }
        public IRepositorySystemManager RepositorySystemManager { get { throw new NotSupportedException(); } }
        public void SetClientUser(CalvetroUserInfo user) { throw new NotSupportedException(); }
    }
}
