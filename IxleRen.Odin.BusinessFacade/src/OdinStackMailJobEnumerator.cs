using System;
using System.Collections.Generic;
using IxleRen.Odin.Types;
using IxleRen.Common.Types;

namespace IxleRen.Odin.BusinessFacade
{
    /// <summary>
    /// An enumerator to enumerate all mail jobs in a printstack.
    /// It takes only mail jobs for enumeration.
    /// </summary>
    public class OdinStackMailJobEnumerator : AbstractOdinBaseEnumerator
    {
        private OdinPrintStack fPrintStack;
        private string fPrinterName;
        private string fEmailAdress;
        private int fCurrentIndex;
        private List<JobDataRow> fMailJobRows;

        /// <summary>
        /// Create a Job enumerator of email jobs which will be processed all in one piece for one
        /// given printer name and email adress.
        /// </summary>
        /// <param name="printStack">instance of the odin printstack</param>
        /// <param name="printerName">the printer name to be enumerated for that printer subset</param>
        /// <param name="emailAdress">the email address to enumerate all jobs.</param>
        public OdinStackMailJobEnumerator(OdinPrintStack printStack, string printerName, string emailAdress)
        {
            if (printStack == null)
            {
                throw new ArgumentNullException("printStack");
            }
            fPrinterName = printerName;
            fEmailAdress = emailAdress;
            fPrintStack = printStack;
            // Subscribe before building the list so that any change from now on marks the
            // enumerator invalid.
            fPrintStack.JobDataChange += new JobDataChangedEventHandler(JobDataChangedHandler);

            fCurrentIndex = -1;

            // The matching rows are taken once as a snapshot; the enumeration walks this list, not
            // the live stack.
            fMailJobRows = GetMailJobRows(printStack);
        }

        #region event handler
        /// <summary>
        /// Detect if the underlaying printstack's job data changes.
        /// if so set the enumerator inactive.
        /// </summary>
        /// <param name="stack"></param>
        /// <param name="e"></param>
        private void JobDataChangedHandler(OdinStack stack, EventArgs e)
        {
            base.IsInvalid = true;
            // Stop listening and release the reference to the printstack.
            fPrintStack.JobDataChange -= new JobDataChangedEventHandler(JobDataChangedHandler);
            // The handler unsubscribes itself, so it runs at most once per enumerator.
            fPrintStack = null;
        }
        #endregion

        /// <summary>
        /// Find all Mail jobs in the printstack regarding the printername and email adress.
        /// </summary>
        /// <param name="printStack">an instance of an odin printstack</param>
        /// <returns>a list of all available mail jobs</returns>
        private List<JobDataRow> GetMailJobRows(OdinPrintStack printStack)
        {
            List<JobDataRow> mails = new List<JobDataRow>();

            // the the subset of jobs with the printername for this enumerator
            foreach (JobDataRow job in printStack.GetJobsForPrinter(fPrinterName))
            {
                // Addresses compare case-insensitively, matching the lower-cased values
                // OdinStackMailEnumerator returns, so an address taken from there finds its jobs.
                if (String.Compare(job.EmailTo, fEmailAdress, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    mails.Add(job);
                }
            }
            return mails;
        }

        #region event handler
        /// <summary>
        /// Forwards an error of a mail job row to the base class error handling for auditing.
        /// </summary>
        private void OdinDataRowErrorHandler(object sender, OdinExceptionErrorEventArgs e)
        {
            base.OnError(e.Exception);
        }
        #endregion

        /// <summary>
        /// Get current job mail job in enumeration.
        /// </summary>
        /// <returns>current odin job(row)</returns>
        protected override object InternalGetCurrent()
        {
            // verify the enumerator if the printstack has changed since enumeration!
            VerifyEnumerator();

            // you cannot access the current one, if you are not enumerating
            if (fCurrentIndex == -1)
            {
                OnError(new InvalidOperationException(SR.ErrorEnumerationNotStarted("MailJob")));
            }

            // you also cannot take the last one and beyond the array.
            else if (fCurrentIndex >= fMailJobRows.Count)
            {
                OnError(new InvalidOperationException(SR.ErrorEnumerationEnded("MailJob")));
            }

            // else get the next available JobDataRow
            JobDataRow envelope = fMailJobRows[fCurrentIndex];

            // if the current one has an error we need to catch it and pass to the auditing stack.
            IOdinExceptionErrorEvent ex = envelope as IOdinExceptionErrorEvent;

            // did we find the error? then catch it here and pass it to the method of this class.
            if (ex != null)
            {
                // Each read of Current adds another handler to the same row, so repeated reads
                // repeat the error forwarding.
                ex.Error += new OdinExceptionErrorEventHandler(OdinDataRowErrorHandler);
            }
            return envelope;
        }

        /// <summary>
        /// Moves to the next item if avaiable.
        /// </summary>
        /// <returns></returns>
        protected override bool InternalMoveNext()
        {
            // verify the enumerator if the printstack has changed since enumeration!
            VerifyEnumerator();

            fCurrentIndex++;

            // An empty snapshot makes the first MoveNext return false.
            return fCurrentIndex < fMailJobRows.Count;
        }

        /// <summary>
        /// Reset the index to the originated value
        /// </summary>
        protected override void InternalReset()
        {
            // verify the enumerator if the printstack has changed since enumeration!
            VerifyEnumerator();

            fCurrentIndex = -1;
        }

        /// <summary>
        /// Get current job mail job in enumeration.
        /// </summary>
        /// <returns>current odin job(row) as <seealso cref="IOdinReadOnlyDataRow"/></returns>
        public IOdinReadOnlyDataRow Current
        {
            get
            {
                return InternalGetCurrent() as IOdinReadOnlyDataRow;
            }
        }
    }
}
