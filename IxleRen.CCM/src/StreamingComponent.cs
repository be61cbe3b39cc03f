/*
 * Claims one waiting stack from the database, starts it and writes its print stream file by
 * walking the stack's envelopes, each envelope's jobs and each document's pages in order. At the
 * start and end of the stack, of each envelope and of each document, and on each page, an optional
 * repository script is invoked with a context describing that position. _contextData tracks the
 * nesting level across those calls. Run drives the whole cycle and returns the claimed stack ID,
 * or an empty string when none is waiting; it relies on InternalStart having set the storage
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IxleRen.Common.DataAccess;
using IxleRen.Common.SystemFramework;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Odin.BusinessFacade;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.RuntimeComponent;
using IxleRen.Odin.Stream;
using IxleRen.Odin.Types;

namespace IxleRen.CCM
{
    public class StreamingComponent : CcmComponentWithStack, IStreaming, IOdinRuntimeExecutionVirtualDBContext
    {
        /// <summary>
        /// Category passed to the base class for exceptions, and the error token used when building
        /// the stream fails.
        /// </summary>
        private const string CcmStreamingCategory = "Streaming";
        private const string ErrorTokenStreamCreation = "StreamCreation";

        /// <summary>
        /// Generated lazily by VirtualDatabaseOwnerId and kept for the life of this instance.
        /// </summary>
        private string _virtualDatabaseOwnerId;
        private VirtualDatabaseManager _virtualDatabaseManager;

        /// <summary>
        /// _stream is set while a stack is streamed and cleared when streaming ends;
        /// _streamFileName stays so that InternalUpdateStack can record it.
        /// </summary>
        private OdinStream _stream;
        private string _streamFileName;
        private string _storageFolder;

        /// <summary>
        /// Optional scripts, one per streaming event; a null reference means that event invokes
        /// nothing.
        /// </summary>
        private readonly RepositoryReference _onStackStartScript;
        private readonly RepositoryReference _onEnvelopeStartScript;
        private readonly RepositoryReference _onDocumentStartScript;
        private readonly RepositoryReference _onPageScript;
        private readonly RepositoryReference _onDocumentEndScript;
        private readonly RepositoryReference _onEnvelopeEndScript;
        private readonly RepositoryReference _onStackEndScript;
        /// <summary>
        /// Shared by all scripts of one stack run; it is created before the stack start event and
        /// cleared in the cleanup after streaming.
        /// </summary>
        private StreamingContextData _contextData;

        protected override string ExceptionCategory
        {
            get { return CcmStreamingCategory; }
        }

        protected override int InternalStackType
        {
            get { return (int)OdinStackType.Streaming; }
        }

        /// <summary>
        /// Only stores the script references; the stack query passed to the base is fixed, and
        /// Initialize may replace it depending on the database type.
        /// </summary>
        public StreamingComponent(RepositoryReference onStackStartScript, RepositoryReference onEnvelopeStartScript,
                                  RepositoryReference onDocumentStartScript, RepositoryReference onPageScript, RepositoryReference onDocumentEndScript,
                                  RepositoryReference onEnvelopeEndScript, RepositoryReference onStackEndScript)
            : base(null, "select top 1 ODS_ID from ODIN_STACK with (updlock, holdlock) where ODS_STATE=0 and ODS_STACKTYPE=20 and ODS_LOCKBY is null", (int)OdinStackType.Convert)
        {
            _onStackStartScript = onStackStartScript;
            _onEnvelopeStartScript = onEnvelopeStartScript;
            _onDocumentStartScript = onDocumentStartScript;
            _onPageScript = onPageScript;
            _onDocumentEndScript = onDocumentEndScript;
            _onEnvelopeEndScript = onEnvelopeEndScript;
            _onStackEndScript = onStackEndScript;
        }

        public override void Initialize()
        {
            base.Initialize();

            // We must put the connection to Metadata as the system database
            ApplySystemDatabaseAlias();

            // Special handling for Oracle as UPDLOCK, HOLDLOCK cannot be used and ROWCOUNT is restricted to variables
            if (GetDatabaseAliasObject().DatabaseType == DBType.Oracle)
            {
                // Keeps the same filters as the constructor's query, limits the result to one row
                // and locks it for update.
                StackSelect = "select ods_id from odin_stack where ods_state = 0 and ods_stacktype = 20 and ods_lockby is null and rownum = 1 for update";
            }
        }

        protected override IVirtualDatabase CreateVirtualDatabase()
        {
            // Created on the first call only; later calls return the same manager, so the owner ID
            // is registered once.
            if (_virtualDatabaseManager == null)
            {
                _virtualDatabaseManager = new VirtualDatabaseManager();
                _virtualDatabaseManager.Initialize();

                var alias = GetDatabaseAliasObject();
                _virtualDatabaseManager.InitDatabase(VirtualDatabaseOwnerId, alias.AliasName, alias);
            }

            return _virtualDatabaseManager;
        }

        protected string VirtualDatabaseOwnerId
        {
            get
            {
                // A null field and an empty field both trigger generation, so the first read fixes
                // the GUID.
                if (String.IsNullOrEmpty(_virtualDatabaseOwnerId))
                {
                    _virtualDatabaseOwnerId = Guid.NewGuid().ToString();
                }
                return _virtualDatabaseOwnerId;
            }
        }

        /// <summary>
        /// Returns null until CreateVirtualDatabase has run, which InternalStart does.
        /// </summary>
        VirtualDatabaseManager IOdinRuntimeExecutionVirtualDBContext.DatabaseManager
        {
            get { return _virtualDatabaseManager; }
        }

        protected override void InternalStart()
        {
            base.InternalStart();

            CreateVirtualDatabase();

            // The storage folder set here is later combined with "Streams" to place the stream
            // file.
            _storageFolder = RepositoryService.GetSystemInfo(fProcessManager.RepositoryReference.SystemOId).StorageFolder;
            CcmConfiguration.CheckAndCreateStorageDirectory(_storageFolder);
        }

        protected override void InternalUpdateStack(OdinStack stack, bool hasError)
        {
            base.InternalUpdateStack(stack, hasError);
            // The file name is recorded only on success, so a failed run leaves PrintStream
            // untouched.
            if (!hasError)
            {
                stack.PrintStream = _streamFileName;
            }
        }

        public string Run()
        {
            // locked marks that the claimed stack was started, and failed that the error was not
            // handled; together they decide whether EndWithAction runs in finally.
            var locked = false;
            var failed = false;
            var stackId = String.Empty;

            try
            {
                stackId = ClaimStack();
                // ClaimStack returns null when nothing was claimed, which IsNullOrEmpty treats
                // like an empty ID.
                if (!String.IsNullOrEmpty(stackId))
                {
                    TraceSource.ForceTraceInformation("Claimed stack with ID '" + stackId + "' for streaming.");
                    StartStack(stackId, false);
                    // Set only after StartStack succeeds, so a failure inside StartStack is
                    // reported with locked false.
                    locked = true;

                    CreateStreamFilesForLoadedStack();
                    TraceSource.ForceTraceInformation("Created stream file '" + _streamFileName + "'.");

                    return stackId;
                }

                return String.Empty;
            }
            catch (Exception ex)
            {
                IxleRenException mex;
                try
                {
                    // If building the runtime exception for the stack itself throws, a
                    // ComponentException about putting the stack in error is traced and thrown
                    // instead.
                    mex = RaiseRuntimeException(ErrorTokenStreamCreation, ExceptionUtils.AggregateMessages(ex), locked, ex);
                }
                catch (Exception error)
                {
                    mex = new ComponentException(CcmStreamingCategory, "ErrorTokenUnhandledError", stackId, error,
                        "Failed to put the stack with ID {0} in error.", stackId);
                    TraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error, 100, ExceptionUtils.CreateErrorMessage(mex));
                }

                // A handled exception still lets finally end the stack; an unhandled one skips
                // EndWithAction.
                failed = !mex.Handled;
                throw mex;
            }
            finally
            {
                if (locked && (!failed))
                {
                    // Also runs after the normal return, so a successful run ends the stack once
                    // the stream file has been written.
                    EndWithAction(null);
                }
            }
        }

        private string ClaimStack()
        {
            // A data access layer left over from an earlier claim is disposed before a fresh one
            // with a new transaction is opened.
            if (fDBAccessLayer != null)
            {
                fDBAccessLayer.Dispose();
                fDBAccessLayer = null;
            }

            fDBAccessLayer = DBAccessFactory.CreateConcreteDataAccessObject(GetDatabaseAliasObject());
            fDBAccessLayer.StartTransaction();

            var stackId = fDBAccessLayer.ClaimStackForStreaming();
            // On success the transaction is left open on fDBAccessLayer; it is not committed here.
            if (!string.IsNullOrEmpty(stackId))
            {
                return stackId;
            }

            // Nothing to claim: the transaction is committed and the layer released before null is
            // returned.
            fDBAccessLayer.CommitTransaction();
            fDBAccessLayer.Dispose();
            fDBAccessLayer = null;

            return null;
        }

        /// <summary>
        /// Row mapper passed to GetEnvelopeContextData to turn a data record into streaming
        /// properties.
        /// </summary>
        private static StreamingProperties GetContextData(System.Data.IDataRecord record)
        {
            return new StreamingProperties(record);
        }

        private void CreateStreamFilesForLoadedStack()
        {
            bool errorOccurred = false;
            DBAccess envReader = null;

            // Envelope properties are read from the database only when an envelope, document or
            // page script exists; stack-level scripts never receive any.
            var isStackStreamContext = (_onEnvelopeStartScript != null) || (_onEnvelopeEndScript != null) ||
                                       (_onDocumentStartScript != null) || (_onDocumentEndScript != null) ||
                                       (_onPageScript != null);

            try
            {
                _stream = new OdinStream(this, false);
                var streams = Path.Combine(_storageFolder, "Streams");
                _stream.Initialize(CurrentStack, streams, null, null, true);
                _streamFileName = _stream.StreamFileName;
                _contextData = new StreamingContextData();

                _stream.StartStack(CurrentStack);

                StartStackEvent();

                // Per envelope: stream StartEnvelope, then the start script, then each job, then
                // the end script, then stream EndEnvelope, so scripts run inside the matching
                // stream section.
                foreach (var envelope in GetCurrentStackEnvelopes())
                {
                    _stream.StartEnvelope(envelope);
                    StreamingProperties envProperties = null;
                    if (isStackStreamContext)
                    {
                        // One extra data access object is opened on first use and reused for every
                        // envelope, then disposed in finally.
                        if (envReader == null)
                        {
                            envReader = DBAccessFactory.CreateConcreteDataAccessObject(GetDatabaseAliasObject());
                        }
                        envProperties = envReader.GetEnvelopeContextData(envelope.Id, GetContextData);
                    }

                    StartEnvelopeEvent(envelope, envProperties);

                    foreach (var job in GetEnvelopeJobs(envelope))
                    {
                        // Per job, the stream starts the job before the document start script and
                        // exposes CurrentDocument for the page loop. The document is added to the
                        // stream before the document end script, and then the job ends.
                        _stream.StartJob(job);
                        StartDocumentEvent(envelope, job, envProperties);
                        var document = _stream.CurrentDocument;
                        // Pages are numbered from 0; a document with no pages raises no page
                        // events.
                        for (var page = 0; page < document.GetPageCount(); ++page)
                        {
                            PageEvent(document, page, envelope, job, envProperties);
                        }
                        _stream.AddCurrentDocument();

                        EndDocumentEvent(envelope, job, envProperties);
                        _stream.EndJob();
                    }

                    EndEnvelopeEvent(envelope, envProperties);
                    _stream.EndEnvelope();
                }

                EndStackEvent();

                _stream.EndStack();
            }
            catch
            {
                // Marked so that a failure while closing the stream below is only logged and does
                // not replace this exception.
                errorOccurred = true;
                throw;
            }
            finally
            {
                try
                {
                    // Runs on success and on failure: the context data is dropped, the stream is
                    // finalized and closed, and the envelope reader is disposed.
                    _contextData = null;
                    _stream.FinalizeStream();
                    _stream.Close();
                    _stream = null;
                    if (envReader != null)
                    {
                        envReader.Dispose();
                    }
                }
                catch (Exception x)
                {
                    _stream = null;
                    // After an earlier error, a close failure is only traced as a warning; on an
                    // otherwise successful run it propagates up to Run.
                    if (errorOccurred)
                    {
                        TraceSource.TraceEvent(System.Diagnostics.TraceEventType.Warning, 5, "Unable to close stream after previous error: {0}", ExceptionUtils.AggregateMessages(x));
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Lazy iterator: envelopes are read from the stack's enumerator only as the caller's
        /// foreach advances.
        /// </summary>
        private IEnumerable<EnvelopeDataRow> GetCurrentStackEnvelopes()
        {
            OdinStackEnvelopeEnumerator enumerator = CurrentStack.GetEnvelopeEnumerator();

            while (enumerator.MoveNext())
            {
                yield return (EnvelopeDataRow)enumerator.Current;
            }
        }

        private IEnumerable<JobDataRow> GetEnvelopeJobs(EnvelopeDataRow envelope)
        {
            // Runs when enumeration starts, not when GetEnvelopeJobs is called, so the stack's job
            // list belongs to this envelope during the inner loop.
            CurrentStack.LoadEnvelopeJobs(envelope.Id);

            OdinStackJobEnumerator enumerator = CurrentStack.GetJobEnumerator();

            while (enumerator.MoveNext())
            {
                yield return (JobDataRow)enumerator.Current;
            }
        }

        private void StartStackEvent()
        {
            // Levels are 0 for the stack, 1 for an envelope and 2 for a document; each start event
            // enters its level before its script, and each end event leaves it after its script.
            _contextData.EnterLevel(0);
            if (_onStackStartScript != null)
            {
                // The stack-level context has no envelope, job or properties and uses the stack's
                // own organisational metadata.
                ICcmStreamContext context = new CcmStreamContext(_stream, CurrentStack, null, null,
                    CurrentStack.OrganisationalMetadata, null, _contextData);
                InvokeScript(_onStackStartScript, context);
            }
        }

        private void EndStackEvent()
        {
            if (_onStackEndScript != null)
            {
                ICcmStreamContext context = new CcmStreamContext(_stream, CurrentStack, null, null,
                    CurrentStack.OrganisationalMetadata, null, _contextData);
                InvokeScript(_onStackEndScript, context);
            }
            _contextData.LeaveLevel(0);
        }

        private void StartEnvelopeEvent(EnvelopeDataRow envelope, StreamingProperties props)
        {
            _contextData.EnterLevel(1);
            if (_onEnvelopeStartScript != null)
            {
                // Envelope and document contexts use the envelope's organisational metadata rather
                // than the stack's.
                ICcmStreamContext context = new CcmStreamContext(_stream, CurrentStack, envelope, null,
                    envelope.OrganisationalMetadata, props, _contextData);
                InvokeScript(_onEnvelopeStartScript, context);
            }
        }

        private void EndEnvelopeEvent(EnvelopeDataRow envelope, StreamingProperties props)
        {
            if (_onEnvelopeEndScript != null)
            {
                ICcmStreamContext context = new CcmStreamContext(_stream, CurrentStack, envelope, null,
                    envelope.OrganisationalMetadata, props, _contextData);
                InvokeScript(_onEnvelopeEndScript, context);
            }
            _contextData.LeaveLevel(1);
        }

        private void StartDocumentEvent(EnvelopeDataRow envelope, JobDataRow job, StreamingProperties props)
        {
            _contextData.EnterLevel(2);
            if (_onDocumentStartScript != null)
            {
                ICcmStreamContext context = new CcmStreamContext(_stream, CurrentStack, envelope, job,
                    envelope.OrganisationalMetadata, props, _contextData);
                InvokeScript(_onDocumentStartScript, context);
            }
        }

        private void EndDocumentEvent(EnvelopeDataRow envelope, JobDataRow job, StreamingProperties props)
        {
            if (_onDocumentEndScript != null)
            {
                ICcmStreamContext context = new CcmStreamContext(_stream, CurrentStack, envelope, job,
                    envelope.OrganisationalMetadata, props, _contextData);
                InvokeScript(_onDocumentEndScript, context);
            }
            _contextData.LeaveLevel(2);
        }

        private void PageEvent(OdinXmlStreamDocument document, int page, EnvelopeDataRow envelope, JobDataRow job, StreamingProperties props)
        {
            // Page events enter no level, and their context carries the document and page index
            // instead of the stream.
            if (_onPageScript != null)
            {
                ICcmPageContext context = new CcmPageContext(CurrentStack, envelope, job, document, page,
                    envelope.OrganisationalMetadata, props, _contextData);
                InvokeScript(_onPageScript, context);
            }
        }
    }
}
