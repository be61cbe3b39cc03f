/*
 * Wraps one ODIN_PROCESS row, keyed by ODP_ID and the process id, and exposes its columns as typed
 * properties that read and write the held data row directly. Loading keeps the first row of the
 * loaded table and fails when that table is empty. Locking and unlocking go through a new
 * ProcessSystem, then copy the lock owner into ODP_LOCKBY when a row is loaded. An update without
 * keepLock clears that owner. Jobs are read from ODIN_JOB by process id, optionally ordered by the
 * checked JobOrder text.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.Types;
using IxleRen.Odin.SystemFramework;
using IxleRen.Runtime.Types;

namespace IxleRen.Odin.BusinessFacade
{
	/// <summary>Enties of type ODIN_PROCESS represent an odin process</summary>
	public class OdinProcess : AbstractPersistentOdinEntityWithJobs
	{
		private string fProcessId;
		private string fJobOrder;

		public string ProcessId
		{
			get { return fProcessId; }
			private set { fProcessId = value; }
		}

		public string JobOrder
		{
			get { return fJobOrder; }
			set { fJobOrder = value; }
		}

        public string DirectPrintStackParams
        {
            // Convert.ToString turns a DBNull column into an empty string; the ToString calls on
            // ODP_SYSTEM and ODP_ID below also give an empty string for DBNull.
            get { return Convert.ToString(ObjectDataRow.DataRow["ODP_DIRECT_PRINT_STACK_PARAM"]); }
        }

        public string CalvetroSystemId
        {
            get { return ObjectDataRow.DataRow["ODP_SYSTEM"].ToString(); }
        }

        public string ItemDbId
        {
            get { return ObjectDataRow.DataRow["ODP_ID"].ToString(); }
        }

        public Int64 DirectPrintStackId
        {
            // A DBNull column makes Convert.ToInt64 throw, so this getter needs a stored value.
            get { return Convert.ToInt64(ObjectDataRow.DataRow["ODP_DIRECT_PRINT_STACK_ID"]); }
            set { ObjectDataRow.DataRow["ODP_DIRECT_PRINT_STACK_ID"] = value; }
        }

        public string MessageText
        {
            get { return Convert.ToString(ObjectDataRow.DataRow["ODP_MESSAGETEXT"]); }
            // Text is passed through StrUtil.ShortenString with a limit of 400 before it is
            // written to the row.
            set { ObjectDataRow.DataRow["ODP_MESSAGETEXT"] = StrUtil.ShortenString(value, 400); }
        }

		public ItemStatus Status
		{
            // The enum is stored as its int value and cast back on read.
            get { return (ItemStatus)Convert.ToInt32(ObjectDataRow.DataRow["ODP_STATUS"]); }
			set { ObjectDataRow.DataRow["ODP_STATUS"] = (int)value; }
		}

		public OdinProcessState State
		{
            get { return (OdinProcessState)Convert.ToInt32(ObjectDataRow.DataRow["ODP_STATE"]); }
			set { ObjectDataRow.DataRow["ODP_STATE"] = (int)value; }
		}

		public DateTime CreateAt
		{
            get { return Convert.ToDateTime(ObjectDataRow.DataRow["ODP_CREATE_AT"]); }
			set { ObjectDataRow.DataRow["ODP_CREATE_AT"] = value; }
		}

		public string CreateBy
		{
			get { return Convert.ToString(ObjectDataRow.DataRow["ODP_CREATE_BY"]); }
			set { ObjectDataRow.DataRow["ODP_CREATE_BY"] = StrUtil.ShortenString(value, 256); }
		}

		public string LockBy
		{
			get { return Convert.ToString(ObjectDataRow.DataRow["ODP_LOCKBY"]); }
			// The setter is private, so the owner changes only through the lock and unlock methods
			// and PrepareForUpdate.
			private set
			{
				ObjectDataRow.DataRow["ODP_LOCKBY"] = StrUtil.ShortenString(value, 256);
			}
		}
        
        /// <summary>
        /// Creation Date of Rendition Links
        /// </summary>
        public DateTime? RenditionCreateAt
        {
            get { return ReadNullableDateTimeFromDataRow(ObjectDataRow.DataRow["ODP_RENDITION_CREATED_AT"]); }
            set { WriteNullableDateTimeToDataRow(value, ObjectDataRow.DataRow, "ODP_RENDITION_CREATED_AT"); }
        }

		/// <summary>
		/// Constructor for all Process Business Entities.
		/// </summary>
		/// <param name="processId">The Id of the Process</param>
		/// <param name="user">The user initiating the save or retrieve for this business object.</param>
		public OdinProcess(DatabaseAlias dbAlias, string processId, string user)
			: base(dbAlias, user)
		{
			// PrimaryKeyValue, PrimaryKeyParameter and the job query all read ProcessId.
			ProcessId = processId;
			// An empty JobOrder makes the job query run without an Order By clause.
			fJobOrder = string.Empty;
		}

		/// <summary>
		/// Constructor for all Process Business Entities.
		/// </summary>
		/// <param name="processId">The Id of the Process</param>
		/// <param name="user">The user initiating the save or retrieve for this business object.</param>
		public OdinProcess(DatabaseAlias dbAlias, string processId, string user, string jobOrder)
			: this(dbAlias, processId, user)
		{
			fJobOrder = jobOrder;
		}
	
		protected override void PopulateFromDataTable(DataTable loadedTable)
		{
			if (loadedTable == null)
			{
				throw new ArgumentNullException(SR.ParamIsNull("loadedTable"));
			}

			// No rows means no process with this id exists. Otherwise only the first row is kept.
			if (loadedTable.Rows.Count == 0)
			{
				throw new OdinBusinessFacadeException(OdinExceptionType.RecordNotFound, SR.ProcessRecordNotFound(ProcessId));
			}
			else
			{
				var dataRow = loadedTable.Rows[0];
				ObjectDataRow.DataRow = dataRow;
			}
		}

		public void LockProcess(DBAccess dbLayer)
		{
			// Each call builds its own ProcessSystem with this entity's alias and user. The given
			// dbLayer, which is null from the parameterless overload, is passed straight to it.
			var process = new ProcessSystem(DbAlias, null, string.Empty, User);
			process.LockProcess(dbLayer, ProcessId);

			// The in-memory owner is updated only when a row is loaded; otherwise only the
			// ProcessSystem call runs.
			if (ObjectDataRow != null)
			{
				LockBy = User;
			}
		}

		public void LockProcess()
		{
			// Same as the overload above, with a null DBAccess.
			LockProcess(null);
		}

		public void UnlockProcess(DBAccess dbLayer)
		{
			var process = new ProcessSystem(DbAlias, null, string.Empty, User);
			process.UnlockProcess(dbLayer, ProcessId);
			// Mirrors the lock step: the owner column is cleared only when a row is held.
			if (ObjectDataRow != null)
			{
				LockBy = null;
			}
		}

		public void UnlockProcess()
		{
			UnlockProcess(null);
		}

		protected override void PrepareForUpdate(bool keepLock)
		{
			// With keepLock false, ODP_LOCKBY is cleared in the row, so the saved record carries
			// no lock owner.
			if (!keepLock)
			{
				LockBy = null;
			}
		}

		public override string DatabaseTableName
		{
			get { return "ODIN_PROCESS"; }
		}


		public override string PrimaryKeyColumnName
		{
			get { return "ODP_ID"; }
		}


		public override string PrimaryKeyValue
		{
			get { return ProcessId; }
		}


		public override DBParameter PrimaryKeyParameter
		{
			get
			{
                // The parameter is named after the key column ODP_ID, is typed as an ANSI string
                // and is bound to ProcessId.
                return new DBParameter(PrimaryKeyColumnName, DBParameter.DataType.ptAnsiString, DBParameter.DBParamDirection.In) { Value = ProcessId };
			}
		}

        //Implement IDisposable
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				base.Dispose(disposing);
			}
		}

		protected override string GetJobSelectInfo(out DBParameter foreignKey)
		{
            // The parameter name Fk matches the :Fk placeholder. For ProcessId "P1" the text is
            // Select * from ODIN_JOB where ODJ_PROCESS_ID = :Fk, with Fk bound to P1.
            foreignKey = new DBParameter("Fk", DBParameter.DataType.ptAnsiString, DBParameter.DBParamDirection.In);
			foreignKey.Value = ProcessId;
			var selectOdinJobsCommand = string.Format("Select * from {0} where {1} = :Fk",
				"ODIN_JOB",
				"ODJ_PROCESS_ID"
			);
			if (!string.IsNullOrEmpty(fJobOrder))
			{
				// Only letters, digits, underscore, dot, comma and whitespace pass, so "ODJ_SEQ,
				// ODJ_ID DESC" is appended, while text with quotes, parentheses or semicolons
				// throws first.
				if (!Regex.IsMatch(fJobOrder, @"^[A-Za-z0-9_.,\s]+$"))
				{
					throw new ArgumentException("Invalid job order clause.", "JobOrder");
				}
				selectOdinJobsCommand += " Order By " + fJobOrder;
			}
			return selectOdinJobsCommand;
		}

        /// <summary>
        /// Overrides DataType
        /// </summary>
        public override OdinDataRowType DataType
        {
            // Tags this entity's rows as the OPROC row type.
            get { return OdinDataRowType.OPROC; }
        }

	}
}
