/*
 * Implements the runtime database access shared by the dialect-specific subclasses. Nearly every
 * method clears and refills the one inherited DBCommand, binds values through CreateDbParameter or
 * SqlCreator, calls CheckConnection and executes. Because of that shared command, calls must run
 * one at a time, and the yielding selects keep the command busy until their enumeration ends.
 * Transactions come from the caller, from WrapInTransaction with deadlock retries, or are opened
 * locally by InsertProcess, GetBomId, BomCreateRecord and the Abandon methods. Generic Bom methods
 * take table, key and status column names from a fresh instance of the record type, and dialect
 * details such as row limits come from abstract members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using IxleRen.Common.DataAccess;
using IxleRen.Common.Types;
using IxleRen.Common.Types.CcmDbAccess;
using IxleRen.Common.Utils;
using StackType = IxleRen.Common.Types.OdinStackType;
using DocumentState = IxleRen.Common.Types.OdinJobState;
using ProcessStatus = IxleRen.Common.Types.ItemStatus;
using IxleRen.Odin.SystemFramework;
using IxleRen.Odin.Types;
using Newtonsoft.Json;

namespace IxleRen.Odin.DataAccess
{
    /// <summary>
    /// database access for the standard runtime database
    /// </summary>
    public abstract class DBAccess : DbAbs, IOdinDataAccess
    {
        /// <summary>
        /// Wait times in milliseconds before each deadlock retry in WrapInTransaction; the array
        /// length also fixes how many retries are allowed. With three entries a transaction runs at
        /// most four times, sleeping 50, 150 and then 400 ms between attempts, 600 ms in total
        /// before a fourth deadlock is rethrown.
        /// </summary>
        private static readonly int[] Retries = new[] { 50, 150, 400 };

        /// <summary>
        /// Selects ids of stacks whose ODS_STATUS is Finished or Aborted. The D format specifier
        /// writes each ItemStatus as its numeric value, so the SQL text holds integers rather than
        /// member names. SelectDeletableStackIds runs this text unchanged.
        /// </summary>
        public static readonly string DeletableStacksSelect = string.Format(
            "SELECT {0} FROM {1} WHERE ({2}={3:D} OR {2}={4:D})",
            "ODS_ID",
            "ODIN_STACK",
            "ODS_STATUS",
            ItemStatus.Finished,
            ItemStatus.Aborted);

        /// <summary>
        /// Selects ids of envelopes in Aborted state only; finished envelopes are not matched by
        /// this text. SelectDeletableEnvelopeIds runs it as is.
        /// </summary>
        public static readonly string DeletableEnvelopesSelect = string.Format(
            "SELECT {0} FROM {1} WHERE ({2}={3:D})",
            "ODE_ID",
            "ODIN_ENVELOPE",
            "ODE_STATUS",
            ItemStatus.Aborted);

        /// <summary>
        /// Matches requests whose expected correspondences plus expected communications equal
        /// everything accounted for (communicated, distributed and abandoned), or whose status is
        /// Aborted. Example: 2 expected correspondences and 3 expected communications give 5; 2
        /// communicated, 2 distributed, 0 abandoned correspondences and 1 abandoned communication
        /// also give 5, so the row matches. The abandoned counters are the ones raised by
        /// AbandonCorrespondence and the communication abandon methods below.
        /// </summary>
        public static readonly string DeletableRequestsSelect = string.Format("SELECT * FROM {0} WHERE ({1} + {2}) = ({3} + {4} + {5} + {6}) OR ({7} = {8})",
            "REQUEST",
            "REQ_EXPECTED_CORRS",
            "REQ_EXPECTED_COMMS",
            "REQ_COMMUNICATED_CORRS",
            "REQ_DISTRIBUTED_COMMS",
            "REQ_ABANDONED_CORRS",
            "REQ_ABANDONED_COMMS",
            "REQ_STATUS",
            (int)ItemStatus.Aborted);

        /// <summary>
        /// Tells the bundling and stacking selects where to place the limit clause returned by
        /// GetTopSpecifier.
        /// </summary>
        protected enum TopSpecifierType
        {
            /// <summary>
            /// The limit clause goes directly after the SELECT keyword.
            /// </summary>
            Select,
            /// <summary>
            /// The limit clause is appended after the fixed WHERE conditions and before the
            /// optional filter conditions.
            /// </summary>
            Where,
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DBAccess" /> class.
        /// </summary>
        /// <param name="providerName">Name of the provider.</param>
        /// <param name="connectionString">The connectionstring. may be null ^^</param>
        public DBAccess(string providerName, string connectionString)
            : base(providerName, connectionString)
        {
        }

        /// <summary>
        /// Creates an additional database command.
        /// This is needed for concurrent commands,
        /// which are not supported by the SQL Server driver
        /// with the single DbAccess..DBCommand.
        /// </summary>
        /// <returns>A new IDbCommand.</returns>
        public virtual DbCommand CreateAdditionalCommand()
        {
            // The extra command is created on the connection behind DBCommand, so it has its own
            // text and parameter collection and using it does not clear what DBCommand currently
            // holds.
            var retval = DBCommand.Connection.CreateCommand();
            // Copying the open transaction keeps the extra command's work inside it; SqlClient,
            // for one, rejects a command on a connection with a pending local transaction unless
            // the command's Transaction is set.
            if (DBCommand.Transaction != null)
            {
                retval.Transaction = DBCommand.Transaction;
            }

            return retval;
        }

        protected override string TraceSourceName => "odin";

        public virtual string CommandParameterPrefix
        {
            // Prefix prepended to every parameter name built in this class, both by
            // CreateDbParameter and in the names handed to SqlCreator; the value comes from the
            // base class field.
            get { return fParameterIdentifierPrefix; }
        }

        /// <summary>
        /// Hook for dialects that qualify procedure names; the default returns the name unchanged.
        /// GetId and CallProcedure route every procedure name through it.
        /// </summary>
        protected virtual string AddOwnerToStoredProcedureName(string procedureName)
        {
            return procedureName;
        }

        public virtual void CloseConnection()
        {
            // Closes the connection behind DBCommand; InsertProcess calls it after a timeout so
            // the next attempt does not reuse the timed-out connection.
            DBCommand.Connection.Close();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="DBAccess" /> class.
        /// </summary>
        ~DBAccess()
        {
            // Passes false, the dispose-pattern signal that the call comes from the finalizer
            // rather than from an explicit Dispose.
            Dispose(false);
        }

        #region ODIN Runtime data access implementation

        /// <summary>
        /// Inserts a process into the odin database.
        /// </summary>
        /// <param name="process">The com ref level the process should be processed at.</param>
        public void InsertProcess(ProcessData process)
        {
            // Validation runs in this order: null process, parameter configuration, mandatory
            // attributes, then the per-document file path. All of it happens before any
            // transaction is opened, so these failures leave the database untouched.
            if (process == null)
            {
                throw new ArgumentNullException("process");
            }

            //check version and choose configuration
            var version = this.GetVersion();
            // The parameter configuration depends on the database schema version read through
            // GetVersion, which itself runs a query on DBCommand.
            Parameters pars;
            // Databases reporting V1_0_0 or V1_1_0 get the legacy parameter layout; every other
            // version returned by GetVersion uses the current configuration.
            if (version == RuntimeDatabaseVersion.V1_0_0 || version == RuntimeDatabaseVersion.V1_1_0)
            {
                //use the parameters for the ODIN -Versions before V1_2_0
                pars = OdinConfig.LegacyOdinParameterConfiguration;
            }
            else
            {
                pars = OdinConfig.OdinParameterConfiguration;
            }

            // Either configuration may be unset; without one there is nothing to bind, so the
            // insert stops here.
            if (pars == null)
            {
                throw new ArgumentNullException("pars", SR.UndefinedParams);
            }

            // Collects the names of mandatory attributes the process lacks; when any are missing
            // they are joined with commas into the exception message and nothing is written.
            var missingMandatoryAttributes = process.CheckForMandatoryAttributes();
            if (missingMandatoryAttributes.Count > 0)
            {
                var missingAttributes = ArrayUtils.CreateDelimitedString(missingMandatoryAttributes.ToArray(), ",");
                throw new InvalidOperationException(string.Format("die folgenden Pflichtattribute fehlen im Prozess-Element: {0}", missingAttributes));
            }

            //map params
            foreach (var processParameter in pars.ProcessParameters)
            {
                // Each process parameter looks up its Alias among the process attributes. The Text
                // is written onto the configured parameter objects themselves, and those same
                // objects are passed to INSERT_PROCESS later.
                processParameter.Text = process.GetAttribute(processParameter.Alias);
            }

            // Name/value pairs of the stack parameters; it is filled only for processes with a
            // direct print document and is later serialized to XML into the process row.
            var columns = new DbColumnInfoCollection();

            if (process.HasDirectPrintDocument)
            {
                foreach (var processParameter in pars.StackParameters)
                {
                    processParameter.Text = process.GetAttribute(processParameter.Alias);

                    // Each stack parameter contributes one column entry keyed by its Name, after
                    // its Text was set from the process attribute with the same Alias.
                    columns.AddColumnInfo(processParameter.Name, processParameter.Value);
                }
            }

            // One row of job parameters per document. Rows are indexed in the order
            // process.Documents enumerates, and the same order is used when INSERT_JOB is called,
            // so row k always belongs to the k-th document.
            var jobCount = process.Documents.Count;

            //create parameter rows
            var parameterRows = new DBParameter[jobCount][];
            // Every row has as many entries as the configured job parameter list; an empty list
            // gives rows of length zero and INSERT_JOB is then called without parameters besides
            // the return value.
            var jobParametersLength = pars.JobParameters.Length;

            for (var i = 0; i < jobCount; i++)
            {
                parameterRows[i] = new DBParameter[jobParametersLength];
                for (var r = 0; r < jobParametersLength; r++)
                {
                    // Each row holds clones of the configured job parameters, so the Text values
                    // set per document below go to separate objects instead of overwriting one
                    // shared set.
                    parameterRows[i][r] = (DBParameter)pars.JobParameters[r].Clone();
                }
            }

            // k walks the documents in step with the foreach so document k fills row k.
            var k = 0;
            foreach (var document in process.Documents)
            {
                for (var l = 0; l < jobParametersLength; l++)
                {
                    var dbParameter = parameterRows[k][l];
                    // Four column names are filled from document properties rather than
                    // attributes; names are compared case-insensitively, so odj_id and ODJ_ID are
                    // treated alike.
                    if (dbParameter.Name.Equals("ODJ_ID", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The job id is the document's DatabaseId in its string form.
                        dbParameter.Text = document.DatabaseId.ToString();
                    }
                    else if (dbParameter.Name.Equals("ODJ_FILENAME", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The destination path is mandatory: a null or empty path aborts the whole
                        // insert before the transaction begins, even when earlier documents were
                        // complete.
                        dbParameter.Text = document.FullDestinationFilePath;
                        if (string.IsNullOrEmpty(dbParameter.Text))
                        {
                            throw new InvalidOperationException("der FullDestinationFilePath ist leer oder null");
                        }
                    }
                    else if (dbParameter.Name.Equals("ODJ_PASS_THROUGH_FILENAME", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The pass-through path is taken as is; unlike the destination path, an
                        // empty value is accepted.
                        dbParameter.Text = document.FullPassThroughDestinationFilePath;
                    }
                    else if (dbParameter.Name.Equals("ODJ_SEQUENCE", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The job sequence number is written as its string form.
                        dbParameter.Text = document.JobSequence.ToString();
                    }
                    else
                    {
                        // Other parameters read the document attribute by Alias first and fall
                        // back to the process attribute only when the document returns null; an
                        // empty string from the document is kept. Example: an alias missing on the
                        // document but set to 5 on the process yields 5.
                        dbParameter.Text = document.GetAttribute(dbParameter.Alias);
                        if (dbParameter.Text == null)
                        {
                            dbParameter.Text = process.GetAttribute(dbParameter.Alias);
                        }
                    }
                }

                k++;
            }

            // Retry loop for SQL Server timeouts. retryCount counts timeouts and the third one is
            // rethrown, so at most three attempts run: timeouts on attempts one and two loop
            // again, a timeout on attempt three throws with retryCount 3.
            var retryCount = 0;
            bool retry;
            do
            {
                try
                {
                    retry = false;
                    // Each attempt opens its own transaction, so jobs, process and stack
                    // parameters are written together or not at all.
                    StartTransaction();

                    //call insert job procedure, for every job
                    k = 0;
                    // Jobs are inserted before the process row; INSERT_PROCESS is reached only
                    // after every INSERT_JOB call returned.
                    foreach (var document in process.Documents)
                    {
                        CallProcedure("INSERT_JOB", parameterRows[k]);
                        k++;
                    }

                    // The process parameters filled at the start are passed here; their Text
                    // values were set once and are reused unchanged on a retry.
                    CallProcedure("INSERT_PROCESS", pars.ProcessParameters);

                    // inserts the stack parameters for a direct print process
                    if (process.HasDirectPrintDocument && columns.Columns.Count > 0)
                    {
                        // The collected stack columns are stored as one XML string in
                        // ODP_DIRECT_PRINT_STACK_PARAM of the row with ODP_ID equal to the process
                        // id, which INSERT_PROCESS created earlier in the same transaction.
                        string xmlString = XmlSerializerUtils.SerializeToString(columns);

                        var columnModifyList = new List<DbColumnInfo>
                        {
                            new DbColumnInfo("ODP_DIRECT_PRINT_STACK_PARAM", xmlString)
                        };

                        var modifyKey = new DbColumnInfo("ODP_ID", process.Id);

                        this.ExecuteUpdate("ODIN_PROCESS", columnModifyList, modifyKey);
                    }

                    // Commit happens only after every job, the process and the optional stack
                    // parameter update succeeded.
                    CommitTransaction();
                    TraceSource.TraceInformation("InsertProcess: process {0} inserted with {1} jobs", process.Id, process.Documents.Count);
                }
                catch (SqlException se)
                {
                    // A timeout issues no rollback: the connection is closed instead and the loop
                    // starts a new transaction on the next pass.
                    if (se.Number == -2)
                    {
                        // this is a timeout - we retry, because deadlocks occur sometimes due to
                        // concurrent managed procedure calls by the SqlServer Service Broker
                        retry = true;
                        retryCount++;
                        CloseConnection();
                        TraceSource.TraceInformation("InsertProcess: timeout for process {0}, retry count = {1}, trying again...", process.Id, retryCount);
                        if (retryCount >= 3)
                        {
                            // tried too many times, rethrow exception
                            throw;
                        }
                    }
                    else
                    {
                        // Any other SQL error rolls back and rethrows the original exception; if
                        // the rollback fails, the original error is only traced and the rollback
                        // exception propagates instead.
                        try
                        {
                            RollbackTransaction();
                        }
                        catch (Exception rollbackException)
                        {
                            TraceSource.TraceInformation(SR.LogCaughtExection("InsertProcess", se.Message, se.StackTrace));
                            throw;
                        }
                        throw;
                    }
                }
                catch (Exception e)
                {
                    // Exceptions that are not a SqlException, including errors from other database
                    // providers, get the same rollback-and-rethrow treatment without any retry.
                    try
                    {
                        RollbackTransaction();
                    }
                    catch (Exception rollbackException)
                    {
                        TraceSource.TraceInformation(SR.LogCaughtExection("InsertProcess", e.Message, e.StackTrace));
                        throw;
                    }
                    throw;
                }
            }
            while (retry);
        }

        public abstract int InsertImportTicket(string ticketId);
        public void DeleteImportTicket(string ticketId)
        {
            // Calls DELETE_IMPORT_TICKET with the ticket id bound under the name TicketId; the
            // return value from CallProcedure is ignored.
            var mapTicketId = new DBParameter("TicketId", "string", "i") { Value = ticketId };

            this.CallProcedure("DELETE_IMPORT_TICKET", new[] { mapTicketId });
        }

        public virtual long GetJobId()
        {
            // The id getters call a stored procedure through GetId without opening a transaction
            // of their own, unlike GetBomId.
            return this.GetId("GET_JOB_ID");
        }

        public virtual long GetStackId()
        {
            return this.GetId("GET_STACK_ID");
        }

        public virtual long GetEnvelopeId()
        {
            return this.GetId("GET_ENVELOPE_ID");
        }

        public virtual long GetBomId(string dBFunctionName)
        {
            if (string.IsNullOrEmpty(dBFunctionName))
            {
                throw new ArgumentNullException("dBFunctionName");
            }

            // In the default Oracle transaction mode, if any of the referenced tables incorporate triggers, and one of those triggers
            // issues a remote call to a non-transactional database, possibly invoking some other trigger, the results will be unpredictable.
            // Therefore we start a new transaction if needed.
            var t = this.InTransaction;
            // A transaction is opened only when none is active; t remembers that, so commit or
            // rollback below happen only for a transaction this method started, and an outer
            // transaction stays under its caller's control.
            if (!t)
            {
                StartTransaction();
            }

            long result;
            try
            {
                result = GetId(dBFunctionName);
            }
            catch
            {
                // On failure a self-started transaction is rolled back before rethrowing; a
                // caller's transaction is left for the caller to handle.
                if (!t)
                {
                    RollbackTransaction();
                }

                throw;
            }

            if (!t)
            {
                CommitTransaction();
            }

            return result;
        }

        protected long GetId(string procedureName)
        {
            // build command - see Oracle doc recipes #3 for the getting return value from PL/SQL
            DBCommand.CommandText = AddOwnerToStoredProcedureName(procedureName);
            DBCommand.CommandType = CommandType.StoredProcedure;
            // Parameters are cleared so nothing left from the previous use of the shared command
            // is sent to the procedure.
            DBCommand.Parameters.Clear();

            // The procedure must accept a return value and an Int64 output parameter named NewId;
            // the return value is bound but not read, and only NewId becomes the result.
            var rv = DBCommand.CreateParameter();
            rv.ParameterName = "RETURN_VALUE";
            rv.DbType = DbType.Int32;
            rv.Direction = ParameterDirection.ReturnValue;

            var recordId = DBCommand.CreateParameter();
            recordId.ParameterName = "NewId";
            recordId.DbType = DbType.Int64;
            recordId.Direction = ParameterDirection.Output;

            // The return value parameter is added first, then NewId.
            DBCommand.Parameters.Add(rv);
            DBCommand.Parameters.Add(recordId);

            CheckConnection();
            DBCommand.ExecuteNonQuery();

            // Convert.ToInt64 accepts whatever numeric type the provider hands back for the output
            // parameter.
            return Convert.ToInt64(recordId.Value);
        }

        /// <summary>
        /// Calls proceure through an opened connection.
        /// </summary>
        /// <param name="procName">Name of the proc.</param>
        /// <param name="pars">The params.</param>
        /// <returns>identity value.</returns>
        public virtual int CallProcedure(string procName, DBParameter[] pars)
        {
            // Uses the shared DBCommand, so its previous text and parameters are replaced.
            var command = DBCommand;

            command.Parameters.Clear();
            command.CommandText = this.AddOwnerToStoredProcedureName(procName);
            command.CommandType = CommandType.StoredProcedure;

            // A return value parameter of integer type is added first, so the procedure must
            // define one; its value becomes this method's result.
            var rv = new DBParameter();
            rv.Name = "RETURN_VALUE";
            rv.Direction = "r";
            rv.Type = "integer";

            var returnValue = CreateParameter(rv);

            command.Parameters.Add(returnValue);
            var outputParameters = new ArrayList();

            // Each DBParameter is turned into a provider parameter by CreateParameter; those with
            // Output or InputOutput direction are remembered so their values can be copied after
            // execution.
            foreach (var dbPar in pars)
            {
                var dp = CreateParameter(dbPar);

                command.Parameters.Add(dp);

                if (dp.Direction == ParameterDirection.Output
                    || dp.Direction == ParameterDirection.InputOutput)
                {
                    outputParameters.Add(new OutputParameterHolder(dbPar, dp));
                }
            }

            // The full command is traced only when verbose tracing is on, keeping the dump cost
            // off the normal path.
            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(command);
            }

            CheckConnection();
            command.ExecuteNonQuery();

            // The return value is unboxed as int, so the provider must hand back an Int32 in it.
            var returnValueInt32 = (int)returnValue.Value;

            //get back values of output paramters
            foreach (OutputParameterHolder parameterHolder in outputParameters)
            {
                // Sets each holder's Parameter.Value from its DBParameter.Value, so output values
                // reach the objects kept in the holder after the call.
                parameterHolder.Parameter.Value = parameterHolder.DBParameter.Value;
            }

            return returnValueInt32;
        }

        public T LoadDataTableFromSqlQuery<T>(string sqlQuery)
            where T : DataTable, new()
        {
            // Loads every row the query returns into a new typed table; the reader is disposed
            // once loading ends.
            var data = new T();

            DbCommand cmd = null;

            cmd = this.DBCommand;
            cmd.Parameters.Clear();
            cmd.CommandText = sqlQuery;
            cmd.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(cmd);
            }

            CheckConnection();
            using (DbDataReader reader = cmd.ExecuteReader())
            {
                data.Load(reader);
            }

            return data;
        }

        public T LoadDataTableFromSqlQuery<T>(string sqlQuery, int maxRecords)
            where T : DataTable, new()
        {
            // Uses the inherited DataAdapter and its SelectCommand instead of DBCommand; its
            // parameters are cleared so the query runs without any.
            var adapter = this.DataAdapter;
            adapter.SelectCommand.CommandText = sqlQuery;
            adapter.SelectCommand.CommandType = CommandType.Text;
            adapter.SelectCommand.Parameters.Clear();

            var result = new T();

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(adapter.SelectCommand);
            }

            CheckConnection();
            // Fill starts at record 0 and adds at most maxRecords rows; per the DbDataAdapter
            // contract, a maxRecords of 0 means no limit.
            adapter.Fill(0, maxRecords, result);

            return result;
        }

        /// <summary>
        /// Updates a data table by using the specified sql update command.
        /// </summary>
        /// <param name="dbTableName">Name of the database table.</param>
        /// <param name="columns">The columns to update (must not be null).</param>
        /// <param name="whereCondition">The where condition.</param>
        /// <returns>The number of updated or inserted rows.</returns>
        public int ExecuteUpdate(string dbTableName, List<DbColumnInfo> columns, DbColumnInfo whereCondition)
        {
            // A missing table name or where condition throws, but null or empty columns just
            // return 0 without touching the database.
            if (string.IsNullOrEmpty(dbTableName))
            {
                throw new ArgumentNullException(SR.ParameterIsNullOrEmpty("dbTableName"));
            }

            if (whereCondition == null)
            {
                throw new ArgumentNullException("whereCondition");
            }

            var retVal = 0;

            if (columns != null && columns.Count > 0)
            {
                DBCommand.Parameters.Clear();
                var sqlCommand = DBCommand;
                // SqlCreator writes the UPDATE text and its parameters onto the command passed by
                // ref, using the dialect prefix for the parameter names.
                SqlCreator.CreateUpdateCommand(ref sqlCommand, CommandParameterPrefix, dbTableName, columns, whereCondition);

                if (TraceSource.ShouldTrace(TraceEventType.Verbose))
                {
                    TraceDbCommand(sqlCommand);
                }

                // On failure the command, including its parameters, is dumped to the error trace
                // and the exception is rethrown unchanged.
                try
                {
                    CheckConnection();
                    // The result is the provider's count of affected rows.
                    retVal = sqlCommand.ExecuteNonQuery();
                }
                catch
                {
                    if (sqlCommand != null)
                    {
                        TraceSource.TraceData(
                            TraceEventType.Error,
                            (int)OdinTraceMessageId.ExceptionFormat,
                            DatabaseUtil.DumpCommand(sqlCommand));
                    }

                    throw;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Dialect-specific builder for updates with several where conditions, each carrying its
        /// own comparison operator; ExecuteUpdateExtra relies on it to fill DBCommand.
        /// </summary>
        protected abstract void CreateUpdateCommandExtra(DbCommand cmd, string parameterPrefix, string dbTableName, List<DbColumnInfo> columns, List<DbColumnInfoAndOperator> whereConditions);

        public int ExecuteUpdateExtra(string dbTableName, List<DbColumnInfo> columns, List<DbColumnInfoAndOperator> whereConditions)
        {
            if (string.IsNullOrEmpty(dbTableName))
            {
                throw new ArgumentNullException(SR.ParameterIsNullOrEmpty("dbTableName"));
            }

            // An empty condition list is rejected, so the built update always carries at least one
            // condition.
            if (whereConditions.Count == 0)
            {
                throw new ArgumentNullException("whereCondition");
            }

            var retVal = 0;

            // As in ExecuteUpdate, null or empty columns skip the statement and 0 is returned.
            if (columns != null && columns.Count > 0)
            {
                DBCommand.Parameters.Clear();
                var sqlCommand = DBCommand;
                CreateUpdateCommandExtra(sqlCommand, CommandParameterPrefix, dbTableName, columns, whereConditions);

                if (TraceSource.ShouldTrace(TraceEventType.Verbose))
                {
                    TraceDbCommand(sqlCommand);
                }

                try
                {
                    CheckConnection();
                    retVal = sqlCommand.ExecuteNonQuery();
                }
                catch
                {
                    if (sqlCommand != null)
                    {
                        TraceSource.TraceData(
                            TraceEventType.Error,
                            (int)OdinTraceMessageId.ExceptionFormat,
                            DatabaseUtil.DumpCommand(sqlCommand));
                    }

                    throw;
                }
            }

            return retVal;
        }

        public int ExecuteUpdateForDataTable(DataTable dataTable, string dbTableName, string primaryKeyColumnName)
        {
            if (dataTable == null)
            {
                throw new ArgumentNullException("dataTable");
            }

            // Only rows in ModifiedCurrent state are picked; added, deleted and unchanged rows are
            // skipped. Example: a table with one edited row, one new row and one untouched row
            // sends one update and returns 1.
            var rows = dataTable.Select(string.Empty, string.Empty, DataViewRowState.ModifiedCurrent);
            if (rows.Length > 0)
            {
                for (var i = 0; i < rows.Length; i++)
                {
                    // Each row is accepted by ExecuteUpdateForDataRow right after its update, so a
                    // failure partway leaves earlier rows accepted and later rows still modified.
                    ExecuteUpdateForDataRow(rows[i], dbTableName, primaryKeyColumnName);
                }

                // The table-wide accept runs only when rows were processed; with none the table is
                // left alone and 0 is returned.
                dataTable.AcceptChanges();
            }

            return rows.Length;
        }

        public void ExecuteUpdateForDataRow(DataRow dataRow, string dbTableName, string primaryKeyColumnName)
        {
            if (dataRow == null)
            {
                throw new ArgumentNullException("dataRow");
            }

            var dataTable = dataRow.Table;

            if (dataTable == null)
            {
                throw new InvalidOperationException(SR.RowToTable);
            }

            // Looks up the key column's position so the loop uses its value for the WHERE clause
            // instead of comparing it as a data column.
            var modifyKeyColumnIndex = dataTable.Columns[primaryKeyColumnName].Ordinal;
            // The key starts with a null value and receives the row's current key value inside the
            // loop.
            var modifyKey = new DbColumnInfo(primaryKeyColumnName, null);

            var command = DBCommand;
            var modifyColumns = new List<DbColumnInfo>();
            command.Parameters.Clear();
            modifyColumns.Clear();

            // Builds the SET list from changed columns only, comparing the original and current
            // versions of each column.
            for (var j = 0; j < dataTable.Columns.Count; j++)
            {
                if (j == modifyKeyColumnIndex)
                {
                    // The update is addressed by the key's current value.
                    modifyKey.ColumnValue = dataRow[j];
                }
                else
                {
                    var originalValue = dataRow[j, DataRowVersion.Original];
                    var currentValue = dataRow[j, DataRowVersion.Current];

                    var notEqual = false;

                    // A null original counts as a change only when the current value is not null;
                    // value to null also counts, null to null does not.
                    if (originalValue.Equals(DBNull.Value))
                    {
                        if (!currentValue.Equals(DBNull.Value))
                        {
                            notEqual = true;
                        }
                    }
                    else
                    {
                        if (currentValue.Equals(DBNull.Value))
                        {
                            notEqual = true;
                        }
                        else
                        {
                            // Two non-null values are compared through IComparable. Example: Name
                            // A to B and Count 3 to 3 give a single SET column, Name.
                            if ((originalValue as IComparable).CompareTo(currentValue) != 0)
                            {
                                notEqual = true;
                            }
                        }
                    }

                    if (notEqual)
                    {
                        modifyColumns.Add(new DbColumnInfo(dataTable.Columns[j].ColumnName, currentValue));
                    }
                }
            }

            // When nothing changed no statement is sent, but the row is still accepted below.
            if (modifyColumns.Count > 0)
            {
                SqlCreator.CreateUpdateCommand(ref command, CommandParameterPrefix, dbTableName, modifyColumns, modifyKey);

                if (TraceSource.ShouldTrace(TraceEventType.Verbose))
                {
                    TraceDbCommand(command);
                }

                try
                {
                    CheckConnection();
                    command.ExecuteNonQuery();
                }
                catch
                {
                    if (command != null)
                    {
                        TraceSource.TraceData(
                            TraceEventType.Error,
                            (int)OdinTraceMessageId.ExceptionFormat,
                            DatabaseUtil.DumpCommand(command));
                    }

                    throw;
                }
            }

            // Accepting marks the row unchanged, so a later ExecuteUpdateForDataTable does not
            // send it again.
            dataRow.AcceptChanges();
        }

        public void ExecuteInsertForDataRow(DataRow dataRow, string dbTableName)
        {
            if (dataRow == null)
            {
                throw new ArgumentNullException("dataRow");
            }

            var dataTable = dataRow.Table;

            if (dataTable == null)
            {
                throw new InvalidOperationException(SR.RowToTable);
            }

            var command = DBCommand;

            var insertColumns = new List<DbColumnInfo>();
            command.Parameters.Clear();

            for (var j = 0; j < dataTable.Columns.Count; j++)
            {
                // Every column is inserted with its current value, the key and null columns
                // included; there is no change detection as in the update path.
                var currentValue = dataRow[j, DataRowVersion.Current];
                insertColumns.Add(new DbColumnInfo(dataTable.Columns[j].ColumnName, currentValue));
            }

            // The list is empty only for a table without columns; then no insert is sent, but the
            // row is still accepted.
            if (insertColumns.Count > 0)
            {
                var commandParameterPrefix = CommandParameterPrefix;


                SqlCreator.CreateInsertCommand(
                    ref command,
                    commandParameterPrefix,
                    dbTableName,
                    insertColumns);

                if (TraceSource.ShouldTrace(TraceEventType.Verbose))
                {
                    TraceDbCommand(command);
                }

                try
                {
                    CheckConnection();
                    command.ExecuteNonQuery();
                }
                catch
                {
                    if (command != null)
                    {
                        TraceSource.TraceData(
                            TraceEventType.Error,
                            (int)OdinTraceMessageId.ExceptionFormat,
                            DatabaseUtil.DumpCommand(command));
                    }

                    throw;
                }
            }

            // Accepting moves the added row to Unchanged, so ExecuteUpdateForDataTable will not
            // treat it as modified afterwards.
            dataRow.AcceptChanges();
        }

        /// <summary>
        /// Dialect statements and claim queries come from derived classes; of the abstract members,
        /// this class itself calls GetTopSpecifier, CreateUpdateCommandExtra and
        /// InternalUpdateRequestCounts.
        /// </summary>
        public abstract string GetDefaultStatement(OdinDefaultStatement typeOfStatement);

        public abstract DbRequest BomClaimRequest();
        public abstract DbRegisteredCorrespondance BomClaimCorrespondence();
        public abstract DbPrintCommunication BomClaimPrintCommunication();
        public abstract DbElectronicCommunication BomClaimElectronicCommunication();

        public abstract string ClaimProcessForXpsConversion(string forUser);

        public abstract int UpdateOdinProcess(List<DbColumnInfo> columns, List<DbColumnInfoAndOperator> whereConditions);

        public abstract int UpdateOdinEnvelope(List<DbColumnInfo> columns, List<DbColumnInfoAndOperator> whereConditions);

        public abstract string ClaimStackForStreaming();

        public abstract string SelectStackForConversion(IConversionSelectBy selectBy);

        public abstract string ClaimStackForDistribution();

        public abstract string DeleteProcessesWithoutJobsQuery(long maxRecords);

        public abstract string DeletableProcessesSelectQuery(long maxRecords);

        public abstract string DeletableJobsSelectQuery(string procId);

        /// <summary>
        /// Selects the first row of the result of the specified query and gets a single column from it.
        /// </summary>
        /// <param name="selectStatement">the specified query</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="columnValue">the value of the column (if false is returned, this value must be ignored)</param>
        /// <returns><c>True</c> if the query returned any value.</returns>
        public virtual bool SelectColumnOfFirstRecord(string selectStatement, string columnName, out object columnValue)
        {
            if (string.IsNullOrEmpty(selectStatement))
            {
                throw new ArgumentException(SR.ParameterIsNullOrEmpty("selectStatement"));
            }

            if (string.IsNullOrEmpty(columnName))
            {
                throw new ArgumentException(SR.ParameterIsNullOrEmpty("columnName"));
            }

            // The statement is trimmed before the check, so leading spaces are fine; it must start
            // with the word select and a space, in any letter case. Example: "  SELECT ODS_ID FROM
            // ODIN_STACK" passes, while a statement starting with WITH is rejected.
            var localSqlText = selectStatement.Trim();

            if (!localSqlText.StartsWith("select ", StringComparison.InvariantCultureIgnoreCase))
            {
                throw new InvalidOperationException(SR.ErrorSqlSelectMissing(localSqlText));
            }

            // columnValue stays null until a row is read; with no rows the method returns false
            // and the value must be ignored.
            columnValue = null;
            var found = false;

            var sql = DBCommand;
            sql.CommandText = localSqlText;
            sql.CommandType = CommandType.Text;
            sql.Parameters.Clear();

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            CheckConnection();

            // SingleResult lets the provider skip further result sets; only the first row is read
            // even if more exist, and a NULL column arrives as DBNull rather than null.
            using (var reader = sql.ExecuteReader(CommandBehavior.SingleResult))
            {
                if (reader.Read())
                {
                    found = true;
                    columnValue = reader[columnName];
                }
            }

            return found;
        }

        /// <summary>
        /// Returns a limiting clause to limit the result set as far as possible to a certain amount of records.
        /// </summary>
        /// <param name="parameterName"></param>
        /// <param name="clause"></param>
        /// <returns>Whether the limiting clause is prefixed to a SELECT (Mssql) or should be appended in a WHERE (Oracle)</returns>
        protected abstract TopSpecifierType GetTopSpecifier(string parameterName, out string clause);

        protected virtual string AddOwnerToTableName(string tableName)
        {
            return tableName;
        }

        /// <summary>
        /// Create a record in the ODIN Runtime database which can use the functions from the DbBom class
        /// </summary>
        /// <param name="recordData"></param>
        /// <returns></returns>
        public virtual long BomCreateRecord(DbBom recordData)
        {
            if (recordData == null)
            {
                throw new ArgumentNullException(nameof(recordData));
            }

            // The id must already be assigned, for example from GetBomId; it is returned unchanged
            // after the insert.
            if (recordData.Id < 1)
            {
                throw new ArgumentOutOfRangeException("recordData.Id");
            }

            // Same pattern as GetBomId: a transaction is opened, committed or rolled back here
            // only if none was active on entry.
            var didInitiateTransaction = !this.InTransaction;

            try
            {
                // The insert columns come from the record itself, and the table name goes through
                // AddOwnerToTableName so dialects can qualify it.
                var recordInfo = recordData.CreateInsertColumns();

                DBCommand.Parameters.Clear();

                var sql = DBCommand;

                SqlCreator.CreateInsertCommand(
                    ref sql,
                    CommandParameterPrefix,
                    AddOwnerToTableName(recordData.DatabaseTableName),
                    recordInfo.Columns);

                if (TraceSource.ShouldTrace(TraceEventType.Verbose))
                {
                    TraceDbCommand(sql);
                }

                if (didInitiateTransaction)
                {
                    StartTransaction();
                }

                sql.ExecuteNonQuery();

                if (didInitiateTransaction)
                {
                    CommitTransaction();
                }
            }
            catch (Exception ex)
            {
                // Rollback happens only for a self-started transaction; if it fails, the original
                // error is traced with the record type and the rollback exception is rethrown.
                if (didInitiateTransaction)
                {
                    try
                    {
                        RollbackTransaction();
                    }
                    catch (Exception)
                    {
                        TraceSource.TraceInformation(SR.LogCaughtExection(
                            string.Format("BomCreateRecord<{0}>", recordData.GetType()),
                            ex.Message,
                            ex.StackTrace));
                        throw;
                    }
                }

                throw;
            }

            return recordData.Id;
        }

        /// <summary>
        /// Geta a Bom derviced record from the ODIN database
        /// where it is uniquely identified by its database primary key
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="recordId"></param>
        /// <returns></returns>
        public virtual T BomGetRecord<T>(long recordId) where T : DbBom, new()
        {
            if (recordId <= 0)
            {
                throw new ArgumentNullException(nameof(recordId));
            }

            // Id -1 marks an unfilled record: if no row is read, or the filled Id is not positive,
            // KeyNotFoundException is thrown.
            var result = new T() { Id = -1 };

            DBCommand.Parameters.Clear();

            var sql = DBCommand;

            var paramId = sql.CreateParameter();
            // The parameter is named after the key column with the dialect prefix, and the same
            // name is used in the WHERE text.
            paramId.ParameterName = CommandParameterPrefix + result.DatabasePrimaryKeyColumnName;
            paramId.Value = recordId;

            var sqlText = new StringBuilder(string.Format(
                "SELECT * FROM {0} ",
                AddOwnerToTableName(result.DatabaseTableName)));

            // if any changes are made here
            // all DbBom-derived derived tables need
            // to be taken into account;
            // please check all individual utilizations
            // before making any changes
            sqlText.AppendFormat(
                " WHERE {0} = {1}",
                result.DatabasePrimaryKeyColumnName,
                paramId.ParameterName);

            sql.Parameters.Add(paramId);

            sql.CommandText = sqlText.ToString();
            sql.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            CheckConnection();

            // SingleRow is enough because the WHERE matches the primary key.
            using (var reader = sql.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SingleRow))
            {
                if (reader.Read())
                {
                    result.FillRecordData(reader);
                }
            }

            if (result.Id <= 0)
            {
                throw new KeyNotFoundException(string.Format("no record found with Id '{0}'", recordId));
            }

            return result;
        }
        /// <summary>
        /// Deletes a Bom derived record from the ODIN database, identified by its database primary key
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="recordId"></param>
        /// <returns></returns>
        public virtual void BomDeleteRecord<T>(long recordId) where T : DbBom, new()
        {
            if (recordId <= 0)
            {
                throw new ArgumentNullException(nameof(recordId));
            }

            // A throwaway instance supplies the table and key column names; deleting an id that
            // does not exist affects no rows and raises nothing.
            var dummy = new T();

            DBCommand.Parameters.Clear();

            var sql = DBCommand;

            var paramId = sql.CreateParameter();
            paramId.ParameterName = CommandParameterPrefix + dummy.DatabasePrimaryKeyColumnName;
            paramId.Value = recordId;

            var sqlText = new StringBuilder(string.Format("DELETE FROM {0} ", AddOwnerToTableName(dummy.DatabaseTableName)));
            sqlText.AppendFormat(
                " WHERE {0} = {1}",
                dummy.DatabasePrimaryKeyColumnName,
                paramId.ParameterName);

            sql.Parameters.Add(paramId);

            sql.CommandText = sqlText.ToString();
            sql.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            CheckConnection();

            sql.ExecuteNonQuery();
        }

        /// <summary>
        /// Updates a Bom derived record in the ODIN database
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="recordId"></param>
        /// <param name="recordData"></param>
        public virtual void BomUpdateRecord<T>(long recordId, T recordData) where T : DbBom
        {
            if (recordData == null)
            {
                throw new ArgumentNullException(nameof(recordData));
            }

            if (recordId <= 0)
            {
                throw new ArgumentNullException(nameof(recordId));
            }

            // Columns come from the record, but the WHERE uses the recordId argument rather than
            // recordData.Id; an empty column list makes ExecuteUpdate a no-op.
            var recordInfo = recordData.CreateUpdateColumns();
            var whereClause = new DbColumnInfo(recordData.DatabasePrimaryKeyColumnName, recordId);

            this.ExecuteUpdate(AddOwnerToTableName(recordData.DatabaseTableName), recordInfo.Columns, whereClause);
        }

        /// <summary>
        /// Can Set all systems flags for resubmit back to zero
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="id"></param>
        /// <returns>Returns how many rows has been affected with this statement</returns>
        public int BomResubmit<T>(long id) where T : DbBomClaimable, new()
        {
            // Resets a record from Error to Ready and clears its start time, error time and error
            // message. The status guard leaves records in any other state alone and returns 0, so
            // 1 shows the resubmit took effect.
            var dummy = new T();

            DBCommand.Parameters.Clear();

            var sql = DBCommand;
            var sqlText = new StringBuilder(string.Format("UPDATE {0}", AddOwnerToTableName(dummy.DatabaseTableName)));

            sqlText.AppendFormat(" SET {0} = {1}", dummy.DatabaseStatusColumnName, (int)ItemStatus.Ready);
            sqlText.AppendFormat(
                ", {0} = NULL, {1} = NULL, {2} = NULL",
                dummy.DatabaseStartAtColumnName,
                dummy.DatabaseErrorAtColumnName,
                dummy.DatabaseErrorMessageColumnName);

            // The id is bound through CreateDbParameter right after the clear, while the status
            // values are written as integer literals.
            sqlText.AppendFormat(
                " WHERE {0} = {1}",
                dummy.DatabasePrimaryKeyColumnName,
                this.CreateDbParameter(sql, id));

            sqlText.AppendFormat(
                " AND {0} = {1}",
                dummy.DatabaseStatusColumnName,
                (int)ItemStatus.Error);

            sql.CommandText = sqlText.ToString();
            sql.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            try
            {
                CheckConnection();
                return sql.ExecuteNonQuery();
            }
            catch
            {
                if (sql != null)
                {
                    TraceSource.TraceData(
                        TraceEventType.Error,
                        (int)OdinTraceMessageId.FatalEvent,
                        DatabaseUtil.DumpCommand(sql));
                }

                throw;
            }
        }

        /// <summary>
        /// Sets the started record into error state.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="id">The id.</param>
        /// <param name="message">The message.</param>
        /// <returns>Returns how many rows has been affected with this statement.</returns>
        public int BomSetStartedRecordIntoErrorState<T>(long id, string message) where T : DbBomClaimable, new()
        {
            // Moves a record from Busy to Error, stamping the UTC error time and the message;
            // records not in Busy are left unchanged and 0 is returned.
            var dummy = new T();

            DBCommand.Parameters.Clear();

            var sql = DBCommand;
            var sqlText = new StringBuilder(string.Format("UPDATE {0}", AddOwnerToTableName(dummy.DatabaseTableName)));
            sqlText.AppendFormat(" SET {0} = {1}", dummy.DatabaseStatusColumnName, (int)ItemStatus.Error);
            sqlText.AppendFormat(
                ", {0} = {1}, {2} = {3}",
                dummy.DatabaseErrorAtColumnName,
                this.CreateDbParameter(sql, DateTime.UtcNow),
                dummy.DatabaseErrorMessageColumnName,
                this.CreateDbParameter(sql, message));

            sqlText.AppendFormat(
                " WHERE {0} = {1}",
                dummy.DatabaseStatusColumnName,
                (int)ItemStatus.Busy);

            // The id is written into the statement text as a number, while the time and the
            // message are bound as parameters.
            sqlText.AppendFormat(
                " AND {0} = {1}",
                dummy.DatabasePrimaryKeyColumnName,
                id);

            sql.CommandText = sqlText.ToString();
            sql.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            try
            {
                CheckConnection();
                return sql.ExecuteNonQuery();
            }
            catch
            {
                if (sql != null)
                {
                    TraceSource.TraceData(
                        TraceEventType.Error,
                        (int)OdinTraceMessageId.PlusFatalEvent,
                        DatabaseUtil.DumpCommand(sql));
                }

                throw;
            }
        }

        /// <summary>
        /// Convenience overload that passes the parent's Id to the id-based overload.
        /// </summary>
        public IEnumerable<TChild> BomGetReferencingRecords<TChild, TParent>(TParent record)
            where TChild : DbBom, IDbBomReferencing<TParent>, new()
            where TParent : DbBom, new() => this.BomGetReferencingRecords<TChild, TParent>(record.Id);

        public IEnumerable<TChild> BomGetReferencingRecords<TChild, TParent>(long parentId)
            where TChild : DbBom, IDbBomReferencing<TParent>, new()
            where TParent : DbBom, new()
        {
            // The child type defines which column points at the parent and, optionally, which
            // column orders the children.
            var dummy = new TChild();
            var referenceColumn = dummy.ReferenceColumn;
            var sequenceColumn = dummy.SequenceColumn;

            DBCommand.Parameters.Clear();

            var sql = DBCommand;

            var paramParentId = sql.CreateParameter();
            paramParentId.ParameterName = CommandParameterPrefix + referenceColumn;
            paramParentId.Value = parentId;

            var sqlText = new StringBuilder(string.Format(
                "SELECT * FROM {0} ",
                AddOwnerToTableName(dummy.DatabaseTableName)));

            sqlText.AppendFormat(
                " WHERE {0} = {1}",
                referenceColumn,
                paramParentId.ParameterName);

            // Without a sequence column no ORDER BY is added, so row order is left to the
            // database.
            if (sequenceColumn != null)
            {
                sqlText.AppendFormat(" ORDER BY {0} ASC", sequenceColumn);
            }

            sql.Parameters.Add(paramParentId);

            sql.CommandText = sqlText.ToString();
            sql.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            var result = new List<TChild>();

            // Every row is read into a new child before returning, so the reader is closed once
            // the list exists.
            using (var reader = sql.ExecuteReader())
            {
                while (reader.Read())
                {
                    var child = new TChild();
                    child.FillRecordData(reader);
                    result.Add(child);
                }
            }

            return result;
        }

        public IEnumerable<long> BomGetReferencingRecordIds<TChild, TParent>(long parentId)
            where TChild : DbBom, IDbBomReferencing<TParent>, new()
            where TParent : DbBom, new()
        {
            // Same query shape as BomGetReferencingRecords, but only the primary key column is
            // selected.
            var dummy = new TChild();
            var referenceColumn = dummy.ReferenceColumn;
            var sequenceColumn = dummy.SequenceColumn;
            var primaryKeyColumn = dummy.DatabasePrimaryKeyColumnName;

            DBCommand.Parameters.Clear();

            var sql = DBCommand;

            var paramParentId = sql.CreateParameter();
            paramParentId.ParameterName = CommandParameterPrefix + referenceColumn;
            paramParentId.Value = parentId;

            var sqlText = new StringBuilder(string.Format(
                "SELECT {0} FROM {1} ",
                primaryKeyColumn,
                AddOwnerToTableName(dummy.DatabaseTableName)));

            sqlText.AppendFormat(
                " WHERE {0} = {1}",
                referenceColumn,
                paramParentId.ParameterName);

            if (sequenceColumn != null)
            {
                sqlText.AppendFormat(" ORDER BY {0} ASC", sequenceColumn);
            }

            sql.Parameters.Add(paramParentId);

            sql.CommandText = sqlText.ToString();
            sql.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            var result = new List<long>();

            using (var reader = sql.ExecuteReader())
            {
                while (reader.Read())
                {
                    // The key is read as Int64 through GetMandatoryValueFromReader with
                    // reader.GetInt64.
                    result.Add(DbBom.GetMandatoryValueFromReader<long>(reader, primaryKeyColumn, reader.GetInt64));
                }
            }

            return result;
        }

        public int BomDeleteReferencingRecords<TChild, TParent>(long parentId)
            where TChild : DbBom, IDbBomReferencing<TParent>, new()
            where TParent : DbBom, new()
        {
            // Deletes every child row pointing at parentId and returns the number removed; there
            // is no status filter.
            var dummy = new TChild();
            var referenceColumn = dummy.ReferenceColumn;

            DBCommand.Parameters.Clear();

            var sql = DBCommand;

            var paramParentId = sql.CreateParameter();
            paramParentId.ParameterName = CommandParameterPrefix + referenceColumn;
            paramParentId.Value = parentId;

            var sqlText = new StringBuilder(string.Format("DELETE FROM {0} ", this.AddOwnerToTableName(dummy.DatabaseTableName)));
            sqlText.AppendFormat(
                " WHERE {0} = {1}",
                referenceColumn,
                paramParentId.ParameterName);

            sql.Parameters.Add(paramParentId);

            sql.CommandText = sqlText.ToString();
            sql.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                this.TraceDbCommand(sql);
            }

            return sql.ExecuteNonQuery();
        }

        public bool BomSetFinished<T>(T record) where T : DbBomClaimable
        {
            // Moves a claimed record from Busy to Finished and stamps the UTC finish time; the
            // Busy guard makes the result false when the record is missing or in another state,
            // and both outcomes are traced.
            DBCommand.Parameters.Clear();

            var sql = DBCommand;
            var sqlText = new StringBuilder(string.Format("UPDATE {0}", AddOwnerToTableName(record.DatabaseTableName)));
            // Finish time and id are bound as parameters; the status values are integer literals.
            sqlText.AppendFormat(" SET {0} = {1}", record.DatabaseFinishAtColumnName, CreateDbParameter(sql, DateTime.UtcNow));
            sqlText.AppendFormat(", {0} = {1}", record.DatabaseStatusColumnName, (int)ItemStatus.Finished);
            sqlText.AppendFormat(
                " WHERE {0} = {1}",
                record.DatabasePrimaryKeyColumnName,
                CreateDbParameter(sql, record.Id));

            sqlText.AppendFormat(
                " AND {0} = {1}",
                record.DatabaseStatusColumnName,
                (int)ItemStatus.Busy);

            sql.CommandText = sqlText.ToString();
            sql.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            try
            {
                CheckConnection();

                var res = sql.ExecuteNonQuery();

                if (res > 0)
                {
                    TraceSource.TraceInformation("Set record with ID {0} in table {1} to finished.", record.Id, record.DatabaseTableName);
                }
                else
                {
                    TraceSource.TraceInformation(
                        "Unable to set record with ID {0} in table {1} to Finished; no such record exists, "
                            + "or record does not have status Busy.",
                        record.Id,
                        record.DatabaseTableName);
                }

                return res > 0;
            }
            catch
            {
                if (sql != null)
                {
                    TraceSource.TraceData(
                        TraceEventType.Error,
                        (int)OdinTraceMessageId.PlusFatalEvent,
                        DatabaseUtil.DumpCommand(sql));
                }

                throw;
            }
        }

        /// <summary>
        /// Walks the exception and its InnerException chain recursively, so a deadlock wrapped in
        /// other exceptions is still recognized; it returns false once the chain ends without a
        /// match.
        /// </summary>
        private static bool IsDeadlockException(Exception e)
        {
            if (e == null)
            {
                return false;
            }

            if (e is SqlException sqlException)
            {
                // Number is 1205 when deadlock detected for SQL Server
                // See https://learn.microsoft.com/en-us/sql/relational-databases/errors-events/mssqlserver-1205-database-engine-error
                return sqlException.Number == 1205;
            }

            if (e is OracleException oracleException)
            {
                // Code is -60 when deadlock detected for Oracle
                // See https://docs.oracle.com/en/database/oracle/oracle-database/21/errmg/ORA-00060.html
                return oracleException.Code == -60;
            }

            return IsDeadlockException(e.InnerException);

        }

        /// <summary>
        /// Wraps the given action into a transaction. Deadlocks are caught automatically until it succeeds.
        /// </summary>
        /// <param name="action">Action to use.</param>
        public void WrapInTransaction(Action action)
        {
            // isValid becomes true only after a successful commit; lockCount counts deadlock
            // retries and indexes Retries for the wait time.
            var isValid = false;
            var lockCount = 0;

            // The loop runs while nothing has committed and lockCount is at most Retries.Length.
            // With three wait times, attempts one to three can be retried after a deadlock, and a
            // fourth deadlock fails the lockCount < Retries.Length test below and is rethrown.
            while (!isValid && lockCount <= Retries.Length)
            {
                try
                {
                    // if we had any exception, that could have corrupted our connection, we have to reestablish it
                    CheckConnection();
                    StartTransaction();
                    // The action must work through this instance's command and transaction; all of
                    // its work is rerun on every retry, so it must tolerate repeated execution.
                    action();
                    CommitTransaction();
                    isValid = true;
                }
                catch (Exception exception)
                {
                    try
                    {
                        // Every failure is rolled back first; if that fails, both exceptions are
                        // thrown together in an AggregateException and no retry happens.
                        RollbackTransaction();
                    }
                    catch (Exception e)
                    {
                        throw new AggregateException(exception, new DataException("Transaction rollback failed.", e));
                    }

                    // Only deadlocks are retried; any other exception, or a deadlock after the
                    // wait list is used up, is traced as an error and rethrown.
                    if (IsDeadlockException(exception) && lockCount < Retries.Length)
                    {
                        TraceSource.TraceEvent(
                            TraceEventType.Verbose, // Log on verbose, otherwise deadlocks are logged twice
                            (int)OdinTraceMessageId.ServiceBrokerDeadlock,
                            $"Waiting {Retries[lockCount]}ms, then retrying transaction that was terminated due to a deadlock (retry {lockCount + 1}/{Retries.Length}). Underlying exception was: {ExceptionUtils.GetFullMessageWithoutLineBreaks(exception)}");

                        Thread.Sleep(Retries[lockCount]);
                        lockCount++;
                    }
                    else
                    {
                        TraceSource.TraceEvent(
                            TraceEventType.Error,
                            (int)OdinTraceMessageId.ExceptionFormat,
                            $"Transanction failed after {lockCount + 1} attempt(s), due to: {ExceptionUtils.GetFullMessageWithoutLineBreaks(exception)}");

                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the version of the database.
        /// </summary>
        /// <returns>
        /// The version.
        /// </returns>
        public virtual RuntimeDatabaseVersion GetVersion()
        {
            // Reads the single version row with ODV_DBID 1 and maps it to an enum member by name.
            // Example: major 1, minor 2 and revision 0 give "V1_2_0". A missing row, or a
            // combination without a matching member, throws IxleRenException.
            DBCommand.Parameters.Clear();

            var cmd = DBCommand;

            var commandText = new StringBuilder();
            commandText.Append(
                "SELECT ODV_MAJOR_VERSION, ODV_MINOR_VERSION, ODV_REVISION FROM ODIN_DATABASE_VERSION WHERE ODV_DBID = 1");

            cmd.CommandText = commandText.ToString();
            cmd.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(cmd);
            }

            CheckConnection();

            using (var reader = cmd.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SingleRow))
            {
                if (reader.Read())
                {
                    string major = reader["ODV_MAJOR_VERSION"].ToString();
                    string minor = reader["ODV_MINOR_VERSION"].ToString();
                    string rev = reader["ODV_REVISION"].ToString();

                    // Enum.TryParse matches the member name case-sensitively, and the V prefix
                    // keeps the text from being read as a numeric enum value.
                    if (!Enum.TryParse($"V{major}_{minor}_{rev}", out RuntimeDatabaseVersion result))
                    {
                        throw new IxleRenException("OdinRuntime", "Initialize", $"Unknown Runtime database version: {major}.{minor}.{rev}");
                    }
                    return result;
                }
                else
                {
                    throw new IxleRenException("OdinRuntime", "Initialize", "Failed to read Runtime data version.");
                }
            }
        }

        public virtual IEnumerable<IDataRecord> SelectPrintCommunicationsForBundling(
            int selectAtMost,
            IBundlingSelectBy selectBy)
        {
            // An iterator: nothing here runs until the caller starts enumerating, and the shared
            // DBCommand with its open reader stays in use until enumeration ends or the enumerator
            // is disposed. Every yielded item is the same reader positioned on the current row, so
            // values must be read before moving on.
            var cmd = DBCommand;
            cmd.Parameters.Clear();

            var mode = TopSpecifierType.Select;
            string topSpecifier = null;

            // A negative selectAtMost means no limit; otherwise the limit is bound as the first
            // parameter, prefix plus P0 after the clear, and the dialect decides where its clause
            // goes.
            if (selectAtMost >= 0)
            {
                mode = this.GetTopSpecifier(this.CreateDbParameter(cmd, selectAtMost), out topSpecifier);
            }

            var sqlText = new StringBuilder();

            // Select
            sqlText.Append("SELECT");

            // Varying clause to limit select to a certain amount of records
            if (selectAtMost >= 0 && mode == TopSpecifierType.Select)
            {
                sqlText.AppendFormat(" {0}", topSpecifier);
            }

            // Returns all print communication columns plus the owning process id.
            sqlText.AppendFormat(" {0}.*, {1}.ODP_ID", "PRINT_COMMUNICATION", "ODIN_PROCESS");

            // Join tables
            sqlText.AppendFormat(" FROM {0}", "ODIN_PROCESS");
            // Inner joins drop jobs that lack a print communication, request or registered
            // correspondence.
            sqlText.AppendFormat(" INNER JOIN {0} ON {1}.ODP_ID = {0}.ODJ_PROCESS_ID", "ODIN_JOB", "ODIN_PROCESS");
            sqlText.AppendFormat(" INNER JOIN {0} ON {1}.ODJ_PRINT_COMMUNICATION_ID = {0}.{2}", "PRINT_COMMUNICATION", "ODIN_JOB", "PC_ID");
            sqlText.AppendFormat(" INNER JOIN {0} ON {1}.{2} = {0}.{3}", "REQUEST", "PRINT_COMMUNICATION", "PC_REQUEST_ID", "REQ_ID");
            sqlText.AppendFormat(" INNER JOIN {0} ON {1}.{2} = {0}.{3}", "REGISTERED_CORRESPONDENCE", "PRINT_COMMUNICATION", "PC_REG_CORRESPONDENCE_ID", "REC_ID");

            // Constant where condition values
            sqlText.AppendFormat(
                " WHERE ({0}.ODJ_STACK_ID IS NULL)"
                    + " AND ({0}.ODJ_ENV_ID IS NULL)"
                    + " AND ({0}.ODJ_BUNDLE_SEQ = 1)"
                    + " AND ({0}.ODJ_STATE = {1})",
                "ODIN_JOB",
                (int)DocumentState.Processing);

            // Together with the preceding conditions, a row qualifies only when its job is in
            // Processing state, not yet on a stack or envelope and first in its bundle, and its
            // process is in Processing state with status Ok.
            sqlText.AppendFormat(
                " AND ({0}.ODP_STATE = {1} AND {0}.ODP_STATUS = {2})",
                "ODIN_PROCESS",
                (int)DocumentState.Processing,
                (int)ProcessStatus.Ok);

            // In Where mode the limit clause sits between the constant conditions and the optional
            // filters.
            if (selectAtMost >= 0 && mode == TopSpecifierType.Where)
            {
                sqlText.AppendFormat(" {0}", topSpecifier);
            }

            // Where Conditions
            if (selectBy.PrintCommunicationId > 0)
            {
                // Each optional filter adds an AND condition with its value bound through
                // CreateDbParameter. A non-positive id or a null value skips the filter, while an
                // empty string still filters.
                sqlText.AppendFormat(
                    " AND ({0}.{1} = {2})",
                    "PRINT_COMMUNICATION",
                    "PC_ID",
                    this.CreateDbParameter(cmd, selectBy.PrintCommunicationId));
            }

            if (selectBy.RequestReference != null)
            {
                sqlText.AppendFormat(
                    " AND ({0}.{1} = {2})",
                    "REQUEST",
                    "REQ_REFERENCE",
                    this.CreateDbParameter(cmd, selectBy.RequestReference));
            }

            if (selectBy.CorrespondenceReference != null)
            {
                sqlText.AppendFormat(
                    " AND ({0}.{1} = {2})",
                    "REGISTERED_CORRESPONDENCE",
                    "REC_REFERENCE",
                    this.CreateDbParameter(cmd, selectBy.CorrespondenceReference));
            }

            if (selectBy.CommunicationLabel != null)
            {
                sqlText.AppendFormat(
                    " AND ({0}.{1} = {2})",
                    "PRINT_COMMUNICATION",
                    "PC_LABEL",
                    this.CreateDbParameter(cmd, selectBy.CommunicationLabel));
            }

            if (selectBy.ChannelOId != null)
            {
                sqlText.AppendFormat(
                    " AND ({0}.{1} = {2})",
                    "PRINT_COMMUNICATION",
                    "PC_CHANNEL_OID",
                    this.CreateDbParameter(cmd, selectBy.ChannelOId));
            }

            // The metadata filter applies only when both key and value are given.
            if (selectBy.OrganisationalMetadataKey != null && selectBy.OrganisationalMetadataValue != null)
            {
                // JSON serialization of an anonymous dictionary { { key, value } }
                // Remove "{" and "}" at the start and end to find a match wherever the Json key/value pair is in the serialized Dictionary
                var searchValue = JsonConvert.SerializeObject(
                    new Dictionary<string, string> { { selectBy.OrganisationalMetadataKey, selectBy.OrganisationalMetadataValue } },
                    DbBom.JsonSerializerSettings);
                // Dropping the outer braces lets the LIKE pattern find the pair anywhere inside
                // the stored JSON object. Example: if the settings produce compact JSON, key dept
                // and value HR serialize to {"dept":"HR"}, which becomes %"dept":"HR"%.
                var searchValueLike = "%" + searchValue.Substring(1, searchValue.Length - 2) + "%";

                sqlText.AppendFormat(
                    " AND ({0}.{1} LIKE {2})",
                    "PRINT_COMMUNICATION",
                    "PC_ORGANISATIONAL_METADATA",
                    this.CreateDbParameter(cmd, searchValueLike));
            }

            cmd.CommandText = sqlText.ToString();
            cmd.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(cmd);
            }

            CheckConnection();

            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    // Yields the reader itself, not a copy of the row.
                    yield return reader;
                }
            }
        }

        public virtual List<DbOdinJobForBundling> SelectOdinJobsForMeasuring(string processId)
        {
            DBCommand.Parameters.Clear();

            // Returns the jobs of one process in bundle order; an unknown process id gives an
            // empty list.
            var cmd = DBCommand;

            var sqlText = new StringBuilder();

            // This query also uses the order by condition to ensure the job records appear in the correct bundle sequence
            sqlText.AppendFormat(
                "SELECT ODJ_ID, ODJ_DOCNAME, ODJ_PAGE_COUNT, ODJ_FORM_OID, ODJ_COVER_LETTER_FLAG FROM {0} WHERE ODJ_PROCESS_ID = {1} ORDER BY ODJ_BUNDLE_SEQ ASC",
                "ODIN_JOB",
                CreateDbParameter(cmd, processId));

            cmd.CommandText = sqlText.ToString();
            cmd.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(cmd);
            }

            var outputList = new List<DbOdinJobForBundling>();

            CheckConnection();

            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    var record = new DbOdinJobForBundling();
                    record.FillRecordData(reader);
                    outputList.Add(record);
                }
            }

            return outputList;
        }

        public virtual void CreateOdinEnvelope(List<DbColumnInfo> columns)
        {
            DBCommand.Parameters.Clear();

            var sql = DBCommand;

            // SqlCreator builds a plain INSERT from the given columns; no transaction is opened
            // here, so atomicity with other writes is up to the caller, for example through
            // WrapInTransaction.
            SqlCreator.CreateInsertCommand(
                ref sql,
                CommandParameterPrefix,
                "ODIN_ENVELOPE",
                columns);

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            CheckConnection();

            sql.ExecuteNonQuery();
        }

        public virtual void CreateOdinProcess(List<DbColumnInfo> columns)
        {
            DBCommand.Parameters.Clear();

            var sql = DBCommand;

            // Inserts one ODIN_PROCESS row from the given columns, under whatever transaction the
            // caller holds.
            SqlCreator.CreateInsertCommand(
                ref sql,
                CommandParameterPrefix,
                "ODIN_PROCESS",
                columns);

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            CheckConnection();

            sql.ExecuteNonQuery();
        }

        public virtual void CreateOdinJob(List<DbColumnInfo> columns)
        {
            DBCommand.Parameters.Clear();

            var sql = DBCommand;

            // Inserts one ODIN_JOB row from the given columns, under whatever transaction the
            // caller holds.
            SqlCreator.CreateInsertCommand(
                ref sql,
                CommandParameterPrefix,
                "ODIN_JOB",
                columns);

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            CheckConnection();

            sql.ExecuteNonQuery();
        }

        public virtual void UpdateOdinJob(long id, List<DbColumnInfo> columns)
        {
            DBCommand.Parameters.Clear();

            var sql = DBCommand;

            // The WHERE matches ODJ_ID against the given id; unlike FinishStack, the number of
            // affected rows is not checked.
            SqlCreator.CreateUpdateCommand(
                ref sql,
                CommandParameterPrefix,
                "ODIN_JOB",
                columns,
                new DbColumnInfo("ODJ_ID", id));

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            CheckConnection();

            sql.ExecuteNonQuery();
        }

        public virtual IEnumerable<IDataRecord> SelectOdinEnvelopesForStacking(
            int selectAtMost,
            IStackingSelectBy selectBy)
        {
            DBCommand.Parameters.Clear();

            // Like the bundling select, this is a deferred iterator over the shared command, and
            // each item is the live reader on its current row.
            var cmd = DBCommand;

            var mode = TopSpecifierType.Select;
            string topSpecifier = null;

            if (selectAtMost >= 0)
            {
                mode = this.GetTopSpecifier(this.CreateDbParameter(cmd, selectAtMost), out topSpecifier);
            }

            var sqlText = new StringBuilder();

            // Select
            sqlText.Append("SELECT");

            // Varying clause to limit select to a certain amount of records
            if (selectAtMost >= 0 && mode == TopSpecifierType.Select)
            {
                sqlText.AppendFormat(" {0}", topSpecifier);
            }

            // Columns come from envelope, job and print communication, so one row carries envelope
            // metrics together with routing and addressing data.
            sqlText.AppendFormat(
                " {0}.{1}, {0}.{2}, {0}.{3}, {0}.{4}, {0}.{5}, {0}.{6}, {0}.{7},",
                "ODIN_ENVELOPE",
                "ODE_ID",
                "ODE_POSTAGE",
                "ODE_WEIGHT",
                "ODE_PAPER_COUNT",
                "ODE_PAGE_COUNT",
                "ODE_JOB_COUNT",
                "ODE_ORGANISATIONAL_METADATA");

            sqlText.AppendFormat(
                " {0}.{1}, {0}.{2}, {0}.{3},",
                "ODIN_JOB",
                "ODJ_CHANNEL_OID",
                "ODJ_PRINTER_OID",
                "ODJ_PRINTER_NAME");

            sqlText.AppendFormat(
                " {0}.{1}, {0}.{2}, {0}.{3}",
                "PRINT_COMMUNICATION",
                "PC_SENDER",
                "PC_RECIPIENT",
                "PC_RECIPIENT_TYPE");

            // Join tables
            sqlText.AppendFormat(" FROM {0}", "ODIN_ENVELOPE");
            // The joins link each envelope to its jobs and processes, and each process to its
            // print communication through ODP_COMM_ID.
            sqlText.AppendFormat(
                " INNER JOIN {0} ON {2}.{3} = {0}.{1}",
                "ODIN_JOB",
                "ODJ_ENV_ID",
                "ODIN_ENVELOPE",
                "ODE_ID");

            sqlText.AppendFormat(
                " INNER JOIN {0} ON {0}.{1} = {2}.{3}",
                "ODIN_PROCESS",
                "ODP_ENV_ID",
                "ODIN_ENVELOPE",
                "ODE_ID");

            sqlText.AppendFormat(
                " INNER JOIN {0} ON {0}.{1} = {2}.{3}",
                "PRINT_COMMUNICATION",
                "PC_ID",
                "ODIN_PROCESS",
                "ODP_COMM_ID");

            // Constant where condition values
            sqlText.AppendFormat(
                " WHERE ({0}.{1} = {2})"
                    + " AND ({3}.{4} = 1)"
                    + " AND ({5}.{6} = 1)",
                "ODIN_ENVELOPE",
                "ODE_STATUS",
                (int)ItemStatus.Ready,
                "ODIN_JOB",
                "ODJ_SEQUENCE",
                "ODIN_PROCESS",
                "ODP_SEQ_IN_ENV");

            // The constant conditions keep Ready envelopes only and pick the job with ODJ_SEQUENCE
            // 1 and the process with ODP_SEQ_IN_ENV 1, which gives one row per envelope when those
            // values are unique within it. In Where mode the limit clause follows them.
            if (selectAtMost >= 0 && mode == TopSpecifierType.Where)
            {
                sqlText.AppendFormat(" {0}", topSpecifier);
            }

            // Where Conditions
            if (selectBy.EnvelopeId > 0)
            {
                // Optional filters: a non-positive envelope id or a null value leaves its
                // condition out.
                sqlText.AppendFormat(
                    " AND ({0}.ODE_ID = {1})",
                    "ODIN_ENVELOPE",
                    this.CreateDbParameter(cmd, selectBy.EnvelopeId));
            }

            if (selectBy.PostageName != null)
            {
                sqlText.AppendFormat(
                    " AND ({0}.ODE_POSTAGE = {1})",
                    "ODIN_ENVELOPE",
                    this.CreateDbParameter(cmd, selectBy.PostageName));
            }

            if (selectBy.PrinterOId != null)
            {
                sqlText.AppendFormat(
                    " AND ({0}.ODJ_PRINTER_OID = {1})",
                    "ODIN_JOB",
                    this.CreateDbParameter(cmd, selectBy.PrinterOId));
            }

            if (selectBy.ChannelOId != null)
            {
                sqlText.AppendFormat(
                    " AND ({0}.ODJ_CHANNEL_OID = {1})",
                    "ODIN_JOB",
                    this.CreateDbParameter(cmd, selectBy.ChannelOId));
            }

            if (selectBy.OrganisationalMetadataKey != null && selectBy.OrganisationalMetadataValue != null)
            {
                // JSON serialization of an anonymous dictionary { { key, value } }
                // Remove "{" and "}" at the start and end to find a match wherever the Json key/value pair is in the serialized Dictionary
                var searchValue = JsonConvert.SerializeObject(
                    new Dictionary<string, string> { { selectBy.OrganisationalMetadataKey, selectBy.OrganisationalMetadataValue } },
                    DbBom.JsonSerializerSettings);
                // Same LIKE pattern as in the bundling select, applied to
                // ODE_ORGANISATIONAL_METADATA.
                var searchValueLike = "%" + searchValue.Substring(1, searchValue.Length - 2) + "%";

                sqlText.AppendFormat(
                    " AND ({0}.{1} LIKE {2})",
                    "ODIN_ENVELOPE",
                    "ODE_ORGANISATIONAL_METADATA",
                    this.CreateDbParameter(cmd, searchValueLike));
            }

            cmd.CommandText = sqlText.ToString();
            cmd.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(cmd);
            }

            CheckConnection();

            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    yield return reader;
                }
            }
        }

        public virtual void CreateOdinStack(List<DbColumnInfo> columns)
        {
            DBCommand.Parameters.Clear();

            var sql = DBCommand;

            // Inserts one ODIN_STACK row; the caller supplies every column, the id included.
            SqlCreator.CreateInsertCommand(
                ref sql,
                CommandParameterPrefix,
                "ODIN_STACK",
                columns);

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            CheckConnection();

            sql.ExecuteNonQuery();
        }

        public virtual void LinkOdinEnvelopeToOdinStack(long envelopeId, int envelopeSequenceNumber, long stackId)
        {
            DBCommand.Parameters.Clear();

            var sql = DBCommand;
            var sqlText = new StringBuilder();

            // Assigns the envelope to a stack, marks it Finished and stores its position. The
            // stack id and envelope id are bound as parameters, the sequence number and status as
            // integer literals, and the affected row count is not checked.
            sqlText.AppendFormat("UPDATE {0}", "ODIN_ENVELOPE");
            sqlText.AppendFormat(
                " SET {0} = {1}",
                "ODE_STACK_ID",
                this.CreateDbParameter(sql, stackId));

            sqlText.AppendFormat(",{0} = {1}", "ODE_STATUS", (int)ItemStatus.Finished);
            sqlText.AppendFormat(",{0} = {1}", "ODE_SEQ_IN_STACK", envelopeSequenceNumber);

            sqlText.AppendFormat(
                " WHERE {0} = {1}",
                "ODE_ID",
                this.CreateDbParameter(sql, envelopeId));

            sql.CommandText = sqlText.ToString();
            sql.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            CheckConnection();

            sql.ExecuteNonQuery();
        }

        /// <summary>
        /// <p>Create a SQL parameter ready to be used in a SQL command text. Additionally the created parameter is added to the SQL command itself.</p>
        /// </summary>
        /// <param name="sql">SQL command to handle additionally</param>
        /// <param name="value">Value to set for the new parameter</param>
        /// <returns>Name of the created parameter including prefix</returns>
        protected string CreateDbParameter(DbCommand sql, object value)
        {
            // Names are prefix plus P plus the current parameter count, so after a clear the
            // parameters are P0, P1, P2 in creation order. Example: a command already holding two
            // parameters gets prefix plus P2. Parameters added under other names also raise the
            // count.
            var p = sql.CreateParameter();
            p.ParameterName = CommandParameterPrefix +
                "P" + sql.Parameters.Count.ToString(CultureInfo.InvariantCulture);
            p.Value = value;
            sql.Parameters.Add(p);
            return p.ParameterName;
        }

        public virtual T SelectStackForInformation<T>(long stackId, Func<IDataRecord, T> createResult)
        {
            DBCommand.Parameters.Clear();

            var sql = DBCommand;

            var sqlText = new StringBuilder();
            sqlText.AppendFormat(
                "SELECT {0},{1}",
                "ODS_ID",
                "ODS_ORGANISATIONAL_METADATA");

            sqlText.AppendFormat(" FROM {0}", "ODIN_STACK");

            sqlText.AppendFormat(
                " WHERE {0}={1}",
                "ODS_ID", this.CreateDbParameter(sql, stackId));

            sql.CommandText = sqlText.ToString();
            sql.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            CheckConnection();

            // createResult maps the single row; a missing stack throws KeyNotFoundException, so
            // the method returns only what createResult produced.
            var result = default(T);
            using (var reader = sql.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SingleRow))
            {
                if (reader.Read())
                {
                    result = createResult(reader);
                }
                else
                {
                    throw new KeyNotFoundException(string.Format("No stack record found with id '{0}'.", stackId));
                }
            }

            return result;
        }

        public virtual List<T> SelectEnvelopesForInformation<T>(long stackId, Func<IDataRecord, T> createResult)
        {
            DBCommand.Parameters.Clear();

            var sql = DBCommand;

            var sqlText = new StringBuilder();
            sqlText.AppendFormat(
                "SELECT {0},{1},{2},{3}",
                "ODE_ID",
                "ODE_WEIGHT",
                "ODE_POSTAGE",
                "ODE_ORGANISATIONAL_METADATA");

            sqlText.AppendFormat(" FROM {0}", "ODIN_ENVELOPE");
            sqlText.AppendFormat(
                " WHERE {0} = {1}",
                "ODE_STACK_ID", this.CreateDbParameter(sql, stackId));

            // Envelopes come back in their stack order; a stack without envelopes gives an empty
            // list.
            sqlText.AppendFormat(" ORDER BY {0}", "ODE_SEQ_IN_STACK");

            sql.CommandText = sqlText.ToString();
            sql.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            CheckConnection();

            var outputList = new List<T>();

            using (var reader = sql.ExecuteReader())
            {
                while (reader.Read())
                {
                    outputList.Add(createResult(reader));
                }
            }

            return outputList;
        }

        public virtual List<T3> SelectCommunicationsForInformation<T1, T2, T3>(
            long envelopeId,
            Func<IDataRecord, T1, T2, T3> createResult,
            T1 context1,
            T2 context2)
        {
            DBCommand.Parameters.Clear();

            var sql = DBCommand;

            var sqlText = new StringBuilder();

            sqlText.AppendFormat(
                "SELECT {0}.{1},{0}.{2}",
                "REQUEST",
                "REQ_REFERENCE",
                "REQ_ID");

            sqlText.AppendFormat(
                ",{0}.{1},{0}.{2}",
                "REGISTERED_CORRESPONDENCE",
                "REC_REFERENCE",
                "REC_ID");

            sqlText.AppendFormat(
                ",{0}.{1},{0}.{2},{0}.{3},{0}.{4},{0}.{5},{0}.{6},{0}.{7}",
                "PC",
                "PC_ID",
                "PC_LABEL",
                "PC_CHANNEL_OID",
                "PC_SENDER",
                "PC_RECIPIENT_TYPE",
                "PC_RECIPIENT",
                "PC_ORGANISATIONAL_METADATA");

            sqlText.AppendFormat(",{0}.{1}", "ODIN_JOB", "ODJ_PRINTER_NAME");

            // A correlated subquery sums the page counts of all non-aborted jobs of the same print
            // communication. Example: jobs with 3 and 2 pages plus an aborted 4-page job give
            // TMP_PC_PAGE_COUNT 5; if every job is aborted, SQL SUM over no rows yields NULL.
            sqlText.AppendFormat(
                ",(SELECT SUM({1}) FROM {2} WHERE {3} = {4}.{5} AND {6} != {7}) AS {0}",
                "TMP_PC_PAGE_COUNT", // Alias name
                "ODJ_PAGE_COUNT", // Summed column
                "ODIN_JOB", // Table
                "ODJ_PRINT_COMMUNICATION_ID", // CorrelationColumn
                "PC", // CorrelationTable
                "PC_ID", // CorrelationColumn
                "ODJ_STATE",
                ((int)DocumentState.Aborted).ToString(CultureInfo.InvariantCulture));

            sqlText.AppendFormat(" FROM {0}", "ODIN_JOB");

            // PC is the alias for PRINT_COMMUNICATION that the select list, the subquery and the
            // later joins refer to.
            sqlText.AppendFormat(
                " INNER JOIN {0} {1} ON {1}.{2} = {3}.{4}",
                "PRINT_COMMUNICATION",
                "PC",
                "PC_ID",
                "ODIN_JOB",
                "ODJ_PRINT_COMMUNICATION_ID");

            sqlText.AppendFormat(
                " INNER JOIN {0} ON {0}.{1} = {2}.{3}",
                "REGISTERED_CORRESPONDENCE",
                "REC_ID",
                "PC", // CorrelationTable
                "PC_REG_CORRESPONDENCE_ID");

            sqlText.AppendFormat(
                " INNER JOIN {0} ON {0}.{1} = {2}.{3}",
                "REQUEST",
                "REQ_ID",
                "PC", // CorrelationTable
                "PC_REQUEST_ID");

            sqlText.AppendFormat(
                " WHERE {0}.{1} = {2}",
                "ODIN_JOB",
                "ODJ_ENV_ID",
                this.CreateDbParameter(sql, envelopeId));

            // ODJ_COMM_SEQ_IN_ENV = 1 keeps only the first job of each communication in the
            // envelope, and ODJ_SEQUENCE fixes the order of the results.
            sqlText.AppendFormat(
                " AND {0}.{1} = 1",
                "ODIN_JOB",
                "ODJ_COMM_SEQ_IN_ENV");

            sqlText.AppendFormat(
                " ORDER BY {0}.{1}",
                "ODIN_JOB",
                "ODJ_SEQUENCE");

            sql.CommandText = sqlText.ToString();
            sql.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            CheckConnection();

            var outputList = new List<T3>();

            using (var reader = sql.ExecuteReader())
            {
                while (reader.Read())
                {
                    // context1 and context2 are passed through unchanged to every createResult
                    // call.
                    outputList.Add(createResult(reader, context1, context2));
                }
            }

            return outputList;
        }

        public bool UpdateRequestCounts(
            long requestId,
            out bool containsAbandonedItems,
            string column1,
            int changeValue1,
            string column2,
            int changeValue2)
        {
            // The dialect method changes the counters and passes containsAbandonedItems back; when
            // it returns true, REQ_COMPLETED_AT is set to the current UTC time in a second
            // statement.
            var updateSuccess = this.InternalUpdateRequestCounts(
                requestId,
                out containsAbandonedItems,
                column1,
                changeValue1,
                column2,
                changeValue2);

            if (updateSuccess)
            {
                // The stamp is a separate UPDATE on the shared command, so it is atomic with the
                // counter change only inside a caller's transaction.
                DBCommand.Parameters.Clear();

                var sql = DBCommand;

                var sqlText = new StringBuilder();

                sqlText.AppendFormat("UPDATE {0}", "REQUEST");

                sqlText.AppendFormat(
                    " SET {0}={1}",
                    "REQ_COMPLETED_AT",
                    this.CreateDbParameter(sql, DateTime.UtcNow));

                sqlText.AppendFormat(
                    " WHERE {0} = {1}",
                    "REQ_ID",
                    this.CreateDbParameter(sql, requestId));

                sql.CommandText = sqlText.ToString();
                sql.CommandType = CommandType.Text;

                if (TraceSource.ShouldTrace(TraceEventType.Verbose))
                {
                    this.TraceDbCommand(sql);
                }

                this.CheckConnection();

                sql.ExecuteNonQuery();
            }

            return updateSuccess;
        }

        protected abstract bool InternalUpdateRequestCounts(
            long requestId,
            out bool containsAbandonedItems,
            string column1,
            int changeValue1,
            string column2,
            int changeValue2);

        public virtual T GetEnvelopeContextData<T>(long envId, Func<IDataRecord, T> createResult)
        {
            DBCommand.Parameters.Clear();

            var sql = DBCommand;

            var sqlText = new StringBuilder();
            sqlText.AppendFormat(
                "SELECT {0}.{1}, {0}.{2}, {0}.{3}, {4}.{5}",
                "PRINT_COMMUNICATION",
                "PC_SENDER",
                "PC_RECIPIENT",
                "PC_RECIPIENT_TYPE",
                "ODIN_JOB",
                "ODJ_PRINTER_NAME");

            sqlText.AppendFormat(" FROM {0}", "ODIN_JOB");
            sqlText.AppendFormat(
                " INNER JOIN {0} ON {0}.{1} = {2}.{3}",
                "PRINT_COMMUNICATION",
                "PC_ID",
                "ODIN_JOB",
                "ODJ_PRINT_COMMUNICATION_ID");

            sqlText.AppendFormat(
                " WHERE {0}.{1} = {2}",
                "ODIN_JOB",
                "ODJ_ENV_ID",
                this.CreateDbParameter(sql, envId));

            sql.CommandText = sqlText.ToString();
            sql.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            CheckConnection();

            var result = default(T);

            // Only the first joined row is read. There is no ORDER BY, so which job supplies the
            // printer name when an envelope holds several is left to the database; an envelope
            // without jobs throws KeyNotFoundException.
            using (var reader = sql.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SingleRow))
            {
                if (reader.Read())
                {
                    result = createResult(reader);
                }
                else
                {
                    throw new KeyNotFoundException(string.Format("No envelope record found with id '{0}'.", envId));
                }
            }

            return result;
        }

        protected void ExtendWhereClauseForConversionSelectBy(IConversionSelectBy selectBy, DbCommand sql, StringBuilder sqlText)
        {
            // Appends AND conditions to a WHERE clause the caller has already begun. Parameters
            // are added to sql, so their names continue the caller's numbering, and empty strings
            // are skipped here, whereas the bundling and stacking selects skip only null.
            if (selectBy.StackId > 0)
            {
                sqlText.AppendFormat(
                    " AND {0}={1}",
                    "ODS_ID",
                    this.CreateDbParameter(sql, selectBy.StackId));
            }

            if (!string.IsNullOrEmpty(selectBy.PrinterOId))
            {
                sqlText.AppendFormat(
                    " AND {0}={1}",
                    "ODS_PRINTER_OID",
                    this.CreateDbParameter(sql, selectBy.PrinterOId));
            }

            if (!string.IsNullOrEmpty(selectBy.ChannelOId))
            {
                sqlText.AppendFormat(
                    " AND {0}={1}",
                    "ODS_CHANNEL_OID",
                    this.CreateDbParameter(sql, selectBy.ChannelOId));
            }

            if (!string.IsNullOrEmpty(selectBy.OrganisationalMetadataKey) && !string.IsNullOrEmpty(selectBy.OrganisationalMetadataValue))
            {
                // JSON serialization of an anonymous dictionary { { key, value } }
                // Remove "{" and "}" at the start and end to find a match wherever the Json key/value pair is in the serialized Dictionary
                var searchValue = JsonConvert.SerializeObject(
                    new Dictionary<string, string> { { selectBy.OrganisationalMetadataKey, selectBy.OrganisationalMetadataValue } },
                    DbBom.JsonSerializerSettings);
                // Same brace-stripping LIKE pattern as the other selects, applied to
                // ODS_ORGANISATIONAL_METADATA.
                var searchValueLike = "%" + searchValue.Substring(1, searchValue.Length - 2) + "%";

                sqlText.AppendFormat(
                    " AND ({0} LIKE {1})",
                    "ODS_ORGANISATIONAL_METADATA",
                    this.CreateDbParameter(sql, searchValueLike));
            }
        }

        public void FinishStack(string stackId)
        {
            DBCommand.Parameters.Clear();

            var sql = DBCommand;

            var sqlText = new StringBuilder();

            sqlText.AppendFormat("UPDATE {0}", "ODIN_STACK");

            // Sets the UTC finish time, ODS_STACKTYPE Local and status Finished in one statement,
            // whatever status the stack had before.
            sqlText.AppendFormat(
                " SET {0}={1}",
                "ODS_FINISHED_AT",
                this.CreateDbParameter(sql, DateTime.UtcNow));

            sqlText.AppendFormat(
                " ,{0}={1}",
                "ODS_STACKTYPE",
                (int)StackType.Local);

            sqlText.AppendFormat(
                " ,{0}={1}",
                "ODS_STATUS",
                (int)ItemStatus.Finished);

            sqlText.AppendFormat(
                " WHERE {0}={1}",
                "ODS_ID",
                this.CreateDbParameter(sql, stackId));

            sql.CommandText = sqlText.ToString();
            sql.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            CheckConnection();

            var rowsAffected = sql.ExecuteNonQuery();

            // Exactly one row must change; zero rows, meaning an unknown id, throws, and so would
            // more than one.
            if (rowsAffected != 1)
            {
                throw new InvalidOperationException(string.Format("No stack record with ID {0} found in the database.", stackId));
            }
        }

        public void SetStackInError(string stackId, string errorMessage)
        {
            DBCommand.Parameters.Clear();

            var sql = DBCommand;

            var sqlText = new StringBuilder();

            sqlText.AppendFormat("UPDATE {0}", "ODIN_STACK");

            // Status Error and the message are set whatever the stack's current status; the
            // single-row check below still applies.
            sqlText.AppendFormat(
                " SET {0}={1}",
                "ODS_STATUS",
                (int)ItemStatus.Error);

            sqlText.AppendFormat(
                " ,{0}={1}",
                "ODS_MESSAGETEXT",
                this.CreateDbParameter(sql, errorMessage));

            sqlText.AppendFormat(
                " WHERE {0}={1}",
                "ODS_ID",
                this.CreateDbParameter(sql, stackId));

            sql.CommandText = sqlText.ToString();
            sql.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            CheckConnection();

            var rowsAffected = sql.ExecuteNonQuery();

            if (rowsAffected != 1)
            {
                throw new InvalidOperationException(string.Format("No stack record with ID {0} found in the database.", stackId));
            }
        }

        public string GetRequestReference(long requestId)
        {
            DBCommand.Parameters.Clear();

            var sql = DBCommand;

            sql.CommandText = string.Format(
                "SELECT {0} FROM {1} WHERE {2} = {3}",
                "REQ_REFERENCE",
                "REQUEST",
                "REQ_ID",
                CreateDbParameter(sql, requestId));

            sql.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            CheckConnection();

            // A missing request throws KeyNotFoundException; otherwise the reference column is
            // returned through ToString.
            using (var reader = sql.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SingleRow))
            {
                if (reader.Read())
                {
                    return reader["REQ_REFERENCE"].ToString();
                }

                throw new KeyNotFoundException(string.Format("No Request record found with ID {0}.", requestId));
            }
        }

        public string GetCorrespondenceReference(long correspondenceId)
        {
            DBCommand.Parameters.Clear();

            var sql = DBCommand;

            sql.CommandText = string.Format(
                "SELECT {0} FROM {1} WHERE {2} = {3}",
                "REC_REFERENCE",
                "REGISTERED_CORRESPONDENCE",
                "REC_ID",
                CreateDbParameter(sql, correspondenceId));

            sql.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            CheckConnection();

            // Same lookup pattern for registered correspondences: one row by id, or
            // KeyNotFoundException.
            using (var reader = sql.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SingleRow))
            {
                if (reader.Read())
                {
                    return reader["REC_REFERENCE"].ToString();
                }

                throw new KeyNotFoundException(string.Format("No RegisteredCorrespondence record found with ID {0}.", correspondenceId));
            }
        }

        public List<string> SelectProcessesFromEnvelope(long envelopeId)
        {
            DBCommand.Parameters.Clear();

            var sql = DBCommand;

            var sqlText = new StringBuilder(string.Format("SELECT {0} FROM {1}", "ODP_ID", "ODIN_PROCESS"));
            sqlText.AppendFormat(
                " WHERE {0} = {1}",
                "ODP_ENV_ID",
                this.CreateDbParameter(sql, envelopeId));

            sql.CommandText = sqlText.ToString();
            sql.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            CheckConnection();

            var result = new List<string>();

            using (var reader = sql.ExecuteReader(CommandBehavior.SingleResult))
            {
                // The column ordinal is resolved once before the loop; ODP_ID is read as a string,
                // so process ids are text, unlike stack and envelope ids.
                var idColumnOrdinal = DatabaseUtil.GetColumnOrdinalFromDataReader(reader, "ODP_ID");

                while (reader.Read())
                {
                    var id = reader.GetString(idColumnOrdinal);
                    TraceSource.TraceEvent(TraceEventType.Verbose, (int)OdinTraceMessageId.StartProcessComplexWrite, "Found Process with Id {0} for Garbage Collection.", id);
                    result.Add(id);
                }
            }

            return result;
        }

        public List<long> SelectDeletableStackIds()
        {
            DBCommand.Parameters.Clear();

            var sql = DBCommand;
            // Runs the prebuilt DeletableStacksSelect; each id is read as Int64 and traced at
            // verbose level.
            sql.CommandText = DeletableStacksSelect;
            sql.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            CheckConnection();

            var result = new List<long>();

            using (var reader = sql.ExecuteReader(CommandBehavior.SingleResult))
            {
                var idColumnOrdinal = DatabaseUtil.GetColumnOrdinalFromDataReader(reader, "ODS_ID");

                while (reader.Read())
                {
                    var id = reader.GetInt64(idColumnOrdinal);
                    TraceSource.TraceEvent(TraceEventType.Verbose, (int)OdinTraceMessageId.StartProcessComplexWrite, "Found Stack with Id {0} for Garbage Collection.", id);
                    result.Add(id);
                }
            }

            return result;
        }

        public List<long> SelectDeletableEnvelopeIds()
        {
            DBCommand.Parameters.Clear();

            var sql = DBCommand;
            // Runs the prebuilt DeletableEnvelopesSelect with the same read-and-trace loop.
            sql.CommandText = DeletableEnvelopesSelect;
            sql.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            CheckConnection();

            var result = new List<long>();

            using (var reader = sql.ExecuteReader(CommandBehavior.SingleResult))
            {
                var idColumnOrdinal = DatabaseUtil.GetColumnOrdinalFromDataReader(reader, "ODE_ID");

                while (reader.Read())
                {
                    var id = reader.GetInt64(idColumnOrdinal);
                    TraceSource.TraceEvent(TraceEventType.Verbose, (int)OdinTraceMessageId.StartProcessComplexWrite, "Found Envelope with Id {0} for Garbage Collection.", id);
                    result.Add(id);
                }
            }

            return result;
        }

        public List<DbRequest> SelectDeletableRequests()
        {
            DBCommand.Parameters.Clear();

            var sql = DBCommand;
            sql.CommandText = DeletableRequestsSelect;
            sql.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            var result = new List<DbRequest>();

            // Each row fills a complete DbRequest, since DeletableRequestsSelect selects every
            // column.
            using (var reader = sql.ExecuteReader(CommandBehavior.SingleResult))
            {
                while (reader.Read())
                {
                    var request = new DbRequest();
                    request.FillRecordData(reader);
                    TraceSource.TraceEvent(TraceEventType.Verbose, (int)OdinTraceMessageId.StartProcessComplexWrite, $"Found request with Id {request.Id} for Garbage Collection.");
                    result.Add(request);
                }
            }

            return result;
        }

        public int DeleteOdinRecord(string tableName, string recordColumn, long recordId)
        {
            DBCommand.Parameters.Clear();

            var sql = DBCommand;

            var sqlText = new StringBuilder();
            // Table and column names go into the SQL text as given; only the id is bound as a
            // parameter, so callers pass fixed names such as ODIN_STACK and ODS_ID.
            sqlText.AppendFormat(
                "DELETE FROM {0} WHERE {1} = {2}",
                tableName,
                recordColumn,
                CreateDbParameter(sql, recordId));

            sql.CommandText = sqlText.ToString();
            sql.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            try
            {
                CheckConnection();
                var result = sql.ExecuteNonQuery();

                // Returns the affected row count; deleting nothing is not traced and returns 0.
                if (result > 0)
                {
                    TraceSource.TraceInformation("Deleted {0} records from table {1} ", result, tableName);
                }

                return result;
            }
            catch
            {
                if (sql != null)
                {
                    TraceSource.TraceData(
                        TraceEventType.Error,
                        (int)OdinTraceMessageId.PlusFatalEvent,
                        DatabaseUtil.DumpCommand(sql));
                }

                throw;
            }
        }

        public int CountRecordsInRange(string tableName, string idColumnName, long start, long end)
        {
            DBCommand.Parameters.Clear();

            var sql = DBCommand;

            var sqlText = new StringBuilder();
            // Both bounds are inclusive. Example: start 10 and end 20 count every id from 10
            // through 20.
            sqlText.AppendFormat(
                "SELECT COUNT(*) AS COUNT FROM {0} WHERE {1} >= {2} AND {1} <= {3}",
                tableName,
                idColumnName,
                CreateDbParameter(sql, start),
                CreateDbParameter(sql, end));

            sql.CommandText = sqlText.ToString();
            sql.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            try
            {
                CheckConnection();
                using (var reader = sql.ExecuteReader(CommandBehavior.SingleResult))
                {
                    // COUNT(*) returns one row, and the 0 branch covers a reader that yields none;
                    // Convert is used because the column's numeric type can differ by provider.
                    return reader.Read()
                        ? Convert.ToInt32(reader.GetValue(reader.GetOrdinal("COUNT")))
                        : 0;
                }
            }
            catch
            {
                if (sql != null)
                {
                    TraceSource.TraceData(
                        TraceEventType.Error,
                        (int)OdinTraceMessageId.PlusFatalEvent,
                        DatabaseUtil.DumpCommand(sql));
                }

                throw;
            }
        }

        private int SetCommunicationsToErrorForAbandon(string objectName, object objectId, string selectQuery)
        {
            // Shared by the three abandon variants: sets every print communication found by
            // selectQuery to Error with the current UTC time and a message naming the abandoned
            // object, and clears its finish time. Example: Stack and id 42 give the message "This
            // communication was part of Stack 42, which has been abandoned."
            var now = DateTime.UtcNow;
            var errorMessage = $"This communication was part of {objectName} {objectId}, which has been abandoned.";
            DBCommand.Parameters.Clear();

            var sql = DBCommand;
            var sqlText = new StringBuilder("UPDATE PRINT_COMMUNICATION ");
            sqlText.AppendFormat(
                " SET {0} = {1}, {2} = {3}, {4} = {5}, {6} = NULL ",
                "PC_ERROR_AT",
                CreateDbParameter(sql, now),
                "PC_ERROR_MESSAGE",
                CreateDbParameter(sql, errorMessage),
                "PC_STATUS",
                (int)ItemStatus.Error,
                "PC_FINISH_AT");

            sqlText.AppendFormat(" WHERE {0} IN", "PC_ID");
            // selectQuery is a format string whose {0} receives the parameter name of objectId,
            // created third after time and message; any other braces in it would also be read as
            // format items.
            sqlText.AppendFormat(selectQuery, CreateDbParameter(sql, objectId));

            sql.CommandText = sqlText.ToString();
            sql.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            try
            {
                CheckConnection();
                var result = sql.ExecuteNonQuery();

                if (result > 0)
                {
                    TraceSource.TraceInformation(
                        $"Set {result} communications to error because {objectName} with id {objectId} is abandoned.");
                }

                return result;
            }
            catch
            {
                if (sql != null)
                {
                    TraceSource.TraceData(
                        TraceEventType.Error,
                        (int)OdinTraceMessageId.PlusFatalEvent,
                        DatabaseUtil.DumpCommand(sql));
                }

                throw;
            }
        }

        public int SetCommunicationsToErrorForStackAbandon(long stackId)
        {
            // Reaches communications through two levels, the envelopes on the stack and then the
            // jobs in those envelopes; DISTINCT keeps each communication id once.
            var subSelectPart = " (SELECT DISTINCT ODJ_PRINT_COMMUNICATION_ID"
                    + " FROM ODIN_JOB"
                    + " WHERE ODJ_ENV_ID IN"
                    + " (SELECT ODE_ID"
                    + " FROM ODIN_ENVELOPE"
                    + " WHERE ODE_STACK_ID = {0}))";

            return this.SetCommunicationsToErrorForAbandon("Stack", stackId, subSelectPart);
        }

        public int SetCommunicationsToErrorForEnvelopeAbandon(long envelopeId)
        {
            // Communications of the jobs directly inside the envelope.
            var subSelectPart = " (SELECT DISTINCT ODJ_PRINT_COMMUNICATION_ID"
                    + " FROM ODIN_JOB"
                    + " WHERE ODJ_ENV_ID = {0})";

            return this.SetCommunicationsToErrorForAbandon("Envelope", envelopeId, subSelectPart);
        }

        public int SetCommunicationsToErrorForProcessAbandon(string processId)
        {

            // Communications of the jobs belonging to the process; processId is bound as a string.
            var subSelectPart = " (SELECT DISTINCT ODJ_PRINT_COMMUNICATION_ID"
                    + " FROM ODIN_JOB"
                    + " WHERE ODJ_PROCESS_ID = {0})";

            return this.SetCommunicationsToErrorForAbandon("Process", processId, subSelectPart);
        }

        public int AbandonRequest(long requestId)
        {
            // A request abandon is a single status update, without the counter change the other
            // Abandon methods make.
            return this.BomAbandon<DbRequest>(requestId);
        }

        public int AbandonCorrespondence(long correspondenceId, long requestId)
        {
            this.CheckConnection();

            try
            {
                this.StartTransaction();

                // Raises REQ_ABANDONED_CORRS by 1 on the parent request, with the second column
                // slot passed as null and a change of 0; the success flag and
                // containsAbandonedItems are discarded.
                this.UpdateRequestCounts(
                    requestId,
                    out _,
                    "REQ_ABANDONED_CORRS",
                    1,
                    null,
                    0);

                // The counter change and the status change commit together, so the request's
                // abandoned count and the correspondence state stay in step.
                var result = this.BomAbandon<DbRegisteredCorrespondance>(correspondenceId);

                this.CommitTransaction();

                return result;
            }
            catch (Exception exception)
            {
                // When no transaction is active, for example because StartTransaction itself
                // failed, the exception is rethrown without a rollback attempt.
                if (!this.InTransaction)
                {
                    throw;
                }

                try
                {
                    this.RollbackTransaction();
                }
                catch (Exception rollbackException)
                {
                    // A failed rollback is reported together with the original error in an
                    // AggregateException.
                    throw new AggregateException(exception, new Exception("Transaction rollback failed", rollbackException));
                }

                throw;
            }
        }

        public int AbandonPrintCommunication(long communicationId, long requestId)
        {
            this.CheckConnection();

            try
            {
                this.StartTransaction();

                // Same pattern as AbandonCorrespondence, but raising REQ_ABANDONED_COMMS by 1.
                this.UpdateRequestCounts(
                    requestId,
                    out _,
                    "REQ_ABANDONED_COMMS",
                    1,
                    null,
                    0);

                var result = this.BomAbandon<DbPrintCommunication>(communicationId);

                this.CommitTransaction();

                return result;
            }
            catch (Exception exception)
            {
                if (!this.InTransaction)
                {
                    throw;
                }

                try
                {
                    this.RollbackTransaction();
                }
                catch (Exception rollbackException)
                {
                    throw new AggregateException(exception, new Exception("Transaction rollback failed", rollbackException));
                }

                throw;
            }
        }

        public int AbandonElectronicCommunication(long communicationId, long requestId)
        {
            this.CheckConnection();

            try
            {
                this.StartTransaction();

                // Electronic communications raise the same REQ_ABANDONED_COMMS counter as print
                // communications.
                this.UpdateRequestCounts(
                    requestId,
                    out _,
                    "REQ_ABANDONED_COMMS",
                    1,
                    null,
                    0);

                var result = this.BomAbandon<DbElectronicCommunication>(communicationId);

                this.CommitTransaction();

                return result;
            }
            catch (Exception exception)
            {
                if (!this.InTransaction)
                {
                    throw;
                }

                try
                {
                    this.RollbackTransaction();
                }
                catch (Exception rollbackException)
                {
                    throw new AggregateException(exception, new Exception("Transaction rollback failed", rollbackException));
                }

                throw;
            }
        }

        private int BomAbandon<T>(long id) where T : DbBomClaimable, new()
        {
            // Sets a record from Error to Aborted with the UTC abandon time; records in any other
            // state are untouched and 0 is returned.
            var dbBom = new T();

            DBCommand.Parameters.Clear();

            var sql = DBCommand;
            var sqlText = new StringBuilder(string.Format("UPDATE {0}", AddOwnerToTableName(dbBom.DatabaseTableName)));

            sqlText.AppendFormat(" SET {0} = {1}", dbBom.DatabaseStatusColumnName, (int)ItemStatus.Aborted);
            sqlText.AppendFormat(
                ", {0} = {1}",
                dbBom.DatabaseAbandonedAtColumnName,
                this.CreateDbParameter(sql, DateTime.UtcNow));

            // The abandon time and the id are bound as parameters, while both status values are
            // integer literals.
            sqlText.AppendFormat(
                " WHERE {0} = {1}",
                dbBom.DatabasePrimaryKeyColumnName,
                CreateDbParameter(sql, id));

            sqlText.AppendFormat(
                " AND {0} = {1}",
                dbBom.DatabaseStatusColumnName,
                (int)ItemStatus.Error);

            sql.CommandText = sqlText.ToString();
            sql.CommandType = CommandType.Text;

            if (TraceSource.ShouldTrace(TraceEventType.Verbose))
            {
                TraceDbCommand(sql);
            }

            try
            {
                CheckConnection();
                return sql.ExecuteNonQuery();
            }
            catch
            {
                if (sql != null)
                {
                    TraceSource.TraceData(
                        TraceEventType.Error,
                        (int)OdinTraceMessageId.FatalEvent,
                        DatabaseUtil.DumpCommand(sql));
                }

                throw;
            }
        }

        #endregion
    }
}
