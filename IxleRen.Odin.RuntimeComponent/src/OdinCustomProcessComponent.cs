/*
 * Runs the "OnProcessData" script for each job of a stack whose type is set in the constructor or
 * through StackType. For each job, the envelope and job go onto the shared custom process context
 * before the script runs. The before-stack script runs after the base start, and the after-stack
 * script runs after the base end with envelope and job cleared. The public ProcessJobs and
 * ProcessJob methods wrap any failure in a runtime exception with the "ProcessJobError" key. A
 * stack updated without error gets message text that names its stack type.
 */
using System;
using IxleRen.Common.Types;
using IxleRen.Odin.Types;
using IxleRen.Odin.BusinessFacade;

namespace IxleRen.Odin.RuntimeComponent
{
    public class OdinCustomProcessComponent : AbstractOdinRuntimeHostCustomBase
    {
        /// <summary>
        /// Returned by InternalStackType, so changing it through StackType changes the type the
        /// base class uses.
        /// </summary>
        private int fStackType;
        private RepositoryReference fOnProcessDataScript;
        public OdinCustomProcessComponent(RepositoryReference dbAlias,
                                          string stackSelect,
                                          int stackType,
                                          int nextStackType,
                                          RepositoryReference onProcessData,
                                          RepositoryReference onBeforeStack,
                                          RepositoryReference onAfterStack)
            : base(dbAlias, stackSelect, nextStackType, onBeforeStack, onAfterStack)
        {
            fStackType = stackType;
            fOnProcessDataScript = onProcessData;
        }

        protected override void InternalDoProcessJob(IOdinReadOnlyDataRow envelope, IOdinReadOnlyDataRow job)
        {
            // The as-casts give the script null for any row that is only read-only; script
            // failures propagate with no flag saved on the job.
            Context.CurrentEnvelope = envelope as IOdinDataRow;
            Context.CurrentJob      = job      as IOdinDataRow;

            ExecuteSkript("OnProcessData", fOnProcessDataScript, Context);
        }

        protected override OdinStackContext InternalCreateContext()
        {
            // Built on the current stack's data row with its other two arguments null; envelope
            // and job are set for each job.
            return new OdinCustomProcessContext(CurrentStack.StackDataRow, null, null);
        }

        protected OdinCustomProcessContext Context
        {
            // Null if the base context is of another type, but InternalCreateContext always
            // creates an OdinCustomProcessContext.
            get { return base.Context as OdinCustomProcessContext; }
        }

        protected override string ExceptionCategory
        {
            get { return "OdinCustomProcess"; }
        }

        protected override int InternalStackType
        {
            get { return fStackType; }
        }

        protected override void InternalStart()
        {
            base.InternalStart();
            ExecuteSkript("OnBeforeStack", fOnBeforeStackScript, Context);
        }

        protected override void InternalEnd()
        {
            base.InternalEnd();
            // Cleared so that the after-stack script does not see the last processed job as
            // current.
            Context.CurrentEnvelope = null;
            Context.CurrentJob      = null;
            ExecuteSkript("OnAfterStack", fOnAfterStackScript, Context);
        }

        protected override void InternalUpdateStack(OdinStack stack, bool hasError)
        {
            base.InternalUpdateStack(stack, hasError);
            if (!hasError)
            {
                // Written to the stack argument, using the stack type the component holds at that
                // moment.
                stack.MessageText = SR.MessageTextCustomProcess(fStackType);
            }
        }

        public void ProcessJobs(IOdinReadOnlyDataRow envelope)
        {
            try
            {
                base.InternalProcessJobs(envelope);
            }
            catch (Exception E)
            {
                // All three entry points share this key and message, and the message does not
                // include the job's id.
                throw this.RaiseRuntimeException("ProcessJobError", SR.ErrorCustomProcessJob(E.Message), true, E);
            }
        }

        public void ProcessJob(IOdinReadOnlyDataRow envelope, IOdinReadOnlyDataRow job)
        {
            try
            {
                base.InternalProcessJob(envelope, job);
            }
            catch (Exception E)
            {
                throw this.RaiseRuntimeException("ProcessJobError", SR.ErrorCustomProcessJob(E.Message), true, E);
            }
        }

        public void ProcessJob(IOdinReadOnlyDataRow job)
        {
            try
            {
                // Overload without an envelope, handed to the matching base single-job method.
                base.InternalProcessJob(job);
            }
            catch (Exception E)
            {
                throw this.RaiseRuntimeException("ProcessJobError", SR.ErrorCustomProcessJob(E.Message), true, E);
            }
        }

        public int StackType
        {
            // The getter goes through InternalStackType while the setter writes the field
            // directly, and the new value applies wherever the base next reads the stack type.
            get { return InternalStackType; }
            set { fStackType = value; }
        }
    }
}
