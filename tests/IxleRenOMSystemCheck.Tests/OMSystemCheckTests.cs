/*
 * Tests the system check program, which prints one line per repository system. The static
 * constructor runs start.sh once to bring up the database server. Each test instance copies the
 * program into its own temporary folder, points the copied configuration at a new catalog and
 * loads the shipped schema into it. Tests insert systems straight into MR_ITEM, MR_SYSTEM_ATTR and
 * MR_REFERENCE with AddSystem, run the program under Mono without arguments, and compare the exit
 * code and standard output. Test parallelization is turned off for the whole assembly.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxleRen.OMSystemCheck.Tests
{
    /// <summary>
    /// Runs the program from a folder of its own, whose configuration points at a repository database
    /// of its own (the schema that ships with the facade, behind the SQL Server stand-in).
    /// </summary>
    public class OMSystemCheckTests : IDisposable
    {
        private static readonly string TestFolder = Path.GetDirectoryName(typeof(OMSystemCheckTests).Assembly.Location);
        private readonly string folder = Path.Combine(Path.GetTempPath(), "omsystemcheck-" + Guid.NewGuid().ToString("N"));
        private readonly string catalog = "ixlerenrep_" + Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Loaded from the build folder. Setting ConnectionString saves the edited copy into the
        /// sandbox, so the build folder's file never changes.
        /// </summary>
        private readonly XDocument config = XDocument.Load(Path.Combine(TestFolder, "IxleRenOMSystemCheck.exe.config"));
        private readonly SqlConnectionStringBuilder connection;

        static OMSystemCheckTests()
        {
            string script = Path.GetFullPath(Path.Combine(TestFolder, "../../../../../stubs/SqlServer/start.sh"));
            using (Process process = Process.Start(new ProcessStartInfo("bash", "\"" + script + "\"") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
            }
        }

        public OMSystemCheckTests()
        {
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(TestFolder, "*.dll").Concat(new[] { Path.Combine(TestFolder, "IxleRenOMSystemCheck.exe") }))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            // The order matters: the getter still returns the shipped string, connection takes it
            // with the new catalog, and only then does the setter save the sandbox configuration.
            // Execute relies on connection being set.
            connection = new SqlConnectionStringBuilder(ConnectionString) { InitialCatalog = catalog };
            ConnectionString = connection.ConnectionString;
            Execute("standin", "CREATE DATABASE [" + catalog + "]");
            Execute(catalog, File.ReadAllText(Path.Combine(TestFolder, "sql", "Repository.sql")));
        }

        /// <summary>
        /// Reads and writes the connectionString of the first add element; each set saves the whole
        /// document into the sandbox folder.
        /// </summary>
        private string ConnectionString
        {
            get { return (string)config.Descendants("connectionStrings").Single().Element("add").Attribute("connectionString"); }
            set
            {
                config.Descendants("connectionStrings").Single().Element("add").SetAttributeValue("connectionString", value);
                config.Save(Path.Combine(folder, "IxleRenOMSystemCheck.exe.config"));
            }
        }

        private void Execute(string database, string sql, params object[] parameters)
        {
            using (var db = new SqlConnection(new SqlConnectionStringBuilder(connection.ConnectionString) { InitialCatalog = database }.ConnectionString))
            {
                db.Open();
                var command = new SqlCommand(sql, db);
                for (int i = 0; i < parameters.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, parameters[i]);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// ITM_DBID isn't inserted, yet dbId is reused as SYA_ITEM_DBID and ITR_USER_ITEM_DBID, so
        /// dbId must match the id the database gives the new row. The tests pass 1, 2, 3 in
        /// insertion order on a fresh catalog.
        /// </summary>
        private void AddSystem(int dbId, string oid, string name, params int[] referenceTypes)
        {
            Execute(catalog, "INSERT INTO MR_ITEM (ITM_OID, ITM_LABEL, ITM_ITEM_TYPE_DBID, ITM_VERSION_NR, ITM_IS_DELETED, ITM_REVISION) VALUES (@p0, @p1, 1, 0, 'n', 1)", oid, name);
            Execute(catalog, "INSERT INTO MR_SYSTEM_ATTR (SYA_ITEM_DBID, SYA_REVISION, SYA_ALIAS) VALUES (@p0, 1, 'prod')", dbId);
            // Each reference points at oid 'other' in system 'other', so systems differ only in
            // their reference types.
            foreach (int type in referenceTypes)
                Execute(catalog, "INSERT INTO MR_REFERENCE (ITR_USER_ITEM_DBID, ITR_USED_ITEM_OID, ITR_SYSTEM_OID_OF_USED_ITEM, ITR_REFERENCE_TYPE_DBID) VALUES (@p0, 'other', 'other', @p1)", dbId, type);
        }

        private Tuple<int, string> Run()
        {
            // No arguments are passed; the program reads the configuration saved next to it.
            var info = new ProcessStartInfo("mono", "--debug \"" + Path.Combine(folder, "IxleRenOMSystemCheck.exe") + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                // Output is read before waiting so the pipe can't fill up; the wait gives up after
                // 60 seconds.
                Assert.True(process.WaitForExit(60000), "IxleRenOMSystemCheck did not end");
                return Tuple.Create(process.ExitCode, output);
            }
        }

        [Fact]
        public void ListsEverySystemWithWhetherAnyReferenceIsIndividual()
        {
            // Letters has reference types 8, 79 and 3, Forms has 8 and 41, and Archive has none
            // and is then marked deleted.
            AddSystem(1, "letters", "Letters", 8, 79, 3);
            AddSystem(2, "forms", "Forms", 8, 41);
            AddSystem(3, "archive", "Archive");
            Execute(catalog, "UPDATE MR_ITEM SET ITM_IS_DELETED = 'y' WHERE ITM_OID = 'archive'");

            var result = Run();
            Assert.Equal(0, result.Item1);
            // Archive doesn't appear because it is deleted. HasRelations is True only for Letters,
            // the one system whose references include type 79; 8 and 41 alone give False.
            Assert.Equal(new[] { "System name=Forms, oid=forms, HasRelations=False", "System name=Letters, oid=letters, HasRelations=True" },
                result.Item2.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void ASystemThatCannotBeReadIsAnUnknownError()
        {
            AddSystem(1, "letters", "Letters", 79);
            // The item stays in MR_ITEM but loses the row that makes it readable as a system.
            Execute(catalog, "DELETE FROM MR_SYSTEM_ATTR");

            var result = Run();
            Assert.Equal(1, result.Item1);
            // The run exits with 1 and prints only this one line, so no system is listed.
            Assert.Equal("An unknown error occurred: System 'letters' does not exist.\n", result.Item2);
        }

        public void Dispose()
        {
            // Runs in the standin database, and IF EXISTS keeps this from failing when the catalog
            // is gone.
            Execute("standin", "DROP DATABASE IF EXISTS [" + catalog + "]");
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }
    }
}
