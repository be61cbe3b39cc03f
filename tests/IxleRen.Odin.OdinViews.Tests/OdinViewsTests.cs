/*
 * Drives the views through a ShellDriver and checks each view's rows and actions. Every test opens
 * a view by its ribbon menu text and reads grid rows as pipe-separated strings whose first field
 * is the row id. It triggers actions through the driver and checks their effect with SQL on the
 * sandbox database. Open returns null on success and otherwise the message shown; the last test
 * relies on this to check the setting that names the view system.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace IxleRen.Odin.OdinViews.Tests
{
    /// <summary>
    /// The views of each family opened from the shell's ribbon menu on the sample database, and
    /// their actions run through the views' controllers and the Basic OWS service; each test on a
    /// sandbox (database, service, shell) of its own.
    /// </summary>
    public class OdinViewsTests : IDisposable
    {
        private readonly ShellSandbox fSandbox;
        private readonly ShellDriver fShell;

        public OdinViewsTests()
        {
            fSandbox = new ShellSandbox();
            fShell = fSandbox.Shell(fSandbox.ShellConfig);
        }

        public void Dispose()
        {
            // The shell is closed before the sandbox it was started from is disposed.
            fShell.Close();
            fSandbox.Dispose();
        }

        [Fact]
        public void ProcessViewSuspendsAndResubmitsThroughOws()
        {
            Assert.Null(fShell.Open("Menu title process view"));
            // The sample data holds processes 1, 2 and 3, listed in that order.
            Assert.Equal(new[] { "1", "2", "3" }, fShell.Rows("fProcessGrid").Select(r => r.Split('|')[0]).ToArray());

            // An empty string means the action reported no error; process 1 then has state 2 in
            // the database.
            Assert.Equal(string.Empty, fShell.Process("Suspend", 1));
            Assert.Equal(2, System.Convert.ToInt32(fSandbox.Value("SELECT ODP_STATE FROM ODIN_PROCESS WHERE ODP_ID = 1")));
            // The grid shows stored values until UpdateView; after it, the third field of row 1
            // reads "2".
            fShell.UpdateView();
            Assert.Equal("2", fShell.Rows("fProcessGrid")[0].Split('|')[2]);

            Assert.Equal(string.Empty, fShell.Process("ResubmitProcess", 3));
            // The check only requires that the status is no longer 3 after the resubmit.
            Assert.NotEqual(3, System.Convert.ToInt32(fSandbox.Value("SELECT ODP_STATUS FROM ODIN_PROCESS WHERE ODP_ID = 3")));
        }

        [Fact]
        public void StackViewShowsTheStackEditViewAndSavesPriorityAndHoldTime()
        {
            Assert.Null(fShell.Open("Menu title stack view"));
            Assert.Contains(fShell.Rows("gridStack"), r => r.StartsWith("10|"));

            // Stack 10 opens in the edit view, whose envelope grid lists envelopes 100 and 101.
            fShell.ShowStack(10, true);
            Assert.Equal("Title stack edit: 10", fShell.ActiveTitle);
            Assert.Equal(new[] { "100", "101" }, fShell.Rows("fEnvelopeGrid").Select(r => r.Split('|')[0]).ToArray());
            // SaveStack(7, 30) stores priority 7 and hold time 30 for stack 10.
            Assert.True(fShell.SaveStack(7, 30));
            Assert.Equal(7, System.Convert.ToInt32(fSandbox.Value("SELECT ODS_PRIORITY FROM ODIN_STACK WHERE ODS_ID = 10")));
            Assert.Equal(30, System.Convert.ToInt32(fSandbox.Value("SELECT ODS_HOLDTIME FROM ODIN_STACK WHERE ODS_ID = 10")));
        }

        [Fact]
        public void StackViewKeepsItsHeadersInSightAndFreesALockedStack()
        {
            Assert.Null(fShell.Open("Menu title stack view"));
            // The bookmark strip shows with a bookmark only, and then above the grid's column headers.
            Assert.Empty(fShell.ControlsBeside("gridStack"));
            fShell.Bookmark(10);
            Assert.Equal(new[] { "toolStripBookmark" }, fShell.ControlsBeside("gridStack"));
            // The free command is offered for the locked stack 10, and freeing it reports no error
            // and moves its state away from 3.
            Assert.True(fShell.Offered("cmiStackFree"));
            Assert.Equal(string.Empty, fShell.Stack("Free", 10));
            Assert.NotEqual(3, System.Convert.ToInt32(fSandbox.Value("SELECT ODS_STATE FROM ODIN_STACK WHERE ODS_ID = 10")));
        }

        [Fact]
        public void StackViewShortcutRunsNoCommandThatItsMenuWouldNotOffer()
        {
            Assert.Null(fShell.Open("Menu title stack view"));
            // Stack 10 is locked, so its menu does not offer Suspend; Ctrl+S leaves it locked.
            fShell.StackShortcut("cmiStackSuspend", 10);
            Assert.Equal(3, System.Convert.ToInt32(fSandbox.Value("SELECT ODS_STATE FROM ODIN_STACK WHERE ODS_ID = 10")));
        }

        [Fact]
        public void ProcessViewSetsAJobPrinterAndSortsTheProcessesInItsDialogs()
        {
            Assert.Null(fShell.Open("Menu title process view"));
            // Setting the printer for job 1005 of process 3 reports no error and stores PRN-1 on
            // the job row.
            Assert.Equal(string.Empty, fShell.SetJobPrinter(3, 1005));
            Assert.Equal("PRN-1", fSandbox.Value("SELECT ODJ_PRINTER_OID FROM ODIN_JOB WHERE ODJ_ID = 1005"));

            // Down and Up move the first column of the sort dialog and back; Ok sorts by it, descending.
            string[][] columns = fShell.SortProcesses();
            // columns[1] has the first two entries of columns[0] swapped, for example A,B,C
            // becomes B,A,C; columns[2] is back to A,B,C.
            Assert.Equal(new[] { columns[0][1], columns[0][0] }.Concat(columns[0].Skip(2)), columns[1]);
            Assert.Equal(columns[0], columns[2]);
            Assert.Equal(new[] { "3", "2", "1" }, fShell.Rows("fProcessGrid").Select(r => r.Split('|')[0]).ToArray());
        }

        [Fact]
        public void OpenJobViewCreatesAStackFromOpenJobs()
        {
            Assert.Null(fShell.Open("Menu title open job view"));
            Assert.Equal(new[] { "1003", "1004", "1005" }, fShell.Rows("fJobGrid").Select(r => r.Split('|')[0]).ToArray());
            // Only jobs 1003 and 1004 of the three open jobs are stacked, and both then carry a
            // stack id.
            fShell.CreateStackFromOpenJobs(1003, 1004);
            Assert.Equal(2, System.Convert.ToInt32(fSandbox.Value("SELECT COUNT(*) FROM ODIN_JOB WHERE ODJ_ID IN (1003, 1004) AND ODJ_STACK_ID IS NOT NULL")));
        }

        [Fact]
        public void EnvelopeViewShowsTheEnvelopes()
        {
            Assert.Null(fShell.Open("Envelope"));
            Assert.Equal(new[] { "100", "101" }, fShell.Rows("fEnvelopeGrid").Select(r => r.Split('|')[0]).ToArray());
        }

        [Fact]
        public void CorrespondenceCommunicationAndRequestViewsShowTheirRowsAndResubmit()
        {
            Assert.Null(fShell.Open("Menu title correspondence view"));
            Assert.Single(fShell.Rows("fCorrespondenceGrid"));
            Assert.Equal(fShell.Sizes("fCorrespondenceGrid")[0], fShell.Sizes("fCorrespondenceGrid")[1]);
            fShell.ResubmitCorrespondence(1);
            Assert.NotEqual(3, System.Convert.ToInt32(fSandbox.Value("SELECT REC_STATUS FROM REGISTERED_CORRESPONDENCE WHERE REC_ID = 1")));

            Assert.Null(fShell.Open("Menu title communication view"));
            Assert.Single(fShell.Rows("fCommunicationGrid"));
            fShell.ResubmitCommunication(1);
            Assert.NotEqual(3, System.Convert.ToInt32(fSandbox.Value("SELECT PC_STATUS FROM PRINT_COMMUNICATION WHERE PC_ID = 1")));

            Assert.Null(fShell.Open("Menu title request view"));
            Assert.Single(fShell.Rows("fRequestGrid"));
            Assert.Null(fShell.Open("Menu title request summary view"));
            Assert.StartsWith("1|REQ-2026-001", fShell.Rows("fRequestSummaryGrid").Single());
        }

        [Fact]
        public void AViewOpenedWithoutTheSystemSettingGivesTheModulesMessage()
        {
            string config = Path.Combine(fSandbox.Folder, "nosystem.config");
            // The copy is the sandbox config with the odinviewsystemoid entry removed, matched by
            // its exact element text.
            File.WriteAllText(config, File.ReadAllText(fSandbox.ShellConfig).Replace("<add key=\"odinviewsystemoid\" value=\"ODINSYS\" />", string.Empty));
            ShellDriver shell = fSandbox.Shell(config);
            // The finally block closes this second shell even when the assertion fails; the
            // class's own shell is still closed in Dispose.
            try
            {
                Assert.Equal("Odin view system O id not configured", shell.Open("Menu title process view"));
            }
            finally
            {
                shell.Close();
            }
        }
    }
}
