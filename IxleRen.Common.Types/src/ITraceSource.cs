using System.Diagnostics;

namespace IxleRen.Common.Types
{
    /// <summary>
    /// Abstraction over a named trace source whose Level decides which events are written.
    /// </summary>
    public interface ITraceSource
    {
        string Name { get; }

        SourceLevels Level { get; set; }

        /// <summary>
        /// Lets callers skip building costly messages when the event type is filtered out by Level.
        /// </summary>
        bool ShouldTrace(TraceEventType eventType);

        void Close();

        /// <summary>
        /// Flush any internally buffered messages and mark the log as checkpoint. Does result in flushing to disk/network depending on the TraceListener in use.
        /// </summary>
        void Flush();

        /// <summary>
        /// Causes a trace of the given event type when the trace source is configured for it.
        /// </summary>
        void TraceEvent(TraceEventType eventType, int id);

        /// <summary>
        /// Causes a trace of the given event type and message when the trace source is configured for it.
        /// </summary>
        void TraceEvent(TraceEventType eventType, int id, string message);

        /// <summary>
        /// Causes a trace of the given event type and format when the trace source is configured for it.
        /// </summary>
        void TraceEvent(TraceEventType eventType, int id, string format, params object[] args);

        /// <summary>
        /// Causes a trace of the given event type and data when the trace source is configured for it.
        /// </summary>
        void TraceData(TraceEventType eventType, int id, params object[] data);

        /// <summary>
        /// Causes a trace of the given event type and data when the trace source is configured for it.
        /// </summary>
        void TraceData(TraceEventType eventType, int id, object data);

        /// <summary>
        /// Causes a trace of informationlevels.
        /// </summary>
        void TraceInformation(string format, params object[] args);

        /// <summary>
        /// Causes a trace of duration.
        /// </summary>
        void TraceDuration(long elapsedMilliseconds, string message);

        /// <summary>
        /// Causes a trace of duration.
        /// </summary>
        void TraceDuration(long elapsedMilliseconds, string message, TraceEventType eventType);

        /// <summary>
        /// Causes a trace of the Information event type when the trace source is configured for it.
        /// </summary>
        void ForceTraceInformation(string format, params object[] args);

        /// <summary>
        /// Verbose overloads without an event type; the id-less form leaves the id to the
        /// implementation.
        /// </summary>
        void TraceVerbose(int id, string msg);

        void TraceVerbose(string msg);
        
        /// <summary>
        /// Sets the debug logfilename for dynamic log directory selection
        /// </summary>
        /// <param name="fullLogfileName"></param>
        void SetDebugLogfileName(string fullLogfileName);
    }
}
