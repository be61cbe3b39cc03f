/*
 * Adapts the shared DBAccess base class to SQL Server through the System.Data.SqlClient provider.
 * It supplies the "@" parameter names, the "dbo." owner prefix, SqlDbType overrides and several
 * ready-made SQL texts. Every query method reuses the single inherited DBCommand: it clears the
 * parameters, builds the text, optionally traces it, calls CheckConnection and then executes. The
 * claim methods each use one UPDATE TOP(1) … OUTPUT statement, which switches a waiting row to
 * processing and returns it in the same statement. Request counters are changed the same way and
 * read back to decide whether a request is finished.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using IxleRen.Common.Types;
using IxleRen.Common.Types.CcmDbAccess;
using IxleRen.Common.Utils;
using StackType = IxleRen.Common.Types.OdinStackType;
using System.Diagnostics;
using System.Globalization;

namespace IxleRen.Odin.DataAccess
{
	public class OdinDbAccessSqlServer : DBAccess
	{
		/// <summary>
		/// The provider name passed to the base decides which DbParameter type base.CreateParameter
		/// produces, and CreateParameter below casts that result to SqlParameter.
		/// </summary>
		public OdinDbAccessSqlServer(string connectionString)
			: base("System.Data.SqlClient", connectionString)
		{
			// The caller's connection string is rebuilt with MultipleActiveResultSets enabled, so
			// one connection can keep more than one result set open. The rebuilt string is stored
			// and also pushed onto the existing command's connection.
			var sqlSb = new SqlConnectionStringBuilder(connectionString);
			sqlSb.MultipleActiveResultSets = true;  
			fConnectionString = sqlSb.ToString();
			DBCommand.Connection.ConnectionString = fConnectionString;
			// 2 * 60 gives a 120-second timeout for every command run through the shared
			// DBCommand.
			DBCommand.CommandTimeout = 2 * 60; 
            //indicate the parameter prefix
            fParameterIdentifierPrefix = "@";
		}

		protected override string GetParameterName(string parameterName)
		{
            // For example, "ODI_ID" becomes "@ODI_ID".
            return fParameterIdentifierPrefix + parameterName;
		}

        protected override string AddOwnerToStoredProcedureName(string procedureName)
        {
            // For example, "INSERT_IMPORT_TICKET" becomes "dbo.INSERT_IMPORT_TICKET".
            return "dbo." + procedureName;
        }

		public override bool SupportsBindParametersByName
		{
			get
			{
				return true;
			}
		}

		public override bool BindParametersByName
		{
			get
			{
				return true;
			}
			set
			{
				
			}
		}

		/// <summary>
		/// Starts from the parameter the base class builds and then fixes the SqlDbType for three
		/// type names. The type name is compared case-insensitively, so "IMAGE" and "image" both
		/// map to SqlDbType.Image. Any other name keeps the type set by the base.
		/// </summary>
		public override DbParameter CreateParameter(DBParameter par)
		{
			var sqlParameter =  (SqlParameter)base.CreateParameter(par);
			switch (par.Type.ToLower(CultureInfo.InvariantCulture))
			{
				case "image":
					sqlParameter.SqlDbType = SqlDbType.Image;
					break;
				case "text":
					sqlParameter.SqlDbType = SqlDbType.Text;
					break;
				case "datetime":
					sqlParameter.SqlDbType = SqlDbType.DateTime;
					break;
			}
			return sqlParameter;
		}

		

		/// <summary>
		/// Registers an import ticket under the given ID together with this machine's name and
		/// process ID. Returns 0 on success and -1 when SQL Server reports error 2627, a duplicate
		/// key, so a caller can tell that the ticket already exists. Any other SqlException is
		/// rethrown.
		/// </summary>
		public override int InsertImportTicket(string ticketId)
		{
			int ret = 0;
			try {
				DBCommand.CommandText = "dbo.INSERT_IMPORT_TICKET";
				DBCommand.CommandType = CommandType.StoredProcedure;
				// The shared command may still hold parameters from an earlier call.
				DBCommand.Parameters.Clear();
				var paramRetVal = new SqlParameter("@RETURN_VALUE", SqlDbType.Int, 4);
				paramRetVal.Direction = ParameterDirection.ReturnValue;
				var paramTicketId = new SqlParameter("@ODI_ID", SqlDbType.VarChar, 64);
				paramTicketId.Direction = ParameterDirection.Input;
				paramTicketId.Value = ticketId;
				var paramMachineName = new SqlParameter("@ODI_MACHINE_NAME", SqlDbType.VarChar, 64);
				paramMachineName.Direction = ParameterDirection.Input;
				paramMachineName.Value = Environment.MachineName;
				var paramWinPid = new SqlParameter("@ODI_WINDOWS_PID", SqlDbType.Int, 4);
				paramWinPid.Direction = ParameterDirection.Input;
				paramWinPid.Value = Process.GetCurrentProcess().Id;
				DBCommand.Parameters.Add(paramRetVal);
				DBCommand.Parameters.Add(paramTicketId);
				DBCommand.Parameters.Add(paramMachineName);
				DBCommand.Parameters.Add(paramWinPid);
				CheckConnection();
				DBCommand.ExecuteNonQuery();
			} catch (SqlException sqlEx) {
				// Only a duplicate key is turned into a return value; any other database error
				// reaches the caller.
				if (sqlEx.Number == 2627) {
					ret = -1;
				} else {
					throw;
				}
			} finally {
				// The connection is closed on success, on the duplicate-key path and when an
				// exception is rethrown.
				DBCommand.Connection.Close();
			}
			return ret;
		}

		/// <summary>
		/// Returns fixed SQL for each statement kind. The aliases in OdinDefaultStatement share
		/// these values, so they land on the same cases. Two of the texts still contain a {0}
		/// placeholder that the caller must fill with string.Format: a row count for
		/// DeleteProcessWithoutJobs and SelectProcessForDelete, and a process ID inside quotes for
		/// SelectJobsForDelete.
		/// </summary>
		public override string GetDefaultStatement(OdinDefaultStatement typeOfStatement)
		{
			string stmt = null;
			switch (typeOfStatement)
			{
				case OdinDefaultStatement.DeleteStack:
					// updlock and rowlock keep the selected stack row locked after it is read, for
					// the rest of the surrounding transaction. Only rows in state 2 or 4 qualify,
					// and only when ODS_DELETE_AT has passed and no ODS_LOCKBY is set.
					stmt = "Select TOP 1 ODS_ID FROM dbo.ODIN_STACK WITH (updlock, rowlock) WHERE (ODS_STATE IN (2,4)) and (ODS_DELETE_AT <= GETDATE()) and (ODS_LOCKBY is NULL)";
					break;
                case OdinDefaultStatement.SetBackStackState:
                    stmt = "Select TOP 1 ODS_ID FROM dbo.ODIN_STACK WITH (updlock, rowlock) WHERE (ODS_STATE = 3) and (ODS_RETRY_AT <= GETDATE()) and (ODS_LOCKBY is NULL)";
                    break;
                case OdinDefaultStatement.DeleteProcessWithoutJobs:
					stmt = @"Delete From dbo.ODIN_PROCESS where ODP_ID in 
                        (Select TOP {0} ODP_ID From dbo.ODIN_PROCESS with (nolock) where ODP_LOCKBY Is Null
                          And Not Exists 
                          (Select NULL from dbo.ODIN_JOB with (nolock) where ODIN_PROCESS.ODP_ID = ODIN_JOB.ODJ_PROCESS_ID))";
					break;
				case OdinDefaultStatement.SelectProcessForDelete:	
					stmt = "Select TOP {0} ODP_ID, ODP_DIRECT_PRINT_STACK_ID from dbo.ODIN_PROCESS with(xlock,rowlock) where ODP_STATE = 3";
					break;
				case OdinDefaultStatement.SelectJobsForDelete:
					stmt = "Select ODJ_ID, ODJ_CREATE_BY, ODJ_FILENAME, ODJ_RENDITION, ODJ_EMAIL_ATTACHMENT from dbo.ODIN_JOB with(xlock) where ODJ_PROCESS_ID = '{0}'";
					break;
				default:
					// Any value with no case here ends up in this branch.
					throw new InvalidOperationException(string.Format("unknown statement type: {0}", typeOfStatement.ToString()));
			}
			return stmt;
		}

        protected override string AddOwnerToTableName(string tableName)
        {
            return "dbo." + tableName;
        }

		/// <summary>
		/// Claims one waiting REQUEST row whose REQ_EXPECTED_CORRS is negative. It stamps the row
		/// with the current UTC start time, marks it as processing and reads the updated row back
		/// through OUTPUT INSERTED.*. Returns null when no row matched.
		/// </summary>
		public override DbRequest BomClaimRequest()
		{
			DBCommand.Parameters.Clear();
			var cmd = DBCommand;

			var queryBuilder = new StringBuilder(string.Format("UPDATE TOP(1) {0}", AddOwnerToTableName("REQUEST")));
			// CreateDbParameter adds the value to cmd and returns the placeholder name that is
			// written into the SQL text.
			queryBuilder.AppendFormat(" SET {0} = {1}", "REQ_START_AT", CreateDbParameter(cmd, DateTime.UtcNow));
			queryBuilder.AppendFormat(", {0} = {1}", "REQ_STATUS", (byte)ItemStatus.Processing);
		    queryBuilder.Append(" OUTPUT INSERTED.*");
			queryBuilder.AppendFormat(" WHERE {0} = {1}", "REQ_STATUS", (byte)ItemStatus.WaitingForProcessing);
			queryBuilder.AppendFormat(" AND {0} < 0", "REQ_EXPECTED_CORRS");

			cmd.CommandText = queryBuilder.ToString();
			cmd.CommandType = CommandType.Text;
			if (TraceSource.ShouldTrace(TraceEventType.Verbose))
			{
				TraceDbCommand(cmd);
			}
			CheckConnection();
			// Id = -1 works as a marker. If Read finds no row, Id stays -1 and the method returns
			// null. A row whose Id is 0 or negative is treated the same way.
			var ret = new DbRequest {Id = -1};
			using (var rdr = cmd.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SingleRow))
			{
				if (rdr.Read()) ret.FillRecordData(rdr);
			};
			return ret.Id <= 0 ? null : ret;
		}

		/// <summary>
		/// Same pattern as BomClaimRequest, but for REGISTERED_CORRESPONDENCE. It has no extra
		/// condition beyond the waiting status.
		/// </summary>
		public override DbRegisteredCorrespondance BomClaimCorrespondence()
		{
			DBCommand.Parameters.Clear();
			var cmd = DBCommand;

			var queryBuilder = new StringBuilder(string.Format("UPDATE TOP(1) {0}", AddOwnerToTableName("REGISTERED_CORRESPONDENCE")));
			queryBuilder.AppendFormat(" SET {0} = {1}", "REC_START_AT", CreateDbParameter(cmd, DateTime.UtcNow));
			queryBuilder.AppendFormat(", {0} = {1}", "REC_STATUS", (byte) ItemStatus.Processing);
			queryBuilder.Append(" OUTPUT INSERTED.*");
			queryBuilder.AppendFormat(" WHERE {0} = {1}", "REC_STATUS", (byte) ItemStatus.WaitingForProcessing);

			cmd.CommandText = queryBuilder.ToString();
			cmd.CommandType = CommandType.Text;
			if (TraceSource.ShouldTrace(TraceEventType.Verbose))
			{
				TraceDbCommand(cmd);
			}
			CheckConnection();

			var ret = new DbRegisteredCorrespondance {Id = -1};
			using (var rdr = cmd.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SingleRow))
			{
				if (rdr.Read()) ret.FillRecordData(rdr);
			}
			return ret.Id <= 0 ? null : ret;
		}

		/// <summary>
		/// Same claim pattern applied to PRINT_COMMUNICATION, keyed on the PC_ columns.
		/// </summary>
		public override DbPrintCommunication BomClaimPrintCommunication()
		{
			DBCommand.Parameters.Clear();
			var cmd = DBCommand;

			var queryBuilder = new StringBuilder(string.Format("UPDATE TOP(1) {0}", AddOwnerToTableName("PRINT_COMMUNICATION")));
			queryBuilder.AppendFormat(" SET {0} = {1}", "PC_START_AT", CreateDbParameter(cmd, DateTime.UtcNow));
			queryBuilder.AppendFormat(", {0} = {1}", "PC_STATUS", (byte)ItemStatus.Processing);
			queryBuilder.Append(" OUTPUT INSERTED.*");
			queryBuilder.AppendFormat(" WHERE {0} = {1}", "PC_STATUS", (byte)ItemStatus.WaitingForProcessing);

			cmd.CommandText = queryBuilder.ToString();
			cmd.CommandType = CommandType.Text;
			if (TraceSource.ShouldTrace(TraceEventType.Verbose))
			{
				TraceDbCommand(cmd);
			}
			CheckConnection();

			var ret = new DbPrintCommunication {Id = -1};
			using (var rdr = cmd.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SingleRow))
			{
				if (rdr.Read()) ret.FillRecordData(rdr);
			}
			return ret.Id <= 0 ? null : ret;
		}

		/// <summary>
		/// Same claim pattern applied to E_COMMUNICATION, keyed on the EC_ columns.
		/// </summary>
		public override DbElectronicCommunication BomClaimElectronicCommunication()
		{
			DBCommand.Parameters.Clear();
			var cmd = DBCommand;
			var queryBuilder = new StringBuilder(string.Format("UPDATE TOP(1) {0}", AddOwnerToTableName("E_COMMUNICATION")));
			queryBuilder.AppendFormat(" SET {0} = {1}", "EC_START_AT", CreateDbParameter(cmd, DateTime.UtcNow));
			queryBuilder.AppendFormat(", {0} = {1}", "EC_STATUS", (byte)ItemStatus.Processing);
			queryBuilder.Append(" OUTPUT INSERTED.*");
			queryBuilder.AppendFormat(" WHERE {0} = {1}", "EC_STATUS", (byte)ItemStatus.WaitingForProcessing);

			cmd.CommandText = queryBuilder.ToString();
			cmd.CommandType = CommandType.Text;
			if (TraceSource.ShouldTrace(TraceEventType.Verbose))
			{
				TraceDbCommand(cmd);
			}
			CheckConnection();

			var ret = new DbElectronicCommunication { Id = -1 };
			using (var rdr = cmd.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SingleRow))
			{
				if (rdr.Read()) ret.FillRecordData(rdr);
			}
			return ret.Id <= 0 ? null : ret;
		}

		
		protected override TopSpecifierType GetTopSpecifier(string parameterName, out string clause)
		{
			// SQL Server takes the row limit as a parenthesised expression, so a parameter name
			// such as "@max" yields "TOP (@max)".
			clause = string.Format("TOP ({0})", parameterName);
			return TopSpecifierType.Select;
		}

        protected override void CreateUpdateCommandExtra(DbCommand cmd, string parameterPrefix, string dbTableName,
            List<DbColumnInfo> columns, List<DbColumnInfoAndOperator> whereConditions)
        {
            SqlCreator.CreateUpdateCommandExtra(cmd, parameterPrefix, dbTableName, columns, whereConditions, false);
        }

		/// <summary>
		/// Claims one ODIN_PROCESS row that is waiting and in the PutInStack state, and returns its
		/// ODP_ID as a string. Returns null when nothing matched, whereas the stack claim methods
		/// below return string.Empty.
		/// </summary>
		public override string ClaimProcessForXpsConversion(string forUser)
		{
			DBCommand.Parameters.Clear();
			var cmd = DBCommand;

			StringBuilder queryBuilder = new StringBuilder(string.Format("UPDATE TOP(1) {0}", AddOwnerToTableName("ODIN_PROCESS")));
			queryBuilder.AppendFormat(" SET {0} = {1}", "ODP_STATUS", (int)ItemStatus.Processing);
            queryBuilder.AppendFormat(" OUTPUT INSERTED.{0}", "ODP_ID");
            queryBuilder.AppendFormat(" WHERE {0} = {1}", "ODP_STATUS", (int)ItemStatus.WaitingForProcessing);          
            queryBuilder.AppendFormat(" AND {0} = {1}", "ODP_STATE", (int)OdinProcessState.PutInStack);
            
			cmd.CommandText = queryBuilder.ToString();
			cmd.CommandType = CommandType.Text;
			if (TraceSource.ShouldTrace(TraceEventType.Verbose))
			{
				TraceDbCommand(cmd);
			}
			CheckConnection();
			using (var rdr = cmd.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SingleRow))
			{
				if (rdr.Read()) return rdr.GetString(rdr.GetOrdinal("ODP_ID"));
			}
			return null;
		}

		/// <summary>
		/// SqlCreator writes the UPDATE text and its parameters into the cleared shared command.
		/// The return value is the number of rows the update affected.
		/// </summary>
		public override int UpdateOdinProcess(List<DbColumnInfo> columns, List<DbColumnInfoAndOperator> whereConditions)
		{
			DBCommand.Parameters.Clear();
			var cmd = DBCommand;
			SqlCreator.CreateUpdateCommandExtra(cmd, CommandParameterPrefix, "ODIN_PROCESS", columns, whereConditions, false);
			if (TraceSource.ShouldTrace(TraceEventType.Verbose))
			{
				TraceDbCommand(cmd);
			}
			CheckConnection();
			return cmd.ExecuteNonQuery();

		}

		public override int UpdateOdinEnvelope(List<DbColumnInfo> columns, List<DbColumnInfoAndOperator> whereConditions)
		{
			DBCommand.Parameters.Clear();
			var cmd = DBCommand;
			SqlCreator.CreateUpdateCommandExtra(cmd, CommandParameterPrefix, "ODIN_ENVELOPE", columns, whereConditions, false);
			if (TraceSource.ShouldTrace(TraceEventType.Verbose))
			{
				TraceDbCommand(cmd);
			}
			CheckConnection();
			return cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Claims one waiting StreamArchive stack and returns its ODS_ID. The ID is read as a
		/// 64-bit integer and formatted with the invariant culture, for example 12345 becomes
		/// "12345". Returns string.Empty when no stack was claimed.
		/// </summary>
		public override string ClaimStackForStreaming()
		{
			DBCommand.Parameters.Clear();
			var cmd = DBCommand;

			StringBuilder queryBuilder = new StringBuilder(string.Format("UPDATE TOP(1) {0}", AddOwnerToTableName("ODIN_STACK")));
			queryBuilder.AppendFormat(" SET {0} = {1}", "ODS_STATUS", (int)ItemStatus.Processing);
			queryBuilder.AppendFormat(" OUTPUT INSERTED.{0}", "ODS_ID");
			queryBuilder.AppendFormat(" WHERE {0} = {1}", "ODS_STATUS", (int)ItemStatus.WaitingForProcessing);
			queryBuilder.AppendFormat(" AND {0} = {1}", "ODS_STACKTYPE", (int)StackType.StreamArchive);			

			cmd.CommandText = queryBuilder.ToString();
			cmd.CommandType = CommandType.Text;
			if (TraceSource.ShouldTrace(TraceEventType.Verbose))
			{
				TraceDbCommand(cmd);
			}
			CheckConnection();
			using (var rdr = cmd.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SingleRow))
			{
				if (rdr.Read()) return Convert.ToString(rdr.GetInt64(0), CultureInfo.InvariantCulture);
			}
			return string.Empty;
		}

        public override string SelectStackForConversion(IConversionSelectBy selectBy)
		{
			DBCommand.Parameters.Clear();
			var cmd = DBCommand;

			StringBuilder queryBuilder = new StringBuilder(string.Format("UPDATE TOP(1) {0}", AddOwnerToTableName("ODIN_STACK")));
			queryBuilder.AppendFormat(" SET {0} = {1}", "ODS_STATUS", (int)ItemStatus.Processing);
			queryBuilder.AppendFormat(" OUTPUT INSERTED.{0}", "ODS_ID");
			queryBuilder.AppendFormat(" WHERE {0} = {1}", "ODS_STATUS", (int)ItemStatus.WaitingForProcessing);
			queryBuilder.AppendFormat(" AND {0} = {1}", "ODS_STACKTYPE", (int)StackType.ConversionOfAfp);
		    // Runs before CommandText is assigned, so anything it appends to queryBuilder, and any
		    // parameters it adds to cmd, become part of this query.
		    ExtendWhereClauseForConversionSelectBy(selectBy, cmd, queryBuilder);

			cmd.CommandText = queryBuilder.ToString();
			cmd.CommandType = CommandType.Text;
			if (TraceSource.ShouldTrace(TraceEventType.Verbose))
			{
				TraceDbCommand(cmd);
			}
			CheckConnection();
			using (var rdr = cmd.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SingleRow))
			{
				if (rdr.Read()) return Convert.ToString(rdr.GetInt64(0), CultureInfo.InvariantCulture);
			}
			return string.Empty;
		}

		/// <summary>
		/// Same as ClaimStackForStreaming, but only for Distribution stacks.
		/// </summary>
		public override string ClaimStackForDistribution()
		{
			DBCommand.Parameters.Clear();
			var cmd = DBCommand;

			StringBuilder queryBuilder = new StringBuilder(string.Format("UPDATE TOP(1) {0}", AddOwnerToTableName("ODIN_STACK")));
			queryBuilder.AppendFormat(" SET {0} = {1}", "ODS_STATUS", (int)ItemStatus.Processing);
			queryBuilder.AppendFormat(" OUTPUT INSERTED.{0}", "ODS_ID");
			queryBuilder.AppendFormat(" WHERE {0} = {1}", "ODS_STATUS", (int)ItemStatus.WaitingForProcessing);
			queryBuilder.AppendFormat(" AND {0} = {1}", "ODS_STACKTYPE", (int)StackType.Distribution);

			cmd.CommandText = queryBuilder.ToString();
			cmd.CommandType = CommandType.Text;
			if (TraceSource.ShouldTrace(TraceEventType.Verbose))
			{
				TraceDbCommand(cmd);
			}
			CheckConnection();
			using (var rdr = cmd.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SingleRow))
			{
				if (rdr.Read()) return Convert.ToString(rdr.GetInt64(0), CultureInfo.InvariantCulture);
			}
			return string.Empty;
		}

		/// <summary>
		/// Adds changeValue1 to column1, and changeValue2 to column2 only when column2 is non-null
		/// and changeValue2 is non-zero. It then reads back the outstanding count and the abandoned
		/// count from the updated row. It returns true when nothing is outstanding. If no REQUEST
		/// row has the given ID, it throws instead of returning.
		/// </summary>
		protected override bool InternalUpdateRequestCounts(long requestId, out bool containsAbandonedItems, string column1, int changeValue1, string column2, int changeValue2)
		{
			DBCommand.Parameters.Clear();
			var cmd = DBCommand;

			StringBuilder queryBuilder = new StringBuilder();
            queryBuilder.AppendFormat("UPDATE {0}", "REQUEST");
            queryBuilder.AppendFormat(" SET {0} = {0} + {1}", column1, CreateDbParameter(cmd, changeValue1));
			if (column2 != null && changeValue2 != 0)
			{
                queryBuilder.AppendFormat(",{0} = {0} + {1}", column2, CreateDbParameter(cmd, changeValue2));
			}
            // First output is (expected corrs + expected comms) minus (communicated corrs +
            // distributed comms + abandoned comms + abandoned corrs); the second is the sum of
            // both abandoned counts. Example: expected 3 corrs and 2 comms, with 2 communicated, 2
            // distributed, 0 abandoned comms and 1 abandoned corr, gives 5 − 5 = 0. The request is
            // then finished, and containsAbandonedItems is true.
            queryBuilder.AppendFormat(" OUTPUT ((INSERTED.{0} + INSERTED.{1}) - (INSERTED.{2} + INSERTED.{3} + INSERTED.{4} + INSERTED.{5})), (INSERTED.{4} + INSERTED.{5})",
                "REQ_EXPECTED_CORRS", "REQ_EXPECTED_COMMS", "REQ_COMMUNICATED_CORRS", "REQ_DISTRIBUTED_COMMS", "REQ_ABANDONED_COMMS", "REQ_ABANDONED_CORRS");
            queryBuilder.AppendFormat(" WHERE {0} = {1}", "REQ_ID", CreateDbParameter(cmd, requestId));

			cmd.CommandText = queryBuilder.ToString();
			cmd.CommandType = CommandType.Text;
			if (TraceSource.ShouldTrace(TraceEventType.Verbose))
			{
				TraceDbCommand(cmd);
			}
			CheckConnection();

			using (var rdr = cmd.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SingleRow))
			{
				if (rdr.Read())
				{
					bool isRequestFinished = rdr.GetInt32(0) == 0; 
					containsAbandonedItems = rdr.GetInt32(1) != 0;

					return isRequestFinished;
				}
				throw new InvalidOperationException("Cannot update counters of request with ID " + requestId + " as no such record exists.");
			}
			
		}

		public override string DeleteProcessesWithoutJobsQuery(long maxRecords)
		{
			// Builds a delete of processes that have no job. For example, maxRecords 500 gives
			// "Select TOP 500 ODP_ID From ODIN_PROCESS …". The subquery is correlated on ODP_ID =
			// ODJ_PROCESS_ID. Unlike the DeleteProcessWithoutJobs default statement, it has no
			// ODP_LOCKBY condition.
			return string.Format("Delete From {2} where {1} in (Select TOP {0} {1} From {2} with (nolock) where Not Exists (Select NULL from {3} with (nolock) where {1} ={4}))", maxRecords,
				 "ODP_ID", "ODIN_PROCESS", "ODIN_JOB", "ODJ_PROCESS_ID");
		}

		public override string DeletableProcessesSelectQuery(long maxRecords)
		{
			// The :D format writes ItemStatus.Error as its numeric value rather than its name. The
			// xlock and rowlock hints hold the selected process rows exclusively.
			return string.Format("Select TOP {0} {1}, {2} from {3} with(xlock,rowlock) where {4} = {5:D}", 
				maxRecords, "ODP_ID", "ODP_DIRECT_PRINT_STACK_ID", "ODIN_PROCESS", "ODP_STATUS", ItemStatus.Error);
		}

		public override string DeletableJobsSelectQuery(string procId)
		{
			// Each single quote in procId is doubled so the ID stays inside its SQL string
			// literal; a null procId formats as an empty string.
			return string.Format("Select {0}, {1}, {2}, {3}, {4} from {5} with(xlock) where {6} = '{7}'", 
				"ODJ_ID", "ODJ_CREATE_BY", "ODJ_FILENAME",
				"ODJ_RENDITION", "ODJ_EMAIL_ATTACHMENT", "ODIN_JOB",
				"ODJ_PROCESS_ID", procId == null ? null : procId.Replace("'", "''"));
		}
	}
}
