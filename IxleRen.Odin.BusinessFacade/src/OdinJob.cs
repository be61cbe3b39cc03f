/*
 * Runs job operations against the database, each opening and disposing its own DBAccess. Lock,
 * Unlock, SetJobState and SetJobPrinter each call a stored procedure in a transaction that is
 * committed only when the procedure returns 0. A nonzero return is then turned into an
 * OdinBusinessFacadeException carrying that code. LoadJobs fills a DataTable held by the instance,
 * and JobCount, GetJobRow, SaveJob and SaveAllJobs work on that table and throw until it is
 * loaded. GetRenditionAsBase64String reads a file path from a job row and returns the file's bytes
 * as Base64.
 */
using System;
using System.IO;
using System.Data;
using System.Globalization;

using IxleRen.Odin.DataAccess;
using IxleRen.Odin.SystemFramework;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Odin.Types;

namespace IxleRen.Odin.BusinessFacade {
	public class OdinJob : IDisposable {
		/// <summary>
		/// Set by LoadJobs and cleared by Dispose; while it is null, every table-based member
		/// throws InvalidOperationException.
		/// </summary>
		DataTable fJobDataTable = null;
      DatabaseAlias fDbAlias = null;
      string fUser;

      public string User
      {
         get
         {
            return fUser;
         }
      }

		public OdinJob(DatabaseAlias dbAlias, string user) {
			// An empty user is rejected with ArgumentNullException as well as a null one.
			if(dbAlias == null)
				throw new ArgumentNullException("dbAlias");
			if(string.IsNullOrEmpty(user))
				throw new ArgumentNullException("user");

			fDbAlias = dbAlias;
			fUser = user;
		}

		/// <summary>
		/// Asks LOCK_JOB to lock the job for User. retCode starts at -1, so if the procedure call
		/// throws, the finally block rolls back and the original exception propagates before the
		/// code mapping is reached.
		/// </summary>
		public void Lock(long jobId) {

			int retCode = -1;
			DBAccess dataLayer = null;
			try {
				dataLayer = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);
				DBParameter[] parameters = new DBParameter[2];
				parameters[0] = new DBParameter();
				parameters[0].Name = "JobId";
				parameters[0].Value = jobId;

				parameters[1] = new DBParameter();
				parameters[1].Name = "UserId";
				parameters[1].Value = this.User;

				dataLayer.StartTransaction();

				retCode = dataLayer.CallProcedure("LOCK_JOB", parameters);
			} finally {
				if(dataLayer != null) {
					if(retCode == 0)
						dataLayer.CommitTransaction();
					else
						dataLayer.RollbackTransaction();

					dataLayer.Dispose();
				}
			}

			if(retCode != 0) {
				OdinBusinessFacadeException dbException = null;
				// Return code -2 means already locked and -1 means no such job; any other nonzero
				// value gives a generic exception. StoredProcedureErrorCode keeps the raw code in
				// every case.
				switch(retCode) {
					case -2:
						dbException = new OdinBusinessFacadeException("JobAlreadyLocked", SR.JobAlreadyLocked(jobId));
						break;
					case -1:
						dbException = new OdinBusinessFacadeException("RecordNotFound", SR.JobRecordNotFound(jobId));
						break;
					default:
						dbException = new OdinBusinessFacadeException(string.Empty, "unknown error!");
						break;
				}
				dbException.StoredProcedureErrorCode = retCode;
				throw dbException;
			}
		}

		/// <summary>
		/// Follows the same pattern as Lock with UNLOCK_JOB, but only -1 gets its own message; -2
		/// and any other nonzero code fall into the generic exception.
		/// </summary>
		public void Unlock(long jobId) {

			int retCode = -1;
			DBAccess dataLayer = null;
			try {
				dataLayer = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);
				DBParameter[] parameters = new DBParameter[2];
				parameters[0] = new DBParameter();
				parameters[0].Name = "JobId";
				parameters[0].Value = jobId;

				parameters[1] = new DBParameter();
				parameters[1].Name = "UserId";
				parameters[1].Value = this.User;

				dataLayer.StartTransaction();

				retCode = dataLayer.CallProcedure("UNLOCK_JOB", parameters);
			} finally {
				if(dataLayer != null) {
					if(retCode == 0)
						dataLayer.CommitTransaction();
					else
						dataLayer.RollbackTransaction();

					dataLayer.Dispose();
				}
			}

			if(retCode != 0) {
				OdinBusinessFacadeException dbException = null;
				if(retCode == -1) {
					dbException = new OdinBusinessFacadeException("RecordNotFound", SR.JobRecordNotFound(jobId));
				}
				else {
					dbException = new OdinBusinessFacadeException(string.Empty, "unknown error!");
				}
				dbException.StoredProcedureErrorCode = retCode;
				throw dbException;
			}
		}

		/// <summary>
		/// The state goes to SET_JOB_STATE as its integer enum value typed "integer"; return codes
		/// map as in Lock.
		/// </summary>
		public void SetJobState(long jobId, OdinJobState newState) {

			int retCode = -1;
			DBAccess dataLayer = null;
			try {
				dataLayer = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);
				DBParameter[] parameters = new DBParameter[2];
				parameters[0] = new DBParameter();
				parameters[0].Name = "JobId";
				parameters[0].Value = jobId;

				parameters[1] = new DBParameter();
				parameters[1].Name = "JobState";
				parameters[1].Value = (int)newState;
				parameters[1].Type = "integer";

				dataLayer.StartTransaction();

				retCode = dataLayer.CallProcedure("SET_JOB_STATE", parameters);
			} finally {
				if(dataLayer != null) {
					if(retCode == 0)
						dataLayer.CommitTransaction();
					else
						dataLayer.RollbackTransaction();

					dataLayer.Dispose();
				}
			}

			if(retCode != 0) {
				OdinBusinessFacadeException dbException = null;
				switch(retCode) {
					case -2:
						dbException = new OdinBusinessFacadeException("JobAlreadyLocked", SR.JobAlreadyLocked(jobId));
						break;
					case -1:
						dbException = new OdinBusinessFacadeException("RecordNotFound", SR.JobRecordNotFound(jobId));
						break;
					default:
						dbException = new OdinBusinessFacadeException(string.Empty, "unknown error!");
						break;
				}
				dbException.StoredProcedureErrorCode = retCode;
				throw dbException;
			}
		}

		public void SetJobPrinter(long jobId, string printerName, string printerOId, OdinPrinterType printerType, bool directPrint) {

			int retCode = -1;
			DBAccess dataLayer = null;
			try {
				dataLayer = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);
				DBParameter[] parameters = new DBParameter[5];
				parameters[0] = new DBParameter();
				parameters[0].Name = "JobId";
				parameters[0].Value = jobId;

				parameters[1] = new DBParameter();
				parameters[1].Name = "PrinterName";
				parameters[1].Value = printerName;

				parameters[2] = new DBParameter();
				parameters[2].Name = "PrinterOId";
				parameters[2].Value = printerOId;

				parameters[3] = new DBParameter();
				parameters[3].Name = "PrinterType";
				parameters[3].Value = (int)printerType;
				parameters[3].Type = "integer";

				parameters[4] = new DBParameter();
				parameters[4].Name = "DirectPrint";
				// DirectPrint is passed as the character "1" for true or "0" for false, and the
				// printer type as its integer enum value.
				parameters[4].Value = directPrint ? "1" : "0";
				parameters[4].Type = "char";

				dataLayer.StartTransaction();

				retCode = dataLayer.CallProcedure("SET_JOB_PRINTER", parameters);
			} finally {
				if(dataLayer != null) {
					if(retCode == 0)
						dataLayer.CommitTransaction();
					else
						dataLayer.RollbackTransaction();

					dataLayer.Dispose();
				}
			}

			if(retCode != 0) {
				OdinBusinessFacadeException dbException = null;
				if(retCode == -1) {
					dbException = new OdinBusinessFacadeException("RecordNotFound", SR.JobRecordNotFound(jobId));
				}
				else {
					dbException = new OdinBusinessFacadeException(string.Empty, "unknown error!");
				}
				dbException.StoredProcedureErrorCode = retCode;
				throw dbException;
			}
		}

		/// <summary>
		/// Runs the caller's select statement, passing maxRecords on to the data layer, and
		/// replaces any previously loaded table. It returns the row count of the new table.
		/// </summary>
		public int LoadJobs(string selectStatement, int maxRecords) {
			if(fDbAlias == null)
				throw new InvalidOperationException("fDbAlias ist null");
			using(DBAccess dbAccess = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias)) {
				this.fJobDataTable = dbAccess.LoadDataTableFromSqlQuery<DataTable>(selectStatement, maxRecords);
			}

			if(this.fJobDataTable == null)
				throw new InvalidOperationException(SR.ParamIsNull("fJobDataTable"));

			return this.JobCount;
		}

		public int JobCount {
			get {
				if(this.fJobDataTable == null)
					throw new InvalidOperationException(SR.ParamIsNull("fJobDataTable"));

				return this.fJobDataTable.Rows.Count;
			}
		}

		public JobDataRow GetJobRow(int rowIndex) {
			if(this.fJobDataTable == null)
				throw new InvalidOperationException(SR.ParamIsNull("fJobDataTable"));

			// There is no range check here: an index outside 0 to JobCount-1 makes the
			// DataRowCollection indexer throw IndexOutOfRangeException.
			return new JobDataRow(this.fJobDataTable.Rows[rowIndex]);
		}

		/// <summary>
		/// Writes the whole loaded table to ODIN_JOB, keyed by ODJ_ID, in one transaction. Any
		/// exception rolls the transaction back and is rethrown, and the data layer is disposed
		/// either way.
		/// </summary>
		public void SaveAllJobs() {
			if(this.fJobDataTable == null)
				throw new InvalidOperationException(SR.ParamIsNull("fJobDataTable"));

			DBAccess dataLayer = null;
			try {
				dataLayer = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);

				dataLayer.StartTransaction();
				dataLayer.ExecuteUpdateForDataTable(fJobDataTable, "ODIN_JOB", "ODJ_ID");
				dataLayer.CommitTransaction();
			} catch {
				if(dataLayer != null) {
					dataLayer.RollbackTransaction();
				}
				throw;
			} finally {
				if(dataLayer != null) {
					dataLayer.Dispose();
				}
			}
		}

		public void SaveJob(int rowIndex) {
			if(this.fJobDataTable == null)
				throw new InvalidOperationException(SR.ParamIsNull("fJobDataTable"));
			// Unlike GetJobRow, the index is checked up front, so with three rows only 0, 1 and 2
			// are accepted.
			if(rowIndex < 0 || rowIndex >= this.fJobDataTable.Rows.Count)
				throw new ArgumentOutOfRangeException("rowIndex");

			DBAccess dataLayer = null;
			try {
				dataLayer = DBAccessFactory.CreateConcreteDataAccessObject(this.fDbAlias);

				dataLayer.StartTransaction();
				// Only this one row is written to ODIN_JOB, in its own transaction.
				dataLayer.ExecuteUpdateForDataRow(fJobDataTable.Rows[rowIndex], "ODIN_JOB", "ODJ_ID");
				dataLayer.CommitTransaction();
			} catch {
				if(dataLayer != null) {
					dataLayer.RollbackTransaction();
				}
				throw;
			} finally {
				if(dataLayer != null) {
					dataLayer.Dispose();
				}
			}
		}

		/// <summary>
		/// Reads ODJ_RENDITION, which holds a file path, for the job, then loads that whole file
		/// and returns it as Base64. The error codes separate the cases: -1 for no job row, -2 for
		/// an empty path, -3 for a file or directory that is not found.
		/// </summary>
		public string GetRenditionAsBase64String(long jobId) {
			IDataReader rendReader = null;
			string rendFile = null;

			DBAccess dataLayer = null;
			bool foundRecord = false;
			try {
				dataLayer = DBAccessFactory.CreateConcreteDataAccessObject(this.fDbAlias);
				dataLayer.CheckConnection();
				IDbCommand selCmd = dataLayer.DBCommand;
				// The id is formatted with the invariant culture so it appears as plain digits,
				// e.g. 12345, in the SQL text.
				selCmd.CommandText = string.Format(CultureInfo.InvariantCulture, "Select ODJ_RENDITION From ODIN_JOB Where ODJ_ID = {0}", jobId);
				// At most one row is expected; Read returning false means the job does not exist.
				rendReader = selCmd.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SingleRow);
				foundRecord = rendReader.Read();
				if(foundRecord)
					rendFile = rendReader.GetString(0);
			} finally {
				if(rendReader != null)
					rendReader.Close();
				if(dataLayer != null)
					dataLayer.Dispose();
			}

			// These checks come after the finally block, so the reader and data layer are already
			// closed when the exception is thrown.
			if(!foundRecord)
				throw new OdinException(-1);
			if(string.IsNullOrEmpty(rendFile))
				throw new OdinException(-2);

			FileStream renditionFile = null;
			byte[] renditionData = null;
			try {
				renditionFile = new FileStream(rendFile, FileMode.Open, FileAccess.Read);
				renditionData = new byte[renditionFile.Length];
				renditionFile.Read(renditionData, 0, (int)renditionFile.Length);
			} catch(FileNotFoundException fnfEx) {
				throw new OdinException(SR.FileNotFound(rendFile)
					, -3, fnfEx);
			} catch(DirectoryNotFoundException dnf) {
				throw new OdinException(SR.DirNotFound(rendFile)
					, -3, dnf);
			} finally {
				if(renditionFile != null)
					renditionFile.Close();
			}

			// Base64 turns every 3 bytes into 4 characters, so a 300-byte file gives a
			// 400-character string.
			return Convert.ToBase64String(renditionData, 0, renditionData.Length);
		}

		#region IDisposeable-implementation

		public void Dispose() {
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The table is disposed and set to null, so afterwards JobCount, GetJobRow, SaveJob and
		/// SaveAllJobs throw until LoadJobs runs again.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if(disposing) {
				if(this.fJobDataTable != null) {

					this.fJobDataTable.Dispose();
					this.fJobDataTable = null;
				}
			}
		}

		#endregion IDisposeable-implementation
	}
}
