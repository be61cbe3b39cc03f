using System.Diagnostics;
using Xunit;

namespace CheckDatabase.Tests
{
    public class ProgramTests
    {
        private static int Run(string arguments)
        {
            var info = new ProcessStartInfo("mono", "CheckDatabase.exe " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
            };
            using (var process = Process.Start(info))
            {
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        [Theory]
        [InlineData("/?")]
        [InlineData("/permissions /databasetype=sqlserver")]
        public void UsageErrorsExitWithTwo(string arguments)
        {
            Assert.Equal(2, Run(arguments));
        }
    }
}
