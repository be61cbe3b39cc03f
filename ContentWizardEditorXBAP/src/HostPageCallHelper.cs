using System;
using System.Windows.Threading;

namespace ContentWizardEditorXBAP
{
    /// <summary>
    /// Turns a call to the client-side page, whose result arrives later through Invoke, into a
    /// call that returns the result. While waiting it keeps the dispatcher running, so the
    /// page's callback, which comes in on the same thread, is delivered.
    /// </summary>
    public class HostPageCallHelper<T>
    {
        private DispatcherFrame _frame;
        private bool _done;
        private T _result;
        private Exception _error;

        public T Execute(Action call)
        {
            _done = false;
            _error = null;
            _frame = new DispatcherFrame();
            call();
            if (!_done)
            {
                Dispatcher.PushFrame(_frame);
            }
            if (_error != null)
            {
                throw _error;
            }
            return _result;
        }

        /// <summary>
        /// Completes the running Execute with the result that getResult reads from the page's
        /// data, or with an error when the page reports one.
        /// </summary>
        public void Invoke(bool isError, Func<T> getResult)
        {
            try
            {
                if (isError)
                {
                    _error = new InvalidOperationException("The host page reported an error.");
                }
                else
                {
                    _result = getResult();
                }
            }
            catch (Exception exception)
            {
                _error = exception;
            }
            _done = true;
            if (_frame != null)
            {
                _frame.Continue = false;
            }
        }
    }
}
