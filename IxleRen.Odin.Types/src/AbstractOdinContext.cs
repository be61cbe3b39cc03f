using System;

namespace IxleRen.Odin.Types
{
    /// <summary>
    /// base class for OdinContext implementations
    /// </summary>
    public abstract class AbstractOdinContext : IOdinExceptionErrorEvent
    {
        /// <summary>
        /// triggers the Error event for the passed exception if this.Error is not null. Otherwise the
        /// passed exception is thrown
        /// </summary>
        /// <param name="exception">the exception for the Error event or to be thrown</param>
        protected void OnError(Exception exception)
        {
            // With a subscriber attached the exception is only reported and execution continues in
            // the caller, so callers must not assume OnError never returns.
            if (Error != null)
            {
                Error(this, new OdinExceptionErrorEventArgs(exception));
            }
            else
            {
                // Rethrowing here resets the stack trace to this method, so the trace points at
                // OnError rather than where the exception was created.
                throw exception;
            }
        }

        /// <summary>
        /// the exception event handler associated to this object
        /// </summary>
        public event OdinExceptionErrorEventHandler Error;
    }
}
