using System;
using System.Collections;
using IxleRen.Common.Types;


namespace IxleRen.Odin.Types
{
    /// <summary>
    /// Provide cache information about the current stack processed by Odin's engine.
    /// </summary>
    public class OdinStackContext : AbstractOdinContext, IOdinStackContext, IOdinStackErrorContext
    {
        /// <summary>
        /// Each of the three cached rows may stay null; HasData reports which ones are set.
        /// </summary>
        private IOdinDataRow fCurrentStack;
        private IOdinDataRow fCurrentEnvelope;
        private IOdinDataRow fCurrentJob;
        private string fLastErrorMessage;

        /// <summary>
        /// Constructor
        /// </summary>
        public OdinStackContext()
        {
            // Starts as empty rather than null, so readers of the error context get a string
            // before any error is recorded.
            fLastErrorMessage = string.Empty;
        }

        /// <summary>
        /// Constructor with all 3 data rows.
        /// </summary>
        /// <param name="stack">
        /// Stack data row.
        /// </param>
        /// <param name="envelope">
        /// Envelope data row.
        /// </param>
        /// <param name="job">
        /// Job data row.
        /// </param>
        public OdinStackContext(IOdinDataRow stack, IOdinDataRow envelope, IOdinDataRow job) : this()
        {
            // Goes through SetDataRow rather than the fields so that each row's Error event is
            // also forwarded by this context.
            SetDataRow(stack, OdinDataRowType.odsnStack);
            SetDataRow(envelope, OdinDataRowType.odsnEnvelope);
            SetDataRow(job, OdinDataRowType.odsnJob);
        }

        /// <summary>
        /// Set data row and attach error handler (if supported).
        /// </summary>
        /// <param name="dataRow">
        /// Data row object
        /// </param>
        /// <param name="rowType">
        /// Data row type (stack/envelope/job)
        /// </param>
        protected void SetDataRow(IOdinDataRow dataRow, OdinDataRowType rowType)
        {
            // A row type outside the three cases stores nothing, but the error hookup below still
            // runs for that row.
            switch (rowType)
            {
                case OdinDataRowType.odsnStack:
                    fCurrentStack = dataRow;
                    break;
                case OdinDataRowType.odsnEnvelope:
                    fCurrentEnvelope = dataRow;
                    break;
                case OdinDataRowType.odsnJob:
                    fCurrentJob = dataRow;
                    break;
            }

            // attach an error handler if supported
            IOdinExceptionErrorEvent eEvent = dataRow as IOdinExceptionErrorEvent;
            if (eEvent != null)
            {
                eEvent.Error += OdinDataRowErrorHandler;
            }
        }

        /// <summary>
        /// Called when IOdinDataRow instance propagates an error, in order to raise an
        /// error event in this class too.
        /// </summary>
        /// <param name="sender">
        /// Who is sending the error notification.
        /// </param>
        /// <param name="e">
        /// Error details.
        /// </param>
        private void OdinDataRowErrorHandler(object sender, OdinExceptionErrorEventArgs e)
        {
            // Re-raises the row's exception through this context's own Error event, so a listener
            // only needs to subscribe to the context.
            OnError(e.Exception);
        }

        /// <summary>
        /// Check if IOdinStackContext has the given Data row type too.
        /// </summary>
        /// <param name="dataType">
        /// Requested data row type.
        /// </param>
        /// <returns>
        /// True if a IOdinDataRow exists for the given data row type
        /// </returns>
        public bool HasData(OdinDataRowType dataType)
        {
            // Any other row type reports false instead of throwing.
            switch (dataType)
            {
                case OdinDataRowType.odsnStack:
                    return fCurrentStack != null;
                case OdinDataRowType.odsnEnvelope:
                    return fCurrentEnvelope != null;
                case OdinDataRowType.odsnJob:
                    return fCurrentJob != null;
                default:
                    return false;
            }
        }

        #region IOdinStackContext implementation
        IOdinReadOnlyDataRow IOdinStackContext.CurrentStack
        {
            get
            {
                // Through the interface, a missing row is replaced by a fresh, empty text row of
                // the matching type, so callers never get null. Values written to that placeholder
                // are not kept.
                if (CurrentStack == null)
                {
                    return new OdinTextDataRow(OdinDataRowType.odsnStack);
                }
                else
                {
                    return CurrentStack;
                }
            }
        }
        IOdinReadOnlyDataRow IOdinStackContext.CurrentEnvelope
        {
            get
            {
                if (CurrentEnvelope == null)
                {
                    // Same rule as CurrentStack: a new empty envelope row is returned on each call
                    // while no envelope is cached.
                    return new OdinTextDataRow(OdinDataRowType.odsnEnvelope);
                }
                else
                {
                    return CurrentEnvelope;
                }
            }
        }
        IOdinReadOnlyDataRow IOdinStackContext.CurrentJob
        {
            get 
            {
                if (CurrentJob == null)
                {
                    // Same rule as CurrentStack: a new empty job row is returned on each call
                    // while no job is cached.
                    return new OdinTextDataRow(OdinDataRowType.odsnJob);
                }
                else
                {
                    return CurrentJob;
                }
            }
        }
        bool IOdinStackContext.HasData(OdinDataRowType dataType)
        {
            return HasData(dataType);
        }
        #endregion IOdnStackContext implementation

        /// <summary>
        /// Cache of current stack.
        /// </summary>
        public IOdinDataRow CurrentStack
        {
            get { return fCurrentStack; }
            // Setters route through SetDataRow so a newly assigned row gets the error forwarding
            // too.
            set { SetDataRow(value, OdinDataRowType.odsnStack);}
        }

        /// <summary>
        /// Cache of current envelope.
        /// </summary>
        public IOdinDataRow CurrentEnvelope
        {
            get { return fCurrentEnvelope; }
            set { SetDataRow(value, OdinDataRowType.odsnEnvelope); }
        }

        /// <summary>
        /// Cache of current job.
        /// </summary>
        public IOdinDataRow CurrentJob
        {
            get { return fCurrentJob; }
            set { SetDataRow(value, OdinDataRowType.odsnJob); }
        }

        /// <summary>
        /// Cache last error message that occured during processing.
        /// </summary>
        public string LastErrorMessage
        {
            get { return fLastErrorMessage; }
            // Null is accepted here, so the empty-string start value is not guaranteed to last.
            set { fLastErrorMessage = value; }
        }
        string IOdinStackErrorContext.LastErrorMessage
        {
            get
            {
                return LastErrorMessage;
            }
        }
    }
}
