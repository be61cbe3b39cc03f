using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using IxleRen.Common.Types;

namespace IxleRen.Common.DataAccess
{
    /// <summary>
    /// A table loaded from the database by a select statement, held in memory with a cursor
    /// (RowIndex, CurrentRow) that the virtual database moves.
    /// </summary>
    public class VirtualDatabaseTable : DataTable
    {
        private DbAbs fDatabase;
        private string fAliasName;
        private readonly List<DBParameter> fParameters = new List<DBParameter>();
        private int fRowIndex;

        /// <summary>
        /// The select statement; parameters are written ":name", whatever the database.
        /// </summary>
        public string SqlCommand { get; set; }

        public string AliasName
        {
            get { return fAliasName; }
        }

        /// <summary>
        /// Binds the table to a database access object, under the alias and table name given.
        /// </summary>
        public void Initialize(DbAbs database, string aliasName, string tableName)
        {
            fDatabase = database;
            fAliasName = aliasName;
            TableName = tableName;
        }

        /// <summary>
        /// Sets the parameters of SqlCommand; clearParameters drops those set before.
        /// </summary>
        public void PrepareSql(bool clearParameters, params DBParameter[] parameters)
        {
            if (clearParameters)
            {
                fParameters.Clear();
            }
            if (parameters != null)
            {
                fParameters.AddRange(parameters);
            }
        }

        /// <summary>
        /// Runs SqlCommand on the database's command (and its transaction) and loads the rows; the
        /// cursor goes to the first row.
        /// </summary>
        public void Open()
        {
            if (fDatabase == null)
            {
                throw new InvalidOperationException("The table is not initialized.");
            }
            var command = fDatabase.DBCommand;
            command.Parameters.Clear();
            command.CommandType = CommandType.Text;
            var text = SqlCommand;
            foreach (var parameter in fParameters)
            {
                text = Regex.Replace(text, ":" + Regex.Escape(parameter.Name) + @"\b", fDatabase.ParameterIdentifierPrefix + parameter.Name);
                command.Parameters.Add(fDatabase.CreateParameter(parameter));
            }
            command.CommandText = text;
            if (fDatabase.TraceSource.ShouldTrace(System.Diagnostics.TraceEventType.Verbose))
            {
                fDatabase.TraceDbCommand(command);
            }
            fDatabase.CheckConnection();
            Clear();
            using (DbDataReader reader = command.ExecuteReader())
            {
                Load(reader);
            }
            fRowIndex = 0;
        }

        /// <summary>
        /// The cursor position (0 = first row).
        /// </summary>
        public int RowIndex
        {
            get { return fRowIndex; }
            set { fRowIndex = value; }
        }

        /// <summary>
        /// The row under the cursor, or null when the cursor stands before the first or after the
        /// last row.
        /// </summary>
        public DataRow CurrentRow
        {
            get { return fRowIndex >= 0 && fRowIndex < Rows.Count ? Rows[fRowIndex] : null; }
        }

        public bool Bof
        {
            get { return Rows.Count == 0 || fRowIndex < 0; }
        }

        public bool Eof
        {
            get { return Rows.Count == 0 || fRowIndex >= Rows.Count; }
        }

        public void First()
        {
            fRowIndex = 0;
        }

        public void Last()
        {
            fRowIndex = Rows.Count - 1;
        }

        public void Next()
        {
            if (fRowIndex < Rows.Count)
            {
                fRowIndex++;
            }
        }

        public void Prev()
        {
            if (fRowIndex >= 0)
            {
                fRowIndex--;
            }
        }

        /// <summary>
        /// A copy with the same rows, database binding and cursor.
        /// </summary>
        public new VirtualDatabaseTable Copy()
        {
            var copy = (VirtualDatabaseTable)base.Copy();
            copy.fDatabase = fDatabase;
            copy.fAliasName = fAliasName;
            copy.SqlCommand = SqlCommand;
            copy.fParameters.AddRange(fParameters);
            copy.fRowIndex = fRowIndex;
            return copy;
        }

        protected override DataTable CreateInstance()
        {
            return new VirtualDatabaseTable();
        }
    }
}
