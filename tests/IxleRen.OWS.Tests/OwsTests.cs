/*
 * Drives the control web service end to end against one shared OwsSandbox: each test builds its
 * rows either by importing a process file through ProcessFileImporter and ProcessSystem or by
 * writing records with DBAccess, then calls operations through the sandbox's OwsClient runner or
 * by POSTing JSON to the REST address, and finally reads the columns back. xUnit's class fixture
 * hands the same sandbox, database and running host to every test of the class, so nothing is
 * reset between tests; each test therefore makes its own process with new GUIDs and works only on
 * the ids it created. The sandbox's Value runs UPDATE and INSERT statements as well as reads, and
 * the tests use it to put rows into the status or lock state that an operation needs. The private
 * Call insists on return code 0, while ows.Call is used directly wherever a nonzero code or the
 * out parameters are expected.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using IxleRen.Common.Types;
using IxleRen.Common.Types.CcmDbAccess;
using IxleRen.Odin.BusinessFacade;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.Types;
using Xunit;

namespace IxleRen.OWS.Tests
{
    /// <summary>
    /// The jobs of the Odin control web service: each test makes its data with 023 on the sandbox's
    /// database, calls the operations through 028's client against 029's OWSServiceBasic in
    /// examples/RuntimeHost over HTTP on 127.0.0.1, and reads the state back from the tables.
    /// </summary>
    public class OwsTests : IClassFixture<OwsSandbox>
    {
        /// <summary>
        /// Sent as userId in every operation through the sandbox and written as createby of each
        /// imported process, so the service sees the same user that made the data.
        /// </summary>
        public const string User = "tester";
        private readonly OwsSandbox ows;

        /// <summary>
        /// xUnit passes the one fixture instance to each new test object, so rows left by earlier
        /// tests stay in the database.
        /// </summary>
        public OwsTests(OwsSandbox ows)
        {
            this.ows = ows;
        }

        /// <summary>
        /// Imports a process file with the given documents as the runtime's importer does (process file
        /// and its document folder -> ProcessFileImporter -> ProcessSystem.CreateProcess); returns the
        /// process id.
        /// </summary>
        private string ImportProcess(params string[] documents)
        {
            // The "B" format gives the braced, hyphenated form, upper-cased, which is the form the
            // process id takes in the process file and in later calls.
            string id = Guid.NewGuid().ToString("B").ToUpperInvariant();
            // "P" plus eight hex digits names both the document folder and the process file, so
            // repeated imports into the shared import folder do not overwrite each other.
            string name = "P" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The import folder lies under the sandbox's Folder, which Dispose deletes with
            // everything in it.
            string import = Path.Combine(ows.Folder, "import");
            string documentFolder = Path.Combine(import, name);
            Directory.CreateDirectory(documentFolder);
            var docs = new StringBuilder();
            // Each document file holds "content of <name>", the text the download tests later
            // compare after base64 decoding; names are put into the XML unescaped, so they must
            // not contain quotes or angle brackets.
            foreach (string document in documents)
            {
                File.WriteAllText(Path.Combine(documentFolder, document), "content of " + document);
                // Every document gets formoid FORM-1 and doctype 1, which is why DownloadDocument
                // is expected to answer docType=1.
                docs.Append("<doc filename=\"" + document + "\" directprint=\"0\" formoid=\"FORM-1\" doctype=\"1\" docname=\"" + document + "\" />");
            }
            string processFile = Path.Combine(import, name + ".xml");
            // doccount is set to the number of doc elements written above, and systemname to the
            // sandbox's system id, the one every later call names.
            File.WriteAllText(processFile, "<process id=\"" + id + "\" systemname=\"" + OwsSandbox.SystemOId + "\" type=\"letter\" title=\"Test\" createby=\"" + User
                + "\" createat=\"2026-01-02T03:04:05\" holdtime=\"0\" priority=\"1\" filtername=\"F\" doccount=\"" + documents.Length + "\"><docs>"
                + docs + "</docs></process>");

            // Initialize runs before ImportProcessFile, and CleanupProcess only after
            // CreateProcess has written the rows, so the imported files are not cleaned up before
            // the process is made.
            using (var importer = new ProcessFileImporter())
            {
                importer.Initialize(Path.Combine(ows.Folder, "documents"), true, ows.Alias);
                ProcessData process = importer.ImportProcessFile(processFile, documentFolder);
                // The stub Repository answers only ObtainItem; any other repository call it
                // receives throws NotSupportedException and fails the import.
                new ProcessSystem(ows.Alias, new Repository(), OwsSandbox.SystemOId, User).CreateProcess(process);
                importer.CleanupProcess(process, true);
            }
            return id;
        }

        private long[] Jobs(string processId)
        {
            // Ordering by ODJ_SEQUENCE keeps the jobs in document order, so Jobs(id)[1] is the job
            // of the second document, as the download of "content of b.docx" confirms;
            // Convert.ToInt64 accepts whichever integer type the column reader returns.
            return ows.Column("SELECT ODJ_ID FROM ODIN_JOB WHERE ODJ_PROCESS_ID = @p0 ORDER BY ODJ_SEQUENCE", processId).Select(Convert.ToInt64).ToArray();
        }

        /// <summary>
        /// Adds the sandbox's system, alias and user before the arguments and fails the test with
        /// operation, code and message when the code is not 0; the code is returned only for
        /// symmetry, since it is always 0 here.
        /// </summary>
        private int Call(string operation, params object[] arguments)
        {
            string result;
            int code = ows.Call(out result, operation, arguments);
            Assert.True(code == 0, operation + ": " + code + " " + result);
            return code;
        }

        [Fact]
        public void PingCheckInstallationAndSetClientUserAnswer()
        {
            // Ping takes no arguments and prints only its return value, so the answer is a single
            // line.
            Assert.Equal(new[] { "Odin .NET Webservice" }, ows.Call("Ping"));
            // The folders that the host's configuration names, relative to its settings (the sample's work folders).
            Directory.CreateDirectory(Path.Combine(ows.Folder, "work", "documents"));

            // The report is joined back into one string because the client prints it over several
            // lines.
            string report = string.Join("\n", ows.Call("CheckInstallation"));

            Assert.Contains("<InstallationCheck>", report);
            Assert.Contains("<TestResult>Succeeded</TestResult>", report);
            // A successful check is still expected to carry a notice that an exception was logged.
            Assert.Contains("<Notice>An Exception was written to the log", report);

            // The user is given by its id; 028's proxy refuses it, as it hands on the caller's own user.
            int exit;
            // A runner of its own is used instead of ows.Call because that method asserts exit
            // code 0, while this call must end with exit code 1.
            string output = ows.Domain(Path.Combine(ows.Folder, "OwsClient.exe.config")).Run(Path.Combine(ows.Folder, "OwsClient.exe"), new[] { "SetClientUser", "someone" }, out exit);
            Assert.Equal(1, exit);
            Assert.Equal(new NotSupportedException().Message, output.Trim());
        }

        [Fact]
        public void ProcessIsSuspendedResumedUnlockedMovedToErrorResubmittedAbandonedAndDeleted()
        {
            string id = ImportProcess("a.docx", "b.docx");
            // Reads one column of the test's own process row; the column name is put into the SQL
            // text, the id is a parameter.
            Func<string, object> process = column => ows.Value("SELECT " + column + " FROM ODIN_PROCESS WHERE ODP_ID = @p0", id);

            Call("SuspendProcess", id);
            Assert.Equal(2, process("ODP_STATE"));
            // ResumeProcess takes the state to resume into; given RenditionCreated, the row is
            // expected to hold 1 afterwards.
            Call("ResumeProcess", id, (int)OdinProcessState.RenditionCreated);
            Assert.Equal(1, process("ODP_STATE"));

            // Another user's lock keeps the process; unlocking frees it.
            ows.Value("UPDATE ODIN_PROCESS SET ODP_LOCKBY = 'someone' WHERE ODP_ID = @p0", id);
            string result;
            // With the lock held by another user the service answers -2, and the suspend is not
            // applied.
            Assert.Equal(-2, ows.Call(out result, "SuspendProcess", id));
            Call("UnlockProcess", id);
            Assert.Equal(DBNull.Value, process("ODP_LOCKBY"));

            // Only a started process moves to error.
            ows.Value("UPDATE ODIN_PROCESS SET ODP_STATUS = 1 WHERE ODP_ID = @p0", id);
            Call("MoveProcessToError", id);
            Assert.Equal(3, process("ODP_STATUS"));
            Call("ResubmitProcess", id);
            Assert.Equal(0, process("ODP_STATUS"));
            // AbandonProcess is called only after the status is set back to 3, the value
            // MoveProcessToError wrote, since ResubmitProcess had just cleared it to 0.
            ows.Value("UPDATE ODIN_PROCESS SET ODP_STATUS = 3 WHERE ODP_ID = @p0", id);
            Call("AbandonProcess", id);
            Assert.Equal(4, process("ODP_STATUS"));

            // The raw call is used because the private Call gives only the return code, and here
            // the out parameter docType is checked too.
            string[] document = ows.Call("DownloadDocument", OwsSandbox.SystemOId, OwsSandbox.AliasName, User, Jobs(id)[1]);
            // The lines are the return code, then result as base64 of the second document's
            // content, then docType.
            Assert.Equal(new[] { "0", "result=" + Convert.ToBase64String(Encoding.UTF8.GetBytes("content of b.docx")), "docType=1" }, document);

            Call("DeleteProcess", id);
            // DeleteProcess keeps the row and sets ODP_STATE to 3, so Value finds a row rather
            // than returning null.
            Assert.Equal(3, process("ODP_STATE"));
            // An id that matches no process answers -1 rather than -100.
            Assert.Equal(-1, ows.Call(out result, "SuspendProcess", "{00000000-0000-0000-0000-000000000000}"));
        }

        [Fact]
        public void DirectPrintStackOfProcessIsSuspendedRepointedResumedAndDeleted()
        {
            string id = ImportProcess("a.docx", "b.docx");
            long[] jobs = Jobs(id);
            string result;
            // Before any direct-print stack is linked to the process, the operation answers -1.
            Assert.Equal(-1, ows.Call(out result, "SuspendDirectPrintStackOfProcess", id));

            // The runtime makes the direct-print stack of the process's jobs.
            Call("CreateStackFromOpenJobs", (int)OdinStackState.Wait, "direct", 0, 1, "Printer", "PRN-1", (int)OdinPrinterType.Online, true, string.Join(",", jobs));
            // The new stack's id is read from the first job's ODJ_STACK_ID, since the operation's
            // own result is not used.
            long stack = Convert.ToInt64(ows.Value("SELECT ODJ_STACK_ID FROM ODIN_JOB WHERE ODJ_ID = @p0", jobs[0]));
            // The process is pointed at the stack by hand, as only this column lets the
            // ...OfProcess operations find it.
            ows.Value("UPDATE ODIN_PROCESS SET ODP_DIRECT_PRINT_STACK_ID = @p0 WHERE ODP_ID = @p1", stack, id);
            Func<string, object> column = name => ows.Value("SELECT " + name + " FROM ODIN_STACK WHERE ODS_ID = @p0", stack);

            Call("SuspendDirectPrintStackOfProcess", id);
            Assert.Equal(2, column("ODS_STATE"));
            Call("ResumeDirectPrintStackOfProcess", id);
            Assert.Equal(0, column("ODS_STATE"));

            // SetProcessPrinter takes the process as XML: holdtime 15 lands on the stack, and the
            // job element changes only that job's printer and form.
            Call("SetProcessPrinter", "<process id=\"" + id + "\" holdtime=\"15\"><jobs><job id=\"" + jobs[1]
                + "\" formname=\"Form 2\" formoid=\"FORM-2\" printername=\"Printer 2\" printeroid=\"PRN-2\" /></jobs></process>");
            Assert.Equal(15, column("ODS_HOLDTIME"));
            // Changing the printer leaves the stack in the state 0 set by the resume above.
            Assert.Equal(0, column("ODS_STATE"));
            Assert.Equal("PRN-2", ows.Value("SELECT ODJ_PRINTER_OID FROM ODIN_JOB WHERE ODJ_ID = @p0", jobs[1]));
            Assert.Equal("FORM-2", ows.Value("SELECT ODJ_FORM_OID FROM ODIN_JOB WHERE ODJ_ID = @p0", jobs[1]));

            Call("DeleteDirectPrintStackOfProcess", id);
            // Deleting sets the stack's state to 4; the row stays.
            Assert.Equal(4, column("ODS_STATE"));
        }

        [Fact]
        public void StackMadeFromOpenJobsIsWorkedAndFreed()
        {
            string id = ImportProcess("a.docx", "b.docx", "c.docx");
            long[] jobs = Jobs(id);

            // Only two of the three jobs go into the stack, so its job count must be 2, not 3.
            Call("CreateStackFromOpenJobs", (int)OdinStackState.Hold, "F", 5, 3, "Printer", "PRN-1", (int)OdinPrinterType.Online, false, jobs[0] + "," + jobs[1]);
            long stack = Convert.ToInt64(ows.Value("SELECT ODJ_STACK_ID FROM ODIN_JOB WHERE ODJ_ID = @p0", jobs[0]));
            Func<string, object> column = name => ows.Value("SELECT " + name + " FROM ODIN_STACK WHERE ODS_ID = @p0", stack);
            Assert.Equal(2, column("ODS_JOB_COUNT"));
            Assert.Equal("PRN-1", column("ODS_PRINTER_OID"));

            Call("ResumeStack", stack);
            Assert.Equal(0, column("ODS_STATE"));
            Call("SuspendStack", stack);
            Assert.Equal(2, column("ODS_STATE"));
            Call("SetStackHoldtime", stack, 30);
            Assert.Equal(30, column("ODS_HOLDTIME"));
            Call("SetStackPriority", stack, 7);
            Assert.Equal(7, column("ODS_PRIORITY"));
            Call("SetStackType", stack, (int)OdinStackType.Convert, (int)OdinRetryOptions.DoNotRetry);
            Assert.Equal((int)OdinStackType.Convert, column("ODS_STACKTYPE"));
            Call("ResumeStackForStreaming", stack);
            // ResumeStackForStreaming replaces the Convert type set just before with 20.
            Assert.Equal(20, column("ODS_STACKTYPE"));

            // Status 1 and another user's lock are written directly so that UnlockStack and
            // MoveStackToError have a locked, started stack to act on.
            ows.Value("UPDATE ODIN_STACK SET ODS_STATUS = 1, ODS_LOCKBY = 'someone' WHERE ODS_ID = @p0", stack);
            Call("UnlockStack", stack);
            Assert.Equal(DBNull.Value, column("ODS_LOCKBY"));
            Call("MoveStackToError", stack);
            Assert.Equal(3, column("ODS_STATUS"));
            Call("ResubmitStack", stack);
            Assert.Equal(0, column("ODS_STATUS"));
            // As with processes, AbandonStack is called only after status 3 is restored by hand.
            ows.Value("UPDATE ODIN_STACK SET ODS_STATUS = 3 WHERE ODS_ID = @p0", stack);
            Call("AbandonStack", stack);
            Assert.Equal(4, column("ODS_STATUS"));

            // The stream and print files of the stack and the rendition of a job.
            string stream = Path.Combine(ows.Folder, "stack.xml"), print = Path.Combine(ows.Folder, "stack.prn"), rendition = Path.Combine(ows.Folder, "job.xps");
            File.WriteAllText(stream, "stream");
            File.WriteAllText(print, "print");
            File.WriteAllText(rendition, "rendition");
            // Only the stream file is linked to the stack, through ODS_PRINTSTREAM, and the
            // rendition file to the first job; the service reads the files from these paths.
            ows.Value("UPDATE ODIN_STACK SET ODS_PRINTSTREAM = @p0 WHERE ODS_ID = @p1", stream, stack);
            ows.Value("UPDATE ODIN_JOB SET ODJ_RENDITION = @p0 WHERE ODJ_ID = @p1", rendition, jobs[0]);
            string result;
            Assert.Equal(0, ows.Call(out result, "DownloadStackStreamFile", stack, (int)OdinStreamFileType.StreamFile, 0));
            Assert.Equal("stream", Encoding.UTF8.GetString(Convert.FromBase64String(result)));
            // File type 4 is refused with -100 and the message in result, not with -1.
            Assert.Equal(-100, ows.Call(out result, "DownloadStackStreamFile", stack, 4, 0));
            Assert.Contains("The file type is not one of the stream file types.", result);
            Assert.Equal(0, ows.Call(out result, "DownloadJobRenditionFile", jobs[0]));
            Assert.Equal("rendition", Encoding.UTF8.GetString(Convert.FromBase64String(result)));

            Call("DeleteStack", stack);
            Assert.Equal(4, column("ODS_STATE"));
            // FreeStack deletes the stack row, so Value returns null, detaches its jobs and sets
            // them to the given job state.
            Call("FreeStack", stack, (int)OdinJobState.RenditionCreated);
            Assert.Null(column("ODS_ID"));
            Assert.Equal(DBNull.Value, ows.Value("SELECT ODJ_STACK_ID FROM ODIN_JOB WHERE ODJ_ID = @p0", jobs[0]));
            Assert.Equal((int)OdinJobState.RenditionCreated, ows.Value("SELECT ODJ_STATE FROM ODIN_JOB WHERE ODJ_ID = @p0", jobs[0]));
        }

        [Fact]
        public void EnvelopesAndJobsAreSetMovedAndRemoved()
        {
            string id = ImportProcess("a.docx", "b.docx", "c.docx");
            long[] jobs = Jobs(id);
            Call("CreateStackFromOpenJobs", (int)OdinStackState.Hold, "F", 0, 1, "Printer", "PRN-1", (int)OdinPrinterType.Online, false, string.Join(",", jobs));
            long stack = Convert.ToInt64(ows.Value("SELECT ODJ_STACK_ID FROM ODIN_JOB WHERE ODJ_ID = @p0", jobs[0]));
            // Envelope ids are derived from the stack id so that they do not collide across tests:
            // stack 7 gives envelopes 70 and 71, stack 8 gives 80 and 81.
            long envelope = stack * 10, other = stack * 10 + 1;
            foreach (long e in new[] { envelope, other })
            {
                // Both envelopes start at status 1 and belong to the stack, the state
                // MoveEnvelopeToError is called on.
                ows.Value("INSERT INTO ODIN_ENVELOPE (ODE_ID, ODE_STATUS, ODE_STACK_ID, ODE_CREATE_AT) VALUES (@p0, 1, @p1, GETDATE())", e, stack);
            }
            // The first two jobs share one envelope and the third job has the other, so removing
            // an envelope can be told apart from removing a job.
            ows.Value("UPDATE ODIN_JOB SET ODJ_ENV_ID = @p0 WHERE ODJ_ID = @p1 OR ODJ_ID = @p2", envelope, jobs[0], jobs[1]);
            ows.Value("UPDATE ODIN_JOB SET ODJ_ENV_ID = @p0 WHERE ODJ_ID = @p1", other, jobs[2]);
            Func<long, object> status = e => ows.Value("SELECT ODE_STATUS FROM ODIN_ENVELOPE WHERE ODE_ID = @p0", e);

            Call("MoveEnvelopeToError", envelope);
            Assert.Equal(3, status(envelope));
            Call("ResubmitEnvelope", envelope);
            Assert.Equal(0, status(envelope));
            Call("MoveEnvelopeToError", other);
            // AbandonEnvelope follows MoveEnvelopeToError, as abandoning is done here only on an
            // envelope in error.
            Call("AbandonEnvelope", other);
            Assert.Equal(4, status(other));

            Call("SetJobState", jobs[0], (int)OdinJobState.OdinJobWaiting);
            Assert.Equal((int)OdinJobState.OdinJobWaiting, ows.Value("SELECT ODJ_STATE FROM ODIN_JOB WHERE ODJ_ID = @p0", jobs[0]));
            Call("SetJobPrinter", jobs[0], "Other printer", "PRN-2", (int)OdinPrinterType.Online, true);
            Assert.Equal("PRN-2", ows.Value("SELECT ODJ_PRINTER_OID FROM ODIN_JOB WHERE ODJ_ID = @p0", jobs[0]));

            // RemoveJob names stack, envelope and job; the job loses its stack and the stack's job
            // count drops from 3 to 2.
            Call("RemoveJob", stack, envelope, jobs[1]);
            Assert.Equal(DBNull.Value, ows.Value("SELECT ODJ_STACK_ID FROM ODIN_JOB WHERE ODJ_ID = @p0", jobs[1]));
            Assert.Equal(2, ows.Value("SELECT ODS_JOB_COUNT FROM ODIN_STACK WHERE ODS_ID = @p0", stack));
            // RemoveEnvelope detaches the envelope and with it the third job, its only job.
            Call("RemoveEnvelope", stack, other);
            Assert.Equal(DBNull.Value, ows.Value("SELECT ODE_STACK_ID FROM ODIN_ENVELOPE WHERE ODE_ID = @p0", other));
            Assert.Equal(DBNull.Value, ows.Value("SELECT ODJ_STACK_ID FROM ODIN_JOB WHERE ODJ_ID = @p0", jobs[2]));
            // FreeEnvelope deletes the envelope row and clears the envelope id of the job that
            // still pointed at it.
            Call("FreeEnvelope", envelope);
            Assert.Null(status(envelope));
            Assert.Equal(DBNull.Value, ows.Value("SELECT ODJ_ENV_ID FROM ODIN_JOB WHERE ODJ_ID = @p0", jobs[0]));
        }

        [Fact]
        public void CorrespondencesCommunicationsAndRequestsAreMovedToErrorResubmittedAndAbandoned()
        {
            long request, started, failed, print, mail;
            // These records are written with DBAccess, not through the service, each with an id
            // taken from its own id function.
            using (DBAccess access = DBAccessFactory.CreateConcreteDataAccessObject(ows.Alias))
            {
                request = access.BomCreateRecord(new DbRequest
                {
                    Id = access.GetBomId(DbRequest.DbName.GetIdFunctionName), ItemStatus = ItemStatus.Busy, Reference = "R-1",
                    ExpectedCorrespondences = 2, CreateAt = DateTime.UtcNow
                });
                Func<ItemStatus, long> correspondence = s => access.BomCreateRecord(new DbRegisteredCorrespondance
                {
                    Id = access.GetBomId(DbRegisteredCorrespondance.DbName.GetIdFunctionName), RequestId = request, ItemStatus = s,
                    Reference = "C", Project = "Project", Documentpacktemplate = "Pack"
                });
                // One correspondence is busy and one already in error, so each can go down its own
                // path: error then resubmit, and direct abandon.
                started = correspondence(ItemStatus.Busy);
                failed = correspondence(ItemStatus.Error);
                // The print and the electronic communication both hang on the started
                // correspondence and the request.
                print = access.BomCreateRecord(new DbPrintCommunication
                {
                    Id = access.GetBomId("GET_COMMUNICATION_ID"), RequestId = request, RegCorrespondenceId = started,
                    ItemStatus = ItemStatus.Busy, CreateAt = DateTime.UtcNow
                });
                mail = access.BomCreateRecord(new DbElectronicCommunication
                {
                    Id = access.GetBomId("GET_COMMUNICATION_ID"), RequestId = request, RegCorrespondenceId = started,
                    ItemStatus = ItemStatus.Busy, CreateAt = DateTime.UtcNow
                });
            }
            // The table argument is "TABLE:PREFIX": "REQUEST:REQ" builds SELECT REQ_STATUS FROM
            // REQUEST WHERE REQ_ID = @p0.
            Func<string, long, object> status = (table, key) => ows.Value("SELECT " + table.Split(':')[1] + "_STATUS FROM " + table.Split(':')[0]
                + " WHERE " + table.Split(':')[1] + "_ID = @p0", key);

            Call("SetStartedCorrespondenceIntoErrorState", started);
            Assert.Equal(3, status("REGISTERED_CORRESPONDENCE:REC", started));
            Call("ResubmitCorrespondence", started);
            Assert.Equal(0, status("REGISTERED_CORRESPONDENCE:REC", started));
            // AbandonCorrespondence also names the request, whose abandoned-correspondence counter
            // goes to 1.
            Call("AbandonCorrespondence", failed, request);
            Assert.Equal(4, status("REGISTERED_CORRESPONDENCE:REC", failed));
            Assert.Equal(1, ows.Value("SELECT REQ_ABANDONED_CORRS FROM REQUEST WHERE REQ_ID = @p0", request));

            Call("SetStartedPrintCommunicationIntoErrorState", print);
            Call("AbandonPrintCommunication", print, request);
            Assert.Equal(4, status("PRINT_COMMUNICATION:PC", print));
            Call("SetStartedElectronicCommunicationIntoErrorState", mail);
            Call("ResubmitElectronicCommunication", mail);
            Assert.Equal(0, status("E_COMMUNICATION:EC", mail));
            Call("SetStartedRequestIntoErrorState", request);
            Call("ResubmitRequest", request);
            Assert.Equal(0, status("REQUEST:REQ", request));

            // Resubmitting what is not in error changes no row: the service answers -1.
            string result;
            Assert.Equal(-1, ows.Call(out result, "ResubmitRequest", request));
            // AbandonRequest also answers -1 on a request at status 0; it succeeds only once
            // status 3 is written below.
            Assert.Equal(-1, ows.Call(out result, "AbandonRequest", request));
            ows.Value("UPDATE REQUEST SET REQ_STATUS = 3 WHERE REQ_ID = @p0", request);
            Call("AbandonRequest", request);
            Assert.Equal(4, status("REQUEST:REQ", request));
        }

        [Fact]
        public void BasicServiceStartsAgainAfterItWasStopped()
        {
            // The configuration points at a new free port so the restarted service does not clash
            // with the sandbox's running host; after stop and start its host must report Opened.
            Assert.Equal("Opened", ows.Domain(ows.HostConfigurationOnNewPort()).StartStopStart());
        }

        [Fact]
        public void WrongDatabaseAliasOrSystemGivesTheServicesError()
        {
            string id = ImportProcess("a.docx");

            // These calls go through ows.Call directly because the wrapper would always send the
            // right alias and system.
            string[] unknown = ows.Call("SuspendProcess", OwsSandbox.SystemOId, "NoSuchAlias", User, id);
            string[] empty = ows.Call("SuspendProcess", OwsSandbox.SystemOId, "", User, id);
            string[] otherSystem = ows.Call("SuspendProcess", "OTHER-SYS", OwsSandbox.AliasName, User, id);

            Assert.Equal("-100", unknown[0]);
            Assert.Contains("NoSuchAlias", string.Join("\n", unknown));
            Assert.Equal(new[] { "-100", "result=Category: <Repository>, Token: <DataNotFound> Message: The repository holds no system 'OTHER-SYS'." }, otherSystem);
            // An empty alias is refused with a message naming the dbAliasName parameter.
            Assert.Equal(new[] { "-100", "result=The parameter 'dbAliasName' is null or empty." }, empty);
            // State 0 shows that none of the three failing calls suspended the process.
            Assert.Equal(0, ows.Value("SELECT ODP_STATE FROM ODIN_PROCESS WHERE ODP_ID = @p0", id));
        }

        /// <summary>
        /// POSTs a JSON body to an operation of the REST service: the body of the answer, and its status.
        /// </summary>
        private string Post(string operation, string body, out HttpStatusCode status)
        {
            // The operation name is appended to the REST address, for example ".../OWSRest/Ping".
            var request = (HttpWebRequest)WebRequest.Create(ows.RestAddress + operation);
            request.Method = "POST";
            request.ContentType = "application/json";
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                response = (HttpWebResponse)e.Response;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                // The status is set on both paths, success and error, before the body is read.
                status = response.StatusCode;
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void RestServiceTakesWrappedJsonParametersAndAnswersValueAndOutParameters()
        {
            string id = ImportProcess("a.docx");
            // The three leading parameters as JSON members, named as the REST service expects
            // them.
            string given = "\"systemOId\":\"" + OwsSandbox.SystemOId + "\",\"dbAlias\":\"" + OwsSandbox.AliasName + "\",\"userId\":\"" + User + "\"";
            HttpStatusCode status;

            // All parameters are members of one wrapping object, and the ids are sent as JSON
            // strings.
            string suspended = Post("SuspendProcess", "{" + given + ",\"procIndex\":\"" + id + "\"}", out status);
            string document = Post("DownloadDocument", "{" + given + ",\"jobIndex\":\"" + Jobs(id)[0] + "\"}", out status);

            // The answer wraps the return value as <operation>Result next to the out parameters,
            // here an empty result.
            Assert.Equal("{\"SuspendProcessResult\":0,\"result\":\"\"}", suspended);
            Assert.Equal(2, ows.Value("SELECT ODP_STATE FROM ODIN_PROCESS WHERE ODP_ID = @p0", id));
            // status holds only the code of the last Post, the DownloadDocument request.
            Assert.Equal(HttpStatusCode.OK, status);
            Assert.Equal("{\"DownloadDocumentResult\":0,\"result\":\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes("content of a.docx")) + "\",\"docType\":1}", document);
        }

        [Fact]
        public void UnreadableRestRequestIsAnsweredAndTheHostServesOn()
        {
            HttpStatusCode status;
            // A body cut off inside the object must be answered with 400 rather than drop the
            // connection.
            Post("SuspendProcess", "{\"systemOId\":", out status);
            Assert.Equal(HttpStatusCode.BadRequest, status);

            // Ping answers over REST with an empty body and over the Basic endpoint, showing the
            // host still serves both after the bad request.
            Assert.Equal("{\"PingResult\":\"Odin .NET Webservice\"}", Post("Ping", "", out status));
            Assert.Equal(new[] { "Odin .NET Webservice" }, ows.Call("Ping"));
        }
    }
}
