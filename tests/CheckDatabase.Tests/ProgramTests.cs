/*
 * Runs CheckDatabase.exe under mono as a child process and checks only its exit code and standard
 * error. Malformed or incomplete command lines (a help request, a missing connection string, a
 * missing check choice, an unsupported database type) must exit with 2. A connection that cannot
 * be made must exit with 1 and name the failing database type on standard error.
 */
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace CheckDatabase.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// The executable is expected next to the test assembly, and the arguments are appended as
        /// given, so each test quotes any value that contains spaces itself.
        /// </summary>
        private static int Run(string arguments, out string error)
        {
            string exe = Path.Combine(Path.GetDirectoryName(typeof(ProgramTests).Assembly.Location), "CheckDatabase.exe");
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
            };
            using (var process = Process.Start(info))
            {
                // Reading standard error to its end blocks until the child closes that stream, so
                // the text is complete before the exit code is read.
                error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        [Theory]
        [InlineData("/?")]
        [InlineData("/permissions /databasetype=sqlserver")]
        [InlineData("/permissions /databasetype=sqlserver /connectionstring=x /outputmanagement")]
        [InlineData("/schema /databasetype=db2 /connectionstring=x")]
        public void UsageErrorsExitWithTwo(string arguments)
        {
            string error;
            Assert.Equal(2, Run(arguments, out error));
        }

        [Fact]
        public void FailedConnectionExitsWithOneAndPrintsTheCause()
        {
            // Binding to port 0 lets the system pick a free port, and stopping the listener at
            // once leaves that port with nothing listening, so the connection attempt fails
            // quickly; Connect Timeout=5 bounds the wait if it does not.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            string error;
            // The connection string contains spaces ("User Id"), so the whole /connectionstring
            // switch is wrapped in quotes to reach the program as one argument.
            int exitCode = Run("/permissions /databasetype=sqlserver \"/connectionstring=Server=127.0.0.1," + port + ";User Id=sa;Password=x;Connect Timeout=5\" /outputmanagement /runtime", out error);

            Assert.Equal(1, exitCode);
            Assert.Contains("Error while connecting to sqlserver database", error);
        }
    }
}
