/*
 * Each test builds a fresh Sandbox, adds request files and runs components one stage at a time by
 * component folder and command string. It then checks the rows and files those stages leave
 * behind. A later stage works on what the earlier ones left, so each test repeats the stages
 * before the one it checks. Some tests write rows or files directly, or change them with SQL, to
 * reach a state no stage produces. Failure cases use the Run overload that returns the exit code
 * and captures the output.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xunit;

namespace IxleRen.CCM.Tests
{
    /// <summary>
    /// Each component of 019 run from examples/RuntimeHost on a request of its own, in pipeline
    /// order, with the rows and files it leaves read back.
    /// </summary>
    public class PipelineTests
    {
        [Fact]
        public void RegisterRequest_StoresTheRequestAndRegistersItAsWaiting()
        {
            using (var sandbox = new Sandbox())
            {
                // AddRequest puts the file under work/requests with the given name and reference,
                // and the file's correspondence carries the reference prefixed with COR-. Later
                // tests assert these values, for example at 46 and 58.
                sandbox.AddRequest("req1.xml", "REQ-1");
                sandbox.Run("registration", "RegisterRequest");

                Assert.Equal(0, Convert.ToInt32(sandbox.Value("SELECT REQ_STATUS FROM REQUEST")));
                // After RegisterRequest alone REQ_EXPECTED_CORRS is -1. RegisterFile and
                // ProcessRequest read the request and leave 1 for its one correspondence.
                Assert.Equal(-1, Convert.ToInt32(sandbox.Value("SELECT REQ_EXPECTED_CORRS FROM REQUEST")));
                long id = Convert.ToInt64(sandbox.Value("SELECT REQ_ID FROM REQUEST"));
                // The file must have left the requests folder. Its stored copy may sit in any
                // subfolder of storage/Requests, hence the recursive search, but there must be
                // exactly one.
                Assert.Empty(Directory.GetFiles(Path.Combine(sandbox.Folder, "work", "requests")));
                string stored = Directory.GetFiles(Path.Combine(sandbox.Folder, "work", "storage", "Requests"), "*.xml", SearchOption.AllDirectories).Single();
                // The stored name is built from the generated id, so id 1 gives Request1.xml.
                Assert.Equal("Request" + id + ".xml", Path.GetFileName(stored));
                Assert.Contains("REQ-1", File.ReadAllText(stored));
            }
        }

        [Fact]
        public void RegisterFile_RegistersTheRequestWithItsCorrespondences()
        {
            using (var sandbox = new Sandbox())
            {
                sandbox.AddRequest("req1.xml", "REQ-1");
                // RegisterFile registers and reads the request in one run. The reference, count
                // and correspondence row checked below are present without ProcessRequest, with
                // REC_STATUS at 0.
                sandbox.Run("registration", "RegisterFile");

                Assert.Equal("REQ-1", sandbox.Value("SELECT REQ_REFERENCE FROM REQUEST"));
                Assert.Equal(1, Convert.ToInt32(sandbox.Value("SELECT REQ_EXPECTED_CORRS FROM REQUEST")));
                Assert.Equal("COR-REQ-1", sandbox.Value("SELECT REC_REFERENCE FROM REGISTERED_CORRESPONDENCE"));
                Assert.Equal(0, Convert.ToInt32(sandbox.Value("SELECT REC_STATUS FROM REGISTERED_CORRESPONDENCE")));
            }
        }

        [Fact]
        public void RegisterFile_MovesAMalformedRequestToTheErrorFolderWithItsLog()
        {
            using (var sandbox = new Sandbox())
            {
                sandbox.AddRequest("bad.xml", "REQ-1");
                string file = Path.Combine(sandbox.Folder, "work", "requests", "bad.xml");
                // Removing the correspondence's Reference attribute from the file on disk makes it
                // fail validation while the XML stays well formed.
                File.WriteAllText(file, File.ReadAllText(file).Replace(" Reference=\"COR-REQ-1\"", string.Empty));

                string output;
                // The out overload returns the exit code, 1 for this failure, and captures the
                // output.
                Assert.Equal(1, sandbox.Run("registration", "RegisterFile", out output));

                string errors = Path.Combine(sandbox.Folder, "work", "errors");
                // The error copy keeps the base name plus a suffix, so only the bad_*.xml pattern
                // is fixed. Its log sits beside it, named as the full file name followed by
                // _log.txt.
                string moved = Directory.GetFiles(errors, "bad_*.xml").Single();
                Assert.Contains("Required attribute 'Reference' does not exist", File.ReadAllText(moved + "_log.txt"));
                Assert.False(File.Exists(file));
                // A rejected file leaves no REQUEST row behind.
                Assert.Equal(0, Convert.ToInt32(sandbox.Value("SELECT COUNT(*) FROM REQUEST")));
            }
        }

        [Fact]
        public void ProcessRequest_RegistersTheCorrespondencesOfTheRequest()
        {
            using (var sandbox = new Sandbox())
            {
                sandbox.AddRequest("req1.xml", "REQ-1");
                sandbox.Run("registration", "RegisterRequest");
                // ProcessRequest works on the request stored by RegisterRequest and moves
                // REQ_STATUS from 0 to 2.
                sandbox.Run("application", "ProcessRequest");

                Assert.Equal(2, Convert.ToInt32(sandbox.Value("SELECT REQ_STATUS FROM REQUEST")));
                Assert.Equal("REQ-1", sandbox.Value("SELECT REQ_REFERENCE FROM REQUEST"));
                Assert.Equal(1, Convert.ToInt32(sandbox.Value("SELECT REQ_EXPECTED_CORRS FROM REQUEST")));
                Assert.Equal("COR-REQ-1", sandbox.Value("SELECT REC_REFERENCE FROM REGISTERED_CORRESPONDENCE WHERE REC_STATUS = 0"));
                // REC_DATA_BACKBONE keeps data read from the request, here the customer number
                // 1815 that the composed letter prints at 127.
                Assert.Contains("1815", (string)sandbox.Value("SELECT REC_DATA_BACKBONE FROM REGISTERED_CORRESPONDENCE"));
            }
        }

        [Fact]
        public void ProcessRequest_PutsARequestThatDoesNotParseInError()
        {
            using (var sandbox = new Sandbox())
            {
                sandbox.AddRequest("req1.xml", "REQ-1");
                string file = Path.Combine(sandbox.Folder, "work", "requests", "req1.xml");
                // The name is changed on disk before registration, so the stored copy that
                // ProcessRequest parses carries Unknown.
                File.WriteAllText(file, File.ReadAllText(file).Replace("Name=\"Welcome\"", "Name=\"Unknown\""));
                sandbox.Run("registration", "RegisterRequest");

                string output;
                // The failure shows in exit code 1 and, below, in REQ_STATUS 3 with the stored
                // message and no correspondence rows.
                Assert.Equal(1, sandbox.Run("application", "ProcessRequest", out output));

                Assert.Equal(3, Convert.ToInt32(sandbox.Value("SELECT REQ_STATUS FROM REQUEST")));
                Assert.Contains("Failed to parse request file", (string)sandbox.Value("SELECT REQ_ERROR_MESSAGE FROM REQUEST"));
                Assert.Equal(0, Convert.ToInt32(sandbox.Value("SELECT COUNT(*) FROM REGISTERED_CORRESPONDENCE")));
            }
        }

        [Fact]
        public void CommunicateCorrespondence_ComposesThePackAndQueuesThePrintCommunication()
        {
            using (var sandbox = new Sandbox())
            {
                sandbox.AddRequest("req1.xml", "REQ-1");
                sandbox.Run("registration", "RegisterRequest");
                sandbox.Run("application", "ProcessRequest");
                // Composition takes the correspondence left at status 0 by ProcessRequest.
                // Afterwards that row is at 2 and a print communication waits at status 0 on
                // channel CH.Post.
                sandbox.Run("communication", "CommunicateCorrespondence");

                Assert.Equal(2, Convert.ToInt32(sandbox.Value("SELECT REC_STATUS FROM REGISTERED_CORRESPONDENCE")));
                Assert.Equal("CH.Post", sandbox.Value("SELECT PC_CHANNEL_OID FROM PRINT_COMMUNICATION WHERE PC_STATUS = 0"));
                Assert.Equal("Letter", sandbox.Value("SELECT PCD_SLOT_NAME FROM PRINT_COMM_DOC"));
                Assert.Equal(1, Convert.ToInt32(sandbox.Value("SELECT REQ_EXPECTED_COMMS FROM REQUEST")));
                // PCR_FILEPATH is relative to work/storage, unlike ODJ_FILENAME at 147, which is
                // checked as it stands.
                string xps = Path.Combine(sandbox.Folder, "work", "storage", (string)sandbox.Value("SELECT PCR_FILEPATH FROM PRINT_COMM_DOC_REP"));
                using (ZipArchive package = ZipFile.OpenRead(xps))
                using (Stream page = package.GetEntry("Documents/1/Pages/1.fpage").Open())
                {
                    // The XPS package is a zip. Each child of the first fixed page's root gives
                    // its UnicodeString, one string per text run in page order, so text[0] is the
                    // greeting.
                    var text = XDocument.Load(page).Root.Elements().Select(g => (string)g.Attribute("UnicodeString")).ToList();
                    Assert.Equal("Welcome, Ada Lovelace", text[0]);
                    Assert.Contains("Your customer number is 1815.", text);
                }
            }
        }

        [Fact]
        public void DeliverCommunication_CreatesTheOdinProcessAndJobForPrinting()
        {
            using (var sandbox = new Sandbox())
            {
                sandbox.AddRequest("req1.xml", "REQ-1");
                sandbox.Run("registration", "RegisterRequest");
                sandbox.Run("application", "ProcessRequest");
                sandbox.Run("communication", "CommunicateCorrespondence");
                // Print delivery moves the communication from PC_STATUS 0 to 2. It creates an ODIN
                // process at state 0 for communication id 1 and a job on form A4 named after the
                // Letter slot.
                sandbox.Run("printdelivery", "DeliverCommunication");

                Assert.Equal(2, Convert.ToInt32(sandbox.Value("SELECT PC_STATUS FROM PRINT_COMMUNICATION")));
                Assert.Equal(0, Convert.ToInt32(sandbox.Value("SELECT ODP_STATE FROM ODIN_PROCESS WHERE ODP_COMM_ID = 1")));
                Assert.Equal("A4", sandbox.Value("SELECT ODJ_FORM_NAME FROM ODIN_JOB"));
                Assert.Equal("Letter", sandbox.Value("SELECT ODJ_DOCNAME FROM ODIN_JOB"));
                // File.Exists gets ODJ_FILENAME unchanged, so the stored value must be a full path
                // or one relative to the test's working directory.
                Assert.True(File.Exists((string)sandbox.Value("SELECT ODJ_FILENAME FROM ODIN_JOB")));
            }
        }

        [Fact]
        public void ElectronicDelivery_HandsThePackToCcmCoreAccountsItAndGarbageCollectionRemovesTheRequest()
        {
            using (var sandbox = new Sandbox())
            {
                // The third argument gives the channel, reported as channel=Email below. The other
                // tests omit it and end on CH.Post.
                sandbox.AddRequest("req1.xml", "REQ-1", "Email");
                sandbox.Run("registration", "RegisterRequest");
                sandbox.Run("application", "ProcessRequest");
                sandbox.Run("communication", "CommunicateCorrespondence");
                // Electronic delivery leaves the communication in E_COMMUNICATION at status 2 and
                // hands its files to a folder named after its id.
                sandbox.Run("electronicdelivery", "DeliverCommunication");

                long id = Convert.ToInt64(sandbox.Value("SELECT EC_ID FROM E_COMMUNICATION WHERE EC_STATUS = 2"));
                Assert.Equal(1, Convert.ToInt32(sandbox.Value("SELECT REQ_DISTRIBUTED_COMMS FROM REQUEST")));
                // For EC_ID 1 the folder is delivered/bom_deliver_electronic_communication_1. It
                // holds delivery.txt with key=value lines and documentpack.zip with its manifest.
                string delivered = Path.Combine(sandbox.Folder, "delivered", "bom_deliver_electronic_communication_" + id);
                Assert.Contains("channel=Email", File.ReadAllLines(Path.Combine(delivered, "delivery.txt")));
                using (ZipArchive pack = ZipFile.OpenRead(Path.Combine(delivered, "documentpack.zip")))
                {
                    Assert.NotNull(pack.GetEntry("manifest.xml"));
                }
                // accounting.txt gets one line for the communication, keyed by correspondence
                // reference and Main, then one line closing the request with its count and result.
                Assert.Equal(new[] { "communication COR-REQ-1/Main channel=Email", "request REQ-1 communications=1 success=True" },
                    File.ReadAllLines(Path.Combine(sandbox.Folder, "accounting.txt")));

                // Garbage collection then removes the finished request together with its
                // electronic communication.
                sandbox.Run("garbagecollection", "CleanUpAndAccount");
                Assert.Equal(0, Convert.ToInt32(sandbox.Value("SELECT COUNT(*) FROM REQUEST")));
                Assert.Equal(0, Convert.ToInt32(sandbox.Value("SELECT COUNT(*) FROM E_COMMUNICATION")));
            }
        }
    
        [Fact]
        public void CleanUpAndAccount_RemovesARequestWhoseCommunicationWasAbandonedUnfinished()
        {
            using (var sandbox = new Sandbox())
            {
                sandbox.AddRequest("req1.xml", "REQ-1");
                sandbox.Run("registration", "RegisterRequest");
                sandbox.Run("application", "ProcessRequest");
                sandbox.Run("communication", "CommunicateCorrespondence");
                // SQL, not a stage, puts the print communication at status 3 with an abandon time,
                // and the request counts one abandoned communication.
                sandbox.Execute("UPDATE PRINT_COMMUNICATION SET PC_STATUS = 3, PC_ABANDONED_AT = GETUTCDATE()");
                sandbox.Execute("UPDATE REQUEST SET REQ_ABANDONED_COMMS = 1");

                // CleanUpAndAccount must take the abandoned communication as closing the request
                // and delete both rows.
                sandbox.Run("garbagecollection", "CleanUpAndAccount");

                Assert.Equal(0, Convert.ToInt32(sandbox.Value("SELECT COUNT(*) FROM PRINT_COMMUNICATION")));
                Assert.Equal(0, Convert.ToInt32(sandbox.Value("SELECT COUNT(*) FROM REQUEST")));
            }
        }

        [Fact]
        public void CleanUpAndAccount_EndsWhenAProcessMarkedForDeletionCannotBeDeleted()
        {
            using (var sandbox = new Sandbox())
            {
                // Two processes marked for deletion, each with a job; a row elsewhere still refers to the second.
                foreach (string id in new[] { "1", "2" })
                {
                    sandbox.Execute("INSERT INTO ODIN_PROCESS (ODP_ID, ODP_STATUS, ODP_CREATE_AT) VALUES ('P" + id + "', 3, GETUTCDATE())");
                    sandbox.Execute("INSERT INTO ODIN_JOB (ODJ_ID, ODJ_PROCESS_ID, ODJ_CREATE_AT) VALUES (" + id + ", 'P" + id + "', GETUTCDATE())");
                }
                // The foreign key from PROCESS_NOTE makes deleting P2 fail, while nothing refers
                // to P1.
                sandbox.Execute("CREATE TABLE PROCESS_NOTE (PN_PROCESS_ID NVARCHAR(64), FOREIGN KEY (PN_PROCESS_ID) REFERENCES ODIN_PROCESS (ODP_ID))");
                sandbox.Execute("INSERT INTO PROCESS_NOTE VALUES ('P2')");

                // The run goes on a task that is waited for up to two minutes, so a component that
                // never ends fails the test instead of hanging it.
                Task run = Task.Run(() => sandbox.Run("garbagecollection", "CleanUpAndAccount"));
                Assert.True(run.Wait(TimeSpan.FromMinutes(2)), "Garbage collection did not end");
                // Both processes remain after the run, P1 included.
                Assert.Equal(2, Convert.ToInt32(sandbox.Value("SELECT COUNT(*) FROM ODIN_PROCESS")));
            }
        }

        [Fact]
        public void PrintPipeline_RendersBundlesStacksStreamsAndDistributes()
        {
            using (var sandbox = new Sandbox())
            {
                sandbox.AddRequest("req1.xml", "REQ-1");
                sandbox.Run("registration", "RegisterRequest");
                sandbox.Run("application", "ProcessRequest");
                sandbox.Run("communication", "CommunicateCorrespondence");
                sandbox.Run("printdelivery", "DeliverCommunication");

                // XPS conversion: the job gets its rendition and the process and job are print-ready.
                sandbox.Run("xpsconversion", "CreateRenditionForSelectedProcess");
                // After rendition the process and the job are both at state 1, and the job counts
                // its one page.
                Assert.Equal(1, Convert.ToInt32(sandbox.Value("SELECT ODP_STATE FROM ODIN_PROCESS")));
                Assert.Equal(1, Convert.ToInt32(sandbox.Value("SELECT ODJ_STATE FROM ODIN_JOB")));
                Assert.Equal(1, Convert.ToInt32(sandbox.Value("SELECT ODJ_PAGE_COUNT FROM ODIN_JOB")));

                // Bundling: one envelope with the lightest postage that takes one sheet (5 g) and a C5 (4 g).
                sandbox.Run("bundling", "SelectByChannelName Post + SetOutsourcingPrinterOId PRN.1 + SetPostageDefinitionOId POSTAGE.1 + Run");
                // The bundling command chains settings with + and ends with Run. The envelope
                // weighs 1 × 5 + 4 = 9 g, and the job takes the printer PRN.1 named in the
                // command.
                Assert.Equal("Letter20", sandbox.Value("SELECT ODE_POSTAGE FROM ODIN_ENVELOPE"));
                Assert.Equal(9m, Convert.ToDecimal(sandbox.Value("SELECT ODE_WEIGHT FROM ODIN_ENVELOPE")));
                Assert.Equal("PRN.1", sandbox.Value("SELECT ODJ_PRINTER_OID FROM ODIN_JOB WHERE ODJ_ENV_ID = 1"));

                // Stacking: the envelope goes into a new stack for streaming (type 20).
                sandbox.Run("stacking", "SelectByChannelName Post + Run");
                Assert.Equal(20, Convert.ToInt32(sandbox.Value("SELECT ODS_STACKTYPE FROM ODIN_STACK")));
                Assert.Equal(1, Convert.ToInt32(sandbox.Value("SELECT ODE_STACK_ID FROM ODIN_ENVELOPE")));

                // Streaming: the stream file of the stack, with what the page script printed on the
                // page; the stack is handed on to conversion (type 30).
                sandbox.Run("streaming", "Run");
                // The stream file lies under storage/Streams. Single requires exactly one document
                // element, whose file attribute must equal the job's rendition.
                Assert.Equal(30, Convert.ToInt32(sandbox.Value("SELECT ODS_STACKTYPE FROM ODIN_STACK")));
                XElement document = XDocument.Load(Path.Combine(sandbox.Folder, "work", "storage", "Streams", "1", "1.str")).Descendants("document").Single();
                Assert.Equal((string)sandbox.Value("SELECT ODJ_RENDITION FROM ODIN_JOB"), (string)document.Attribute("file"));
                Assert.Equal("Department Sales", document.Element("page").Element("text").Value);

                // Conversion stops at the licence: without a licence file at its own check, with the
                // stack untouched; with one, made up, at DocBridge's, with the stack in error and
                // nothing converted.
                string output;
                Assert.Equal(1, sandbox.Run("conversion", "Run", out output));
                Assert.Contains("docbridge/licence.lic' does not exist", output);
                Assert.Equal(30, Convert.ToInt32(sandbox.Value("SELECT ODS_STACKTYPE FROM ODIN_STACK")));
                // With the profiles folder and a licence file in place, the second run fails on
                // the licence itself rather than on a missing file.
                Directory.CreateDirectory(Path.Combine(sandbox.Folder, "docbridge", "profiles"));
                File.WriteAllText(Path.Combine(sandbox.Folder, "docbridge", "licence.lic"), "Key=0F3A-9C21-77D4-B610\nExpires=2099-12-31\n");
                Assert.Equal(1, sandbox.Run("conversion", "Run", out output));
                Assert.Contains("DocBridge licence 'docbridge/licence.lic' refused", output);
                Assert.Equal(3, Convert.ToInt32(sandbox.Value("SELECT ODS_STATUS FROM ODIN_STACK")));
                Assert.Contains("DocBridge licence", (string)sandbox.Value("SELECT ODS_MESSAGETEXT FROM ODIN_STACK"));
                // No PrintFiles folder may exist after the refused run. The setup below creates it
                // by hand.
                Assert.False(Directory.Exists(Path.Combine(sandbox.Folder, "work", "storage", "PrintFiles")));

                // Distribution of the stack as ConvertStack leaves it (the README's commands): its print
                // file in storage, type 70, waiting.
                Directory.CreateDirectory(Path.Combine(sandbox.Folder, "work", "storage", "PrintFiles", "100"));
                File.WriteAllText(Path.Combine(sandbox.Folder, "work", "storage", "PrintFiles", "100", "1.pdf"), "%PDF-1.4");
                sandbox.Execute("UPDATE ODIN_STACK SET ODS_STACKTYPE = 70, ODS_STATUS = 0");
                // Distribution takes the stack to type 99, counts the communication as distributed
                // on the request and writes one line for the stack to distribution.txt. It also
                // adds accounting lines in the electronic delivery format, with channel Post.
                sandbox.Run("distribution", "DistributeStack");
                Assert.Equal(99, Convert.ToInt32(sandbox.Value("SELECT ODS_STACKTYPE FROM ODIN_STACK")));
                Assert.Equal(1, Convert.ToInt32(sandbox.Value("SELECT REQ_DISTRIBUTED_COMMS FROM REQUEST")));
                Assert.Equal(new[] { "stack 1 channel=Post printer=Printer1 department=Sales" },
                    File.ReadAllLines(Path.Combine(sandbox.Folder, "distribution.txt")));
                Assert.Equal(new[] { "communication COR-REQ-1/Main channel=Post", "request REQ-1 communications=1 success=True" },
                    File.ReadAllLines(Path.Combine(sandbox.Folder, "accounting.txt")));
            }
        }

        [Fact]
        public void Bundling_WithAComposedCoverLetter_StoresItAsTheFirstJobAndCountsItInTheEnvelope()
        {
            using (var sandbox = new Sandbox())
            {
                sandbox.AddRequest("req1.xml", "REQ-1");
                sandbox.Run("registration", "RegisterRequest");
                sandbox.Run("application", "ProcessRequest");
                sandbox.Run("communication", "CommunicateCorrespondence");
                sandbox.Run("printdelivery", "DeliverCommunication");
                sandbox.Run("xpsconversion", "CreateRenditionForSelectedProcess");

                // The same command as plain bundling, with AddChannelCoverLetter true before the
                // printer and postage settings.
                sandbox.Run("bundling", "SelectByChannelName Post + AddChannelCoverLetter true + SetOutsourcingPrinterOId PRN.1 + SetPostageDefinitionOId POSTAGE.1 + Run");

                // The cover letter belongs to the envelope, not to a process, and comes before the letter.
                Assert.Equal(DBNull.Value, sandbox.Value("SELECT ODJ_PROCESS_ID FROM ODIN_JOB WHERE ODJ_DOCNAME = 'Cover' AND ODJ_ENV_ID = 1 AND ODJ_SEQUENCE = 1"));
                // Value returns DBNull.Value for a NULL column, which is how the cover job's
                // missing process is checked. The letter moves to sequence 2.
                Assert.Equal(2, Convert.ToInt32(sandbox.Value("SELECT ODJ_SEQUENCE FROM ODIN_JOB WHERE ODJ_DOCNAME = 'Letter' AND ODJ_ENV_ID = 1")));
                // Two jobs, two sheets (5 g each) and a C5 (4 g).
                Assert.Equal(2, Convert.ToInt32(sandbox.Value("SELECT ODE_JOB_COUNT FROM ODIN_ENVELOPE")));
                // One page per job gives ODE_PAGE_COUNT 2, and the weight is 2 × 5 + 4 = 14.
                Assert.Equal(2, Convert.ToInt32(sandbox.Value("SELECT ODE_PAGE_COUNT FROM ODIN_ENVELOPE")));
                Assert.Equal(14m, Convert.ToDecimal(sandbox.Value("SELECT ODE_WEIGHT FROM ODIN_ENVELOPE")));
            }
        }

        [Fact]
        public void Bundling_PutsACommunicationWithoutOrganisationalMetadataIntoAnEnvelope()
        {
            using (var sandbox = new Sandbox())
            {
                sandbox.AddRequest("req1.xml", "REQ-1");
                sandbox.Run("registration", "RegisterRequest");
                sandbox.Run("application", "ProcessRequest");
                sandbox.Run("communication", "CommunicateCorrespondence");
                sandbox.Run("printdelivery", "DeliverCommunication");
                sandbox.Run("xpsconversion", "CreateRenditionForSelectedProcess");
                // SQL clears the organisational metadata after rendition and before bundling reads
                // the communication.
                sandbox.Execute("UPDATE PRINT_COMMUNICATION SET PC_ORGANISATIONAL_METADATA = NULL");

                sandbox.Run("bundling", "SelectByChannelName Post + SetOutsourcingPrinterOId PRN.1 + SetPostageDefinitionOId POSTAGE.1 + Run");

                Assert.Equal(1, Convert.ToInt32(sandbox.Value("SELECT ODE_JOB_COUNT FROM ODIN_ENVELOPE")));
                // The envelope still takes its one job and stores the text {} as its metadata.
                Assert.Equal("{}", sandbox.Value("SELECT ODE_ORGANISATIONAL_METADATA FROM ODIN_ENVELOPE"));
            }
        }
    
        [Fact]
        public void DocumentComposition_ComposesTheLegacyRequestIntoAnOdinImport()
        {
            using (var sandbox = new Sandbox())
            {
                // legacy.xml comes from the sandbox folder. Its line breaks become spaces and its
                // double quotes are escaped, so the whole request passes as one quoted argument
                // after ProcessRequest.
                string request = File.ReadAllText(Path.Combine(sandbox.Folder, "legacy.xml")).Replace("\r", string.Empty).Replace("\n", " ");
                sandbox.Run("documentcomposition", "ProcessRequest \"" + request.Replace("\"", "\\\"") + "\"");

                string import = Path.Combine(sandbox.Folder, "work", "odinimport");
                // Exactly one import XML must be written. Its id attribute names the subfolder
                // holding the composed Word file.
                XElement process = XDocument.Load(Directory.GetFiles(import, "*.xml").Single()).Root;
                Assert.Equal("LEG-1", (string)process.Attribute("requestref"));
                XElement document = process.Element("docs").Element("doc");
                Assert.Equal("Printer1", (string)document.Attribute("printername"));
                Assert.Equal("Ada Lovelace", process.Descendants("custom").Single(c => (string)c.Attribute("name") == "REC_NAME").Value);
                // The docx is a zip whose word/document.xml holds the body text, including the
                // customer number from the request.
                using (ZipArchive docx = ZipFile.OpenRead(Path.Combine(import, (string)process.Attribute("id"), (string)document.Attribute("filename"))))
                using (var reader = new StreamReader(docx.GetEntry("word/document.xml").Open()))
                {
                    Assert.Contains("Your customer number is 1815.", reader.ReadToEnd());
                }
            }
        }
    }
}
