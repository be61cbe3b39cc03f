/*
 * Claims one pending Odin process from the database, converts each of its jobs, and marks the
 * process print-ready or in error. CreateRenditionForSelectedProcess is the entry point. It opens
 * a DBAccess, calls ClaimProcess and then InternalCreateRenditionForProcess, and on a
 * ComponentException calls SetProcessInError before rethrowing. Database writes run inside
 * WrapInTransaction. One DBAccess and one OdinProcess are shared by all steps and disposed
 * together at the end. Initialize applies the system database alias and sets ProcessSelect for the
 * database type.
 */
using System;
using System.Diagnostics;

using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Security.Types;
using IxleRen.Odin.BusinessFacade;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.Types;
using IxleRen.Runtime.Types;
using IxleRen.Odin.RuntimeComponent;

namespace IxleRen.CCM
{
	public class XpsConversionComponent : OdinRendition
	{
		public XpsConversionComponent()
			: base(null, string.Empty, null, null, null, null, 0)
		{
		}

        public override void Initialize()
        {
            base.Initialize();
            ApplySystemDatabaseAlias();

            DatabaseAlias databaseAlias = GetDatabaseAliasObject();

            // Both statements pick a single process with state 0 and no lock owner and take an
            // update lock on it. Oracle uses rownum=1 with for update, and SQL Server uses top 1
            // with updlock and holdlock, which keeps the row locked until the surrounding
            // transaction ends.
            this.ProcessSelect = (databaseAlias.DatabaseType == DBType.DBTypeOracle)
                ? "select odp_id from odin_process where rownum=1 and odp_state=0 and odp_lockby is null for update"
                : "select top 1 ODP_ID from ODIN_PROCESS with (updlock, holdlock) where ODP_STATE=0 and ODP_LOCKBY is null";
        }

		const string CcmXpsConversionCategory = @"CcmXpsConversion";

		const string ErrorTokenErrorClaimingProcess = @"ErrorClaimingProcess";
		const string ErrorTokenErrorConvertingProcess = @"ErrorConvertingProcess";
		const string ErrorTokenErrorFinishingProcess = @"ErrorFinishingProcess";

		/// <summary>
		/// Returns the converted process ID, or an empty string when no process could be claimed.
		/// </summary>
		public string CreateRenditionForSelectedProcess()
		{
			OdinProcess process = null;

			DBAccess database = null;

			try
			{
				try
				{
					database = DBAccessFactory.CreateConcreteDataAccessObject(this.GetDatabaseAliasObject());

					process = this.ClaimProcess(database);

					if (process == null)
					{
						return string.Empty;
					}

					this.InternalCreateRenditionForProcess(database, process);

					return process.ProcessId;
				}
				catch (Exception exception)
				{
					// ComponentExceptions from inner steps keep their own category and token;
					// anything else is wrapped with a message naming the process when one was
					// claimed.
					if (exception is ComponentException)
					{
						throw;
					}

					throw new ComponentException(
						CcmXpsConversionCategory,
						@"ErrorTokenUnhandledError",
						process == null ? null : process.ProcessId,
						exception,
						@"Unexpected error during XPS Conversion{0}.",
						process == null ? string.Empty : string.Format(@" of process record with ID '{0}'", process.ProcessId));
				}
			}
			catch (ComponentException exception)
			{
				ComponentException setInErrorException = null;

				// Only a claimed process can be marked in error; if claiming failed, process is
				// null and the original exception is traced and rethrown.
				if (process != null && this.SetProcessInError(process, exception, database, out setInErrorException))
				{
					exception.SetHandled();
				}

				this.TraceSource.TraceEvent(TraceEventType.Error, 100, ExceptionUtils.CreateErrorMessage(exception));

				// When marking succeeded, the original exception, now flagged handled, is
				// rethrown; when marking failed, both errors are traced and the marking failure
				// replaces the original.
				if (setInErrorException == null)
				{
					throw;
				}

				this.TraceSource.TraceEvent(TraceEventType.Error, 100, ExceptionUtils.CreateErrorMessage(setInErrorException));

				throw setInErrorException;
			}
			finally
			{
				// Runs on every path, including the empty-string return, after any error marking
				// above has used the process and connection.
				if (process != null)
				{
					process.Dispose();
				}

				if (database != null)
				{
					database.Dispose();
				}
			}
		}

		OdinProcess ClaimProcess(DBAccess database)
		{
			OdinProcess process = null;

			try
			{
				// process is assigned inside the lambda and stays null when the claim returns a
				// null or empty ID.
				database.WrapInTransaction(() =>
					{
						string processId = database.ClaimProcessForXpsConversion(base.User);

						if (!string.IsNullOrEmpty(processId))
						{
							process = new OdinProcess(this.GetDatabaseAliasObject(), processId, base.User, this.fJobOrder);

							process.Load(database);

							this.TraceSource.TraceData(TraceEventType.Verbose, 10, string.Format("XpsConversion: claimed process with ID '{0}'.", processId));
						}
					});
			}
			catch (Exception exception)
			{
				if (exception is ComponentException)
				{
					throw;
				}

				throw new ComponentException(CcmXpsConversionCategory, ErrorTokenErrorClaimingProcess, exception, @"Failed to claim a process to start XPS Conversion.");
			}

			return process;
		}

		void InternalCreateRenditionForProcess(DBAccess database, OdinProcess process)
		{
			try
			{
				// Jobs are loaded in their own transaction, separate from the claim.
				database.WrapInTransaction(() => process.LoadJobs(database));

				if (process.JobCount == 0)
				{
					throw new ComponentException(
						CcmXpsConversionCategory,
						ErrorTokenErrorConvertingProcess,
						process.ProcessId,
						@"The process with ID {0} does not have any jobs.",
						process.ProcessId);
				}

				for (int jobIndex = 0; jobIndex < process.JobCount; ++jobIndex)
				{
					JobDataRow jobRow = process.GetJobRow(jobIndex);

					// A direct-print job aborts the whole process before conversion; unlike a
					// conversion failure, the job row's state is left unchanged.
					if (jobRow.IsDirectPrint)
					{
						throw new ComponentException(
							CcmXpsConversionCategory,
							ErrorTokenErrorConvertingProcess,
							process.ProcessId,
							@"Job '{0}' of process '{1}' is for direct printing, which is not supported by the XpsConversion conversion.",
							jobRow.Id,
							process.ProcessId);
					}

					try
					{
						this.CreateRenditionForJobRow(jobRow);
					}
					catch (Exception exception)
					{
						// The message and Error state are set only in memory; they are persisted
						// through SetProcessInError, which saves jobs when the job table is
						// present. Later jobs are not attempted.
						jobRow.MessageText = exception.Message;

						jobRow.State = OdinJobState.Error;

						throw new ComponentException(
							CcmXpsConversionCategory,
							ErrorTokenErrorConvertingProcess,
							process.ProcessId,
							exception,
							@"Unable to convert job '{0}' of process '{1}' to XPS.",
							jobRow.Id,
							process.ProcessId);
					}
				}

				// Reached only if every job converted, so no job becomes PrintReady while another
				// job failed.
				process.ForEachJob(
					row =>
					{
						row.State = OdinJobState.PrintReady;
					});

				process.State = OdinProcessState.PrintReady;
				
                process.Status = ItemStatus.OK;
				process.MessageText = null;
                // Local time, whereas CreateOdinProcess stamps CreateAt in UTC.
                process.RenditionCreateAt = DateTime.Now;

				// Jobs and the process record are saved in one transaction.
				database.WrapInTransaction(() =>
					{
						process.SaveJobs(database);

						process.Update(false, database);
					});

				this.TraceSource.ForceTraceInformation(@"Completed XPS Conversion for Process with ID {0}.", process.ProcessId);
			}
			catch (Exception exception)
			{
				if (exception is ComponentException)
				{
					throw;
				}

				throw new ComponentException(
					CcmXpsConversionCategory,
					ErrorTokenErrorConvertingProcess,
					process.ProcessId,
					exception,
					@"Failed to apply XPS Conversion to process with ID {0}.",
					process.ProcessId);
			}
			finally
			{
				// Runs after success or failure; the second collect reclaims objects whose
				// finalizers ran during the first wait.
				GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
			}
		}

		/// <summary>
		/// Returns true once the error message and Error status are written; process State is not
		/// changed. A failure is returned through setInErrorException instead of being thrown, so
		/// the caller decides which exception to raise.
		/// </summary>
		bool SetProcessInError(OdinProcess process, ComponentException error, DBAccess database, out ComponentException setInErrorException)
		{
			setInErrorException = null;

			try
			{
				database.WrapInTransaction(() =>
					{
						process.MessageText = ExceptionUtils.AggregateMessages(error);

						process.Status = ItemStatus.Error;

						// The null check lets this path also serve failures raised before any job
						// table was loaded; then only the process row is updated.
						if (process.JobDataTable != null)
						{
							process.SaveJobs(database);
						}

						process.Update(false, database);
					});

				return true;
			}
			catch (Exception exception)
			{
				setInErrorException = new ComponentException(
					CcmXpsConversionCategory,
					ErrorTokenErrorFinishingProcess,
					process.ProcessId,
					exception,
					@"Failed to set the process with ID {0} in error.",
					process.ProcessId);

				return false;
			}
		}
	}
}
