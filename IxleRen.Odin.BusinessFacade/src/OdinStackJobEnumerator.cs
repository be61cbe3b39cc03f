using System;
using IxleRen.Odin.Types;
using IxleRen.Common.Types;

namespace IxleRen.Odin.BusinessFacade
{
    /// <summary>
    /// An enumerator to enumerate all jobs in a stack.
    /// </summary>
    public class OdinStackJobEnumerator : AbstractOdinBaseEnumerator
    {
        private OdinStack fStack;
        private int fCurrentIndex;

        /// <summary>
        /// Create a jobenumerator with the odin stack
        /// </summary>
        /// <param name="stack"></param>
        public OdinStackJobEnumerator(OdinStack stack)
        {

            if (stack == null)
            {
                throw new ArgumentNullException("stack");
            }

            fStack = stack;
            // Any job data change invalidates this enumerator, since it indexes the live job list.
            fStack.JobDataChange += new JobDataChangedEventHandler(JobDataChangedHandler);
            fCurrentIndex = -1;
        }

        #region event handler
        /// <summary>
        /// Detect if the underlaying stack's job data changes.
        /// if so set the enumerator inactive.
        /// </summary>
        /// <param name="stack"></param>
        /// <param name="e"></param>
        private void JobDataChangedHandler(OdinStack stack, EventArgs e)
        {
            base.IsInvalid = true;
            // Stop listening and release the reference to the stack.
            fStack.JobDataChange -= new JobDataChangedEventHandler(JobDataChangedHandler);
            // The reference is cleared only after unsubscribing, because the removal needs fStack.
            fStack = null;
        }

        /// <summary>
        /// forward the passed exception to the base class on error.
        /// </summary>
        /// <param name="sender">the sender of the exception</param>
        /// <param name="e">the exception args</param>
        private void OdinDataRowErrorHandler(object sender, OdinExceptionErrorEventArgs e)
        {
            base.OnError(e.Exception);
        }
        #endregion

        /// <summary>
        /// Get the actual job in enumeration result.
        /// This will also forward an error to the next level to pass it to the
        /// auditing stack, in case of problems while accessing.
        /// </summary>
        /// <returns>a jobdatarow as object</returns>
        protected override object InternalGetCurrent()
        {
            // verify the enumerator if the stack has changed since enumeration!
            VerifyEnumerator();

            // you cannot access the current one, if you are not enumerating
            if (fCurrentIndex == -1)
            {
                OnError(new InvalidOperationException(SR.ErrorEnumerationNotStarted("Job")));
            }

            // you also cannot take the last one and beyond the array.
            else if (fCurrentIndex >= fStack.JobCount)
            {
                OnError(new InvalidOperationException(SR.ErrorEnumerationEnded("Job")));
            }

            // else get the next available JobDataRow
            JobDataRow job = fStack.GetJobRow(fCurrentIndex);

            // if the current one has an error we need to catch it and pass to the auditing stack.
            IOdinExceptionErrorEvent ex = job as IOdinExceptionErrorEvent;

            // did we find the error? then catch it here and pass it to the method of this class.
            if (ex != null)
            {
                // Row errors reach OnError through this subscription; it is repeated on every read
                // of Current for the same row.
                ex.Error += new OdinExceptionErrorEventHandler(OdinDataRowErrorHandler);
            }

            return job;
        }

        /// <summary>
        /// Shift forward to the next job.
        /// </summary>
        /// <returns>success or failure flag for last entry on enumerator.</returns>
        protected override bool InternalMoveNext()
        {
            // verify the enumerator if the stack has changed since enumeration!
            VerifyEnumerator();

            fCurrentIndex++;

            // Counts are taken live; e.g. with 3 jobs, indexes 0, 1 and 2 succeed and the fourth
            // call returns false.
            return fCurrentIndex < fStack.JobCount;
        }

        /// <summary>
        /// Resets the actual enumeration process to defaults.
        /// </summary>
        protected override void InternalReset()
        {
            // verify the enumerator if the stack has changed since enumeration!
            VerifyEnumerator();

            fCurrentIndex = -1;
        }

        /// <summary>
        /// Current read only job row.
        /// </summary>
        public IOdinReadOnlyDataRow Current
        {
            get
            {
                return InternalGetCurrent() as IOdinReadOnlyDataRow;
            }
        }
    }
}
