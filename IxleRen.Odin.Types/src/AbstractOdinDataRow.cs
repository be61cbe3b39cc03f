using System;
using IxleRen.Common.Types;


namespace IxleRen.Odin.Types
{
    /// <summary>
    /// base class for Odin Data Rows
    /// </summary>
    public abstract class AbstractOdinDataRow : IOdinExceptionErrorEvent
    {
        /// <summary>
        /// triggers the Error event for the passed exception if this.Error is not null. Otherwise the
        /// passed exception is thrown
        /// </summary>
        /// <param name="exception"></param>
        protected void OnError(Exception exception)
        {
            // When a handler is subscribed the exception is swallowed after notification and the
            // caller keeps running past this call.
            if (Error != null)
            {
                Error(this, new OdinExceptionErrorEventArgs(exception));
            }
            else
            {
                // Without subscribers the error surfaces as an ordinary throw from this method.
                throw exception;
            }
        }
        
        /// <summary>
        /// the event handler for this object
        /// </summary>
        public event OdinExceptionErrorEventHandler Error;
    }
}
