using System;
using System.Collections.Generic;
using IxleRen.Odin.Types;

namespace IxleRen.Odin.BusinessFacade
{
    /// <summary>
    /// An enumerator to enumerate all distinct email addresses of the jobs of one printer in a printstack.
    /// </summary>
    public class OdinStackMailEnumerator : AbstractOdinBaseEnumerator
    {
        private OdinPrintStack fPrintStack;
        private List<string> fEmailAddresses;
        private string fPrinterName;
        private int fCurrentIndex;

        /// <summary>
        /// Create an Enumerator to iterate all email addresses of the jobs in a printstack
        /// </summary>
        /// <param name="printStack">instance of the odin printstack</param>
        /// <param name="printerName">the printer name to be enumerated for that printer subset</param>
        public OdinStackMailEnumerator(OdinPrintStack printStack, string printerName)
        {
            if (printStack == null)
            {
                throw new ArgumentNullException("printStack");
            }
            fPrinterName = printerName;
            fPrintStack = printStack;
            fPrintStack.JobDataChange += new JobDataChangedEventHandler(JobDataChangedHandler);

            // The addresses are collected once, here; later job changes do not update the list but
            // only mark the enumerator invalid.
            fEmailAddresses = GetEmailAddresses(fPrintStack);
            fCurrentIndex = -1;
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
            // Setting IsInvalid makes every later VerifyEnumerator call reject MoveNext, Current
            // and Reset, so the cached address list can never be read after the stack changed.
            base.IsInvalid = true;
            // Stop listening and release the reference to the printstack.
            fPrintStack.JobDataChange -= new JobDataChangedEventHandler(JobDataChangedHandler);
            // Dropping the reference releases the printstack; nothing in this class reads
            // fPrintStack after construction, so no later call depends on it.
            fPrintStack = null;
        }
        #endregion

        /// <summary>
        /// Get the list of email addresses based on the current underlying data in the 
        /// printstack.
        /// </summary>
        /// <param name="printStack"></param>
        /// <returns>A List of Strings as the result.</returns>
        private List<string> GetEmailAddresses(OdinPrintStack printStack)
        {
            List<string> adresses = new List<string>();

            for (int i = 0; i < printStack.JobCount; i++)
            {
                JobDataRow job = printStack.GetJobRow(i);

                // Printer names compare case-insensitively with invariant culture, so "HP1" and
                // "hp1" select the same jobs.
                if (String.Compare(fPrinterName, job.PrinterName, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                {

                    string address = job.EmailTo.ToLowerInvariant();

                    // A linear Contains keeps the first-seen order but costs a scan per job, so
                    // collecting is quadratic in the number of distinct addresses.
                    if (!adresses.Contains(address))
                    {
                        adresses.Add(address);
                    }
                }
            }
            return adresses;
        }

        /// <summary>
        /// Get current email address
        /// </summary>
        /// <returns></returns>
        protected override object InternalGetCurrent()
        {
            // verify the enumerator if the printstack has changed since enumeration!
            VerifyEnumerator();

            // you cannot access the current one, if you are not enumerating
            if (fCurrentIndex == -1)
            {
                // If OnError returns instead of throwing, indexing the list at -1 follows and
                // throws ArgumentOutOfRangeException.
                OnError(new InvalidOperationException(SR.ErrorEnumerationNotStarted("Mail")));
            }
            // you also cannot take the last one and beyond the array.
            else if (fCurrentIndex >= fEmailAddresses.Count)
            {
                OnError(new InvalidOperationException(SR.ErrorEnumerationEnded("Mail")));
            }
            // else get the next available email address
            return fEmailAddresses[fCurrentIndex];
        }

        /// <summary>
        /// move to the next email address.
        /// It can throw an exception if the enumerator has been changed while in enumeration.
        /// </summary>
        /// <returns>Boolean success or not.</returns>
        protected override bool InternalMoveNext()
        {
            // verify the enumerator if the printstack has changed since enumeration!
            VerifyEnumerator();

            // just do it.
            fCurrentIndex++;

            // return true or false;
            return fCurrentIndex < fEmailAddresses.Count;
        }

        /// <summary>
        /// Bring the index back to default.
        /// </summary>
        protected override void InternalReset()
        {
            // verify the enumerator if the printstack has changed since enumeration!
            VerifyEnumerator();

            // just do it.
            fCurrentIndex = -1;
        }

        /// <summary>
        /// Current email adress in enumeration
        /// </summary>
        public string Current 
        {
            get
            {
                return InternalGetCurrent() as string;
            }
        }
    }
}
