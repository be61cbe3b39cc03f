using System;
using IxleRen.Odin.Types;
using IxleRen.Common.Types;

namespace IxleRen.Odin.BusinessFacade
{
    /// <summary>
    /// An enumerator to enumerate through the printstack and return all
    /// jobs within, optionally only those of one printer.
    /// Errors of the job rows are forwarded to the error handling of the base class.
    /// </summary>
    public class OdinPrintStackJobEnumerator : AbstractOdinBaseEnumerator
    {
        /// <summary>
        /// Unlike the other stack enumerators, this one never subscribes to JobDataChange, so it is
        /// never marked invalid; a job added or removed during enumeration shifts the indexes it
        /// walks.
        /// </summary>
        private OdinPrintStack fPrintStack;
        private string fPrinterName;
        /// <summary>
        /// Starts at -1, meaning before the first job; MoveNext advances it before the first read.
        /// </summary>
        private int fCurrentIndex;
        private OdinJobEnumType fJobEnumType;

        /// <summary>
        /// Create a printstack job enumerator
        /// </summary>
        /// <param name="printStack">the instance of the printstack</param>
        /// <param name="printerName">a printer name for that subset of jobs, if not the entire printstack job list</param>
        public OdinPrintStackJobEnumerator(OdinPrintStack printStack, string printerName)
            : this(printStack, printerName, OdinJobEnumType.All)
        {
        }

        /// <summary>
        /// Create a printstack job enumerator with an enumeration rule declared in the <seealso cref="OdinJobEnumType"/> struc.
        /// Waiting will enumerate only jobs of the given printer that are waiting or waiting to finish, but not paused.
        /// </summary>
        /// <param name="printStack">the instance of the printstack</param>
        /// <param name="printerName">a printer name for that subset of jobs, if not the entire printstack job list</param>
        /// <param name="enumType">the wanted enum type, declared in the <seealso cref="OdinJobEnumType"/> struct parameter</param>
        public OdinPrintStackJobEnumerator(OdinPrintStack printStack, string printerName, OdinJobEnumType enumType)
        {
            if (printStack == null)
            {
                throw new ArgumentNullException("printStack");
            }

            fPrintStack = printStack;
            fPrinterName = printerName;
            // -1 means enumeration has not started; InternalGetCurrent checks for exactly this
            // value.
            fCurrentIndex = -1;
            fJobEnumType = enumType;
        }

        #region event handler
        /// <summary>
        /// Routes an error raised by a job row into this enumerator's own error handling, so it
        /// reaches the auditing path of the base class.
        /// </summary>
        private void OdinDataRowErrorHandler(object sender, OdinExceptionErrorEventArgs e)
        {
            base.OnError(e.Exception);
        }
        #endregion

        /// <summary>
        /// Get the current item to be taken 
        /// </summary>
        /// <returns></returns>
        protected override object InternalGetCurrent()
        {
            // you cannot access the current one, if you are not enumerating
            if (fCurrentIndex == -1)
            {
                // Whether this stops the call depends on OnError; if it returns, the following
                // GetJobRow runs with index -1.
                OnError(new InvalidOperationException(SR.ErrorEnumerationNotStarted("PrintStackJob")));
            }

            // you also cannot take the last one and beyond the array.
            else if (fCurrentIndex >= fPrintStack.JobCount)
            {
                OnError(new InvalidOperationException(SR.ErrorEnumerationEnded("PrintStackJob")));
            }

            // else get the next available JobDataRow
            JobDataRow job = fPrintStack.GetJobRow(fCurrentIndex);

            // if the current one has an error we need to catch it and pass to the auditing stack.
            IOdinExceptionErrorEvent ex = job as IOdinExceptionErrorEvent;

            // did we find the error? then catch it here and pass it to the method of this class.
            if (ex != null)
            {
                // A handler is added each time Current is read, so reading the same row twice
                // subscribes twice and one row error is then reported twice.
                ex.Error += new OdinExceptionErrorEventHandler(OdinDataRowErrorHandler);
            }

            return job;
        }

        /// <summary>
        /// Methode to move to the next item for enumeration.
        /// Preventing to enumerate if the item contains errors or the list is ended
        /// </summary>
        /// <returns>Indicates if the move to the next item is successful.</returns>
        protected override bool InternalMoveNext()
        {
            // if we searal move within the array, we need to check, that we are only entering the array we need
            // eg. we want to enumerat for a specific printer/printername in the stack,
            // but this printer didn't own the active jobs.

            // search until we have another printer entry or have reached the end of array.
            while (++fCurrentIndex < fPrintStack.JobCount)
            {
                // The row is fetched on every step because the filter below needs its printer name
                // and state.
                JobDataRow job = fPrintStack.GetJobRow(fCurrentIndex);

                // without a printer name every job is taken
                if (String.IsNullOrEmpty(fPrinterName))
                {
                    // A null or empty printer name disables all filtering, so every job counts,
                    // whatever the enum type.
                    break;
                }

                // if the printername of the printstack job is the wanted printer, then break the loop
                if (String.Compare(fPrinterName, job.PrinterName, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    // if the enumtype is not all, we have to check if the job is also in that wanted state
                    // waiting will show jobs in waiting or waitingToFinish, but not paused jobs
                    if (fJobEnumType == OdinJobEnumType.Waiting)
                    {
                        // Only Waiting and WaitingToFinish pass; a paused job of the same printer
                        // is skipped and the loop goes on to the next index.
                        if (job.State == OdinJobState.OdinJobWaiting ||
                            job.State == OdinJobState.OdinJobWaitingToFinish)
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            // When no later job matches, the loop leaves the index at JobCount, so the result is
            // false and Current reports the ended enumeration.
            return fCurrentIndex < fPrintStack.JobCount;
        }

        /// <summary>
        /// Reset the enumeration.
        /// </summary>
        protected override void InternalReset()
        {
            fCurrentIndex = -1;
        }

        /// <summary>
        /// Returns the current job as <seealso cref="IOdinReadOnlyDataRow"/>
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
