/*
 * Takes one pending print communication at a time from the database and turns it into one print
 * process row plus one job row per document. It copies each document file into a new storage
 * directory. DeliverCommunication runs the steps in order: ClaimCommunication, then
 * ReadCommunication, then FinishCommunication. FinishCommunication writes the process, the jobs
 * and the finished mark inside a single WrapInTransaction call. Each step wraps its failures in a
 * ComponentException with its own error token, and DeliverCommunication then tries to put the
 * claimed record in error. LoadPrivate has to run before delivery because it creates the directory
 * manager that job creation uses.
 */
namespace IxleRen.CCM
{
    using Odin.DataAccess;
    using IxleRen.Common.Types;
    using IxleRen.Common.Types.CcmDbAccess;
    using IxleRen.Common.Utils;
    using IxleRen.Repository.Types;
    using IxleRen.Runtime.Foundation;
    using IxleRen.Odin.RuntimeObjects;
    using IxleRen.Runtime.Types;
    using IxleRen.Repository;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Diagnostics;
    using IxleRen.Odin.Types;
    using IxleRen.Odin.RuntimeComponent;

    public class PrintDeliveryComponent : ComponentWithContext, IPrintDelivery
    {
        /// <summary>
        /// This error category is shared by every ComponentException raised here, and the three
        /// tokens below tell which step failed.
        /// </summary>
        protected const string CcmPrintDeliveryCategory = "CcmPrintDelivery";

        private const string ErrorTokenErrorClaimingCommunication = "ErrorClaimingCommunication";
        private const string ErrorTokenErrorReadingCommunication = "ErrorReadingCommunication";
        private const string ErrorTokenErrorFinishingCommunication = "ErrorFinishingCommunication";

        /// <summary>
        /// This is created only in debug mode, where DeliverCommunication refuses to run, and
        /// CleanupPrivate disposes it.
        /// </summary>
        private FileFinder _debugFileFinder;
        private const string DebugSearchPattern = "*.xml";

        /// <summary>
        /// This name is written into ODP_SYSTEM of every process row created here.
        /// </summary>
        private const string OdinSystemName = "CCM Print Delivery Component";

        private ProcessImportDirectory _processDirectoryManager;

        protected override void LoadPrivate()
        {
            if (Context.Debug)
            {
                _debugFileFinder = new FileFinder();
                _debugFileFinder.Initialize(Context.DebugFolders.Input, DebugSearchPattern);
            }

            _processDirectoryManager = new ProcessImportDirectory();
            // Job files are copied below StorageFolder combined with the base documents folder,
            // and each CreateDestinationDirectory call during job creation hands out a directory
            // from here.
            _processDirectoryManager.Initialize(Path.Combine(Context.Config.Settings.StorageFolder, StorageLocation.BaseDocumentsFolder()));
        }

        protected override void CleanupPrivate(bool disposing)
        {
            if (_debugFileFinder != null)
            {
                _debugFileFinder.Dispose();
                _debugFileFinder = null;
            }

            // The directory manager is not disposed; only the reference to it is dropped.
            _processDirectoryManager = null;
        }

        /// <summary>
        /// This maps form object IDs to form names. An entry is added only after a successful
        /// lookup, so a failed lookup is tried again the next time.
        /// </summary>
        private readonly Dictionary<string, string> _formNameCache = new Dictionary<string, string>();

        public PrintDeliveryComponent() : base(legacy: false)
        {
        }

        /// <summary>
        /// Builds an instance around the given context and calls LoadPrivate itself, so the debug
        /// finder and directory manager are ready before delivery.
        /// </summary>
        public static PrintDeliveryComponent CreateTestInstance(CcmContext context)
        {
            var component = new PrintDeliveryComponent(context);
            component.LoadPrivate();
            return component;
        }

        private PrintDeliveryComponent(CcmContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Returns false when there is nothing to claim and true after one communication has been
        /// fully processed, so each call handles at most one. The debug check sits outside the try,
        /// so its NotImplementedException is neither wrapped nor recorded on any communication.
        /// </summary>
        public bool DeliverCommunication()
        {
            if (Context.Debug)
            {
                throw new NotImplementedException("Debug mode for the PrintDelivery component has not been implemented yet.");
            }

            DbPrintCommunication communicationRecord = null;
            try
            {
                try
                {
                    if (!ClaimCommunication(out communicationRecord))
                    {
                        return false;
                    }

                    PrintCommunication communication = ReadCommunication(communicationRecord);
                    FinishCommunication(communicationRecord, communication);
                    return true;
                }
                catch (Exception exception)
                {
                    // ComponentExceptions from the steps already carry a token and an ID, so they
                    // pass through unchanged. Any other exception becomes an unhandled-error
                    // ComponentException, which includes the record ID once claiming has
                    // succeeded.
                    if (exception is ComponentException)
                    {
                        throw;
                    }

                    throw new ComponentException(
                        CcmPrintDeliveryCategory,
                        ErrorTokenUnhandledError,
                        communicationRecord == null ? null : (long?)communicationRecord.Id,
                        exception,
                        "Unexpected error during PrintDelivery{0}.",
                        communicationRecord == null ? string.Empty : string.Format(" of communication with label '{0}' and ID {1}", communicationRecord.Label, communicationRecord.Id));
                }
            }
            catch (ComponentException exception)
            {
                // If claiming itself failed, communicationRecord is still null and nothing is put
                // in error. When SetInError succeeds, the original exception is marked handled but
                // is still rethrown.
                ComponentException setInErrorException = null;
                if (communicationRecord != null
                    && SetCommunicationInError(communicationRecord, exception.AggregateMessages(), out setInErrorException))
                {
                    exception.SetHandled();
                }

                Trace.TraceEvent(TraceEventType.Error, 100, exception.CreateErrorMessage());
                // A failure to record the error replaces the original exception, which by then has
                // only been traced.
                if (setInErrorException != null)
                {
                    Trace.TraceEvent(TraceEventType.Error, 100, setInErrorException.CreateErrorMessage());
                    throw setInErrorException;
                }
                throw;
            }
        }

        private bool ClaimCommunication(out DbPrintCommunication claimedCommunication)
        {
            // This is set before the call so the out value stays null if ClaimPrintCommunication
            // throws, which tells DeliverCommunication that nothing was claimed.
            claimedCommunication = null;
            try
            {
                claimedCommunication = Context.Database.ClaimPrintCommunication();

                // A null result means no communication is waiting. This is the normal idle case
                // and is traced only at Verbose level.
                if (claimedCommunication == null)
                {
                    Trace.TraceEvent(TraceEventType.Verbose, 0, "No PrintCommunications found to claim");
                    return false;
                }

                Trace.ForceTraceInformation("Claimed PrintCommunication with label '{0}' and ID {1}.", claimedCommunication.Label, claimedCommunication.Id);
                return true;
            }
            catch (Exception exception)
            {
                // No communication ID is attached here because nothing was claimed.
                throw new ComponentException(
                    CcmPrintDeliveryCategory,
                    ErrorTokenErrorClaimingCommunication,
                    exception,
                    "Failed to claim a PrintCommunication.");
            }
        }

        private PrintCommunication ReadCommunication(DbPrintCommunication communicationRecord)
        {
            try
            {
                return PrintCommunication.FromDatabaseObject(communicationRecord, Context);
            }
            catch (Exception exception)
            {
                // The record's label and ID go into the message, and the ID is formatted with the
                // invariant culture.
                throw new ComponentException(
                    CcmPrintDeliveryCategory,
                    ErrorTokenErrorReadingCommunication,
                    communicationRecord.Id,
                    exception,
                    "Failed to deseralize PrintCommunication with label '{0}' and ID {1} from the database",
                    communicationRecord.Label,
                    communicationRecord.Id.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void FinishCommunication(DbPrintCommunication communicationRecord, PrintCommunication communication)
        {
            try
            {
                // A communication whose channel is marked Separate is rejected before any row is
                // written.
                if (communication.Channel.Separate)
                {
                    throw new CcmException("PrintCommunication has a channel for electronic delivery.", communication.Label, communication.Id);
                }

                Trace.TraceEvent(TraceEventType.Verbose, 0, "Distributing PrintCommunication with label '{0}'.", communication.Label);
                // One GUID string and one UTC timestamp are shared by the process row and all its
                // job rows, which link to it through ODJ_PROCESS_ID.
                string processId = Guid.NewGuid().ToString();
                DateTime createAt = DateTime.UtcNow;
                // The process, the jobs and the finished mark are written in this order inside one
                // WrapInTransaction call, so SetFinished runs only after every job row has been
                // created. Document files are also copied to storage during this call.
                Context.Database.WrapInTransaction(() =>
                {
                    CreateProcessForCommunication(communication, processId, createAt);
                    CreateJobsForCommunication(communication, processId, createAt);
                    Context.Database.SetFinished(communicationRecord);
                });
                Trace.ForceTraceInformation("Created process and jobs for the PrintCommunication with label '{0}' and ID {1}.", communication.Label, communication.Id);
            }
            catch (Exception exception)
            {
                throw new ComponentException(
                    CcmPrintDeliveryCategory,
                    ErrorTokenErrorFinishingCommunication,
                    communication.Id,
                    exception,
                    "Failed to finish PrintCommunication with label '{0}' and ID {1}.",
                    communication.Label,
                    communication.Id);
            }
        }

        private void CreateProcessForCommunication(PrintCommunication communication, string processId, DateTime createTime)
        {
            // ODP_STATUS and ODP_STATE both start at 0, and the label serves as both the title and
            // the bundle name.
            var processValues = new List<DbColumnInfo>()
                                {
                                    new DbColumnInfo("ODP_ID", processId),
                                    new DbColumnInfo("ODP_COMM_ID", communication.Id),
                                    new DbColumnInfo("ODP_STATUS", 0),
                                    new DbColumnInfo("ODP_CREATE_AT", createTime),
                                    new DbColumnInfo("ODP_SYSTEM", OdinSystemName),
                                    new DbColumnInfo("ODP_TITLE", communication.Label),
                                    new DbColumnInfo("ODP_BUNDLE_NAME", communication.Label),
                                    new DbColumnInfo("ODP_STATE", 0),
                                };

            Context.Database.CreateOdinProcess(processValues);
        }

        private void CreateJobsForCommunication(PrintCommunication communication, string processId, DateTime createTime)
        {
            // This counts processed documents and doubles as the zero-based position of the
            // current one. For the third document it is 2, which gives sequence 3 and passes 2 to
            // OdinCoverLetterFlag.
            int coverLetters = 0;

            // The per-document columns are created once with null values and held in jobValues by
            // reference. Each loop pass only overwrites their ColumnValue before it hands the same
            // list to CreateOdinJob.
            var jobIdColumn = new DbColumnInfo("ODJ_ID", null);
            var sequenceColumn = new DbColumnInfo("ODJ_SEQUENCE", null);
            var bundleSeqColumn = new DbColumnInfo("ODJ_BUNDLE_SEQ", null);
            var docNameColumn = new DbColumnInfo("ODJ_DOCNAME", null);
            var docTitleColumn = new DbColumnInfo("ODJ_DOCTITLE", null);
            var fileNameColumn = new DbColumnInfo("ODJ_FILENAME", null);
            var slotOidColumn = new DbColumnInfo("ODJ_FORM_OID", null);
            var slotNameColumn = new DbColumnInfo("ODJ_FORM_NAME", null);
            var documentTypeColumn = new DbColumnInfo("ODJ_DOCTYPE", null);
            var slotTypeOidColumn = new DbColumnInfo("ODJ_SLOT_TYPE_OID", null);
            var slotTypeNameColumn = new DbColumnInfo("ODJ_SLOT_TYPE_NAME", null);
            var coverLetterColumn = new DbColumnInfo("ODJ_COVER_LETTER_FLAG", null);
            var overlayfilenameColumn = new DbColumnInfo("ODJ_OVERLAY_FILENAME", null);
            var overlayoptionColumn = new DbColumnInfo("ODJ_OVERLAY_OPTION", null);

            // The columns with fixed values, such as zero copies, no duplex, printer type 2 and
            // archive flag "0", are the same for every job. ODJ_BUNDLE_COUNT is the total number
            // of documents in the communication.
            var jobValues = new List<DbColumnInfo>()
                            {
                                jobIdColumn,
                                new DbColumnInfo("ODJ_CREATE_AT", createTime),
                                sequenceColumn,
                                bundleSeqColumn,
                                docNameColumn,
                                docTitleColumn,
                                fileNameColumn,
                                new DbColumnInfo("ODJ_NUMBER_OF_COPIES", 0),
                                new DbColumnInfo("ODJ_DUPLEX", OdinDuplexSetting.NoDuplex),
                                new DbColumnInfo("ODJ_PROCESS_ID", processId),
                                new DbColumnInfo("ODJ_BUNDLE_COUNT", communication.Documents.Count),
                                new DbColumnInfo("ODJ_BUNDLE_NAME", communication.Label),
                                new DbColumnInfo("ODJ_PRINTER_TYPE", 2),
                                slotOidColumn,
                                slotNameColumn,
                                new DbColumnInfo("ODJ_TO_ARCHIVE", "0"),
                                documentTypeColumn,
                                new DbColumnInfo("ODJ_REQUEST_ID", communication.RequestId),
                                new DbColumnInfo("ODJ_REG_CORRESPONDENCE_ID", communication.CorrespondenceId),
                                new DbColumnInfo("ODJ_CHANNEL_OID", communication.Channel.ObjectId),
                                new DbColumnInfo("ODJ_CHANNEL_NAME", communication.Channel.DefaultName),
                                slotTypeOidColumn,
                                slotTypeNameColumn,
                                coverLetterColumn,
                                overlayfilenameColumn,
                                overlayoptionColumn,
                                new DbColumnInfo("ODJ_PRINT_COMMUNICATION_ID", communication.Id)
                            };

            foreach (PrintCommunicatedDocument communicatedDocument in communication.Documents)
            {
                // A document without a print representation makes the whole communication fail,
                // even after jobs for earlier documents were written in the same WrapInTransaction
                // call.
                if (communicatedDocument.PrintRepresentation == null)
                {
                    throw new CcmException("No print representation available.");
                }

                // Convert to xps where necessary
                PrintCommunicatedDocumentRepresentation printRepresentation = communicatedDocument.PrintRepresentation;
                // The configured DOCX conversion method, together with the representation itself,
                // decides whether a conversion to XPS happens, and the same flag is passed on to
                // the updated copy.
                bool useDocxOnly = Context.Config.Settings.DocxConversionMethod == DOCXToXPSConversionMethodEnum.docxOnly;
                if (printRepresentation.ShouldConvert(useDocxOnly))
                {
                    string docFileToConvert = communicatedDocument.PrintRepresentation.File;
                    string workingFolder = Path.GetDirectoryName(docFileToConvert); // assume that the file is stored in communication folder
                    // The XPS file is produced in the source file's folder. printRepresentation is
                    // then replaced by an updated copy, so the job below uses the XPS file and its
                    // document type, while communicatedDocument.PrintRepresentation is left
                    // unchanged.
                    string xpsOutputFile = Context.CcmCore.ConvertDocToXps(docFileToConvert, communication.Id, workingFolder);
                    printRepresentation = printRepresentation.CopyAndUpdateToXps(xpsOutputFile, useDocxOnly);
                }

                // Each document gets its own job ID and destination directory. The copy is named
                // after the job ID plus the source extension, so job 4711 for an .xps file yields
                // 4711.xps, and File.Copy throws if that name already exists there.
                long jobId = Context.Database.GenerateOdinJobId();
                string targetDirectory = _processDirectoryManager.CreateDestinationDirectory();
                string copyDestination = Path.Combine(targetDirectory, jobId.ToString(CultureInfo.InvariantCulture) + Path.GetExtension(printRepresentation.File));
                File.Copy(printRepresentation.File, copyDestination);

                jobIdColumn.ColumnValue = jobId;
                sequenceColumn.ColumnValue = coverLetters + 1; // Sequence numbers are 1 based
                bundleSeqColumn.ColumnValue = coverLetters + 1; // Sequence numbers are 1 based
                docNameColumn.ColumnValue = communicatedDocument.SlotName;
                docTitleColumn.ColumnValue = communicatedDocument.SlotName;
                fileNameColumn.ColumnValue = copyDestination;
                slotOidColumn.ColumnValue = communicatedDocument.SlotType.FormObjectId;
                // The form name comes from the repository through GetFormName, which answers
                // repeated forms from its cache.
                slotNameColumn.ColumnValue = GetFormName(communicatedDocument.SlotType.FormObjectId);
                documentTypeColumn.ColumnValue = (int)printRepresentation.OdinDocumentType;
                slotTypeOidColumn.ColumnValue = communicatedDocument.SlotType.ObjectId;
                slotTypeNameColumn.ColumnValue = communicatedDocument.SlotType.DefaultName;
                coverLetterColumn.ColumnValue = (int)communicatedDocument.OdinCoverLetterFlag(coverLetters);
                // The overlay path is resolved against the storage folder. Without an overlay the
                // path is null and the option column gets the fixed value 2; otherwise it gets the
                // integer value of the overlay mode.
                overlayfilenameColumn.ColumnValue = communicatedDocument.Overlay == null ? null : Path.Combine(Context.Config.Settings.StorageFolder, communicatedDocument.Overlay.StorageFilePath);
                overlayoptionColumn.ColumnValue = communicatedDocument.Overlay == null ? 2 : (int)communicatedDocument.Overlay.Mode;

                Context.Database.CreateOdinJob(jobValues);
                // The counter advances only after the row is written, so sequence numbers follow
                // the order of communication.Documents.
                coverLetters++;
            }
        }

        private string GetFormName(string formOId)
        {
            string formName;
            if (!_formNameCache.TryGetValue(formOId, out formName))
            {
                // The reference combines the form ID with the system ID of the running process and
                // uses the BaselineExactOrPrevious reference type.
                var reference = new RepositoryReference(formOId, fProcessManager.Process.SystemOId, RepositoryReferenceType.BaselineExactOrPrevious);
                ItemInfo info = fProcessManager.Runtime.RepositoryService.GetItemInfo(reference);
                // An ID that resolves to anything other than a form is rejected and is not cached.
                if (info.ObjectType != IxleRenObjectType.Form)
                {
                    throw new CcmException("Object '{0}' must be a {1}, but is a {2} instead.", info.ObjectId, IxleRenObjectType.Form, info.ObjectType);
                }

                formName = info.Name;
                _formNameCache.Add(formOId, formName);
            }

            return formName;
        }
        /// <summary>
        /// Returns true when the record was put in error. On failure it returns false instead of
        /// throwing, and it hands back a ComponentException that reuses the finishing error token.
        /// </summary>
        private bool SetCommunicationInError(DbPrintCommunication communicationRecord, string errorMessage, out ComponentException setInErrorException)
        {
            setInErrorException = null;
            try
            {
                Context.Database.SetInError(communicationRecord, errorMessage);
                return true;
            }
            catch (Exception exception)
            {
                setInErrorException = new ComponentException(
                    CcmPrintDeliveryCategory,
                    ErrorTokenErrorFinishingCommunication,
                    communicationRecord.Id,
                    exception,
                    "Failed to put the PrintCommunication with label '{0}' and ID {1} in error.",
                    communicationRecord.Label,
                    communicationRecord.Id);
                return false;
            }
        }
    }
}
