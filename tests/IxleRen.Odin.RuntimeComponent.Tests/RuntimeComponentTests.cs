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
        private const string ProcessId = "{6A1D1A50-0000-4000-8000-000000000001}";

        private static string[] Run(Host host, string component, string method, params string[] args)
        {
            using (IxleRenRuntimeHostObject instance = host.CreateComponent(component))
            {
                return host.RunJob(instance, method, args).ToArray();
            }
        }

        /// <summary>Imports the sample's process file; its jobs get the page count a rendition would give them.</summary>
        private static Host Import(OdinSystem system, int pagesPerJob)
        {
            var host = new Host(system.SettingsFile);
            Assert.Equal(new[] { ProcessId }, Run(host, "Importer", "SearchAndImportProcessFile", "import", "import"));
            system.Execute("UPDATE ODIN_JOB SET ODJ_PAGE_COUNT = " + pagesPerJob);
            return host;
        }

        [Fact]
        public void ImporterMakesProcessAndJobsFromTheImportFolder()
        {
            using (var system = new OdinSystem())
            {
                var host = new Host(system.SettingsFile);
                Assert.Equal(new[] { ProcessId }, Run(host, "Importer", "SearchAndImportProcessFile", "import", "import"));

                Assert.Equal(2, Convert.ToInt32(system.Value("SELECT COUNT(*) FROM ODIN_JOB WHERE ODJ_PROCESS_ID = '" + ProcessId + "'")));
                Assert.Equal("Terms", system.Value("SELECT ODJ_FORM_NAME FROM ODIN_JOB WHERE ODJ_FORM_OID = 'FORM-TERMS'"));
                string copy = (string)system.Value("SELECT ODJ_FILENAME FROM ODIN_JOB WHERE ODJ_FORM_OID = 'FORM-LETTER'");
                Assert.Equal("Dear customer,\nthis is the first letter.\n", File.ReadAllText(Path.Combine(system.WorkFolder, copy)));
                // The process file is gone once imported; a second run finds nothing.
                Assert.False(File.Exists(Path.Combine(system.WorkFolder, "import/letter1.xml")));
                Assert.Empty(Run(host, "Importer", "SearchAndImportProcessFile", "import", "import"));
            }
        }

        [Fact]
        public void FilterPutsTheJobsOfAProcessIntoAnEnvelopeOfANewStack()
        {
            using (var system = new OdinSystem())
            {
                Host host = Import(system, 1);
                Run(host, "Filter", "Run");

                object stackId = system.Value("SELECT ODS_ID FROM ODIN_STACK");
                Assert.Equal(50, Convert.ToInt32(system.Value("SELECT ODS_STACKTYPE FROM ODIN_STACK")));
                Assert.Equal(1, Convert.ToInt32(system.Value("SELECT ODS_ENVELOPE_COUNT FROM ODIN_STACK")));
                Assert.Equal(2, Convert.ToInt32(system.Value("SELECT ODS_JOB_COUNT FROM ODIN_STACK")));
                Assert.Equal("Letters", system.Value("SELECT ODS_FILTERNAME FROM ODIN_STACK"));
                Assert.Equal(stackId, system.Value("SELECT ODE_STACK_ID FROM ODIN_ENVELOPE"));
                object envelopeId = system.Value("SELECT ODE_ID FROM ODIN_ENVELOPE");
                Assert.Equal(2, Convert.ToInt32(system.Value("SELECT COUNT(*) FROM ODIN_JOB WHERE ODJ_ENV_ID = " + envelopeId)));
                // A second run finds no open jobs and makes no stack.
                Run(host, "Filter", "Run");
                Assert.Equal(1, Convert.ToInt32(system.Value("SELECT COUNT(*) FROM ODIN_STACK")));
            }
        }

        [Fact]
        public void EnvelopeTakesTheLightestPostageThatHoldsItsWeight()
        {
            using (var system = new OdinSystem())
            {
                // 2 jobs of 1 sheet at 5 g in a 4 g C5 envelope: 14 g, up to 20 g.
                Host host = Import(system, 1);
                Run(host, "Filter", "Run");
                Assert.Equal("Letter20", system.Value("SELECT ODE_POSTAGE FROM ODIN_ENVELOPE"));
                Assert.Equal("C5", system.Value("SELECT ODE_NAME FROM ODIN_ENVELOPE"));
                Assert.Equal(14, Convert.ToInt32(system.Value("SELECT ODE_WEIGHT FROM ODIN_ENVELOPE")));
                Assert.Equal(2, Convert.ToInt32(system.Value("SELECT ODE_PAPER_COUNT FROM ODIN_ENVELOPE")));
            }
            using (var system = new OdinSystem())
            {
                // 2 jobs of 3 sheets: 30 g, too heavy for C5 (30 + 4 > 20), so 38 g in C4.
                Host host = Import(system, 3);
                Run(host, "Filter", "Run");
                Assert.Equal("Letter50", system.Value("SELECT ODE_POSTAGE FROM ODIN_ENVELOPE"));
                Assert.Equal("C4", system.Value("SELECT ODE_NAME FROM ODIN_ENVELOPE"));
                Assert.Equal(38, Convert.ToInt32(system.Value("SELECT ODE_WEIGHT FROM ODIN_ENVELOPE")));
            }
        }

        [Fact]
        public void EnvelopeTooHeavyForEveryPostageFailsAndLeavesTheJobsOpen()
        {
            using (var system = new OdinSystem())
            {
                // 2 jobs of 5 sheets: 50 g of paper, no postage takes it with an envelope.
                Host host = Import(system, 5);
                Exception error = Assert.ThrowsAny<Exception>(() => Run(host, "Filter", "Run"));
                Assert.Contains("50", error.Message);
                Assert.Equal(0, Convert.ToInt32(system.Value("SELECT COUNT(*) FROM ODIN_ENVELOPE")));
                Assert.Equal(2, Convert.ToInt32(system.Value("SELECT COUNT(*) FROM ODIN_JOB WHERE ODJ_ENV_ID IS NULL")));
            }
        }

        [Fact]
        public void ArchiveAndCustomProcessRunTheirScriptPerJobAndPassTheStackOn()
        {
            using (var system = new OdinSystem())
            {
                Host host = Import(system, 1);
                system.Execute("UPDATE ODIN_JOB SET ODJ_TO_ARCHIVE = 'Y' WHERE ODJ_FORM_OID = 'FORM-LETTER'");
                Run(host, "Filter", "Run");
                string stackId = Convert.ToString(system.Value("SELECT ODS_ID FROM ODIN_STACK"));
                string letterJob = Convert.ToString(system.Value("SELECT ODJ_ID FROM ODIN_JOB WHERE ODJ_FORM_OID = 'FORM-LETTER'"));

                Assert.Equal(new[] { stackId }, Run(host, "Archive", "ArchiveJobs"));
                Assert.Equal(new[] { letterJob + ".txt" }, Directory.GetFiles(Path.Combine(system.WorkFolder, "work/archive")).Select(Path.GetFileName));
                Assert.Equal(40, Convert.ToInt32(system.Value("SELECT ODS_STACKTYPE FROM ODIN_STACK")));
                Assert.Equal("Y", Convert.ToString(system.Value("SELECT ODJ_ARCHIVED FROM ODIN_JOB WHERE ODJ_ID = " + letterJob)));

                Assert.Equal(new[] { stackId }, Run(host, "Custom", "ProcessJobs"));
                string[] lines = File.ReadAllLines(Path.Combine(system.WorkFolder, "work/processed.txt"));
                Assert.Equal(2, lines.Length);
                Assert.StartsWith("stack " + stackId + " envelope ", lines[0]);
                Assert.EndsWith("job " + letterJob + " form Letter", lines[0]);
                Assert.Equal(99, Convert.ToInt32(system.Value("SELECT ODS_STACKTYPE FROM ODIN_STACK")));
                // Type 99 finishes the stack: it waits for its hold time before deletion.
                Assert.Equal((int)OdinStackState.PrintFinalized, Convert.ToInt32(system.Value("SELECT ODS_STATE FROM ODIN_STACK")));
                Assert.NotEqual(DBNull.Value, system.Value("SELECT ODS_DELETE_AT FROM ODIN_STACK"));
                // Nothing is left for either component.
                Assert.Empty(Run(host, "Archive", "ArchiveJobs"));
            }
        }

        [Fact]
        public void DbTasksPurgeDeletedStacksAndProcesses()
        {
            using (var system = new OdinSystem())
            {
                Host host = Import(system, 1);
                Run(host, "Filter", "Run");
                string stackId = Convert.ToString(system.Value("SELECT ODS_ID FROM ODIN_STACK"));

                // A stack that waits for deletion is kept until its time has come.
                system.Execute("UPDATE ODIN_STACK SET ODS_STATE = 4, ODS_DELETE_AT = '2999-01-01T00:00:00'");
                Assert.Empty(Run(host, "DbTasks", "DeleteStack", ""));
                // Then it goes with its envelopes.
                system.Execute("UPDATE ODIN_STACK SET ODS_DELETE_AT = '2020-01-01T00:00:00'");
                Assert.Equal(new[] { stackId }, Run(host, "DbTasks", "DeleteStack", ""));
                Assert.Equal(0, Convert.ToInt32(system.Value("SELECT COUNT(*) FROM ODIN_STACK")));
                Assert.Equal(0, Convert.ToInt32(system.Value("SELECT COUNT(*) FROM ODIN_ENVELOPE")));

                // A process marked for deletion is purged with its jobs.
                system.Execute("UPDATE ODIN_PROCESS SET ODP_STATE = 3");
                Assert.NotEmpty(Run(host, "DbTasks", "DeleteProcessRecords", "10"));
                Assert.Equal(0, Convert.ToInt32(system.Value("SELECT COUNT(*) FROM ODIN_PROCESS")));
                Assert.Equal(0, Convert.ToInt32(system.Value("SELECT COUNT(*) FROM ODIN_JOB")));
            }
        }

        [Fact]
        public void ComponentWithoutDatabaseAliasReportsItsOwnError()
        {
            using (var system = new OdinSystem())
            {
                system.AddSettings(new XElement("component", new XAttribute("name", "NoAlias"), new XAttribute("type", "odinprocessimporter"),
                    new XElement("param", new XAttribute("name", "documentBaseDestinationDirectory"), new XAttribute("value", "work/documents"))));
                var host = new Host(system.SettingsFile);
                IxleRenException error = Assert.ThrowsAny<IxleRenException>(() => Run(host, "NoAlias", "SearchAndImportProcessFile", "import", "import"));
                Assert.Equal("DbAliasIsMissing", error.Token);
                Assert.Contains("NoAlias", error.Message);
                // The process file stays for a run with the alias.
                Assert.True(File.Exists(Path.Combine(system.WorkFolder, "import/letter1.xml")));
            }
        }
    }
}
