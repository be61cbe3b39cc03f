/*
 * Shows open jobs page by page in a grid, with a collapsible lower panel that lists per-job errors
 * from stack creation. The data request info for the selected condition is loaded lazily and
 * cached in fJobDataRequestInfo; ConditionChanged clears it and the grid, so the next GetViewInfo
 * or PopulateJobGrid call loads it again. Page navigation moves the base page first and steps back
 * if loading throws. Stack creation first checks the jobs' printers through PrinterUtil; errors
 * are listed in the lower grid, where activating an entry selects the matching job row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using Divelements.SandGrid;
using Divelements.SandGrid.Rendering;
using Microsoft.Practices.CompositeUI.SmartParts;
using IxleRen.Common.Components;
using IxleRen.Common.Foundation;
using IxleRen.Common.Forms;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Odin.OdinViews.Dialogs;
using IxleRen.Odin.OdinViews.GridDataObjects;
using IxleRen.Odin.Stream;
using IxleRen.Odin.Types;
using IxleRen.Security.Types;

namespace IxleRen.Odin.OdinViews
{
    [SmartPart]
    public partial class OpenJobView : AbstractOdinView
    {
        private IxleRenDesignTimeHostObject fJobDataProviderDefinition;
        /// <summary>
        /// Null means not loaded yet or failed to load; either case triggers a new load attempt on
        /// the next GetViewInfo or PopulateJobGrid call.
        /// </summary>
        private DataRequestInfo fJobDataRequestInfo;
        private OdinView fJobViewSetting;
        /// <summary>
        /// Passed to the multi-sort dialog each time it opens and replaced by the dialog's result
        /// only when the user confirms with OK.
        /// </summary>
        private Dictionary<GridColumn, ListSortDirection> fJobColumnsAndSortDirection;

        public OpenJobView()
        {
            InitializeComponent();
            // Captions can only be set after InitializeComponent, because the error grid columns
            // are created there.
            SetColumnCaption();

            this.fJobColumnsAndSortDirection = new Dictionary<GridColumn, ListSortDirection>();
        }

        public override void SaveUserSettings()
        {
            base.SaveUserSettings();

            // store SandGrid settings
            var userConfig = OdinViewUserConfiguration.Load();
            // The grid layout is stored under the same ViewOpenJobs key that InitializeView reads
            // back.
            userConfig.StoreView("ViewOpenJobs", this.fJobGrid);
            userConfig.Save();
        }

        public override void InitializeView()
        {
            // prepare databind column
            var userConfig = OdinViewUserConfiguration.Load();
            this.fJobViewSetting = userConfig.GetView("ViewOpenJobs");
            this.fJobDataProviderDefinition = OpenJobController.LoadDataProviderDefintion("ViewOpenJobs");
            // Columns come from the SQL definition and are then shaped by the saved user layout.
            InitializeGrid(this.fJobGrid, GetSqlColumns(this.fJobDataProviderDefinition), this.fJobViewSetting);

            // The create-stack menu and its separator stay visible only for the two database
            // versions tested here; for every other version both are hidden.
            if ((ModuleInit.DatabaseVersion != RuntimeDatabaseVersion.CalvetroMediaOffice) && (ModuleInit.DatabaseVersion != RuntimeDatabaseVersion.CalvetroMailLetter))
            {
                this.cmiCreateStack.Visible = false;
                this.toolStripMenuItem2.Visible = false;
            }
            base.InitializeView();
        }

        protected override IxleRenDesignTimeHostObject DataProviderDefinition
        {
            get
            {
                return this.fJobDataProviderDefinition;
            }
        }

        protected override void ConditionChanged()
        {
            base.ConditionChanged();

            // Dropping the cached request info makes the next load build one for the new
            // condition; clearing the rows removes jobs belonging to the previous condition.
            this.fJobDataRequestInfo = null;

            this.fJobGrid.Rows.Clear();
        }

        protected override List<GenericPair<string, string>> GetViewInfo()
        {
            if (this.SelectedCondition != null)
            {
                using (CommonCursor.WaitCursor)
                {
                    if (this.fJobDataRequestInfo == null)
                    {
                        try
                        {
                            this.fJobDataRequestInfo = OpenJobController.LoadDataRequestInfo("ViewOpenJobs", this.SelectedCondition.ObjectName, this.RequestParameters);
                        }
                        catch (Exception ex)
                        {
                            // A load failure is traced and not rethrown, so the method falls
                            // through to base.GetViewInfo.
                            OpenJobController.OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, 1, SR.ErrorLoadDataRequestInfo("ViewOpenJobs", this.SelectedCondition.ObjectName, ex.Message));

                            this.fJobDataRequestInfo = null;
                        }
                    }

                    if (this.fJobDataRequestInfo != null)
                    {
                        // Reached only with a condition selected and request info available;
                        // otherwise the base info is returned.
                        return FillInfo(this.fJobDataRequestInfo, "ViewOpenJobs", this.SelectedCondition.ObjectName);
                    }
                }
            }

            return base.GetViewInfo();
        }

        public override void UpdatePage()
        {
            base.UpdatePage();

            PopulateJobGrid();
        }

        public override void GotoNextPage()
        {
            base.GotoNextPage();

            try
            {
                // If loading the new page throws, the page counter is moved back so it still
                // matches the rows in the grid; the exception has already been traced by
                // PopulateJobGrid and is dropped here.
                PopulateJobGrid();
            }
            catch (Exception)
            {
                base.GotoPreviousPage();
            }
        }

        public override void GotoPreviousPage()
        {
            base.GotoPreviousPage();

            try
            {
                PopulateJobGrid();
            }
            catch (Exception)
            {
                // Mirror of GotoNextPage: a failed load undoes the move to the previous page.
                base.GotoNextPage();
            }
        }

        private void SetColumnCaption()
        {
            gridColumnStackId.HeaderText = SR.StackId;
            this.gridColumnErrorMsg.HeaderText = SR.ErrorMsg;
        }

        private void PopulateJobGrid()
        {
            try
            {
                if (this.SelectedCondition != null)
                {
                    using (CommonCursor.WaitCursor)
                    {
                        if (this.fJobDataRequestInfo == null)
                        {
                            try
                            {
                                this.fJobDataRequestInfo = OpenJobController.LoadDataRequestInfo("ViewOpenJobs", this.SelectedCondition.ObjectName, this.RequestParameters);
                            }
                            catch (Exception ex)
                            {
                                OpenJobController.OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, 1, SR.ErrorLoadDataRequestInfo("ViewOpenJobs", this.SelectedCondition.ObjectName, ex.Message));

                                this.fJobDataRequestInfo = null;
                            }
                        }

                        if (this.fJobDataRequestInfo != null)
                        {
                            // Only the first table of the returned data set is used.
                            var table = OpenJobController.LoadData(this.fJobDataRequestInfo, this.CurrentPage).Tables[0];

                            this.DataFoundForCurrentPage = (table.Rows.Count == 0) ? false : true;
                            // A page with fewer rows than RowsPerPage counts as the last one. With
                            // 50 rows per page and exactly 50 rows left, IsLastPage stays false,
                            // so the following page comes back empty and DataFoundForCurrentPage
                            // becomes false.
                            this.IsLastPage = (table.Rows.Count < this.fJobDataRequestInfo.RowsPerPage) ? true : false;

                            PopulateGrid(this.fJobGrid, table, GridDataRowType.Job);
                            EnableControls(true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                OpenJobController.OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, OdinViewErrorConstant.LoadData, SR.ErrorLoadData(ex.Message));

                // Rethrowing lets GotoNextPage and GotoPreviousPage undo the page change;
                // UpdatePage passes the exception on to its caller.
                throw;
            }
        }

        private void cmiSelectColumnsJobs_Click(object sender, EventArgs e)
        {
            using (var dlg = new ViewGridColumnDialog())
            {
                if (dlg.ShowDialog(this.fJobGrid, this.fJobViewSetting) == DialogResult.OK)
                {
                    // Settings are saved only when the column dialog is confirmed with OK.
                    SaveUserSettings();
                }
            }
        }

        private void cmiMultiColumnSortJobs_Click(object sender, EventArgs e)
        {
            using (var dlg = new ViewGridSortColumnsDialog())
            {
                if (dlg.ShowDialog(this.fJobGrid, this.fJobColumnsAndSortDirection) == DialogResult.OK)
                {
                    // The chosen sort is applied to the grid rows straight away; cancelling the
                    // dialog leaves both the grid and the stored choice unchanged.
                    this.fJobGrid.Rows.SetSort(dlg.SortColumns, dlg.SortDirection);

                    this.fJobColumnsAndSortDirection = dlg.ColumnsAndSortDirection;
                }
            }
        }

        public OpenJobController OpenJobController
        {
            get
            {
                return (OpenJobController)Controller;
            }
        }

        private void cmiShowXps_Click(object sender, EventArgs e)
        {
            ShowXpsOfSelectedJob();
        }

        private void contextMenuJobs_Opening(object sender, CancelEventArgs e)
        {
            bool enableCreateStackPermission = CalvetroSecurityStatics.UserInfo.HasPermission(CalvetroPermission.OdinOpenJobCreateStack);
            // Creating stacks needs the create-stack permission and at least one selected job.
            this.cmiCreateStack.Enabled = enableCreateStackPermission && (this.fJobGrid.SelectedElementCount > 0);

            if (this.fJobGrid.SelectedElementCount == 1)
            {
                var row = (JobGridDataRow)this.fJobGrid.SelectedElements[0];
                // Viewing XPS needs exactly one selected job that has a rendition file name and
                // whose state is ReadyToDefrag or any state ordered at or after
                // DefragmentationFinished. ShowXpsOfSelectedJob repeats this test because a
                // double-click does not go through the menu.
                this.cmiShowXps.Enabled = ((row.JobState == OdinJobState.ReadyToDefrag) || (row.JobState >= OdinJobState.DefragmentationFinished)) && 
                                          !string.IsNullOrEmpty(row.RenditionFileName);
            }
            else
            {
                this.cmiShowXps.Enabled = false;
            }

            // Keeps the check mark in step with the actual state of the error panel.
            this.cmiShowErrors.Checked = !this.splitContainerMain.Panel2Collapsed;
        }

        private void ShowXpsOfSelectedJob()
        {
            // With zero or several selected jobs, nothing happens and no message is shown.
            if (this.fJobGrid.SelectedElementCount == 1)
            {
                using (CommonCursor.WaitCursor)
                {
                    var jobRow = (JobGridDataRow)fJobGrid.SelectedElements[0];

                    if (((jobRow.JobState == OdinJobState.ReadyToDefrag) || (jobRow.JobState >= OdinJobState.DefragmentationFinished)) &&
                        !string.IsNullOrEmpty(jobRow.RenditionFileName))
                    {
                        OpenJobController.ShowXps(jobRow.Id, true, jobRow.RenditionFileName);
                    }
                }
            }
        }

        private void fJobGrid_DoubleClick(object sender, EventArgs e)
        {
            ShowXpsOfSelectedJob();
        }

        private void cmiCreateStackPrint_Click(object sender, EventArgs e)
        {
            // Both create-stack entries pass every selected row and differ only in the target
            // stack state: InPrintQueue here, AbandonedSetup for delete.
            CreateStacksFromOpenJob(OdinStackState.InPrintQueue, GetSelectedDataRows(fJobGrid));
        }

        private void cmiCreateStackDelete_Click(object sender, EventArgs e)
        {
            CreateStacksFromOpenJob(OdinStackState.AbandonedSetup, GetSelectedDataRows(fJobGrid));
        }

        private void CreateStacksFromOpenJob(OdinStackState state, System.Data.DataRow[] rows)
        {
            // Errors from an earlier run are cleared before the new check.
            ClearErrors();

            var errors = new Dictionary<DataRow, string>();

            var printerUtil = new PrinterUtil(OpenJobController.JobWorkItem.OdinViewSystemOId, OpenJobController.RepositoryService, OpenJobController.NavigatorService, OpenJobController.OdinViewWorkItem.ViewTraceSource);
            // If the printer check passes, all rows go to stack creation; if it fails, nothing is
            // created and any reported errors are listed, and a failure that reports no errors
            // shows the user nothing.
            if (printerUtil.CheckPrinterOfJobsForCreateStack(rows, state, out errors))
            {
                OpenJobController.CreateStackFromOpenJobs(state, rows);
            }
            else if (errors.Count > 0)
            {
                PopulateErrors(errors, false);
            }

            // The page is reloaded whether or not stacks were created, so jobs affected by the
            // operation are shown with their new data.
            UpdatePage();
        }

        private void ClearErrors()
        {
            this.gridError.Rows.Clear();
        }

        private void PopulateErrors(Dictionary<DataRow, string> errors, bool isProcess)
        {
            try
            {
                // Layout stays suspended while rows are added; the finally block resumes it even
                // if adding a row throws.
                this.gridError.SuspendLayout();

                ClearErrors();

                foreach (var error in errors)
                {
                    // Each entry is keyed by the job's ODJ_ID text, so FindAndSelectJobRow can
                    // later match it back to a row in the job grid.
                    var gridRow = new ErrorGridDataRow(error.Key["ODJ_ID"].ToString(), error.Key, error.Value);
                    this.gridError.Rows.Add(gridRow);
                }

                this.cmiShowErrors.Checked = true;
                // Any error list forces the panel open and sets the menu check mark to match.
                this.splitContainerMain.Panel2Collapsed = false;
            }
            finally
            {
                this.gridError.ResumeLayout();
            }
        }

        private void gridError_RowActivated(object sender, GridRowEventArgs e)
        {
            ErrorFindParentRow();
        }

        private void ErrorFindParentRow()
        {
            if (this.gridError.SelectedElementCount > 0)
            {
                // Only the first selected error row is used; a row of another type is ignored.
                var gridRow = this.gridError.SelectedElements[0] as ErrorGridDataRow;
                if (gridRow != null)
                {
                    FindAndSelectJobRow(gridRow.Id, true);
                }
            }
        }

        private bool FindAndSelectJobRow(string id, bool showMessage)
        {
            bool rowFound = false;

            // The loop casts each row to JobGridDataRow, so the job grid must contain only rows of
            // that type.
            foreach(JobGridDataRow gridRow in this.fJobGrid.Rows)
            {
                // Ids are compared as text, ignoring case; the first matching row is selected.
                rowFound = (string.Compare(gridRow.Id.ToString(), id, true) == 0);

                if (rowFound)
                {
                    this.fJobGrid.SelectElement(gridRow);
                    break;
                }
            }

            if (!rowFound && showMessage)
            {
                // The message appears only when the caller asks for it, for example when the error
                // refers to a job that is not on the current page.
                MessageBox.Show(SR.WarningProcessJobNotFound(id), SR.TitleProcessJobSelect);
            }

            return rowFound;
        }

        private void cmiShowErrors_Click(object sender, EventArgs e)
        {
            // Both error-panel menu entries share this handler, so the jobs-menu item's check
            // state drives the toggle and the panel follows it.
            this.cmiShowErrors.Checked = !this.cmiShowErrors.Checked;

            this.splitContainerMain.Panel2Collapsed = !this.cmiShowErrors.Checked;
        }

        private void contextMenuError_Opening(object sender, CancelEventArgs e)
        {
            // Selecting a job needs an error row to be selected first.
            this.cmiSelectJob.Enabled = (this.gridError.SelectedElementCount > 0);

            this.cmiShowErrors2.Checked = !this.splitContainerMain.Panel2Collapsed;
        }

        private void cmiSelectJob_Click(object sender, EventArgs e)
        {
            ErrorFindParentRow();
        }

        private void cmiRefresh_Click(object sender, EventArgs e)
        {
            // Reloads the current page using the cached request info, without building a new one.
            UpdatePage();
        }
    }
}
