/*
 * Turns a locked process and its jobs into rendition files, and gathers direct-print jobs into one
 * new stack record. A caller either names a process id or lets the ProcessSelect SQL pick the
 * first matching row. Either way the process is locked and loaded in a short committed
 * transaction. InternalCreateRenditionForProcess then runs the optional start, per-job and end
 * scripts, asks the producer factory for a producer per document type and stores output file and
 * page count on each job row. Jobs, stack and process are then saved in one second transaction. On
 * failure the process is marked Error unless the exception token says the record was missing or
 * already blocked. The object also serves as script context, exposing the current process id and
 * job row.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.IO;

using IxleRen.Common.DataAccess;
using IxleRen.Common.SystemFramework;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Odin.BusinessFacade;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.Rendition;
using IxleRen.Odin.RuntimeObjects;
using IxleRen.Odin.Types;
using IxleRen.Odin.Utils;
using IxleRen.Runtime.Types;
using IxleRen.Security.Types;

namespace IxleRen.Odin.RuntimeComponent
{
    public class OdinRendition : AbstractOdinRuntimeHostWithDbAlias, IOdinRenditionComponentContext
    {
        /// <summary>
        /// Reached through the process manager's runtime; Load hands it to the producer factory.
        /// </summary>
        private IRepositoryService _repositoryService
        {
            get
            {
                return fProcessManager.Runtime.RepositoryService;
            }
        }

        private const bool Debug_ShowApplications = false;

        #region fields
        /// <summary>
        /// Script references for the four hooks; a null reference skips that hook, and every script
        /// gets this object as its context.
        /// </summary>
        private RepositoryReference fBeforeJobScript;
        private RepositoryReference fAfterJobScript;
        private RepositoryReference fProcessStartScript;
        private RepositoryReference fProcessEndScript;

        /// <summary>
        /// Both are created in Load and disposed in Cleanup, so rendition calls need Load to have
        /// run.
        /// </summary>
        private OdinRenditionProducerFactory fProducerFactory;
        private PrinterManagerCollection fPrinterCollection;

        /// <summary>
        /// Set just before the before-job and after-job scripts run and cleared after the job loop;
        /// CurrentJobRecord and HasData expose it to scripts.
        /// </summary>
        private IOdinDataRow fCurrentJobRecord;
        #endregion
        /// <summary>
        /// Non-empty only while InternalCreateRenditionForProcess runs; its finally block resets
        /// it.
        /// </summary>
        private string fCurrentProcessId;

        /// <summary>
        /// Written as ODS_STACKTYPE on the direct-print stack. The constructor assigns it directly,
        /// so the StackType setter's check does not apply to the constructor value.
        /// </summary>
        private int fStackType;

        /// <summary>
        /// ORDER BY text handed to OdinProcess; it decides the order in which jobs are loaded and
        /// rendered.
        /// </summary>
        protected string fJobOrder;
        /// <summary>
        /// Lock owner id made of the principal's UserId attribute, the OS process id and the
        /// managed thread id. For example, UserId abc in process 4120 on thread 9 gives abc_4120_9,
        /// so two threads of one process lock as different owners. It throws when the thread
        /// principal is not an ICalvetroPrincipal.
        /// </summary>
        protected string User
        {
            get
            {
                ICalvetroPrincipal principal = Thread.CurrentPrincipal as ICalvetroPrincipal;
                if (principal == null)
                {
                    throw new InvalidOperationException(SR.ErrorGetUserName);
                }
                return principal.User.GetAttribute("UserId") + "_" + Process.GetCurrentProcess().Id +
                    "_" + Thread.CurrentThread.ManagedThreadId;
            }
        }

        /// <summary>
        /// Stores the settings and sets the default job order of bundle sequence, then sequence,
        /// then id.
        /// </summary>
        public OdinRendition(RepositoryReference dbAliasReference, string processSelect, RepositoryReference beforeJobScript,
            RepositoryReference afterJobScript, RepositoryReference processStart, RepositoryReference processEnd, int stacktype)
        {
            DatabaseAlias = dbAliasReference;
            fProcessSelect = processSelect;
            fBeforeJobScript = beforeJobScript;
            fAfterJobScript = afterJobScript;
            fProcessStartScript = processStart;
            fProcessEndScript = processEnd;
            fStackType = stacktype;
            fCurrentProcessId = string.Empty;
            fJobOrder = "ODJ_BUNDLE_SEQ ASC, ODJ_SEQUENCE ASC, ODJ_ID ASC";
        }

        /// <summary>
        /// Needs a non-null process that already carries a lock owner. It returns the direct-print
        /// stack id as text, or empty when there is none. It disposes the process in every outcome,
        /// so callers must not use it afterwards.
        /// </summary>
        private string InternalCreateRenditionForProcess(OdinProcess Process)
        {
            if (Process == null)
                throw new ArgumentNullException("Process");
            if (String.IsNullOrEmpty(Process.LockBy))
                throw new InvalidOperationException("Process is NOT locked by user: " + Process.ProcessId);

            fCurrentProcessId = Process.ProcessId;
            string directPrintStackIdText = string.Empty;

            DBAccess _dbLayer = null;
            try
            {
                _dbLayer = DBAccessFactory.CreateConcreteDataAccessObject(GetDatabaseAliasObject());
                _dbLayer.StartTransaction();
                // A process that already has its rendition is not rendered again: it is only
                // unlocked and committed, and any stored non-zero stack id is returned.
                if (Process.State == OdinProcessState.RenditionCreated)
                {
                    if (Process.DirectPrintStackId != 0)
                    {
                        directPrintStackIdText = Process.DirectPrintStackId.ToString();
                    }
                    TraceSource.TraceData(TraceEventType.Verbose, 10,
                        string.Format("CreateRenditionForProcess: proc having id '{0}' has status 'RenditionCreated' -> nothing to do", fCurrentProcessId));
                    Process.UnlockProcess(_dbLayer);
                    _dbLayer.CommitTransaction();
                    TraceSource.TraceData(TraceEventType.Verbose, 10,
                        string.Format("CreateRenditionForProcess: proc having id '{0}' succ. unlocked", fCurrentProcessId));
                    return directPrintStackIdText;
                }
                else if (Process.State == OdinProcessState.Error)
                {
                    // The token here is not in the skip list, so the outer handler still stores
                    // Error state and this message on the process.
                    throw new OdinRuntimeException("OdinRendition", "ProcessHasWrongStatus",
                        SR.ProcessIsLocked(Process.ProcessId));
                }
                // LoadJobs returns the number of jobs loaded; a process with none is rejected
                // before any script runs.
                if (Process.LoadJobs(_dbLayer) == 0)
                    throw new OdinRuntimeException("OdinRendition", "ProcessHasNoJobs",
                        SR.ProcessHasNoJobs(Process.ProcessId));

                int directPrintJobCount = 0;

                /* Execute "process-start-record-script" if defined */
                if (fProcessStartScript != null)
                {
                    // The start script runs once, before the job loop.
                    ExecuteSkript("OnProcessStart", fProcessStartScript, this);
                }
                JobDataRow jobRow = null;
                int directPrintPageCount = 0;
                for (int jobNo = 0; jobNo < Process.JobCount; ++jobNo)
                {
                    jobRow = Process.GetJobRow(jobNo);

                    /* Execute "before-job-script" if defined */
                    if (fBeforeJobScript != null)
                    {
                        fCurrentJobRecord = jobRow;
                        ExecuteSkript("OnBeforeJob", fBeforeJobScript, this);
                    }
                    try
                    {
                        // A failing job gets the exception message and Error state, then the loop
                        // stops. The outer handler saves these job rows with the process because
                        // the job table is loaded.
                        CreateRenditionForJobRow(jobRow);
                    }
                    catch (Exception e)
                    {
                        TraceSource.TraceData(TraceEventType.Error, 10, string.Format("error trying to create rendition for job-id {0}: {1}",
                            jobRow.Id, Env.ConvertExceptionToXml(e)));
                        jobRow.MessageText = e.Message;
                        jobRow.State = OdinJobState.Error;
                        throw;
                    }

                    /* Execute "after-job-script" if defined */
                    if (fAfterJobScript != null)
                    {
                        fCurrentJobRecord = jobRow;
                        ExecuteSkript("OnAfterJob", fAfterJobScript, this);
                    }

                    // Only direct-print jobs are totalled; for example, two such jobs with 3 and 5
                    // pages give a page count of 8 and a job count of 2.
                    if (jobRow.IsDirectPrint)
                    {
                        directPrintPageCount += jobRow.PageCount;
                        ++directPrintJobCount;
                    }
                }
                // Cleared so scripts and HasData see no job once the loop ends.
                fCurrentJobRecord = null;

                /**
                 * Create an 'StackType.NormalStackTesting' OR  'StackType.NormalStackHolding'
                 */
                try
                {
                    // Stays -1 when no direct-print job exists; in that case no row gets a stack
                    // id and the process keeps its old DirectPrintStackId.
                    long DirectPrintStackId = -1;
                    if (directPrintJobCount > 0)
                    {
                        // Stack columns come from the process's XML-serialized column list, or
                        // start empty. ODS_STATE is dropped because the state is passed to Create
                        // separately.
                        string directPrintStackParamText = Process.DirectPrintStackParams;
                        DbColumnInfoCollection directPrintStackColumns = new DbColumnInfoCollection();
                        if (!string.IsNullOrEmpty(directPrintStackParamText))
                        {
                            directPrintStackColumns = Common.Utils.XmlSerializerUtils.DeserializeFromString<DbColumnInfoCollection>(directPrintStackParamText);
                        }
                        directPrintStackColumns.RemoveColumnInfo("ODS_STATE");

                        directPrintStackColumns.AddColumnInfo("ODS_PAGE_COUNT", directPrintPageCount);
                        directPrintStackColumns.AddColumnInfo("ODS_JOB_COUNT", directPrintJobCount);

                        OdinStack directPintStack = new OdinStack(GetDatabaseAliasObject(), User);

                        OdinStackState stackState = OdinStackState.Active;
                        // For NormalStackTesting the stack starts Waiting and gets a delete time
                        // ODS_HOLDTIME hours from now. For example, a hold time of 24 deletes it a
                        // day later, and a missing column gives 0, which means now.
                        directPrintStackColumns.AddColumnInfo("ODS_STACKTYPE", StackType);
                        if (StackType == (int)OdinStackType.NormalStackTesting)
                        {
                            stackState = OdinStackState.Waiting;

                            DbColumnInfo holdTimeColumnInfo = directPrintStackColumns.GetColumnInfo("ODS_HOLDTIME");
                            int holdTime = (holdTimeColumnInfo == null) ? 0 : (int)holdTimeColumnInfo.ColumnValue;

                            DateTime holdDeleteTime = DateTime.Now.AddHours(holdTime);
                            directPrintStackColumns.AddColumnInfo("ODS_DELETE_AT", holdDeleteTime);
                        }
                        // Created inside the same open transaction, so a later rollback also
                        // removes the stack.
                        DirectPrintStackId = directPintStack.Create(_dbLayer, stackState, "odinRendition", Process.CreateAt,
                            directPrintStackColumns.Columns);
                    }
                    // Every job is marked RenditionCreated, and direct-print jobs are linked to
                    // the new stack.
                    Process.ForEachJob( ( JobDataRow row ) => 
                        {
                            if (row.IsDirectPrint)
                            {
                                row.StackId = DirectPrintStackId;
                            }
                            row.State = OdinJobState.RenditionCreated;
                        });
                    Process.State = OdinProcessState.RenditionCreated;
                    Process.MessageText = null;
                    Process.RenditionCreateAt = DateTime.Now;
                    if (DirectPrintStackId > 0)
                    {
                        Process.DirectPrintStackId = DirectPrintStackId;
                    }

                    /* Execute "process-end-record-script" if defined */
                    if (fProcessEndScript != null)
                    {
                        // The end script runs after the states are set but before anything is
                        // saved, so changes it makes to the process or jobs are written with them.
                        ExecuteSkript("OnProcessEnd", fProcessEndScript, this);
                    }

                    // Jobs, process update and stack creation are committed together in one
                    // transaction.
                    Process.SaveJobs( _dbLayer );
                    Process.Update( false, _dbLayer, null);
                    _dbLayer.CommitTransaction();
                    if (Process.DirectPrintStackId != 0)
                    {
                        directPrintStackIdText = Process.DirectPrintStackId.ToString();
                    }
                    return directPrintStackIdText;
                }
                catch
                {
                    // The rollback undoes the stack and partial writes before the outer handler
                    // stores the error state in a fresh transaction.
                    if(_dbLayer != null)
                    {
                        _dbLayer.RollbackTransaction();
                    }
                    throw;
                }
            }
            catch (Exception x)
            {
                if (Process != null)
                {
                    bool storeErrorState = true;
                    #region Is exception type match to the following tokens?
                    // RecordNotFound and ProcessAlreadyBlocked leave the process untouched;
                    // CreateRenditionForSelectedProcess traces these two tokens and does not
                    // rethrow them.
                    IxleRenException ixleRenException = x as IxleRenException;
                    if (ixleRenException != null)
                    {
                        switch (ixleRenException.Token)
                        {
                            case "RecordNotFound":
                            case "ProcessAlreadyBlocked":
                                storeErrorState = false;
                                break;
                        }
                    }
                    #endregion
                    if (storeErrorState)
                    {
                        try
                        {
                            try
                            {
                                // After the rollback above no transaction is open, but after the
                                // Error-state rejection one still is, hence the check. The process
                                // is locked again, and its message, state and any loaded jobs are
                                // saved.
                                if (!_dbLayer.InTransaction)
                                {
                                    _dbLayer.StartTransaction();
                                }
                                Process.LockProcess(_dbLayer);
                                Process.MessageText = x.Message;
                                Process.State = OdinProcessState.Error;
                                if (Process.JobDataTable != null)
                                {
                                    Process.SaveJobs( _dbLayer );
                                }
                                Process.Update( false, _dbLayer, null);
                            }
                            catch (Exception ex)
                            {
                                // A failure while saving the error state is only traced, so the
                                // original exception is the one that propagates.
                                TraceSource.TraceData(TraceEventType.Error, 10,
                                    string.Format("CreateRenditionForProcess: exception caught saving process in error-handler: {0}",
                                        Env.ConvertExceptionToXml(ex)));
                            }
                        }
                        finally
                        {
                            _dbLayer.CommitTransaction(); //NOSONAR - private method is called within try-catch
                        }
                    }
                }
                //don't add a new IxleRenException here!
                //the caller checks for exception id, which could be different from odinruntimeexception
                throw;
            }
            finally
            {
                // Runs on every path: it disposes the data access object and the process, clears
                // the current id and forces two full collections, each followed by a wait for
                // pending finalizers.
                if (_dbLayer != null)
                    _dbLayer.Dispose();
                if (Process != null)
                    Process.Dispose();
                fCurrentProcessId = string.Empty;
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// The lock is taken before loading, so the loaded data is read under this user's lock;
        /// jobs are ordered by fJobOrder.
        /// </summary>
        protected OdinProcess LockAndLoadProcess(DBAccess dbLayer, string processId)
        {
            OdinProcess process = new OdinProcess(GetDatabaseAliasObject(), processId, User, fJobOrder);
            process.LockProcess(dbLayer);
            process.Load(dbLayer);
            TraceSource.TraceData(TraceEventType.Verbose, 10,
                string.Format("CreateRenditionForProcess: proc with id '{0}' locked", processId));
            return process;
        }

        /// <summary>
        /// Lock and load are committed in their own transaction, so the lock is persisted before
        /// rendering starts in a separate transaction. Any failure is wrapped in a CreateRendition
        /// OdinRuntimeException that keeps the original as inner exception.
        /// </summary>
        public string CreateRenditionForProcess(string processId)
        {
            DBAccess dbLayer = null;
            try
            {
                dbLayer = DBAccessFactory.CreateConcreteDataAccessObject(GetDatabaseAliasObject());
                dbLayer.CheckConnection();
                dbLayer.StartTransaction();
                OdinProcess process = LockAndLoadProcess(dbLayer, processId);
                dbLayer.CommitTransaction();
                return InternalCreateRenditionForProcess(process);
            }
            catch (Exception x)
            {
                if (dbLayer != null)
                {
                    dbLayer.RollbackTransaction(); //NOSONAR - rollback in try-catch
                }
                throw new OdinRuntimeException("OdinRendition", "CreateRendition",
                    SR.ErrorCreateRenditionForProcess(processId, x.Message), x);
            }
            finally
            {
                if (dbLayer != null)
                    dbLayer.Dispose();
            }
        }

        /// <summary>
        /// Creates the rendition for selected process.
        /// </summary>
        /// <returns>Directprint Stackid or Empty, if no typed stack was created.</returns>
        public string CreateRenditionForSelectedProcess()
        {
            // Stays empty unless the select finds a row; the method returns this process id and
            // discards the stack id.
            string processId = string.Empty;
            if (String.IsNullOrEmpty(ProcessSelect))
                throw new OdinRuntimeException("OdinRendition", "ProcessSelectIsMissing",
                    SR.ProcessSelectIsMissing);


            // Variables are resolved against the repository system id, and the resulting SQL must
            // yield an ODP_ID column.
            string procSelectSql = RepositoryService.ResolveVariables(fProcessManager.RepositoryReference.SystemOId, ProcessSelect);
            TraceSource.TraceData(TraceEventType.Verbose, 10,
                string.Format("CreateRenditionForSelectedProcess: select-sql >{0}<", procSelectSql));
            // With one try the loop runs once, so the continue on a skipped token just ends the
            // loop and returns the selected id without error.
            const int MAX_TRY = 1;
            object procId = null;
            DBAccess dbLayer = null;
            try
            {
                dbLayer = DBAccessFactory.CreateConcreteDataAccessObject(GetDatabaseAliasObject());
                dbLayer.CheckConnection();
                for (int n = 0; n < MAX_TRY; ++n)
                {
                    dbLayer.StartTransaction();
                    // Only the first record is used. When none is found, the empty transaction is
                    // committed and an empty id is returned.
                    if (dbLayer.SelectColumnOfFirstRecord(procSelectSql, "ODP_ID", out procId))
                    {
                        processId = System.Convert.ToString(procId);
                        OdinProcess process = LockAndLoadProcess(dbLayer, processId);
                        dbLayer.CommitTransaction();
                        try
                        {
                            InternalCreateRenditionForProcess(process);
                        }
                        catch (IxleRenException x)
                        {
                            if (x.Token.Equals("RecordNotFound") ||
                                x.Token.Equals("ProcessAlreadyBlocked"))
                            {
                                TraceSource.TraceData(TraceEventType.Verbose, 10,
                                    string.Format("CreateRenditionForSelectedProcess: IxleRenException Token = {0} for proc-id {1}",
                                        x.Token, processId));
                                continue;
                            }
                            throw;
                        }
                        break;
                    }
                    else
                    {
                        dbLayer.CommitTransaction();
                    }
                }
            }
            catch (Exception x)
            {
                // The wrapped message names the process only when one had already been selected.
                if (String.IsNullOrEmpty(processId))
                {
                    throw new OdinRuntimeException("OdinRendition", "CreateRendition",
                        SR.ErrorRenditionNextProcess(x.Message), x);
                }
                else
                {
                    throw new OdinRuntimeException("OdinRendition", "CreateRendition",
                        SR.ErrorRenditionNextProcessEx(processId, x.Message), x);
                }
            }
            finally
            {
                if (dbLayer != null)
                {
                    // Rollback is called on every path, including after success, before the data
                    // access object is disposed.
                    dbLayer.RollbackTransaction(); //NOSONAR - error handling
                    dbLayer.Dispose();
                }
            }
            return processId;
        }

        /// <summary>
        /// Create an pdf, xps rendition file from a job-record
        /// </summary>
        /// <param name="jobRow">the job row, containing the name of the file to convert</param>
        protected void CreateRenditionForJobRow(JobDataRow jobRow)
        {
            // Document file, form id and document type are all required; each missing one throws a
            // JobAttributeIsMissing error naming the job.
            if (String.IsNullOrEmpty(jobRow.FileName))
            {
                throw new OdinRuntimeException("OdinRendition", "JobAttributeIsMissing",
                    SR.JobHasNoDocumentFile(jobRow.Id));
            }
            if (String.IsNullOrEmpty(jobRow.FormOId))
            {
                throw new OdinRuntimeException("OdinRendition", "JobAttributeIsMissing",
                    SR.JobHasNoFormOId(jobRow.Id));
            }
            if (jobRow.DocumentType == DocumentType.Undefined)
            {
                throw new OdinRuntimeException("OdinRendition", "JobAttributeIsMissing",
                    SR.JobHasNoDocumentType(jobRow.Id));
            }
            
            // The producer is chosen by document type, and its output goes into the directory of
            // the source document.
            AbstractRenditionProducer producer = fProducerFactory.GetRenditionProducer(jobRow.DocumentType);
            string outputPath = Path.GetDirectoryName(jobRow.FileName);
            TraceSource.TraceData(TraceEventType.Verbose, 20,
                string.Format("Before calling (Producer Type: {1}) producer.CreateRendition(): {0}", 
                jobRow.FileName, producer.GetType().FullName));

            string result = producer.CreateRendition(jobRow.FileName, outputPath, jobRow);
            TraceSource.TraceData(TraceEventType.Verbose, 20,
                "After calling producer.CreateRendition(): " + jobRow.FileName);

            RenditionInfo renditionInfo = new RenditionInfo();
            // An empty result means no rendition file: the job gets an empty rendition file name
            // and 0 pages. Otherwise the page count comes from the produced file.
            if (string.IsNullOrEmpty(result))
            {
                renditionInfo.DocumentFileName = jobRow.FileName;
                renditionInfo.OutputDirectory = renditionInfo.OutputFileName = string.Empty;
                renditionInfo.DocumentType = jobRow.DocumentType;
                renditionInfo.PageCount = 0;
            }
            else
            {
                renditionInfo.DocumentFileName = jobRow.FileName;
                renditionInfo.OutputDirectory = outputPath;
                renditionInfo.OutputFileName = result;
                renditionInfo.DocumentType = jobRow.DocumentType;
                OdinXpsPageInfo pageInfo = new OdinXpsPageInfo();
                renditionInfo.PageCount = pageInfo.CreateStreamXML(result);
            }
            // Only the rendition file, page count and cleared message are copied back to the job
            // row.
            jobRow.RenditionFile = renditionInfo.OutputFileName;
            jobRow.PageCount = renditionInfo.PageCount;
            jobRow.MessageText = null;
        }

        #region AbstractExecutionContext Members

        /// <summary>
        /// Creates the producer factory and a printer collection initialized from the process
        /// manager before the base Initialize runs.
        /// </summary>
        protected override void Load()
        {
            fProducerFactory = new OdinRenditionProducerFactory(false, _repositoryService);
            fPrinterCollection = new PrinterManagerCollection();
            fPrinterCollection.Initialize(fProcessManager);
            Initialize();
        }

        protected override void Cleanup(bool disposing)
        {
            try
            {
                // Both resources are released and nulled; base cleanup sits in finally so it runs
                // even if a disposal throws.
                fPrinterCollection.Dispose();
                fPrinterCollection = null;
                Common.Utils.DisposeUtil.DisposeIfNotNull(fProducerFactory);
                fProducerFactory = null;
            }
            finally
            {
                base.Cleanup( disposing);
            }
        }

        #endregion

        /* ====================================================================== **
         *  Class RenditionInfo
         * ====================================================================== **
         */
        internal class RenditionInfo
        {
            #region fields
            /// <summary>
            /// Per-job result of CreateRenditionForJobRow; only its output file name and page count
            /// reach the job row.
            /// </summary>
            private string fDocumentFileName;
            private string fOutputDirectory;
            private string fOutputFileName;
            private int fPageCount;
            private OdinDuplexSetting fDuplexSetting;
            private DocumentType fDocumentType;
            #endregion

            #region properties
            public string DocumentFileName
            {
                get { return fDocumentFileName; }
                set { fDocumentFileName = value; }
            }
            public string OutputDirectory
            {
                get { return fOutputDirectory; }
                set { fOutputDirectory = value; }
            }
            public string OutputFileName
            {
                get { return fOutputFileName; }
                set { fOutputFileName = value; }
            }
            public int PageCount
            {
                get { return fPageCount; }
                set { fPageCount = value; }
            }

            public DocumentType DocumentType
            {
                get { return fDocumentType; }
                set { fDocumentType = value; }
            }

            public OdinDuplexSetting DuplexSettings
            {
                get { return fDuplexSetting; }
                set { fDuplexSetting = value; }
            }
            #endregion

            #region constructors
            public RenditionInfo()
            {
            }
            #endregion
        }

        #region IOdinRenditionComponentContext Members

        /* ------------------------------------------------------------ **
         * Implementation of the property CurrentProcessId:
         * ------------------------------------------------------------ **
         */
        public string CurrentProcessId
        {
            // Empty except while InternalCreateRenditionForProcess is running.
            get { return fCurrentProcessId; }
        }

        /// <summary>
        /// Affects only processes loaded after the change, since LockAndLoadProcess reads it when
        /// creating each OdinProcess.
        /// </summary>
        public string JobOrder
        {
            get { return fJobOrder; }
            set { fJobOrder = value; }
        }

        /* ------------------------------------------------------------ **
         * Implementation of the property ProcessSelect:
         * ------------------------------------------------------------ **
         */
        private string fProcessSelect;
        /// <summary>
        /// SQL used by CreateRenditionForSelectedProcess; it must be set, or that method throws
        /// ProcessSelectIsMissing.
        /// </summary>
        public string ProcessSelect
        {
            get { return fProcessSelect; }
            set { fProcessSelect = value; }
        }

        public int StackType
        {
            get { return fStackType; }
            set
            {
                // Testing, Standard, True and False are rejected with an error naming the type;
                // any other value is stored.
                if (value == (int)OdinStackType.Testing ||
                    value == (int)OdinStackType.Standard ||
                    value == (int)OdinStackType.True ||
                    value == (int)OdinStackType.False)
                {
                    OdinStackType stackType = (OdinStackType)value;
                    throw new InvalidOperationException(SR.ErrorRenditionSetDirectPrintStackType(stackType.ToString(), value));
                }
                fStackType = value;
            }
        }

        /// <summary>
        /// The job row scripts see: the row being processed during the before-job and after-job
        /// hooks, and null after the loop.
        /// </summary>
        public IOdinDataRow CurrentJobRecord
        {
            get
            {
                return fCurrentJobRecord;
            }
        }

        /// <summary>
        /// True only for the Job row type while a current job record is set; every other type
        /// returns false.
        /// </summary>
        public bool HasData(OdinDataRowType dataType)
        {
            if (dataType == OdinDataRowType.Job)
            {
                if (fCurrentJobRecord != null)
                { return true; }
            }

            return false;
        }
        #endregion
    }
}
