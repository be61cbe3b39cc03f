using System;
using System.Threading;

namespace IxleRen.Common.Utils
{
    /// <summary>
    /// Counts outstanding work items and lets one caller wait for all of them. The count starts at
    /// 1 as a guard held by the creator, so the event cannot fire while items are still being
    /// added.
    /// </summary>
    public sealed class WorkItemObserver : IDisposable
    {
        /// <summary>
        /// Number of outstanding threads, initialized to 1
        /// </summary>
        private int fRemainingWorkItems = 1;

        /// <summary>
        /// Signalled when all work has completed
        /// </summary>
        private ManualResetEvent fDoneEvent = new ManualResetEvent(false);

        private bool fDisposed;

        /// <summary>
        /// Add a work item
        /// </summary>
        public void AddWorkItem()
        {
            // Call this before handing the item off. Otherwise a fast DoneWorkItem could drop the
            // count to zero early.
            Interlocked.Increment(ref fRemainingWorkItems);
        }

        /// <summary>
        /// Mark one work item as done
        /// </summary>
        public void DoneWorkItem()
        {
            // The event is set only on the exact transition to zero. Extra calls push the count
            // negative and never set it again.
            if (Interlocked.Decrement(ref fRemainingWorkItems) == 0)
            {
                fDoneEvent.Set();
            }
        }

        /// <summary>
        /// Wait until all work items have been marked complete
        /// </summary>
        public bool Join()
        {
            return Join(-1, false);
        }

        public bool Join(TimeSpan timespanTimeout, bool exitContext)
        {
            // Truncates to whole milliseconds. A negative TimeSpan other than -1 ms makes WaitOne
            // throw.
            return Join((int)timespanTimeout.TotalMilliseconds, exitContext);
        }

        public bool Join(int millisecondsTimeout, bool exitContext)
        {
            // Releases the creator's guard count. With no items added, this makes the count 0 and
            // Join returns at once.
            DoneWorkItem();     // Done with creating them; request callback when done.
            bool retVal = fDoneEvent.WaitOne(millisecondsTimeout, exitContext);
            if (retVal)
            {
                // After a successful wait the observer is re-armed with the guard, so it can be
                // used for another batch.
                fRemainingWorkItems = 1; // Reset for future work threads.
                fDoneEvent.Reset();
                return retVal;
            }
            else
            {
                // On timeout the guard is taken back, so the next Join can release it again
                // without underflowing the count.
                Interlocked.Increment(ref fRemainingWorkItems);
            }
            return retVal;
        }

        private void Cleanup()
        {
            if (fDoneEvent != null)
            {
                fDoneEvent.Close();
                fDoneEvent = null;
            }
        }

        // Destructor
        ~WorkItemObserver()
        {
            // Runs only if Dispose was never called; Dispose suppresses finalization.
            Cleanup();
        }

        /// <summary>
        /// Basically does the same as calling Dispose().
        /// It is used to satisfy the Using () functionality.
        /// </summary>
        public void Dispose()
        {
            if (!fDisposed)
            {
                Cleanup();
                fDisposed = true;
                GC.SuppressFinalize(this);
            }
        }
    }
}
