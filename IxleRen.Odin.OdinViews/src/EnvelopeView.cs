/*
 * Shows a paged grid of envelopes for the selected condition, a job grid for one chosen envelope,
 * and a collapsible error grid filled from failed envelope actions. InitializeView loads the
 * stored user layout and the provider definitions for both grids. The request infos are cached and
 * are reset by ConditionChanged, so the next GetViewInfo or PopulateEnvelopeGrid rebuilds them for
 * the new condition. Paging reloads the envelopes and clears the jobs, while fCurrentEnvelopeId
 * records whose jobs are shown so that UpdatePage can reload them. Context-menu handlers run
 * controller actions on the selected rows, list any per-row failures in the error grid, and then
 * refresh through UpdatePage.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Data;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;

using IxleRen.Common.Forms;
using IxleRen.Common.Types;
using IxleRen.Common.Foundation;
using IxleRen.Common.Utils;
using IxleRen.Common.Components;

using IxleRen.Odin.Types;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.OdinViews.Dialogs;

namespace IxleRen.Odin.OdinViews
{
    #region Class EnvelopeView

    [SmartPart]
    public partial class EnvelopeView : AbstractOdinView
    {

        #region Constructor

        /// <summary>
        /// Builds the designer controls, sets the error grid's column captions from localized
        /// strings, and creates the sort-state dictionaries so the sort dialogs always receive a
        /// non-null dictionary, which stays empty until a sort is accepted.
        /// </summary>
        public EnvelopeView()
        {
            InitializeComponent();

            SetColumnCaption();

            // Shortcut keys are set here in code; the menu texts and layout come from the
            // resources applied in InitializeComponent.
            cmiSelectAll.ShortcutKeys = Keys.Control | Keys.A;
            cmiFreeEnvelope.ShortcutKeys = Keys.Control | Keys.F;

            fEnvelopeColumnsAndSortDirection = new Dictionary<Divelements.SandGrid.GridColumn, ListSortDirection>();
            fJobColumnsAndSortDirection = new Dictionary<Divelements.SandGrid.GridColumn, ListSortDirection>();
        }

        #endregion

        #region object references to static objects

        /// <summary>
        /// Id of the envelope whose jobs fill fJobGrid, or empty after a page change or condition
        /// change. PopulateJobGrid sets it only after a successful load and compares it, ignoring
        /// case, to decide whether the cached job request info can be reused.
        /// </summary>
        private string fCurrentEnvelopeId;


        #region EnvelopeView

        /// <summary>
        /// Envelope grid state: the provider definition is loaded once in InitializeView, the
        /// request info is built lazily for the current condition and reset to null by
        /// ConditionChanged, and the view setting is handed to the column dialog.
        /// </summary>
        private IxleRenDesignTimeHostObject fEnvelopeDataProviderDefinition;
        private DataRequestInfo fEnvelopeDataRequestInfo;
        private IxleRen.Odin.Types.OdinView fEnvelopeViewSetting;
        #endregion
        #region JobView

        /// <summary>
        /// Job grid state: the job request info belongs to a single envelope id and is rebuilt
        /// whenever another envelope is chosen.
        /// </summary>
        private IxleRenDesignTimeHostObject fJobDataProviderDefinition;
        private DataRequestInfo fJobDataRequestInfo;
        private IxleRen.Odin.Types.OdinView fJobViewSetting;

        #endregion

        #region column multi-sorting info

        /// <summary>
        /// For each grid, the columns and directions last accepted in the multi-column sort dialog,
        /// passed back to the dialog when it next opens.
        /// </summary>
        Dictionary<Divelements.SandGrid.GridColumn, ListSortDirection> fEnvelopeColumnsAndSortDirection;
        Dictionary<Divelements.SandGrid.GridColumn, ListSortDirection> fJobColumnsAndSortDirection;
        #endregion
        #endregion

        #region SaveUserSettings

        /// <summary>
        /// Loads the stored configuration, overwrites the entries for both grids under their view
        /// keys, and saves it. The column dialogs call this after an accepted change, so both
        /// layouts are written even when only one grid changed.
        /// </summary>
        public override void SaveUserSettings()
        {
            base.SaveUserSettings();

            OdinViewUserConfiguration config = OdinViewUserConfiguration.Load();

            config.StoreView("ViewOpenEnvelopes", fEnvelopeGrid);
            config.StoreView("ViewOpenEnvelopesJobs", fJobGrid);
            config.Save();
        }

        #endregion

        #region InitializeView

        /// <summary>
        /// True when the connected database version is neither of the two listed ones. It chooses
        /// between the single Free action and the Move to error, Abandon and Resubmit actions, and
        /// stays false until InitializeView runs.
        /// </summary>
        bool _exposeMoveToErrorAbandonResubmit = false;

        /// <summary>
        /// Both grids are configured from the same loaded configuration.
        /// fEnvelopeDataProviderDefinition is also what the DataProviderDefinition property
        /// returns, so it is loaded before base.InitializeView runs.
        /// </summary>
        public override void InitializeView()
        {
            OdinViewUserConfiguration config = OdinViewUserConfiguration.Load();

            #region Paging
            fEnvelopeViewSetting = config.GetView("ViewOpenEnvelopes");
            fEnvelopeDataProviderDefinition = EnvelopeController.LoadDataProviderDefintion("ViewOpenEnvelopes");
            InitializeGrid(fEnvelopeGrid, GetSqlColumns(fEnvelopeDataProviderDefinition), fEnvelopeViewSetting);
            #endregion

            #region JobView

            // use own configuration
            fJobViewSetting = config.GetView("ViewOpenEnvelopesJobs");
            fJobDataProviderDefinition = EnvelopeController.LoadDataProviderDefintion("ViewOpenEnvelopesJobs");
            InitializeGrid(fJobGrid, GetSqlColumns(fJobDataProviderDefinition), fJobViewSetting);

            #endregion

            base.InitializeView();

            _exposeMoveToErrorAbandonResubmit =
                ModuleInit.DatabaseVersion != RuntimeDatabaseVersion.Version_5_1_0_1_to_5_1_0_6 &&
                ModuleInit.DatabaseVersion != RuntimeDatabaseVersion.Version_5_0_3_0_to_5_1_0_0;

            // Separators are shown or hidden together with the items they group, so the menu never
            // shows an orphan separator.
            if (_exposeMoveToErrorAbandonResubmit)
            {
                cmiFreeEnvelope.Visible = false;
                toolStripMenuItem3.Visible = false;

                cmiMoveEnvelopeToError.Visible = true;
                cmiAbandonEnvelope.Visible = true;
                cmiResubmitEnvelope.Visible = true;
                toolStripSeparator1.Visible = true;
            }
            else
            {
                cmiFreeEnvelope.Visible = true;
                toolStripMenuItem3.Visible = true;

                cmiMoveEnvelopeToError.Visible = false;
                cmiAbandonEnvelope.Visible = false;
                cmiResubmitEnvelope.Visible = false;
                toolStripSeparator1.Visible = false;
            }
        }

        #endregion

        #region IxleRenDesignTimeHostObject DataProviderDefinition

        /// <summary>
        /// The base class sees only the envelope provider definition; the job definition is used
        /// only within this class.
        /// </summary>
        protected override IxleRenDesignTimeHostObject DataProviderDefinition
        {
            get { return fEnvelopeDataProviderDefinition; }
        }
        #endregion

        #region ConditionChanged

        /// <summary>
        /// Nulls both cached request infos so the next load rebuilds them with the new condition
        /// and RequestParameters, forgets the chosen envelope, and empties the envelope and job
        /// grids. The error grid is left as it is.
        /// </summary>
        protected override void ConditionChanged()
        {
            base.ConditionChanged();
            fEnvelopeDataRequestInfo = null;
            fJobDataRequestInfo = null;
            fCurrentEnvelopeId = string.Empty;

            fEnvelopeGrid.Rows.Clear();
            ClearJobGrid();
        }
        #endregion

        #region ViewInfo

        /// <summary>
        /// Loads the envelope request info on demand and builds the info list from it. A load
        /// failure is traced and leaves the cache null, so this call falls back to base.GetViewInfo
        /// and the next call tries again; without a selected condition the base result is returned
        /// as well.
        /// </summary>
        protected override List<GenericPair<string, string>> GetViewInfo()
        {
            IxleRenDesignTimeObject condition = SelectedCondition;

            if (condition != null)
            {
                using (CommonCursor.WaitCursor)
                {
                    if (this.fEnvelopeDataRequestInfo == null)
                    {
                        try
                        {
                            fEnvelopeDataRequestInfo = EnvelopeController.LoadDataRequestInfo("ViewOpenEnvelopes", condition.ObjectName, RequestParameters);
                        }
                        catch (Exception e)
                        {
                            EnvelopeController.OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, 1, SR.ErrorLoadDataRequestInfo("ViewOpenEnvelopes", condition.ObjectName, e.Message));
                            fEnvelopeDataRequestInfo = null;
                        }
                    }

                    if (fEnvelopeDataRequestInfo != null)
                    {
                        return FillInfo(fEnvelopeDataRequestInfo, "ViewOpenEnvelopes", condition.ObjectName);
                    }
                }
            }

            return base.GetViewInfo();
        }
        #endregion

        #region UpdatePage

        /// <summary>
        /// Reloads the current envelope page and, if an envelope's jobs were showing, reloads those
        /// jobs too. The id still matches, so the cached job request is reused. The Refresh menu
        /// item and every envelope action end here.
        /// </summary>
        public override void UpdatePage()
        {
            base.UpdatePage();

            PopulateEnvelopeGrid();

            if (!string.IsNullOrEmpty(fCurrentEnvelopeId))
                PopulateJobGrid(fCurrentEnvelopeId);
        }

        #endregion

        #region GotoNextPage

        /// <summary>
        /// Advances the page counter and loads that page. If loading throws, the counter is stepped
        /// back and the exception is dropped; PopulateEnvelopeGrid has already traced it.
        /// fCurrentEnvelopeId is cleared before the load and the job grid is cleared afterwards, so
        /// no jobs remain shown in either case.
        /// </summary>
        public override void GotoNextPage()
        {
            base.GotoNextPage();
            try
            {
                fCurrentEnvelopeId = string.Empty;

                PopulateEnvelopeGrid();
            }
            catch (Exception) { base.GotoPreviousPage(); }

            ClearJobGrid();
        }
        #endregion

        #region GotoPreviousPage

        /// <summary>
        /// Mirror of GotoNextPage: steps back a page and, if loading throws, steps forward again to
        /// restore the counter.
        /// </summary>
        public override void GotoPreviousPage()
        {
            base.GotoPreviousPage();
            try
            {
                fCurrentEnvelopeId = string.Empty;

                PopulateEnvelopeGrid();
            }
            catch (Exception) { base.GotoNextPage(); }

            ClearJobGrid();
        }
        #endregion

        #region SetColumnCaption

        private void SetColumnCaption()
        {
            gridColumnStackId.HeaderText = SR.StackId;
            gridColumnErrorMsg.HeaderText = SR.ErrorMsg;
        }
        #endregion

        #region ClearJobGrid

        /// <summary>
        /// Empties the job rows and caption but keeps fJobDataRequestInfo. PopulateJobGrid still
        /// rebuilds it when the requested id differs from fCurrentEnvelopeId, and ConditionChanged
        /// and the paging methods clear that id.
        /// </summary>
        private void ClearJobGrid()
        {
            fJobGrid.Rows.Clear();
            fJobGridCaption.Text = string.Empty;
        }
        #endregion
        #region PopulateEnvelopeGrid

        /// <summary>
        /// Loads the current page for the selected condition into the envelope grid and sets the
        /// paging flags. Unlike GetViewInfo, a failure to build the request info is not caught
        /// locally: every exception is traced and rethrown so the paging methods can roll back
        /// their page counter.
        /// </summary>
        private void PopulateEnvelopeGrid()
        {
            try
            {
                IxleRenDesignTimeObject condition = SelectedCondition;

                if (condition != null)
                {
                    using (CommonCursor.WaitCursor)
                    {
                        if (fEnvelopeDataRequestInfo == null)
                        {
                            fEnvelopeDataRequestInfo = EnvelopeController.LoadDataRequestInfo("ViewOpenEnvelopes", condition.ObjectName, RequestParameters);
                        }

                        if (fEnvelopeDataRequestInfo != null)
                        {
                            DataTable envelopes = EnvelopeController.LoadData(fEnvelopeDataRequestInfo, CurrentPage).Tables[0];

                            // calculate if data is available for page, if the last rows was read, and save for paging
                            DataFoundForCurrentPage = envelopes.Rows.Count > 0 ? true : false;
                            // With RowsPerPage 50, a page of 50 rows leaves IsLastPage false, 37
                            // rows sets it true, and 0 rows sets it true while
                            // DataFoundForCurrentPage becomes false.
                            IsLastPage = envelopes.Rows.Count < fEnvelopeDataRequestInfo.RowsPerPage;

                            PopulateGrid(fEnvelopeGrid, envelopes, GridDataObjects.GridDataRowType.Envelope);
                            EnableControls(true);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                EnvelopeController.OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, OdinViewErrorConstant.LoadData, SR.ErrorLoadData(e.Message));
                throw;
            }
        }
        #endregion

        #region PopulateJobGrid

        /// <summary>
        /// populate job information for a selected envelope
        /// </summary>
        private void PopulateJobGrid(string envelopeId)
        {
            try
            {
                using (IxleRen.Common.Forms.CommonCursor.WaitCursor)
                {
                    // The request info is rebuilt when none is cached or the id differs, ignoring
                    // case. The id is passed as parameter "ID" under condition "default".
                    if (fJobDataRequestInfo == null || string.Compare(fCurrentEnvelopeId, envelopeId, true) != 0)
                    {
                        Dictionary<string, string> parameters = new Dictionary<string, string>();
                        parameters.Add("ID", envelopeId);
                        fJobDataRequestInfo = EnvelopeController.LoadDataRequestInfo("ViewOpenEnvelopesJobs", "default", parameters);
                    }

                    if (fJobDataRequestInfo != null)
                    {
                        // Jobs are always read from page 1 of the job request.
                        DataTable jobs = EnvelopeController.LoadData(fJobDataRequestInfo, 1).Tables[0];
                        PopulateGrid(fJobGrid, jobs, GridDataObjects.GridDataRowType.Job);
                        fJobGridCaption.Text = SR.JobsOfEnvelope(envelopeId, jobs.Rows.Count);
						// The id is recorded only once the grid and caption are filled, so
						// UpdatePage reloads only an envelope whose jobs were loaded.
						fCurrentEnvelopeId = envelopeId;
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are traced and not rethrown, unlike PopulateEnvelopeGrid, so a failed
                // job load leaves the grid's previous contents in place.
                EnvelopeController.OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, OdinViewErrorConstant.LoadData, SR.ErrorLoadData(e.Message));
            }
        }

        #endregion

        #region PopulateSelectedEnvelopeJobs

        /// <summary>
        /// Acts only when exactly one envelope is selected; zero or several selections do nothing.
        /// The id is formatted with the invariant culture so the request parameter does not depend
        /// on the user's locale.
        /// </summary>
        private void PopulateSelectedEnvelopeJobs()
        {
            Divelements.SandGrid.SelectedElementCollection seletected = fEnvelopeGrid.SelectedElements;

            if (seletected.Count == 1)
            {
                GridDataObjects.EnvelopeGridDataRow row = seletected[0] as GridDataObjects.EnvelopeGridDataRow;
                PopulateJobGrid(row.Id.ToString(CultureInfo.InvariantCulture));
            }
        }
        #endregion

        #region fEnvelopeGrid_DoubleClick
        private void fEnvelopeGrid_DoubleClick(object sender, EventArgs e)
        {
            PopulateSelectedEnvelopeJobs();
        }
        #endregion
        #region ClearErrors

        private void ClearErrors()
        {
            gridError.Rows.Clear();
        }
        #endregion

        #region PopulateErrors

        /// <summary>
        /// Replaces the error grid with one row per failed DataRow, keyed by the text of its ODE_ID
        /// column. It then opens the error panel and checks the Show errors item so the menu
        /// matches. Layout is suspended for the bulk add and resumed in finally even if reading a
        /// row throws.
        /// </summary>
        private void PopulateErrors(Dictionary<DataRow, string> errors)
        {
            try
            {
                gridError.SuspendLayout();

                ClearErrors();

                foreach (KeyValuePair<DataRow, string> item in errors)
                {
                    GridDataObjects.ErrorGridDataRow row = new GridDataObjects.ErrorGridDataRow(item.Key["ODE_ID"].ToString(), item.Key, item.Value);
                    gridError.Rows.Add(row);
                }

                cmiShowErrors.Checked = true;
                splitContainer1.Panel2Collapsed = false;
            }
            finally
            {
                gridError.ResumeLayout();
            }
        }

        #endregion

        #region FindAndSelectRow

        /// <summary>
        /// find a row with the given envelope id in the grid and select it
        /// </summary>
        /// <param name="showMessage">true to show a warning message if the row is not found, otherwise no message is shown. use false for test purpose.</param>
        private bool FindAndSelectRow(long envId, bool showMessage)
        {
            // Only the rows of the current page are searched, and the first row with a matching id
            // is selected. An envelope that is not on the loaded page returns false and, when
            // showMessage is set, shows the warning.
            bool found = false;

            foreach (GridDataObjects.EnvelopeGridDataRow row in fEnvelopeGrid.Rows)
            {
                found = (row.Id == envId);
                if (found)
                {
                    fEnvelopeGrid.SelectElement(row);
                    break;
                }
            }

            if (!found && showMessage)
            {
                MessageBox.Show(SR.WarningEnvelopeNotFound(envId), SR.TitleEnvelopeSelect);
            }

            return found;
        }

        #endregion

        #region ShowXpsOfSelectedJob

        /// <summary>
        /// Uses the first selected job. An XPS is shown only for Completed jobs or states whose
        /// numeric value is at least Abort, and only when a rendition file name is set.
        /// contextMenuJobs_Opening repeats this test, so the two must change together.
        /// </summary>
        private void ShowXpsOfSelectedJob()
        {
            if (fJobGrid.SelectedElementCount > 0)
            {
                using (IxleRen.Common.Forms.CommonCursor.WaitCursor)
                {
                    GridDataObjects.JobGridDataRow row = (GridDataObjects.JobGridDataRow)fJobGrid.SelectedElements[0];

                    // for completed and aborted jobs a xps is available
                    if (((row.JobState == OdinJobState.Completed) || (int)row.JobState >= (int)OdinJobState.Abort) && !string.IsNullOrEmpty(row.RenditionFileName))
                    {
                        EnvelopeController.ShowXps(row.Id, true, row.RenditionFileName);
                    }
                }
            }
        }

        #endregion

        #region fJobGrid_DoubleClick

        private void fJobGrid_DoubleClick(object sender, System.EventArgs e)
        {
            ShowXpsOfSelectedJob();
        }
        #endregion

        #region gridError_RowActivated

        /// <summary>
        /// Activating an error row parses its id text as a long and selects the matching envelope,
        /// warning if it is absent. Text that does not parse is ignored.
        /// </summary>
        private void gridError_RowActivated(object sender, Divelements.SandGrid.GridRowEventArgs e)
        {
            GridDataObjects.ErrorGridDataRow errorRow = e.Row as GridDataObjects.ErrorGridDataRow;
            if (errorRow != null)
            {
                long envId = 0;
                if (long.TryParse(errorRow.Id, out envId))
                {
                    FindAndSelectRow(envId, true);
                }
            }
        }

        #endregion

        #region UpdateActions

        /// <summary>
        /// Runs each time the envelope menu opens. No selection disables every action. Several
        /// selections enable Free, Abandon and Resubmit without checking status, and disable Show
        /// jobs and Move to error. One selection enables Show jobs and Free, Move to error only for
        /// Complete, and Abandon and Resubmit only for Error. Visibility, set in InitializeView, is
        /// separate from this.
        /// </summary>
        private void UpdateActions()
        {
            int selectedCount = fEnvelopeGrid.SelectedElementCount;
            bool multipleSelection = (selectedCount > 1);

            cmiShowJobs.Enabled = false;
            cmiFreeEnvelope.Enabled = false;

            // PopulateErrors can open the panel on its own, so the check mark is resynced from the
            // panel on each opening.
            cmiShowErrors.Checked = !splitContainer1.Panel2Collapsed;

            cmiMoveEnvelopeToError.Enabled = false;
            cmiAbandonEnvelope.Enabled = false;
            cmiResubmitEnvelope.Enabled = false;

            if (selectedCount == 0)
            {
                cmiShowJobs.Enabled = false;
                cmiFreeEnvelope.Enabled = false;
                cmiMoveEnvelopeToError.Enabled = false;
                cmiAbandonEnvelope.Enabled = false;
                cmiResubmitEnvelope.Enabled = false;
            }
            else if (multipleSelection)
            {
                cmiShowJobs.Enabled = false;
                cmiFreeEnvelope.Enabled = true;
                cmiMoveEnvelopeToError.Enabled = false;
                cmiAbandonEnvelope.Enabled = true;
                cmiResubmitEnvelope.Enabled = true;
            }
            else
            {
                GridDataObjects.EnvelopeGridDataRow row = (GridDataObjects.EnvelopeGridDataRow)fEnvelopeGrid.SelectedElements[0];

                cmiShowJobs.Enabled = true;
                cmiFreeEnvelope.Enabled = true;

                cmiMoveEnvelopeToError.Enabled = (row.ItemStatus == ItemStatus.Complete);
                cmiAbandonEnvelope.Enabled = (row.ItemStatus == ItemStatus.Error);
                cmiResubmitEnvelope.Enabled = (row.ItemStatus == ItemStatus.Error);
            }
        }

        #endregion

        #region contextMenuEnvelope_Opening

        private void contextMenuEnvelope_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            UpdateActions();
        }
        #endregion

        #region cmiSelectAll_Click

        private void cmiSelectAll_Click(object sender, System.EventArgs e)
        {
            fEnvelopeGrid.SelectAll();
        }
        #endregion

        #region cmiRefresh_Click

        private void cmiRefresh_Click(object sender, System.EventArgs e)
        {
            UpdatePage();
        }
        #endregion

        #region cmiShowJobs_Click

        private void cmiShowJobs_Click(object sender, System.EventArgs e)
        {
            PopulateSelectedEnvelopeJobs();
        }
        #endregion

        #region cmiFreeEnvelope_Click

        /// <summary>
        /// The selected rows are collected before asking, and the question is singular or plural by
        /// selection count. Choosing No does nothing. Choosing Yes frees the rows, lists any
        /// per-row failures in the error grid, and reloads the page.
        /// </summary>
        private void cmiFreeEnvelope_Click(object sender, System.EventArgs e)
        {
            DataRow[] datarowsToFree = GetSelectedDataRows(fEnvelopeGrid);

            if (MessageBox.Show(fEnvelopeGrid.SelectedElementCount > 1 ? SR.QuestionEnvelopesFree : SR.QuestionEnvelopeFree,
                                SR.TitleEnvelopeFree, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                Dictionary<DataRow, string> errors = EnvelopeController.FreeEnvelopes(datarowsToFree);

                if (errors.Count > 0)
                {
                    PopulateErrors(errors);
                }

                UpdatePage();
            }
        }
        #endregion

        #region cmiMoveEnvelopeToError_Click

        /// <summary>
        /// Runs without a confirmation, unlike Free. Failures are listed and the page is reloaded
        /// whether or not any occurred.
        /// </summary>
        private void cmiMoveEnvelopeToError_Click(object sender, EventArgs e)
        {
            DataRow[] datarowsToProcess = GetSelectedDataRows(fEnvelopeGrid);
            Dictionary<DataRow, string> errors = EnvelopeController.MoveEnvelopeToError(datarowsToProcess);

            if (errors.Count > 0)
                PopulateErrors(errors);

            UpdatePage();

        }
        #endregion

        #region cmiAbandonEnvelope_Click

        /// <summary>
        /// Same flow as Move to error, using the controller's abandon action.
        /// </summary>
        private void cmiAbandonEnvelope_Click(object sender, EventArgs e)
        {
            DataRow[] datarowsToProcess = GetSelectedDataRows(fEnvelopeGrid);
            Dictionary<DataRow, string> errors = EnvelopeController.AbandonEnvelope(datarowsToProcess);

            if (errors.Count > 0)
                PopulateErrors(errors);

            UpdatePage();
        }

        #endregion

        #region cmiResubmitEnvelope_Click

        /// <summary>
        /// Same flow as Move to error, using the controller's resubmit action.
        /// </summary>
        private void cmiResubmitEnvelope_Click(object sender, EventArgs e)
        {
            DataRow[] datarowsToProcess = GetSelectedDataRows(fEnvelopeGrid);
            Dictionary<DataRow, string> errors = EnvelopeController.ResubmitEnvelope(datarowsToProcess);

            if (errors.Count > 0)
                PopulateErrors(errors);

            UpdatePage();
        }

        #endregion

        #region cmiSelectColumns_Click

        /// <summary>
        /// An accepted column dialog saves the layouts of both grids through SaveUserSettings;
        /// Cancel leaves them unsaved.
        /// </summary>
        private void cmiSelectColumnsEnvelope_Click(object sender, System.EventArgs e)
        {
            using (ViewGridColumnDialog dialog = new ViewGridColumnDialog())
            {
                if (dialog.ShowDialog(fEnvelopeGrid, fEnvelopeViewSetting) == DialogResult.OK)
                    SaveUserSettings();
            }
        }

        private void cmiSelectColumnsJobs_Click(object sender, System.EventArgs e)
        {
            using (ViewGridColumnDialog dialog = new ViewGridColumnDialog())
            {
                if (dialog.ShowDialog(fJobGrid, fJobViewSetting) == DialogResult.OK)
                    SaveUserSettings();
            }
        }

        #endregion

        #region cmiMultiColumnSort_Click

        /// <summary>
        /// On OK, applies the chosen columns and directions to the loaded rows and keeps the
        /// dialog's result so the dialog reopens with it. On Cancel, the sort and the stored state
        /// are left unchanged.
        /// </summary>
        private void cmiMultiColumnSortEnvelopes_Click(object sender, EventArgs e)
        {
            using (ViewGridSortColumnsDialog dialog = new ViewGridSortColumnsDialog())
            {
                if (dialog.ShowDialog(fEnvelopeGrid, fEnvelopeColumnsAndSortDirection) == DialogResult.OK)
                {
                    fEnvelopeGrid.Rows.SetSort(dialog.SortColumns, dialog.SortDirection);
                    fEnvelopeColumnsAndSortDirection = dialog.ColumnsAndSortDirection;
                }
            }
        }

        private void cmiMultiColumnSortJobs_Click(object sender, EventArgs e)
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
        #endregion

        #region contextMenuJobs_Opening

        /// <summary>
        /// Applies the same state test as ShowXpsOfSelectedJob, so Show XPS is enabled exactly when
        /// that method would open a file.
        /// </summary>
        private void contextMenuJobs_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (fJobGrid.SelectedElementCount > 0)
            {
                GridDataObjects.JobGridDataRow row = (GridDataObjects.JobGridDataRow)fJobGrid.SelectedElements[0];

                // for completed and aborted jobs a xps is available
                cmiShowXps.Enabled = ((row.JobState == OdinJobState.Completed) || (int)row.JobState >= (int)OdinJobState.Abort) && !string.IsNullOrEmpty(row.RenditionFileName);
            }
            else
            {
                cmiShowXps.Enabled = false;
            }

        }
        #endregion
        #region cmiShowXps_Click

        private void cmiShowXps_Click(object sender, System.EventArgs e)
        {
            ShowXpsOfSelectedJob();
        }
        #endregion
        #region cmiShowErrors_Click
        /// <summary>
        /// Toggles the check mark and makes the error panel match it; the panel starts collapsed
        /// from the designer settings.
        /// </summary>
        private void cmiShowErrors_Click(object sender, EventArgs e)
        {
            cmiShowErrors.Checked = !cmiShowErrors.Checked;
            splitContainer1.Panel2Collapsed = !cmiShowErrors.Checked;
        }

        #endregion

        #region Controller

        /// <summary>
        /// Casts the base Controller, so a controller of any other type throws InvalidCastException
        /// on first use.
        /// </summary>
        public EnvelopeController EnvelopeController
        {
            get { return (EnvelopeController)Controller; }
        }
        #endregion
    }
    #endregion
}
