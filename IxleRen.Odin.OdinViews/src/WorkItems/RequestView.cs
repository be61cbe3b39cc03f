using System;
using System.Collections.Generic;
using System.ComponentModel; // IContainer, CancelEventArgs, 
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Divelements.SandGrid;
using Divelements.SandGrid.Rendering;
using IxleRen.Common.Components;
using IxleRen.Common.Foundation;
using IxleRen.Common.Forms;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Odin.OdinViews.GridDataObjects;
using Environment = System.Environment;

namespace IxleRen.Odin.OdinViews.WorkItems
{   
    /// <summary>
    /// Represents the view control for Request cases.
    /// </summary>
    [Microsoft.Practices.CompositeUI.SmartParts.SmartPart]
    public class RequestView : AbstractOdinView
    {
        #region fields
        /// <summary>
        /// Data provider definition to retrieve request data.
        /// </summary>
        private IxleRenDesignTimeHostObject fRequestDataProviderDefinition;

        /// <summary>
        /// Gets request data. 
        /// </summary>
        private DataRequestInfo fRequestDataRequestInfo;

        /// <summary>
        /// Contains information on how to display request data.
        /// </summary>
        private Odin.Types.OdinView fRequestViewSetting;

        /// <summary>
        /// Contains column and sort direction specified by user clicking on column caption.
        /// </summary>
        private Dictionary<GridColumn, ListSortDirection> fRequestColumnsAndSortDirection;
        #endregion fields

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestView"/> class.
        /// </summary>
        public RequestView()
        {
            InitializeComponent();

            // Column captions are set after InitializeComponent has created the grid.
            SetColumnCaption();

            // The sort dictionary starts empty for each new view.
            this.fRequestColumnsAndSortDirection = new Dictionary<GridColumn, ListSortDirection>();
        }

        /// <summary>
        /// Called when this user control is to be saved.
        /// </summary>
        public override void SaveUserSettings()
        {
            // Base settings are saved first, and then the grid layout for this view.
            base.SaveUserSettings();

            // The configuration is loaded fresh, updated and saved, so settings other views stored
            // in it are kept. The "ViewRequest" key must match the one InitializeView reads back.
            OdinViewUserConfiguration aPreference = OdinViewUserConfiguration.Load();
            aPreference.StoreView("ViewRequest", this.fRequestGrid);
            aPreference.Save();
        }

        /// <summary>
        /// Initializes the view.
        /// </summary>
        public override void InitializeView()
        {
            // The saved layout is read before the grid is built, so InitializeGrid can apply the
            // user's columns.
            OdinViewUserConfiguration aPreference = OdinViewUserConfiguration.Load();
            this.fRequestViewSetting = aPreference.GetView("ViewRequest");

            // The data provider definition must be loaded before InitializeGrid, because the grid
            // columns come from its SQL columns.
            this.fRequestDataProviderDefinition = this.RequestController.LoadDataProviderDefintion("ViewRequest");

            // Initialize the grid
            InitializeGrid(this.fRequestGrid, this.GetSqlColumns(this.fRequestDataProviderDefinition), this.fRequestViewSetting);

            // The base initialization runs last, after the grid and the provider definition exist.
            base.InitializeView();
        }

        #region methods

        #region private methods

        /// <summary>
        /// Hook for setting request grid column captions outside the designer; no captions are set.
        /// </summary>
        private void SetColumnCaption()
        {
        }

        /// <summary>
        /// Fetch request data and fill grid.
        /// </summary>
        private void PopulateRequestGrid()
        {
            // Exceptions from loading page data are traced and then rethrown, so the paging
            // methods can step the page counter back. A failure to load the request info is only
            // traced and leaves the grid as it was.
            try
            {
                IxleRenDesignTimeObject aSelectedCondition = this.SelectedCondition;
                if (aSelectedCondition != null)
                {
                    using (CommonCursor.WaitCursor)
                    {
                        // The request info is cached across pages and reused by GetViewInfo.
                        // ConditionChanged clears it, so it is rebuilt for the new condition.
                        if (this.fRequestDataRequestInfo == null)
                        {
                            // Get data retrieval information
                            try
                            {
                                this.fRequestDataRequestInfo =
                                    this.RequestController.LoadDataRequestInfo(
                                        "ViewRequest", aSelectedCondition.ObjectName, this.RequestParameters);
                            }
                            catch (Exception aErr)
                            {
                                this.RequestController.OdinViewWorkItem.ViewTraceSource.TraceEvent(
                                    TraceEventType.Error,
                                    1,
                                    SR.ErrorLoadDataRequestInfo("ViewRequest", aSelectedCondition.ObjectName, aErr.Message));

                                // Leaving the field null means the next refresh or page change
                                // tries the load again, instead of keeping a failed result.
                                this.fRequestDataRequestInfo = null;
                            }
                        }

                        if (this.fRequestDataRequestInfo != null)
                        {
                            // Load data for the current page
                            DataTable aResultTable = this.RequestController.LoadData(
                                this.fRequestDataRequestInfo, this.CurrentPage).Tables[0];

                            // Determine if data was found for the current page
                            this.DataFoundForCurrentPage = aResultTable.Rows.Count != 0;

                            // Determine if this is last page
                            this.IsLastPage = aResultTable.Rows.Count < this.fRequestDataRequestInfo.RowsPerPage;

                            // send it in for population
                            PopulateGrid(this.fRequestGrid, aResultTable, GridDataRowType.Request);

                            // Controls are enabled only after a page has loaded. If there is no
                            // condition or no request info, their state is not changed.
                            EnableControls(true);
                        }
                    }
                }
            }
            catch (Exception aErr)
            {
                this.RequestController.OdinViewWorkItem.ViewTraceSource.TraceEvent(
                    TraceEventType.Error,
                    OdinViewErrorConstant.LoadData,
                    SR.ErrorLoadData(aErr.Message));
                throw;
            }
        }

        /// <summary>
        /// Retirns the selected rows in the grid
        /// </summary>
        /// <returns>List containing the selected rows</returns>
        private List<RequestGridDataRow> GetDataRowsfromGrid()
        {
            // Cast expects every selected element to be a RequestGridDataRow and throws otherwise.
            // The context menu check uses OfType, which skips other element types instead.
            return this.fRequestGrid.SelectedElements.Cast<RequestGridDataRow>().ToList();
        }

        /// <summary>
        /// Does the data row meet the requirement to be resubmitted
        /// </summary>
        /// <param name="row">DataRow to test</param>
        /// <returns>True or False</returns>
        private static bool EligibleForResubmit(RequestGridDataRow row)
        {
            // Null rows are rejected rather than treated as ineligible. The callers only pass rows
            // taken from the grid selection.
            if (row == null)
            {
                throw new ArgumentNullException("row");
            }

            // Only rows in Error status can be resubmitted.
            return row.ItemStatus == ItemStatus.Error;
        }

        /// <summary>
        /// Does the data row meet the requirement to be marked as error
        /// </summary>
        /// <param name="row">DataRow to test</param>
        /// <returns>True or False</returns>
        private static bool EligibleForReset(RequestGridDataRow row)
        {
            if (row == null)
            {
                throw new ArgumentNullException("row");
            }

            // Only rows in Ready status can be marked as error.
            return row.ItemStatus == ItemStatus.Ready;
        }

        /// <summary>
        /// Does the data row meet the requirement to be absondend
        /// </summary>
        /// <param name="row">DataRow to test</param>
        /// <returns>True or False</returns>
        private static bool EligibleForAbandon(RequestGridDataRow row)
        {
            if (row == null)
            {
                throw new ArgumentNullException("row");
            }

            // Only rows in Error status can be abandoned.
            return row.ItemStatus == ItemStatus.Error;
        }

        /// <summary>
        /// Displays a information to the user that all the selected records were not processed
        /// </summary>
        /// <param name="lstLeftOutRecords">Selected records that will not be processed by this action</param>
        /// <param name="originalNumberOfRecords">Original numer of selected records</param>
        private void DisplayActionInformation(IReadOnlyCollection<RequestGridDataRow> lstLeftOutRecords, int originalNumberOfRecords)
        {
            // Ids are joined with commas and no spaces, for example "17,42".
            string strLeftOutRecords = string.Join(",", lstLeftOutRecords.Select(x => x.Id).ToList());              

            // The first argument is the total number of selected rows, not the number processed.
            // With 5 selected and 2 left out, the message reports 5 and 2.
            string leftOutRecordsMsg = SR.RequestActionWarningPopUp(originalNumberOfRecords.ToString(CultureInfo.InvariantCulture), lstLeftOutRecords.Count.ToString())
                                       + Environment.NewLine + SR.RequestActionWarning(strLeftOutRecords)
                                       + Environment.NewLine + SR.RequestActionReason;

            MessageBox.Show(leftOutRecordsMsg,
                SR.MenuTitleRequestView,
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

            // The same text is logged as a warning with event id 2 after the dialog is closed, so
            // ineligible selections can be traced later.
            this.RequestController.OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Warning, 2, leftOutRecordsMsg);
        }
        #endregion

        #region properties
        /// <summary>
        /// Gets appropriate controller for request view.
        /// </summary>
        public RequestController RequestController
        {
            get
            {
                // The cast assumes this view is always given a RequestController. Any other
                // controller type throws InvalidCastException here.
                return (RequestController)this.Controller;
            }
        }

        /// <summary>
        /// Gets a data provider definition used in this view.
        /// </summary>
        protected override IxleRenDesignTimeHostObject DataProviderDefinition
        {
            get
            {
                return this.fRequestDataProviderDefinition;
            }
        }
        #endregion properties
        #endregion methods

        #region overriden methods
        /// <summary>
        /// Called when an condition (request input selection) is changed by user.
        /// </summary>
        protected override void ConditionChanged()
        {
            // Dropping the cached request info makes the next load build it again for the newly
            // chosen condition. Clearing the rows keeps data from the old condition from staying
            // on screen.
            base.ConditionChanged();

            // Clear all contents
            this.fRequestDataRequestInfo = null;
            this.fRequestGrid.Rows.Clear();
        }

        /// <summary>
        /// Gets current view name and description.
        /// </summary>
        /// <returns>Current view name and description.</returns>
        protected override List<GenericPair<string, string>> GetViewInfo()
        {
            // This shares the cached request info with PopulateRequestGrid. A load failure here is
            // traced, and the base's empty info is returned.
            IxleRenDesignTimeObject aSelectedCondition = this.SelectedCondition;
            if (aSelectedCondition != null)
            {
                using (CommonCursor.WaitCursor)
                {
                    if (this.fRequestDataRequestInfo == null)
                    {
                        // Get data retrieval information
                        try
                        {
                            this.fRequestDataRequestInfo =
                                this.RequestController.LoadDataRequestInfo(
                                    "ViewRequest", aSelectedCondition.ObjectName, this.RequestParameters);
                        }
                        catch (Exception aErr)
                        {
                            this.RequestController.OdinViewWorkItem.ViewTraceSource.TraceEvent(
                                TraceEventType.Error,
                                1,
                                SR.ErrorLoadDataRequestInfo("ViewRequest", aSelectedCondition.ObjectName, aErr.Message));

                            this.fRequestDataRequestInfo = null;
                        }
                    }

                    if (this.fRequestDataRequestInfo != null)
                    {
                        // Using information from data retrieval
                        return FillInfo(this.fRequestDataRequestInfo, "ViewRequest", aSelectedCondition.ObjectName);
                    }
                }
            }

            // Otherwise, return empty information
            return base.GetViewInfo();
        }

        /// <summary>
        /// Called when user click on next page to iterate.
        /// </summary>
        public override void GotoNextPage()
        {
            // The page counter moves before the data is fetched, because PopulateRequestGrid loads
            // whichever page is current. If the load throws, the counter is moved back so it
            // matches the rows still shown. The error has already been traced.
            base.GotoNextPage();

            try
            {
                this.PopulateRequestGrid();
            }
            catch (Exception)
            {
                // The exception is not rethrown. The user stays on the previous page and its grid
                // contents are kept.
                base.GotoPreviousPage();
            }
        }

        /// <summary>
        /// Called when user click on previous page to iterate.
        /// </summary>
        public override void GotoPreviousPage()
        {
            // This mirrors GotoNextPage: step back, load, and step forward again if the load
            // fails.
            base.GotoPreviousPage();

            try
            {
                this.PopulateRequestGrid();
            }
            catch (Exception)
            {
                base.GotoNextPage();
            }
        }

        /// <summary>
        /// Refreshesh the grid
        /// </summary>
        public override void UpdatePage()
        {
            base.UpdatePage();
            // The base update runs before the reload, and the reload uses whatever page is current
            // at that point.
            this.PopulateRequestGrid();
        }

        /// <summary>
        /// Called when user click on refresh from context menu.
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Event Args</param>
        private void toolStripMenuItemRefresh_Click(object sender, EventArgs e)
        {
            // Refresh reloads the current page without changing it.
            this.UpdatePage();
        }

        /// <summary>
        /// Called when right-mouse-button is clicked in the request grid.
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Event Args</param>
        private void contextMenuCorrespondence_Opening(object sender, CancelEventArgs e)
        {
            int selectedRows = this.fRequestGrid.SelectedElementCount;

            switch (selectedRows)
            {
                // With nothing selected, only refresh can be used.
                case 0:
                    // No Rows selected
                    this.cmiResubmit.Enabled = false;
                    this.cmiSetToError.Enabled = false;
                    this.cmiAbandon.Enabled = false;
                    this.cmiRefresh.Enabled = true;
                    break;

                // A single row enables exactly the actions its status allows.
                case 1:
                    // One Row Selected Enable or Disable based on if we can process
                    var currentRow = (RequestGridDataRow)this.fRequestGrid.SelectedElements[0];
                    this.cmiResubmit.Enabled = EligibleForResubmit(currentRow);
                    this.cmiSetToError.Enabled = EligibleForReset(currentRow);
                    this.cmiAbandon.Enabled = EligibleForAbandon(currentRow);
                    this.cmiRefresh.Enabled = true;
                    break;

                default:
                    // More than one row selected, enable if we have a valid row
                    if (this.fRequestGrid.SelectedElementCount > 1)
                    {
                        this.cmiResubmit.Enabled = false;
                        this.cmiSetToError.Enabled = false;
                        this.cmiAbandon.Enabled = false;

                        // With several rows, an action is enabled if at least one row is eligible.
                        // The click handlers then warn about the rest. The loop stops early once
                        // all three actions are on, because no further row can change anything.
                        foreach (RequestGridDataRow sr in this.fRequestGrid.SelectedElements.OfType<RequestGridDataRow>())
                        {
                            this.cmiResubmit.Enabled = this.cmiResubmit.Enabled || EligibleForResubmit(sr);
                            this.cmiSetToError.Enabled = this.cmiSetToError.Enabled || EligibleForReset(sr);
                            this.cmiAbandon.Enabled = this.cmiAbandon.Enabled || EligibleForAbandon(sr);

                            if (this.cmiResubmit.Enabled && this.cmiSetToError.Enabled && this.cmiAbandon.Enabled)
                            {
                                break;
                            }
                        }

                        this.cmiRefresh.Enabled = true;
                    }

                    break;
            }
        }

        /// <summary>
        /// Called when Resubmit button is clicked on request grid.
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Event Args</param>
        private void cmiResubmit_Click(object sender, EventArgs e)
        {
            var lstSelectedRows = this.GetDataRowsfromGrid();
            // The lookup splits the selection into eligible (true) and ineligible (false) rows.
            // Contains guards each group, so an empty group leads to neither a warning nor a
            // controller call.
            var lstLookup = lstSelectedRows.ToLookup(EligibleForResubmit);

            // There are some rows that could not be processed so throw up warning
            if (lstLookup.Contains(false))
            {
                var lstLeftOutRows = lstLookup[false].ToList();
                // The warning dialog is modal and comes before the action, so the eligible rows
                // are processed only after the user closes it. For example, 5 selected rows with 2
                // ineligible gives a warning that names those 2 ids, and the other 3 are
                // resubmitted.
                this.DisplayActionInformation(lstLeftOutRows, lstSelectedRows.Count);
            }

            // Resubmit valid rows
            if (lstLookup.Contains(true))
            {
                this.RequestController.ResubmitRequests(lstLookup[true]);
            }

            // The current page is reloaded even when nothing was eligible, so the grid shows the
            // statuses the controller has just written.
            this.UpdatePage();
        }

        /// <summary>
        /// Called when Mark as Error button is clicked on request grid.
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Event Args</param>
        private void cmiSetToError_Click(object sender, EventArgs e)
        {
            var lstSelectedRows = this.GetDataRowsfromGrid();
            // Only Ready rows can be marked as error. Every other status ends up in the warning
            // list.
            var lstLookup = lstSelectedRows.ToLookup(EligibleForReset);

            // There are some rows that could not be processed so throw up warning
            if (lstLookup.Contains(false))
            {
                var lstLeftOutRows = lstLookup[false].ToList();
                this.DisplayActionInformation(lstLeftOutRows, lstSelectedRows.Count);
            }

            // Mark valid rows as error
            if (lstLookup.Contains(true))
            {
                this.RequestController.SetToErrorRequests(lstLookup[true]);
            }

            // The reload shows the rows that moved from Ready to Error.
            this.UpdatePage();
        }

        /// <summary>
        /// Called when Abandon button is clicked on request grid.
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Event Args</param>
        private void cmiAbandon_Click(object sender, EventArgs e)
        {
            var lstSelectedRows = this.GetDataRowsfromGrid();
            // Abandon uses the same Error-only rule as resubmit. Both menu items are therefore
            // always enabled or disabled together.
            var lstLookup = lstSelectedRows.ToLookup(EligibleForAbandon);

            // There are some rows that could not be processed so throw up warning
            if (lstLookup.Contains(false))
            {
                var lstLeftOutRows = lstLookup[false].ToList();
                this.DisplayActionInformation(lstLeftOutRows, lstSelectedRows.Count);
            }

            // Abandon valid rows
            if (lstLookup.Contains(true))
            {
                this.RequestController.AbandonRequests(lstLookup[true]);
            }

            // The reload shows the abandoned rows in their new status.
            this.UpdatePage();
        }
        #endregion overriden methods

        #region Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                // Disposing components also disposes the context menus, which were created with
                // this container.
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(RequestView));
            var windowsXpRenderer1 = new Divelements.SandGrid.Rendering.WindowsXPRenderer();
            var windowsXpRenderer2 = new Divelements.SandGrid.Rendering.WindowsXPRenderer();
            this.splitContainerMain = new System.Windows.Forms.SplitContainer();
            this.fRequestGrid = new IxleRen.Common.Components.SandGridEx();
            this.contextMenuRequest = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmiResubmit = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiSetToError = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiAbandon = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.gridError = new IxleRen.Common.Components.SandGridEx();
            this.contextMenuError = new System.Windows.Forms.ContextMenuStrip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).BeginInit();
            this.splitContainerMain.Panel1.SuspendLayout();
            this.splitContainerMain.Panel2.SuspendLayout();
            this.splitContainerMain.SuspendLayout();
            this.contextMenuRequest.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerMain
            // 
            resources.ApplyResources(this.splitContainerMain, "splitContainerMain");
            this.splitContainerMain.Name = "splitContainerMain";
            // 
            // splitContainerMain.Panel1
            // 
            this.splitContainerMain.Panel1.Controls.Add(this.fRequestGrid);
            // 
            // splitContainerMain.Panel2
            // 
            this.splitContainerMain.Panel2.Controls.Add(this.gridError);
            this.splitContainerMain.Panel2Collapsed = true;
            // 
            // fRequestGrid
            // 
            this.fRequestGrid.ContextMenuStrip = this.contextMenuRequest;
            resources.ApplyResources(this.fRequestGrid, "fRequestGrid");
            this.fRequestGrid.Name = "fRequestGrid";
            this.fRequestGrid.Renderer = (Divelements.SandGrid.Rendering.ISandGridRenderer)(windowsXpRenderer1);
            this.fRequestGrid.RowHighlightType = Divelements.SandGrid.RowHighlightType.CurrentCell;
            this.fRequestGrid.SelectedCell = null;
            // 
            // contextMenuRequest
            // 
            this.contextMenuRequest.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiResubmit,
            this.cmiSetToError,
            this.cmiAbandon,
            this.toolStripSeparator1,
            this.cmiRefresh});
            this.contextMenuRequest.Name = "contextMenuCorrespondence";
            resources.ApplyResources(this.contextMenuRequest, "contextMenuRequest");
            this.contextMenuRequest.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuCorrespondence_Opening);
            // 
            // cmiResubmit
            // 
            this.cmiResubmit.Name = "cmiResubmit";
            resources.ApplyResources(this.cmiResubmit, "cmiResubmit");
            this.cmiResubmit.Click += new System.EventHandler(this.cmiResubmit_Click);
            // 
            // cmiSetToError
            // 
            this.cmiSetToError.Name = "cmiSetToError";
            resources.ApplyResources(this.cmiSetToError, "cmiSetToError");
            this.cmiSetToError.Click += new System.EventHandler(this.cmiSetToError_Click);
            // 
            // cmiAbandon
            // 
            this.cmiAbandon.Name = "cmiAbandon";
            resources.ApplyResources(this.cmiAbandon, "cmiAbandon");
            this.cmiAbandon.Click += new System.EventHandler(this.cmiAbandon_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // cmiRefresh
            // 
            this.cmiRefresh.Name = "cmiRefresh";
            resources.ApplyResources(this.cmiRefresh, "cmiRefresh");
            this.cmiRefresh.Click += new System.EventHandler(this.toolStripMenuItemRefresh_Click);
            // 
            // gridError
            // 
            this.gridError.ContextMenuStrip = this.contextMenuError;
            resources.ApplyResources(this.gridError, "gridError");
            this.gridError.Name = "gridError";
            this.gridError.Renderer = (Divelements.SandGrid.Rendering.ISandGridRenderer)(windowsXpRenderer2);
            this.gridError.RowHighlightType = Divelements.SandGrid.RowHighlightType.CurrentCell;
            this.gridError.SelectedCell = null;
            // 
            // contextMenuError
            // 
            this.contextMenuError.Name = "contextMenuError";
            resources.ApplyResources(this.contextMenuError, "contextMenuError");
            // 
            // RequestView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerMain);
            this.Name = "RequestView";
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).EndInit();
            this.splitContainerMain.ResumeLayout(false);
            this.contextMenuRequest.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code

        /// <summary>
        /// Required designer fields.
        /// </summary>
        private IContainer components;
        private SplitContainer splitContainerMain;
        private SandGridEx fRequestGrid;
        private SandGridEx gridError;
        private ContextMenuStrip contextMenuRequest;
        private ContextMenuStrip contextMenuError;
        private ToolStripMenuItem cmiResubmit;
        private ToolStripMenuItem cmiRefresh;
        private ToolStripMenuItem cmiSetToError;
        private ToolStripMenuItem cmiAbandon;
        private ToolStripSeparator toolStripSeparator1;

        #endregion Designer generated code
}
}
