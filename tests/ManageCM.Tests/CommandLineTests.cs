/*
 * Runs the management program's commands that need no database and checks their exit codes and the
 * text they write to standard output or error. One test covers argument validation. Another serves
 * HTTP from a local listener and records which reload URLs are called, and in what order. The last
 * prepares web.xml, an ini file and a registry key, then checks that the shared resource location
 * is reported and rewritten in both files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Win32;
using Xunit;

namespace ManageCM.Tests
{
    /// <summary>
    /// The commands that need no database.
    /// </summary>
    public class CommandLineTests
    {
        [Fact]
        public void Wrong_command_lines_show_the_usage_and_exit_with_2()
        {
            using (var sandbox = new Sandbox())
            {
                // With no command, the usage goes to standard error and the exit code is 2.
                Result result = sandbox.Run();
                Assert.Equal(2, result.ExitCode);
                Assert.Contains("Usage: ManageCM <command> <options>", result.Error);

                // The hyphen in a-b makes the partner value fail the alphanumeric check, which is
                // a usage error.
                result = sandbox.Run("/CreatePartner", "/partner=a-b", "/user=u", "/password=p");
                Assert.Equal(2, result.ExitCode);
                Assert.Contains("The value 'a-b' is not alpha numerical", result.Error);

                // 7-3, whose first number is larger than its second, is rejected as an instance
                // range.
                result = sandbox.Run("/RegisterInstance", "/host=h", "/instance=7-3", "/user=u", "/password=p");
                Assert.Equal(2, result.ExitCode);
                Assert.Contains("Invalid Instance range 7-3", result.Error);
            }
        }

        [Fact]
        public void ReloadConfiguration_calls_every_url_and_stops_at_a_failing_one()
        {
            // Binding to port 0 lets the system pick a free port. The probe is stopped at once so
            // that HttpListener can take the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string site = string.Format("http://127.0.0.1:{0}/", port);
            var requests = new List<string>();
            var listener = new HttpListener();
            listener.Prefixes.Add(site);
            listener.Start();
            // Handles requests one at a time and answers 500 for /broken and 200 for any other
            // path. Closing the listener makes GetContext throw one of the two caught exceptions,
            // which ends the loop.
            var server = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        // The lock is needed because the test thread reads the list while this
                        // thread appends to it.
                        lock (requests) requests.Add(context.Request.Url.AbsolutePath);
                        context.Response.StatusCode = context.Request.Url.AbsolutePath == "/broken" ? 500 : 200;
                        context.Response.Close();
                    }
                }
                catch (HttpListenerException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true };
            server.Start();
            try
            {
                // ReloadURLs separates URLs with ';'. Both answer 200, so the command exits with
                // 0.
                using (var sandbox = new Sandbox(new Dictionary<string, string> { { "ReloadURLs", site + "cm/reload;" + site + "ui/reload" } }))
                {
                    Result result = sandbox.Run("/ReloadConfiguration");
                    Assert.True(result.ExitCode == 0, result.ToString());
                    Assert.Contains("Successfully reloaded configuration", result.Out);
                }
                // The first URL answers 500, so the command exits with 1 and names that URL on
                // standard error.
                using (var sandbox = new Sandbox(new Dictionary<string, string> { { "ReloadURLs", site + "broken;" + site + "never" } }))
                {
                    Result result = sandbox.Run("/ReloadConfiguration");
                    Assert.Equal(1, result.ExitCode);
                    Assert.Contains("Failed to reload configuration on '" + site + "broken'", result.Error);
                }
                // Requests from both runs land in one list; /never is missing, which shows the
                // second run stopped at /broken.
                lock (requests) Assert.Equal(new[] { "/cm/reload", "/ui/reload", "/broken" }, requests);
            }
            finally
            {
                // Closing in finally also ends the server thread when an assertion has failed.
                listener.Close();
            }
        }

        [Fact]
        public void SetSharedResource_changes_web_xml_and_the_deployment_configuration()
        {
            using (var sandbox = new Sandbox())
            {
                // web.xml uses this namespace, so every element must carry it for the names to
                // match.
                XNamespace ns = "http://java.sun.com/xml/ns/j2ee";
                string webXml = sandbox.PathOf("webapp/WEB-INF/web.xml");
                Directory.CreateDirectory(Path.GetDirectoryName(webXml));
                // An unrelated context-param comes first and SharedResourceLocation second; only
                // the second one's value should change.
                new XElement(ns + "web-app",
                    new XElement(ns + "context-param", new XElement(ns + "param-name", "Other"), new XElement(ns + "param-value", "x")),
                    new XElement(ns + "context-param", new XElement(ns + "param-name", "SharedResourceLocation"), new XElement(ns + "param-value", @"C:\old\"))).Save(webXml);
                string ini = sandbox.PathOf("deployment.ini");
                // Only the ContractManager section's key should change. The Other section's key of
                // the same name must stay 'keep', and the CRLF line endings must survive.
                File.WriteAllText(ini, "[ContractManager]\r\nSharedResourceLocation=C:\\old\\\r\nPort=8080\r\n[Other]\r\nSharedResourceLocation=keep\r\n");
                // The installation's key, in the registry of the sandbox (Mono keeps it in files).
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", sandbox.PathOf("registry"));
                // The subkey name ends with the DatabaseVersionSuffix setting. Its
                // DeploymentConfiguration value tells the program where the ini file is.
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).CreateSubKey(@"SOFTWARE\Dorvivio\Package\" + Sandbox.Setting("DatabaseVersionSuffix")))
                    key.SetValue("DeploymentConfiguration", ini);

                // Without /folder, the command only reports the current value.
                Result result = sandbox.Run("/SetSharedResource");
                Assert.True(result.ExitCode == 0, result.ToString());
                Assert.Contains(@"Shared Resource Location is currently 'C:\old\'.", result.Out);

                // A folder given without a trailing backslash is stored with one.
                result = sandbox.Run("/SetSharedResource", @"/folder=D:\shared");
                Assert.True(result.ExitCode == 0, result.ToString());
                // ElementsAfterSelf().Single() picks the second context-param and requires that no
                // third one was added.
                Assert.Equal(@"D:\shared\", (string)XElement.Load(webXml).Element(ns + "context-param").ElementsAfterSelf().Single().Element(ns + "param-value"));
                Assert.Equal("[ContractManager]\r\nSharedResourceLocation=D:\\shared\\\r\nPort=8080\r\n[Other]\r\nSharedResourceLocation=keep\r\n", File.ReadAllText(ini));

                // d:\SHARED\ differs from the stored D:\shared\ only in case, and the command
                // reports no change for it.
                Assert.Contains("No change required.", sandbox.Run("/SetSharedResource", @"/folder=d:\SHARED\").Out);
            }
        }
    }
}
