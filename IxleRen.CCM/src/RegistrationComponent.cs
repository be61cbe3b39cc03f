using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using IxleRen.Common.SystemFramework;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Security.Types;
using CcmDbAccess = IxleRen.Common.Types.CcmDbAccess;


namespace IxleRen.CCM
{
    /// <summary>
    /// The CcmRegistration component processes batches of input requests that are then made available for processing.
    /// A batch is defined as one request file and its accompanying import Document Pack.
    /// </summary>
    /// <remarks>
    /// The Registration component is responsible for taking input requests, checking and staging them, and registering them in the database.
    /// It uses the following parts:
    /// 
    /// - the fileFinder, which picks up requests (files with .xml extension) from the request input folder and presents it as input for processing
    /// - the CcmConfiguration, which provides the Registration component base folders and settings
    /// - the Request, which is a container for requesting a set of documents to be created
    /// - the RegisteredCorrespondence, which is registered in the database so it can be picked up for processing
    /// </remarks>
    /// <remarks>
    /// The Registration component places an input request into an error folder when its processing fails.
    /// Two new files are added for the causing request in the error folder:
    /// * a file with the same name as the input, containing the original contents
    /// * a file containing the actual exception reason of its error status
    /// </remarks>
    public class RegistrationComponent : ComponentWithContext, IRegistration, IRegistrationDeprecated
    {
        /// <summary>
        /// The component category, which serves as distinguishing identifier for exceptions.
        /// </summary>
        protected const string CcmRegistrationCategory = "CcmRegistration";
        /// <summary>
        /// These tokens and CcmRegistrationCategory identify the failing stage in a
        /// ComponentException. The message wording can change, but these values should not.
        /// </summary>
        private const string ErrorTokenErrorFindingFile = "ErrorFindingFile";
        private const string ErrorTokenErrorUpdatingDatabase = "ErrorUpdatingDatabase";
        private const string ErrorTokenErrorMovingToStorage = "ErrorMovingToStorage";
        private const string ErrorTokenErrorMovingToError = "ErrorMovingToError";
        private const string SearchPattern = "*.xml";
        private const string ErrorTokenErrorRegisteringFile = "ErrorRegisteringFile";
        private const string ErrorTokenErrorAdjustingForDebug = "ErrorDebugAdjusting";
        private const string ErrorTokenErrorFinishingRequest = "ErrorFinishingRequest";


        /// <summary>
        /// File finder to pickup files used as input for component processing.
        /// </summary>
        private Common.Utils.FileFinder _fileFinder;

        /// <summary>
        /// Accounter used for monitoring statistics.
        /// </summary>
        private Accounter _accounter;

        /// <summary>
        /// Request Directory as absolute path. FileFinder used for identifying available input for component processing.
        /// </summary>
        public string RequestDirectory { get; private set; }

        /// <summary>
        /// Error Directory as absolute path. Input files that failed to be processed by the component are moved to this folder.
        /// </summary>
        public string ErrorDirectory { get; private set; }

        /// <summary>
        /// Responsible for initializing the component and for verifying all required properties.
        /// </summary>
        protected override void LoadPrivate()
        {
            // Directories must be resolved before the FileFinder starts watching RequestDirectory.
            CheckAndResolveDirectoryProperties();

            _fileFinder = new Common.Utils.FileFinder();
            _fileFinder.Initialize(RequestDirectory, SearchPattern);
        }

        /// <summary>
        /// Initializes any missing properties.
        /// </summary>
        private void CheckAndResolveDirectoryProperties()
        {
            string defaultBaseDirectory = null;

            // The system default folder is looked up only when one of the two directories is
            // missing. Otherwise defaultBaseDirectory stays null and is never used.
            if (string.IsNullOrEmpty(RequestDirectory) || string.IsNullOrEmpty(ErrorDirectory))
            {
                defaultBaseDirectory = RepositoryService.GetSystemInfo(fProcessManager.RepositoryReference.SystemOId).DefaultRequestsFolder;
                if (string.IsNullOrEmpty(defaultBaseDirectory))
                {
                    throw new ComponentException(CcmRegistrationCategory, ErrorTokenDirectoryNotSpecified, "Missing registration component folder properties, and no default was specified on the system.");
                }

                defaultBaseDirectory = ResolveDirectory(defaultBaseDirectory);
            }

            // When RequestDirectory falls back to the default, it uses the already resolved base
            // and is not resolved a second time.
            RequestDirectory = string.IsNullOrEmpty(RequestDirectory) ? defaultBaseDirectory : ResolveDirectory(RequestDirectory);
            Trace.TraceEvent(TraceEventType.Information, (int) TraceId.Security, "Using input requests directory: {0}", RequestDirectory);

            // With no ErrorDirectory configured, errors go to an "Errors" subfolder of the default
            // base. For example, a base of D:\Req gives D:\Req\Errors.
            ErrorDirectory = string.IsNullOrEmpty(ErrorDirectory) ? Path.Combine(defaultBaseDirectory, "Errors") : ResolveDirectory(ErrorDirectory);
            Trace.TraceEvent(TraceEventType.Information, (int) TraceId.Security, "Using errors directory: {0}", ErrorDirectory);
        }

        /// <summary>
        /// Responsible for deinitializing the component and for cleaning up all used resources.
        /// </summary>
        protected override void CleanupPrivate(bool disposing)
        {
            // The field is cleared after Dispose so that a second cleanup call does nothing.
            if (_fileFinder != null)
            {
                _fileFinder.Dispose();
                _fileFinder = null;
            }
        }


        /// <summary>
        /// Constructs a Registration Component object From legacy properties for testing. Parameter names are unchanged to be able to recognise the mapping from L1 properties.
        /// </summary>
        public RegistrationComponent(string requestDirectory, string errorDirectory, string traceDirectory)
            : base(false)
        {
            RequestDirectory = requestDirectory;
            ErrorDirectory = errorDirectory;
            TraceDirectory = traceDirectory;
        }

        /// <summary>
        /// Constructs a Registration Component object for testing. Parameter names are unchanged to be able to recognise the mapping from L1 properties.
        /// </summary>
        public RegistrationComponent(CcmContext context, Common.Utils.FileFinder fileFinder, string requestDirectory, string errorDirectory) 
            : base(context)
        {
            _fileFinder = fileFinder;
            RequestDirectory = requestDirectory;
            ErrorDirectory = errorDirectory;

            // The trace directory is empty here so that RegistrationDeprecated.Process receives a
            // non-null path.
            TraceDirectory = string.Empty;
        }

        /// <summary>
        /// Main Registration processing method which takes the next correspondence and registers it.
        /// Returns false if there is no work to do.
        /// In processing error cases the exception thrown indicates if the request input could be moved to the error folder (IsHandled()).
        /// Applications should not treat such exceptions as fatal, but instead log and continue, since failure to process an input is handled explicitly.
        /// </summary>
        public bool RegisterRequest()
        {
            // These paths are declared outside the try so the catch knows which files already
            // exist and where. A null value means that step was not reached.
            string inputFile = null;
            string storageInputFile = null;
            string inputDocumentPack = null;
            string storageDocumentPack = null;

            try
            {
                try
                {
                    // Discover next input file
                    inputFile = FindRequestFile();
                    // A null or empty result means the input folder has no more requests. The
                    // method returns false without raising an exception.
                    if (string.IsNullOrEmpty(inputFile))
                    {
                        return false; // Work done
                    }
                   
                    // The optional document pack is expected to sit beside the request under the
                    // same base name. For example, req1.xml is paired with req1.zip.
                    inputDocumentPack = Path.ChangeExtension(inputFile, ".zip");

                    Trace.ForceTraceInformation("Registering request file '{0}'.", inputFile);

                    // The database row is created before any file moves, because the storage file
                    // names come from the generated request ID.
                    var databaseRequest = CreateDatabaseRequestEntry(inputFile);
                   
                    Trace.ForceTraceInformation("Created database record with ID {0} for request file '{1}'.", databaseRequest.Id, inputFile);

                    // Move input files and Import Document Pack, if any, to Storage Location, with names that are generated from the request ID.
                    storageInputFile = Path.Combine(Context.Config.Settings.StorageFolder, StorageLocation.RequestFile(databaseRequest.Id));
                    // The stored pack shares the stored request's name with a .zip extension, so
                    // the two stay paired in storage.
                    storageDocumentPack =  Path.ChangeExtension(storageInputFile, ".zip");
                    MoveRequestFilesToStorageFolder(inputFile, storageInputFile, inputDocumentPack, storageDocumentPack);

                    Trace.ForceTraceInformation("Moved request file '{0}' to storage folder.", inputFile);
                    // The stored pack file exists only if an import pack came with the request, so
                    // this message is written only in that case.
                    if (File.Exists(storageDocumentPack))
                    {
                        Trace.ForceTraceInformation("Moved import pack file '{0}' to storage folder.", inputDocumentPack);
                    }

                    return true; // There was registration work to do
                }
                catch (Exception exception)
                {
                    // Exception must be processed inside the catch block to give a clear error message in timeouts, if applicable.
                    if (exception is ComponentException)
                    {
                        // A ComponentException already carries its category and token. Wrapping it
                        // again would hide them behind ErrorTokenUnhandledError.
                        throw; // Don't double-wrap Component Exceptions.
                    }

                    // Create similar exception message as for ErrorRegisteringFile, only wrap during error handling below
                    throw new ComponentException(
                        CcmRegistrationCategory,
                        ErrorTokenUnhandledError,
                        inputFile,
                        exception,
                        "Unexpected error during Registration{0}.", 
                        inputFile == null ? string.Empty : string.Format(" of request input file '{0}'", inputFile));                            
                }
            }
            catch (ComponentException componentException)
            {
                // Move the input request, and document pack, to the error folder, if such a file can be found.
                // Set the "IsHandled" flag on the exception if successful so that processing can continue in another thread, not getting stuck on the erroneous input request.
                ComponentException fileMoveException = null;
                // With no input file nothing can be moved, so the exception stays unhandled. Each
                // file is moved from whichever location it reached, input or storage.
                if (!string.IsNullOrEmpty(inputFile) && MoveRequestFilesToErrorFolder(inputFile, storageInputFile, inputDocumentPack, storageDocumentPack, ExceptionUtils.CreateErrorMessage(componentException), out fileMoveException))
                {
                    // A handled exception tells callers the bad request has left the input folder,
                    // so they can log it and move on without picking it up again.
                    componentException.SetHandled();
                }

                // Always trace to error level 
                Trace.TraceEvent(TraceEventType.Error, (int)TraceId.ErrorTraceMask, ExceptionUtils.CreateErrorMessage(componentException));

                // If there where additional exceptions concerning failed file moving, trace also those
                if (fileMoveException != null)
                {
                    // A failure to move files to the error folder replaces the original exception
                    // for the caller. The original is traced just above, so it is not lost.
                    Trace.TraceEvent(TraceEventType.Error, (int)TraceId.ErrorTraceMask, ExceptionUtils.CreateErrorMessage(fileMoveException));
                    throw fileMoveException;
                }

                // The original exception is rethrown with its stack trace. It has been marked
                // handled if the files reached the error folder.
                throw;
            }
        }

        /// <summary>
        /// Finds the next request input file in the requests input directory.
        /// </summary>
        private string FindRequestFile()
        {
            try
            {
                // Exceptions from NextFile are wrapped so that a directory access failure is
                // reported as ErrorFindingFile.
                return _fileFinder.NextFile;
            }
            catch (Exception exception)
            {
                throw new ComponentException(CcmRegistrationCategory, ErrorTokenErrorFindingFile, exception, "Error during looking for request file in input folder.");
            }
        }

        /// <summary>
        /// Creates the database request object based on the request file it represents.
        /// </summary>
        /// <returns> Database request overview. </returns>
        /// <exception cref="ComponentException"> Database error during insertion. </exception>
        private CcmDbAccess.DbRequest CreateDatabaseRequestEntry(string requestFile)
        {
            try
            {
                // The row starts as Available with zero counts. ExpectedCorrespondences is set to
                // -1, which is kept apart from a known count of 0.
                var dbRequest = new CcmDbAccess.DbRequest
                {
                    Id = Context.Database.GenerateRequestId(),
                    ItemStatus = ItemStatus.Available,
                    CreateAt = DateTime.UtcNow,
                    ExpectedCorrespondences = -1, // not yet known
                    CommunicatedCorrespondences = 0,
                    AbandonedCorrespondences = 0,
                    ExpectedCommunications = 0, 
                    DistributedCommunications = 0,
                    AbandonedCommunications = 0
                };

                Context.Database.Insert(dbRequest);
                return dbRequest;
            }
            catch (Exception exception)
            {
                 throw new ComponentException(CcmRegistrationCategory, ErrorTokenErrorUpdatingDatabase, exception, "Error creating a database entry for request file '{0}'.", requestFile);
            }
        }

        /// <summary>
        /// Moves the input request to the accompanying storage location for later processing.
        /// </summary>
        private void MoveRequestFilesToStorageFolder(string requestFile, string storageRequestFile, string importPackFile, string storageImportPackFile)
        {
            try
            {
                // A storage path with no directory part cannot be created, so it is rejected
                // before anything is moved.
                var storageFolder = Path.GetDirectoryName(storageRequestFile);
                if (string.IsNullOrEmpty(storageFolder))
                {
                    throw new CcmException("Internal error. Unable to derive storage folder from '{0}'.", storageRequestFile);
                }
                
                if (!Directory.Exists(storageFolder))
                {
                    CreateDirectory(storageFolder);
                }

                // The request file is moved first and in its own try. If it fails, the pack stays
                // in the input folder next to it.
                FileMove(requestFile, storageRequestFile);
            }
            catch (Exception exception)
            {
                throw new ComponentException(CcmRegistrationCategory, ErrorTokenErrorMovingToStorage, exception, "Error moving request file '{0}' to storage folder.", requestFile);
            }

            // Import Document Pack file is optional.
            try
            {
                // A missing pack is not an error. Only a pack that exists and then fails to move
                // aborts registration.
                if (File.Exists(importPackFile))
                {
                    FileMove(importPackFile, storageImportPackFile);
                }
            }
            catch (Exception exception)
            {
                throw new ComponentException(CcmRegistrationCategory, ErrorTokenErrorMovingToStorage, exception, "Error moving import pack file '{0}' to storage folder.", importPackFile);
            }

        }

        /// <summary>
        /// Moves the input request files to the error folder if an unanticipated processing error occurred.
        /// The request message or request bundle files were not successfully validated, or resulted in an exception.
        /// </summary>
        private bool MoveRequestFilesToErrorFolder(string requestFile, string storageRequestFile, string importPackFile, string storageImportPackFile, string errorMessage, out ComponentException errorException)
        {
            try
            {
                // The error folder is created when first needed, because a failure may occur
                // before anything else has touched it.
                if (!Directory.Exists(ErrorDirectory))
                {
                    CreateDirectory(ErrorDirectory);
                }

                // A local timestamp with milliseconds keeps repeated failures of the same request
                // name from clashing. For example, req1.xml becomes
                // req1_2020-01-02T03.04.05.678.xml.
                var errorFile = Path.Combine(ErrorDirectory, String.Format("{0}_{1}.xml", Path.GetFileNameWithoutExtension(requestFile), DateTime.Now.ToString("yyyy-MM-ddTHH.mm.ss.fff")));
                var errorImportPackFile = Path.ChangeExtension(errorFile, ".zip");
                // The description is named after the error file plus a suffix, for example
                // req1_....xml_log.txt. It is written before any move, so it exists even if a move
                // fails.
                var errorLogFile = errorFile + "_log.txt";
                File.WriteAllText(errorLogFile, errorMessage);
                Trace.TraceEvent(TraceEventType.Verbose, (int)TraceId.Input, "Created error description file '{0}'.", errorLogFile);

                // Move any input request files, depending on processing progress
                if (File.Exists(requestFile))
                {
                    FileMove(requestFile, errorFile);
                }
                if (File.Exists(storageRequestFile))
                {
                    FileMove(storageRequestFile, errorFile);
                }
                if (File.Exists(importPackFile))
                {
                    FileMove(importPackFile, errorImportPackFile);
                }
                if (File.Exists(storageImportPackFile))
                {
                    FileMove(storageImportPackFile, errorImportPackFile);
                }

                errorException = null;
                return true;
            }
            catch (Exception exception)
            {
                // Error moving the erroneous request to the errors folder: report where the request can still be found
                errorException = new ComponentException(
                    CcmRegistrationCategory, 
                    ErrorTokenErrorMovingToError, 
                    requestFile, 
                    exception, 
                    "Failed to put input request '{0}' into error.{1}",
                    requestFile,
                    File.Exists(storageRequestFile) ? String.Format(" The request is available in the storage folder as '{0}'.", storageRequestFile) : string.Empty);

                return false;
            }
        }

        /// <summary>
        /// Keeping file move inside of barriers.
        /// </summary>
        private void FileMove(string sourceFile, string destinationFile)
        {
            // File.Move throws if the destination exists. That exception is passed on to the
            // caller's handling.
            File.Move(sourceFile, destinationFile);
            Trace.TraceEvent(TraceEventType.Verbose, (int)TraceId.Input, "Moved file '{0}' to '{1}'.", sourceFile, destinationFile);
        }

        /// <summary>
        /// Keeping directory creation inside of barriers.
        /// </summary>
        private void CreateDirectory(string directory)
        {
            Directory.CreateDirectory(directory);
            Trace.TraceEvent(TraceEventType.Verbose, (int)TraceId.Input, "Created directory '{0}'.", directory);
        }

        /// <summary>
        /// Forward compatibility with legacy Registration.
        /// </summary>
        public string TraceDirectory { get; private set; }

        /// <summary>
        /// Forward compatibility with legacy Registration.
        /// </summary>
        public bool RegisterFile()
        {
            // The accounter is created lazily, so only callers that use the legacy path build one.
            if (_accounter == null)
            {
                _accounter = new Accounter(this, Trace);
            }

            // As in RegisterRequest, these paths are kept for the error handler.
            // ProcessRequestFile fills them through out parameters only if it completes.
            string inputFile = null;
            string storageInputFile = null;
            string inputDocumentPack = null;
            string storageDocumentPack = null;

            try
            {
                try
                {
                    if (!LegacyFindRequestFile(out inputFile))
                    {
                        return false; // Work done
                    }

                    // CCM057-7847 - Note start time for database object            
                    var registrationTime = DateTime.UtcNow;

                    // Adjust context for debug mode (no-op if not in debug mode)
                    AdjustContextForDebug(inputFile);

                    System.Collections.Generic.IReadOnlyList<RegisteredCorrespondence> correspondences;
                    // Any failure inside ProcessRequestFile leaves the out paths unassigned here,
                    // so the error handler falls back to probing the input and storage locations
                    // on disk.
                    Request request = ProcessRequestFile(inputFile, out storageInputFile, out storageDocumentPack, out inputDocumentPack, out correspondences);

                    // Database records are written only after the files are in storage and the
                    // request has been processed. A failed processing step leaves the database
                    // untouched.
                    FinishRequest(inputFile, registrationTime, request, correspondences);

                    return true;
                }
                catch (Exception exception)
                {
                    // Exception must be processed inside the catch block to give a clear error message in timeouts, if applicable.
                    if (exception is ComponentException)
                    {
                        throw; // Don't double-wrap Component Exceptions.
                    }

                    // Create similar exception message as for ErrorRegisteringFile, only wrap during error handling below
                    throw new ComponentException(
                        CcmRegistrationCategory,
                        ErrorTokenUnhandledError,
                        inputFile,
                        exception,
                        "Unexpected error during Registration{0}.",
                        inputFile == null ? String.Empty : String.Format(" with request input file '{0}'", inputFile));
                }
            }
            catch (ComponentException componentException)
            {
                // Move the input request, and document pack, to the error folder, if such a file can be found.
                // Set the "IsHandled" flag on the exception if successful so that processing can continue in another thread, not getting stuck on the erroneous input request.
                ComponentException moveException = null;
                // The parameter order differs from MoveRequestFilesToErrorFolder: the error
                // message comes second and the input pack path comes last.
                if (!string.IsNullOrEmpty(inputFile) && SetRequestInError(inputFile, ExceptionUtils.CreateErrorMessage(componentException), storageInputFile, storageDocumentPack, inputDocumentPack, out moveException))
                {
                    // SetHandled is called only when the request file reached the error folder. A
                    // request that cannot be found leaves the exception unhandled.
                    componentException.SetHandled();
                }

                // Always trace to error level 
                Trace.TraceEvent(TraceEventType.Error, (int)TraceId.ErrorTraceMask, ExceptionUtils.CreateErrorMessage(componentException));

                // If there where additional exceptions concerning failed file moving, trace also those
                if (moveException != null)
                {
                    Trace.TraceEvent(TraceEventType.Error, (int)TraceId.ErrorTraceMask, ExceptionUtils.CreateErrorMessage(moveException));
                    throw moveException;
                }

                throw;
            }
        }

        /// <summary>
        /// Forward compat for legacy Registration.
        /// </summary>
        private bool LegacyFindRequestFile(out string inputFile)
        {
            try
            {
                // Unlike FindRequestFile, this also traces whether a file was found.
                inputFile = _fileFinder.NextFile;
                if (string.IsNullOrEmpty(inputFile))
                {
                    Trace.TraceEvent(TraceEventType.Verbose, (int)TraceId.General, "Registration.RegisterFile: no file found");
                    return false; // Work done
                }
                
                Trace.ForceTraceInformation("Registration.RegisterFile found file '{0}' for processing", inputFile);

                return true;
            }
            catch (Exception exception)
            {
                throw new ComponentException(CcmRegistrationCategory, ErrorTokenErrorFindingFile, exception, "Error during looking for request file in input folder.");
            }
        }

        /// <summary>
        /// Adjusts for Debug mode, letting the Debug folders configuration object do all the work.
        /// </summary>
        private void AdjustContextForDebug(string inputFile)
        {
            try
            {
                // In debug mode the context redirects its folders for this input. The error folder
                // is switched too, so failures land in the debug error folder.
                if (Context.Debug)
                {
                    Context.AdjustForDebugInput(inputFile);

                    // Expose necessary private configuration for access by base class
                    ErrorDirectory = Context.DebugFolders.Error;
                }
            }
            catch (Exception exception)
            {
                throw new ComponentException(CcmRegistrationCategory, ErrorTokenErrorAdjustingForDebug, inputFile, exception, "Failed to adjust processing for debug mode.");
            }
        }

        /// <summary>
        /// Moves the input request to the storage folder and processes it into registered correspondences.
        /// </summary>
        private Request ProcessRequestFile(string inputFile, out string storageRequestFile, out string storageImportDocumentPackFile, out string inputImportedDocumentPackFile, out System.Collections.Generic.IReadOnlyList<RegisteredCorrespondence> correspondences)
        {
            try
            {
                // Generate a processing RequestId
                long processingRequestId;
                if (Context.Debug)
                {
                    // Debug mode uses the fixed ID 1 and leaves the database sequence alone. Debug
                    // runs can therefore overwrite each other's storage files.
                    processingRequestId = 1;
                    Trace.TraceEvent(TraceEventType.Verbose, (int)TraceId.General, "Using Request ID {0} for debug mode", processingRequestId);
                }
                else
                {
                    processingRequestId = Context.Database.GenerateRequestId();
                    Trace.TraceEvent(TraceEventType.Verbose, (int)TraceId.General, "Generated Request ID {0}", processingRequestId);
                }
                                                                                                             
                // Move the input request file to the 'Storage' folder, making it available for later use (re-)processing, subfolder is typically "Storage\Requests\Requests_000000000000005"
                storageRequestFile = Path.Combine(Context.Config.Settings.StorageFolder, StorageLocation.RequestFile(processingRequestId));
                string storageRequestFolder = Path.GetDirectoryName(storageRequestFile);
                if (storageRequestFolder != null && !Directory.Exists(storageRequestFolder))
                {
                    Directory.CreateDirectory(storageRequestFolder);
                    Trace.TraceEvent(TraceEventType.Verbose, (int)TraceId.General, "Created Storage request folder '{0}'", storageRequestFolder);
                }
                // The request is moved into storage before it is processed, because processing
                // reads it from the path derived from processingRequestId.
                File.Move(inputFile, storageRequestFile);
                Trace.TraceEvent(TraceEventType.Verbose, (int)TraceId.General, "Copied request to '{0}'", storageRequestFile);

                Request request = RegistrationDeprecated.Process(processingRequestId, Context, TraceDirectory, out correspondences);
                Trace.TraceEvent(TraceEventType.Verbose, (int)TraceId.General, "Processed request into {0} correspondences", correspondences.Count);

                // If it all succeeded and there's only 1 correspondence, and there were composed documents in the processing, move the imported Document Pack file to the Storage folder
                if (correspondences.Count == 1 && correspondences[0] is RegisteredComposedCorrespondence)
                {
                    // Store the imported Document Pack index file in the Storage Folder.
                    storageImportDocumentPackFile =
                        Path.Combine(Context.Config.Settings.StorageFolder,
                            StorageLocation.DocumentPackZip(correspondences[0].Id));

                    string storageImportedDocumentPackFolder = Path.GetDirectoryName(storageImportDocumentPackFile);
                    if (storageImportedDocumentPackFolder != null && !Directory.Exists(storageImportedDocumentPackFolder))
                    {
                        Directory.CreateDirectory(storageImportedDocumentPackFolder);
                        Trace.TraceEvent(TraceEventType.Verbose, (int)TraceId.General, "Created Storage imported Document Pack folder '{0}", storageImportedDocumentPackFolder);
                    }

                    // Name of imported Document Pack is assumed to be the same as the request 
                    inputImportedDocumentPackFile = Path.Combine(RequestDirectory, Path.GetFileNameWithoutExtension(inputFile) + ".zip");
                    // A composed correspondence needs its pack, so a missing zip fails the whole
                    // request after the request file is already in storage.
                    if (!File.Exists(inputImportedDocumentPackFile))
                    {
                        throw new CcmException("The import Document Pack file '{0}' belonging to the import Request with reference '{1}' could not be found", inputImportedDocumentPackFile, request.Reference);
                    }
                   
                    File.Move(inputImportedDocumentPackFile, storageImportDocumentPackFile);
                    Trace.TraceEvent(TraceEventType.Verbose, (int)TraceId.General, "Moved import Document Pack file to '{0}'", storageImportDocumentPackFile);
                }
                else
                {
                    // When there is no pack, both outs are null. The error handler then probes the
                    // input folder for a pack with a matching name.
                    storageImportDocumentPackFile = null;
                    inputImportedDocumentPackFile = null;
                }

                return request;
            }
            catch (Exception exception)
            {
                throw new ComponentException(CcmRegistrationCategory, ErrorTokenErrorRegisteringFile, inputFile, exception, "Failed to process input request file '{0}'.", inputFile);
            }
        }

        /// <summary>
        /// Finalizes the request, either in debug output, or in a efficient database transaction.
        /// </summary>
        private void FinishRequest(string inputFile, DateTime registrationTime, Request request, System.Collections.Generic.IReadOnlyList<RegisteredCorrespondence> correspondences)
        {
            try
            {
                CcmDbAccess.DbRequest dbRequest = null;

                // If this is a Debug job, output the processing XML to the Debug Registration folder instead of updating the DB
                if (Context.Debug)
                {
                    try
                    {
                        foreach (var correspondence in correspondences)
                        {
                            // One XML file per correspondence is written, named by its ID. For
                            // example, ID 7 gives RegisteredCorrespondence7.xml.
                            string debugOutputFile = Path.Combine(Context.DebugFolders.Output, "RegisteredCorrespondence" + correspondence.Id + ".xml");
                            correspondence.ToXml(Context).Save(debugOutputFile);
                            Trace.TraceEvent(TraceEventType.Verbose, (int)TraceId.General, "Saved Debug XML for RegisteredCorrespondence {0}", correspondence.Id);
                        }

                        Trace.ForceTraceInformation("Processed debug request file '{0}'", inputFile);
                    }
                    catch (Exception exception)
                    {
                        throw new CcmException(exception, "Failed to write debug output");
                    }
                }
                else
                {
                    // CCM-IT-CCM057-STORY004 - Abandon whole registration if any part fails                 
                    try
                    {
                        // The request row and all correspondence rows are queued and sent together
                        // in one Process call.
                        var queue = new DatabaseInsertQueue();
                        
                        dbRequest = new CcmDbAccess.DbRequest
                        {
                            Id = request.Id,
                            Reference = request.Reference,
                            ItemStatus = ItemStatus.Completed,
                            CreateAt = registrationTime,
                            StartAt = registrationTime,
                            FinishAt = DateTime.UtcNow,
                            CompletedAt = correspondences.Count == 0 ? (DateTime?)DateTime.UtcNow : null,
                            ExpectedCorrespondences = correspondences.Count,
                            CommunicatedCorrespondences = 0,
                            AbandonedCorrespondences = 0,
                            ExpectedCommunications = 0,          
                            DistributedCommunications = 0,
                            AbandonedCommunications = 0
                        };

                        queue.Insert(dbRequest);

                        queue.Insert(correspondences.Select(correspondence => correspondence.CreateDatabaseObject()));

                        Context.Database.Process(queue);

                        Trace.ForceTraceInformation("Inserted 1 request and {0} correspondence records into the Database for request '{1}' with reference '{2}' and ID {3}.", correspondences.Count, inputFile, request.Reference, request.Id);
                    }
                    catch (Exception exception)
                    {
                        throw new CcmException(exception, "Failed to insert database records for request with reference '{0}'", request.Reference);
                    }
                }
                
                // Update the request monitors if using CCM Statistics connection, AND no correspondences were received.
                // Otherwise the last correspondence be responsible for completing request
                if (!Context.Debug && dbRequest != null && correspondences.Count == 0 && _accounter.AccountRequests)
                {
                    _accounter.AccountRequestCompletion(dbRequest);
                }             
            }
            catch (Exception exception)
            {
                throw new ComponentException(CcmRegistrationCategory, ErrorTokenErrorFinishingRequest, inputFile, exception, "Failed to finish input request '{0}'.", inputFile);
            }
        }

        /// <summary>
        /// Forward compat for legacy Registration.
        /// </summary>
        private bool SetRequestInError(string inputFile, string errorMessage, string storageInputFile, string storageImportDocumentPackFile, string inputImportedDocumentPackFile, out ComponentException errorException)
        {
            try
            {
                // Must move most recent input: 
                // * can be the stored request file (if the original request file has already been moved to storage)
                // * can be the original request file (if it wasn't moved yet)
                string inputRequestToError = null;
                // The stored copy is preferred over the input copy, because once the move to
                // storage succeeds the input file no longer exists.
                if (storageInputFile != null && File.Exists(storageInputFile))
                {
                    inputRequestToError = storageInputFile;
                }
                else if (File.Exists(inputFile))
                {
                    inputRequestToError = inputFile;
                }

                string inputImportedDocumentPackToError = null;
                // A pack in storage is tried first, then the known input path, then a zip in the
                // input folder with the same base name.
                if (storageImportDocumentPackFile != null && File.Exists(storageImportDocumentPackFile))
                {
                    inputImportedDocumentPackToError = storageImportDocumentPackFile;
                }
                else if (inputImportedDocumentPackFile != null && File.Exists(inputImportedDocumentPackFile))
                {
                    inputImportedDocumentPackToError = inputImportedDocumentPackFile;
                }
                else
                {
                    // Name of Document Pack is always assumed to be the same as the request
                    string potentialInput = Path.Combine(RequestDirectory, Path.GetFileNameWithoutExtension(inputFile) + ".zip");
                    if (File.Exists(potentialInput))
                    {
                        inputImportedDocumentPackToError = potentialInput;
                    }
                }

                string errorZipFileName;
                string errorXmlFileName;
                // The request and its description each get a name from the input file name. The
                // pack reuses the request's error name with a .zip extension.
                GetErrorFileNames(inputFile, out errorZipFileName, out errorXmlFileName);

                errorZipFileName = Path.Combine(ErrorDirectory, errorZipFileName);  
                errorXmlFileName = Path.Combine(ErrorDirectory, errorXmlFileName);

                CcmConfiguration.CheckAndCreateDirectory(ErrorDirectory);

                // If the request file cannot be found at any location, this is raised as an error
                // so the exception is not marked handled.
                if (inputRequestToError != null)
                {
                    File.Move(inputRequestToError, errorZipFileName);
                    Trace.TraceEvent(TraceEventType.Verbose, (int)TraceId.General, "Moved file '{0}' to error file '{1}'", inputRequestToError, errorZipFileName);
                }
                else
                {
                    throw new CcmException("The input file could not be found to put in error.");
                }

                // Name of Document Pack is always assumed to be the same as the request
                if (inputImportedDocumentPackToError != null)
                {
                    string inputImportedDocumentPackErrorZipFileName = Path.Combine(ErrorDirectory, Path.GetFileNameWithoutExtension(errorZipFileName) + ".zip");
                    File.Move(inputImportedDocumentPackToError, inputImportedDocumentPackErrorZipFileName);
                    Trace.TraceEvent(TraceEventType.Verbose, (int)TraceId.General, "Moved import Document Pack file '{0}' to error file '{1}'", inputImportedDocumentPackToError, inputImportedDocumentPackErrorZipFileName);
                }
                else if (storageImportDocumentPackFile != null || inputImportedDocumentPackFile != null)
                {
                    // A document pack was expected to exist (being ready to move to Storage or Input, as these can only be non-null if so)
                    Trace.TraceEvent(TraceEventType.Warning, (int)TraceId.General, "The input file is expected to have an accompanying import Document Pack, but this could not be found to put in error.");
                }
                
                // The description is written last. If it fails, the files are already in the error
                // folder but the method still reports failure.
                File.WriteAllText(errorXmlFileName, errorMessage);

                errorException = null;
                return true;
            }
            catch (Exception exception)
            {
                // Unlike MoveRequestFilesToErrorFolder, this uses the ErrorFinishingRequest token
                // and checks only that the storage path was set, not that the file exists.
                errorException = new ComponentException(CcmRegistrationCategory, ErrorTokenErrorFinishingRequest, inputFile, exception, "Failed to put input request '{0}' into error.{1}", inputFile, storageInputFile == null ? String.Empty : String.Format(" The request is available in the storage folder as '{0}'.", storageInputFile));
                return false;
            }
        }
    }
}
