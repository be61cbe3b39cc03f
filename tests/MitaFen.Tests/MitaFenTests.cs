using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using Xunit;

namespace MitaFen.Tests
{
    /// <summary>Starts the file-transfer stand-in on a free port with an empty store.</summary>
    public sealed class Server : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "MitaFen.Tests." + Guid.NewGuid().ToString("N"));
        public readonly string Url;
        private readonly FileTransferServer.FileTransferServer server;

        public Server()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new FileTransferServer.FileTransferServer(port, Path.Combine(Folder, "store"));
            Url = "http://127.0.0.1:" + port + "/";
        }

        public string Stored(string doc) => Path.Combine(Folder, "store", Uri.EscapeDataString(doc));

        public string LocalFile(string name, string text)
        {
            var path = Path.Combine(Folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    public class FileUtilTests : IClassFixture<Server>
    {
        private readonly Server server;

        public FileUtilTests(Server server) { this.server = server; }

        private FileUtil Control(string localFile)
        {
            var fileUtil = new FileUtil { LocationOnClient = localFile };
            fileUtil.AddAllowedFileExtension("Text", "txt");
            fileUtil.AddAllowedFileExtension("Documents", "pdf");
            return fileUtil;
        }

        [Fact]
        public void UploadWithinLimitIsStoredAndDownloadsToTheChosenPath()
        {
            using (var fileUtil = Control(server.LocalFile("within.txt", "small text")))
            {
                Assert.Equal(0, fileUtil.DoUploadLimited(server.Url + "upload", 1));
                Assert.Equal("small text", File.ReadAllText(server.Stored(fileUtil.LocationOnITPServer)));

                fileUtil.LocationOnClient = Path.Combine(server.Folder, "back.txt");
                Assert.Equal(0, fileUtil.DoDownLoad(server.Url + "download?doc=" + fileUtil.LocationOnITPServer));
                Assert.Equal("small text", File.ReadAllText(fileUtil.LocationOnClient));
            }
        }

        [Fact]
        public void UploadBeyondLimitIsRefusedBeforeSending()
        {
            using (var fileUtil = Control(server.LocalFile("large.pdf", new string('x', 1025))))
            {
                Assert.Equal(5, fileUtil.DoUploadLimited(server.Url + "upload?doc=large.pdf", 1));
                Assert.False(File.Exists(server.Stored("large.pdf")));
                Assert.Contains("too large", fileUtil.LastError);
            }
        }

        [Fact]
        public void UploadWithRefusedExtensionIsRefused()
        {
            using (var fileUtil = Control(server.LocalFile("tool.exe", "x")))
            {
                Assert.Equal(15, fileUtil.DoUploadLimited(server.Url + "upload?doc=tool.exe", 100));
                Assert.False(File.Exists(server.Stored("tool.exe")));
            }
        }

        [Fact]
        public void TransferErrorsAreReportedNotThrown()
        {
            using (var fileUtil = Control(Path.Combine(server.Folder, "nowhere.txt")))
            {
                Assert.Equal(7, fileUtil.DoUpload(server.Url + "upload"));
                Assert.Contains("nowhere.txt", fileUtil.LastError);

                Assert.Equal(7, fileUtil.DoDownLoad(server.Url + "download?doc=unknown"));
                Assert.Contains("404", fileUtil.LastError);
                Assert.False(File.Exists(fileUtil.LocationOnClient));
            }
        }
    }

    /// <summary>WordUtil needs a display (its hidden form); run under Xvfb.</summary>
    public class WordUtilTests : IClassFixture<Server>
    {
        private readonly Server server;

        public WordUtilTests(Server server) { this.server = server; }

        private WordUtil Control(string urlSuffix = "")
        {
            return new WordUtil
            {
                OLSUploadURL = server.Url + "upload" + urlSuffix,
                OLSDownloadURL = server.Url + "download" + urlSuffix,
                SuppressInteraction = true,
            };
        }

        [Fact]
        public void EditDownloadsTheDocumentThenReportsThatWordCannotBeHad()
        {
            var tempFolder = Path.Combine(Path.GetTempPath(), "ELRANEXActiveX");
            if (Directory.Exists(tempFolder))
                Directory.Delete(tempFolder, true);
            File.WriteAllText(server.Stored("Offer 1&2.docx"), "offer");
            using (var wordUtil = Control("?site=1"))
            {
                var readyError = 0;
                wordUtil.ReadyError += () => readyError++;

                Assert.False(wordUtil.Edit("Offer.docx", "Offer 1&2.docx"));

                Assert.Equal(1, readyError);
                Assert.Equal("offer", File.ReadAllText(Path.Combine(tempFolder, "Offer 1&2.docx")));
                Assert.DoesNotContain("download", wordUtil.LastError, StringComparison.OrdinalIgnoreCase);
                Assert.True(wordUtil.IsDocumentClosed);
            }
        }

        [Fact]
        public void EditOfAMissingDocumentReportsTheDownload()
        {
            using (var wordUtil = Control())
            {
                Assert.False(wordUtil.Edit("Gone.docx", "Gone.docx"));
                Assert.Contains("download?doc=Gone.docx", wordUtil.LastError);
            }
        }

        [Fact]
        public void UploadDocumentPutsTheLatestDocumentUnderItsOriginalLocation()
        {
            var local = server.LocalFile("edited.docx", "edited text");
            using (var wordUtil = Control("?site=1"))
            {
                Assert.False(wordUtil.UploadDocument());
                Assert.Equal("No current Word document", wordUtil.LastError);

                // Word opened and saved the document: the control now holds it as its latest one.
                var type = typeof(WordUtil).Assembly.GetType("MitaFen.OpenWordDocument");
                var document = FormatterServices.GetUninitializedObject(type);
                type.GetProperty("OriginalLocation").SetValue(document, "Offer 1&2.docx");
                type.GetProperty("LocalFileName").SetValue(document, local);
                typeof(WordUtil).GetField("latestWordDoc", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(wordUtil, document);
                wordUtil.DeleteAfterUpload = true;

                Assert.True(wordUtil.UploadDocument());
                Assert.Equal("edited text", File.ReadAllText(server.Stored("Offer 1&2.docx")));
                Assert.False(File.Exists(local));
            }
        }

        [Fact]
        public void OnlyEnglishMessagesAreSupported()
        {
            using (var wordUtil = Control())
            {
                wordUtil.Language = "En";
                Assert.Throws<ArgumentException>(() => wordUtil.Language = "De");
                Assert.Equal("En", wordUtil.Language);
            }
        }
    }
}
