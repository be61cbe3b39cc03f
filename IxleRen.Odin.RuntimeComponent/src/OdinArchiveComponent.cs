/*
 * Runs each job of a stack that is flagged for archiving through the "OnArchive" repository script
 * and records on the job whether that worked. For each job, the envelope and job are placed on the
 * shared archive context before the script runs. The job's IsArchived flag is then saved as true
 * on success, or as false on failure before the exception is rethrown. The public ArchiveJobs and
 * ArchiveJob methods hand off to the base job processing and wrap any failure in a runtime
 * exception. The before-stack script runs after the base start, and a stack updated without error
 * gets a last-archived time and message text.
 */
using System;
using IxleRen.Odin.Types;
using IxleRen.Odin.BusinessFacade;
using IxleRen.Common.Types;

namespace IxleRen.Odin.RuntimeComponent
{
    public class OdinArchiveComponent : AbstractOdinRuntimeHostCustomBase
    {
        /// <summary>
        /// Repository reference of the script run once for every job flagged for archiving.
        /// </summary>
        private RepositoryReference fOnArchive;
        public OdinArchiveComponent(RepositoryReference dbAlias,
                                    string stackSelect,
                                    int nextStackType,
                                    RepositoryReference archive,
                                    RepositoryReference onBeforeStack,
                                    RepositoryReference onAfterStack)
            : base(dbAlias, stackSelect, nextStackType, onBeforeStack, onAfterStack)
        {
            fOnArchive = archive;
        }
        protected override string ExceptionCategory
        {
            get { return "OdinArchive"; }
        }
        protected override int InternalStackType
        {
            // Fixed stack type reported to the base class for stacks this component handles.
            get { return 50; }
        }
        protected OdinArchiveContext Context
        {
            // The as-cast yields null if the base context is not an OdinArchiveContext, but
            // InternalCreateContext always creates one.
            get { return base.Context as OdinArchiveContext; }
        }
        protected override void InternalUpdateStack(OdinStack stack, bool hasError)
        {
            // The base update runs first, and the archive stamp is added only when there was no
            // error; it is written to CurrentStack rather than the stack argument.
            base.InternalUpdateStack(stack, hasError);
            if (!hasError)
            {
                CurrentStack.LastArchived = DateTime.Now;
                CurrentStack.MessageText = SR.MessageTextArchive;
            }
        }

        protected override void InternalStart()
        {
            base.InternalStart();
            // Runs after the base start so that the stack and its context exist when the
            // before-stack script reads them.
            ExecuteSkript("OnBeforeStack", fOnBeforeStackScript, Context);
        }

        protected override void InternalDoProcessJob(IOdinReadOnlyDataRow envelope, IOdinReadOnlyDataRow job)
        {
            // Precondition: the job must be a JobDataRow, because the next line dereferences the
            // cast result.
            JobDataRow lJob = job as JobDataRow;
            // Jobs not flagged for archiving are passed over without being saved or changed.
            if (lJob.ToArchive == true)
            {
                try
                {
                    // The as-casts give the script null for any row that does not also implement
                    // IOdinDataRow.
                    Context.CurrentEnvelope = envelope as IOdinDataRow;
                    Context.CurrentJob      = job      as IOdinDataRow;
                    ExecuteSkript("OnArchive", fOnArchive, Context);
                    // IsArchived is set only after the script has returned without throwing.
                    lJob.IsArchived         = true;
                    CurrentStack.SaveJob(lJob);
                }
                catch
                {
                    // On failure the job is saved with IsArchived false, and `throw;` rethrows the
                    // original exception with its stack trace intact.
                    lJob.IsArchived         = false;
                    CurrentStack.SaveJob(lJob);
                    throw;
                }
            }
        }

        protected override OdinStackContext InternalCreateContext()
        {
            // The context is built on the current stack's data row with its other two arguments
            // null; envelope and job are filled in for each job.
            return new OdinArchiveContext(CurrentStack.StackDataRow, null, null);
        }

        public void ArchiveJobs(IOdinReadOnlyDataRow envelope)
        {
            try
            {
                base.InternalProcessJobs(envelope);
            }
            catch (Exception E)
            {
                // Any failure while processing the envelope's jobs is wrapped with the
                // "ArchiveJobsError" key and the inner exception is kept.
                throw this.RaiseRuntimeException("ArchiveJobsError", SR.ErrorArchiveJobs(E.Message), true, E);
            }
        }

        public void ArchiveJob(IOdinReadOnlyDataRow envelope, IOdinReadOnlyDataRow job)
        {
            try
            {
                base.InternalProcessJob(envelope, job);
            }
            catch (Exception E)
            {
                // The error text includes the job's ODJ_ID value so the failing job can be
                // identified.
                throw this.RaiseRuntimeException("ArchiveJobError", SR.ErrorArchiveJob(job.GetValue("ODJ_ID"), E.Message), true, E);
            }
        }

        /// <summary>
        /// Overload without an envelope, handed to the matching base single-job method.
        /// </summary>
        public void ArchiveJob(IOdinReadOnlyDataRow job)
        {
            try
            {
                base.InternalProcessJob(job);
            }
            catch (Exception E)
            {
                throw this.RaiseRuntimeException("ArchiveJobError", SR.ErrorArchiveJob(job.GetValue("ODJ_ID"), E.Message), true, E);
            }
        }
    }
}
