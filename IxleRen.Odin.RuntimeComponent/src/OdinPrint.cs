/*
 * Runs a print stack through its lifecycle and lets scripts print its jobs. Load builds the
 * printer-manager collection. InternalStart loads the stack's jobs, sets up and orders one manager
 * per printer, then runs the before-stack script. Scripts then print jobs one at a time with
 * PrintJob, or collect them per printer with InitializeBatchPrint and AddBatchPrintJob and send
 * them with ExecuteBatchPrint. InternalEnd refuses to finish while a batch still holds jobs,
 * finalizes every manager and runs the after-stack script. InternalUpdateStack then sums the job
 * results and sets the stack's state, paper count and retry fields. A failed print deactivates one
 * or all managers, and the print methods report errors by setting the stack error and returning
 * false rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;

using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Common.DataAccess;
using Env = IxleRen.Common.SystemFramework.Env;

using IxleRen.Runtime;

using IxleRen.Odin.Types;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.BusinessFacade;
using IxleRen.Odin.RuntimeObjects;

namespace IxleRen.Odin.RuntimeComponent
{
    /// <summary>
    /// Open implementation of the ASTU_OdinPrint Studio XOM class.
    /// </summary>
    public class OdinPrint : AbstractOdinRuntimeHostWithStack
    {
        #region Variables

        /// <summary>
        /// Holds one manager per printer. It is created in Load and disposed in Cleanup, and every
        /// lookup passes the printer name together with the object type the stack records for that
        /// name.
        /// </summary>
        private PrinterManagerCollection fPrinterCollection;
        /// <summary>
        /// Script run by InternalStart once the stack and its managers are ready, under the name
        /// "OnBeforeStack".
        /// </summary>
        private RepositoryReference fOnBeforeStackScript;
        /// <summary>
        /// Script run at the end of InternalEnd under the name "OnAfterStack", whether or not the
        /// stack recorded an error.
        /// </summary>
        private RepositoryReference fOnAfterStackScript;
        /// <summary>
        /// Read only in InternalUpdateStack. The value No turns off retry scheduling; any other
        /// value is stored as an int in stack.RetryOption when a retry is scheduled.
        /// </summary>
        private OdinRetryOptions fIsRetryAble;
        /// <summary>
        /// Upper bound for stack.RetryCount. Once the count reaches it, RetryAt is cleared instead
        /// of being set again.
        /// </summary>
        private int fMaxRetryCount;
        /// <summary>
        /// Number of minutes added to DateTime.Now to get stack.RetryAt.
        /// </summary>
        private int fRetryPause;

        /// <summary>
        /// Set to true by InternalStart and to false after the first error update. This advances a
        /// stack's retry counter at most once per start, even if InternalUpdateStack runs several
        /// times with errors.
        /// </summary>
        private bool fUpdateRetry;

        /// <summary>
        /// Name of the printer last used by InternalPrint or ExecuteBatchPrint. PrintJob's error
        /// message reads it, so that message names the previous printer when a job fails before
        /// InternalPrint is reached.
        /// </summary>
        private string fCurrentPrinter;
        /// <summary>
        /// Pending batch jobs, keyed by printer name. An entry is added only by
        /// InitializeBatchPrint and removed only when InternalStart clears the dictionary.
        /// Executing a batch empties its jobs but keeps the key, so the same printer cannot be
        /// initialized twice in one run.
        /// </summary>
        private Dictionary<string, BatchPrintCollection> fCurrentBatchPrinters;

        /// <summary>
        /// Generated on first use by VirtualDatabaseOwnerId and kept for the lifetime of this
        /// object.
        /// </summary>
        private string fVirtualDatabaseOwnerId;
        /// <summary>
        /// Created by the first CreateVirtualDatabase call and returned by every later call.
        /// </summary>
        private VirtualDatabaseManager fVirtualDatabaseManager;

        #endregion

        #region Contructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OdinPrint"/> class.
        /// </summary>
        /// <param name="dbAlias">The db alias.</param>
        /// <param name="stackSelect">The stack select.</param>
        /// <param name="nextStackType">Type of the next stack.</param>
        /// <param name="isRetryAble">The is retry able.</param>
        /// <param name="maxRetryCount">The max retry count.</param>
        /// <param name="retryPause">The retry pause.</param>
        /// <param name="beforeStack">The before stack.</param>
        /// <param name="afterStack">The after stack.</param>
        public OdinPrint(RepositoryReference dbAlias, string stackSelect, int nextStackType, OdinRetryOptions isRetryAble, int maxRetryCount, int retryPause, RepositoryReference beforeStack, RepositoryReference afterStack)
            : base(dbAlias, stackSelect, nextStackType)
        {
            // The retry values are read only by InternalUpdateStack, and the public setters below
            // can replace them between runs.
            fIsRetryAble = isRetryAble;
            fMaxRetryCount = maxRetryCount;
            fRetryPause = retryPause;

            fOnBeforeStackScript = beforeStack;
            fOnAfterStackScript = afterStack;

            // Created once here and cleared at each InternalStart rather than replaced.
            fCurrentBatchPrinters = new Dictionary<string, BatchPrintCollection>();
        }

        #endregion

        #region AbstractOdinRuntimeObject members

        /// <summary>
        /// Gets the current print stack.
        /// </summary>
        /// <value>The current print stack.</value>
        protected OdinPrintStack CurrentPrintStack
        {
            // The cast yields null when the current stack is not an OdinPrintStack. The members
            // here use the result without a null check, so they rely on CreateStackObject
            // producing OdinPrintStack instances.
            get { return this.CurrentStack as OdinPrintStack; }
        }

        /// <summary>
        /// Gets the <see cref="AbstractOdinRuntimeObject"/> exception category.
        /// </summary>
        /// <value>The <see cref="AbstractOdinRuntimeObject"/> exception category.</value>
        protected override string ExceptionCategory
        {
            get { return "OdinPrint"; }
        }

        /// <summary>
        /// Get the internal stack type
        /// </summary>
        /// <value></value>
        protected override int InternalStackType
        {
            get { return 0; }
        }

        /// <summary>
        /// Loads the ASTU dependend data.
        /// </summary>
        protected override void Load()
        {
            // Create the printer collection.
            this.fPrinterCollection = new PrinterManagerCollection();
            // The collection and the current printer are set up before base.Load runs. Cleanup
            // disposes the collection again.
            this.fPrinterCollection.Initialize(this.fProcessManager);

            // Reset the current printer.
            this.fCurrentPrinter = String.Empty;

            base.Load();
        }

        /// <summary>
        /// Cleanups the specified disposing.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected override void Cleanup(bool disposing)
        {
            // After this the collection is null, so InternalStart would fail at Clear unless Load
            // runs again.
            this.fPrinterCollection.Dispose();
            this.fPrinterCollection = null;

            base.Cleanup(disposing);
        }

        /// <summary>
        /// Creates the virtual database.
        /// </summary>
        /// <returns></returns>
        protected override Common.Types.IVirtualDatabase CreateVirtualDatabase()
        {
            // Lazy creation: the manager is initialized and its database is set up only once,
            // under this host's owner id and the alias name. Every later call returns that same
            // instance.
            if (this.fVirtualDatabaseManager == null)
            {
                this.fVirtualDatabaseManager = new VirtualDatabaseManager();
                this.fVirtualDatabaseManager.Initialize();

                DatabaseAlias dbAlias = GetDatabaseAliasObject();
                // The alias object supplies both the name and the alias passed to InitDatabase.
                this.fVirtualDatabaseManager.InitDatabase(this.VirtualDatabaseOwnerId, dbAlias.AliasName, dbAlias);
            }

            return this.fVirtualDatabaseManager;
        }

        /// <summary>
        /// Gets the virtual database owner id.
        /// </summary>
        /// <value>The virtual database owner id.</value>
        protected string VirtualDatabaseOwnerId
        {
            get
            {
                // A GUID string is generated on the first read. Since the field is never reset,
                // the id stays the same afterwards.
                if (String.IsNullOrEmpty(this.fVirtualDatabaseOwnerId))
                {
                    this.fVirtualDatabaseOwnerId = Guid.NewGuid().ToString();
                }

                return this.fVirtualDatabaseOwnerId;
            }
        }

        /// <summary>
        /// Creates the stack object.
        /// </summary>
        /// <param name="dbAlias">The db alias.</param>
        /// <param name="stackId">The stack id.</param>
        /// <param name="user">The user.</param>
        /// <returns></returns>
        protected override OdinStack CreateStackObject(DatabaseAlias dbAlias, int stackId, String user)
        {
            // The stack id and user are passed through unchanged. Returning OdinPrintStack is what
            // makes the cast in CurrentPrintStack succeed.
            return new OdinPrintStack(dbAlias, stackId, user);
        }

        /// <summary>
        /// Starts the stack processing.
        /// </summary>
        protected override void InternalStart()
        {
            // The base start runs first, so CurrentPrintStack is available for loading jobs below.
            base.InternalStart();

            // A failure anywhere in this block logs the exception as XML, deactivates every print
            // manager through the empty-name path of DisablePrintManagers and rethrows. In that
            // case the before-stack script does not run.
            try
            {
                // Clear the printer collection.
                this.fPrinterCollection.Clear();

                // Load the stack jobs.
                TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoLoadStackJobs(CurrentPrintStack.StackId.ToString()));
                // A stack with zero jobs is an error, and the message carries the stack id.
                if (CurrentPrintStack.LoadJobs() == 0)
                {
                    throw new InvalidOperationException(SR.StackHasNoJobs(CurrentPrintStack.StackId));
                }

                // Initialize all print managers.
                this.InitializePrintManagers(CurrentPrintStack);

                // Clears all batch print collections.
                this.fCurrentBatchPrinters.Clear();

                // Reset the current printer.
                this.fCurrentPrinter = String.Empty;

                // Update retry fields.
                this.fUpdateRetry = true;
            }
            catch (Exception exc)
            {
                TraceSource.TraceEvent(TraceEventType.Error, 0, Env.ConvertExceptionToXml(exc));
                DisablePrintManagers(String.Empty);
                throw;
            }
            // Reached only after setup succeeds. The context carries the stack, with its other two
            // arguments null.
            OdinPrintContext env = new OdinPrintContext(this.CurrentPrintStack, null, null);
            this.ExecuteSkript("OnBeforeStack", this.fOnBeforeStackScript, env);
        }

        /// <summary>
        /// Ends the stack processing.
        /// </summary>
        protected override void InternalEnd()
        {
            // The base end runs before the batch check and finalization.
            base.InternalEnd();

            // Pending batches are checked and managers finalized only when LastErrorMessage is
            // empty. After an error both steps are skipped, but the after-stack script still runs.
            if (string.IsNullOrEmpty(LastErrorMessage))
            {
                // Finalize the print.
                TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoFinalizeStackPrint(CurrentPrintStack.StackId.ToString()));

                // Check whether all batch prints have finished.
                List<String> notExecutedPrintBatches = new List<String>();
                // Any printer whose batch still holds jobs means jobs were added after that batch
                // last ran. For example, pending jobs for "A" and "B" produce the text "A,B" in
                // the exception.
                foreach (KeyValuePair<String, BatchPrintCollection> dicEntry in this.fCurrentBatchPrinters)
                {
                    if (dicEntry.Value.Jobs.Count > 0)
                    {
                        notExecutedPrintBatches.Add(dicEntry.Key);
                    }
                }

                if (notExecutedPrintBatches.Count > 0)
                {
                    String[] printers = notExecutedPrintBatches.ToArray();

                    // Throwing here skips finalizing the managers and the after-stack script.
                    throw new InvalidOperationException(SR.ErrorPrintBatchPrintNotExecuted(String.Join(",", printers)));
                }

                // Flush and dispose all print managers.
                foreach (String printerId in CurrentPrintStack.PrinterList)
                {
                    // Managers are found by the same name-and-type lookup used during
                    // initialization. The cast throws InvalidCastException if a manager is not an
                    // AbstractOdinRuntimePrinterHost.
                    IxleRenObjectType printerType = CurrentPrintStack.PrinterObjectTypeList[printerId];
                    AbstractOdinRuntimePrinterHost printManager = (AbstractOdinRuntimePrinterHost)(this.fPrinterCollection.GetPrinterManager(printerId, printerType));
                    printManager.FinalizePrint();
                }
            }
            OdinPrintContext env = new OdinPrintContext(this.CurrentPrintStack, null, null);
            this.ExecuteSkript("OnAfterStack", this.fOnAfterStackScript, env);
        }

        /// <summary>
        /// Updates the stack.
        /// </summary>
        /// <param name="stack">The stack.</param>
        /// <param name="hasError">The has error.</param>
        /// <returns></returns>
        protected override void InternalUpdateStack(OdinStack stack, bool hasError)
        {
            // The base update runs first; the job totals and state changes below are then applied
            // to the same stack object.
            base.InternalUpdateStack(stack, hasError);

            TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoUpdateStack(CurrentPrintStack.StackId.ToString()));
            bool allJobsPrinted = true;
            int pageCount = 0;
            int paperCount = 0;

            // Walks every job. A job in any state other than Printed marks the stack incomplete,
            // and each job's paper count is added to the total. For example, three printed jobs
            // with paper counts 2, 1 and 4 store PaperCount 7.
            stack.ForEachJob((JobDataRow row) =>
            {
                if (row.State != OdinJobState.Printed)
                {
                    allJobsPrinted = false;
                }

                pageCount += row.PageCount;
                paperCount += row.PaperCount;
            });

            // No Retry logic after finishing all Jobs
            if (!hasError && allJobsPrinted)
            {
                // Success path: the paper total and message are stored, and RetryAt and RetryCount
                // are reset.
                stack.PaperCount = paperCount;
                stack.MessageText = stack.AddStackMessage(SR.MessageTextOnlinePrint);
                stack.RetryAt = null;
                stack.RetryCount = 0;
            }
            else
            {
                // Set as error
                stack.State = OdinStackState.Error;
                // Error path: both state fields become Error and PaperCount is set to zero, even
                // for jobs that did print.
                stack.PrintState = OdinPrintState.Error;
                stack.PaperCount = 0;
                stack.MessageText = stack.AddStackMessage(SR.ErrorPrintNotAllStackJobsPrinted);

                // Update the stack retry settings.
                if (this.fUpdateRetry)
                {
                    // Worked example: with MaxRetryCount 3 and RetryPause 10, a stack at
                    // RetryCount 1 moves to 2 and gets RetryAt set to now plus 10 minutes. A stack
                    // already at 3 keeps its count and gets RetryAt null.
                    if (this.fIsRetryAble != OdinRetryOptions.No)
                    {
                        if (stack.RetryCount < this.fMaxRetryCount)
                        {
                            stack.RetryCount++;
                            stack.RetryAt = DateTime.Now.AddMinutes(this.fRetryPause);
                            stack.RetryOption = (int)this.fIsRetryAble;
                        }
                        else
                        {
                            stack.RetryAt = null;
                        }
                    }

                    // The flag is cleared even when the retry option is No, so later error updates
                    // in the same run leave the retry fields alone.
                    this.fUpdateRetry = false;
                }
            }
        }

        #endregion

        #region Others Methods

        #region Printer Managing

        /// <summary>
        /// Initializes all print managers.
        /// </summary>
        /// <param name="stack">The current stack.</param>
        private void InitializePrintManagers(OdinPrintStack stack)
        {
            // Tracks the printer currently being set up so that the wrapped error names it. It
            // stays empty if the failure happens before the loop.
            string printerId = string.Empty;
            try
            {
                // Only the parameter is null-checked; the loop itself reads CurrentPrintStack.
                if (stack == null)
                {
                    throw new ArgumentNullException("stack");
                }

                List<PrinterManager> sortedList = new List<PrinterManager>();

                // Create all printer managers
                foreach (String tempPrintId in this.CurrentPrintStack.PrinterList)
                {
                    printerId = tempPrintId;
                    TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoInitializePrintManager(tempPrintId));

                    // Create print manager
                    IxleRenObjectType printerType = CurrentPrintStack.PrinterObjectTypeList[tempPrintId];
                    // Each manager is initialized, then linked to this host, its process id and
                    // its component name before its context is chosen.
                    PrinterManager printManager = fPrinterCollection.GetPrinterManager(tempPrintId, printerType);
                    printManager.Initialize();
                    printManager.Manager = this;
                    printManager.ProcessId = this.ProcessId;
                    printManager.ComponentName = this.ComponentName;

                    // Add to the sorted list.
                    sortedList.Add(printManager);

                    // Set the final printer context.
                    OdinStackContext env = null;
                    // The context depends on the printer type. Print gets a print context, and
                    // EMail gets an email context with an empty string as its last argument.
                    // Mobile and unknown types throw, which aborts the whole initialization
                    // through the catch below.
                    switch (printManager.RuntimePrinter.PrinterType)
                    {
                        case OdinPrinterType.Print:
                            env = new OdinPrintContext(stack, null, null);
                            break;
                        case OdinPrinterType.EMail:
                            env = new OdinEmailContext(stack, null, null, null, null, String.Empty);
                            break;
                        case OdinPrinterType.Mobile:
                            throw new InvalidOperationException(SR.ErrorPrintOutsourcingPrinterNotSupported);
                        default:
                            throw new InvalidOperationException(SR.ErrorPrinterTypeIsUnknown);
                    }
                    printManager.Context = env;
                }

                // Sort the managers.
                sortedList.Sort(ComparePrinterManager);
                List<String> sortedPrinterIdList = new List<String>();
                foreach (PrinterManager printManager in sortedList)
                {
                    sortedPrinterIdList.Add(printManager.ObjectName);
                }

                // Update the printer order.
                this.CurrentPrintStack.SetSortedPrinterList(sortedPrinterIdList);
            }
            catch (Exception ex)
            {
                // Every failure, including the type errors above, is rethrown as an
                // InvalidOperationException that names the printer and the original message.
                // InternalStart's catch then deactivates every manager.
                TraceSource.TraceEvent(TraceEventType.Error, 10, SR.TraceInfoErrorInitializePrintManager(printerId), ex);
                throw new InvalidOperationException(SR.InitializePrintManagerError(printerId, ex.Message), ex);
            }
        }

        /// <summary>
        /// Compares the printer manager.
        /// </summary>
        /// <param name="pm1">The pm1.</param>
        /// <param name="pm2">The pm2.</param>
        /// <returns></returns>
        private static int ComparePrinterManager(PrinterManager pm1, PrinterManager pm2)
        {
            // Null managers sort last. Otherwise a lower PrinterType value comes first, and within
            // one type a higher Priority comes first, with ties decided by a case-insensitive
            // ObjectName compare. For example, two Print managers with priorities 5 and 2 order as
            // 5 then 2, and at equal priority "alpha" precedes "Beta".
            int result = 0;
            if (pm1 == null)
            {
                if (pm2 == null)
                {
                    result = 0;
                }
                else
                {
                    result = 1;
                }
            }
            else
            {
                if (pm2 == null)
                {
                    result = -1;
                }
                else
                {
                    int printerType1 = (int)pm1.RuntimePrinter.PrinterType;
                    int printerType2 = (int)pm2.RuntimePrinter.PrinterType;

                    if (printerType1 < printerType2)
                    {
                        result = -1;
                    }
                    else if (printerType1 > printerType2)
                    {
                        result = 1;
                    }
                    else
                    {
                        if (pm1.RuntimePrinter.Priority > pm2.RuntimePrinter.Priority)
                        {
                            result = -1;
                        }
                        else if (pm2.RuntimePrinter.Priority > pm1.RuntimePrinter.Priority)
                        {
                            result = 1;
                        }
                        else
                        {
                            result = String.Compare(pm1.ObjectName, pm2.ObjectName, true);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Disables the print managers.
        /// </summary>
        /// <param name="printerName">Name of the printer.</param>
        private void DisablePrintManagers(string printerName)
        {
            //Zu Beginn prüfen wir, ob der Stack überhaupt initialisiert wurde. Fehler kann passieren, wenn vorher RuntimeException ausgelöst wurde.
            this.IsStackInitialized();

            // An empty or null name deactivates every printer in the stack. A name applies the
            // error action of that printer.
            if (String.IsNullOrEmpty(printerName))
            {
                // All printers are disabled

                TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoDeactivateAllPrintManagerEx);

                // Deactivate all print managers.
                OdinStackPrinterEnumerator printerEnumerator = CurrentPrintStack.GetPrinterEnumerator();
                // Walks the stack's printers and sets IsActive to false on each manager. Later
                // IsPrinterActive checks then reject them.
                while (printerEnumerator.MoveNext())
                {
                    IxleRenObjectType printerType = CurrentPrintStack.PrinterObjectTypeList[printerEnumerator.Current];
                    PrinterManager tempManager = fPrinterCollection.GetPrinterManager(printerEnumerator.Current, printerType);
                    tempManager.IsActive = false;
                }
            }
            else
            {
                // Only printJob printer is disabled

                // Get the print manager.
                IxleRenObjectType printerType = CurrentPrintStack.PrinterObjectTypeList[printerName];
                PrinterManager printManager = fPrinterCollection.GetPrinterManager(printerName, printerType);

                // Get the print error handling action.
                OdinPrintErrorAction errorAction = OdinPrintErrorAction.Ignore;
                // The action defaults to Ignore. Only Print and EMail printers supply their own
                // action, read through a cast to Printer or EmailPrinter.
                switch (printManager.RuntimePrinter.PrinterType)
                {
                    case OdinPrinterType.Print:
                        errorAction = (printManager.RuntimePrinter as Printer).PrintErrorAction;
                        break;
                    case OdinPrinterType.EMail:
                        errorAction = (printManager.RuntimePrinter as EmailPrinter).PrintErrorAction;
                        break;
                    default:
                        break;
                }

                // Any action other than Ignore deactivates only the named printer. Ignore
                // deactivates every printer in the stack and traces each one.
                if (errorAction != OdinPrintErrorAction.Ignore)
                {
                    // Disable the PrintJob printer itself.
                    TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoDeactivatePrintManager(printerName));
                    printManager.IsActive = false;
                }
                else
                {
                    // Disable all printers (online & email printers).
                    TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoDeactivateAllPrintManager(printerName));
                    OdinStackPrinterEnumerator printerEnumerator = CurrentPrintStack.GetPrinterEnumerator();
                    while (printerEnumerator.MoveNext())
                    {
                        printerType = CurrentPrintStack.PrinterObjectTypeList[printerEnumerator.Current];
                        printManager = fPrinterCollection.GetPrinterManager(printerEnumerator.Current, printerType);
                        printManager.IsActive = false;
                        TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoDeactivatePrintManager(printManager.ObjectName));
                    }
                }
            }
        }

        #endregion

        #region Printing

        /// <summary>
        /// Using RuntimeException to handle the error.
        /// </summary>
        /// <param name="printerName"></param>
        /// <param name="jobRows"></param>
        /// <param name="useOneSpoolfile"></param>
        /// <returns></returns>
        private int InternalPrint(string printerName, IOdinDataRow[] jobRows, bool useOneSpoolfile)
        {
            try
            {
                // Set first, so the error path and CurrentPrinter name this printer even if the
                // steps below fail.
                fCurrentPrinter = printerName;

                TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoStartPrint(printerName, jobRows.Length));

                // Each row is wrapped together with its ODJ_ID value, keeping the order in which
                // the rows were passed.
                OdinPrintJobData[] printData = new OdinPrintJobData[jobRows.Length];
                for (int i = 0; i < jobRows.Length; i++)
                {
                    printData[i] = new OdinPrintJobData(jobRows[i].GetValue("ODJ_ID"), jobRows[i]);
                }

                IxleRenObjectType printerType = CurrentPrintStack.PrinterObjectTypeList[printerName];
                PrinterManager printManager = fPrinterCollection.GetPrinterManager(printerName, printerType);
                // The stack id text and the spool-file flag are passed through to the manager.
                printManager.PrintJobs(printData, SR.StackId(CurrentPrintStack.StackId.ToString()), useOneSpoolfile);

                // Evaluate whether the printer has been disabled.
                if (printManager.State == OdinPrintManagerState.Closed)
                {
                    // A manager left in the Closed state after PrintJobs counts as a failure even
                    // when no exception was thrown.
                    throw new InvalidOperationException(SR.TraceInfoErrorPrint(printerName));
                }

                // Returns the number of rows handed to the manager, for example 4 for a batch of
                // four jobs.
                return jobRows.Length;
            }
            catch (Exception ex)
            {
                TraceSource.TraceEvent(TraceEventType.Error, 0, Env.ConvertExceptionToXml(ex));
                // Deactivates one or all printers according to the printer's error action, then
                // rethrows so the public caller records the stack error.
                DisablePrintManagers(printerName);

                throw;
            }
        }

        #endregion

        #region Batch printing

        /// <summary>
        /// Class to manage batch print collection.
        /// </summary>
        internal class BatchPrintCollection
        {
            /// <summary>
            /// Holds the job rows waiting for one printer and whether they go into a single spool
            /// file. The jobs keep their insertion order, which is the order later passed to
            /// InternalPrint.
            /// </summary>
            private String fPrinterName;
            private List<IOdinDataRow> fJobs;

            private bool fUseOneSpoolFile;

            internal BatchPrintCollection(String printerName, bool useOneSpoolFile)
            {
                fPrinterName = printerName;
                fUseOneSpoolFile = useOneSpoolFile;
                fJobs = new List<IOdinDataRow>();
            }

            internal void AddJob(IOdinDataRow job)
            {
                // A null row is rejected. This also covers rows that fail the IOdinDataRow cast in
                // AddBatchPrintJob.
                if (job == null)
                {
                    throw new ArgumentNullException("job");
                }

                // Contains compares the row objects with Equals. Adding the same row twice throws,
                // naming its ODJ_ID.
                if (fJobs.Contains(job))
                {
                    throw new InvalidOperationException(SR.ErrorPrintJobAlreadyAdded(job.GetValue("ODJ_ID")));
                }

                fJobs.Add(job);
            }

            #region Property

            internal String PrinterName
            {
                get { return fPrinterName; }
            }

            internal bool UseOneSpoolFile
            {
                get { return fUseOneSpoolFile; }
            }

            /// <summary>
            /// Returns the live list rather than a copy. ExecuteBatchPrint copies it with ToArray
            /// before calling Clear.
            /// </summary>
            internal List<IOdinDataRow> Jobs
            {
                get { return fJobs; }
            }

            internal int Count
            {
                get { return fJobs.Count; }
            }

            internal void Clear()
            {
                fJobs.Clear();
            }

            #endregion
        }

        #endregion

        #region Checking for input methods

        /// <summary>
        /// Checks whether the specified printer name is valid.
        /// </summary>
        /// <param name="printerName"></param>
        private void CheckPrinterName(String printerName)
        {
            //Zu Beginn prüfen wir, ob der Stack überhaupt initialisiert wurde.
            this.IsStackInitialized();

            // Checks that the stack has been initialized and that the name is in its printer list.
            // Every query below calls this first, so an unknown name throws
            // InvalidOperationException.
            if (!CurrentPrintStack.PrinterList.Contains(printerName))
            {
                throw new InvalidOperationException(SR.PrinterNotAvailableError(printerName));
            }
        }

        /// <summary>
        /// Gets the type of the printer.
        /// </summary>
        /// <value>The type of the printer.</value>
        private OdinPrinterType GetPrinterType(String printerName)
        {
            // Validates the name, then reads the type from the printer's runtime settings rather
            // than from the stack's object type.
            CheckPrinterName(printerName);
            IxleRenObjectType printerType = CurrentPrintStack.PrinterObjectTypeList[printerName];
            PrinterManager printManager = fPrinterCollection.GetPrinterManager(printerName, printerType);
            return printManager.RuntimePrinter.PrinterType;
        }

        /// <summary>
        /// Determines whether the specified printer is active.
        /// </summary>
        /// <param name="printerName">Name of the printer.</param>
        /// <returns>
        /// 	<c>true</c> if the specified printer is active; otherwise, <c>false</c>.
        /// </returns>
        public bool IsPrinterActive(String printerName)
        {
            // Returns false after DisablePrintManagers has deactivated this printer.
            CheckPrinterName(printerName);
            IxleRenObjectType printerType = CurrentPrintStack.PrinterObjectTypeList[printerName];
            PrinterManager printManager = fPrinterCollection.GetPrinterManager(printerName, printerType);
            return printManager.IsActive;
        }

        /// <summary>
        /// Determines whether the specified printer is emailprinter.
        /// </summary>
        /// <param name="printerName">Name of the printer.</param>
        /// <returns>
        /// 	<c>true</c> if the specified printer is emailprinter; otherwise, <c>false</c>.
        /// </returns>
        public bool IsEmailPrinter(String printerName)
        {
            // Throws for names not in the stack, rather than returning false.
            CheckPrinterName(printerName);
            IxleRenObjectType printerType = CurrentPrintStack.PrinterObjectTypeList[printerName];
            PrinterManager printManager = fPrinterCollection.GetPrinterManager(printerName, printerType);
            return printManager.RuntimePrinter.PrinterType == OdinPrinterType.EMail;
        }

        /// <summary>
        /// Determines whether the specified printer is online printer.
        /// </summary>
        /// <param name="printerName">Name of the printer.</param>
        /// <returns>
        /// 	<c>true</c> if the specified printer is online printer; otherwise, <c>false</c>.
        /// </returns>
        private bool IsOnlinePrinter(String printerName)
        {
            // True only for the Print type; email and other types return false.
            CheckPrinterName(printerName);
            IxleRenObjectType printerType = CurrentPrintStack.PrinterObjectTypeList[printerName];
            PrinterManager printManager = fPrinterCollection.GetPrinterManager(printerName, printerType);
            return printManager.RuntimePrinter.PrinterType == OdinPrinterType.Print;
        }

        #endregion

        #endregion

        #region Public methods

        #region Online Printing

        /// <summary>
        /// Prints the next job.
        /// </summary>
        /// <returns></returns>
        public bool PrintJob(IOdinReadOnlyDataRow job)
        {
            // The outer catch turns every failure into a stack error and a false result, so a
            // script can stop instead of handling an exception.
            try
            {
                if (job == null)
                {
                    throw new ArgumentNullException("job");
                }

                // get printer name
                string printerName = job.GetValue("ODJ_PRINTER_NAME");
                TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoPrintNextJob(printerName));

                // The target printer comes from the job's own ODJ_PRINTER_NAME column, so a null
                // or empty value is rejected before any lookup.
                if (String.IsNullOrEmpty(printerName))
                {
                    throw new InvalidOperationException(SR.ErrorJobPrinterNameMissing(job.GetValue("ODJ_ID")));
                }

                // Only Print-type printers are accepted here. Email printers are rejected by this
                // method.
                if (GetPrinterType(printerName) != OdinPrinterType.Print)
                {
                    throw new InvalidOperationException(SR.ErrorPrintJobMethod);
                }

                // A printer deactivated by an earlier failure refuses all further jobs in this
                // run.
                if (!IsPrinterActive(printerName))
                {
                    throw new InvalidOperationException(SR.TraceInfoPrinterDeactivated(printerName));
                }

                TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoPrintJobOnPrinter(job.GetValue("ODJ_ID"), printerName));
                // The job is cast to IOdinDataRow and sent alone, without a shared spool file.
                InternalPrint(printerName, new IOdinDataRow[] {job as IOdinDataRow}, false);

                try
                {
                    TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoUpdateJobs(CurrentPrintStack.StackId.ToString()));
                    // Jobs are saved after every successful print. A save failure is wrapped with
                    // its own message before the outer catch records it.
                    CurrentPrintStack.SaveJobs();
                    return true;
                }
                catch (Exception exc)
                {
                    throw new InvalidOperationException(SR.ErrorUpdateJobs(exc.Message), exc);
                }
            }
            catch (Exception exc)
            {
                // The message names fCurrentPrinter, which is the previous printer if the failure
                // came before InternalPrint.
                String errorMessage = SR.ErrorPrintDocuments(fCurrentPrinter, exc.Message);

                Trace.TraceError(errorMessage);
                SetStackError(errorMessage);
                // jump out of the skript!
                return false;
            }
        }

        #endregion

        #region Batch printing

        /// <summary>
        /// Initializes the batch print.
        /// </summary>
        /// <param name="printerName">Name of the printer.</param>
        public void InitializeBatchPrint(String printerName)
        {
            // Defaults to a single spool file.
            InitializeBatchPrint(printerName, true);
        }

        /// <summary>
        /// Initializes the batch print.
        /// </summary>
        /// <param name="printerName">Name of the printer.</param>
        /// <param name="useOneSpoolFile">bool value whether to user one spool file.</param>
        public void InitializeBatchPrint(String printerName, bool useOneSpoolFile)
        {
            try
            {
                TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoInitializeBatchPrint(printerName, useOneSpoolFile));

                // IsPrinterActive also throws for unknown names, and that exception is wrapped
                // below like the others.
                if (!IsPrinterActive(printerName))
                {
                    TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoPrinterDeactivated(printerName));
                    throw new InvalidOperationException(SR.TraceInfoPrinterDeactivated(printerName));
                }

                // Allows only one batch per printer per run, because executing a batch keeps its
                // key.
                if (fCurrentBatchPrinters.ContainsKey(printerName))
                {
                    throw new InvalidOperationException(SR.ErrorPrintBatchPrintAlreadyInitialized(printerName));
                }

                fCurrentBatchPrinters.Add(printerName, new BatchPrintCollection(printerName, useOneSpoolFile));
            }
            catch (Exception exc)
            {
                // Unlike the print methods, batch setup errors are thrown to the caller as a
                // runtime exception under the category "PrintError".
                throw RaiseRuntimeException("PrintError", SR.ErrorInitializeBatchPrint(printerName, exc.Message), true, exc);
            }
        }

        /// <summary>
        /// Adds the batch print job.
        /// </summary>
        /// <param name="job">The job.</param>
        public void AddBatchPrintJob(IOdinReadOnlyDataRow job)
        {
            try
            {
                // A null job throws here when its value is read, and that exception is wrapped by
                // the catch below.
                string printerName = job.GetValue("ODJ_PRINTER_NAME");

                TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoAddBatchPrintJob(job.GetValue("ODJ_ID"), printerName));

                // The batch must already be initialized for the printer named in the job's own
                // column.
                if (!fCurrentBatchPrinters.ContainsKey(printerName))
                {
                    throw new InvalidOperationException(SR.ErrorPrintBatchPrintNotInitialized(printerName));
                }

                // If the job is not an IOdinDataRow, the cast passes null and AddJob throws
                // ArgumentNullException.
                fCurrentBatchPrinters[printerName].AddJob(job as IOdinDataRow);
            }
            catch (Exception exc)
            {
                throw RaiseRuntimeException("PrintError", SR.ErrorAddBatchPrintJob(exc.Message), true, exc);
            }
        }

        /// <summary>
        /// Executes the batch print.
        /// </summary>
        public bool ExecuteBatchPrint()
        {
            try
            {
                // Runs every initialized batch in dictionary key order. Each call records its own
                // error and returns false instead of throwing, so later printers are still tried.
                // An already executed, empty batch fails that way with the no-jobs error.
                foreach (String printer in this.fCurrentBatchPrinters.Keys)
                {
                    this.ExecuteBatchPrint(printer);
                }

                return true;
            }
            catch (Exception exc)
            {
                String errorMessage = SR.ErrorExecuteBatchPrint(exc.Message);

                Trace.TraceError(errorMessage);
                SetStackError(errorMessage);
                // jump out of the skript!
                return false;
            }
        }

        /// <summary>
        /// Executes the batch print.
        /// </summary>
        /// <param name="printerName">Name of the printer.</param>
        public bool ExecuteBatchPrint(String printerName)
        {
            try
            {
                // The active check comes first and also rejects unknown names. The initialization
                // check comes next.
                if (!IsPrinterActive(printerName))
                {
                    throw new InvalidOperationException(SR.TraceInfoPrinterDeactivated(printerName));
                }

                if (!fCurrentBatchPrinters.ContainsKey(printerName))
                {
                    throw new InvalidOperationException(SR.ErrorPrintBatchPrint(printerName));
                }

                this.fCurrentPrinter = printerName;
                TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoExecuteBatchPrint(this.fCurrentPrinter));

                BatchPrintCollection batchPrintCollection = fCurrentBatchPrinters[printerName];
                // An empty batch, including one already executed in this run, is an error.
                if (batchPrintCollection.Jobs.Count == 0)
                {
                    throw new InvalidOperationException(SR.ErrorNoPrintJobsForBatchPrint);
                }

                // The jobs are copied and the batch emptied before printing. Even if InternalPrint
                // fails, the batch is then empty and InternalEnd does not report it as not
                // executed.
                IOdinDataRow[] jobs = batchPrintCollection.Jobs.ToArray();
                batchPrintCollection.Clear();
                InternalPrint(this.fCurrentPrinter, jobs, batchPrintCollection.UseOneSpoolFile);

                try
                {
                    TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoUpdateJobs(CurrentPrintStack.StackId.ToString()));
                    // Saved only after the whole batch printed; a save failure is wrapped with its
                    // own message.
                    CurrentPrintStack.SaveJobs();
                    return true;
                }
                catch (Exception exc)
                {
                    throw new InvalidOperationException(SR.ErrorUpdateJobs(exc.Message), exc);
                }
            }
            catch (Exception exc)
            {
                // Unlike PrintJob, this message uses the printerName argument rather than
                // fCurrentPrinter.
                String errorMessage = SR.ErrorPrintDocuments(printerName, exc.Message);

                Trace.TraceError(errorMessage);
                SetStackError(errorMessage);
                // jump out of the skript!
                return false;
            }
        }

        #endregion

        #region Iterator

        /// <summary>
        /// Gets the printer enumerator.
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetPrinterEnumerator()
        {
            try
            {
                TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoCreatePrinterEnumerator);
                // Checks stack initialization before an enumerator is requested from it.
                this.IsStackInitialized();
                OdinStackPrinterEnumerator enumerator = CurrentPrintStack.GetPrinterEnumerator();
                // Enumerator errors raised while a script iterates are routed to
                // Enumerator_ErrorHandler on this host.
                enumerator.Error += new OdinExceptionErrorEventHandler(this.Enumerator_ErrorHandler);
                return enumerator;
            }
            catch (Exception exc)
            {
                // Failures reach the script as a runtime exception under the category
                // "PrinterEnumerator".
                throw RaiseRuntimeException("PrinterEnumerator", SR.ErrorGetEnumerator("PrintJob", exc.Message), true, exc);
            }
        }

        /// <summary>
        /// Gets the print job enumerator.
        /// </summary>
        /// <param name="printerName">Name of the printer.</param>
        /// <returns></returns>
        public IEnumerator GetPrintJobEnumerator(String printerName)
        {
            try
            {
                TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoCreatePrintJobEnumerator);
                // Throws for names not in the stack; names of non-Print printers get the
                // online-only error instead.
                if (!IsOnlinePrinter(printerName))
                {
                    throw new InvalidOperationException(SR.ErrorPrintJobEnumeratorOnlyForOnlinePrinter);
                }

                // The stack supplies the enumerator for this printer's jobs, and its errors are
                // routed to the same handler.
                OdinPrintStackJobEnumerator enumerator = CurrentPrintStack.GetPrintJobEnumerator(printerName);
                enumerator.Error += new OdinExceptionErrorEventHandler(this.Enumerator_ErrorHandler);
                return enumerator;
            }
            catch (Exception exc)
            {
                throw RaiseRuntimeException("PrintJobEnumerator", SR.ErrorGetEnumerator("PrintJob", exc.Message), true, exc);
            }
        }

        /// <summary>
        /// Gets the mail enumerator.
        /// </summary>
        /// <param name="printerName">Name of the printer.</param>
        /// <returns></returns>
        public IEnumerator GetMailEnumerator(String printerName)
        {
            try
            {
                TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoCreateMailEnumerator);
                // Accepts only EMail-type printers; unknown names throw inside IsEmailPrinter.
                if (!IsEmailPrinter(printerName))
                {
                    throw new InvalidOperationException(SR.ErrorMailEnumeratorOnlyForEmailPrinter);
                }

                OdinStackMailEnumerator enumerator = CurrentPrintStack.GetMailEnumerator(printerName);
                enumerator.Error += new OdinExceptionErrorEventHandler(this.Enumerator_ErrorHandler);
                return enumerator;
            }
            catch (Exception exc)
            {
                throw RaiseRuntimeException("MailEnumerator", SR.ErrorGetEnumerator("Mail", exc.Message), true, exc);
            }
        }

        /// <summary>
        /// Gets the mail job enumerator.
        /// </summary>
        /// <param name="printerName">Name of the printer.</param>
        /// <param name="email">The email.</param>
        /// <returns></returns>
        public IEnumerator GetMailJobEnumerator(String printerName, String email)
        {
            try
            {
                TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoCreateMailJobEnumerator);
                if (!IsEmailPrinter(printerName))
                {
                    throw new InvalidOperationException(SR.ErrorMailJobEnumeratorOnlyForEmailPrinter);
                }

                // Passes the email argument through to the stack, which builds a job enumerator
                // for that printer and address.
                OdinStackMailJobEnumerator enumerator = CurrentPrintStack.GetMailJobEnumerator(printerName, email);
                enumerator.Error += new OdinExceptionErrorEventHandler(this.Enumerator_ErrorHandler);
                return enumerator;
            }
            catch (Exception exc)
            {
                throw RaiseRuntimeException("MailJobEnumerator", SR.ErrorGetEnumerator("MailJob", exc.Message), true, exc);
            }
        }

        #endregion

        /// <summary>
        /// Gets the batch job count.
        /// </summary>
        /// <param name="printerName">Name of the printer.</param>
        /// <returns></returns>
        public int BatchJobCount(String printerName)
        {
            // A null or empty name returns the total across all batches; for example, 2 pending
            // jobs for "A" and 3 for "B" give 5. A named printer must have been initialized,
            // otherwise this throws.
            if (String.IsNullOrEmpty(printerName))
            {
                int jobCount = 0;
                foreach (KeyValuePair<String, BatchPrintCollection> dicEntry in this.fCurrentBatchPrinters)
                {
                    jobCount += dicEntry.Value.Count;
                }

                return jobCount;
            }
            else
            {
                if (!fCurrentBatchPrinters.ContainsKey(printerName))
                {
                    throw new InvalidOperationException(SR.ErrorPrintBatchPrintNotInitialized(printerName));
                }

                return fCurrentBatchPrinters[printerName].Count;
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the current printer.
        /// </summary>
        /// <value>The current printer.</value>
        public string CurrentPrinter
        {
            // Set to empty by Load and InternalStart, then updated by each single or batch print.
            get { return this.fCurrentPrinter; }
        }

        /// <summary>
        /// Gets or sets whether the stack is retry able.
        /// </summary>
        /// <value>Whether the stack is retry able.</value>
        public OdinRetryOptions IsRetryAble
        {
            get { return this.fIsRetryAble; }
            // A changed value takes effect at the next InternalUpdateStack.
            set { this.fIsRetryAble = value; }
        }

        /// <summary>
        /// Gets or sets the max retry count.
        /// </summary>
        /// <value>The max retry count.</value>
        public int MaxRetryCount
        {
            get { return this.fMaxRetryCount; }
            // Compared with stack.RetryCount only when a stack ends with an error.
            set { this.fMaxRetryCount = value; }
        }

        /// <summary>
        /// Gets or sets the retry pause.
        /// </summary>
        /// <value>The retry pause.</value>
        public int RetryPause
        {
            get { return this.fRetryPause; }
            // Interpreted as minutes when RetryAt is computed.
            set { this.fRetryPause = value; }
        }

        #endregion
    }
}
