/*
 * Runs ExecuteSQLScript.exe under mono to check its exit codes: 1 for bad arguments and 2 when
 * connecting to the server fails. It also calls DatabaseConnection's private static splitting
 * methods through reflection, to check how SQL Server and Oracle scripts are cut into batches
 * without needing a server. Run and Split are independent helpers, and no test shares state with
 * another.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Xunit;

namespace ExecuteSQLScript.Tests
{
    /// <summary>
    /// The program's arguments and failures, run from its start, and the script splitting that
    /// DatabaseConnection does before any batch reaches a server.
    /// </summary>
    public class ProgramTests
    {
        private static int Run(string arguments, out string output)
        {
            string exe = Path.Combine(Path.GetDirectoryName(typeof(ProgramTests).Assembly.Location), "ExecuteSQLScript.exe");
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
            };
            using (var process = Process.Start(info))
            {
                output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        private static string[] Split(string method, string script)
        {
            // The method must be non-public and static, and it must take the whole script as its
            // only argument. Carriage returns are removed so the expected batches can be written
            // with "\n" alone.
            var split = typeof(DatabaseConnection).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static);
            return ((IEnumerable<string>)split.Invoke(null, new object[] { script })).Select(b => b.Replace("\r", "")).ToArray();
        }

        [Theory]
        [InlineData("sqlserver x")]
        [InlineData("mysql x script.sql")]
        [InlineData("sqlserver x missing.sql")]
        public void BadArgumentsExitWithOne(string arguments)
        {
            string output;
            Assert.Equal(1, Run(arguments, out output));
        }

        [Fact]
        public void FailedConnectionExitsWithTwo()
        {
            // Port 0 lets the OS pick a free port, and stopping the listener at once frees it, so
            // the connection is most likely refused. Connect Timeout=5 bounds the wait.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string script = Path.GetTempFileName();
            File.WriteAllText(script, "PRINT 'x'\nGO\n");
            try
            {
                string output;
                Assert.Equal(2, Run("sqlserver \"Server=127.0.0.1," + port + ";User Id=sa;Password=x;Connect Timeout=5\" \"" + script + "\"", out output));
                Assert.DoesNotContain("Finished executing", output);
            }
            finally
            {
                File.Delete(script);
            }
        }

        [Fact]
        public void SqlServerScriptSplitsOnGoLinesOutsideComments()
        {
            // " go " with surrounding spaces ends the first batch, the commented "GO" does not,
            // and "Go" ends the second. The final, unterminated batch still comes back with a
            // trailing newline.
            string[] batches = Split("ExtractSqlServerCommands", "create table t (a int)\n go \n/* not a batch end:\nGO\n*/\ninsert into t values (1)\nGo\nprint 'done'");

            Assert.Equal(new[] { "create table t (a int)\n", "/* not a batch end:\nGO\n*/\ninsert into t values (1)\n", "print 'done'\n" }, batches);
        }

        [Fact]
        public void OracleScriptSplitsOnSlashLinesAndDropsSqlPlusLines()
        {
            string[] batches = Split("ExtractOracleCommands", "set serveroutput on\nbegin\n  dbms_output.put_line('a');\nend;\n/\ncommit;\ndisconnect;\nquit\n");

            // "set serveroutput on", "disconnect;" and "quit" are dropped, and "/" ends the PL/SQL
            // block. The text after "/" gives one empty batch, so "commit;" does not survive as a
            // command either.
            Assert.Equal(new[] { "begin\n  dbms_output.put_line('a');\nend;\n", "" }, batches);
        }
    }
}
