/*
 * Claims one pending request from the database, parses its stored XML file into an application,
 * correspondence or import request, and turns it into a list of correspondences to register.
 * ProcessRequest runs the steps in a fixed order: claim, parse, apply the plugin rules
 * (application requests only), move any accompanying import zip into document pack storage, then
 * update the request record and insert the correspondences. Each step wraps its failures in a
 * ComponentException with its own error token. On failure ProcessRequest marks the request in
 * error; through the two storage path fields it shares with SetRequestInError, a zip that was
 * already moved is moved back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml.Linq;
using IxleRen.Common.Types;
using IxleRen.Common.Types.CcmDbAccess;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
    public class ApplicationComponent : ComponentWithContext, IApplication
    {
        /// <summary>
        /// Category passed with every ComponentException raised in this class; the error tokens
        /// below identify which step of ProcessRequest failed.
        /// </summary>
        protected const string CcmApplicationCategory = "CcmApplication";
        protected const string ErrorTokenErrorClaimingRequest = "ErrorClaimingRequest";
        protected const string ErrorTokenErrorParsingRequestFile = "ErrorParsingRequestFile";
        protected const string ErrorTokenErrorApplyingApplicationRules = "ErrorApplyingApplicationRules";
        protected const string ErrorTokenErrorProcessingImportPackFile = "ErrorProcessingImportPackFile";
        protected const string ErrorTokenErrorUpdatingDatabase = "ErrorUpdatingDatabase";

        /// <summary>
        /// Assigned only in LoadPrivate; ProcessRequest dereferences it when a request yields an
        /// empty correspondence list.
        /// </summary>
        private Accounter _accounter;
        /// <summary>
        /// Path of the import zip beside the request file, and path of its destination in document
        /// pack storage. ProcessRequest resets both for each request, VerifyAndMoveImportPack sets
        /// them, and SetRequestInError reads them to undo the move.
        /// </summary>
        private string _storageImportPackFile;
        private string _storageDocumentPackFile;

        /// <summary>
        /// Root folder for per-request rule trace folders; a null or empty value turns tracing off
        /// in CreateTraceDirectory.
        /// </summary>
        public string TraceDirectory { get; private set; }

        protected override void LoadPrivate()
        {
            _accounter = new Accounter(this, Trace);
        }

        protected override void CleanupPrivate(bool disposing)
        {
        }

        public ApplicationComponent(string traceDirectory)
            : base(false)
        {
            TraceDirectory = traceDirectory;
        }

        public ApplicationComponent(CcmContext context, string traceDirectory)
            : base(context)
        {
            TraceDirectory = traceDirectory;
        }

        /// <summary>
        /// Handles at most one request per call and returns false when there was nothing to claim.
        /// It returns true once the request record and its correspondences are stored. On any
        /// failure it rethrows a ComponentException after trying to mark the claimed request in
        /// error.
        /// </summary>
        public bool ProcessRequest()
        {
            DbRequest inputRequest = null;

            // Clears the paths left by the previous call, so that a failure before
            // VerifyAndMoveImportPack cannot make SetRequestInError move a zip that belongs to an
            // earlier request.
            _storageDocumentPackFile = null;
            _storageImportPackFile = null;

            // The inner try turns any other exception into a ComponentException, carrying the
            // request ID when one was claimed, so that the outer catch handles every failure the
            // same way.
            try {
                try {
                    inputRequest = ClaimRequest();

                    if (inputRequest == null) {
                        return false;
                    }

                    Trace.ForceTraceInformation("Claimed request with ID {0} for application.", inputRequest.Id);

                    Request parsedRequest = ParseRequestFile(inputRequest);

                    Trace.ForceTraceInformation("Parsed request file for request with ID {0}.", inputRequest.Id);

                    IReadOnlyList<RegisteredCorrespondence> addedCorrespondences = null;

                    // Application requests get their correspondences from the plugin rules.
                    // Correspondence requests carry their own list. An import request carries
                    // exactly one correspondence, which is wrapped in a one-item list.
                    if (parsedRequest is ApplicationRequest) {
                        addedCorrespondences = ApplyApplicationRules(parsedRequest as ApplicationRequest);

                        Trace.ForceTraceInformation("Applied application rules for request with ID {0}.", inputRequest.Id);
                    } else if (parsedRequest is CorrespondenceRequest) {
                        addedCorrespondences = (parsedRequest as CorrespondenceRequest).Correspondences;
                    } else if (parsedRequest is ImportRequest) {
                        ImportRequest importRequest = parsedRequest as ImportRequest;

                        addedCorrespondences = new List<RegisteredCorrespondence> { importRequest.Correspondence };
                    }

                    // Runs before the database update, so a missing or unexpected zip fails the
                    // request before any correspondence row is written.
                    VerifyAndMoveImportPack(parsedRequest);

                    UpdateDatabase(inputRequest, parsedRequest.Reference, addedCorrespondences);

                    Trace.ForceTraceInformation("Stored correspondences, and updated source request record, for request with ID {0}.", inputRequest.Id);

                    // Only an empty list reaches this branch, for example when the rules of an
                    // application request produce no elements. UpdateDatabase has already stamped
                    // CompletedAt in that case.
                    if (addedCorrespondences != null && addedCorrespondences.Count == 0 && _accounter.AccountRequests) {
                        //
                        // No correspondences! However, the record HAS to be accounted for accounting purposes. So what we do is that
                        // we immediately invoke the accounter for this completed request.
                        //
                        _accounter.AccountRequestCompletion(inputRequest);
                    }

                    return true;
                } catch (Exception ex) {
                    if (ex is ComponentException) {
                        throw;
                    }

                    // The message suffix names the request ID only when a request was actually
                    // claimed.
                    throw new ComponentException(CcmApplicationCategory, ErrorTokenUnhandledError, inputRequest != null ? inputRequest.Id : (long?) null, ex, "Unexpected error during Application{0}.", inputRequest == null ? string.Empty : string.Format(" of request with ID {0}", inputRequest.Id));
                }
            } catch (ComponentException ex) {
                // setInErrorException stays null when marking succeeds or when no request was
                // claimed, and then the original exception is rethrown. If marking itself fails,
                // both errors are traced and the marking failure is thrown instead; its message
                // includes the original error.
                ComponentException setInErrorException = null;

                if (inputRequest != null && SetRequestInError(inputRequest, ex.CreateErrorMessage(), out setInErrorException)) {
                    ex.SetHandled();
                }

                Trace.TraceEvent(TraceEventType.Error, 100, ex.CreateErrorMessage());

                if (setInErrorException == null) {
                    throw;
                }

                Trace.TraceEvent(TraceEventType.Error, 100, setInErrorException.CreateErrorMessage());

                throw setInErrorException;
            }
        }

        /// <summary>
        /// ProcessRequest treats a null result as no pending work. Any exception from the database
        /// becomes ErrorClaimingRequest.
        /// </summary>
        private DbRequest ClaimRequest()
        {
            try {
                return Context.Database.ClaimRequest();
            } catch (Exception ex) {
                throw new ComponentException(CcmApplicationCategory, ErrorTokenErrorClaimingRequest, ex, "Failed to claim request record from the database.");
            }
        }

        /// <summary>
        /// Reads the request XML from the storage folder at the path StorageLocation derives from
        /// the request ID, then dispatches on which request-type element the root holds. A missing
        /// file, invalid XML and a failed Create all surface as ErrorParsingRequestFile, with the
        /// file name in the message.
        /// </summary>
        private Request ParseRequestFile(DbRequest requestRecord)
        {
            string filename = Path.Combine(Context.Config.Settings.StorageFolder, StorageLocation.RequestFile(requestRecord.Id));

            try {
                if (!File.Exists(filename)) {
                    throw new CcmException("Request file '{0}' not found.", filename);
                }

                XElement doc = XmlUtilExtensions.Load(filename);

                switch (doc.Choice<RequestType>(CcmNamespaces.Ccm)) {
                    case RequestType.Application:
                        return ApplicationRequest.Create(doc, requestRecord.Id, Context);
                    case RequestType.Correspondence:
                        return CorrespondenceRequest.Create(doc, requestRecord.Id, Context);
                    case RequestType.Import:
                        return ImportRequest.Create(doc, requestRecord.Id, Context);
                    default:
                        throw new Exception("Internal error. Unreachable code reached.");
                }
            } catch (Exception ex) {
                throw new ComponentException(CcmApplicationCategory, ErrorTokenErrorParsingRequestFile, ex, "Failed to parse request file '{0}'.", filename);
            }
        }

        /// <summary>
        /// Each application event element is fed in turn to the plugin's ApplicationStep, and every
        /// element it returns is registered as an uncomposed correspondence tied to this request.
        /// One work object is reused for all events, with only its Xml replaced each time, and the
        /// results are appended in event order. For example, two events that yield 3 and 0 elements
        /// give a list of 3.
        /// </summary>
        private IReadOnlyList<RegisteredCorrespondence> ApplyApplicationRules(ApplicationRequest applicationRequest)
        {
            List<RegisteredCorrespondence> generatedCorrespondences = new List<RegisteredCorrespondence>();

            try {
                // With no rules configured, the request fails here instead of silently producing
                // no correspondences.
                if (Context.Config.Plugin == null || Context.Config.Plugin.ApplicationStep == null) {
                    throw new CcmException("An ApplicationRequest was submitted, but there is no Application Configuration set.");
                }

                string applicationRulesTraceFolder = CreateTraceDirectory(applicationRequest);
                ApplicationWorkObject workObject = new ApplicationWorkObject();

                foreach (XElement pack in applicationRequest.ApplicationEvents) {
                    workObject.Xml = pack;

                    foreach (XElement el in Context.Config.Plugin.ApplicationStep.Apply(workObject, Context, applicationRulesTraceFolder)) {
                        generatedCorrespondences.Add(RegisteredUncomposedCorrespondence.Create(el, applicationRequest.Id, Context, RequestType.Application));
                    }
                }

                return generatedCorrespondences;
            } catch (Exception ex) {
                throw new ComponentException(CcmApplicationCategory, ErrorTokenErrorApplyingApplicationRules, ex, "Unable to apply application rules to request with ID {0}.", applicationRequest.Id);
            }
        }
			
        /// <summary>
        /// The trace folder is TraceDirectory/ApplicationRules-Request-{id}, or null when
        /// TraceDirectory is empty. If creating it fails, the method only logs a warning and
        /// returns null, so trace setup does not fail the request.
        /// </summary>
        private string CreateTraceDirectory(ApplicationRequest applicationRequest)
        {
            try {
                string result = string.IsNullOrEmpty(TraceDirectory) ? null : Path.Combine(TraceDirectory, string.Format("ApplicationRules-Request-{0}", applicationRequest.Id));

                if (result != null) {
                    Directory.CreateDirectory(result);
                }

                return result;
            } catch (Exception ex) {
                Context.Logger.TraceEvent(TraceEventType.Warning, 0, "An error occurred whilst initializing trace mode for registration of request with ID {0}: {1}", applicationRequest.Id, ex.CreateErrorMessage());

                return null;
            }
        }

        /// <summary>
        /// The import pack zip is expected next to the request file, at the same path with a .zip
        /// extension. An import request must have one, and it is moved to the document pack
        /// location of its single correspondence; any other request type must not have one. The
        /// path fields are set before the move so that SetRequestInError can reverse it if a later
        /// step fails.
        /// </summary>
        private void VerifyAndMoveImportPack(Request request)
        {
            _storageImportPackFile = Path.ChangeExtension(Path.Combine(Context.Config.Settings.StorageFolder, StorageLocation.RequestFile(request.Id)), ".zip");

            if (request is ImportRequest) {
                if (!File.Exists(_storageImportPackFile)) {
                    throw new ComponentException(CcmApplicationCategory, ErrorTokenErrorProcessingImportPackFile, "Import request with ID {0} and reference '{1}' was submitted without accompanying import pack zip file.", request.Id, request.Reference);
                }

                _storageDocumentPackFile = Path.Combine(Context.Config.Settings.StorageFolder, StorageLocation.DocumentPackZip((request as ImportRequest).Correspondence.Id));

                try {
                    string directory = Path.GetDirectoryName(_storageDocumentPackFile);

                    // GetDirectoryName gives null or empty for a root path or a bare file name,
                    // and CreateDirectory cannot take either.
                    if (string.IsNullOrEmpty(directory)) {
                        throw new InvalidOperationException(string.Format("Internal error. Unable to extract directory from document pack location '{0}'.", _storageDocumentPackFile));
                    }

                    Directory.CreateDirectory(directory);
                    // File.Move throws when the destination already exists, which fails the
                    // request with ErrorProcessingImportPackFile.
                    File.Move(_storageImportPackFile, _storageDocumentPackFile);

                    Trace.TraceEvent(TraceEventType.Verbose, 50, "Moved import pack file from '{0}' to '{1}'.", _storageImportPackFile, _storageDocumentPackFile);
                } catch (Exception ex) {
                    throw new ComponentException(CcmApplicationCategory, ErrorTokenErrorProcessingImportPackFile, ex, "Unable to move import pack file for import request with ID {0} and reference '{1}' from '{2}' to '{3}'.", request.Id, request.Reference, _storageImportPackFile, _storageDocumentPackFile);
                }
            } else if (File.Exists(_storageImportPackFile)) {
                throw new ComponentException(CcmApplicationCategory, ErrorTokenErrorProcessingImportPackFile, "Request with ID {0} and reference '{1}' was submitted with an accompanying import pack zip file, but is not an import request.", request.Id, request.Reference);
            }
        }

        /// <summary>
        /// The request update and the correspondence inserts are grouped in one WrapInTransaction
        /// call. ExpectedCorrespondences records how many rows follow. With zero correspondences
        /// the request is also stamped completed right away. Each correspondence row starts as
        /// Waiting.
        /// </summary>
        private void UpdateDatabase(DbRequest inputRequest, string reference, IReadOnlyList<RegisteredCorrespondence> outputCorrespondences)
        {
            try {
                Context.Database.WrapInTransaction(() => {
                    inputRequest.Reference = reference;
                    inputRequest.ExpectedCorrespondences = outputCorrespondences.Count;
                    inputRequest.ItemStatus = ItemStatus.Processed;
                    // FinishAt and CompletedAt are stored in UTC.
                    inputRequest.FinishAt = DateTime.UtcNow;

                    if (outputCorrespondences.Count == 0) {
                        inputRequest.CompletedAt = DateTime.UtcNow;
                    }

                    Context.Database.Update(inputRequest);

                    foreach (RegisteredCorrespondence correspondence in outputCorrespondences) {
                        DbRegisteredCorrespondance record = correspondence.CreateDatabaseObject();

                        record.ItemStatus = ItemStatus.Waiting;

                        Context.Database.Insert(record);
                    }
                });
            } catch (Exception ex) {
                throw new ComponentException(CcmApplicationCategory, ErrorTokenErrorUpdatingDatabase, ex, "Unable to update database after processing for request with ID {0}.", inputRequest.Id);
            }
        }

        /// <summary>
        /// Returns true once the error is stored on the record. Otherwise it returns false and
        /// passes back a ComponentException that includes the original error message.
        /// </summary>
        private bool SetRequestInError(DbRequest record, string errorMessage, out ComponentException setInErrorException)
        {
            try {
                // A zip counts as moved when its source is gone and its destination exists; it is
                // then moved back, restoring the state from before VerifyAndMoveImportPack. If
                // this move fails, SetInError is skipped and the failure is reported as a database
                // update error.
                if (_storageImportPackFile != null && _storageDocumentPackFile != null && !File.Exists(_storageImportPackFile) && File.Exists(_storageDocumentPackFile)) {
                    File.Move(_storageDocumentPackFile, _storageImportPackFile);
                }

                Context.Database.SetInError(record, errorMessage);

                setInErrorException = null;

                return true;
            } catch (Exception ex) {
                setInErrorException = new ComponentException(CcmApplicationCategory, ErrorTokenErrorUpdatingDatabase, record.Id, ex, "Unable to mark request record with ID {0} as erroneous in the database. Original error was: {1}", record.Id, errorMessage);

                return false;
            }
        }
    }
}
