/*
 * Gives each content import test a private database and sandbox folder, and lets it run the
 * program and query the results. The static constructor runs start.sh once per test process so
 * that the database server is up. Each Repository copies the program and its DLLs into a new
 * temporary folder and rewrites the copied configuration so it points at a new catalog. It then
 * creates that catalog and loads the schema script into it. Write prepares input files, Run starts
 * the program under Mono in that folder, Rows reads back query results, and Dispose drops the
 * catalog and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxleRen.ContentImport.Tests
{
    /// <summary>
    /// Holds the exit code and standard output of one run; standard error isn't captured. ToString
    /// puts both into assertion messages.
    /// </summary>
    internal sealed class Result
    {
        public int ExitCode;
        public string Out;

        public override string ToString()
        {
            return string.Format("exit {0}\n{1}", ExitCode, Out);
        }
    }

    /// <summary>
    /// A repository database of its own, with the schema that ships with the facade, behind the SQL
    /// Server stand-in (stubs/SqlServer, started by start.sh when it isn't running), and a folder
    /// with the program whose configuration points at that database.
    /// </summary>
    internal sealed class Repository : IDisposable
    {
        /// <summary>
        /// The build output folder: it holds the program, its DLLs, its configuration and
        /// sql/Repository.sql, which the constructor copies or reads.
        /// </summary>
        public static readonly string TestFolder = Path.GetDirectoryName(typeof(Repository).Assembly.Location);
        /// <summary>
        /// Made unique by a GUID; Run uses it as the working directory.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "contentimport-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Eight hex characters of a new GUID give each instance a catalog of its own.
        /// </summary>
        private readonly string catalog = "ixlerenrep_" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly SqlConnectionStringBuilder connection;

        static Repository()
        {
            // start.sh lies five folders above the test assembly, under stubs/SqlServer. Its
            // output is read to the end before waiting, so a full pipe can't block the script.
            string script = Path.GetFullPath(Path.Combine(TestFolder, "../../../../../stubs/SqlServer/start.sh"));
            using (Process process = Process.Start(new ProcessStartInfo("bash", "\"" + script + "\"") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
            }
        }

        public Repository()
        {
            Directory.CreateDirectory(Folder);
            // The program is copied so that it runs next to the rewritten configuration rather
            // than the one in the build folder.
            foreach (string file in Directory.GetFiles(TestFolder, "*.dll").Concat(new[] { Path.Combine(TestFolder, "IxleRenContentImport.exe") }))
                File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
            XDocument config = XDocument.Load(Path.Combine(TestFolder, "IxleRenContentImport.exe.config"));
            // Single() requires exactly one connectionStrings element, and only its first add
            // element is rewritten.
            XElement add = config.Descendants("connectionStrings").Single().Element("add");
            // Server and credentials of the shipped string are kept and only the catalog changes.
            // Every later connection is built from this one.
            connection = new SqlConnectionStringBuilder((string)add.Attribute("connectionString")) { InitialCatalog = catalog };
            add.SetAttributeValue("connectionString", connection.ConnectionString);
            config.Save(Path.Combine(Folder, "IxleRenContentImport.exe.config"));

            // The new catalog doesn't exist yet, so it is created from a connection to the
            // database named standin.
            using (SqlConnection master = Connect("standin"))
                new SqlCommand("CREATE DATABASE [" + catalog + "]", master).ExecuteNonQuery();
            // The whole schema script runs as a single command.
            using (SqlConnection db = Connect(catalog))
                new SqlCommand(File.ReadAllText(Path.Combine(TestFolder, "sql", "Repository.sql")), db).ExecuteNonQuery();
        }

        private SqlConnection Connect(string database)
        {
            // Opens a new connection to the named database with the shared server settings; the
            // caller disposes it.
            var c = new SqlConnection(new SqlConnectionStringBuilder(connection.ConnectionString) { InitialCatalog = database }.ConnectionString);
            c.Open();
            return c;
        }

        public List<string> Rows(string sql)
        {
            using (SqlConnection db = Connect(catalog))
            using (SqlDataReader reader = new SqlCommand(sql, db).ExecuteReader())
            {
                var rows = new List<string>();
                while (reader.Read())
                    rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(i => Convert.ToString(reader[i]))));
                return rows;
            }
        }

        /// <summary>
        /// Writes files under a folder of the sandbox: relative path, then content, in pairs.
        /// </summary>
        public string Write(string folder, params string[] files)
        {
            // Arguments must come in pairs; with an odd count, reading the last path's content
            // runs past the array. Missing subfolders are created, and the root is returned for
            // use as /directory.
            string root = Path.Combine(Folder, folder);
            for (int i = 0; i < files.Length; i += 2)
            {
                string path = Path.Combine(root, files[i]);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, files[i + 1]);
            }
            return root;
        }

        public Result Run(params string[] args)
        {
            // Each argument is wrapped in double quotes so that paths with spaces stay single
            // arguments. --debug makes Mono print line numbers in stack traces.
            var info = new ProcessStartInfo("mono", "--debug " + string.Join(" ", new[] { Path.Combine(Folder, "IxleRenContentImport.exe") }.Concat(args).Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = Folder,
            };
            using (Process process = Process.Start(info))
            {
                // Output is read to the end before waiting, so a full pipe can't stall the
                // program; the wait gives up after 120 seconds.
                string output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(120000), "IxleRenContentImport did not end");
                return new Result { ExitCode = process.ExitCode, Out = output };
            }
        }

        public void Dispose()
        {
            // Dropped from the standin database; IF EXISTS makes this do nothing when the catalog
            // is already gone.
            using (SqlConnection master = Connect("standin"))
                new SqlCommand("DROP DATABASE IF EXISTS [" + catalog + "]", master).ExecuteNonQuery();
            // A folder that can't be deleted is left behind rather than failing the test.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
