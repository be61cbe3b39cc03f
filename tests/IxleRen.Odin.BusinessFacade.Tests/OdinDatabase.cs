/*
 * Serves as an xUnit class fixture: one throwaway SQL Server database per test class, created once
 * and dropped on Dispose. The constructor runs the start script through bash and takes the last
 * line of its output as the server connection string. It then creates a database whose name ends
 * in a random eight-character suffix, and loads the runtime schema by running a script runner
 * under mono. Tests reach the database through ConnectionString, the DatabaseAlias built from it,
 * and the Value and Execute helpers. A Repository stub answers only ObtainItem.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using IxleRen.Common.Types;
using IxleRen.Runtime.Types;
using IxleRen.Security.Types;
using Xunit;

namespace IxleRen.Odin.BusinessFacade.Tests
{
    /// <summary>
    /// A fresh Odin runtime database on the SQL Server stand-in (stubs/SqlServer, started by its
    /// start.sh when it isn't running), made by 009 from 024's sql/OdinRuntime.sql.
    /// </summary>
    public sealed class OdinDatabase : IDisposable
    {
        /// <summary>
        /// This is the test output folder; the repository root is resolved five levels above it.
        /// </summary>
        private static readonly string Folder = Path.GetDirectoryName(typeof(OdinDatabase).Assembly.Location);
        /// <summary>
        /// The random suffix keeps the databases of different test classes apart on the same
        /// server.
        /// </summary>
        private readonly string name = "odin_tests_" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string server;

        public OdinDatabase()
        {
            string root = Path.GetFullPath(Path.Combine(Folder, "../../../../.."));
            string output;
            // A non-zero exit fails the fixture, with the script's combined output as the
            // assertion message.
            Assert.True(Start("bash", "\"" + Path.Combine(root, "stubs/SqlServer/start.sh") + "\"", out output) == 0, output);
            string[] lines = output.Trim().Split('\n');
            // Only the last line is used, so anything the script prints before it does not reach
            // the connection string.
            server = lines[lines.Length - 1];
            Execute(server, "CREATE DATABASE [" + name + "]");
            // The server string is reused with InitialCatalog switched to the new database;
            // Execute above ran on the server string itself because the database did not exist
            // yet.
            var builder = new SqlConnectionStringBuilder(server) { InitialCatalog = name };
            ConnectionString = builder.ConnectionString;
            string script = Path.Combine(root, "IxleRen.Odin.DataAccess/sql/OdinRuntime.sql");
            // Each path and the connection string are wrapped in double quotes so that spaces in
            // them survive as single arguments.
            Assert.True(Start("mono", "\"" + Path.Combine(Folder, "ExecuteSQLScript.exe") + "\" sqlserver \"" + ConnectionString + "\" \"" + script + "\"", out output) == 0, output);
            Alias = DatabaseAlias.CreateDatabaseAlias("OdinDb", DBType.SQLServer, ConnectionString, null, null, null);
        }

        public string ConnectionString { get; private set; }

        public DatabaseAlias Alias { get; private set; }

        /// <summary>The first column of the first row of a query, DBNull when it is NULL, null without a row.</summary>
        public object Value(string sql)
        {
            using (var connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                return new SqlCommand(sql, connection).ExecuteScalar();
            }
        }

        public void Execute(string sql)
        {
            Execute(ConnectionString, sql);
        }

        private static void Execute(string connectionString, string sql)
        {
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                new SqlCommand(sql, connection).ExecuteNonQuery();
            }
        }

        private static int Start(string program, string arguments, out string output)
        {
            var info = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
            using (var process = Process.Start(info))
            {
                // Standard output is read to its end before standard error, and the two are joined
                // into one string for assertion messages.
                output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        public void Dispose()
        {
            // Pooled connections can keep the database in use; clearing them first lets DROP
            // DATABASE go through.
            SqlConnection.ClearAllPools();
            Execute(server, "DROP DATABASE IF EXISTS [" + name + "]");
        }
    }

    /// <summary>
    /// The repository as CreateProcess asks it: every form, printer or channel reference is an item
    /// named after its object id.
    /// </summary>
    internal sealed class Repository : IRepositoryService
    {
        public RepositoryItem ObtainItem(RepositoryReference reference)
        {
            // The object id is used when present, otherwise the label; for example ItemOId FORM-1
            // yields ObjectName "name of FORM-1", which the job test reads back as ODJ_FORM_NAME.
            string id = reference.ItemOId ?? reference.ItemLabel;
            return new RepositoryItem(reference.ItemType) { ObjectId = id, ObjectName = "name of " + id };
        }

        /// <summary>
        /// Every other member throws NotSupportedException, so any call to one shows up as a test
        /// failure.
        /// </summary>
        public string ResolveVariables(string systemOId, string text) { throw new NotSupportedException(); }
        public SystemInfo GetSystemInfo(string systemOId) { throw new NotSupportedException(); }
        public ItemInfo GetItemInfo(RepositoryReference reference) { throw new NotSupportedException(); }
        public DatabaseAlias GetDatabaseAlias(RepositoryReference reference, bool decryptPassword) { throw new NotSupportedException(); }
        public Dictionary<string, string> GetLookupDictionary(RepositoryReference lookupTable) { throw new NotSupportedException(); }
        public string GetLookupValue(RepositoryReference lookupTable, string key) { throw new NotSupportedException(); }
        public IRepositorySystemManager RepositorySystemManager { get { throw new NotSupportedException(); } }
        public void SetClientUser(CalvetroUserInfo user) { throw new NotSupportedException(); }
    }
}
