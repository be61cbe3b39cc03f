/*
 * A docked view that shows the request summary, one page at a time, in a grid, with the grid
 * layout saved between sessions. InitializeView loads the saved layout and the data provider
 * definition under the key "ViewRequestSummary", then builds the grid columns from that
 * definition. Paging and refresh calls change the page number in the base class and then reload
 * the grid through PopulateRequestGrid. The request info for the selected condition is loaded on
 * first use and kept in a field that both PopulateRequestGrid and GetViewInfo read;
 * ConditionChanged clears it. If reloading fails while paging, the page number is moved back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Divelements.SandGrid;
using Microsoft.Practices.CompositeUI.SmartParts;
using IxleRen.Common.Components;
using IxleRen.Common.Foundation;
using IxleRen.Common.Forms;
using IxleRen.Common.Resources;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Odin.OdinViews.GridDataObjects;
using IxleRen.Odin.Stream;
using IxleRen.Odin.Types;

namespace IxleRen.Odin.OdinViews.WorkItems
{
    [SmartPart]
    public class RequestSummaryView : AbstractOdinView
    {
        /// <summary>
        /// Loaded in InitializeView and null before it runs; supplies the SQL columns for the grid
        /// and is what the DataProviderDefinition override returns.
        /// </summary>
        private IxleRenDesignTimeHostObject fRequestSummaryDataProviderDefinition;

        /// <summary>
        /// Request info for the selected condition, loaded on first use by PopulateRequestGrid or
        /// GetViewInfo. It stays null after a failed load, so the next call tries again, and
        /// ConditionChanged resets it so the new condition is used.
        /// </summary>
        private DataRequestInfo fRequestSummaryDataRequestInfo;

        /// <summary>
        /// Saved layout for the grid, passed to InitializeGrid.
        /// </summary>
        private OdinView fRequestSummaryViewSetting;

        private Dictionary<GridColumn, ListSortDirection> fRequestSummaryColumnsAndSortDirection;

        private IContainer components;

        private SplitContainer splitContainerMain;

        private SandGridEx fRequestSummaryGrid;

        private SandGridEx gridError;

        private ContextMenuStrip contextMenuRequest;
        private ContextMenuStrip contextMenuError;
        private ToolStripMenuItem cmiRefresh;

        // ReSharper disable once UnusedMember.Global

        #region pulic

        public RequestSummaryView()
        {
            InitializeComponent();
            SetColumnCaption();
            fRequestSummaryColumnsAndSortDirection = new Dictionary<GridColumn, ListSortDirection>();
        }

        /// <summary>
        /// Stores the grid layout under the same key that InitializeView reads, so column settings
        /// carry over to the next session.
        /// </summary>
        public override void SaveUserSettings()
        {
            base.SaveUserSettings();
            var odinViewUserConfiguration = OdinViewUserConfiguration.Load();
            odinViewUserConfiguration.StoreView("ViewRequestSummary", fRequestSummaryGrid);

            odinViewUserConfiguration.Save();
        }

        /// <summary>
        /// The definition must be loaded before InitializeGrid, because the grid columns come from
        /// it; the base class is initialized last.
        /// </summary>
        public override void InitializeView()
        {
            var odinViewUserConfiguration = OdinViewUserConfiguration.Load();
            fRequestSummaryViewSetting = odinViewUserConfiguration.GetView("ViewRequestSummary");
            fRequestSummaryDataProviderDefinition = RequestSummaryController.LoadDataProviderDefintion("ViewRequestSummary");
            InitializeGrid(fRequestSummaryGrid, GetSqlColumns(fRequestSummaryDataProviderDefinition), fRequestSummaryViewSetting);
            base.InitializeView();
        }

        #endregion

        private void SetColumnCaption()
        {
        }

        /// <summary>
        /// Leaves the grid unchanged when no condition is selected or the request info cannot be
        /// loaded; that load failure is only traced. Errors from loading or filling the data are
        /// traced and rethrown, so the paging methods can restore the previous page.
        /// </summary>
        private void PopulateRequestGrid()
            {
                try
                {
                    var selectedCondition = SelectedCondition;
                    if (selectedCondition != null)
                    {
                        using (CommonCursor.WaitCursor)
                        {
                            if (fRequestSummaryDataRequestInfo == null)
                            {
                                try
                                {
                                    fRequestSummaryDataRequestInfo = RequestSummaryController.LoadDataRequestInfo("ViewRequestSummary", selectedCondition.ObjectName, RequestParameters);
                                }
                                catch (Exception ex)
                                {
                                    RequestSummaryController.OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, (int)TraceEventId.RequestSummaryViewException, SR.ErrorLoadDataRequestInfo("ViewRequestSummary", selectedCondition.ObjectName, ex.Message));
                                    fRequestSummaryDataRequestInfo = null;
                                }
                            }

                            if (fRequestSummaryDataRequestInfo != null)
                            {
                                var dataTable = RequestSummaryController.LoadData(fRequestSummaryDataRequestInfo, CurrentPage).Tables[0];
                            
                                // If RowsPerPage is 50, a page of 50 rows is not the last page and
                                // a page of 37 is. An empty page sets DataFoundForCurrentPage to
                                // false and IsLastPage to true.
                                DataFoundForCurrentPage = dataTable.Rows.Count != 0;
                                IsLastPage  = dataTable.Rows.Count < fRequestSummaryDataRequestInfo.RowsPerPage;
                                PopulateGrid(fRequestSummaryGrid, dataTable, GridDataRowType.RequestSummary);
                                EnableControls(true);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    RequestSummaryController.OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, (int)TraceEventId.RequestSummaryViewException, SR.ErrorLoadData(ex.Message));
                    throw;
                }
            }

        /// <summary>
        /// The cast throws InvalidCastException if any selected element is not a
        /// RequestSummaryGridDataRow.
        /// </summary>
        private List<RequestSummaryGridDataRow> GetDataRowsfromGrid()
        {
            return fRequestSummaryGrid.SelectedElements.Cast<RequestSummaryGridDataRow>().ToList();
        }

        #region Properties

        public RequestSummaryController RequestSummaryController
        {
            // Casts the base Controller on each access and throws if it is another type.
            get { return (RequestSummaryController)Controller; }
        }

        // ReSharper disable once RedundantOverridenMember
        protected override IxleRenDesignTimeHostObject DataProviderDefinition
        {
            get { return fRequestSummaryDataProviderDefinition; }
        }

        #endregion


        #region Overrides


        protected override void ConditionChanged()
        {
            base.ConditionChanged();
            // Clearing the cached info forces the next load to use the new condition's object
            // name; the rows are cleared so no data from the old condition stays visible.
            fRequestSummaryDataRequestInfo = null;
            fRequestSummaryGrid.Rows.Clear();
        }

        /// <summary>
        /// Uses the same on-demand load of the request info as PopulateRequestGrid, and falls back
        /// to the base info when no condition is selected or the load fails.
        /// </summary>
        protected override List<GenericPair<string, string>> GetViewInfo()
        {
            var selectedCondition = SelectedCondition;
            if (selectedCondition != null)
            {
                using (CommonCursor.WaitCursor)
                {
                    if (fRequestSummaryDataRequestInfo == null)
                    {
                        try
                        {
                            fRequestSummaryDataRequestInfo = RequestSummaryController.LoadDataRequestInfo("ViewRequestSummary", selectedCondition.ObjectName, RequestParameters);
                        }
                        catch (Exception ex)
                        {
                            RequestSummaryController.OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, (int)TraceEventId.RequestSummaryViewException, SR.ErrorLoadDataRequestInfo("ViewRequestSummary", selectedCondition.ObjectName, ex.Message));
                            fRequestSummaryDataRequestInfo = null;
                        }
                    }
                    if (fRequestSummaryDataRequestInfo != null)
                    {
                        return FillInfo(fRequestSummaryDataRequestInfo, "ViewRequestSummary", selectedCondition.ObjectName);
                    }
                }
            }
            return base.GetViewInfo();
        }

        #endregion


        #region Forward

        /// <summary>
        /// The base class advances the page before the grid is filled. If filling fails, the
        /// opposite base move puts the page number back, and the error, already traced, is not
        /// passed on.
        /// </summary>
        public override void GotoNextPage()
        {
            base.GotoNextPage();
            try
            {
                PopulateRequestGrid();
            }
            catch (Exception)
            {
                base.GotoPreviousPage();
            }

        }

        /// <summary>
        /// Mirrors GotoNextPage: the page moves back first and moves forward again if filling
        /// fails.
        /// </summary>
        public override void GotoPreviousPage()
        {
            base.GotoPreviousPage();
            try
            {
                PopulateRequestGrid();
            }
            catch (Exception)
            {
                base.GotoNextPage();
            }
        }

        /// <summary>
        /// Reloads the current page without moving it; unlike paging, an error here reaches the
        /// caller.
        /// </summary>
        public override void UpdatePage()
        {
            base.UpdatePage();
            PopulateRequestGrid();
        }

        #endregion

        /// <summary>
        /// Refresh from the context menu reloads the current page.
        /// </summary>
        private void toolStripMenuItemRefresh_Click(object sender, EventArgs e)
        {
            UpdatePage();
        }

        private void contextMenuCorrespondence_Opening(object sender, CancelEventArgs e)
        {
            // Runs each time the request menu opens and enables Refresh.
            cmiRefresh.Enabled = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the split layout with the request grid in the top panel and the error grid in the
        /// bottom panel. Panel2Collapsed is set to true, so the error grid starts hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RequestSummaryView));
            Divelements.SandGrid.Rendering.WindowsXPRenderer windowsXPRenderer1 = new Divelements.SandGrid.Rendering.WindowsXPRenderer();
            Divelements.SandGrid.Rendering.WindowsXPRenderer windowsXPRenderer2 = new Divelements.SandGrid.Rendering.WindowsXPRenderer();
            this.splitContainerMain = new System.Windows.Forms.SplitContainer();
            this.fRequestSummaryGrid = new IxleRen.Common.Components.SandGridEx();
            this.contextMenuRequest = new System.Windows.Forms.ContextMenuStrip(this.components);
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
            this.splitContainerMain.Panel1.Controls.Add(this.fRequestSummaryGrid);
            //
            // splitContainerMain.Panel2
            //
            this.splitContainerMain.Panel2.Controls.Add(this.gridError);
            this.splitContainerMain.Panel2Collapsed = true;
            //
            // fRequestSummaryGrid
            //
            this.fRequestSummaryGrid.ContextMenuStrip = this.contextMenuRequest;
            resources.ApplyResources(this.fRequestSummaryGrid, "fRequestSummaryGrid");
            this.fRequestSummaryGrid.Name = "fRequestSummaryGrid";
            this.fRequestSummaryGrid.Renderer = windowsXPRenderer1;
            this.fRequestSummaryGrid.RowHighlightType = Divelements.SandGrid.RowHighlightType.SingleRow;
            this.fRequestSummaryGrid.SelectedCell = null;
            //
            // contextMenuRequest
            //
            this.contextMenuRequest.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiRefresh});
            this.contextMenuRequest.Name = "contextMenuCorrespondence";
            resources.ApplyResources(this.contextMenuRequest, "contextMenuRequest");
            this.contextMenuRequest.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuCorrespondence_Opening);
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
            this.gridError.Renderer = windowsXPRenderer2;
            this.gridError.RowHighlightType = Divelements.SandGrid.RowHighlightType.SingleRow;
            this.gridError.SelectedCell = null;
            //
            // contextMenuError
            //
            this.contextMenuError.Name = "contextMenuError";
            resources.ApplyResources(this.contextMenuError, "contextMenuError");
            //
            // $this
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerMain);
            this.Name = "RequestSummaryView";
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).EndInit();
            this.splitContainerMain.ResumeLayout(false);
            this.contextMenuRequest.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
