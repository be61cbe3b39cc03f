/*
 * Runs the content import program end to end against a fresh repository database and checks the
 * rows it leaves behind. Each test builds an export folder with Export, runs the program through
 * Repository, and compares query results flattened into pipe-joined strings. Ok is for runs that
 * must succeed. Tests that expect failure call repository.Run directly and check the exit code: 1
 * for an existing system, 2 for usage errors, 3 for missing folders or content files, and 4 for a
 * failing object or an unknown system. xUnit creates a new instance for each test, so every test
 * gets its own database and sandbox folder, which Dispose removes.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace IxleRen.ContentImport.Tests
{
    public class ContentImportTests : IDisposable
    {
        /// <summary>
        /// Created with the instance, so each test starts from an empty catalog with the shipped
        /// schema.
        /// </summary>
        private readonly Repository repository = new Repository();

        /// <summary>
        /// An export of two systems: "crm" relates to "docs" and its object "offer" uses "logo" of docs.
        /// </summary>
        private string Export(string offerLabel = "Offer")
        {
            // The top-level content.xml lists the systems, and each system has an <oid>.xml plus a
            // subfolder with its own content.xml and one file per object. offerLabel goes
            // unchanged into a single-quoted attribute, so it must not contain an apostrophe or
            // other XML markup.
            return repository.Write("export",
                "content.xml", "<content><item oid='crm' name='CRM'/><item oid='docs' name='Documents'/></content>",
                "layout.xml", "<layout><system oid='crm'/><system oid='docs'/></layout>",
                "crm.xml", "<item oid='crm' type='System'><reference oid='docs' system='docs' type='Individual'/><customattribute name='owner'>Sales</customattribute></item>",
                "docs.xml", "<item oid='docs' type='System'/>",
                "crm/content.xml", "<content><item oid='offer'/></content>",
                "crm/offer.xml", "<item oid='offer' type='TextDocument' name='" + offerLabel + "'><attribute alias='language'>en</attribute><reference oid='logo' system='docs' type='Form'/></item>",
                "docs/content.xml", "<content><item oid='logo'/></content>",
                "docs/logo.xml", "<item oid='logo' type='Form' name='Logo'/>");
        }

        /// <summary>
        /// When the exit code isn't 0, the test fails with the exit code and the program's whole
        /// output as its message. Otherwise the result is returned for further checks.
        /// </summary>
        private Result Ok(params string[] args)
        {
            Result result = repository.Run(args);
            Assert.True(result.ExitCode == 0, result.ToString());
            return result;
        }

        /// <summary>
        /// The inner join on ITM_SYSTEM_DBID yields rows as oid|label|revision|system oid. In the
        /// expected results only the objects appear, not the systems themselves.
        /// </summary>
        private const string Objects =
            "SELECT i.ITM_OID, i.ITM_LABEL, i.ITM_REVISION, s.ITM_OID FROM MR_ITEM i INNER JOIN MR_ITEM s ON s.ITM_DBID = i.ITM_SYSTEM_DBID ORDER BY i.ITM_OID";

        [Fact]
        public void FullImportCreatesTheSystemsTheirObjectsReferencesAndTheLayout()
        {
            string export = Export();
            Ok("/directory=" + export, "/alias=prod");

            Assert.Equal(new[] { "crm|CRM|prod", "docs|Documents|prod" },
                repository.Rows("SELECT ITM_OID, ITM_LABEL, SYA_ALIAS FROM MR_ITEM INNER JOIN MR_SYSTEM_ATTR ON SYA_ITEM_DBID = ITM_DBID ORDER BY ITM_OID"));
            // Both objects are new, so each has revision 1.
            Assert.Equal(new[] { "logo|Logo|1|docs", "offer|Offer|1|crm" }, repository.Rows(Objects));
            // Both references are stored, crm's relation from crm.xml and offer's from offer.xml,
            // with the reference type as the numeric id the importer stores.
            Assert.Equal(new[] { "crm|docs|docs|79", "offer|logo|docs|41" },
                repository.Rows("SELECT ITM_OID, ITR_USED_ITEM_OID, ITR_SYSTEM_OID_OF_USED_ITEM, ITR_REFERENCE_TYPE_DBID FROM MR_REFERENCE INNER JOIN MR_ITEM ON ITM_DBID = ITR_USER_ITEM_DBID ORDER BY ITM_OID"));
            // No export file contains importworkversions, yet each system ends up with it set to
            // True, next to offer's own language attribute.
            Assert.Equal(new[] { "crm|importworkversions|True", "docs|importworkversions|True", "offer|language|en" },
                repository.Rows("SELECT ITM_OID, IAT_ALIAS, IAT_VALUE FROM MR_ITEM_ATTR INNER JOIN MR_ITEM ON ITM_DBID = IAT_ITEM_DBID ORDER BY ITM_OID"));
            Assert.Equal(new[] { "crm|owner|Sales" },
                repository.Rows("SELECT ITM_OID, CUA_NAME, CUA_VALUE FROM MR_CUSTOM_ATTR INNER JOIN MR_ITEM ON ITM_DBID = CUA_ITEM_DBID"));
            // The layout is stored as the exact text of layout.xml.
            Assert.Equal(new[] { File.ReadAllText(Path.Combine(export, "layout.xml")) }, repository.Rows("SELECT LAY_XML FROM MR_LAYOUT"));
            Assert.All(repository.Rows("SELECT TRF_STATE FROM MR_TRANSFER"), state => Assert.Equal("10", state));
            // rwswork must exist under the sandbox and be empty again once the run ends.
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(repository.Folder, "rwswork")));
        }

        [Fact]
        public void AnExistingSystemIsReplacedOnlyWithReplace()
        {
            string export = Export();
            Ok("/directory=" + export, "/alias=prod");

            // The same export imported again without replace fails with exit 1, and the message
            // names crm.
            Result again = repository.Run("/directory=" + export, "/alias=prod");
            Assert.Equal(1, again.ExitCode);
            Assert.Contains("System 'crm' already exists", again.Out);

            // Option names also take a '-' prefix and any case. With replace, both systems get the
            // new alias and offer takes the new label while staying at revision 1, unlike the
            // single-system update below, which raises it to 2.
            Ok("-Directory=" + Export("New offer"), "-alias=test", "-Replace");
            Assert.Equal(new[] { "crm|test", "docs|test" },
                repository.Rows("SELECT ITM_OID, SYA_ALIAS FROM MR_ITEM INNER JOIN MR_SYSTEM_ATTR ON SYA_ITEM_DBID = ITM_DBID ORDER BY ITM_OID"));
            Assert.Equal(new[] { "logo|Logo|1|docs", "offer|New offer|1|crm" }, repository.Rows(Objects));
        }

        [Fact]
        public void SingleSystemImportAddsAndUpdatesObjectsOfAnExistingSystemOnly()
        {
            Ok("/directory=" + Export(), "/alias=prod");
            // A single-system folder has content.xml and the object files at its top. The object
            // x, listed only under the subfolder 'ignored', must never appear.
            string folder = repository.Write("single",
                "content.xml", "<content><item oid='offer'/><item oid='invoice'/></content>",
                "offer.xml", "<item oid='offer' type='TextDocument' name='Offer 2'/>",
                "invoice.xml", "<item oid='invoice' type='TextDocument' name='Invoice'><reference oid='logo' system='docs' type='Form'/></item>",
                "ignored/content.xml", "<content><item oid='x'/></content>");

            // The system is given as CRM in upper case, while its oid is crm. Offer already
            // existed, so its revision goes from 1 to 2; invoice is new at revision 1.
            Ok("/directory=" + folder, "/system=CRM");
            Assert.Equal(new[] { "invoice|Invoice|1|crm", "logo|Logo|1|docs", "offer|Offer 2|2|crm" }, repository.Rows(Objects));
            // ITM_SYSTEM_DBID IS NOT NULL keeps only object references. Offer's new file has no
            // reference, so only invoice's reference to logo remains.
            Assert.Equal(new[] { "invoice|logo" },
                repository.Rows("SELECT ITM_OID, ITR_USED_ITEM_OID FROM MR_REFERENCE INNER JOIN MR_ITEM ON ITM_DBID = ITR_USER_ITEM_DBID WHERE ITM_SYSTEM_DBID IS NOT NULL"));

            // An unknown system exits with 4, not with the usage code 2.
            Result unknown = repository.Run("/directory=" + folder, "/system=nosuch");
            Assert.Equal(4, unknown.ExitCode);
        }

        [Fact]
        public void UsageErrorsExitWith2()
        {
            // Each case must exit with 2: no arguments, no directory, alias together with system,
            // replace together with system, an unknown option, and an option without its '/'
            // prefix.
            foreach (string[] args in new[]
            {
                new string[0],
                new[] { "/alias=a" },
                new[] { "/directory=x", "/alias=a", "/system=b" },
                new[] { "/directory=x", "/system=b", "/replace" },
                new[] { "/directory=x", "/alias=a", "/other" },
                new[] { "directory=x" },
            })
            {
                Result result = repository.Run(args);
                Assert.True(result.ExitCode == 2, string.Join(" ", args) + ": " + result);
            }
        }

        [Fact]
        public void MissingFoldersAndContentFilesExitWith3()
        {
            string export = Export();
            // Losing one system's content.xml fails the whole run with 3, and nothing is left in
            // MR_ITEM.
            File.Delete(Path.Combine(export, "docs", "content.xml"));
            Assert.Equal(3, repository.Run("/directory=" + export, "/alias=prod").ExitCode);
            Assert.Empty(repository.Rows("SELECT ITM_OID FROM MR_ITEM"));

            // A missing top-level content.xml and a directory that doesn't exist give 3 as well.
            File.Delete(Path.Combine(export, "content.xml"));
            Assert.Equal(3, repository.Run("/directory=" + export, "/alias=prod").ExitCode);
            Assert.Equal(3, repository.Run("/directory=" + Path.Combine(repository.Folder, "none"), "/alias=prod").ExitCode);
            // rwswork must also be empty after the failed runs.
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(repository.Folder, "rwswork")));
        }

        [Fact]
        public void AnObjectThatCannotBeImportedIsATransferError()
        {
            string export = Export();
            // logo gets a type the importer can't handle.
            File.WriteAllText(Path.Combine(export, "docs", "logo.xml"), "<item oid='logo' type='NoSuchType'/>");

            Result result = repository.Run("/directory=" + export, "/alias=prod");
            Assert.Equal(4, result.ExitCode);
            Assert.Contains("Item 'logo'", result.Out);
            // Unlike a successful run, where every transfer row ends in 10, the second row here
            // ends in 100.
            Assert.Equal(new[] { "1|10", "2|100" }, repository.Rows("SELECT TRF_DBID, TRF_STATE FROM MR_TRANSFER ORDER BY TRF_DBID"));
        }

        public void Dispose()
        {
            repository.Dispose();
        }
    }
}
