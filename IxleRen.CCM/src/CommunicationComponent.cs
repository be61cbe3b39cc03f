/*
 * Runs one correspondence at a time through claim, read, compose, communicate and finish. Normal
 * mode uses the database, and debug mode uses XML files from the debug input folder.
 * CommunicateCorrespondence calls the private steps in that order, and each step wraps its own
 * failures in a ComponentException carrying a step-specific token. The claimed database record and
 * the debug file paths are kept as locals, so that when any step fails SetCorrespondenceInError
 * can mark the record in error or move the debug files to the error folder. LoadPrivate must have
 * run first, because it sets up the debug file finder and the accounter that later steps read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using IxleRen.Common.Types;
using IxleRen.Common.Types.CcmDbAccess;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
    public class CommunicationComponent : ComponentWithContext, ICommunication
    {
        /// <summary>
        /// Category passed to every ComponentException raised by this component.
        /// </summary>
        protected const string CcmCommunicationCategory = "CcmCommunication";

        #region ErrorTokens
        /// <summary>
        /// Each token identifies the step that failed; the finishing token is also reused when
        /// putting a correspondence in error fails.
        /// </summary>
        private const string ErrorTokenErrorClaimingCorrespondence = "ErrorClaimingCorrespondence";
        private const string ErrorTokenErrorReadingCorrespondence = "ErrorReadingCorrespondence";
        private const string ErrorTokenErrorComposingCorrespondence = "ErrorComposingCorrespondence";
        private const string ErrorTokenErrorCommunicatingCorrespondence = "ErrorCommunicatingCorrespondence";
        private const string ErrorTokenErrorFinishingCorrespondence = "ErrorFinishingCorrespondence";
        private const string ErrorTokenCommRulesNotConfigured = "ErrorCommRulesNotConfigured";
        #endregion

        /// <summary>
        /// Supplies the next debug input file. It is created only when the context is in debug
        /// mode, so it stays null otherwise, and it is disposed in CleanupPrivate.
        /// </summary>
        private FileFinder _debugFileFinder;

        /// <summary>
        /// Only XML files in the debug input folder are picked up as debug correspondences; a .zip
        /// with the same base name beside one is read as its import pack.
        /// </summary>
        private const string DebugSearchPattern = "*.xml";

        /// <summary>
        /// Accounts completed requests in FinishCorrespondence; it is left null when loading goes
        /// through CreateTestInstance, which skips accounting.
        /// </summary>
        private Accounter _accounter;

        /// <summary>
        /// Normal loading always includes accounting.
        /// </summary>
        protected override void LoadPrivate()
        {
            LoadPrivate(true);
        }

        /// <summary>
        /// Rejects a configuration without communication rule sets before anything is processed; a
        /// null list and an empty list both raise ErrorCommRulesNotConfigured.
        /// </summary>
        private void LoadPrivate(bool loadAccounting)
        {
            if (Context.Debug)
            {
                _debugFileFinder = new FileFinder();
                _debugFileFinder.Initialize(Context.DebugFolders.Input, DebugSearchPattern);
            }
            if (Context.Config.Plugin.CommunicationRuleSets == null || Context.Config.Plugin.CommunicationRuleSets.Count == 0)
            {
                throw new ComponentException(CcmCommunicationCategory, ErrorTokenCommRulesNotConfigured, "No Communication rules configured");
            }

            if (loadAccounting)
            {
                // Gets this component and its trace source, and is consulted after a request
                // finishes.
                _accounter = new Accounter(this, Trace);
            }
        }

        /// <summary>
        /// Only the debug file finder needs releasing; the field is nulled so that a second cleanup
        /// call does nothing.
        /// </summary>
        protected override void CleanupPrivate(bool disposing)
        {
            if (_debugFileFinder != null)
            {
                _debugFileFinder.Dispose();
                _debugFileFinder = null;
            }
        }

        /// <summary>
        /// Keeps the trace directory that the communication step later receives from
        /// CommunicationStep.Apply.
        /// </summary>
        public CommunicationComponent(string traceDirectory)
            : base(false)
        {
            TraceDirectory = traceDirectory;
        }

        /// <summary>
        /// Builds a component around a given context and loads it without creating the accounter,
        /// so the rule-set check and debug finder setup still run but no accounting object exists.
        /// </summary>
        public static CommunicationComponent CreateTestInstance(CcmContext context)
        {
            var testComponent = new CommunicationComponent(context);

            testComponent.LoadPrivate(false);

            return testComponent;
        }

        /// <summary>
        /// Used only by CreateTestInstance; the trace directory is set to an empty string rather
        /// than left null.
        /// </summary>
        private CommunicationComponent(CcmContext context)
            : base(context)
        {
            TraceDirectory = string.Empty;
        }

        public string TraceDirectory { get; private set; }

        /// <summary>
        /// Processes at most one correspondence. It returns true when every step ran, and false
        /// when there was nothing to claim (normal mode) or no input file left (debug mode);
        /// failures are thrown after the correspondence has been put in error where possible.
        /// </summary>
        public bool CommunicateCorrespondence()
        {
            DbRegisteredCorrespondance correspondenceRecord = null;
            string debugInputCorrespondenceFile = null;
            string debugImportedDocumentPackFile = null;

            try
            {
                try
                {
                    // In debug mode claiming always returns false without touching the database,
                    // so the run carries on to ReadCorrespondence, which picks the next debug file
                    // instead.
                    if (!ClaimCorrespondence(out correspondenceRecord) && !Context.Debug)
                    {
                        return false;
                    }

                    RegisteredCorrespondence correspondence;

                    // Outside debug mode reading either succeeds or throws, so a false return only
                    // stops the run in debug mode, when the input folder has no more XML files.
                    if (!ReadCorrespondence(correspondenceRecord, out correspondence, out debugInputCorrespondenceFile, out debugImportedDocumentPackFile) && Context.Debug)
                    {
                        return false;
                    }

                    var composedCorrespondence = ComposeCorrespondence(correspondence);

                    var communicatedCorrespondence = CommunicateCorrespondence(composedCorrespondence);

                    FinishCorrespondence(communicatedCorrespondence, correspondenceRecord, debugInputCorrespondenceFile, debugImportedDocumentPackFile);

                    return true;
                }
                catch (Exception exception)
                {
                    // Exceptions already raised as ComponentException by a step keep their step
                    // token. Anything else is wrapped with the unhandled-error token and, when a
                    // record was claimed, its ID and reference.
                    if (exception is ComponentException)
                    {
                        throw;
                    }

                    throw new ComponentException(CcmCommunicationCategory, ErrorTokenUnhandledError, correspondenceRecord == null ? (long?)null : correspondenceRecord.Id, exception, correspondenceRecord == null ? "Unexpected error during communication." : string.Format("Unexpected error during communication of input correspondence with reference '{0}' and ID {1}.", correspondenceRecord.Reference, correspondenceRecord.Id));
                }
            }
            catch (ComponentException catchException)
            {
                // Every ComponentException lands here, whether it came from a step or from the
                // wrapping above. The correspondence is put in error only when there is something
                // to mark: a claimed record in normal mode, or a read input file in debug mode.
                ComponentException setInErrorException = null;

                // && binds tighter than ||, so this reads as (not debug and record claimed) or
                // (debug and input file known).
                if (!Context.Debug && correspondenceRecord != null || Context.Debug && debugInputCorrespondenceFile != null)
                {
                    if (SetCorrespondenceInError(correspondenceRecord, catchException.AggregateMessages(), debugInputCorrespondenceFile, debugImportedDocumentPackFile, out setInErrorException))
                    {
                        // The original error is marked handled only once the correspondence itself
                        // has been put in error.
                        catchException.SetHandled();
                    }
                }

                Trace.TraceEvent(TraceEventType.Error, 100, catchException.CreateErrorMessage());

                // When putting in error failed, that second failure is traced as well and thrown
                // in place of the original, whose message was already traced above.
                if (setInErrorException != null)
                {
                    Trace.TraceEvent(TraceEventType.Error, 100, setInErrorException.CreateErrorMessage());

                    throw setInErrorException;
                }

                // Otherwise the original exception is rethrown with its stack intact.
                throw;
            }
        }

        /// <summary>
        /// Returns true with the record when the database hands out a correspondence. It returns
        /// false with a null record when none is waiting, and always in debug mode.
        /// </summary>
        private bool ClaimCorrespondence(out DbRegisteredCorrespondance correspondenceRecord)
        {
            try
            {
                // Assigned first so the out parameter is set on the debug early return and stays
                // null for the caller if the database call throws.
                correspondenceRecord = null;

                if (Context.Debug)
                {
                    return false;
                }
                correspondenceRecord = Context.Database.ClaimCorrespondence();

                if (correspondenceRecord == null)
                {
                    Trace.TraceEvent(TraceEventType.Verbose, 0, "No Registered Correspondences found to claim.");

                    return false;
                }

                Trace.ForceTraceInformation("Claimed Registered Correspondence with reference '{0}' and ID {1}", correspondenceRecord.Reference, correspondenceRecord.Id);

                return true;
            }
            catch (Exception exception)
            {
                // Any claim failure becomes ErrorClaimingCorrespondence; the caller then has no
                // record, so nothing is put in error.
                throw new ComponentException(CcmCommunicationCategory, ErrorTokenErrorClaimingCorrespondence, exception, "Failed to claim a Registered Correspondence.");
            }
        }

        /// <summary>
        /// Turns the claimed record into a RegisteredCorrespondence in normal mode, or loads the
        /// next XML file in debug mode. The debug file paths are returned through out parameters so
        /// the caller can finish the file or fail it later.
        /// </summary>
        private bool ReadCorrespondence(DbRegisteredCorrespondance correspondenceRecord, out RegisteredCorrespondence correspondence, out string debugInputCorrespondenceFile, out string debugImportedDocumentPackFile)
        {
            // Cleared up front so both paths are null on every non-debug path and on any failure
            // before a file is chosen.
            debugInputCorrespondenceFile = null;
            debugImportedDocumentPackFile = null;

            try
            {
                if (!Context.Debug)
                {
                    correspondence = RegisteredCorrespondence.FromDatabaseObject(correspondenceRecord, Context.Config);

                    return true;
                }

                debugInputCorrespondenceFile = _debugFileFinder.NextFile;

                // A null or empty result means the finder has no more files.
                if (string.IsNullOrEmpty(debugInputCorrespondenceFile))
                {
                    Trace.TraceEvent(TraceEventType.Verbose, 0, "No Debug Registered Correspondences found in '{0}' to claim.", Context.DebugFolders.Input);

                    correspondence = null;
                    debugInputCorrespondenceFile = null;

                    return false;
                }

                // Lets the context adapt to the chosen input file before the correspondence is
                // built from it.
                Context.AdjustForDebugInput(debugInputCorrespondenceFile);

                // The import pack is looked for beside the input file under the same base name,
                // e.g. input 'letter1.xml' gives 'letter1.zip' in the debug input folder.
                debugImportedDocumentPackFile = Path.Combine(Context.DebugFolders.Input, Path.GetFileNameWithoutExtension(debugInputCorrespondenceFile) + ".zip");

                // When an import pack exists, the correspondence is created as already composed
                // with ID 0, so ComposeCorrespondence skips composition for it.
                if (File.Exists(debugImportedDocumentPackFile))
                {
                    correspondence = RegisteredComposedCorrespondence.Create(XDocument.Load(debugInputCorrespondenceFile).Root, 0, Context, RequestType.DebugFromFile);

                    // The pack is handed to the correspondence, which returns the path it now
                    // lives at.
                    var newPath = correspondence.AddDebugImportPack(debugImportedDocumentPackFile, Context);

                    Trace.TraceEvent(TraceEventType.Verbose, 0, "Found import Document Pack '{1}' in debug mode, and moved it to '{0}'.", newPath, debugImportedDocumentPackFile);
                }
                else
                {
                    correspondence = RegisteredUncomposedCorrespondence.Create(XDocument.Load(debugInputCorrespondenceFile).Root, 0, Context, RequestType.NormalFile);

                    // Cleared so that error handling does not look for a pack that does not exist.
                    debugImportedDocumentPackFile = null;

                    Trace.TraceEvent(TraceEventType.Verbose, 0, "No import Document Pack found in debug mode; correspondence will be composed.");
                }

                Trace.ForceTraceInformation("Claimed input file '{0}' for processing in debug mode.", debugInputCorrespondenceFile);

                return true;
            }
            catch (Exception exception)
            {
                // The error carries the input file path in debug mode and the record ID otherwise.
                if (Context.Debug)
                {
                    throw new ComponentException(CcmCommunicationCategory, ErrorTokenErrorReadingCorrespondence, debugInputCorrespondenceFile, exception, "Failed to read debug degistered correspondence from input file '{0}'.", debugInputCorrespondenceFile);
                }

                throw new ComponentException(CcmCommunicationCategory, ErrorTokenErrorReadingCorrespondence, correspondenceRecord.Id, exception, "Failed to deseralize registered correspondence with reference '{0}' and ID {1} from the database.", correspondenceRecord.Reference, correspondenceRecord.Id);
            }
        }

        /// <summary>
        /// Produces a ComposedCorrespondence whose document pack has been extracted and parsed from
        /// the storage folder. Uncomposed correspondences are first composed into the pack zip at
        /// StorageLocation.DocumentPackZip(id); for composed ones that zip is read as it stands.
        /// </summary>
        private ComposedCorrespondence ComposeCorrespondence(RegisteredCorrespondence correspondence)
        {
            try
            {
                RegisteredComposedCorrespondence registeredComposedCorrespondence;

                // Stays null for already composed correspondences, so optional-document filtering
                // only follows a fresh composition.
                IEnumerable<string> optionalDocumentStrings = null;

                if (correspondence is RegisteredUncomposedCorrespondence)
                {
                    var uncomposedCorrespondence = correspondence as RegisteredUncomposedCorrespondence;

                    Trace.TraceEvent(TraceEventType.Verbose, 0, "Starting composition for correspondence with reference '{0}' and ID {1}.", uncomposedCorrespondence.Reference, uncomposedCorrespondence.Id);

                    optionalDocumentStrings = uncomposedCorrespondence.OptionalDocuments;

                    // Writes the document pack zip from the type's template and the data backbone.
                    // The imports file path is passed only when the correspondence has imports,
                    // and null otherwise.
                    Composition.Compose(Path.Combine(Context.Config.Settings.StorageFolder, StorageLocation.DocumentPackZip(uncomposedCorrespondence.Id)), 
                                        "Composition-" + uncomposedCorrespondence.Id.ToString(CultureInfo.InvariantCulture),
                                        uncomposedCorrespondence.CorrespondenceType.DocumentPackTemplate,
                                        uncomposedCorrespondence.DataBackbone,
                                        uncomposedCorrespondence.HasImports ? Path.Combine(Context.Config.Settings.StorageFolder, StorageLocation.ImportsFile(uncomposedCorrespondence.RequestId, uncomposedCorrespondence.Id)) : null,
                                        Context);

                    Trace.TraceEvent(TraceEventType.Information, 10, "Finished composition for correspondence with reference '{0}' and ID {1}.", uncomposedCorrespondence.Reference, uncomposedCorrespondence.Id);

                    // Wraps the newly composed correspondence so that both branches continue with
                    // the same type.
                    registeredComposedCorrespondence = new RegisteredComposedCorrespondence(uncomposedCorrespondence);
                }
                else if (correspondence is RegisteredComposedCorrespondence)
                {
                    registeredComposedCorrespondence = correspondence as RegisteredComposedCorrespondence;
                }
                else
                {
                    // Any other subtype is rejected and surfaces as ErrorComposingCorrespondence.
                    throw new InvalidOperationException("Registered correspondence is neither composed nor uncomposed.");
                }

                Trace.TraceEvent(TraceEventType.Verbose, 0, "Processing document pack for correspondence with reference '{0}' and ID {1}.", correspondence.Reference, correspondence.Id);

                // Both branches meet here: the zip at DocumentPackZip(id) is extracted into
                // DocumentPackFolder(id) under the storage folder and parsed against the
                // correspondence type.
                var composedDocumentPack = Composition.ExtractAndParseDocumentPack(Path.Combine(Context.Config.Settings.StorageFolder, StorageLocation.DocumentPackZip(correspondence.Id)), Path.Combine(Context.Config.Settings.StorageFolder, StorageLocation.DocumentPackFolder(correspondence.Id)), correspondence.CorrespondenceType, Context);

                var composedCorrespondence = new ComposedCorrespondence(registeredComposedCorrespondence, composedDocumentPack);

                if (optionalDocumentStrings != null)
                {
                    // Optional document names are matched without regard to case, so 'Leaflet' and
                    // 'leaflet' count as the same document.
                    composedCorrespondence.ComposedDocumentPack.FilterOptionals(new HashSet<string>(optionalDocumentStrings, StringComparer.InvariantCultureIgnoreCase));
                }

                Trace.TraceEvent(TraceEventType.Information, 10, "Processed document pack for correspondence with reference '{0}' and ID {1}.", correspondence.Reference, correspondence.Id);

                return composedCorrespondence;
            }
            catch (Exception exception)
            {
                throw new ComponentException(CcmCommunicationCategory, ErrorTokenErrorComposingCorrespondence, correspondence.Id, exception, "Failed to compose correspondence with reference '{0}' and ID {1}.", correspondence.Reference, correspondence.Id);
            }
        }

        /// <summary>
        /// Runs the communication step with this component's trace directory; any failure becomes
        /// ErrorCommunicatingCorrespondence carrying the correspondence ID.
        /// </summary>
        private CommunicatedCorrespondence CommunicateCorrespondence(ComposedCorrespondence correspondence)
        {
            try
            {
                Trace.TraceEvent(TraceEventType.Verbose, 0, "Starting communication step for correspondence with reference '{0}' and ID {1}", correspondence.Reference, correspondence.Id);

                var communicatedCorrespondence = CommunicationStep.Apply(correspondence, Context, TraceDirectory);

                Trace.TraceEvent(TraceEventType.Information, 10, "Finished communication step for correspondence with reference '{0}' and ID {1}", correspondence.Reference, correspondence.Id);

                return communicatedCorrespondence;
            }
            catch (Exception exception)
            {
                throw new ComponentException(CcmCommunicationCategory, ErrorTokenErrorCommunicatingCorrespondence, correspondence.Id, exception, "Failed to communicate correspondence with reference '{0}' and ID {1}", correspondence.Reference, correspondence.Id);
            }
        }

        /// <summary>
        /// Stores the results of a communicated correspondence. It queues the inserts for every
        /// print and electronic communication, then has the database process that queue together
        /// with marking the record finished and updating the request counters.
        /// </summary>
        private void FinishCorrespondence(CommunicatedCorrespondence correspondence, DbRegisteredCorrespondance correspondenceRecord, string debugInputCorrespondenceFile, string debugImportedDocumentPackFile)
        {
            if (Context.Debug)
            {
                throw new NotImplementedException("Debug mode output for the Communication Component has not been implemented yet.");
            }

            try
            {
                // Inserts from both kinds of communication are collected before anything is
                // written, so a serialization failure stops this step before the database is
                // touched.
                var queue = new DatabaseInsertQueue();

                foreach (var printCommunication in correspondence.PrintCommunications)
                {
                    try
                    {
                        Trace.TraceEvent(TraceEventType.Verbose, 0, "Serializing print communication with ID {0}.", printCommunication.Id);

                        printCommunication.AddToQueue(queue, Context);

                        Trace.TraceEvent(TraceEventType.Verbose, 0, "Serialized print communication with ID {0}.", printCommunication.Id);
                    }
                    catch (Exception exception)
                    {
                        // The message names the failing communication; the outer catch then adds
                        // the correspondence context.
                        throw new CcmException(exception, "Failed to serialize print communication with ID {0}.", printCommunication.Id);
                    }
                }

                foreach (var electronicCommunication in correspondence.ElectronicCommunications)
                {
                    try
                    {
                        Trace.TraceEvent(TraceEventType.Verbose, 0, "Serializing electronic communication with ID {0}.", electronicCommunication.Id);

                        electronicCommunication.AddToQueue(queue, Context);

                        Trace.TraceEvent(TraceEventType.Verbose, 0, "Serialized electronic communication with ID {0}.", electronicCommunication.Id);
                    }
                    catch (Exception exception)
                    {
                        throw new CcmException(exception, "Failed to serialize electronic communication with ID {0}.", electronicCommunication.Id);
                    }
                }

                bool requestFinished;

                try
                {
                    // Process gets the queue and a callback; the callback's result says whether
                    // the whole request is now complete.
                    requestFinished = Context.Database.Process(
                        queue,
                        database =>
                        {
                            database.SetFinished(correspondenceRecord);

                            bool requestFailed;

                            // Adds 1 to the communicated-correspondence counter and adds the
                            // number of created communications to the expected-communication
                            // counter; e.g. 2 print and 1 electronic communications add 3. The
                            // request counts as finished only when the update reports it and no
                            // failure was reported.
                            return database.UpdateRequestCounts(correspondence.RequestId, out requestFailed, "REQ_COMMUNICATED_CORRS", 1, "REQ_EXPECTED_COMMS", correspondence.PrintCommunications.Count + correspondence.ElectronicCommunications.Count) && !requestFailed;
                        });
                }
                catch (Exception exception)
                {
                    throw new CcmException(exception, "Failed to insert database records for the processed results of the correspondence with reference '{0}' and ID {1}", correspondence.Reference, correspondence.Id);
                }

                // Accounting runs only for finished requests and only when the accounter is set to
                // account requests; the request row is read back by its ID.
                if (requestFinished && _accounter.AccountRequests)
                {
                    _accounter.AccountRequestCompletion(Context.Database.Get<DbRequest>(correspondence.RequestId));
                }

                if (Context.Debug && debugInputCorrespondenceFile != null && File.Exists(debugInputCorrespondenceFile))
                {
                    File.Delete(debugInputCorrespondenceFile);

                    Trace.TraceEvent(TraceEventType.Verbose, 0, "Removed debug input correspondence file '{0}'", debugInputCorrespondenceFile);

                    if (debugImportedDocumentPackFile != null && File.Exists(debugImportedDocumentPackFile))
                    {
                        File.Delete(debugImportedDocumentPackFile);

                        Trace.TraceEvent(TraceEventType.Verbose, 0, "Removed debug import Document Pack '{0}'", debugImportedDocumentPackFile);
                    }
                }

                Trace.ForceTraceInformation("Created {0} print and {1} electronic communications for the correspondence with reference '{2}' and ID {3}", correspondence.PrintCommunications.Count, correspondence.ElectronicCommunications.Count, correspondence.Reference, correspondence.Id);
            }
            catch (Exception exception)
            {
                // Every failure here, including the CcmExceptions above, leaves this step as
                // ErrorFinishingCorrespondence.
                throw new ComponentException(CcmCommunicationCategory, ErrorTokenErrorFinishingCorrespondence, correspondence.Id, exception, "Failed to finish correspondence with reference '{0}' and ID {1}.", correspondence.Reference, correspondence.Id);
            }
        }

        /// <summary>
        /// Marks a failed correspondence. In normal mode it sets the database record in error with
        /// the message. In debug mode it moves the input file, and any import pack, into the debug
        /// error folder and writes the message beside them. It returns false instead of throwing,
        /// with the failure in setInErrorException, so the caller can report both errors.
        /// </summary>
        private bool SetCorrespondenceInError(DbRegisteredCorrespondance correspondenceRecord, string errorMessage, string debugInputCorrespondenceFile, string debugImportedDocumentPackFile, out ComponentException setInErrorException)
        {
            setInErrorException = null;

            try
            {
                if (!Context.Debug)
                {
                    Context.Database.SetInError(correspondenceRecord, errorMessage);

                    return true;
                }

                if (debugInputCorrespondenceFile == null)
                {
                    throw new InvalidOperationException("Correspondence debug input file was lost during processing");
                }

                if (!File.Exists(debugInputCorrespondenceFile))
                {
                    throw new CcmException("Correspondence debug input file could not be found to be put into error");
                }

                string debugOutputCorrespondenceFile;
                string debugOutputErrorFile;
                // GetErrorFileNames derives the two output file names from the input path; both
                // names are then placed in the error folder.
                GetErrorFileNames(debugInputCorrespondenceFile, out debugOutputCorrespondenceFile, out debugOutputErrorFile);

                debugOutputCorrespondenceFile = Path.Combine(Context.DebugFolders.Error, debugOutputCorrespondenceFile);
                debugOutputErrorFile = Path.Combine(Context.DebugFolders.Error, debugOutputErrorFile);

                string debugImportedDocumentPackFileOutput = null;

                if (debugImportedDocumentPackFile != null && File.Exists(debugImportedDocumentPackFile))
                {
                    // The moved pack takes the base name of the output correspondence file, so the
                    // pair stays matched in the error folder.
                    debugImportedDocumentPackFileOutput = Path.Combine(Context.DebugFolders.Error, Path.GetFileNameWithoutExtension(debugOutputCorrespondenceFile) + ".zip");
                }

                // The error folder is created if needed, before any file is moved into it.
                Directory.CreateDirectory(Context.DebugFolders.Error);

                // Moving takes the file out of the input folder.
                File.Move(debugInputCorrespondenceFile, debugOutputCorrespondenceFile);
                if (debugImportedDocumentPackFileOutput != null)
                {
                    File.Move(debugImportedDocumentPackFile, debugImportedDocumentPackFileOutput);
                }

                File.WriteAllText(debugOutputErrorFile, errorMessage);

                return true;
            }
            catch (Exception setInErrorExcepton)
            {
                // The reported context follows the mode: the input file path in debug mode, and
                // the record ID and reference otherwise.
                if (Context.Debug)
                {
                    setInErrorException = new ComponentException(CcmCommunicationCategory, ErrorTokenErrorFinishingCorrespondence, debugInputCorrespondenceFile, setInErrorExcepton, "Failed to put the input debug correspondence '{0}' in error.", debugInputCorrespondenceFile);
                }
                else
                {
                    setInErrorException = new ComponentException(CcmCommunicationCategory, ErrorTokenErrorFinishingCorrespondence, correspondenceRecord.Id, setInErrorExcepton, "Failed to put correspondence with reference '{0}' and ID {1}' in error.", correspondenceRecord.Reference, correspondenceRecord.Id);
                }

                return false;
            }
        }
    }
}
