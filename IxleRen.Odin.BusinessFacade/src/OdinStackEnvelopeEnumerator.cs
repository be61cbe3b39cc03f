using System;
using IxleRen.Odin.Types;
using IxleRen.Common.Types;

namespace IxleRen.Odin.BusinessFacade
{
    /// <summary>
    /// An enumerator to enumerate all envelopes in a stack.
    /// </summary>
    public class OdinStackEnvelopeEnumerator : AbstractOdinBaseEnumerator
    {
        private OdinStack fStack;
        private int fCurrentIndex;

        /// <summary>
        /// Create an envelope enumerator with the odin stack
        /// </summary>
        /// <param name="stack"></param>
        public OdinStackEnvelopeEnumerator(OdinStack stack)
        {
            if (stack == null)
            {
                throw new ArgumentNullException("stack");
            }

            fStack = stack;
            // Only envelope changes invalidate this enumerator; job changes on the same stack do
            // not.
            fStack.EnvelopeDataChange += new EnvelopeDataChangedEventHandler(EnvelopeDataChangedHandler);
            fCurrentIndex = -1;
        }

        #region event handler
        /// <summary>
        /// Detect if the underlaying stack's envelope data changes.
        /// if so set the enumerator inactive.
        /// </summary>
        /// <param name="stack"></param>
        /// <param name="e"></param>
        private void EnvelopeDataChangedHandler(OdinStack stack, EventArgs e)
        {
            base.IsInvalid = true;
            // Stop listening and release the reference to the stack.
            fStack.EnvelopeDataChange -= new EnvelopeDataChangedEventHandler(EnvelopeDataChangedHandler);
            // After this, VerifyEnumerator is expected to reject every further call, since all
            // members below dereference fStack.
            fStack = null;
        }

        private void OdinDataRowErrorHandler(object sender, OdinExceptionErrorEventArgs e)
        {
            base.OnError(e.Exception);
        }
        #endregion

        /// <summary>
        /// Reads the envelope at the current index from the live stack, not from a snapshot.
        /// </summary>
        protected override object InternalGetCurrent()
        {
            // verify the enumerator if the stack has changed since enumeration!
            VerifyEnumerator();

            // you cannot access the current one, if you are not enumerating
            if (fCurrentIndex == -1)
            {
                OnError(new InvalidOperationException(SR.ErrorEnumerationNotStarted("Envelope")));
            }

            // you also cannot take the last one and beyond the array.
            else if (fCurrentIndex >= fStack.EnvelopeCount)
            {
                OnError(new InvalidOperationException(SR.ErrorEnumerationEnded("Envelope")));
            }

            // else get the next available EnvelopeDataRow
            EnvelopeDataRow envelope = fStack.GetEnvelopeRow(fCurrentIndex);

            // if the current one has an error we need to catch it and pass to the auditing stack.
            IOdinExceptionErrorEvent ex = envelope as IOdinExceptionErrorEvent;

            // did we find the error? then catch it here and pass it to the method of this class.
            if (ex != null)
            {
                // The subscription adds up with each read of the same envelope, so one error can
                // be forwarded more than once.
                ex.Error += new OdinExceptionErrorEventHandler(OdinDataRowErrorHandler);
            }

            return envelope;
        }

        /// <summary>
        /// Counts are read live from the stack on each step, which stays consistent only because
        /// any envelope change invalidates the enumerator first.
        /// </summary>
        protected override bool InternalMoveNext()
        {
            // verify the enumerator if the stack has changed since enumeration!
            VerifyEnumerator();

            fCurrentIndex++;

            return fCurrentIndex < fStack.EnvelopeCount;
        }

        protected override void InternalReset()
        {
            // verify the enumerator if the stack has changed since enumeration!
            VerifyEnumerator();

            fCurrentIndex = -1;
        }

        /// <summary>
        /// Current read only envelope row.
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
