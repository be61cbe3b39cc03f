/*
 * Serves scripts a set of named datasets, each an in-memory table with a cursor, backed by
 * connections opened per database alias on first use. A caller registers an alias with
 * InitDatabase, then a dataset with InitDataSet or SetDataTable. OpenSQL runs the dataset's SQL on
 * that alias's connection and loads the result. After that, navigation, search and field edits act
 * on the loaded rows in memory, and only ExecSQL and StoredProcedure send statements to the
 * database. Owner strings tie datasets and databases to a caller, so Clear can release one
 * caller's resources or all of them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Linq;
using IxleRen.Common.Types;

namespace IxleRen.Common.DataAccess
{
    /// <summary>
    /// The virtual database that the runtime hands to scripts: datasets addressed by a string
    /// index, each an in-memory VirtualDatabaseTable with a cursor, loaded from a database alias
    /// opened by InitDatabase or set by SetDataTable. Field lists of Update, Append and Insert are
    /// "name=value" pairs.
    /// </summary>
    public class VirtualDatabaseManager : IVirtualDatabase, IDisposable
    {
        /// <summary>
        /// One registered alias: the owner that registered it, its settings, and the connection
        /// created on first use.
        /// </summary>
        private class Database
        {
            public string Owner;
            public DatabaseAlias Alias;
            public DbConnection Connection;
        }

        /// <summary>
        /// State of one dataset: its table and cursor, the SQL and parameters that OpenSQL or
        /// ExecSQL will run, the fields Find compares, and a transaction that every command of this
        /// dataset joins.
        /// </summary>
        private class DataSet
        {
            public string Owner;
            public string AliasName;
            public VirtualDatabaseTable Table;
            public string Sql;
            public object[] Parameters = new object[0];
            public string[] IndexFields = new string[0];
            public DbTransaction Transaction;
        }

        private readonly Dictionary<string, Database> fDatabases = new Dictionary<string, Database>();
        private readonly Dictionary<string, DataSet> fDataSets = new Dictionary<string, DataSet>();

        public void Initialize()
        {
            // A null owner matches every entry, so this releases all datasets and databases.
            Clear(null);
        }

        public bool InitDatabase(string ownerIndex, string aliasName, DatabaseAlias databaseAlias)
        {
            if (databaseAlias == null)
            {
                return false;
            }
            // A later call with the same alias name replaces the earlier entry, owner included.
            fDatabases[aliasName] = new Database { Owner = ownerIndex, Alias = databaseAlias };
            return true;
        }

        public void InitDataSet(string ownerIndex, string datasetIndex, string aliasName, string tableName)
        {
            var table = new VirtualDatabaseTable { TableName = tableName };
            // The dataset starts empty, with a select of the whole table as its SQL; nothing is
            // read until OpenSQL.
            fDataSets[datasetIndex] = new DataSet { Owner = ownerIndex, AliasName = aliasName, Table = table, Sql = "SELECT * FROM " + tableName };
        }

        /// <summary>
        /// Registers a table that is already loaded (for example the stack, envelope and job tables
        /// of a stream) under a dataset index.
        /// </summary>
        public void SetDataTable(string datasetIndex, VirtualDatabaseTable table)
        {
            // No owner is set, so Clear with a specific owner never releases this dataset; only
            // Close or Clear(null) does.
            fDataSets[datasetIndex] = new DataSet { AliasName = table.AliasName, Table = table, Sql = table.SqlCommand };
        }

        private DataSet Get(string datasetIndex)
        {
            DataSet dataSet;
            if (!fDataSets.TryGetValue(datasetIndex, out dataSet))
            {
                // Every public dataset method goes through here, so an unknown index throws
                // ArgumentException.
                throw new ArgumentException("Unknown dataset '" + datasetIndex + "'.", "datasetIndex");
            }
            return dataSet;
        }

        private DbConnection GetOpenConnection(string aliasName)
        {
            Database database;
            if (aliasName == null || !fDatabases.TryGetValue(aliasName, out database))
            {
                throw new ArgumentException("Unknown database alias '" + aliasName + "'.", "aliasName");
            }
            if (database.Connection == null)
            {
                // The connection is created once per alias, by database type; any type other than
                // SQL Server or Oracle throws NotSupportedException.
                switch (database.Alias.DatabaseType)
                {
                    case DBType.DBMsSql:
                        database.Connection = new SqlConnection(database.Alias.ConnectionString);
                        break;
                    case DBType.DBOracle:
                        database.Connection = new OracleConnection(database.Alias.ConnectionString);
                        break;
                    default:
                        throw new NotSupportedException("Database type " + database.Alias.DatabaseType + " is not supported.");
                }
            }
            // Reopens a connection that is not open, so every caller gets an open connection.
            if (database.Connection.State != ConnectionState.Open)
            {
                database.Connection.Open();
            }
            return database.Connection;
        }

        private DbCommand CreateCommand(DataSet dataSet, string sql, object[] parameters)
        {
            var command = GetOpenConnection(dataSet.AliasName).CreateCommand();
            // Null unless StartTransaction was called for this dataset, so commands run outside a
            // transaction by default.
            command.Transaction = dataSet.Transaction;
            command.CommandText = sql;
            for (int i = 0; i < parameters.Length; i++)
            {
                var parameter = command.CreateParameter();
                // Parameters are named by position: the first value binds to p1, the second to p2.
                // Null values become DBNull.
                parameter.ParameterName = "p" + (i + 1);
                parameter.Value = parameters[i] ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }

        public bool Bof(string datasetIndex) { return Get(datasetIndex).Table.Bof; }

        public bool Eof(string datasetIndex) { return Get(datasetIndex).Table.Eof; }

        /// <summary>
        /// Sets the index fields (comma separated) that Find compares and that order the rows.
        /// </summary>
        public void Index(string datasetIndex, string idx)
        {
            var dataSet = Get(datasetIndex);
            // Commas and semicolons both separate fields, empty entries are dropped and names
            // trimmed, so "ID; Name," gives ID and Name.
            dataSet.IndexFields = idx.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(f => f.Trim()).ToArray();
            // The rows' values are copied out in index order, the table is cleared and the values
            // added back, so the order of Rows itself follows the index.
            var sorted = dataSet.Table.Select(string.Empty, string.Join(",", dataSet.IndexFields)).Select(r => r.ItemArray).ToList();
            dataSet.Table.Rows.Clear();
            foreach (var values in sorted)
            {
                dataSet.Table.Rows.Add(values);
            }
            dataSet.Table.First();
        }

        public void First(string datasetIndex) { Get(datasetIndex).Table.First(); }

        public void Last(string datasetIndex) { Get(datasetIndex).Table.Last(); }

        public void Next(string datasetIndex) { Get(datasetIndex).Table.Next(); }

        public void Prev(string datasetIndex) { Get(datasetIndex).Table.Prev(); }

        public void Move(string datasetIndex, int relativeIndex)
        {
            var table = Get(datasetIndex).Table;
            // The cursor is clamped to the range -1 to Count; with 5 rows and the cursor at 3, a
            // move of +10 lands on 5 and a move of -10 lands on -1.
            table.RowIndex = Math.Max(-1, Math.Min(table.Rows.Count, table.RowIndex + relativeIndex));
        }

        public int Count(string datasetIndex) { return Get(datasetIndex).Table.Rows.Count; }

        public bool Find(string datasetIndex, params string[] idxFields)
        {
            var dataSet = Get(datasetIndex);
            for (int row = 0; row < dataSet.Table.Rows.Count; row++)
            {
                bool match = true;
                // Only as many fields are compared as both the given values and the index fields
                // have, so with index ID, Name a call with just "7" compares ID alone. With no
                // index fields or no values, the first row matches. The comparison is on string
                // forms and is case-sensitive.
                for (int i = 0; i < idxFields.Length && i < dataSet.IndexFields.Length; i++)
                {
                    match &= Convert.ToString(dataSet.Table.Rows[row][dataSet.IndexFields[i]]) == idxFields[i];
                }
                if (match)
                {
                    dataSet.Table.RowIndex = row;
                    return true;
                }
            }
            return false;
        }

        public bool Search(string datasetIndex, string expression)
        {
            var table = Get(datasetIndex).Table;
            var found = table.Select(expression);
            if (found.Length == 0)
            {
                return false;
            }
            // Moves the cursor to the row of the first match.
            table.RowIndex = table.Rows.IndexOf(found[0]);
            return true;
        }

        public string Read(string datasetIndex, string[] fields, string delimiter, string quote)
        {
            var row = Get(datasetIndex).Table.CurrentRow;
            if (row == null)
            {
                return null;
            }
            // Each value is wrapped in quote and joined with delimiter, so fields A and B with ";"
            // and a double quote give "1";"x". With no current row the result is null.
            return string.Join(delimiter, fields.Select(f => quote + Convert.ToString(row[f]) + quote));
        }

        private static void SetFields(DataRow row, string[] fields)
        {
            foreach (var field in fields)
            {
                int pos = field.IndexOf('=');
                var name = field.Substring(0, pos).Trim();
                var value = field.Substring(pos + 1);
                // Each entry splits at its first '='. The name is trimmed but the value is not. An
                // empty value stores DBNull; any other is converted to the column's type, so
                // "Qty=5" in an Int32 column stores 5. An entry without '=' makes Substring throw.
                row[name] = value.Length == 0 ? DBNull.Value : Convert.ChangeType(value, row.Table.Columns[name].DataType);
            }
        }

        public void Update(string datasetIndex, int rowNum, params string[] fields)
        {
            // rowNum indexes Rows directly and does not depend on the cursor.
            SetFields(Get(datasetIndex).Table.Rows[rowNum], fields);
        }

        public void Append(string datasetIndex, params string[] fields)
        {
            var table = Get(datasetIndex).Table;
            var row = table.NewRow();
            SetFields(row, fields);
            table.Rows.Add(row);
            table.Last();
        }

        public void Insert(string datasetIndex, params string[] fields)
        {
            var table = Get(datasetIndex).Table;
            var row = table.NewRow();
            SetFields(row, fields);
            // Inserts at the cursor, clamped to 0 to Count, so a cursor of -1 inserts at the top
            // and one past the end appends. The cursor then points at the new row.
            int pos = Math.Max(0, Math.Min(table.RowIndex, table.Rows.Count));
            table.Rows.InsertAt(row, pos);
            table.RowIndex = pos;
        }

        public void Delete(string datasetIndex, int rowNum)
        {
            // The cursor index is left unchanged, so it may now point at a different row or past
            // the end.
            Get(datasetIndex).Table.Rows.RemoveAt(rowNum);
        }

        public DBField GetField(string datasetIndex, string fieldName)
        {
            var row = Get(datasetIndex).Table.CurrentRow;
            // With no current row, the field holds null instead of throwing, unlike PutField.
            return new DBField { FieldValue = row == null ? null : row[fieldName] };
        }

        public void PutField(string datasetIndex, string fieldName, object fieldValue)
        {
            var row = Get(datasetIndex).Table.CurrentRow;
            if (row == null)
            {
                throw new InvalidOperationException("The dataset '" + datasetIndex + "' has no current row.");
            }
            row[fieldName] = fieldValue ?? DBNull.Value;
        }

        /// <summary>
        /// Sets the values of the statement's parameters, named p1, p2, ... in the SQL text.
        /// </summary>
        public void PrepareSQL(string datasetIndex, params object[] parameters)
        {
            // A null list becomes empty so CreateCommand can loop over it.
            Get(datasetIndex).Parameters = parameters ?? new object[0];
        }

        public void OpenSQL(string datasetIndex)
        {
            var dataSet = Get(datasetIndex);
            using (var command = CreateCommand(dataSet, dataSet.Sql, dataSet.Parameters))
            using (var reader = command.ExecuteReader())
            {
                // Rows and columns are both cleared, so each load takes its schema from the
                // reader.
                dataSet.Table.Clear();
                dataSet.Table.Columns.Clear();
                dataSet.Table.Load(reader);
            }
            dataSet.Table.First();
        }

        public void SetSQL(string datasetIndex, string sqlString)
        {
            Get(datasetIndex).Sql = sqlString;
        }

        public void SetExecSQL(string datasetIndex, string sqlString, params object[] parameters)
        {
            var dataSet = Get(datasetIndex);
            dataSet.Sql = sqlString;
            dataSet.Parameters = parameters ?? new object[0];
        }

        public void ExecSQL(string datasetIndex)
        {
            var dataSet = Get(datasetIndex);
            using (var command = CreateCommand(dataSet, dataSet.Sql, dataSet.Parameters))
            {
                command.ExecuteNonQuery();
            }
        }

        public void CloseSQL(string datasetIndex)
        {
            var dataSet = Get(datasetIndex);
            dataSet.Table.Clear();
            dataSet.Parameters = new object[0];
        }

        public void StoredProcedure(string aliasName, string procName, params object[] parameters)
        {
            // A temporary dataset carries only the alias, so the procedure runs on that alias's
            // connection with no transaction, and its parameters are still named p1, p2, and so
            // on.
            var dataSet = new DataSet { AliasName = aliasName };
            using (var command = CreateCommand(dataSet, procName, parameters ?? new object[0]))
            {
                command.CommandType = CommandType.StoredProcedure;
                command.ExecuteNonQuery();
            }
        }

        public void StartTransaction(string datasetIndex)
        {
            var dataSet = Get(datasetIndex);
            // The transaction is kept on the dataset, and every later command built for it joins
            // it until Commit or Rollback clears it.
            dataSet.Transaction = GetOpenConnection(dataSet.AliasName).BeginTransaction();
        }

        public void Commit(string datasetIndex)
        {
            var dataSet = Get(datasetIndex);
            dataSet.Transaction.Commit();
            dataSet.Transaction = null;
        }

        public void Rollback(string datasetIndex)
        {
            var dataSet = Get(datasetIndex);
            dataSet.Transaction.Rollback();
            dataSet.Transaction = null;
        }

        public void CloseDatabase(string ownerIndex, string aliasName)
        {
            Database database;
            // Only the owner that registered the alias can close it; for any other owner, or an
            // unknown alias, nothing happens.
            if (fDatabases.TryGetValue(aliasName, out database) && database.Owner == ownerIndex)
            {
                if (database.Connection != null)
                {
                    database.Connection.Dispose();
                }
                fDatabases.Remove(aliasName);
            }
        }

        /// <summary>
        /// The first row that matches filter, its resultFields put into formattingRule as {0}, {1}, ...
        /// </summary>
        public string FindValue(string datasetIndex, string filter, string formattingRule, params string[] resultFields)
        {
            var found = Get(datasetIndex).Table.Select(filter);
            if (found.Length == 0)
            {
                return null;
            }
            // resultFields[i] fills {i}, so the rule "{0} ({1})" with fields Name and Code gives
            // "Box (42)". With no match the result is null.
            return string.Format(formattingRule, resultFields.Select(f => found[0][f]).ToArray());
        }

        public object GetConnection(string aliasName)
        {
            // Creates and opens the alias's connection if needed, and returns it as object.
            return GetOpenConnection(aliasName);
        }

        public void Close(string datasetIndex)
        {
            DataSet dataSet;
            if (fDataSets.TryGetValue(datasetIndex, out dataSet))
            {
                if (dataSet.Transaction != null)
                {
                    // An open transaction is rolled back before the dataset is dropped. The
                    // connection stays open because it belongs to the alias.
                    dataSet.Transaction.Rollback();
                }
                fDataSets.Remove(datasetIndex);
            }
        }

        /// <summary>
        /// Releases the datasets and databases of ownerIndex (null: all of them).
        /// </summary>
        public void Clear(string ownerIndex)
        {
            // Keys are copied to a list first because Close removes entries from the dictionary
            // being walked. Datasets are closed before databases, so their rollbacks run while the
            // connections are still open.
            foreach (var key in fDataSets.Where(d => ownerIndex == null || d.Value.Owner == ownerIndex).Select(d => d.Key).ToList())
            {
                Close(key);
            }
            foreach (var database in fDatabases.Where(d => ownerIndex == null || d.Value.Owner == ownerIndex).ToList())
            {
                // Passing the entry's own owner satisfies CloseDatabase's owner check, which also
                // lets Clear(null) close every alias.
                CloseDatabase(database.Value.Owner, database.Key);
            }
        }

        public void Dispose()
        {
            Clear(null);
        }
    }
}
