/*
 * Implements ITraceSource by passing each call to one System.Diagnostics.TraceSource named at
 * construction. Most methods forward unchanged, while TraceDuration and TraceVerbose fix the event
 * type or id. ForceTraceInformation writes to the listeners directly, and SetDebugLogfileName
 * attaches or replaces one extra file listener held in fDebugListener.
 */
using System;
using System.Diagnostics;
using IxleRen.Common.Types;

namespace IxleRen.Common.SystemFramework
{
    /// <summary>
    /// ITraceSource over a System.Diagnostics.TraceSource; its switch and listeners come from the
    /// system.diagnostics section of the program's configuration file.
    /// </summary>
    public class IxleRenTraceSource : ITraceSource
    {
        private readonly TraceSource fTraceSource;
        /// <summary>
        /// The file listener added by SetDebugLogfileName, null while none is attached; it is the
        /// only listener that method removes or closes.
        /// </summary>
        private TextWriterTraceListener fDebugListener;

        public IxleRenTraceSource(string name)
        {
            fTraceSource = new TraceSource(name);
        }

        public string Name
        {
            get { return fTraceSource.Name; }
        }

        public SourceLevels Level
        {
            get { return fTraceSource.Switch.Level; }
            // Setting the level changes the switch this source uses, and with it what ShouldTrace
            // and the trace methods let through.
            set { fTraceSource.Switch.Level = value; }
        }

        public bool ShouldTrace(TraceEventType eventType)
        {
            return fTraceSource.Switch.ShouldTrace(eventType);
        }

        public void Close()
        {
            fTraceSource.Close();
        }

        public void Flush()
        {
            fTraceSource.Flush();
        }

        public void TraceEvent(TraceEventType eventType, int id)
        {
            fTraceSource.TraceEvent(eventType, id);
        }

        public void TraceEvent(TraceEventType eventType, int id, string message)
        {
            fTraceSource.TraceEvent(eventType, id, message);
        }

        public void TraceEvent(TraceEventType eventType, int id, string format, params object[] args)
        {
            fTraceSource.TraceEvent(eventType, id, format, args);
        }

        public void TraceData(TraceEventType eventType, int id, params object[] data)
        {
            fTraceSource.TraceData(eventType, id, data);
        }

        public void TraceData(TraceEventType eventType, int id, object data)
        {
            fTraceSource.TraceData(eventType, id, data);
        }

        public void TraceInformation(string format, params object[] args)
        {
            fTraceSource.TraceInformation(format, args);
        }

        public void TraceDuration(long elapsedMilliseconds, string message)
        {
            TraceDuration(elapsedMilliseconds, message, TraceEventType.Verbose);
        }

        public void TraceDuration(long elapsedMilliseconds, string message, TraceEventType eventType)
        {
            // Uses event id 0. For example, message "Load" with 120 gives "Load (120 ms)", at
            // Verbose unless another event type is passed.
            fTraceSource.TraceEvent(eventType, 0, "{0} ({1} ms)", message, elapsedMilliseconds);
        }

        /// <summary>
        /// Writes the information to every listener, whatever the source's level.
        /// </summary>
        public void ForceTraceInformation(string format, params object[] args)
        {
            // Without arguments the format is taken as the message itself, so braces in it are not
            // parsed.
            var message = args == null || args.Length == 0 ? format : string.Format(format, args);
            foreach (TraceListener listener in fTraceSource.Listeners)
            {
                // Calling each listener directly skips the source's switch, so the text is written
                // even when Level would filter Information out.
                listener.TraceEvent(new TraceEventCache(), Name, TraceEventType.Information, 0, message);
            }
        }

        public void TraceVerbose(int id, string msg)
        {
            fTraceSource.TraceEvent(TraceEventType.Verbose, id, msg);
        }

        public void TraceVerbose(string msg)
        {
            TraceVerbose(0, msg);
        }

        public void SetDebugLogfileName(string fullLogfileName)
        {
            // An earlier debug listener is taken off the source and closed first, so this method
            // keeps at most one log file open.
            if (fDebugListener != null)
            {
                fTraceSource.Listeners.Remove(fDebugListener);
                fDebugListener.Close();
                fDebugListener = null;
            }
            // A null or empty name only removes the current debug listener.
            if (!String.IsNullOrEmpty(fullLogfileName))
            {
                fDebugListener = new TextWriterTraceListener(fullLogfileName);
                fTraceSource.Listeners.Add(fDebugListener);
                // While Trace.AutoFlush is set, TraceSource flushes each listener after every
                // event; the setting is process-wide and stays true even after the listener is
                // removed later.
                Trace.AutoFlush = true;
            }
        }
    }
}
