/*
 * Shows a paged grid of processes for the selected condition, a grid of the jobs of one chosen
 * process, and a collapsible grid of per-row errors from the last action. The process grid is
 * filled page by page from a cached data request built from the condition. Picking a single
 * process, by double-click or Show Jobs, loads its jobs into the lower grid, and fCurrentProcessId
 * remembers it so UpdatePage can reload both grids. Context-menu actions run process commands,
 * assign printers or build stacks through ProcessController, collect per-row errors into the error
 * grid and then refresh the page. Menu visibility is set once in InitializeView from the runtime
 * database version, while enabled states are recomputed from permissions and the selection each
 * time a menu opens.
 */
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.SmartParts;
using IxleRen.Common.Components;
using IxleRen.Common.Forms;
using IxleRen.Common.Foundation;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Odin.OdinViews.Dialogs;
using IxleRen.Odin.OdinViews.GridDataObjects;
using IxleRen.Odin.Types;
using IxleRen.Security.Types;

using Divelements.SandGrid;
using Divelements.SandGrid.Rendering;

namespace IxleRen.Odin.OdinViews
{
    /// <summary>
    /// Marked as a smart part for the composite UI framework; all controller calls go through
    /// ProcessController, which casts the base Controller.
    /// </summary>
    [SmartPart]
    public class ProcessView : AbstractOdinView
    {
        /// <summary>
        /// Id of the process whose jobs fill the lower grid, empty when none is shown. It is set
        /// only after a successful job load and cleared on a condition change and on paging.
        /// UpdatePage reloads jobs only when it is non-empty.
        /// </summary>
        private string fCurrentProcessId;

        /// <summary>
        /// Definition of the process query, loaded in InitializeView and handed to the base view
        /// through DataProviderDefinition.
        /// </summary>
        private IxleRenDesignTimeHostObject fProcessDataProviderDefinition;
        /// <summary>
        /// Cached request for the current condition. Null makes GetViewInfo or PopulateProcessGrid
        /// build it again, and ConditionChanged sets it to null on every condition change.
        /// </summary>
        private DataRequestInfo fProcessDataRequestInfo;
        /// <summary>
        /// Saved column layout of the process grid from the user configuration; the column dialog
        /// edits it.
        /// </summary>
        private OdinView fProcessViewSetting;

        /// <summary>
        /// Definition of the job query, loaded in InitializeView and used only to build the job
        /// grid's columns.
        /// </summary>
        private IxleRenDesignTimeHostObject fJobDataProviderDefinition;
        /// <summary>
        /// Cached job request. PopulateJobGrid rebuilds it when it is null or when the requested
        /// process id differs, ignoring case, from fCurrentProcessId.
        /// </summary>
        private DataRequestInfo fJobDataRequestInfo;
        private OdinView fJobViewSetting;

        /// <summary>
        /// Column-to-direction map last chosen in the sort dialog for each grid. It is passed back
        /// into the dialog on the next open and replaced by the dialog's result on OK.
        /// </summary>
        private System.Collections.Generic.Dictionary<GridColumn, ListSortDirection> fProcessColumnsAndSortDirection;
        private System.Collections.Generic.Dictionary<GridColumn, ListSortDirection> fJobColumnsAndSortDirection;

        /// <summary>
        /// True only for the ODIN and ODIN_LP database versions. It keeps the stack and printer
        /// items visible and lets the job menu read a job's stack id.
        /// </summary>
        private bool _exposeStackAndPrinterActions;
        /// <summary>
        /// Exact complement of the previous flag: true for every other database version, where
        /// move-to-error, abandon and resubmit take the place of unlock, resume, delete and
        /// suspend.
        /// </summary>
        private bool _exposeMoveToErrorAbandonResubmit;

        /// <summary>
        /// Builds the controls, sets the error grid captions and tags each process-command item
        /// with its ProcessCommand. cmiProcessCommand_Click unboxes that tag, so any item wired to
        /// that handler needs a tag set here.
        /// </summary>
        public ProcessView()
        {
            InitializeComponent();

            SetColumnCaption();

            // Ctrl+U and Ctrl+A reach the same click handlers as the menu items, without the menu
            // being opened first.
            cmiUnlockProcess.ShortcutKeys = Keys.U | Keys.Control;
            cmiSelectAll.ShortcutKeys = Keys.A | Keys.Control;

            // The Tag is the only link between a menu item and the command sent to the controller.
            // Both resume sub-items carry their own command, and their parent item has no tag and
            // no click handler.
            cmiSuspendProcess.Tag = ProcessCommand.Suspend;
            cmiDeleteProcess.Tag = ProcessCommand.Delete;
            cmiMoveProcessToError.Tag = ProcessCommand.MoveProcessToError;
            cmiAbandonProcess.Tag = ProcessCommand.AbandonProcess;
            cmiResubmitProcess.Tag = ProcessCommand.ResubmitProcess;
            cmiResumeToImport.Tag = ProcessCommand.ResumeToImport;
            cmiResumeToRendition.Tag = ProcessCommand.ResumeToRenditionCreated;
            cmiUnlockProcess.Tag = ProcessCommand.Unlock;

            // Both maps start empty, so the first sort dialog for each grid gets no earlier
            // choice.
            fProcessColumnsAndSortDirection = new System.Collections.Generic.Dictionary<GridColumn, ListSortDirection>();
            fJobColumnsAndSortDirection = new System.Collections.Generic.Dictionary<GridColumn, ListSortDirection>();
        }

        #region Eventhandler

        /// <summary>
        /// Saves the base settings, then reloads the user configuration and stores both grid
        /// layouts under the same keys InitializeView reads, before writing it back. The column
        /// dialogs call this after OK.
        /// </summary>
        public override void SaveUserSettings()
        {
            base.SaveUserSettings();

            OdinViewUserConfiguration config = OdinViewUserConfiguration.Load();
            config.StoreView("ViewProcess", fProcessGrid);
            config.StoreView("ViewProcessJobs", fJobGrid);
            config.Save();
        }

        /// <summary>
        /// Loads the saved layout and data provider definition for each grid and builds its columns
        /// from the definition's SQL columns. All of this happens before the base initialization
        /// runs, so DataProviderDefinition already returns the process definition by then.
        /// </summary>
        public override void InitializeView()
        {
            // Load view settings from user config
            OdinViewUserConfiguration config = OdinViewUserConfiguration.Load();
            
            // Process view settings
            fProcessViewSetting = config.GetView("ViewProcess");
            fProcessDataProviderDefinition = ProcessController.LoadDataProviderDefintion("ViewProcess");
            InitializeGrid(fProcessGrid, GetSqlColumns(fProcessDataProviderDefinition), fProcessViewSetting);

            // Load view settings
            fJobViewSetting = config.GetView("ViewProcessJobs");
            fJobDataProviderDefinition = ProcessController.LoadDataProviderDefintion("ViewProcessJobs");
            InitializeGrid(fJobGrid, GetSqlColumns(fJobDataProviderDefinition), fJobViewSetting);

            base.InitializeView();

            // On any version other than ODIN or ODIN_LP, the stack and printer items and the
            // separator in front of Select All are hidden.
            _exposeStackAndPrinterActions =
                ModuleInit.DatabaseVersion == RuntimeDatabaseVersion.ODIN ||
                ModuleInit.DatabaseVersion == RuntimeDatabaseVersion.ODIN_LP;
            if (!_exposeStackAndPrinterActions)
            {
                cmiCreateStackFromOpenJobs.Visible = false;
                cmiShowStack.Visible = false;
                cmiSetJobPrinter.Visible = false;
                cmiCreateStack.Visible = false;
                toolStripMenuItem3.Visible = false;
            }

            // Swaps between two command sets. Non-ODIN versions hide the lock-based commands and
            // show the item-status commands. ODIN versions hide the status commands and leave the
            // lock-based ones as designed.
            _exposeMoveToErrorAbandonResubmit =
                ModuleInit.DatabaseVersion != RuntimeDatabaseVersion.ODIN &&
                ModuleInit.DatabaseVersion != RuntimeDatabaseVersion.ODIN_LP;
            if (_exposeMoveToErrorAbandonResubmit)
            {
                cmiUnlockProcess.Visible = false;
                cmiResumeProcess.Visible = false;
                cmiDeleteProcess.Visible = false;
                cmiSuspendProcess.Visible = false;
                cmiMoveProcessToError.Visible = true;
                cmiAbandonProcess.Visible = true;
                cmiResubmitProcess.Visible = true;
            }
            else
            {
                cmiMoveProcessToError.Visible = false;
                cmiAbandonProcess.Visible = false;
                cmiResubmitProcess.Visible = false;
            }
        }

        /// <summary>
        /// Null until InitializeView has loaded the process definition.
        /// </summary>
        protected override IxleRenDesignTimeHostObject DataProviderDefinition
        {
            get { return fProcessDataProviderDefinition; }
        }

        /// <summary>
        /// The cached request, shown rows, job grid, selected process and errors all belong to the
        /// old condition. Dropping the request makes the next load build it for the new condition.
        /// </summary>
        protected override void ConditionChanged()
        {
            base.ConditionChanged();
            fProcessDataRequestInfo = null;
            fCurrentProcessId = string.Empty;
            fProcessGrid.Rows.Clear();
            ClearJobGrid();
            ClearErrors();
        }

        /// <summary>
        /// Builds the request lazily, like PopulateProcessGrid, but swallows a failure: it logs the
        /// failure and falls back to the base info. With no condition selected it also returns the
        /// base info.
        /// </summary>
        protected override System.Collections.Generic.List<GenericPair<string, string>> GetViewInfo()
        {
            var condition = this.SelectedCondition;
            if (condition != null)
            {
                using (CommonCursor.WaitCursor)
                {
                    if (fProcessDataRequestInfo == null)
                    {
                        try
                        {
                            fProcessDataRequestInfo = ProcessController.LoadDataRequestInfo("ViewProcess", condition.ObjectName, this.RequestParameters);
                        }
                        catch (System.Exception ex)
                        {
                            ProcessController.OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, 1,
                                                                                         SR.ErrorLoadDataRequestInfo("ViewProcess", condition.ObjectName,
                                                                                                                     ex.Message));
                            // Leaving the cache null makes the next call here or in
                            // PopulateProcessGrid try again.
                            fProcessDataRequestInfo = null;
                        }
                    }
                    if (fProcessDataRequestInfo != null)
                    {
                        return this.FillInfo(fProcessDataRequestInfo, "ViewProcess", condition.ObjectName);
                    }
                }
            }
            return base.GetViewInfo();
        }

        /// <summary>
        /// Reloads the current page, then the jobs of the remembered process. An exception from the
        /// process load propagates to the caller and skips the job reload.
        /// </summary>
        public override void UpdatePage()
        {
            base.UpdatePage();
            PopulateProcessGrid();

            if (!string.IsNullOrEmpty(fCurrentProcessId))
            {
                PopulateJobGrid(fCurrentProcessId);
            }
        }

        /// <summary>
        /// The base advances the page number before the load. If the load throws, the page is
        /// stepped back so the number matches the page loaded last, and the exception is not
        /// rethrown. The job grid is cleared in both cases because no process stays selected.
        /// </summary>
        public override void GotoNextPage()
        {
            base.GotoNextPage();
            try
            {
                fCurrentProcessId = string.Empty;
                PopulateProcessGrid();
            }
            catch (System.Exception)
            {
                base.GotoPreviousPage();
            }
            ClearJobGrid();
        }

        /// <summary>
        /// Mirror of GotoNextPage: it steps back, loads, and on failure steps forward again without
        /// rethrowing.
        /// </summary>
        public override void GotoPreviousPage()
        {
            base.GotoPreviousPage();
            try
            {
                fCurrentProcessId = string.Empty;
                PopulateProcessGrid();
            }
            catch (System.Exception)
            {
                base.GotoNextPage();
            }
            ClearJobGrid();
        }

        /// <summary>
        /// Error grid headers come from the string resources, not the designer texts.
        /// </summary>
        private void SetColumnCaption()
        {
            gridColumnStackId.HeaderText = SR.StackId;
            gridColumnErrorMsg.HeaderText = SR.ErrorMsg;
        }

        /// <summary>
        /// Leaves fCurrentProcessId untouched; callers that need it reset must do so themselves.
        /// </summary>
        private void ClearJobGrid()
        {
            fJobGrid.Rows.Clear();
            fJobGridCaption.Text = string.Empty;
        }

        /// <summary>
        /// Builds the request on first use, fetches the table for CurrentPage and fills the grid.
        /// With no condition selected nothing happens. Any failure, including building the request,
        /// is logged and rethrown, which is what lets the paging methods roll back.
        /// </summary>
        private void PopulateProcessGrid()
        {
            try
            {
                var condition = this.SelectedCondition;
                if (condition != null)
                {
                    using (CommonCursor.WaitCursor)
                    {
                        if (fProcessDataRequestInfo == null)
                        {
                            fProcessDataRequestInfo = ProcessController.LoadDataRequestInfo("ViewProcess", condition.ObjectName, this.RequestParameters);
                        }

                        if (fProcessDataRequestInfo != null)
                        {
                            System.Data.DataTable result = ProcessController.LoadData(fProcessDataRequestInfo, CurrentPage).Tables[0];
                            // Example with RowsPerPage of 50: a page of 37 rows is the last one,
                            // while a page of 50 is not. A full final page is only recognised when
                            // the next page comes back empty, which also clears
                            // DataFoundForCurrentPage.
                            this.DataFoundForCurrentPage = (result.Rows.Count == 0) ? false : true;
                            this.IsLastPage = result.Rows.Count < fProcessDataRequestInfo.RowsPerPage;

                            this.PopulateGrid(fProcessGrid, result, GridDataObjects.GridDataRowType.Process);
                            this.EnableControls(true);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                ProcessController.OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, OdinViewErrorConstant.LoadData, SR.ErrorLoadData(ex.Message));
                throw;
            }
        }

        /// <summary>
        /// Loads page 1 of the job query, with the ID parameter set to the process id. The request
        /// is rebuilt only for a new process, so refreshing the same one reuses it. Failures are
        /// logged and clear the job grid instead of propagating, and fCurrentProcessId keeps its
        /// previous value.
        /// </summary>
        private void PopulateJobGrid(string processId)
        {
            try
            {
                using (CommonCursor.WaitCursor)
                {
                    if (fJobDataRequestInfo == null || string.Compare(fCurrentProcessId, processId, true) != 0)
                    {
                        System.Collections.Generic.Dictionary<string, string> parameter = new System.Collections.Generic.Dictionary<string, string>();
                        parameter.Add("ID", processId);
                        fJobDataRequestInfo = ProcessController.LoadDataRequestInfo("ViewProcessJobs", "default", parameter);
                    }

                    if (fJobDataRequestInfo != null)
                    {
                        System.Data.DataTable result = ProcessController.LoadData(fJobDataRequestInfo, 1).Tables[0];
                        this.PopulateGrid(fJobGrid, result, GridDataObjects.GridDataRowType.Job);
                        fJobGridCaption.Text = SR.JobsOfProcess(processId, result.Rows.Count);
                        // Recorded only after a successful load, so UpdatePage reloads the process
                        // that is actually shown.
                        fCurrentProcessId = processId;
                    }
                }
            }
            catch (System.Exception ex)
            {
                ProcessController.OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, OdinViewErrorConstant.LoadData, SR.ErrorLoadData(ex.Message));
                ClearJobGrid();
            }
        }

        private void fProcessGrid_DoubleClick(object sender, System.EventArgs e)
        {
            this.PopulateSelectedProcessJobs();
        }

        /// <summary>
        /// Loads jobs only when exactly one process is selected and reports whether it did. With
        /// zero or several selected, the job grid stays as it is and false is returned.
        /// CreateStackFromAllOpenJobs relies on that result.
        /// </summary>
        private bool PopulateSelectedProcessJobs()
        {
            SelectedElementCollection collection = fProcessGrid.SelectedElements;
            if (collection.Count == 1)
            {
                ProcessGridDataRow row = collection[0] as ProcessGridDataRow;
                PopulateJobGrid(row.Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses only the first selected job. An empty stack id means the job has no stack, so
        /// nothing is opened.
        /// </summary>
        private void ShowStackOfSelectedJob()
        {
            if (fJobGrid.SelectedElementCount > 0)
            {
                var stackId = ((JobGridDataRow)fJobGrid.SelectedElements[0]).DataRow["ODJ_STACK_ID"].ToString();
                if (!string.IsNullOrEmpty(stackId))
                {
                    ProcessController.ShowStack(stackId);
                }
            }
        }

        private void fJobGrid_DoubleClick(object sender, System.EventArgs e)
        {
            ShowXpsOfSelectedJob();
        }

        /// <summary>
        /// Recomputes the enabled states each time the menu opens; cmiProcessCommand_Click also
        /// calls it to recheck before running a command. No selection disables every command. With
        /// several rows, the lock-based commands depend on permission alone and the status commands
        /// are always enabled, without looking at any row's state.
        /// </summary>
        private void contextMenuProcess_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool hasPermissionUnlock = CalvetroSecurityStatics.UserInfo.HasPermission(CalvetroPermission.OdinProcessUnlock);
            bool hasPermissionResume = CalvetroSecurityStatics.UserInfo.HasPermission(CalvetroPermission.OdinProcessSetBack);
            bool hasPermissionDelete = CalvetroSecurityStatics.UserInfo.HasPermission(CalvetroPermission.OdinProcessDelete);
            bool hasPermissionSuspend = CalvetroSecurityStatics.UserInfo.HasPermission(CalvetroPermission.OdinProcessSuspend);
            bool hasPermissionCreateStack = CalvetroSecurityStatics.UserInfo.HasPermission(CalvetroPermission.OdinProcessCreateStack);

            var selectedCount = fProcessGrid.SelectedElementCount;
            bool multiSelection = selectedCount > 1;

            if (selectedCount == 0)
            {
                cmiUnlockProcess.Enabled = false;
                cmiResumeProcess.Enabled = false;
                cmiDeleteProcess.Enabled = false;
                cmiMoveProcessToError.Enabled = false;
                cmiAbandonProcess.Enabled = false;
                cmiResubmitProcess.Enabled = false;
                cmiSuspendProcess.Enabled = false;
                cmiCreateStackFromOpenJobs.Enabled = false;
            }
            else if (multiSelection)
            {
                cmiUnlockProcess.Enabled = hasPermissionUnlock;
                cmiResumeProcess.Enabled = hasPermissionResume;
                cmiDeleteProcess.Enabled = hasPermissionDelete;
                cmiSuspendProcess.Enabled = hasPermissionSuspend;
                cmiCreateStackFromOpenJobs.Enabled = false;

                cmiMoveProcessToError.Enabled = true;
                cmiAbandonProcess.Enabled = true;
                cmiResubmitProcess.Enabled = true;
            }
            else
            {
                ProcessGridDataRow row = (ProcessGridDataRow)fProcessGrid.SelectedElements[0];

                // Single row on ODIN versions. Unlock needs a user lock. Delete and Resume need a
                // locked state and no user lock. Suspend needs no user lock and an unlocked state.
                // Stack creation needs the Hold state. On other versions these items are hidden,
                // so their state is not updated.
                if (!_exposeMoveToErrorAbandonResubmit)
                {
                    cmiUnlockProcess.Enabled = (!row.IsNotLockedByUser) && hasPermissionUnlock;
                    cmiDeleteProcess.Enabled = hasPermissionDelete && row.IsStateLocked && row.IsNotLockedByUser;
                    cmiSuspendProcess.Enabled = hasPermissionSuspend && row.IsNotLockedByUser && (!row.IsStateLocked);
                    cmiResumeProcess.Enabled = (row.IsStateLocked && row.IsNotLockedByUser) && hasPermissionResume;
                    cmiCreateStackFromOpenJobs.Enabled = (row.ProcessState == OdinProcessState.Hold && hasPermissionCreateStack);
                }

                // Set for every version from the item status. Move to error needs ACTIVATED, and
                // abandon and resubmit need ERROR. On ODIN versions these items are hidden anyway.
                cmiMoveProcessToError.Enabled = (row.ItemStatus == ItemStatus.ACTIVATED);
                cmiAbandonProcess.Enabled = (row.ItemStatus == ItemStatus.ERROR);
                cmiResubmitProcess.Enabled = (row.ItemStatus == ItemStatus.ERROR);
            }            

            // Show Jobs needs exactly one row, the only case PopulateSelectedProcessJobs acts on.
            // The Show Errors check mark mirrors whether the error panel is open.
            cmiShowJobs.Enabled = selectedCount == 1;

            cmiShowErrors.Checked = !splitContainerMain.Panel2Collapsed;            
        }

        private void cmiShowJobs_Click(object sender, System.EventArgs e)
        {
            this.PopulateSelectedProcessJobs();
        }

        /// <summary>
        /// Selects every row of the job grid; this item belongs to the job menu, not the process
        /// menu.
        /// </summary>
        private void cmiSelectAll_Click(object sender, System.EventArgs e)
        {
            fJobGrid.SelectAll();
        }

        private void cmiRefresh_Click(object sender, System.EventArgs e)
        {
            UpdatePage();
        }

        /// <summary>
        /// Only the first selected job decides the printer, stack and document items. Set Printer
        /// is enabled only for a job with no printer yet. Show Stack needs a stack id, which is
        /// read only on ODIN versions, so on other versions it stays disabled. Create Stack needs
        /// the permission and at least one selected job.
        /// </summary>
        private void contextMenuJobs_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool hasPermissionCreateStack = CalvetroSecurityStatics.UserInfo.HasPermission(CalvetroPermission.OdinProcessCreateStack);
            bool hasPermissionChangePrinter = CalvetroSecurityStatics.UserInfo.HasPermission(CalvetroPermission.OdinJobSetPrinter);

            cmiCreateStack.Enabled = hasPermissionCreateStack && fJobGrid.SelectedElementCount > 0;

            if (fJobGrid.SelectedElementCount > 0)
            {
                var job = (JobGridDataRow)fJobGrid.SelectedElements[0];
                var stackId = _exposeStackAndPrinterActions ? job.DataRow["ODJ_STACK_ID"].ToString() : string.Empty;
                var printerId = job.DataRow["ODJ_ENV_ID"].ToString();

                cmiSetJobPrinter.Enabled = hasPermissionChangePrinter && string.IsNullOrEmpty(printerId) && fJobGrid.SelectedElementCount > 0;
                cmiShowStack.Enabled = !string.IsNullOrEmpty(stackId);
                // Uses the order of the OdinJobState values: Imported, or any state at or after
                // RenditionCreated, qualifies, together with a rendition file name and exactly one
                // selected job.
                cmiShowXps.Enabled =
                    (job.JobState == OdinJobState.Imported ||
                    job.JobState >= OdinJobState.RenditionCreated) &&
                    (!string.IsNullOrEmpty(job.RenditionFileName)) &&
                    fJobGrid.SelectedElementCount == 1;
            }
            else
            {
                cmiSetJobPrinter.Enabled = false;
                cmiShowStack.Enabled = false;
                cmiShowXps.Enabled = false;
            }

            cmiShowErrors.Checked = !splitContainerMain.Panel2Collapsed; 
        }

        /// <summary>
        /// Repeats the state and file-name check because a double-click reaches this method without
        /// the menu. Unlike the menu, it does not need a single selection; it takes the first
        /// selected job.
        /// </summary>
        private void ShowXpsOfSelectedJob()
        {
            if (fJobGrid.SelectedElementCount > 0)
            {
                using (CommonCursor.WaitCursor)
                {
                    var job = (JobGridDataRow)fJobGrid.SelectedElements[0];
                    if ((job.JobState == OdinJobState.Imported ||
                        job.JobState >= OdinJobState.RenditionCreated)
                        && (!string.IsNullOrEmpty(job.RenditionFileName)))
                    {
                        ProcessController.ShowXps(job.Id, true, job.RenditionFileName);
                    }
                }
            }
        }

        private void cmiShowXps_Click(object sender, System.EventArgs e)
        {
            this.ShowXpsOfSelectedJob();
        }

        /// <summary>
        /// Persists the layout only when the dialog returns OK; Cancel leaves the saved
        /// configuration alone.
        /// </summary>
        private void cmiSelectColumnsProcess_Click(object sender, System.EventArgs e)
        {
            using (ViewGridColumnDialog dialog = new ViewGridColumnDialog())
            {
                if (dialog.ShowDialog(fProcessGrid, fProcessViewSetting) == DialogResult.OK)
                {
                    SaveUserSettings();
                }
            }
        }

        private void cmiSelectColumnsJobs_Click(object sender, System.EventArgs e)
        {
            using (ViewGridColumnDialog dialog = new ViewGridColumnDialog())
            {
                if (dialog.ShowDialog(fJobGrid, fJobViewSetting) == DialogResult.OK)
                {
                    SaveUserSettings();
                }
            }
        }

        /// <summary>
        /// On OK, applies the chosen columns and directions to the grid rows and keeps the dialog's
        /// map for the next open. Cancel keeps the current sort.
        /// </summary>
        private void cmiMultiColumnSortProcess_Click(object sender, System.EventArgs e)
        {
            using (ViewGridSortColumnsDialog dialog = new ViewGridSortColumnsDialog())
            {
                if (dialog.ShowDialog(fProcessGrid, fProcessColumnsAndSortDirection) == DialogResult.OK)
                {
                    fProcessGrid.Rows.SetSort(dialog.SortColumns, dialog.SortDirection);
                    fProcessColumnsAndSortDirection = dialog.ColumnsAndSortDirection;
                }
            }
        }

        private void cmiMultiColumnSortJobs_Click(object sender, System.EventArgs e)
        {
            using (ViewGridSortColumnsDialog dialog = new ViewGridSortColumnsDialog())
            {
                if (dialog.ShowDialog(fJobGrid, fJobColumnsAndSortDirection) == DialogResult.OK)
                {
                    fJobGrid.Rows.SetSort(dialog.SortColumns, dialog.SortDirection);
                    fJobColumnsAndSortDirection = dialog.ColumnsAndSortDirection;
                }
            }
        }

        private void cmiShowStack_Click(object sender, System.EventArgs e)
        {
            this.ShowStackOfSelectedJob();
        }

        /// <summary>
        /// Every controller call in this view goes through this cast of the base Controller.
        /// </summary>
        public ProcessController ProcessController
        {
            get { return (ProcessController)this.Controller; }
        }

        /// <summary>
        /// Stacks the selected jobs into the delete-hold state. The jobs' printers are checked
        /// first, with -1 for hold time and priority, no printer and no direct print.
        /// </summary>
        private void cmiCreateStackDelete_Click(object sender, System.EventArgs e)
        {
            this.CreateStacksFromOpenJob(OdinStackState.OnDeleteHold, GetSelectedDataRows(fJobGrid),
                                         true, -1, -1, string.Empty, string.Empty, OdinPrinterType.Undefined, false);
        }

        /// <summary>
        /// Same as the delete variant, but with the Imported stack state.
        /// </summary>
        private void cmiCreateStackPrint_Click(object sender, System.EventArgs e)
        {
            this.CreateStacksFromOpenJob(OdinStackState.Imported, GetSelectedDataRows(fJobGrid),
                                         true, -1, -1, string.Empty, string.Empty, OdinPrinterType.Undefined, false);
        }

        /// <summary>
        /// When checkJobs is true, the jobs' printers are checked for the target stack state first.
        /// Any failed check stops creation and shows the returned errors by job id. When checkJobs
        /// is false, the stack is created directly. The page is refreshed on every normal return,
        /// which also reloads the jobs of the shown process.
        /// </summary>
        private void CreateStacksFromOpenJob(OdinStackState state, System.Data.DataRow[] rows, bool checkJobs,
                                             int holdtime, int priority, string printerName, string printerOId,
                                             OdinPrinterType printerType, bool directPrint)
        {
            ClearErrors();

            System.Collections.Generic.Dictionary<System.Data.DataRow, string> errors = new System.Collections.Generic.Dictionary<System.Data.DataRow, string>();
            bool checkedIsOk = true;
            if (checkJobs)
            {
                PrinterUtil printerUtil = new PrinterUtil(this.ProcessController.ProcessWorkItem.OdinViewSystemOId,
                                              this.ProcessController.RepositoryService, this.ProcessController.NavigatorService,
                                              this.ProcessController.OdinViewWorkItem.ViewTraceSource);
                checkedIsOk = printerUtil.CheckPrinterOfJobsForCreateStack(rows, state, out errors);
            }
            if (checkedIsOk)
            {
                ProcessController.CreateStackFromOpenJobs(state, rows, holdtime, priority, printerName,
                                                          printerOId, printerType, directPrint);
            }
            else
            {
                // A failed check that returned no errors leaves the error grid empty after
                // ClearErrors above.
                if (errors.Count > 0)
                {
                    this.PopulateErrors(errors, false);
                }
            }
            UpdatePage();
        }

        #endregion 

        #region ProcessCommands

        /// <summary>
        /// Shared by all process commands; the command comes from the item's Tag. The enabled
        /// states are recomputed first, because a shortcut key can fire the item without the menu
        /// opening, and the command stops if the item is not enabled for the current selection.
        /// </summary>
        private void cmiProcessCommand_Click(object sender, System.EventArgs e)
        {
            contextMenuProcess_Opening(contextMenuProcess, new System.ComponentModel.CancelEventArgs());
            if (!((ToolStripItem)sender).Enabled)
            {
                return;
            }
            DataRow[] rows = this.GetSelectedDataRows(fProcessGrid);
            if (rows.Length == 0)
            {
                return;
            }

            var command = (ProcessCommand)((ToolStripMenuItem)sender).Tag;

            this.ClearErrors();
            // The controller returns a map from each failing data row to its message; these are
            // shown with the process id column as the label.
            System.Collections.Generic.Dictionary<System.Data.DataRow, string> errors = ProcessController.ExecuteCommand(command, rows);
            if (errors.Count > 0)
            {
                this.PopulateErrors(errors, true);
            }

            UpdatePage();
        }

        #endregion

        #region Error-Display

        /// <summary>
        /// Empties the error grid but leaves the panel open or collapsed as it was.
        /// </summary>
        private void ClearErrors()
        {
            gridError.Rows.Clear();
        }

        /// <summary>
        /// Replaces the error grid content with one row per error. Each row is labelled by the
        /// process id column for process commands, or the job id column otherwise. The panel is
        /// then opened. Layout stays suspended during the fill and is resumed even if a row throws.
        /// </summary>
        private void PopulateErrors(System.Collections.Generic.Dictionary<System.Data.DataRow, string> errors, bool isProcess)
        {
            try
            {
                gridError.SuspendLayout();

                ClearErrors();
                foreach (System.Collections.Generic.KeyValuePair<DataRow, string> row in errors)
                {
                    ErrorGridDataRow gridrow = new ErrorGridDataRow(isProcess ? row.Key["ODP_ID"].ToString() : row.Key["ODJ_ID"].ToString(), row.Key, row.Value);
                    gridError.Rows.Add(gridrow);
                }
                cmiShowErrors.Checked = true;
                splitContainerMain.Panel2Collapsed = false;
            }
            finally
            {
                gridError.ResumeLayout();
            }
        }

        /// <summary>
        /// Keeps the check mark and the panel in step. This handler is shared by the show-errors
        /// items of all three menus.
        /// </summary>
        private void cmiShowErrors_Click(object sender, System.EventArgs e)
        {
            cmiShowErrors.Checked = !cmiShowErrors.Checked;
            splitContainerMain.Panel2Collapsed = !cmiShowErrors.Checked;
        }

        private void gridError_RowActivated(object sender, GridRowEventArgs e)
        {
            ErrorFindParentRow();
        }

        /// <summary>
        /// Linear search of the loaded page for an id equal to the given one, ignoring case; the
        /// first match is selected. Only the current page is searched, so a process on another page
        /// counts as not found. With showMessage set, the user is warned when nothing matched.
        /// </summary>
        private bool FindAndSelectProcessRow(string id, bool showMessage)
        {
            bool result = false;
            foreach (ProcessGridDataRow row in fProcessGrid.Rows)
            {
                result = (string.Compare(row.Id, id, true) == 0);
                if (result)
                {
                    fProcessGrid.SelectElement(row);
                    break;
                }
            }
            if (!result & showMessage)
            {
                MessageBox.Show(SR.WarningProcessNotFound(id), SR.TitleProcessSelect);
            }
            return result;
        }

        /// <summary>
        /// Same search over the job grid; the numeric job id is turned into text before the
        /// case-insensitive compare.
        /// </summary>
        private bool FindAndSelectProcessJobRow(string id, bool showMessage)
        {
            bool result = false;
            foreach (JobGridDataRow row in fJobGrid.Rows)
            {
                result = (string.Compare(row.Id.ToString(), id, true) == 0);
                if (result)
                {
                    fJobGrid.SelectElement(row);
                    break;
                }
            }
            if (!result & showMessage)
            {
                MessageBox.Show(SR.WarningProcessJobNotFound(id), SR.TitleProcessJobSelect);
            }
            return result;
        }

        /// <summary>
        /// Enables exactly one of the two select items, based on the kind of id. An id that parses
        /// as a long, such as 1234, enables Select Job; any other id enables Select Process. The
        /// show-errors check mark is set every time this menu opens.
        /// </summary>
        private void contextMenuError_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (gridError.SelectedElementCount > 0)
            {
                ErrorGridDataRow row = (ErrorGridDataRow)gridError.SelectedElements[0];
                long longId = 0;
                bool isProcessJob = long.TryParse(row.Id, out longId);
                cmiSelectProcess.Enabled = !isProcessJob;
                cmiSelectProcessJob.Enabled = isProcessJob;
                cmiShowErrors2.Checked = true;
            }
            else
            {
                cmiSelectProcess.Enabled = false;
                cmiSelectProcessJob.Enabled = false;
                cmiShowErrors2.Checked = true;
            }
        }

        /// <summary>
        /// Both select items and row activation end here, so the kind of id decides which grid is
        /// searched, not which item was clicked. For example, id 1234 searches the job grid, while
        /// a non-numeric id searches the process grid. Nothing happens when the error grid has no
        /// selection.
        /// </summary>
        private void ErrorFindParentRow()
        {
            if (gridError.SelectedElementCount > 0)
            {
                ErrorGridDataRow row = gridError.SelectedElements[0] as ErrorGridDataRow;
                if (row != null)
                {
                    long processJobId = 0;
                    if (long.TryParse(row.Id, out processJobId))
                    {
                        FindAndSelectProcessJobRow(row.Id, true);
                    }
                    else
                    {
                        FindAndSelectProcessRow(row.Id, true);
                    }
                }
            }
        }

        private void cmiSelectProcess_Click(object sender, System.EventArgs e)
        {
            ErrorFindParentRow();
        }

        private void cmiSelectProcessJob_Click(object sender, System.EventArgs e)
        {
            ErrorFindParentRow();
        }

        #endregion

        #region Set Printer

        /// <summary>
        /// Assigns a printer to the selected jobs only.
        /// </summary>
        private void cmiSetJobPrinter_Click(object sender, System.EventArgs e)
        {
            SetPrinterForJobs(GetSelectedDataRows(fJobGrid));
        }

        /// <summary>
        /// Assigns a printer to every row now in the job grid.
        /// </summary>
        private void cmiSelectPrinterForAllJobs_Click(object sender, System.EventArgs e)
        {
            SetPrinterForJobs(GetDataRowsOfGrid(fJobGrid));
        }

        /// <summary>
        /// Lets the user pick a printer or printer group and checks it against the forms of each
        /// job. Rows that fail go into errors, and the rest go into validrows. The printer is
        /// written only when one was picked and at least one row passed, and any write failures
        /// join the same map. Errors are shown by job id, then the page is refreshed.
        /// </summary>
        private void SetPrinterForJobs(DataRow[] rows)
        {
            // select repository object (printer or printer-group) (=> repro-object)

            ClearErrors();

            System.Collections.Generic.Dictionary<System.Data.DataRow, string> errors = new System.Collections.Generic.Dictionary<System.Data.DataRow, string>();
            System.Collections.Generic.List<System.Data.DataRow> validrows = new System.Collections.Generic.List<System.Data.DataRow>();
            PrinterUtil printerUtil =
                new PrinterUtil(ProcessController.ProcessWorkItem.OdinViewSystemOId,
                                ProcessController.RepositoryService, ProcessController.NavigatorService,
                                ProcessController.OdinViewWorkItem.ViewTraceSource);
            RepositoryReference printerReference = printerUtil.SelectAndCheckPrinterFormsOfJobs(rows, out errors, out validrows);

            if (printerReference != null && validrows.Count > 0)
            {
                // set value in table
                foreach (System.Collections.Generic.KeyValuePair<DataRow, string> error in ProcessController.SetJobPrinter(printerReference.ItemLabel,
                                                                 printerReference.ItemOId,
                                                                 OdinPrinterTypeConverter.ConvertCalvetroObjectTypeToOdinPrinterType(printerReference.ItemType),
                                                                 validrows.ToArray()))
                {
                    errors.Add(error.Key, error.Value);
                }
            }

            if (errors.Count > 0)
            {
                this.PopulateErrors(errors, false);
            }

            UpdatePage();
        }

        #endregion

        #region CreateStack

        /// <summary>
        /// Stacks every open job of the selected process for printing.
        /// </summary>
        private void cmiCreateStackFromOpenJobsPrint_Click(object sender, System.EventArgs e)
        {
            CreateStackFromAllOpenJobs(OdinStackState.Imported);
        }

        /// <summary>
        /// Stacks every open job of the selected process into the delete-hold state.
        /// </summary>
        private void cmiCreateStackFromOpenJobsDelete_Click(object sender, System.EventArgs e)
        {
            CreateStackFromAllOpenJobs(OdinStackState.OnDeleteHold);
        }

        /// <summary>
        /// For the delete state, the open jobs are checked and stacked with no printer. For
        /// printing, the user picks a printer that has all the jobs' forms; that choice also
        /// supplies hold time and priority, and the stack is then created without a second check
        /// and with direct print on. A null printer reference creates nothing and skips the
        /// refresh.
        /// </summary>
        private void CreateStackFromAllOpenJobs(OdinStackState odinStackState)
        {
            // The job grid must be reloaded here because GetOpenJobsOfProcess reads whatever rows
            // it holds, which may belong to another process.
            if (!PopulateSelectedProcessJobs())
            {
                return;
            }

            DataRow[] rows = this.GetOpenJobsOfProcess();
            if (rows.Length == 0)
            {
                MessageBox.Show(SR.ErrorCreateStackNoOpenJobsInProcess, 
                                SR.TitleCreateStack, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (odinStackState == OdinStackState.OnDeleteHold)
            {
                CreateStacksFromOpenJob(OdinStackState.OnDeleteHold, rows, true, -1, -1,
                                        string.Empty, string.Empty, OdinPrinterType.Undefined, false);
            }
            else
            {
                PrinterUtil printerUtil = new PrinterUtil(ProcessController.ProcessWorkItem.OdinViewSystemOId,
                                                          ProcessController.RepositoryService, ProcessController.NavigatorService,
                                                          ProcessController.OdinViewWorkItem.ViewTraceSource);
                int holdtime, priority;
                RepositoryReference printerReference = printerUtil.SelectPrinterHavingAllFormsOfJobs(rows, out holdtime, out priority);

                if (printerReference != null)
                {
                    CreateStacksFromOpenJob(OdinStackState.Imported, rows, false, holdtime, priority, 
                                            printerReference.ItemLabel, printerReference.ItemOId,
                                            OdinPrinterTypeConverter.ConvertCalvetroObjectTypeToOdinPrinterType(printerReference.ItemType), true);
                }
            }
        }

        /// <summary>
        /// A job is open when both its stack id and printer id are empty. Convert.ToString maps
        /// DBNull to an empty string, so null columns count as empty. For example, of jobs with
        /// (stack, printer) of (empty, empty), (S1, empty) and (empty, P2), only the first is
        /// returned.
        /// </summary>
        private System.Data.DataRow[] GetOpenJobsOfProcess()
        {
            System.Collections.Generic.List<DataRow> openJobs = new System.Collections.Generic.List<DataRow>();

            if (fJobGrid.Rows.Count > 0)
            {
                for (int rowIndex = 0; rowIndex < fJobGrid.Rows.Count; rowIndex++)
                {
                    BaseGridDataRow row = (BaseGridDataRow)fJobGrid.Rows[rowIndex];

                    var stackId = System.Convert.ToString(row.DataRow["ODJ_STACK_ID"]);
                    var printerId = System.Convert.ToString(row.DataRow["ODJ_ENV_ID"]);
                    if (string.IsNullOrEmpty(stackId) && string.IsNullOrEmpty(printerId))
                    {
                        openJobs.Add(row.DataRow);
                    }
                }
            }

            return openJobs.ToArray();
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Container that owns the context menus created with it; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer splitContainer;
        private SandGridEx fProcessGrid;
        private System.Windows.Forms.Label fJobGridCaption;
        private SandGridEx fJobGrid;
        private System.Windows.Forms.ContextMenuStrip contextMenuJobs;
        private System.Windows.Forms.ToolStripMenuItem cmiSelectColumnsJobs;
        private System.Windows.Forms.ToolStripMenuItem cmiMultiColumnSortJobs;
        private System.Windows.Forms.ContextMenuStrip contextMenuProcess;
        private System.Windows.Forms.ToolStripMenuItem cmiSelectColumnsProcess;
        private System.Windows.Forms.ToolStripMenuItem cmiMultiColumnSortProcess;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem cmiShowStack;
        private System.Windows.Forms.ToolStripMenuItem cmiRefresh2;
        private System.Windows.Forms.ToolStripMenuItem cmiSelectAll;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem cmiRefresh;
        private System.Windows.Forms.ToolStripMenuItem cmiShowJobs;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem cmiUnlockProcess;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem cmiResumeProcess;
        private System.Windows.Forms.SplitContainer splitContainerMain;
        private GridColumn gridColumnStackId;
        private GridColumn gridColumnErrorMsg;
        private System.Windows.Forms.ContextMenuStrip contextMenuError;
        private System.Windows.Forms.ToolStripMenuItem cmiSelectProcess;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem cmiShowErrors2;
        private System.Windows.Forms.ToolStripMenuItem cmiShowErrors;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
        private System.Windows.Forms.ToolStripMenuItem cmiSelectProcessJob;
        private System.Windows.Forms.ToolStripMenuItem cmiSuspendProcess;
        private System.Windows.Forms.ToolStripMenuItem cmiDeleteProcess;
        private System.Windows.Forms.ToolStripMenuItem cmiMoveProcessToError;
        private System.Windows.Forms.ToolStripMenuItem cmiAbandonProcess;
        private System.Windows.Forms.ToolStripMenuItem cmiResubmitProcess;
        private System.Windows.Forms.ToolStripMenuItem cmiResumeToImport;
        private System.Windows.Forms.ToolStripMenuItem cmiResumeToRendition;
        private System.Windows.Forms.ToolStripMenuItem cmiShowXps;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem7;
        private System.Windows.Forms.ToolStripMenuItem cmiCreateStack;
        private System.Windows.Forms.ToolStripMenuItem cmiCreateStackPrint;
        private System.Windows.Forms.ToolStripMenuItem cmiCreateStackDelete;
        private System.Windows.Forms.ToolStripMenuItem cmiSetJobPrinter;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem8;
        private SandGridEx gridError;
        private System.Windows.Forms.ToolStripMenuItem cmiCreateStackFromOpenJobs;
        private System.Windows.Forms.ToolStripMenuItem cmiCreateStackFromOpenJobsPrint;
        private System.Windows.Forms.ToolStripMenuItem cmiCreateStackFromOpenJobsDelete;

        /// <summary>
        /// Releases the components container only on an explicit dispose, then lets the base
        /// dispose the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The main split holds the process/job split on top and the error grid below, collapsed at
        /// start. Double-clicking a process shows its jobs, double-clicking a job shows its
        /// document, and activating an error row selects the row it refers to. Texts and sizes come
        /// from this type's resources, under the control names set here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProcessView));
            WindowsXPRenderer windowsXPRenderer1 = new WindowsXPRenderer();
            WindowsXPRenderer windowsXPRenderer2 = new WindowsXPRenderer();
            WindowsXPRenderer windowsXPRenderer3 = new WindowsXPRenderer();
            this.contextMenuProcess = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmiResubmitProcess = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiMoveProcessToError = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiAbandonProcess = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiSuspendProcess = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiUnlockProcess = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiResumeProcess = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiResumeToImport = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiResumeToRendition = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiDeleteProcess = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiCreateStackFromOpenJobs = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiCreateStackFromOpenJobsPrint = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiCreateStackFromOpenJobsDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiShowJobs = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiShowErrors = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiSelectColumnsProcess = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiMultiColumnSortProcess = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiRefresh2 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuJobs = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmiShowXps = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiShowStack = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiSetJobPrinter = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiCreateStack = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiCreateStackPrint = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiCreateStackDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiSelectColumnsJobs = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiMultiColumnSortJobs = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.fProcessGrid = new SandGridEx();
            this.fJobGrid = new SandGridEx();
            this.fJobGridCaption = new System.Windows.Forms.Label();
            this.splitContainerMain = new System.Windows.Forms.SplitContainer();
            this.gridError = new SandGridEx();
            this.gridColumnStackId = new GridColumn();
            this.gridColumnErrorMsg = new GridColumn();
            this.contextMenuError = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmiSelectProcess = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiSelectProcessJob = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiShowErrors2 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuProcess.SuspendLayout();
            this.contextMenuJobs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).BeginInit();
            this.splitContainerMain.Panel1.SuspendLayout();
            this.splitContainerMain.Panel2.SuspendLayout();
            this.splitContainerMain.SuspendLayout();
            this.contextMenuError.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuProcess
            // 
            this.contextMenuProcess.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiResubmitProcess,
            this.cmiMoveProcessToError,
            this.cmiAbandonProcess,
            this.cmiSuspendProcess,
            this.cmiUnlockProcess,
            this.cmiResumeProcess,
            this.cmiDeleteProcess,
            this.cmiCreateStackFromOpenJobs,
            this.toolStripMenuItem1,
            this.cmiShowJobs,
            this.toolStripSeparator1,
            this.cmiShowErrors,
            this.toolStripMenuItem6,
            this.cmiSelectColumnsProcess,
            this.cmiMultiColumnSortProcess,
            this.cmiRefresh2});
            this.contextMenuProcess.Name = "contextMenuEnvelope";
            resources.ApplyResources(this.contextMenuProcess, "contextMenuProcess");
            this.contextMenuProcess.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuProcess_Opening);
            // 
            // cmiResubmitProcess
            // 
            this.cmiResubmitProcess.Name = "cmiResubmitProcess";
            resources.ApplyResources(this.cmiResubmitProcess, "cmiResubmitProcess");
            this.cmiResubmitProcess.Click += new System.EventHandler(this.cmiProcessCommand_Click);
            // 
            // cmiMoveProcessToError
            // 
            this.cmiMoveProcessToError.Name = "cmiMoveProcessToError";
            resources.ApplyResources(this.cmiMoveProcessToError, "cmiMoveProcessToError");
            this.cmiMoveProcessToError.Click += new System.EventHandler(this.cmiProcessCommand_Click);
            // 
            // cmiAbandonProcess
            // 
            this.cmiAbandonProcess.Name = "cmiAbandonProcess";
            resources.ApplyResources(this.cmiAbandonProcess, "cmiAbandonProcess");
            this.cmiAbandonProcess.Click += new System.EventHandler(this.cmiProcessCommand_Click);
            // 
            // cmiSuspendProcess
            // 
            this.cmiSuspendProcess.Name = "cmiSuspendProcess";
            resources.ApplyResources(this.cmiSuspendProcess, "cmiSuspendProcess");
            this.cmiSuspendProcess.Click += new System.EventHandler(this.cmiProcessCommand_Click);
            // 
            // cmiUnlockProcess
            // 
            this.cmiUnlockProcess.Name = "cmiUnlockProcess";
            resources.ApplyResources(this.cmiUnlockProcess, "cmiUnlockProcess");
            this.cmiUnlockProcess.Click += new System.EventHandler(this.cmiProcessCommand_Click);
            // 
            // cmiResumeProcess
            // 
            this.cmiResumeProcess.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiResumeToImport,
            this.cmiResumeToRendition});
            this.cmiResumeProcess.Name = "cmiResumeProcess";
            resources.ApplyResources(this.cmiResumeProcess, "cmiResumeProcess");
            // 
            // cmiResumeToImport
            // 
            this.cmiResumeToImport.Name = "cmiResumeToImport";
            resources.ApplyResources(this.cmiResumeToImport, "cmiResumeToImport");
            this.cmiResumeToImport.Click += new System.EventHandler(this.cmiProcessCommand_Click);
            // 
            // cmiResumeToRendition
            // 
            this.cmiResumeToRendition.Name = "cmiResumeToRendition";
            resources.ApplyResources(this.cmiResumeToRendition, "cmiResumeToRendition");
            this.cmiResumeToRendition.Click += new System.EventHandler(this.cmiProcessCommand_Click);
            // 
            // cmiDeleteProcess
            // 
            this.cmiDeleteProcess.Name = "cmiDeleteProcess";
            resources.ApplyResources(this.cmiDeleteProcess, "cmiDeleteProcess");
            this.cmiDeleteProcess.Click += new System.EventHandler(this.cmiProcessCommand_Click);
            // 
            // cmiCreateStackFromOpenJobs
            // 
            this.cmiCreateStackFromOpenJobs.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiCreateStackFromOpenJobsPrint,
            this.cmiCreateStackFromOpenJobsDelete});
            this.cmiCreateStackFromOpenJobs.Name = "cmiCreateStackFromOpenJobs";
            resources.ApplyResources(this.cmiCreateStackFromOpenJobs, "cmiCreateStackFromOpenJobs");
            // 
            // cmiCreateStackFromOpenJobsPrint
            // 
            this.cmiCreateStackFromOpenJobsPrint.Name = "cmiCreateStackFromOpenJobsPrint";
            resources.ApplyResources(this.cmiCreateStackFromOpenJobsPrint, "cmiCreateStackFromOpenJobsPrint");
            this.cmiCreateStackFromOpenJobsPrint.Click += new System.EventHandler(this.cmiCreateStackFromOpenJobsPrint_Click);
            // 
            // cmiCreateStackFromOpenJobsDelete
            // 
            this.cmiCreateStackFromOpenJobsDelete.Name = "cmiCreateStackFromOpenJobsDelete";
            resources.ApplyResources(this.cmiCreateStackFromOpenJobsDelete, "cmiCreateStackFromOpenJobsDelete");
            this.cmiCreateStackFromOpenJobsDelete.Click += new System.EventHandler(this.cmiCreateStackFromOpenJobsDelete_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // cmiShowJobs
            // 
            this.cmiShowJobs.Name = "cmiShowJobs";
            resources.ApplyResources(this.cmiShowJobs, "cmiShowJobs");
            this.cmiShowJobs.Click += new System.EventHandler(this.cmiShowJobs_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // cmiShowErrors
            // 
            this.cmiShowErrors.Name = "cmiShowErrors";
            resources.ApplyResources(this.cmiShowErrors, "cmiShowErrors");
            this.cmiShowErrors.Click += new System.EventHandler(this.cmiShowErrors_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            resources.ApplyResources(this.toolStripMenuItem6, "toolStripMenuItem6");
            // 
            // cmiSelectColumnsProcess
            // 
            this.cmiSelectColumnsProcess.Name = "cmiSelectColumnsProcess";
            resources.ApplyResources(this.cmiSelectColumnsProcess, "cmiSelectColumnsProcess");
            this.cmiSelectColumnsProcess.Click += new System.EventHandler(this.cmiSelectColumnsProcess_Click);
            // 
            // cmiMultiColumnSortProcess
            // 
            this.cmiMultiColumnSortProcess.Name = "cmiMultiColumnSortProcess";
            resources.ApplyResources(this.cmiMultiColumnSortProcess, "cmiMultiColumnSortProcess");
            this.cmiMultiColumnSortProcess.Click += new System.EventHandler(this.cmiMultiColumnSortProcess_Click);
            // 
            // cmiRefresh2
            // 
            this.cmiRefresh2.Name = "cmiRefresh2";
            resources.ApplyResources(this.cmiRefresh2, "cmiRefresh2");
            this.cmiRefresh2.Click += new System.EventHandler(this.cmiRefresh_Click);
            // 
            // contextMenuJobs
            // 
            this.contextMenuJobs.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiShowXps,
            this.cmiShowStack,
            this.toolStripMenuItem7,
            this.cmiSetJobPrinter,
            this.cmiCreateStack,
            this.toolStripMenuItem3,
            this.cmiSelectAll,
            this.toolStripMenuItem4,
            this.toolStripMenuItem8,
            this.toolStripMenuItem5,
            this.cmiSelectColumnsJobs,
            this.cmiMultiColumnSortJobs,
            this.cmiRefresh});
            this.contextMenuJobs.Name = "contextMenuEnvelope";
            resources.ApplyResources(this.contextMenuJobs, "contextMenuJobs");
            this.contextMenuJobs.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuJobs_Opening);
            // 
            // cmiShowXps
            // 
            this.cmiShowXps.Name = "cmiShowXps";
            resources.ApplyResources(this.cmiShowXps, "cmiShowXps");
            this.cmiShowXps.Click += new System.EventHandler(this.cmiShowXps_Click);
            // 
            // cmiShowStack
            // 
            this.cmiShowStack.Name = "cmiShowStack";
            resources.ApplyResources(this.cmiShowStack, "cmiShowStack");
            this.cmiShowStack.Click += new System.EventHandler(this.cmiShowStack_Click);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            resources.ApplyResources(this.toolStripMenuItem7, "toolStripMenuItem7");
            // 
            // cmiSetJobPrinter
            // 
            this.cmiSetJobPrinter.Name = "cmiSetJobPrinter";
            resources.ApplyResources(this.cmiSetJobPrinter, "cmiSetJobPrinter");
            this.cmiSetJobPrinter.Click += new System.EventHandler(this.cmiSetJobPrinter_Click);
            // 
            // cmiCreateStack
            // 
            this.cmiCreateStack.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiCreateStackPrint,
            this.cmiCreateStackDelete});
            this.cmiCreateStack.Name = "cmiCreateStack";
            resources.ApplyResources(this.cmiCreateStack, "cmiCreateStack");
            // 
            // cmiCreateStackPrint
            // 
            this.cmiCreateStackPrint.Name = "cmiCreateStackPrint";
            resources.ApplyResources(this.cmiCreateStackPrint, "cmiCreateStackPrint");
            this.cmiCreateStackPrint.Click += new System.EventHandler(this.cmiCreateStackPrint_Click);
            // 
            // cmiCreateStackDelete
            // 
            this.cmiCreateStackDelete.Name = "cmiCreateStackDelete";
            resources.ApplyResources(this.cmiCreateStackDelete, "cmiCreateStackDelete");
            this.cmiCreateStackDelete.Click += new System.EventHandler(this.cmiCreateStackDelete_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
            // 
            // cmiSelectAll
            // 
            this.cmiSelectAll.Name = "cmiSelectAll";
            resources.ApplyResources(this.cmiSelectAll, "cmiSelectAll");
            this.cmiSelectAll.Click += new System.EventHandler(this.cmiSelectAll_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            resources.ApplyResources(this.toolStripMenuItem4, "toolStripMenuItem4");
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            resources.ApplyResources(this.toolStripMenuItem8, "toolStripMenuItem8");
            this.toolStripMenuItem8.Click += new System.EventHandler(this.cmiShowErrors_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            resources.ApplyResources(this.toolStripMenuItem5, "toolStripMenuItem5");
            // 
            // cmiSelectColumnsJobs
            // 
            this.cmiSelectColumnsJobs.Name = "cmiSelectColumnsJobs";
            resources.ApplyResources(this.cmiSelectColumnsJobs, "cmiSelectColumnsJobs");
            this.cmiSelectColumnsJobs.Click += new System.EventHandler(this.cmiSelectColumnsJobs_Click);
            // 
            // cmiMultiColumnSortJobs
            // 
            this.cmiMultiColumnSortJobs.Name = "cmiMultiColumnSortJobs";
            resources.ApplyResources(this.cmiMultiColumnSortJobs, "cmiMultiColumnSortJobs");
            this.cmiMultiColumnSortJobs.Click += new System.EventHandler(this.cmiMultiColumnSortJobs_Click);
            // 
            // cmiRefresh
            // 
            this.cmiRefresh.Name = "cmiRefresh";
            resources.ApplyResources(this.cmiRefresh, "cmiRefresh");
            this.cmiRefresh.Click += new System.EventHandler(this.cmiRefresh_Click);
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.fProcessGrid);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.fJobGrid);
            this.splitContainer.Panel2.Controls.Add(this.fJobGridCaption);
            // 
            // fProcessGrid
            // 
            this.fProcessGrid.ContextMenuStrip = this.contextMenuProcess;
            resources.ApplyResources(this.fProcessGrid, "fProcessGrid");
            this.fProcessGrid.Name = "fProcessGrid";
            this.fProcessGrid.Renderer = windowsXPRenderer1;
            this.fProcessGrid.RowHighlightType = RowHighlightType.Full;
            this.fProcessGrid.SelectedCell = null;
            this.fProcessGrid.DoubleClick += new System.EventHandler(this.fProcessGrid_DoubleClick);
            // 
            // fJobGrid
            // 
            this.fJobGrid.ContextMenuStrip = this.contextMenuJobs;
            resources.ApplyResources(this.fJobGrid, "fJobGrid");
            this.fJobGrid.Name = "fJobGrid";
            this.fJobGrid.Renderer = windowsXPRenderer2;
            this.fJobGrid.RowHighlightType = RowHighlightType.Full;
            this.fJobGrid.SelectedCell = null;
            this.fJobGrid.DoubleClick += new System.EventHandler(this.fJobGrid_DoubleClick);
            // 
            // fJobGridCaption
            // 
            this.fJobGridCaption.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.fJobGridCaption, "fJobGridCaption");
            this.fJobGridCaption.Name = "fJobGridCaption";
            // 
            // splitContainerMain
            // 
            resources.ApplyResources(this.splitContainerMain, "splitContainerMain");
            this.splitContainerMain.Name = "splitContainerMain";
            // 
            // splitContainerMain.Panel1
            // 
            this.splitContainerMain.Panel1.Controls.Add(this.splitContainer);
            // 
            // splitContainerMain.Panel2
            // 
            this.splitContainerMain.Panel2.Controls.Add(this.gridError);
            this.splitContainerMain.Panel2Collapsed = true;
            // 
            // gridError
            // 
            this.gridError.AllowMultipleSelection = false;
            this.gridError.Columns.AddRange(new GridColumn[] {
            this.gridColumnStackId,
            this.gridColumnErrorMsg});
            this.gridError.ContextMenuStrip = this.contextMenuError;
            resources.ApplyResources(this.gridError, "gridError");
            this.gridError.HighlightImages = false;
            this.gridError.Name = "gridError";
            this.gridError.Renderer = windowsXPRenderer3;
            this.gridError.RowHighlightType = RowHighlightType.Full;
            this.gridError.SelectedCell = null;
            this.gridError.SortColumn = this.gridColumnStackId;
            this.gridError.RowActivated += new GridRowEventHandler(this.gridError_RowActivated);
            // 
            // gridColumnStackId
            // 
            this.gridColumnStackId.AllowEditing = false;
            this.gridColumnStackId.AllowReorder = false;
            resources.ApplyResources(this.gridColumnStackId, "gridColumnStackId");
            this.gridColumnStackId.Width = 277;
            // 
            // gridColumnErrorMsg
            // 
            this.gridColumnErrorMsg.AllowEditing = false;
            this.gridColumnErrorMsg.AllowReorder = false;
            this.gridColumnErrorMsg.AutoSize = ColumnAutoSizeMode.Spring;
            resources.ApplyResources(this.gridColumnErrorMsg, "gridColumnErrorMsg");
            this.gridColumnErrorMsg.Width = 441;
            // 
            // contextMenuError
            // 
            this.contextMenuError.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiSelectProcess,
            this.cmiSelectProcessJob,
            this.toolStripSeparator2,
            this.cmiShowErrors2});
            this.contextMenuError.Name = "contextMenuBookmark";
            resources.ApplyResources(this.contextMenuError, "contextMenuError");
            this.contextMenuError.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuError_Opening);
            // 
            // cmiSelectProcess
            // 
            this.cmiSelectProcess.Name = "cmiSelectProcess";
            resources.ApplyResources(this.cmiSelectProcess, "cmiSelectProcess");
            this.cmiSelectProcess.Click += new System.EventHandler(this.cmiSelectProcess_Click);
            // 
            // cmiSelectProcessJob
            // 
            this.cmiSelectProcessJob.Name = "cmiSelectProcessJob";
            resources.ApplyResources(this.cmiSelectProcessJob, "cmiSelectProcessJob");
            this.cmiSelectProcessJob.Click += new System.EventHandler(this.cmiSelectProcessJob_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // cmiShowErrors2
            // 
            this.cmiShowErrors2.Name = "cmiShowErrors2";
            resources.ApplyResources(this.cmiShowErrors2, "cmiShowErrors2");
            this.cmiShowErrors2.Click += new System.EventHandler(this.cmiShowErrors_Click);
            // 
            // ProcessView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerMain);
            this.Name = "ProcessView";
            this.contextMenuProcess.ResumeLayout(false);
            this.contextMenuJobs.ResumeLayout(false);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).EndInit();
            this.splitContainerMain.ResumeLayout(false);
            this.contextMenuError.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
