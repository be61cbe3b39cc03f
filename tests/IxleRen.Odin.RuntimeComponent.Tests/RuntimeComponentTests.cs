/*
 * Runs each Odin runtime component end to end on its own OdinSystem. Every test builds a Host from
 * the copied settings file, creates a named component with CreateComponent, calls one job method
 * through RunJob, and then checks the rows and files the job left. Import and ImportRendered load
 * the sample's two process files and then set page counts, job state and rendition paths directly
 * with SQL, so later components find jobs ready for them. A stack moves on through its stack type:
 * the filter sets 50, archive 10, custom 20, stream 40, and both print jobs 99. Tests set the type
 * by SQL where they skip a step. The tests run one after another because the assembly disables
 * parallel test execution.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using IxleRen.Common.Types;
using IxleRen.Runtime;
using RuntimeHost;
using Xunit;

namespace IxleRen.Odin.RuntimeComponent.Tests
{
    /// <summary>
    /// Each job of the Odin components, run as examples/RuntimeHost runs it (settings file ->
    /// Host.CreateComponent -> Host.RunJob) on the sample system with a database of its own.
    /// </summary>
    public class RuntimeComponentTests
    {
        /// <summary>
        /// Process id the importer returns for the sample's letter process file; RunJob results are
        /// compared with these strings.
        /// </summary>
        private const string LetterProcess = "{6A1D1A50-0000-4000-8000-000000000001}";
        private const string NoticeProcess = "{6A1D1A50-0000-4000-8000-000000000002}";

        /// <summary>
        /// Creates a fresh component instance for each call and disposes it afterwards; ToArray
        /// takes all results while the instance is still alive.
        /// </summary>
        private static string[] Run(Host host, string component, string method, params string[] args)
        {
            using (IxleRenRuntimeHostObject instance = host.CreateComponent(component))
            {
                return host.RunJob(instance, method, args).ToArray();
            }
        }

        /// <summary>Imports the sample's process files; their jobs get the page count a rendition would give them.</summary>
        private static Host Import(OdinSystem system, int pagesPerJob)
        {
            var host = new Host(system.SettingsFile);
            // The job method must report exactly two process ids, one per sample process file, or
            // the helper fails.
            Assert.Equal(2, Run(host, "Importer", "SearchAndImportProcessFile", "import", "import").Length);
            // Sets the page count of every imported job at once. At 5 g per sheet, pagesPerJob
            // decides the envelope weight checked in the postage tests.
            system.Execute("UPDATE ODIN_JOB SET ODJ_PAGE_COUNT = " + pagesPerJob);
            return host;
        }

        /// <summary>
        /// Imports the sample's process files and gives their jobs the XPS renditions of the sample,
        /// as the rendition (part 2) would.
        /// </summary>
        private static Host ImportRendered(OdinSystem system)
        {
            Host host = Import(system, 1);
            // Both updates are needed in this order: the first gives every job state 1 and the
            // terms rendition, and the second overrides only the letter jobs with a two-page
            // rendition.
            system.Execute("UPDATE ODIN_JOB SET ODJ_STATE = 1, ODJ_RENDITION = 'renditions/terms.xps'");
            system.Execute("UPDATE ODIN_JOB SET ODJ_RENDITION = 'renditions/letter1.xps', ODJ_PAGE_COUNT = 2 WHERE ODJ_FORM_OID = 'FORM-LETTER'");
            return host;
        }

        [Fact]
        public void ImporterMakesProcessAndJobsFromTheImportFolder()
        {
            using (var system = new OdinSystem())
            {
                var host = new Host(system.SettingsFile);
                // A single call runs once (a second would find its file gone); the job method claims the files left.
                Assert.Equal(new[] { LetterProcess }, Run(host, "Importer", "ImportProcessFile", "import/letter1.xml", "import/letter1"));
                Assert.Equal(new[] { NoticeProcess }, Run(host, "Importer", "SearchAndImportProcessFile", "import", "import"));

                // The letter process yields two jobs (letter and terms) and the notice process
                // one, three jobs in all.
                Assert.Equal(2, System.Convert.ToInt32(system.Value("SELECT COUNT(*) FROM ODIN_JOB WHERE ODJ_PROCESS_ID = '" + LetterProcess + "'")));
                Assert.Equal(1, System.Convert.ToInt32(system.Value("SELECT COUNT(*) FROM ODIN_JOB WHERE ODJ_PROCESS_ID = '" + NoticeProcess + "'")));
                Assert.Equal("Terms", system.Value("SELECT ODJ_FORM_NAME FROM ODIN_JOB WHERE ODJ_FORM_OID = 'FORM-TERMS'"));
                // ODJ_FILENAME holds a path relative to the work folder, where the importer copied
                // the document.
                string copy = (string)system.Value("SELECT ODJ_FILENAME FROM ODIN_JOB WHERE ODJ_FORM_OID = 'FORM-LETTER'");
                Assert.Equal("Dear customer,\nthis is the first letter.\n", File.ReadAllText(Path.Combine(system.WorkFolder, copy)));
                // The process files are gone once imported; a second run finds nothing.
                Assert.Empty(Directory.GetFiles(Path.Combine(system.WorkFolder, "import")));
                // With the import folder empty, the job method returns no ids.
                Assert.Empty(Run(host, "Importer", "SearchAndImportProcessFile", "import", "import"));
            }
        }

        [Fact]
        public void FilterPutsTheJobsOfAProcessIntoAnEnvelopeOfANewStack()
        {
            using (var system = new OdinSystem())
            {
                Host host = Import(system, 1);
                // The default filter takes only the letter process; its result is checked through
                // the stack, envelope and job rows.
                Run(host, "Filter", "Run");

                // Exactly one stack exists, so single-row queries without a WHERE are unambiguous
                // here.
                object stackId = system.Value("SELECT ODS_ID FROM ODIN_STACK");
                // The filter marks the new stack with type 50; later components select stacks by
                // type.
                Assert.Equal(50, System.Convert.ToInt32(system.Value("SELECT ODS_STACKTYPE FROM ODIN_STACK")));
                Assert.Equal(1, System.Convert.ToInt32(system.Value("SELECT ODS_ENVELOPE_COUNT FROM ODIN_STACK")));
                Assert.Equal(2, System.Convert.ToInt32(system.Value("SELECT ODS_JOB_COUNT FROM ODIN_STACK")));
                Assert.Equal("Letters", system.Value("SELECT ODS_FILTERNAME FROM ODIN_STACK"));
                Assert.Equal(stackId, system.Value("SELECT ODE_STACK_ID FROM ODIN_ENVELOPE"));
                object envelopeId = system.Value("SELECT ODE_ID FROM ODIN_ENVELOPE");
                // Both jobs of the letter process share the one envelope.
                Assert.Equal(2, System.Convert.ToInt32(system.Value("SELECT COUNT(*) FROM ODIN_JOB WHERE ODJ_ENV_ID = " + envelopeId)));
                // The filter writes the printer name onto each job it places.
                Assert.Equal("Printer1", system.Value("SELECT ODJ_PRINTER_NAME FROM ODIN_JOB WHERE ODJ_ENV_ID = " + envelopeId + " AND ODJ_FORM_NAME = 'Terms'"));
                // The notice is left to its own filter.
                Assert.Equal(DBNull.Value, system.Value("SELECT ODJ_ENV_ID FROM ODIN_JOB WHERE ODJ_FORM_NAME = 'Notice'"));
                // A second run finds no open jobs and makes no stack.
                Run(host, "Filter", "Run");
                // Still one stack after the second run.
                Assert.Equal(1, System.Convert.ToInt32(system.Value("SELECT COUNT(*) FROM ODIN_STACK")));
            }
        }

        [Fact]
        public void EnvelopeTakesTheLightestPostageThatHoldsItsWeight()
        {
            using (var system = new OdinSystem())
            {
                // 2 jobs of 1 sheet at 5 g in a 4 g C5 envelope: 14 g, up to 20 g.
                Host host = Import(system, 1);
                // Weight traced: 2 jobs × 1 sheet × 5 g = 10 g of paper, plus the 4 g C5 envelope
                // = 14 g. The lightest postage holding 14 g is chosen.
                Run(host, "Filter", "Run");
                Assert.Equal("Letter20", system.Value("SELECT ODE_POSTAGE FROM ODIN_ENVELOPE"));
                Assert.Equal("C5", system.Value("SELECT ODE_NAME FROM ODIN_ENVELOPE"));
                Assert.Equal(14, System.Convert.ToInt32(system.Value("SELECT ODE_WEIGHT FROM ODIN_ENVELOPE")));
                // Paper count is the sheets in the envelope: 2 jobs × 1 page.
                Assert.Equal(2, System.Convert.ToInt32(system.Value("SELECT ODE_PAPER_COUNT FROM ODIN_ENVELOPE")));
            }
            using (var system = new OdinSystem())
            {
                // 2 jobs of 3 sheets: 30 g, too heavy for C5 (30 + 4 > 20), so 38 g in C4.
                Host host = Import(system, 3);
                // A second system is needed because the page count is set on import and a stack
                // already exists in the first.
                Run(host, "Filter", "Run");
                Assert.Equal("Letter50", system.Value("SELECT ODE_POSTAGE FROM ODIN_ENVELOPE"));
                Assert.Equal("C4", system.Value("SELECT ODE_NAME FROM ODIN_ENVELOPE"));
                // 2 jobs × 3 sheets × 5 g = 30 g; 38 − 30 = 8 g is the C4 envelope's own weight.
                Assert.Equal(38, System.Convert.ToInt32(system.Value("SELECT ODE_WEIGHT FROM ODIN_ENVELOPE")));
            }
        }

        [Fact]
        public void SplitMarkOnTheLastJobMakesNoFurtherEnvelope()
        {
            using (var system = new OdinSystem())
            {
                // The split filter is derived from LetterFilter.cs by text replacement, so the
                // test depends on that script containing "envelopes.CreateEnv();" exactly. The
                // inserted Last and Split calls run just before the envelope is created, that is,
                // on the last job.
                File.WriteAllText(Path.Combine(system.WorkFolder, "scripts/SplitFilter.cs"),
                    File.ReadAllText(Path.Combine(system.WorkFolder, "scripts/LetterFilter.cs")).Replace("LetterFilter", "SplitFilter")
                        .Replace("envelopes.CreateEnv();", "envelopes.Last(); envelopes.Split(); envelopes.CreateEnv();"));
                // Registers the script item and a filter manager component that uses it. This
                // happens before Import, which constructs the Host.
                system.AddSettings(new XElement("item", new XAttribute("type", "Script"), new XAttribute("name", "SplitFilter"), new XAttribute("script", "scripts/SplitFilter.cs")),
                    new XElement("component", new XAttribute("name", "SplitFilter"), new XAttribute("type", "odinfiltermanager"),
                        new XElement("param", new XAttribute("name", "dbAlias"), new XAttribute("ref", "OdinDb")),
                        new XElement("param", new XAttribute("name", "filterScript"), new XAttribute("ref", "SplitFilter"))));
                Host host = Import(system, 1);
                Run(host, "SplitFilter", "Run");
                // A split on the last job leaves nothing for a further envelope: one envelope with
                // both jobs and the same 14 g as without the split.
                Assert.Equal(1, System.Convert.ToInt32(system.Value("SELECT COUNT(*) FROM ODIN_ENVELOPE")));
                Assert.Equal(14, System.Convert.ToInt32(system.Value("SELECT ODE_WEIGHT FROM ODIN_ENVELOPE")));
            }
        }

        [Fact]
        public void EnvelopeTooHeavyForEveryPostageFailsAndLeavesTheJobsOpen()
        {
            using (var system = new OdinSystem())
            {
                // 2 jobs of 5 sheets: 50 g of paper, no postage takes it with an envelope.
                Host host = Import(system, 5);
                // The error message must carry the paper weight of 2 × 5 × 5 = 50 g.
                Exception error = Assert.ThrowsAny<Exception>(() => Run(host, "Filter", "Run"));
                Assert.Contains("50", error.Message);
                // No envelope row is written, and all three imported jobs keep ODJ_ENV_ID NULL.
                Assert.Equal(0, System.Convert.ToInt32(system.Value("SELECT COUNT(*) FROM ODIN_ENVELOPE")));
                Assert.Equal(3, System.Convert.ToInt32(system.Value("SELECT COUNT(*) FROM ODIN_JOB WHERE ODJ_ENV_ID IS NULL")));
            }
        }

        [Fact]
        public void ArchiveAndCustomProcessRunTheirScriptPerJobAndPassTheStackOn()
        {
            using (var system = new OdinSystem())
            {
                Host host = Import(system, 1);
                // Only the letter form is marked for archiving, so exactly one archive file is
                // expected.
                system.Execute("UPDATE ODIN_JOB SET ODJ_TO_ARCHIVE = 'Y' WHERE ODJ_FORM_OID = 'FORM-LETTER'");
                Run(host, "Filter", "Run");
                // Read as strings because RunJob returns ids as strings.
                string stackId = System.Convert.ToString(system.Value("SELECT ODS_ID FROM ODIN_STACK"));
                string letterJob = System.Convert.ToString(system.Value("SELECT ODJ_ID FROM ODIN_JOB WHERE ODJ_FORM_OID = 'FORM-LETTER'"));

                // ArchiveJobs picks up the filter's type 50 stack and returns its id.
                Assert.Equal(new[] { stackId }, Run(host, "Archive", "ArchiveJobs"));
                // The archive file is named by the job id with a .txt extension.
                Assert.Equal(new[] { letterJob + ".txt" }, Directory.GetFiles(Path.Combine(system.WorkFolder, "work/archive")).Select(Path.GetFileName));
                // Archive moves the stack from type 50 to 10, the type the custom component then
                // selects.
                Assert.Equal(10, System.Convert.ToInt32(system.Value("SELECT ODS_STACKTYPE FROM ODIN_STACK")));
                Assert.Equal("Y", System.Convert.ToString(system.Value("SELECT ODJ_ARCHIVED FROM ODIN_JOB WHERE ODJ_ID = " + letterJob)));

                Assert.Equal(new[] { stackId }, Run(host, "Custom", "ProcessJobs"));
                // One line per job of the stack; the first line belongs to the letter job, which
                // the letter process lists first.
                string[] lines = File.ReadAllLines(Path.Combine(system.WorkFolder, "work/processed.txt"));
                Assert.Equal(2, lines.Length);
                Assert.StartsWith("stack " + stackId + " envelope ", lines[0]);
                Assert.EndsWith("job " + letterJob + " form Letter", lines[0]);
                // Custom moves the stack on to type 20 and leaves its state NEW.
                Assert.Equal(20, System.Convert.ToInt32(system.Value("SELECT ODS_STACKTYPE FROM ODIN_STACK")));
                Assert.Equal((int)OdinStackState.NEW, System.Convert.ToInt32(system.Value("SELECT ODS_STATE FROM ODIN_STACK")));
                // Nothing is left for either component.
                Assert.Empty(Run(host, "Archive", "ArchiveJobs"));
            }
        }

        [Fact]
        public void StreamWritesTheStackWithOmrCodesAndStreamPrintPrintsItsDocuments()
        {
            using (var system = new OdinSystem())
            {
                Host host = ImportRendered(system);
                Run(host, "Filter", "Run");
                string stackId = System.Convert.ToString(system.Value("SELECT ODS_ID FROM ODIN_STACK"));
                string letterJob = System.Convert.ToString(system.Value("SELECT ODJ_ID FROM ODIN_JOB WHERE ODJ_FORM_OID = 'FORM-LETTER'"));
                string termsJob = System.Convert.ToString(system.Value("SELECT ODJ_ID FROM ODIN_JOB WHERE ODJ_FORM_OID = 'FORM-TERMS'"));
                // The stream selects type 20 stacks; the filter left 50, so the archive and custom
                // steps are skipped by setting the type directly.
                system.Execute("UPDATE ODIN_STACK SET ODS_STACKTYPE = 20");

                Assert.Equal(new[] { stackId }, Run(host, "Stream", "StreamDocuments"));
                string streamFile = Path.Combine(system.WorkFolder, "work/streams", stackId, stackId + ".str");
                // The stored print stream path is normalized with GetFullPath before it is
                // compared with the expected absolute path.
                Assert.Equal(streamFile, Path.GetFullPath(System.Convert.ToString(system.Value("SELECT ODS_PRINTSTREAM FROM ODIN_STACK"))));
                XElement envelope = XDocument.Load(streamFile).Root.Element("stack").Element("envelope");
                // Documents keep job order: letter first, then terms.
                Assert.Equal(new[] { letterJob, termsJob }, envelope.Elements("document").Select(d => (string)d.Attribute("id")));
                // OMR type A: start mark on the first sheet, a 3-bit sheet counter from bit 4 with
                // even parity (bit 2), the end mark (bit 1) on the envelope's last sheet.
                Assert.Equal(new[] { "1", "20", "34" }, envelope.Descendants("page").Select(p => (string)p.Attribute("omr")));
                // The first document's firstbin comes from the settings.
                Assert.Equal("Tray1", (string)envelope.Element("document").Attribute("firstbin"));
                // A .dsc file is written next to the .str stream.
                Assert.True(File.Exists(Path.ChangeExtension(streamFile, ".dsc")));
                // After streaming, the stack type is 40, which StreamPrint selects.
                Assert.Equal(40, System.Convert.ToInt32(system.Value("SELECT ODS_STACKTYPE FROM ODIN_STACK")));

                // StreamPrint writes one XPS per document, named "Stack <stack id>_<job id>.xps";
                // the file names are sorted because GetFiles gives no fixed order.
                Assert.Equal(new[] { stackId }, Run(host, "StreamPrint", "PrintDocument"));
                Assert.Equal(new[] { "Stack " + stackId + "_" + letterJob + ".xps", "Stack " + stackId + "_" + termsJob + ".xps" },
                    Directory.GetFiles(Path.Combine(system.WorkFolder, "work/outsourcer")).Select(Path.GetFileName).OrderBy(f => f));
                // Type 99 finishes the stack: it waits for its hold time before deletion.
                Assert.Equal(99, System.Convert.ToInt32(system.Value("SELECT ODS_STACKTYPE FROM ODIN_STACK")));
                Assert.Equal((int)OdinStackState.PrintFinalized, System.Convert.ToInt32(system.Value("SELECT ODS_STATE FROM ODIN_STACK")));
            }
        }

        [Fact]
        public void StreamKeepsTheJobDocumentsAfterOneAScriptAppendedItself()
        {
            using (var system = new OdinSystem())
            {
                // The document script appends the letter's document itself; the terms job is left to the stream.
                File.WriteAllText(Path.Combine(system.WorkFolder, "scripts/AppendLetter.cs"), string.Join("\n",
                    "using System; using System.Collections; using System.Reflection.Emit; using IxleRen.Common.Types;",
                    "public class AppendLetter : IMonalisaScript {",
                    "  public IDictionary Variables { get { return new Hashtable(); } }",
                    "  public IMonalisaPoolManager PoolInterface { get; set; }",
                    "  public IMonalisaDebugger DebugInterface { get; set; }",
                    "  public IMonalisaDataManager DataInterface { get; set; }",
                    "  public IVirtualDatabase VirtualDatabaseInterface { get; set; }",
                    "  public IMonalisaTrace TraceInterface { get; set; }",
                    "  public object ContextObject { get; set; }",
                    "  public string FileName { get { return \"AppendLetter.cs\"; } }",
                    "  public bool DebugMode { get { return false; } }",
                    "  public Type ContextInterfaceType { get { return typeof(IOdinStreamDocumentContext); } }",
                    "  public void Execute(DynamicMethod dynamicMethod) { Execute(); }",
                    "  public void Execute() {",
                    "    IOdinStreamDocumentContext stream = (IOdinStreamDocumentContext)ContextObject;",
                    "    if (stream.CurrentJob.GetValue(\"ODJ_FORM_NAME\") == \"Letter\") stream.AppendDocument(stream.StreamDoc, true, false);",
                    "  }",
                    "}"));
                // ScriptStream repeats the stream settings: state 0, type 20, unlocked stacks,
                // output to %StreamFolder%, passing stacks on to type 40. It adds documentStream,
                // which runs AppendLetter for each job.
                system.AddSettings(new XElement("item", new XAttribute("type", "Script"), new XAttribute("name", "AppendLetter"), new XAttribute("script", "scripts/AppendLetter.cs")),
                    new XElement("component", new XAttribute("name", "ScriptStream"), new XAttribute("type", "odinstream"),
                        new XElement("param", new XAttribute("name", "dbAlias"), new XAttribute("ref", "OdinDb")),
                        new XElement("param", new XAttribute("name", "stackSelect"), new XAttribute("value", "Select ODS_ID From ODIN_STACK Where ODS_STATE = 0 And ODS_STACKTYPE = 20 And ODS_LOCKBY Is Null")),
                        new XElement("param", new XAttribute("name", "nextStackType"), new XAttribute("value", "40")),
                        new XElement("param", new XAttribute("name", "streamOutputPath"), new XAttribute("value", "%StreamFolder%")),
                        new XElement("param", new XAttribute("name", "omrDefinition"), new XAttribute("ref", "OmrDefinition")),
                        new XElement("param", new XAttribute("name", "documentStream"), new XAttribute("ref", "AppendLetter"))));
                Host host = ImportRendered(system);
                Run(host, "Filter", "Run");
                string stackId = System.Convert.ToString(system.Value("SELECT ODS_ID FROM ODIN_STACK"));
                string letterJob = System.Convert.ToString(system.Value("SELECT ODJ_ID FROM ODIN_JOB WHERE ODJ_FORM_OID = 'FORM-LETTER'"));
                string termsJob = System.Convert.ToString(system.Value("SELECT ODJ_ID FROM ODIN_JOB WHERE ODJ_FORM_OID = 'FORM-TERMS'"));
                system.Execute("UPDATE ODIN_STACK SET ODS_STACKTYPE = 20");

                Assert.Equal(new[] { stackId }, Run(host, "ScriptStream", "StreamDocuments"));
                XElement envelope = XDocument.Load(Path.Combine(system.WorkFolder, "work/streams", stackId, stackId + ".str")).Root.Element("stack").Element("envelope");
                // Each job's document still appears exactly once and in job order, whether the
                // script or the stream appended it.
                Assert.Equal(new[] { letterJob, termsJob }, envelope.Elements("document").Select(d => (string)d.Attribute("id")));
            }
        }

        [Fact]
        public void StackFailingInTheMiddleEndsInErrorAndUnlocked()
        {
            using (var system = new OdinSystem())
            {
                Host host = ImportRendered(system);
                // Only the terms job points at missing.xps, so streaming fails on the stack's
                // second document, after the letter was handled.
                system.Execute("UPDATE ODIN_JOB SET ODJ_RENDITION = 'renditions/missing.xps' WHERE ODJ_FORM_OID = 'FORM-TERMS'");
                Run(host, "Filter", "Run");
                system.Execute("UPDATE ODIN_STACK SET ODS_STACKTYPE = 20");

                // The failure surfaces from RunJob as an exception.
                Assert.ThrowsAny<Exception>(() => Run(host, "Stream", "StreamDocuments"));
                // The stack is not left in work: it is unlocked, in error, with the reason.
                Assert.Equal((int)OdinStackState.ERROR, System.Convert.ToInt32(system.Value("SELECT ODS_STATE FROM ODIN_STACK")));
                // ODS_LOCKBY is NULL again, so the stack can be selected later.
                Assert.Equal(DBNull.Value, system.Value("SELECT ODS_LOCKBY FROM ODIN_STACK"));
                Assert.Contains("missing.xps", System.Convert.ToString(system.Value("SELECT ODS_MESSAGETEXT FROM ODIN_STACK")));
                // The type stays 20, so the failed stack is not passed on to StreamPrint.
                Assert.Equal(20, System.Convert.ToInt32(system.Value("SELECT ODS_STACKTYPE FROM ODIN_STACK")));
            }
        }

        [Fact]
        public void PrintWritesTheJobsOfAStackToTheirPrinter()
        {
            using (var system = new OdinSystem())
            {
                Host host = ImportRendered(system);
                // NoticeFilter takes only the notice process, so its stack holds the single notice
                // job.
                Run(host, "NoticeFilter", "Run");
                string stackId = System.Convert.ToString(system.Value("SELECT ODS_ID FROM ODIN_STACK"));
                string noticeJob = System.Convert.ToString(system.Value("SELECT ODJ_ID FROM ODIN_JOB WHERE ODJ_FORM_OID = 'FORM-NOTICE'"));
                // The filter put the printer of its definition on the job.
                Assert.Equal("PRN-1", system.Value("SELECT ODJ_PRINTER_OID FROM ODIN_JOB WHERE ODJ_ID = " + noticeJob));
                // Print finds its jobs through ODJ_STACK_ID, set here by the filter.
                Assert.Equal(stackId, System.Convert.ToString(system.Value("SELECT ODJ_STACK_ID FROM ODIN_JOB WHERE ODJ_ID = " + noticeJob)));

                Assert.Equal(new[] { stackId }, Run(host, "Print", "PrintJob"));
                // The printer named in the notice filter's definition writes into work/printer1,
                // one XPS per job.
                Assert.Equal(new[] { "Stack " + stackId + "_" + noticeJob + ".xps" },
                    Directory.GetFiles(Path.Combine(system.WorkFolder, "work/printer1")).Select(Path.GetFileName));
                // Besides finishing the stack, Print marks each job Printed.
                Assert.Equal((int)OdinJobState.Printed, System.Convert.ToInt32(system.Value("SELECT ODJ_STATE FROM ODIN_JOB WHERE ODJ_ID = " + noticeJob)));
                Assert.Equal(99, System.Convert.ToInt32(system.Value("SELECT ODS_STACKTYPE FROM ODIN_STACK")));
                Assert.Equal((int)OdinStackState.PrintFinalized, System.Convert.ToInt32(system.Value("SELECT ODS_STATE FROM ODIN_STACK")));
            }
        }

        [Fact]
        public void DbTasksSetBackFailedStacksAndPurgeDeletedStacksAndProcesses()
        {
            using (var system = new OdinSystem())
            {
                Host host = Import(system, 1);
                Run(host, "Filter", "Run");
                string stackId = System.Convert.ToString(system.Value("SELECT ODS_ID FROM ODIN_STACK"));

                // A stack in error is set back to ready once its retry time has come.
                system.Execute("UPDATE ODIN_STACK SET ODS_STATE = 3, ODS_RETRY_AT = '2999-01-01T00:00:00'");
                Assert.Empty(Run(host, "DbTasks", "SetBackStackState"));
                // With the retry time in the past, the same call picks the stack up and returns
                // its id.
                system.Execute("UPDATE ODIN_STACK SET ODS_RETRY_AT = '2020-01-01T00:00:00'");
                Assert.Equal(new[] { stackId }, Run(host, "DbTasks", "SetBackStackState"));
                Assert.Equal((int)OdinStackState.Ready, System.Convert.ToInt32(system.Value("SELECT ODS_STATE FROM ODIN_STACK")));

                // A stack that waits for deletion is kept until its time has come.
                system.Execute("UPDATE ODIN_STACK SET ODS_STATE = 4, ODS_DELETE_AT = '2999-01-01T00:00:00'");
                // The empty string is passed as DeleteStack's single argument.
                Assert.Empty(Run(host, "DbTasks", "DeleteStack", ""));
                // Then it goes with its envelopes.
                system.Execute("UPDATE ODIN_STACK SET ODS_DELETE_AT = '2020-01-01T00:00:00'");
                // Once the time has passed, the stack row and its envelope rows are both deleted.
                Assert.Equal(new[] { stackId }, Run(host, "DbTasks", "DeleteStack", ""));
                Assert.Equal(0, System.Convert.ToInt32(system.Value("SELECT COUNT(*) FROM ODIN_STACK")));
                Assert.Equal(0, System.Convert.ToInt32(system.Value("SELECT COUNT(*) FROM ODIN_ENVELOPE")));

                // A process marked for deletion is purged with its jobs.
                system.Execute("UPDATE ODIN_PROCESS SET ODP_STATE = 3");
                Assert.NotEmpty(Run(host, "DbTasks", "DeleteProcessRecords", "10"));
                // Both the process rows and all three job rows are gone.
                Assert.Equal(0, System.Convert.ToInt32(system.Value("SELECT COUNT(*) FROM ODIN_PROCESS")));
                Assert.Equal(0, System.Convert.ToInt32(system.Value("SELECT COUNT(*) FROM ODIN_JOB")));
            }
        }

        [Fact]
        public void ImporterReportsADestinationWithAnUnknownVariable()
        {
            using (var system = new OdinSystem())
            {
                // A component whose destination names a variable the settings do not define, and
                // which otherwise has the database alias.
                system.AddSettings(new XElement("component", new XAttribute("name", "Unresolved"), new XAttribute("type", "odinprocessimporter"),
                    new XElement("param", new XAttribute("name", "documentBaseDestinationDirectory"), new XAttribute("value", "%NoSuchFolder%")),
                    new XElement("param", new XAttribute("name", "dbAliasReference"), new XAttribute("ref", "OdinDb"))));
                var host = new Host(system.SettingsFile);
                // The failure is an IxleRenException whose Token names the cause and whose message
                // quotes the unresolved variable.
                IxleRenException error = Assert.ThrowsAny<IxleRenException>(() => Run(host, "Unresolved", "SearchAndImportProcessFile", "import", "import"));
                Assert.Equal("CouldNotResolveVariable", error.Token);
                Assert.Contains("%NoSuchFolder%", error.Message);
            }
        }

        [Fact]
        public void ComponentWithoutDatabaseAliasReportsItsOwnError()
        {
            using (var system = new OdinSystem())
            {
                // Same component type, but with no dbAliasReference parameter at all.
                system.AddSettings(new XElement("component", new XAttribute("name", "NoAlias"), new XAttribute("type", "odinprocessimporter"),
                    new XElement("param", new XAttribute("name", "documentBaseDestinationDirectory"), new XAttribute("value", "work/documents"))));
                var host = new Host(system.SettingsFile);
                IxleRenException error = Assert.ThrowsAny<IxleRenException>(() => Run(host, "NoAlias", "SearchAndImportProcessFile", "import", "import"));
                // The token names the missing alias, and the message names the component, here
                // NoAlias.
                Assert.Equal("DbAliasIsMissing", error.Token);
                // Nothing is imported or removed: the letter process file is still in the import
                // folder.
                Assert.Contains("NoAlias", error.Message);
                // The process file stays for a run with the alias.
                Assert.True(File.Exists(Path.Combine(system.WorkFolder, "import/letter1.xml")));
            }
        }
    }
}
