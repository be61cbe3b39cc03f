/*
 * Starts SignDocumentPack.exe under mono as a separate process against a server run inside the
 * test process on a free loopback port. It then checks the exit code, the id file and what the
 * server recorded. Each test instance gets its own server and a temp pack folder with five small
 * documents. Run writes the manifest, passes nine quoted arguments in a fixed order, drains both
 * output streams and returns the exit code.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace SignDocumentPack.Tests
{
    /// <summary>
    /// Runs SignDocumentPack.exe against the SignDoc stand-in, started in this process on
    /// 127.0.0.1, on a pack folder made for each test.
    /// </summary>
    public class SignDocumentPackTests : IDisposable
    {
        private const string Key = "test-key";
        private readonly string pack = Path.Combine(Path.GetTempPath(), "signdoc-" + Guid.NewGuid().ToString("N"));
        private readonly int port;
        private readonly SignDocServer.SignDocServer server;

        public SignDocumentPackTests()
        {
            // Port 0 has the system pick a free port; the listener is stopped right away so the
            // server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server = new SignDocServer.SignDocServer(port, Key);
            server.Start();
            Directory.CreateDirectory(Path.Combine(pack, "docs"));
            foreach (string name in new[] { "letter.docx", "letter.pdf", "terms.pdf", "annex.pdf", "mail.html" })
            {
                // Each file holds "content of" plus its name, so a test can tell which file was
                // uploaded.
                File.WriteAllText(Path.Combine(pack, "docs", name), "content of " + name);
            }
        }

        public void Dispose()
        {
            // Disposed before the folder goes; FailuresGiveTheirExitCodes has already disposed it
            // once.
            server.Dispose();
            Directory.Delete(pack, true);
        }

        private string IdFile
        {
            get { return Path.Combine(pack, "id.txt"); }
        }

        private int Run(string manifest, string packageId, string custom, string behaviour, string key = Key)
        {
            File.WriteAllText(Path.Combine(pack, "manifest.txt"), manifest);
            string exe = Path.Combine(Path.GetDirectoryName(typeof(SignDocumentPackTests).Assembly.Location), "SignDocumentPack.exe");
            // Argument order: program, server URL, key, package id, custom text, pack folder,
            // manifest name relative to it, id file, behaviour.
            string[] args = { exe, "http://127.0.0.1:" + port, key, packageId, custom, pack, "manifest.txt", IdFile, behaviour };
            var info = new ProcessStartInfo("mono", string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
            };
            using (var process = Process.Start(info))
            {
                // Output is read to the end and dropped; only the exit code is returned.
                process.StandardOutput.ReadToEnd();
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        /// <summary>
        /// Two "Cover letter" items and one "Terms"; the second Cover letter item is marked for
        /// email and lists only the HTML file.
        /// </summary>
        private const string Manifest = "# a pack\nitem=Cover letter\ndocument=docs/letter.pdf\ndocument=docs/letter.docx\nitem=Terms\ndocument=docs/terms.pdf\nitem=Cover letter\nchannel=email\ndocument=docs/mail.html\n";

        [Fact]
        public void SignsOneDocumentPerSlotAndWritesThePackageId()
        {
            // Expected: the id file holds PACK-1 and the package is scheduled with two documents.
            // Slot 0 takes letter.docx over letter.pdf, slot 1 takes terms.pdf, and the email item
            // adds none.
            Assert.Equal(0, Run(Manifest, "PACK-1", "", "createnew"));

            Assert.Equal("PACK-1", File.ReadAllText(IdFile));
            var package = server.Packages["PACK-1"];
            Assert.Equal(3, package.ApiVersion);
            Assert.True(package.Scheduled);
            Assert.Equal(new[] { "0:docs/letter.docx:docx", "1:docs/terms.pdf:pdf" }, package.Documents.Select(d => d.Id + ":" + d.FileName + ":" + d.Format));
            Assert.Equal("content of letter.docx", Encoding.UTF8.GetString(package.Documents[0].Content));
        }

        [Fact]
        public void ExistingPackageGetsANewIdUnlessOverwritten()
        {
            // A second run on an existing id with createnew gets the suffixed id PACK-1-1.
            Assert.Equal(0, Run(Manifest, "PACK-1", "", ""));
            Assert.Equal(0, Run(Manifest, "PACK-1", "", "createnew"));
            Assert.Equal("PACK-1-1", File.ReadAllText(IdFile));

            // Overwrite goes back to PACK-1, leaves two packages in all, and keeps the custom text
            // with its newline and tab unchanged.
            Assert.Equal(0, Run(Manifest, "PACK-1", "line 1\nline 2\tend", "overwrite"));

            Assert.Equal("PACK-1", File.ReadAllText(IdFile));
            Assert.Equal(2, server.Packages.Count);
            Assert.Equal(6, server.Packages["PACK-1"].ApiVersion);
            Assert.Equal("line 1\nline 2\tend", server.Packages["PACK-1"].Custom);
        }

        [Theory]
        [InlineData("item=Terms\ndocument=docs/terms.pdf\ndocument=docs/annex.pdf\n", 5)]
        [InlineData("item=Mail\ndocument=docs/mail.html\n", 4)]
        public void UnsignableSlotFailsBeforeAnyRequest(string manifest, int exitCode)
        {
            Assert.Equal(exitCode, Run(manifest, "PACK-1", "", ""));

            // Neither case may reach the server or write the id file.
            Assert.Empty(server.Packages);
            Assert.False(File.Exists(IdFile));
        }

        [Fact]
        public void FailedSchedulingRemovesThePackage()
        {
            // An email-only item is expected to end with 10 and leave no package and no id file
            // behind.
            Assert.Equal(10, Run("item=Mail\nchannel=email\ndocument=docs/mail.html\n", "PACK-1", "", ""));

            Assert.Empty(server.Packages);
            Assert.False(File.Exists(IdFile));
        }

        [Fact]
        public void FailuresGiveTheirExitCodes()
        {
            // A wrong key gives 10; once the server is down the program gives 6, and with the
            // behaviour "replace" it gives 1.
            Assert.Equal(10, Run(Manifest, "PACK-1", "", "", "wrong-key"));
            server.Dispose();
            Assert.Equal(6, Run(Manifest, "PACK-1", "", ""));
            Assert.Equal(1, Run(Manifest, "PACK-1", "", "replace"));
        }

        [Fact]
        public void AWrongArgumentCountKeepsTheApiKeyOutOfTheErrorOutput()
        {
            string exe = Path.Combine(Path.GetDirectoryName(typeof(SignDocumentPackTests).Assembly.Location), "SignDocumentPack.exe");
            // Only three arguments after the program path: the exit code must be 1, and the error
            // output must name the package id but not the key.
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" \"http://127.0.0.1:" + port + "\" \"" + Key + "\" PACK-1")
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
            };
            using (var process = Process.Start(info))
            {
                process.StandardOutput.ReadToEnd();
                string errorOutput = process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(1, process.ExitCode);
                Assert.Contains("PACK-1", errorOutput);
                Assert.DoesNotContain(Key, errorOutput);
            }
        }
    }
}
