/*
 * Tests the file-handling classes without a database, each test in its own GUID-named temp folder
 * that the constructor creates and Dispose deletes recursively. Importer tests write process XML
 * under work/import and initialize a ProcessFileImporter with its database flag off. They then
 * follow the renames it makes on the process file: to .imp when it claims the file, to .err when
 * the import fails. They also check what CleanupProcess removes afterwards. The remaining tests
 * call the print communication id scan, the configuration check and the job file cleaner directly,
 * on files they write themselves.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using IxleRen.Common.SystemFramework;
using IxleRen.Odin.Types;
using Xunit;

namespace IxleRen.Odin.BusinessFacade.Tests
{
    /// <summary>
    /// 023's file jobs that need no database: the process file importer without import tickets,
    /// the print communication id scan, the configuration check and the job file cleaner.
    /// </summary>
    public class NonDatabaseTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a separate folder and no
        /// two tests share files.
        /// </summary>
        private readonly string work = Path.Combine(Path.GetTempPath(), "odin_files_" + Guid.NewGuid().ToString("N"));

        public NonDatabaseTests()
        {
            Directory.CreateDirectory(work);
        }

        public void Dispose()
        {
            if (Directory.Exists(work)) Directory.Delete(work, true);
        }

        /// <summary>
        /// Writes name.xml into work/import, creating the folder on first use, and returns its full
        /// path; the document folder of the same name is left to the caller.
        /// </summary>
        private string WriteProcessFile(string name, string content)
        {
            string path = Path.Combine(work, "import", name + ".xml");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        /// <summary>
        /// Documents go to work/documents; false with a null alias is accepted, while true with a
        /// null alias throws DbAliasIsMissing, as ImporterNeedsInitialize shows.
        /// </summary>
        private ProcessFileImporter CreateImporter()
        {
            var importer = new ProcessFileImporter();
            importer.Initialize(Path.Combine(work, "documents"), false, null);
            return importer;
        }

        [Fact]
        public void ImporterClaimsAGoodProcessFileAsImpAndCleansUpAfterTheImport()
        {
            string id = Guid.NewGuid().ToString("B");
            WriteProcessFile("P1", "<process id=\"" + id + "\" title=\"T\"><docs><doc filename=\"a.pdf\" docname=\"A\" /></docs></process>");
            Directory.CreateDirectory(Path.Combine(work, "import", "P1"));
            File.WriteAllText(Path.Combine(work, "import", "P1", "a.pdf"), "%PDF");

            using (var importer = CreateImporter())
            {
                // The import folder is passed as both arguments; the expected source path below
                // shows the documents are looked up in the folder named after the process file,
                // work/import/P1.
                ProcessData process = importer.SearchAndImportProcessFile(Path.Combine(work, "import"), Path.Combine(work, "import"));

                Assert.Equal(id, process.Id);
                Assert.Equal(Path.Combine(work, "import", "P1", "a.pdf"), process.Documents[0].FullSourceFilePath);
                // Claiming renames P1.xml to P1.imp, which is why the second search below finds
                // nothing and returns null.
                Assert.True(File.Exists(Path.Combine(work, "import", "P1.imp")));
                Assert.False(File.Exists(Path.Combine(work, "import", "P1.xml")));
                // no further process file waits
                Assert.Null(importer.SearchAndImportProcessFile(Path.Combine(work, "import"), Path.Combine(work, "import")));

                // Passing true removes both the .imp file and the P1 document folder, as the
                // checks after the using block confirm.
                importer.CleanupProcess(process, true);
            }
            Assert.False(File.Exists(Path.Combine(work, "import", "P1.imp")));
            Assert.False(Directory.Exists(Path.Combine(work, "import", "P1")));
        }

        [Fact]
        public void ImporterRenamesABadProcessFileToErr()
        {
            // The XML is cut off inside the doc element, so parsing fails.
            string file = WriteProcessFile("Bad", "<process id=\"{1}\"><docs><doc filename=\"a.pdf\"");

            using (var importer = CreateImporter())
            {
                // The failure surfaces as InvalidOperationException, and the importer records the
                // renamed .err path in LastErrorProcessFile.
                Assert.Throws<InvalidOperationException>(() => importer.ImportProcessFile(file, Path.Combine(work, "import", "Bad")));
                Assert.Equal(Path.Combine(work, "import", "Bad.err"), importer.LastErrorProcessFile);
            }
            Assert.True(File.Exists(Path.Combine(work, "import", "Bad.err")));
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void ImporterRejectsAProcessWhoseDocumentIsMissingOrOutsideItsFolder()
        {
            string missing = WriteProcessFile("P2", "<process id=\"{2}\"><docs><doc filename=\"gone.pdf\" /></docs></process>");
            string outside = WriteProcessFile("P3", "<process id=\"{3}\"><docs><doc filename=\"../P2.err\" /></docs></process>");
            // P3's document folder exists, so its failure can only come from the filename.
            Directory.CreateDirectory(Path.Combine(work, "import", "P3"));

            using (var importer = CreateImporter())
            {
                var e = Assert.Throws<InvalidOperationException>(() => importer.ImportProcessFile(missing, Path.Combine(work, "import", "P2")));
                // The InvalidOperationException wraps an OdinBusinessFacadeException whose Token
                // names the cause.
                Assert.Equal("FileNotFound", ((OdinBusinessFacadeException)e.InnerException).Token);
                // This runs after the first call has renamed P2.xml to P2.err, so ../P2.err points
                // at a file that exists; only the rule that a document must lie inside its folder
                // can reject it.
                e = Assert.Throws<InvalidOperationException>(() => importer.ImportProcessFile(outside, Path.Combine(work, "import", "P3")));
                Assert.Equal("FileNotFound", ((OdinBusinessFacadeException)e.InnerException).Token);
            }
            Assert.True(File.Exists(Path.Combine(work, "import", "P2.err")));
            Assert.True(File.Exists(Path.Combine(work, "import", "P3.err")));
        }

        [Fact]
        public void ImporterNeedsInitialize()
        {
            using (var importer = new ProcessFileImporter())
            {
                // Without Initialize, a search throws even on an existing folder.
                Assert.Throws<InvalidOperationException>(() => importer.SearchAndImportProcessFile(work, work));
            }
            Assert.Equal("BaseDestinationDirectoryIsMissing",
                Assert.Throws<OdinBusinessFacadeException>(() => new ProcessFileImporter().Initialize(null, false, null)).Token);
            Assert.Equal("DbAliasIsMissing",
                Assert.Throws<OdinBusinessFacadeException>(() => new ProcessFileImporter().Initialize(work, true, null)).Token);
        }

        [Fact]
        public void ExtractPrintCommunicationIdReadsOnlyTheProcessTag()
        {
            var trace = CalvetroTraceSourceFactory.GetTraceSource("odin");
            // The attribute sits on the second line of the process tag, after an XML declaration,
            // so the scan must read past the first line.
            string spread = WriteProcessFile("S1", "<?xml version=\"1.0\"?>\n<process id=\"{1}\"\n  printcommunicationid=\"4711\" title=\"T\">\n<docs /></process>");
            string inDocument = WriteProcessFile("S2", "<process id=\"{1}\">\n<docs><doc printcommunicationid=\"12\" /></docs></process>");

            // The id comes back as a long; an id found only on a doc element, and a file that does
            // not exist, both give null instead of an exception.
            Assert.Equal(4711L, ScanProcessFile.ExtractPrintCommunicationId(spread, trace));
            Assert.Null(ScanProcessFile.ExtractPrintCommunicationId(inDocument, trace));
            Assert.Null(ScanProcessFile.ExtractPrintCommunicationId(Path.Combine(work, "none.xml"), trace));
        }

        [Fact]
        public void ConfigurationCheckReportsEachFolderAndTheResult()
        {
            // Without settings the temporary folder is <temp>/odin and no destination folder is set.
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "odin"));

            XmlDocument report;
            // Check returns the overall result and passes the XML report back through the out
            // parameter.
            bool success = new ConfigurationTester().Check(out report);

            // A failed result is expected together with a successful file delete in the temp
            // folder and an empty 'dest' entry that is reported as not existing.
            Assert.False(success);
            Assert.Equal("InstallationCheck", report.DocumentElement.Name);
            Assert.Equal("Failed", report.DocumentElement["TestResult"].InnerText);
            string text = report.DocumentElement.InnerText;
            Assert.Contains("successfully deleted the file", text);
            Assert.Contains("configured dir for entry 'dest' is ''", text);
            Assert.Contains("doesn't exist", text);
        }

        [Fact]
        public void JobFileCleanerDeletesTheFilesAndTheEmptyFolders()
        {
            // Four nested folders under work/dest let the empty-folder sweep be checked; the file
            // in work/dest/a/b keeps that folder in place.
            string folder = Path.Combine(work, "dest", "a", "b", "c", "d");
            Directory.CreateDirectory(folder);
            string document = Path.Combine(folder, "1.pdf"), rendition = Path.Combine(work, "1.xps"), passThrough = Path.Combine(folder, "1.txt");
            string kept = Path.Combine(work, "dest", "a", "b", "2.pdf");
            foreach (string f in new[] { document, rendition, passThrough, kept }) File.WriteAllText(f, "x");

            var cleaner = new OdinJobFileCleaner();
            // With "virtual" as the document path, the rendition file is still present afterwards.
            cleaner.DeleteJobFiles(1, "virtual", rendition, null, passThrough);
            Assert.True(File.Exists(rendition));
            // Called again with real paths, the three files are deleted; DeleteEmptyDirectories
            // then removes d and c, which are now empty.
            cleaner.DeleteJobFiles(1, document, rendition, null, passThrough);
            cleaner.DeleteEmptyDirectories();

            Assert.False(File.Exists(document) || File.Exists(rendition) || File.Exists(passThrough));
            Assert.False(Directory.Exists(Path.Combine(work, "dest", "a", "b", "c")));
            // the folder that still holds a file stays
            Assert.True(File.Exists(kept));
        }
    }
}
