/*
 * Drives the processing of one loaded stack's envelopes and jobs for concrete hosts. After the
 * base class has loaded the stack, InternalStart loads either all envelopes or, if the stack has
 * none, all jobs. It checks the loaded count against the count recorded on the stack and then asks
 * the subclass for a context. The processing methods check the row types, trace, and pass each job
 * to the subclass's InternalDoProcessJob. The enumerator methods attach the shared error handler,
 * so a failure during enumeration is written onto the stack as an error.
 */
using System;
using System.Collections;
using System.Diagnostics;
using IxleRen.Common.DataAccess;
using IxleRen.Common.SystemFramework;
using IxleRen.Common.Types;
using IxleRen.Odin.BusinessFacade;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.Types;
using IxleRen.Security.Types;
using IxleRen.Runtime.Foundation;
using IxleRen.Runtime.Types;

namespace IxleRen.Odin.RuntimeComponent
{
	public abstract class AbstractOdinRuntimeHostCustomBase : AbstractOdinRuntimeHostWithStack
	{
		/// <summary>
		/// Built by InternalCreateContext as the last step of a successful InternalStart and null
		/// until then.
		/// </summary>
		private OdinStackContext fContext;
		private string fVirtualDatabaseOwnerId;
		private VirtualDatabaseManager fVirtualDatabaseManager;

		// Variables for Scripting
		protected RepositoryReference fOnBeforeStackScript;
		/// <summary>
		/// Both script references are only stored here; ExecuteSkript does nothing for a null
		/// reference, so either may be null.
		/// </summary>
		protected RepositoryReference fOnAfterStackScript;

		/// <summary>
		/// Called once per successful InternalStart, after the envelopes or jobs have been loaded
		/// and counted; the result becomes Context.
		/// </summary>
		protected abstract OdinStackContext InternalCreateContext();
		/// <summary>
		/// Receives every job that is processed; envelope is null when the job came through
		/// InternalProcessJob(job), which is the path for stacks without envelopes.
		/// </summary>
		protected abstract void InternalDoProcessJob(IOdinReadOnlyDataRow envelope, IOdinReadOnlyDataRow job);

		#region Constructor
		protected AbstractOdinRuntimeHostCustomBase(RepositoryReference dbAlias, string stackSelect, int nextStackType, RepositoryReference onBeforeStack, RepositoryReference onAfterStack)
			: base(dbAlias, stackSelect, nextStackType)
		{
			fOnBeforeStackScript = onBeforeStack;
			fOnAfterStackScript = onAfterStack;
		}
		#endregion

		/// <summary>
		/// Creates and initializes the manager on the first call and returns the same instance
		/// afterwards, so each host instance registers the alias database once under its own owner
		/// id.
		/// </summary>
		protected override IVirtualDatabase CreateVirtualDatabase()
		{
			if (fVirtualDatabaseManager == null)
			{
				fVirtualDatabaseManager = new VirtualDatabaseManager();
				fVirtualDatabaseManager.Initialize();
				DatabaseAlias dbalias = GetDatabaseAliasObject();
				fVirtualDatabaseManager.InitDatabase(VirtualDatabaseOwnerId, dbalias.AliasName, dbalias);
			}
			return fVirtualDatabaseManager;
		}

		/// <summary>
		/// A new GUID string is generated on the first read and then kept, so every call on this
		/// instance uses the same owner.
		/// </summary>
		protected string VirtualDatabaseOwnerId
		{
			get
			{
				if (string.IsNullOrEmpty(fVirtualDatabaseOwnerId))
				{
					fVirtualDatabaseOwnerId = Guid.NewGuid().ToString();
				}
				return fVirtualDatabaseOwnerId;
			}
		}

		/// <summary>
		/// Returns false instead of throwing when no stack is loaded, so HasEnvelopes can be read
		/// before Start.
		/// </summary>
		protected virtual bool InternalHasEnvelopes()
		{
			return ((CurrentStack != null) && (CurrentStack.StackEnvelopeCount > 0));
		}

		/// <summary>
		/// Envelopes take precedence: a stack that records envelopes loads only its envelopes here,
		/// and their jobs are loaded later per envelope by GetJobEnumerator(envelope). For example,
		/// an ODS_ENVELOPE_COUNT of 5 with 4 envelopes loaded throws. A stack with zero of both is
		/// rejected, and every failure is rewrapped with the original as its inner exception.
		/// </summary>
		protected override void InternalStart()
		{
			base.InternalStart();

			try
			{
				#region Load Stack Envelopes/Jobs
				if (CurrentStack.StackEnvelopeCount > 0)
				{
					int loadedEnvelopes = CurrentStack.LoadEnvelopes();
					if (loadedEnvelopes != CurrentStack.StackEnvelopeCount)
					{
						throw new InvalidOperationException(SR.ErrorEnvelopesCount(
							loadedEnvelopes,
							CurrentStack.StackId,
							"ODS_ENVELOPE_COUNT",
							CurrentStack.StackEnvelopeCount));
					}
				}
				else if (CurrentStack.StackJobCount > 0)
				{
					int loadedJobs = CurrentStack.LoadJobs();
					if (loadedJobs != CurrentStack.StackJobCount)
					{
						throw new InvalidOperationException(SR.ErrorJobsCount(
							loadedJobs,
							CurrentStack.StackId,
							"ODS_JOB_COUNT",
							CurrentStack.StackJobCount));
					}
				}
				else
				{
					throw new InvalidOperationException(SR.ErrorStackHasNoJobsOrEnvelopes(CurrentStack.StackId));
				}
				#endregion

				// The context is created only after the counts match, so it never exists for a
				// stack that failed these checks.
				fContext = InternalCreateContext();
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(SR.ErrorInitializeStack(ex.Message), ex);
			}
		}



		/// <summary>
		/// Loads this envelope's jobs through GetJobEnumerator(envelope) and passes them, in
		/// enumerator order, to InternalDoProcessJob; an exception from one job ends the loop, so
		/// the remaining jobs are not processed.
		/// </summary>
		protected virtual void InternalProcessJobs(IOdinReadOnlyDataRow envelope)
		{
			IsStackInitialized();

			if (envelope == null)
			{
				throw new ArgumentNullException("envelope");
			}

			if (envelope.DataType != OdinDataRowType.Envelope)
			{
				throw new ArgumentException(SR.ErrorDataRowTypeEnvelope, "envelope");
			}

			TraceSource.TraceEvent(TraceEventType.Information, 10,
				SR.TraceInfoProcessEnvelope(envelope.GetValue("ODE_ID")));

			OdinStackJobEnumerator jobs = GetJobEnumerator(envelope) as OdinStackJobEnumerator;

			bool isOk = jobs.MoveNext();
			while (isOk)
			{
				InternalDoProcessJob(envelope, jobs.Current);
				isOk = jobs.MoveNext();
			}
		}

		/// <summary>
		/// Checks both rows and passes them straight on; unlike InternalProcessJobs, it does not
		/// load the envelope's jobs itself.
		/// </summary>
		protected virtual void InternalProcessJob(IOdinReadOnlyDataRow envelope, IOdinReadOnlyDataRow job)
		{
			IsStackInitialized();

			if (envelope == null)
			{
				throw new ArgumentNullException("envelope");
			}

			if (job == null)
			{
				throw new ArgumentNullException("job");
			}

			if (envelope.DataType != OdinDataRowType.Envelope)
			{
				throw new ArgumentException(SR.ErrorDataRowTypeEnvelope, "envelope");
			}

			if (job.DataType != OdinDataRowType.Job)
			{
				throw new ArgumentException(SR.ErrorDataRowTypeJob, "job");
			}

			TraceSource.TraceEvent(TraceEventType.Information, 10,
				SR.TraceInfoProcessEnvelopeJob(envelope.GetValue("ODE_ID"), job.GetValue("ODJ_ID")));

			InternalDoProcessJob(envelope, job);
		}

		/// <summary>
		/// Path for stacks without envelopes: a stack that has envelopes is rejected, so its jobs
		/// must go through the envelope-aware overloads, and null is passed as the envelope.
		/// </summary>
		protected virtual void InternalProcessJob(IOdinReadOnlyDataRow job)
		{
			IsStackInitialized();

			if (job.DataType != OdinDataRowType.Job)
			{
				throw new ArgumentException(SR.ErrorDataRowTypeJob);
			}

			TraceSource.TraceEvent(TraceEventType.Information, 10,
				SR.TraceInfoProcessJob(job.GetValue("ODJ_ID")));

			if ((HasEnvelopes))
			{
				throw new InvalidOperationException(SR.ErrorStackHasEnvelopesMethod);
			}

			InternalDoProcessJob(null, job);
		}

		/// <summary>
		/// Valid only for stacks with envelopes. Any failure, including the no-envelope case, goes
		/// through RaiseRuntimeException with updateStack true, which writes the error onto the
		/// stack before the exception is returned for throwing.
		/// </summary>
		public IEnumerator GetEnvelopeEnumerator()
		{
			try
			{
				TraceSource.TraceEvent(TraceEventType.Information, 10,
					SR.TraceInfoCreateEnvelopeEnumerator);

				IsStackInitialized();

				if (!HasEnvelopes)
				{
					throw new InvalidOperationException(SR.ErrorStackHasNoEnvelopes);
				}

				OdinStackEnvelopeEnumerator envelopes = CurrentStack.GetEnvelopeEnumerator();
				// Subscribing routes enumerator errors to Enumerator_ErrorHandler, which records
				// the error on the stack and throws.
				envelopes.Error += new OdinExceptionErrorEventHandler(Enumerator_ErrorHandler);
				return envelopes;
			}
			catch (Exception exception)
			{
				throw RaiseRuntimeException("EnvelopeEnumerator", exception.Message, true, exception);
			}
		}

		/// <summary>
		/// Enumerates the jobs the stack currently holds: those loaded by InternalStart for a stack
		/// without envelopes, or those of the envelope last passed to GetJobEnumerator(envelope).
		/// </summary>
		public IEnumerator GetJobEnumerator()
		{
			try
			{
				TraceSource.TraceEvent(TraceEventType.Information, 10,
					SR.TraceInfoCreateJobEnumerator);

				IsStackInitialized();

				OdinStackJobEnumerator jobs = CurrentStack.GetJobEnumerator();
				jobs.Error += new OdinExceptionErrorEventHandler(Enumerator_ErrorHandler);
				return jobs;
			}
			catch (Exception exception)
			{
				throw RaiseRuntimeException("JobEnumerator", exception.Message, true, exception);
			}
		}

		public IEnumerator GetJobEnumerator(IOdinReadOnlyDataRow envelope)
		{
			try
			{
				TraceSource.TraceEvent(TraceEventType.Information, 10,
					SR.TraceInfoCreateJobEnvEnumerator(envelope.GetValue("ODE_ID")));

				IsStackInitialized();

				if (envelope.DataType != OdinDataRowType.Envelope)
				{
					throw new ArgumentException(SR.ErrorDataRowTypeEnvelope);
				}

				string envelopeId = envelope.GetValue("ODE_ID");
				// The envelope's jobs are loaded into the stack before the enumerator is taken, so
				// the enumerator covers them.
				CurrentStack.LoadEnvelopeJobs(envelopeId);

				OdinStackJobEnumerator jobs = CurrentStack.GetJobEnumerator();
				jobs.Error += new OdinExceptionErrorEventHandler(Enumerator_ErrorHandler);
				return jobs;
			}
			catch (Exception exception)
			{
				throw RaiseRuntimeException("JobEnumerator", exception.Message, true, exception);
			}
		}


		/// <summary>
		/// Null until InternalStart has succeeded.
		/// </summary>
		protected virtual OdinStackContext Context
		{
			get { return fContext; }
		}

		#region Object Interface Members
		public bool HasEnvelopes
		{
			get { return InternalHasEnvelopes(); }
		}
		#endregion

	}
}
