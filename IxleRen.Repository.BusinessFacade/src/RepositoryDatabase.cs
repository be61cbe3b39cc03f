namespace IxleRen.Repository.BusinessFacade
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using IxleRen.Common.Types;

    /// <summary>
    /// An open connection to the repository database, with parameterized commands. Parameters are
    /// given as name and value pairs.
    /// </summary>
    internal sealed class RepositoryDatabase : IDisposable
    {
        private readonly SqlConnection fConnection;

        public RepositoryDatabase()
        {
            fConnection = new SqlConnection(RepConfigService.ConnectionString);
            fConnection.Open();
        }

        public int Execute(string sql, params object[] parameters)
        {
            using (var command = CreateCommand(sql, parameters))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs an INSERT into a table with an identity column and returns the new key.
        /// </summary>
        public long Insert(string sql, params object[] parameters)
        {
            using (var command = CreateCommand(sql + "; SELECT SCOPE_IDENTITY()", parameters))
            {
                return Convert.ToInt64(command.ExecuteScalar());
            }
        }

        public DataRow[] Query(string sql, params object[] parameters)
        {
            using (var command = CreateCommand(sql, parameters))
            using (var adapter = new SqlDataAdapter(command))
            {
                var table = new DataTable();
                adapter.Fill(table);
                return table.Rows.Cast<DataRow>().ToArray();
            }
        }

        /// <summary>
        /// The database id of the system of that OId; the system must exist.
        /// </summary>
        public long GetSystemDbId(string systemOId)
        {
            var rows = Query(
                "SELECT ITM_DBID FROM MR_ITEM WHERE ITM_OID = @oid AND ITM_ITEM_TYPE_DBID = @type AND ITM_IS_DELETED = 'n'",
                "@oid", systemOId,
                "@type", (short)IxleRenObjectType.System);
            if (rows.Length == 0)
            {
                throw new InvalidOperationException(string.Format("System '{0}' does not exist.", systemOId));
            }
            return Convert.ToInt64(rows[0]["ITM_DBID"]);
        }

        private SqlCommand CreateCommand(string sql, object[] parameters)
        {
            var command = new SqlCommand(sql, fConnection);
            for (var i = 0; i < parameters.Length; i += 2)
            {
                command.Parameters.AddWithValue((string)parameters[i], parameters[i + 1] ?? DBNull.Value);
            }
            return command;
        }

        public void Dispose()
        {
            fConnection.Dispose();
        }
    }
}
