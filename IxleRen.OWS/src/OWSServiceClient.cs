/*
 * Wraps a lazily created IOWSService channel and forwards each interface call to it, returning the
 * service's int status together with its out strings. The Channel property builds the channel on
 * first use. It first makes sure a shared generic security token exists, then creates the channel
 * for EndPoint, hooks its Faulted event so a faulted channel is dropped, and passes the current
 * principal's user to the service. Each forwarding method catches a MessageSecurityException from
 * its first attempt, writes a verbose trace line and calls once more through Channel; an exception
 * from that second attempt reaches the caller. Dispose, or the finalizer if Dispose never ran,
 * closes the held channel through Cleanup.
 */
using IxleRen.Common.SystemFramework;
using IxleRen.Common.Types;
using IxleRen.Security.Types;
using System;
using System.Diagnostics;
using System.Security.Principal;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using System.Threading;

namespace IxleRen.OWS
{
    /// <summary>
    /// Implements IOWSService itself, so callers can use it wherever the service contract is
    /// expected. Every member except SetClientUser passes straight through to Channel. One channel
    /// is held at a time in _channel, and the instance should be disposed to close it.
    /// </summary>
    public class OWSServiceClient : IOWSService, IDisposable
    {
        #region private fields

        /// <summary>
        /// Set only by the endpoint constructor and null with the parameterless one. It is read
        /// through the overridable EndPoint property, and only at the moment a new channel is
        /// created.
        /// </summary>
        private readonly string _endPoint;
        /// <summary>
        /// The current channel, or null before first use, after Cleanup, or after OnChannelFaulted
        /// ran. A null value makes the next read of Channel build and configure a new channel.
        /// </summary>
        private IOWSService _channel;
		/// <summary>
		/// Read and written only by Dispose, where it makes repeated calls close the channel just
		/// once. Channel and the forwarding methods do not consult it.
		/// </summary>
		private bool _isDisposed;
        /// <summary>
        /// Passed as the client name to SR.ChannelReconnect in every retry trace line, so all
        /// reconnect messages from this class carry the same name.
        /// </summary>
        private const string ServiceClientName = "OwsClient";
        /// <summary>
        /// Stays null until the first trace line is written, then holds the instance cached by the
        /// TraceSource property.
        /// </summary>
        private ITraceSource _traceSource;

        #endregion

        #region properties

        /// <summary>
        /// Used only for the retry traces and the client-user messages, so a client whose calls
        /// never fail may never create a trace source.
        /// </summary>
        private ITraceSource TraceSource
        {
            // On the first read the ?? assignment fetches the source from
            // CalvetroTraceSourceFactory under a fixed name and stores it in _traceSource. Later
            // reads return that cached instance without calling the factory again.
            get { return _traceSource ?? (_traceSource = CalvetroTraceSourceFactory.GetTraceSource("odin")); }
        }

        #endregion

        #region constructor / destructor

        /// <summary>
        /// Leaves _endPoint null, so channels are created with a null EndPoint unless a subclass
        /// overrides EndPoint.
        /// </summary>
        public OWSServiceClient()
        { }

        /// <summary>
        /// Nothing is validated or connected here; the endpoint is first used when Channel is read.
        /// </summary>
        public OWSServiceClient(string endpoint)
        {
            // Stored as given, including null or an empty string.
            _endPoint = endpoint;
        }

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization after
        /// its own Cleanup.
        /// </summary>
        ~OWSServiceClient()
        {
            Cleanup();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Closes the held channel through SecurityTokenClientUtil and clears the field. With no
        /// channel it does nothing, so Dispose and the finalizer can both reach it without a second
        /// close.
        /// </summary>
        private void Cleanup()
        {
            if (_channel != null)
            {
                SecurityTokenClientUtil.CloseServiceChannel<IOWSService>(_channel);
                // Clearing the field keeps a later Cleanup from closing the same channel twice,
                // and it makes a later read of Channel build a new one.
                _channel = null;
            }
        }

        #endregion

        #region IOWSServiceClient Implementierung

        /// <summary>
        /// Returns the service's ping string. Like every forwarding method it reads Channel, so the
        /// first call on an instance also creates the channel and sends the client user.
        /// </summary>
        public string Ping()
        {
            // Only the first attempt is guarded. A MessageSecurityException leads to one retry,
            // and any other exception type leaves the method at once.
            try
            {
                // Aufruf des OWS
                return Channel.Ping();
            }
            catch (MessageSecurityException msex)
            {
                // Writes the exception message at Verbose level with event id -1 before retrying,
                // so the first failure is recorded even when the retry succeeds.
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                // The retry reads Channel again. If OnChannelFaulted has cleared _channel, a new
                // channel with a freshly set client user is built; otherwise the same channel is
                // reused. An exception here is not caught.
                return Channel.Ping();
            }
        }

        /// <summary>
        /// Same one-retry pattern as Ping with no arguments; the returned string comes straight
        /// from whichever attempt completes.
        /// </summary>
        public string CheckInstallation()
        {
            try
            {
                // Aufruf des OWS
                return Channel.CheckInstallation();
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                // A second MessageSecurityException from this call propagates to the caller
                // unchanged.
                return Channel.CheckInstallation();
            }
        }

        /// <summary>
        /// Passes the four key strings through unchanged. The int return value and result both come
        /// from the attempt that completes, so after a retry the caller sees only the second
        /// attempt's values.
        /// </summary>
        public int SuspendDirectPrintStackOfProcess(string systemOId, string dbAlias, string userId, string procIndex, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.SuspendDirectPrintStackOfProcess(systemOId, dbAlias, userId, procIndex, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                // The out argument is written by this call, so a value left over from the failed
                // first attempt does not reach the caller.
                return Channel.SuspendDirectPrintStackOfProcess(systemOId, dbAlias, userId, procIndex, out result);
            }
        }

        /// <summary>
        /// Process-level counterpart of SuspendDirectPrintStackOfProcess with the same four keys;
        /// none of them is checked before the service call.
        /// </summary>
        public int SuspendProcess(string systemOId, string dbAlias, string userId, string procIndex, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.SuspendProcess(systemOId, dbAlias, userId, procIndex, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.SuspendProcess(systemOId, dbAlias, userId, procIndex, out result);
            }
        }

        /// <summary>
        /// Reverses SuspendDirectPrintStackOfProcess for the same process keys, with the same
        /// single retry on MessageSecurityException.
        /// </summary>
        public int ResumeDirectPrintStackOfProcess(string systemOId, string dbAlias, string userId, string procIndex, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.ResumeDirectPrintStackOfProcess(systemOId, dbAlias, userId, procIndex, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.ResumeDirectPrintStackOfProcess(systemOId, dbAlias, userId, procIndex, out result);
            }
        }

        /// <summary>
        /// newState is forwarded as a plain int with no range check here, so any value reaches the
        /// service, on the retry as well.
        /// </summary>
        public int ResumeProcess(string systemOId, string dbAlias, string userId, string procIndex, int newState, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.ResumeProcess(systemOId, dbAlias, userId, procIndex, newState, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                // Both attempts receive the identical newState.
                return Channel.ResumeProcess(systemOId, dbAlias, userId, procIndex, newState, out result);
            }
        }

        /// <summary>
        /// Removes the direct-print stack for the process given by the four keys, using the same
        /// retry rule.
        /// </summary>
        public int DeleteDirectPrintStackOfProcess(string systemOId, string dbAlias, string userId, string procIndex, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.DeleteDirectPrintStackOfProcess(systemOId, dbAlias, userId, procIndex, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.DeleteDirectPrintStackOfProcess(systemOId, dbAlias, userId, procIndex, out result);
            }
        }

        /// <summary>
        /// Process-level delete; the status code and result text are taken as returned by the
        /// service, with no interpretation here.
        /// </summary>
        public int DeleteProcess(string systemOId, string dbAlias, string userId, string procIndex, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.DeleteProcess(systemOId, dbAlias, userId, procIndex, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.DeleteProcess(systemOId, dbAlias, userId, procIndex, out result);
            }
        }

        /// <summary>
        /// Forwards the same four keys; any state change is left entirely to the service.
        /// </summary>
        public int MoveProcessToError(string systemOId, string dbAlias, string userId, string procIndex, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.MoveProcessToError(systemOId, dbAlias, userId, procIndex, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.MoveProcessToError(systemOId, dbAlias, userId, procIndex, out result);
            }
        }

        /// <summary>
        /// Same pass-through and retry shape as the other process calls.
        /// </summary>
        public int AbandonProcess(string systemOId, string dbAlias, string userId, string procIndex, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.AbandonProcess(systemOId, dbAlias, userId, procIndex, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.AbandonProcess(systemOId, dbAlias, userId, procIndex, out result);
            }
        }

        /// <summary>
        /// Forwarded as is; a resubmit that fails with MessageSecurityException is sent once more,
        /// so the service may receive the same request twice.
        /// </summary>
        public int ResubmitProcess(string systemOId, string dbAlias, string userId, string procIndex, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.ResubmitProcess(systemOId, dbAlias, userId, procIndex, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.ResubmitProcess(systemOId, dbAlias, userId, procIndex, out result);
            }
        }

        /// <summary>
        /// Process unlock, forwarded with the same keys and the same single retry.
        /// </summary>
        public int UnlockProcess(string systemOId, string dbAlias, string userId, string procIndex, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.UnlockProcess(systemOId, dbAlias, userId, procIndex, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.UnlockProcess(systemOId, dbAlias, userId, procIndex, out result);
            }
        }

        /// <summary>
        /// xmlInput takes the place of procIndex and is passed as one string, without parsing or
        /// validation here.
        /// </summary>
        public int SetProcessPrinter(string systemOId, string dbAlias, string userId, string xmlInput, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.SetProcessPrinter(systemOId, dbAlias, userId, xmlInput, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.SetProcessPrinter(systemOId, dbAlias, userId, xmlInput, out result);
            }
        }

        /// <summary>
        /// Has two out values, result and docType, and both come from the attempt that returns
        /// normally.
        /// </summary>
        public int DownloadDocument(string systemOId, string dbAlias, string userId, string jobIndex, out string result, out int docType)
        {
            try
            {
                // This call has no retry of its own; the catch below makes the one extra attempt.
                return Channel.DownloadDocument(systemOId, dbAlias, userId, jobIndex, out result, out docType);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                // The retry writes both out arguments again, so docType always matches the result
                // text that is returned.
                return Channel.DownloadDocument(systemOId, dbAlias, userId, jobIndex, out result, out docType);
            }
        }

        /// <summary>
        /// From here on, stack operations take stackIndex as the fourth argument in place of
        /// procIndex; the retry rule stays the same.
        /// </summary>
        public int SuspendStack(string systemOId, string dbAlias, string userId, string stackIndex, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.SuspendStack(systemOId, dbAlias, userId, stackIndex, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.SuspendStack(systemOId, dbAlias, userId, stackIndex, out result);
            }
        }

		
        /// <summary>
        /// Stack counterpart of SuspendStack, forwarded unchanged.
        /// </summary>
        public int ResumeStack(string systemOId, string dbAlias, string userId, string stackIndex, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.ResumeStack(systemOId, dbAlias, userId, stackIndex, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.ResumeStack(systemOId, dbAlias, userId, stackIndex, out result);
            }
        }

		
        /// <summary>
        /// Same arguments as ResumeStack but a separate service operation; the choice between the
        /// two rests with the caller.
        /// </summary>
        public int ResumeStackForStreaming(string systemOId, string dbAlias, string userId, string stackIndex, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.ResumeStackForStreaming(systemOId, dbAlias, userId, stackIndex, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.ResumeStackForStreaming(systemOId, dbAlias, userId, stackIndex, out result);
            }
        }

		
        /// <summary>
        /// A retry after MessageSecurityException sends the resubmit a second time.
        /// </summary>
        public int ResubmitStack(string systemOId, string dbAlias, string userId, string stackIndex, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.ResubmitStack(systemOId, dbAlias, userId, stackIndex, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.ResubmitStack(systemOId, dbAlias, userId, stackIndex, out result);
            }
        }

		
        /// <summary>
        /// Stack delete, passed through with the same retry.
        /// </summary>
        public int DeleteStack(string systemOId, string dbAlias, string userId, string stackIndex, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.DeleteStack(systemOId, dbAlias, userId, stackIndex, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.DeleteStack(systemOId, dbAlias, userId, stackIndex, out result);
            }
        }

		
        /// <summary>
        /// jobState is forwarded as an int with no range check, identically on both attempts.
        /// </summary>
        public int FreeStack(string systemOId, string dbAlias, string userId, string stackIndex, int jobState, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.FreeStack(systemOId, dbAlias, userId, stackIndex, jobState, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.FreeStack(systemOId, dbAlias, userId, stackIndex, jobState, out result);
            }
        }

		
        /// <summary>
        /// Forwards stackIndex unchanged; the status code tells the caller the outcome.
        /// </summary>
        public int MoveStackToError(string systemOId, string dbAlias, string userId, string stackIndex, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.MoveStackToError(systemOId, dbAlias, userId, stackIndex, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.MoveStackToError(systemOId, dbAlias, userId, stackIndex, out result);
            }
        }

		
        /// <summary>
        /// Stack abandon, with the same single retry.
        /// </summary>
        public int AbandonStack(string systemOId, string dbAlias, string userId, string stackIndex, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.AbandonStack(systemOId, dbAlias, userId, stackIndex, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.AbandonStack(systemOId, dbAlias, userId, stackIndex, out result);
            }
        }

		
        /// <summary>
        /// Stack unlock, forwarded with the same keys.
        /// </summary>
        public int UnlockStack(string systemOId, string dbAlias, string userId, string stackIndex, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.UnlockStack(systemOId, dbAlias, userId, stackIndex, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.UnlockStack(systemOId, dbAlias, userId, stackIndex, out result);
            }
        }

		
        /// <summary>
        /// Envelope operations take envIndex as the fourth argument and follow the same one-retry
        /// rule.
        /// </summary>
        public int FreeEnvelope(string systemOId, string dbAlias, string userId, string envIndex, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.FreeEnvelope(systemOId, dbAlias, userId, envIndex, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.FreeEnvelope(systemOId, dbAlias, userId, envIndex, out result);
            }
        }

		
        /// <summary>
        /// Forwarded unchanged; the result text comes from the attempt that completes.
        /// </summary>
        public int MoveEnvelopeToError(string systemOId, string dbAlias, string userId, string envIndex, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.MoveEnvelopeToError(systemOId, dbAlias, userId, envIndex, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.MoveEnvelopeToError(systemOId, dbAlias, userId, envIndex, out result);
            }
        }

		
        /// <summary>
        /// Envelope abandon, passed straight through.
        /// </summary>
        public int AbandonEnvelope(string systemOId, string dbAlias, string userId, string envIndex, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.AbandonEnvelope(systemOId, dbAlias, userId, envIndex, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.AbandonEnvelope(systemOId, dbAlias, userId, envIndex, out result);
            }
        }

		
        /// <summary>
        /// A retry sends the resubmit request once more.
        /// </summary>
        public int ResubmitEnvelope(string systemOId, string dbAlias, string userId, string envIndex, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.ResubmitEnvelope(systemOId, dbAlias, userId, envIndex, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.ResubmitEnvelope(systemOId, dbAlias, userId, envIndex, out result);
            }
        }

		
        /// <summary>
        /// holdTime is passed through as an int with no unit conversion or range check here.
        /// </summary>
        public int SetStackHoldtime(string systemOId, string dbAlias, string userId, string stackIndex, int holdTime, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.SetStackHoldtime(systemOId, dbAlias, userId, stackIndex, holdTime, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.SetStackHoldtime(systemOId, dbAlias, userId, stackIndex, holdTime, out result);
            }
        }

		
        /// <summary>
        /// priority is forwarded as given; any ordering or limits are up to the service.
        /// </summary>
        public int SetStackPriority(string systemOId, string dbAlias, string userId, string stackIndex, int priority, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.SetStackPriority(systemOId, dbAlias, userId, stackIndex, priority, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.SetStackPriority(systemOId, dbAlias, userId, stackIndex, priority, out result);
            }
        }

		
        /// <summary>
        /// The widest call: twelve inputs forwarded in the same order on both attempts. jobIndizes
        /// is not split here and reaches the service as one string.
        /// </summary>
        public int CreateStackFromOpenJobs(string systemOId, string dbAlias, string userId, int state, string filterName, int holdtime, int priority, string printerName, string printerOId, int printerType, bool directPrint, string jobIndizes, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.CreateStackFromOpenJobs(systemOId, dbAlias, userId, state, filterName, holdtime, priority, printerName, printerOId, printerType, directPrint, jobIndizes, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                // The retry rebuilds nothing; it repeats the call with the identical argument
                // list.
                return Channel.CreateStackFromOpenJobs(systemOId, dbAlias, userId, state, filterName, holdtime, priority, printerName, printerOId, printerType, directPrint, jobIndizes, out result);
            }
        }

		
        /// <summary>
        /// stackType and retryOptions are forwarded as raw ints.
        /// </summary>
        public int SetStackType(string systemOId, string dbAlias, string userId, string stackIndex, int stackType, int retryOptions, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.SetStackType(systemOId, dbAlias, userId, stackIndex, stackType, retryOptions, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.SetStackType(systemOId, dbAlias, userId, stackIndex, stackType, retryOptions, out result);
            }
        }

		
        /// <summary>
        /// Job-level state change; jobIndex replaces stackIndex, and jobState is passed unchanged.
        /// </summary>
        public int SetJobState(string systemOId, string dbAlias, string userId, string jobIndex, int jobState, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.SetJobState(systemOId, dbAlias, userId, jobIndex, jobState, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.SetJobState(systemOId, dbAlias, userId, jobIndex, jobState, out result);
            }
        }

		
        /// <summary>
        /// The file content or reference comes back in result exactly as the service returns it.
        /// </summary>
        public int DownloadJobRenditionFile(string systemOId, string dbAlias, string userId, string jobIndex, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.DownloadJobRenditionFile(systemOId, dbAlias, userId, jobIndex, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.DownloadJobRenditionFile(systemOId, dbAlias, userId, jobIndex, out result);
            }
        }

		
        /// <summary>
        /// fileType and id pick the stream file together with stackIndex; both are forwarded
        /// without checks.
        /// </summary>
        public int DownloadStackStreamFile(string systemOId, string dbAlias, string userId, string stackIndex, int fileType, int id, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.DownloadStackStreamFile(systemOId, dbAlias, userId, stackIndex, fileType, id, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.DownloadStackStreamFile(systemOId, dbAlias, userId, stackIndex, fileType, id, out result);
            }
        }

		
        /// <summary>
        /// Printer fields and the directPrint flag are forwarded as one set, on both attempts.
        /// </summary>
        public int SetJobPrinter(string systemOId, string dbAlias, string userId, string jobIndex, string printerName, string printerOId, int printerType, bool directPrint, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.SetJobPrinter(systemOId, dbAlias, userId, jobIndex, printerName, printerOId, printerType, directPrint, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.SetJobPrinter(systemOId, dbAlias, userId, jobIndex, printerName, printerOId, printerType, directPrint, out result);
            }
        }

		
        /// <summary>
        /// Needs both the stack and the envelope index; both are passed as given.
        /// </summary>
        public int RemoveEnvelope(string systemOId, string dbAlias, string userId, string stackIndex, string envIndex, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.RemoveEnvelope(systemOId, dbAlias, userId, stackIndex, envIndex, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.RemoveEnvelope(systemOId, dbAlias, userId, stackIndex, envIndex, out result);
            }
        }

		
        /// <summary>
        /// Needs stack, envelope and job indexes, forwarded in that order.
        /// </summary>
        public int RemoveJob(string systemOId, string dbAlias, string userId, string stackIndex, string envIndex, string jobIndex, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.RemoveJob(systemOId, dbAlias, userId, stackIndex, envIndex, jobIndex, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.RemoveJob(systemOId, dbAlias, userId, stackIndex, envIndex, jobIndex, out result);
            }
        }

        /// <summary>
        /// Always throws NotSupportedException. The client user is instead sent to the channel by
        /// SetClientUserIfAvailable each time Channel creates one, so callers must not rely on this
        /// member.
        /// </summary>
        public void SetClientUser(CalvetroUserInfo userInfo)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Correspondence calls take correspondenceId as the fourth argument, with the same retry
        /// rule.
        /// </summary>
        public int ResubmitCorrespondence(string systemOId, string dbAlias, string userId, string correspondenceId, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.ResubmitCorrespondence(systemOId, dbAlias, userId, correspondenceId, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.ResubmitCorrespondence(systemOId, dbAlias, userId, correspondenceId, out result);
            }
        }

        /// <summary>
        /// Forwarded unchanged; which correspondences count as started is decided by the service.
        /// </summary>
        public int SetStartedCorrespondenceIntoErrorState(string systemOId, string dbAlias, string userId, string correspondenceId, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.SetStartedCorrespondenceIntoErrorState(systemOId, dbAlias, userId, correspondenceId, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.SetStartedCorrespondenceIntoErrorState(systemOId, dbAlias, userId, correspondenceId, out result);
            }
        }

		
        /// <summary>
        /// Carries an extra requestId after correspondenceId; both are passed as given.
        /// </summary>
        public int AbandonCorrespondence(string systemOId, string dbAlias, string userId, string correspondenceId, string requestId, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.AbandonCorrespondence(systemOId, dbAlias, userId, correspondenceId, requestId, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.AbandonCorrespondence(systemOId, dbAlias, userId, correspondenceId, requestId, out result);
            }
        }
		
        /// <summary>
        /// Print-communication calls take communicationId as the key.
        /// </summary>
        public int ResubmitPrintCommunication(string systemOId, string dbAlias, string userId, string communicationId, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.ResubmitPrintCommunication(systemOId, dbAlias, userId, communicationId, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.ResubmitPrintCommunication(systemOId, dbAlias, userId, communicationId, out result);
            }
        }

        /// <summary>
        /// Same pass-through and single retry as the other error-state calls.
        /// </summary>
        public int SetStartedPrintCommunicationIntoErrorState(string systemOId, string dbAlias, string userId, string communicationId, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.SetStartedPrintCommunicationIntoErrorState(systemOId, dbAlias, userId, communicationId, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.SetStartedPrintCommunicationIntoErrorState(systemOId, dbAlias, userId, communicationId, out result);
            }
        }
		
        /// <summary>
        /// Takes requestId as well as communicationId.
        /// </summary>
        public int AbandonPrintCommunication(string systemOId, string dbAlias, string userId, string communicationId, string requestId, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.AbandonPrintCommunication(systemOId, dbAlias, userId, communicationId, requestId, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.AbandonPrintCommunication(systemOId, dbAlias, userId, communicationId, requestId, out result);
            }
        }

        /// <summary>
        /// Electronic-communication calls mirror the print-communication ones.
        /// </summary>
        public int ResubmitElectronicCommunication(string systemOId, string dbAlias, string userId, string communicationId, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.ResubmitElectronicCommunication(systemOId, dbAlias, userId, communicationId, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.ResubmitElectronicCommunication(systemOId, dbAlias, userId, communicationId, out result);
            }
        }

        /// <summary>
        /// Forwarded unchanged with one retry on MessageSecurityException.
        /// </summary>
        public int SetStartedElectronicCommunicationIntoErrorState(string systemOId, string dbAlias, string userId, string communicationId, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.SetStartedElectronicCommunicationIntoErrorState(systemOId, dbAlias, userId, communicationId, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.SetStartedElectronicCommunicationIntoErrorState(systemOId, dbAlias, userId, communicationId, out result);
            }
        }
		
        /// <summary>
        /// Takes communicationId and requestId, both passed as given.
        /// </summary>
        public int AbandonElectronicCommunication(string systemOId, string dbAlias, string userId, string communicationId, string requestId, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.AbandonElectronicCommunication(systemOId, dbAlias, userId, communicationId, requestId, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.AbandonElectronicCommunication(systemOId, dbAlias, userId, communicationId, requestId, out result);
            }
        }

        /// <summary>
        /// Request calls take requestId as the key; a retry resends the resubmit.
        /// </summary>
        public int ResubmitRequest(string systemOId, string dbAlias, string userId, string requestId, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.ResubmitRequest(systemOId, dbAlias, userId, requestId, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.ResubmitRequest(systemOId, dbAlias, userId, requestId, out result);
            }
        }

        /// <summary>
        /// Same shape as the other SetStarted…IntoErrorState calls.
        /// </summary>
        public int SetStartedRequestIntoErrorState(string systemOId, string dbAlias, string userId, string requestId, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.SetStartedRequestIntoErrorState(systemOId, dbAlias, userId, requestId, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.SetStartedRequestIntoErrorState(systemOId, dbAlias, userId, requestId, out result);
            }
        }
		
        /// <summary>
        /// The last forwarding method, with the same one-retry rule as all the others.
        /// </summary>
        public int AbandonRequest(string systemOId, string dbAlias, string userId, string requestId, out string result)
        {
            try
            {
                // Aufruf des OWS
                return Channel.AbandonRequest(systemOId, dbAlias, userId, requestId, out result);
            }
            catch (MessageSecurityException msex)
            {
                TraceSource.TraceEvent(TraceEventType.Verbose, -1, SR.ChannelReconnect(ServiceClientName, msex.Message));
                return Channel.AbandonRequest(systemOId, dbAlias, userId, requestId, out result);
            }
        }
		
        #endregion

        #region IDisposable Implementierung

        /// <summary>
        /// Run the destructor explicitly.
        /// </summary>
        public void Dispose()
        {
            // Locking on the instance stops two concurrent Dispose calls from both running
            // Cleanup.
            lock (this)
            {
                // After the first Dispose the flag turns later calls into no-ops.
                if (!_isDisposed)
                {
                    Cleanup();
                    _isDisposed = true;
                    // Suppressing finalization after Cleanup stops the finalizer from running
                    // Cleanup again on an already disposed instance.
                    GC.SuppressFinalize(this);
                }
            }
        }

        #endregion

        #region internal properties

        /// <summary>
        /// Virtual, so a subclass can supply the endpoint. The base version returns the constructor
        /// value, and it is read only when a new channel is created.
        /// </summary>
        protected virtual string EndPoint
        {
            get
            {
                return _endPoint;
            }
        }

        #endregion

        #region protected Properties

        /// <summary>
        /// Public, so callers can reach the channel directly. The forwarding methods read it for
        /// both attempts, which is how a channel cleared by OnChannelFaulted gets replaced.
        /// </summary>
        public IOWSService Channel
        {
            get
            {
                // A new channel is built only while _channel is null: on first use, after Cleanup,
                // or after the Faulted handler ran. Otherwise the cached channel is returned
                // without any check of its state.
                if (_channel == null)
                {
                    // The shared generic security token is created before the channel, so it is in
                    // place when CreateServiceChannel runs; when one already exists, this step is
                    // skipped.
                    if (SharedIssuedSecurityTokenProvider.GenericSecurityToken == null)
                    {
                        SharedIssuedSecurityTokenProvider.SetMurGenericSecurityToken();
                    }
                    // The next line casts the new channel to IChannel to hook Faulted, which
                    // throws InvalidCastException if the created object is not an IChannel.
                    _channel = SecurityTokenClientUtil.CreateServiceChannel<IOWSService>(EndPoint);
                    ((IChannel)_channel).Faulted += OnChannelFaulted;
                    // Runs on every new channel, including one rebuilt after a fault, so each
                    // channel carries the principal of the thread that created it. The channel's
                    // SetClientUser method group converts to SetClientUserDelegate.
                    SetClientUserIfAvailable(_channel.SetClientUser);
                }
                return _channel;
            }
        }

        /// <summary>
        /// Forwards the user of the current principal to the service. It only does so when the
        /// principal is an ICalvetroPrincipal. Otherwise it logs a warning and the channel stays in
        /// use without a client user.
        /// </summary>
        private void SetClientUserIfAvailable(SetClientUserDelegate setClientUserDelegate)
        {
            // Thread.CurrentPrincipal is read at creation time, so the user sent depends on the
            // thread that first reads Channel.
            if (Thread.CurrentPrincipal != null)
            {
                // The as cast yields null for any other principal type, which leads to the warning
                // branch.
                ICalvetroPrincipal calvetroPrincipal = Thread.CurrentPrincipal as ICalvetroPrincipal;
                if (calvetroPrincipal != null)
                {
                    TraceSource.TraceVerbose(String.Format("Setting CalvetroUserInfo '{0}' via SetClientUser Method of Channel.", calvetroPrincipal.User.UserId));
                    // calvetroPrincipal.User is passed as-is. Its UserId was already read for the
                    // trace line above, so a null User fails before this point.
                    setClientUserDelegate.Invoke(calvetroPrincipal.User);
                }
                else
                {
                    // In both warning branches the channel is still returned and used, only
                    // without a client user.
                    TraceSource.TraceEvent(TraceEventType.Warning, 0, "Can not call SetClientUser Method of Channel - CurrentPrincipal is not ICalvetroPrincipal");
                }
            }
            else
            {
                // Logged at Warning level with event id 0; no exception is raised.
                TraceSource.TraceEvent(TraceEventType.Warning, 0, "Can not call SetClientUser Method of Channel - CurrentPrincipal is null");
            }
        }

        #endregion

        #region event handling

        /// <summary>
        /// Runs when the channel faults. Clearing the reference makes the next read of Channel
        /// build, hook and configure a new channel.
        /// </summary>
        private void OnChannelFaulted(object sender, EventArgs e)
        {
            _channel = null;
        }

        #endregion

        #region Nested...

        /// <summary>
        /// Matches the signature of IOWSService.SetClientUser, so the channel's method can be
        /// handed to SetClientUserIfAvailable.
        /// </summary>
        private delegate void SetClientUserDelegate(CalvetroUserInfo mui);
        #endregion

    }
}
