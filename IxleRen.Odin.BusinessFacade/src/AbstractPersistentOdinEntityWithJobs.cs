using System;
using System.Globalization;
using System.Text;
using IxleRen.Common.DataAccess;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.Types;
using System.Data;

namespace IxleRen.Odin.BusinessFacade
{
	/// <summary>
	/// Defines the base functionality for all classes that manipulate persisted odin business objects
	/// with jobs. This particular class defines functionality that is common for
	/// <c>OdinCase</c> and <c>OdinCaseProbe</c>.
	/// </summary>
	public abstract class AbstractPersistentOdinEntityWithJobs : AbstractPersistentOdinEntity
	{
		#region private fields ----------------------------------------------------------------------------

		/// <summary>
		/// Contains the data associated with a case.
		/// </summary>
		private VirtualDatabaseTable fJobDataTable;

		#endregion ----------------------------------------------------------------------------------------

		#region constants ---------------------------------------------------------------------------------

		/// <summary>
		/// Gets the name of the primary key column of the table ODIN_JOB.
		/// </summary>
		public const string PrimaryKeyOfJobTable = "ODJ_ID";

		#endregion ---------------------------------------------------------------------------------------

		#region protected methods -------------------------------------------------------------------------
		/// <summary>
		/// Gets the SQL command that selects the job data from the ODIN_JOB table together with the
		/// parameter it needs.
		/// </summary>
		/// <param name="foreignKey">An out parameter that receives the value of the database schema key. The
		/// returned object can be used as an argument for the <c>DatabaseTableName.SqlCommad</c> and
		/// <c>DatabaseTableName.PrepareSql</c> method.</param>
		/// <returns>SQL command string.</returns>
		protected abstract string GetJobSelectInfo(out DBParameter foreignKey);

		#endregion -------------------------------------------------------------------------------------------

		#region public methods -----------------------------------------------------------------------------

		/// <summary>
		/// Loads job data from the ODIN_JOB table using a new DBAccess instance.
		/// </summary>
		/// <returns>Job count after refresh.</returns>
		public virtual int LoadJobs()
		{
			// Opens its own DBAccess and transaction through the null overload.
			return LoadJobs(null);
		}

		/// <summary>
		/// Loads job data using the argument DBAccess instance from the ODIN_JOB table.
		/// </summary>
		/// <param name="dbLayer">An existing DBAccess object. If <c>null</c>, a new one is
		/// created.</param>
		/// <returns>Job count after refresh.</returns>
		public virtual int LoadJobs(DBAccess dbLayer)
		{
			// The old table is disposed before the new load. If the load throws, the field still
			// references the disposed table.
			DisposeUtil.DisposeIfNotNull(fJobDataTable);
			fJobDataTable = LoadJobDataTable(dbLayer);
			return JobCount;
		}

		/// <summary>
		/// Loads job data using the argument DBAccess instance from the ODIN_JOB table.
		/// </summary>
		/// <param name="dbLayer">An existing DBAccess object. If <c>null</c>, a new one is
		/// created.</param>
		/// <returns>The selected table of jobs.</returns>
		protected virtual VirtualDatabaseTable LoadJobDataTable(DBAccess dbLayer)
		{
			// Stays null only if an exception propagates. On success, the new table is returned
			// and the caller owns it.
			VirtualDatabaseTable jobTable = null;

			bool isNewDBAccess = false;
			DBAccess db = null;

			try
			{
				if (dbLayer == null)
				{
					isNewDBAccess = true;
					db = DBAccessFactory.CreateConcreteDataAccessObject(DbAlias);
					db.StartTransaction();
				}
				else
				{
					db = dbLayer;
				}

				jobTable = new VirtualDatabaseTable();
				jobTable.Initialize(db, "odin", "ODIN_JOB");
				DBParameter foreignKey;
				// The subclass supplies both the command text and the foreign-key parameter it
				// binds, and so decides which jobs belong to this entity.
				jobTable.SqlCommand = GetJobSelectInfo(out foreignKey);
				jobTable.PrepareSql(true, foreignKey);
				jobTable.Open();

				// Only an owned transaction is committed. A caller's dbLayer keeps its transaction
				// open.
				if (isNewDBAccess)
				{
					db.CommitTransaction();
				}
			}
			catch
			{
				if ((db != null) && isNewDBAccess)
				{
					db.RollbackTransaction();
				}
				throw;
			}
			finally
			{
				if ((db != null) && isNewDBAccess)
				{
					db.Dispose();
				}
			}

			return jobTable;
		}

		/// <summary>
		/// Gets the number of job rows loaded into memory.
		/// </summary>
		/// <exception cref="InvalidOperationException">If <c>JobDataTable == null</c>.</exception>
		public virtual int JobCount
		{
			get
			{
				// Throws instead of returning 0, so "jobs not loaded" stays distinct from "no
				// jobs".
				if (JobDataTable == null)
				{
					throw new InvalidOperationException(SR.ParamIsNull("JobDataTable"));
				}
				return JobDataTable.Rows.Count;
			}
		}

		/// <summary>
		/// Saves the job data (in underlying JobDataTable DataTable) to the database
		/// using the argument databse access.
		/// </summary>
		/// <param name="dbLayer">An existing DBAccess object. If <c>null</c>, a new one is
		/// created.</param>
		/// <returns>Number of updated jobs.</returns>
		/// <exception cref="InvalidOperationException">If JobDataTable is <c>null</c>.</exception>
		public virtual int SaveJobs(DBAccess dbLayer)
		{
			if (JobDataTable == null)
			{
				throw new InvalidOperationException(SR.ParamIsNull("JobDataTable"));
			}

			int rowsUpdated = 0;

			bool isNewDBAccess = false;
			DBAccess db = null;

			try
			{
				if (dbLayer == null)
				{
					isNewDBAccess = true;
					db = DBAccessFactory.CreateConcreteDataAccessObject(DbAlias);
					db.StartTransaction();
				}
				else
				{
					db = dbLayer;
				}

				// All rows of JobDataTable are written, each matched by ODJ_ID. The returned count
				// is what the DBAccess reports.
				rowsUpdated = db.ExecuteUpdateForDataTable(JobDataTable, "ODIN_JOB", PrimaryKeyOfJobTable);

				if (isNewDBAccess)
				{
					db.CommitTransaction();
				}
			}
			catch
			{
				if ((db != null) && isNewDBAccess)
				{
					db.RollbackTransaction();
				}
				throw;
			}
			finally
			{
				if ((db != null) && isNewDBAccess)
				{
					db.Dispose();
				}
			}

			return rowsUpdated;
		}

		/// <summary>
		/// Saves the job data (in underlying JobDataTable DataTable) to the database.
		/// </summary>
		/// <returns>Number of updated jobs.</returns>
		/// <exception cref="InvalidOperationException">If <c>JobDataTable</c> is <c>null</c>.</exception>
		public virtual int SaveJobs()
		{
			return SaveJobs(null);
		}

		/// <summary>
		/// Saves the job data (in year underlying JobDataTable DataTable) to the database
		/// using the argument database access.
		/// </summary>
		/// <param name="dbLayer">An existing DBAccess object. If <c>null</c>, a new one is
		/// created.</param>
		/// <param name="jobId">The database key of the job that is to be saved. Job data is searched from the
		/// underlying <c>JobDataTable</c> with this key value. Only the data of the job with this key value
		/// is saved.</param>
		/// <exception cref="InvalidOperationException">If <c>JobDataTable</c> is <c>null</c>.</exception>
		public virtual void SaveJob(DBAccess dbLayer, long jobId)
		{
			if (JobDataTable == null)
			{
				throw new InvalidOperationException(SR.ParamIsNull("JobDataTable"));
			}

			// jobId 42 gives the filter "ODJ_ID=42".
			StringBuilder sb = new StringBuilder(PrimaryKeyOfJobTable);
			sb.Append("=");
			sb.Append(jobId);
			DataRow[] r = JobDataTable.Select(sb.ToString());
			// Zero or several matching rows throw before any DBAccess is created, so nothing is
			// written.
			if (r.Length != 1)
			{
				throw new InvalidOperationException("");
			}

			bool isNewDBAccess = false;
			DBAccess db = null;

			try
			{
				if (dbLayer == null)
				{
					isNewDBAccess = true;
					db = DBAccessFactory.CreateConcreteDataAccessObject(DbAlias);
					db.StartTransaction();
				}
				else
				{
					db = dbLayer;
				}

				db.ExecuteUpdateForDataRow(r[0], "ODIN_JOB", PrimaryKeyOfJobTable);

				if (isNewDBAccess)
				{
					db.CommitTransaction();
				}
			}
			catch
			{
				if ((db != null) && isNewDBAccess)
				{
					db.RollbackTransaction();
				}
				throw;
			}
			finally
			{
				if ((db != null) && isNewDBAccess)
				{
					db.Dispose();
				}
			}
		}

		/// <summary>
		/// Saves the job data (in year underlying JobDataTable DataTable) to the database.
		/// </summary>
		/// <param name="jobId">The database key of the job that is to be saved. Job data is searched from the
		/// underlying <c>JobDataTable</c> with this key value. Only the data of the job with this key value
		/// is saved.</param>
		/// <exception cref="InvalidOperationException">If <c>JobDataTable</c> is <c>null</c>.</exception>
		public virtual void SaveJob(long jobId)
		{
			SaveJob(null, jobId);
		}

		/// <summary>
		/// Saves the job data (in year underlying JobDataTable DataTable) to the database
		/// using the argument database access.
		/// </summary>
		/// <param name="dbLayer">An existing DBAccess object. If <c>null</c>, a new one is
		/// created.</param>
		/// <param name="jobRow">Annotated odin job. It might not be part of this business entities
		/// job collection.</param>
		/// <exception cref="InvalidOperationException">If <c>JobDataTable</c> is <c>null</c> or the
		/// underlying data row of the argument <c>jobRow</c> is <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException">If <c>jobRow</c> is <c>null</c>.</exception>
		public virtual void SaveJob(DBAccess dbLayer, JobDataRow jobRow)
		{
			if (JobDataTable == null)
			{
				throw new InvalidOperationException(SR.ParamIsNull("JobDataTable"));
			}

			if (jobRow == null)
			{
				throw new ArgumentNullException(SR.ParamIsNull("jobRow"));
			}

			// The row need not belong to JobDataTable, but JobDataTable must still be loaded for
			// this overload.
			if (jobRow.DataRow == null)
			{
				throw new InvalidOperationException();
			}

			bool isNewDBAccess = false;
			DBAccess db = null;

			try
			{
				if (dbLayer == null)
				{
					isNewDBAccess = true;
					db = DBAccessFactory.CreateConcreteDataAccessObject(DbAlias);
					db.StartTransaction();
				}
				else
				{
					db = dbLayer;
				}

				// The argument's row is written as is, whichever table it came from.
				db.ExecuteUpdateForDataRow(jobRow.DataRow, "ODIN_JOB", PrimaryKeyOfJobTable);

				if (isNewDBAccess)
				{
					db.CommitTransaction();
				}
			}
			catch
			{
				if ((db != null) && isNewDBAccess)
				{
					db.RollbackTransaction();
				}
				throw;
			}
			finally
			{
				if ((db != null) && isNewDBAccess)
				{
					db.Dispose();
				}
			}
		}

		/// <summary>
		/// Saves the job data (in year underlying JobDataTable DataTable) to the database.
		/// </summary>
		/// <param name="jobRow">Annotated odin job. It might not be part of this business entities
		/// job collection.</param>
		/// <exception cref="InvalidOperationException">If <c>JobDataTable</c> is <c>null</c> or the
		/// underlying data row of the argument <c>jobRow</c> is <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException">If <c>jobRow</c> is <c>null</c>.</exception>
		public virtual void SaveJob(JobDataRow jobRow)
		{
			SaveJob(null, jobRow);
		}

		/// <summary>
		/// Gets the job at the argument index from the collection.
		/// </summary>
		/// <param name="rowIndex">The index in the job list to get the job from. Must have a
		/// valid value.</param>
		/// <returns>The job at the argument index.</returns>
		/// <exception cref="InvalidOperationException">If <c>JobDataTable == null</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException">If argument <c>rowIndex</c> is greater or
		/// equal than <c>JobCount</c> or smaller than zero.</exception>
		public virtual JobDataRow GetJobRow(int rowIndex)
		{
			if (JobDataTable == null)
			{
				throw new InvalidOperationException(SR.ParamIsNull("JobDataTable"));
			}

			// With 3 jobs loaded, valid indexes are 0 to 2.
			if ((rowIndex < 0) || (rowIndex >= JobDataTable.Rows.Count))
			{
				throw new ArgumentOutOfRangeException("rowIndex");
			}
			return new JobDataRow(JobDataTable.Rows[rowIndex]);
		}

		/// <summary>
		/// Gets the job that matches with the argument job id.
		/// </summary>
		/// <param name="jobId">The value of the primary key of the job to return.</param>
		/// <returns>The job of the argument case that has the argument job id.</returns>
		/// <exception cref="InvalidOperationException">If <c>JobDataTable == null</c> or if
		/// the job with the argument id is not found.</exception>
		public virtual JobDataRow GetJobRow(string jobId)
		{
			if (JobDataTable == null)
			{
				throw new InvalidOperationException(SR.ErrorStackNoJobsLoaded);
			}

			// jobId goes into the filter unquoted, so it must be a literal that DataTable.Select
			// can compare with the key column. For example, "42" gives "ODJ_ID=42".
			string whereString = string.Format(
				System.Globalization.CultureInfo.InvariantCulture,
				"{0}={1}",
				PrimaryKeyOfJobTable,
				jobId);
			System.Data.DataRow[] jobRows = JobDataTable.Select(whereString);
			// With several matches, the first is returned. SaveJob(long) instead requires exactly
			// one.
			if (jobRows.Length == 0)
			{
				throw new InvalidOperationException(SR.ErrorJobNotFound(jobId));
			}

			return new JobDataRow(jobRows[0]);
		}

		/// <summary>
		/// Implements a forwards-only iteration through all jobs stored in this instance.
		/// </summary>
		public void ForEachJob(JobAction action)
		{
			// Rows.Count is read on every pass, so rows the action adds are also visited, and
			// removing a row shifts later ones to lower indexes. A null JobDataTable throws
			// NullReferenceException here.
			for (int i = 0; i < JobDataTable.Rows.Count; i++)
			{
				JobDataRow jobRow = GetJobRow(i);
				action(jobRow);
			}
		}

		#endregion ----------------------------------------------------------------------------------------

		#region IDisposable pattern -----------------------------------------------------------------------

		/// <summary>
		/// Disposes the unmanaged resources of this instance.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Job rows are released before the base releases the object table. The base call
				// stays inside the disposing branch.
				if (JobDataTable != null)
				{
					JobDataTable.Dispose();
					fJobDataTable = null;
				}
				base.Dispose(disposing);
			}
		}

		#endregion ----------------------------------------------------------------------------------------

		#region constructor -------------------------------------------------------------------------------

		/// <summary>
		/// Initialises a new instance of AbstractPersistentOdinEntityWithJobs.
		/// </summary>
		/// <param name="dbAlias">The DatabaseAlias of the database where the data of this instance are
		/// loaded from.</param>
		/// <param name="user">A string that identifies the user using the ODIN system. Must not be null
		/// or empty.</param>
		/// <exception cref="ArgumentNullException">If parameter <c>dbAlias</c> is null or <c>user</c> is
		/// null or empty.</exception>
		protected AbstractPersistentOdinEntityWithJobs(DatabaseAlias dbAlias, string user)
			: base(dbAlias, user)
		{
		}

		#endregion ----------------------------------------------------------------------------------------

		#region public properties -------------------------------------------------------------------------

		/// <summary>
		/// Gets or sets the DataTable that contains the jobs of this instance.
		/// <remarks>
		/// <para>Does not work together with the LazyDataTable style.
		/// </para>
		/// </remarks>
		/// </summary>
		public VirtualDatabaseTable JobDataTable
		{
			get { return fJobDataTable; }
			set { fJobDataTable = value; }
		}

		#endregion ----------------------------------------------------------------------------------------
	}
}
