/*
 * Runs the business facade classes against the class's fixture database and checks the resulting
 * rows directly with SQL. ImportProcess writes a process file and its documents into a per-test
 * temp folder and imports it with tickets enabled. It creates the process through ProcessSystem
 * with the Repository stub, cleans up the import, and returns the process id the other tests use
 * as a key. The tests then drive processes, stacks, an abandon and importer failures, and read the
 * state back through Process and db.Value. All tests of the class share one database.
 */
using System;
using System.IO;
using IxleRen.Common.Types;
using IxleRen.Common.Types.CcmDbAccess;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.Types;
using Xunit;

namespace IxleRen.Odin.BusinessFacade.Tests
{
    /// <summary>
    /// 023's jobs on an Odin database of their own: each test drives the business facade on data it
    /// makes and reads the state back from the tables.
    /// </summary>
    public class OdinJobsTests : IClassFixture<OdinDatabase>, IDisposable
    {
        private const string User = "tester";
        private readonly OdinDatabase db;
        /// <summary>
        /// A separate temp folder for each test instance, removed recursively in Dispose.
        /// </summary>
        private readonly string work = Path.Combine(Path.GetTempPath(), "odin_tests_" + Guid.NewGuid().ToString("N"));

        public OdinJobsTests(OdinDatabase db)
        {
            this.db = db;
        }

        public void Dispose()
        {
            if (Directory.Exists(work)) Directory.Delete(work, true);
        }

        /// <summary>
        /// Imports a process file with the given documents as the runtime's importer does (process
        /// file and its document folder -> ProcessFileImporter -> ProcessSystem.CreateProcess);
        /// returns the process id.
        /// </summary>
        private string ImportProcess(params string[] documents)
        {
            // A braced, upper-cased GUID, the form the tests quote in their WHERE clauses against
            // ODP_ID.
            string id = Guid.NewGuid().ToString("B").ToUpperInvariant();
            // The random name keeps the files and folder of one call apart from those of another.
            string name = "P" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string documentFolder = Path.Combine(work, "import", name);
            Directory.CreateDirectory(documentFolder);
            string docs = "";
            foreach (string document in documents)
            {
                File.WriteAllText(Path.Combine(documentFolder, document), "content of " + document);
                // Every document uses form FORM-1, so every job's form name becomes "name of
                // FORM-1" through the stub.
                docs += "<doc filename=\"" + document + "\" directprint=\"0\" formoid=\"FORM-1\" doctype=\"1\" docname=\"" + document + "\" />";
            }
            string processFile = Path.Combine(work, "import", name + ".xml");
            // doccount is set to the number of documents written, for example 2 for a.docx and
            // b.docx.
            File.WriteAllText(processFile, "<process id=\"" + id + "\" systemname=\"SYS-1\" type=\"letter\" title=\"Test\" createby=\"" + User
                + "\" createat=\"2026-01-02T03:04:05\" holdtime=\"0\" priority=\"1\" filtername=\"F\" doccount=\"" + documents.Length + "\"><docs>"
                + docs + "</docs></process>");

            using (var importer = new ProcessFileImporter())
            {
                // True with the fixture alias enables import tickets in the database.
                importer.Initialize(Path.Combine(work, "documents"), true, db.Alias);
                ProcessData process = importer.ImportProcessFile(processFile, documentFolder);
                new ProcessSystem(db.Alias, new Repository(), "SYS-1", User).CreateProcess(process);
                // Cleanup runs after CreateProcess has stored the jobs; the first test then
                // expects no files left directly in the import folder.
                importer.CleanupProcess(process, true);
            }
            return id;
        }

        /// <summary>
        /// The id is pasted into the SQL text, so it should be a value ImportProcess returned.
        /// </summary>
        private object Process(string column, string id)
        {
            return db.Value("SELECT " + column + " FROM ODIN_PROCESS WHERE ODP_ID = '" + id + "'");
        }

        [Fact]
        public void ProcessIsCreatedSuspendedResumedMovedToErrorAndResubmitted()
        {
            string id = ImportProcess("a.docx", "b.docx");

            Assert.Equal(0, Process("ODP_STATE", id));
            Assert.Equal(0, Process("ODP_STATUS", id));
            Assert.Equal(User, Process("ODP_CREATE_BY", id));
            // Two documents give two jobs, each carrying the stub's form name.
            Assert.Equal(2, db.Value("SELECT COUNT(*) FROM ODIN_JOB WHERE ODJ_PROCESS_ID = '" + id + "' AND ODJ_FORM_NAME = 'name of FORM-1'"));
            // The job stored for the second sequence still has a readable file after cleanup,
            // holding b.docx's content.
            string file = (string)db.Value("SELECT ODJ_FILENAME FROM ODIN_JOB WHERE ODJ_PROCESS_ID = '" + id + "' AND ODJ_SEQUENCE = 2");
            Assert.Equal("content of b.docx", File.ReadAllText(file));
            Assert.Empty(Directory.GetFiles(Path.Combine(work, "import")));

            var processes = new ProcessSystem(db.Alias, User);
            // Suspend leaves ODP_STATE at 2, and resuming with RenditionCreated sets it to 1.
            processes.SuspendProcess(null, id);
            Assert.Equal(2, Process("ODP_STATE", id));
            processes.ResumeProcess(null, id, (int)OdinProcessState.RenditionCreated);
            Assert.Equal(1, Process("ODP_STATE", id));

            // The rendition step claims a process that waits for its rendition (state 0).
            db.Execute("UPDATE ODIN_PROCESS SET ODP_STATE = 0 WHERE ODP_ID = '" + id + "'");
            // The first claim sets ODP_STATUS to 1, so a second claim no longer finds this process
            // and returns null.
            using (DBAccess access = DBAccessFactory.CreateConcreteDataAccessObject(db.Alias))
            {
                Assert.Equal(id, access.ClaimProcessForXpsConversion(User));
                Assert.Null(access.ClaimProcessForXpsConversion(User));
            }
            Assert.Equal(1, Process("ODP_STATUS", id));

            // MoveProcessToError sets status 3 and stores BomSystem's move-to-error text for the
            // user; ResubmitProcess sets status 0 and clears the text to NULL.
            processes.MoveProcessToError(null, id);
            Assert.Equal(3, Process("ODP_STATUS", id));
            Assert.Equal(BomSystem.MoveToErrorMessage(User), Process("ODP_MESSAGETEXT", id));

            processes.ResubmitProcess(null, id);
            Assert.Equal(0, Process("ODP_STATUS", id));
            Assert.Equal(DBNull.Value, Process("ODP_MESSAGETEXT", id));
        }

        [Fact]
        public void StackIsMadeFromOpenJobsAndFreed()
        {
            string id = ImportProcess("a.docx", "b.docx", "c.docx");
            // These are the lowest and highest job ids of the three jobs; the middle job is left
            // out of the stack.
            long first = Convert.ToInt64(db.Value("SELECT MIN(ODJ_ID) FROM ODIN_JOB WHERE ODJ_PROCESS_ID = '" + id + "'"));
            long last = Convert.ToInt64(db.Value("SELECT MAX(ODJ_ID) FROM ODIN_JOB WHERE ODJ_PROCESS_ID = '" + id + "'"));
            var stacks = new StackSystem(db.Alias, User);

            // Job ids go as one comma-separated string, for example "17,19"; the 3 comes back
            // later as the stack's Priority.
            long stackId = stacks.CreateStackFromOpenJobs((int)OdinStackState.Hold, "F", 5, 3, "Printer", "PRN-1", OdinPrinterType.Online, false,
                first + "," + last);

            // Hold is stored as 2, and the job count covers only the two listed jobs, both now
            // assigned printer PRN-1.
            Assert.Equal(2, db.Value("SELECT ODS_STATE FROM ODIN_STACK WHERE ODS_ID = " + stackId));
            Assert.Equal(2, db.Value("SELECT ODS_JOB_COUNT FROM ODIN_STACK WHERE ODS_ID = " + stackId));
            Assert.Equal(2, db.Value("SELECT COUNT(*) FROM ODIN_JOB WHERE ODJ_STACK_ID = " + stackId + " AND ODJ_PRINTER_OID = 'PRN-1'"));
            // None of the listed jobs is open any more: the procedure's code, not the stack id it left unset.
            Assert.Equal(-1, Assert.Throws<OdinException>(() => stacks.CreateStackFromOpenJobs((int)OdinStackState.Hold, "F", 5, 3, "Printer", "PRN-1",
                OdinPrinterType.Online, false, first + "," + last)).ErrorCode);

            // The stack edited as a whole (the stack editor's save): loaded, changed and written back.
            var stack = new OdinStack(db.Alias, stackId, User);
            stack.Load();
            Assert.Equal(3, stack.Priority);
            stack.Priority = 9;
            // Update writes the new priority and records the user in ODS_EDIT_BY.
            stack.Update(false, null);
            Assert.Equal(9, db.Value("SELECT ODS_PRIORITY FROM ODIN_STACK WHERE ODS_ID = " + stackId));
            Assert.Equal(User, db.Value("SELECT ODS_EDIT_BY FROM ODIN_STACK WHERE ODS_ID = " + stackId));

            // NoChange (-1, as the stack view frees a stack and sets a job's state) leaves the jobs' state as it is.
            db.Execute("UPDATE ODIN_JOB SET ODJ_STATE = 1 WHERE ODJ_ID = " + first);
            new OdinJob(db.Alias, User).SetJobState(first, OdinJobState.NoChange);
            stacks.FreeStack(stackId, (int)OdinJobState.NoChange);

            // Freeing deletes the stack row and clears ODJ_STACK_ID on its jobs, while the job
            // states 1 and 0 set earlier are kept.
            Assert.Null(db.Value("SELECT ODS_ID FROM ODIN_STACK WHERE ODS_ID = " + stackId));
            Assert.Equal(0, db.Value("SELECT COUNT(*) FROM ODIN_JOB WHERE ODJ_STACK_ID IS NOT NULL AND ODJ_PROCESS_ID = '" + id + "'"));
            Assert.Equal(1, db.Value("SELECT ODJ_STATE FROM ODIN_JOB WHERE ODJ_ID = " + first));
            Assert.Equal(0, db.Value("SELECT ODJ_STATE FROM ODIN_JOB WHERE ODJ_ID = " + last));
        }

        [Fact]
        public void CorrespondenceInErrorIsAbandonedAndCountedOnItsRequest()
        {
            long requestId, correspondenceId;
            using (DBAccess access = DBAccessFactory.CreateConcreteDataAccessObject(db.Alias))
            {
                // Each record's id comes from the id function named by its type, and the
                // correspondence is linked to the request through RequestId.
                requestId = access.BomCreateRecord(new DbRequest
                {
                    Id = access.GetBomId(DbRequest.DbName.GetIdFunctionName), ItemStatus = ItemStatus.Busy, Reference = "R-1",
                    ExpectedCorrespondences = 1, CreateAt = DateTime.UtcNow
                });
                correspondenceId = access.BomCreateRecord(new DbRegisteredCorrespondance
                {
                    Id = access.GetBomId(DbRegisteredCorrespondance.DbName.GetIdFunctionName), RequestId = requestId, ItemStatus = ItemStatus.Error,
                    Reference = "C-1", Project = "Project", Documentpacktemplate = "Pack"
                });
            }

            // The call returns 1 here; the rows then show status 4, an abandon time, and an
            // abandoned count of 1 on the request.
            Assert.Equal(1, new BomSystem(db.Alias, User).AbandonCorrespondence(correspondenceId, requestId));

            Assert.Equal(4, db.Value("SELECT REC_STATUS FROM REGISTERED_CORRESPONDENCE WHERE REC_ID = " + correspondenceId));
            Assert.IsType<DateTime>(db.Value("SELECT REC_ABANDONED_AT FROM REGISTERED_CORRESPONDENCE WHERE REC_ID = " + correspondenceId));
            Assert.Equal(1, db.Value("SELECT REQ_ABANDONED_CORRS FROM REQUEST WHERE REQ_ID = " + requestId));
            // One expected correspondence, now abandoned: the request is complete.
            Assert.IsType<DateTime>(db.Value("SELECT REQ_COMPLETED_AT FROM REQUEST WHERE REQ_ID = " + requestId));
        }

        [Fact]
        public void BadProcessFileIsRenamedToErrAndItsTicketReleased()
        {
            string folder = Path.Combine(work, "import");
            Directory.CreateDirectory(folder);
            // The file breaks off inside the process tag, so parsing fails.
            File.WriteAllText(Path.Combine(folder, "bad.xml"), "<process id=");

            using (var importer = new ProcessFileImporter())
            {
                importer.Initialize(Path.Combine(work, "documents"), true, db.Alias);
                Assert.Throws<InvalidOperationException>(() => importer.ImportProcessFile(Path.Combine(folder, "bad.xml"), folder));
            }

            // Only bad.err remains, and no ticket named after the file's base name "bad" is left
            // in ODIN_IMPORT_TICKET.
            Assert.Equal(new[] { Path.Combine(folder, "bad.err") }, Directory.GetFiles(folder));
            Assert.Null(db.Value("SELECT ODI_ID FROM ODIN_IMPORT_TICKET WHERE ODI_ID = 'bad'"));
        }

        [Fact]
        public void ProcessFileThatCannotBeClaimedKeepsNoTicketAndIsImportedLater()
        {
            string folder = Path.Combine(work, "import");
            Directory.CreateDirectory(Path.Combine(folder, "late"));
            File.WriteAllText(Path.Combine(folder, "late", "a.pdf"), "%PDF");
            File.WriteAllText(Path.Combine(folder, "late.xml"), "<process id=\"" + Guid.NewGuid().ToString("B")
                + "\" title=\"T\"><docs><doc filename=\"a.pdf\" docname=\"A\" /></docs></process>");
            // An .imp of the same name left behind blocks the rename that claims the file.
            File.WriteAllText(Path.Combine(folder, "late.imp"), "left behind");

            using (var importer = new ProcessFileImporter())
            {
                importer.Initialize(Path.Combine(work, "documents"), true, db.Alias);
                // Renaming late.xml to late.imp fails with IOException because late.imp exists;
                // the ticket for "late" is not kept, so the file can be claimed once the blocker
                // is deleted.
                Assert.Throws<IOException>(() => importer.ImportProcessFile(Path.Combine(folder, "late.xml"), Path.Combine(folder, "late")));
                Assert.Null(db.Value("SELECT ODI_ID FROM ODIN_IMPORT_TICKET WHERE ODI_ID = 'late'"));

                File.Delete(Path.Combine(folder, "late.imp"));
                ProcessData process = importer.ImportProcessFile(Path.Combine(folder, "late.xml"), Path.Combine(folder, "late"));
                importer.CleanupProcess(process, true);
            }
            // After a successful import and cleanup, the ticket is gone as well.
            Assert.Null(db.Value("SELECT ODI_ID FROM ODIN_IMPORT_TICKET WHERE ODI_ID = 'late'"));
        }

        [Fact]
        public void UnknownProcessGivesRecordNotFound()
        {
            // An id with no process row gives the RecordNotFound token, and the stored procedure
            // code -1 is carried on the exception.
            var e = Assert.Throws<OdinBusinessFacadeException>(() => new ProcessSystem(db.Alias, User).SuspendProcess(null, "{00000000-0000-0000-0000-000000000000}"));

            Assert.Equal(OdinBusinessFacadeException.ERR_TOK_RecordNotFound, e.Token);
            Assert.Equal(-1, e.StoredProcedureErrorCode);
        }
    }
}
