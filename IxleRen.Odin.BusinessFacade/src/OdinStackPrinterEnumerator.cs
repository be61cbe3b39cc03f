using System;

namespace IxleRen.Odin.BusinessFacade
{
    /// <summary>
    /// An enumerator to enumerate all existing printer in a printstack.
    /// </summary>
    public class OdinStackPrinterEnumerator : IxleRen.Odin.Types.AbstractOdinBaseEnumerator
    {
        /// <summary>
        /// No change event is subscribed and no validation is done, so this enumerator is never
        /// invalidated by printer list changes.
        /// </summary>
        private OdinPrintStack fPrintStack;
        private int fCurrentIndex;

        /// <summary>
        /// Create a printer enumerator based on a odin printstack.
        /// </summary>
        /// <param name="printStack"></param>
        public OdinStackPrinterEnumerator(OdinPrintStack printStack)
        {
            // Unlike the other enumerators, a null printstack is accepted here and only fails on
            // the first MoveNext.
            fPrintStack = printStack;
            fCurrentIndex = -1;
        }

        /// <summary>
        /// Get a string of the current printername in the printstack's printer list using
        /// the current index to read the right entry.
        /// </summary>
        /// <returns>a printer name as string</returns>
        protected override object InternalGetCurrent()
        {
            // you cannot access the current one, if you are not enumerating
            if (fCurrentIndex == -1)
            {
                OnError(new InvalidOperationException(SR.ErrorEnumerationNotStarted("Printer")));
            }

            // you also cannot take the last one and beyond the array.
            else if (fCurrentIndex >= fPrintStack.PrinterList.Count)
            {
                // If OnError returns, the indexer below throws for an index at or past Count.
                OnError(new InvalidOperationException(SR.ErrorEnumerationEnded("Printer")));
            }

            // return the current printername in the printer list at the right index.
            return fPrintStack.PrinterList[fCurrentIndex];
        }

        /// <summary>
        /// Move to the next index in the printer list.
        /// </summary>
        /// <returns>success or failure flag.</returns>
        protected override bool InternalMoveNext()
        {
            // just next one.
            fCurrentIndex++;

            // check if the index has not reached the end of the printer list.
            return fCurrentIndex < fPrintStack.PrinterList.Count;
        }

        /// <summary>
        /// Brings back the index to default value -1
        /// </summary>
        protected override void InternalReset()
        {
            // just do it.
            fCurrentIndex = -1;
        }


        /// <summary>
        /// Returns a string with the current/actual printername
        /// </summary>
        public string Current
        {
            get
            {
                // Yields null rather than throwing when the list entry is not a string.
                return InternalGetCurrent() as string;
            }
        }
    }
}
