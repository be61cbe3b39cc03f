/*
 * Shows communication records for the selected condition in a paged grid, and lets the user
 * resubmit them, move them to error or abandon them from a context menu. InitializeView reads the
 * saved grid layout and the data provider definition and builds the grid columns; SaveUserSettings
 * writes the layout back. The data request info is loaded on first use, both for the grid and for
 * the HTML preview, and kept in a field until the condition changes, which clears it and the grid.
 * The paging methods move the page through the base class and then reload it, stepping back if
 * loading throws. Each menu action splits the selection by status, warns about rows it leaves out,
 * sends the rest to the controller and reloads the page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using IxleRen.Common.Components;
using IxleRen.Common.Foundation;
using IxleRen.Common.Forms;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Odin.OdinViews.GridDataObjects;
using IxleRen.Odin.Types;
using Divelements.SandGrid;
using Divelements.SandGrid.Rendering;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace IxleRen.Odin.OdinViews.WorkItems
{
    [SmartPart]
    public class CommunicationView : AbstractOdinView
    {
        #region Class Data
        /// <summary>
        /// Loaded once in InitializeView; it supplies the grid's SQL columns and is returned by the
        /// DataProviderDefinition override.
        /// </summary>
        private IxleRenDesignTimeHostObject fCommunicationDataProviderDefinition;
        /// <summary>
        /// The user's saved grid settings for "ViewCommunication", used only when the grid is first
        /// built.
        /// </summary>
        private OdinView fCommunicationViewSetting;
        /// <summary>
        /// Cached request info shared by PopulateCommunicationGrid and GetViewInfo. Null means it
        /// is not loaded yet or the last load failed. ConditionChanged resets it so that it is
        /// rebuilt for the new condition's ObjectName.
        /// </summary>
        private DataRequestInfo fCommunicationDataRequestInfo;
        #endregion

        #region Constructors
        public CommunicationView()
        {
            InitializeComponent();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// The settings and definition must be loaded before InitializeGrid, because the columns
        /// come from the definition; the base initialization runs last.
        /// </summary>
        public override void InitializeView()
        {
            OdinViewUserConfiguration userConfig = OdinViewUserConfiguration.Load();
            fCommunicationViewSetting = userConfig.GetView("ViewCommunication");
            fCommunicationDataProviderDefinition = CommunicationController.LoadDataProviderDefintion("ViewCommunication");
            InitializeGrid(fCommunicationGrid, GetSqlColumns(fCommunicationDataProviderDefinition), fCommunicationViewSetting);
            base.InitializeView();
        }

        /// <summary>
        /// Stores the current grid layout under the same "ViewCommunication" key that
        /// InitializeView reads.
        /// </summary>
        public override void SaveUserSettings()
        {
            base.SaveUserSettings();
            OdinViewUserConfiguration userConfig = OdinViewUserConfiguration.Load();
            userConfig.StoreView("ViewCommunication", fCommunicationGrid);
            userConfig.Save();
        }

        public CommunicationController CommunicationController
        {
            get
            {
                // A direct cast, so it throws InvalidCastException if the assigned controller is
                // of another type.
                return (CommunicationController)Controller;
            }
        }

        protected override IxleRenDesignTimeHostObject DataProviderDefinition
        {
            get
            {
                return fCommunicationDataProviderDefinition;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Returns without doing anything when no condition is selected. Otherwise it loads the
        /// request info if needed, fetches the current page and fills the grid.
        /// </summary>
        private void PopulateCommunicationGrid()
        {
            try
            {
                IxleRenDesignTimeObject currentCondition = SelectedCondition;
                if (currentCondition == null)
                {
                    return;
                }

                using (CommonCursor.WaitCursor)
                {
                    if (fCommunicationDataRequestInfo == null)
                    {
                        // A failed load is traced and leaves the field null, so the grid is left
                        // as it is and the next call tries again.
                        try
                        {
                            fCommunicationDataRequestInfo = CommunicationController.LoadDataRequestInfo("ViewCommunication",
                                currentCondition.ObjectName, RequestParameters);
                        }
                        catch (Exception e)
                        {
                            CommunicationController.OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, (int)EventID.GeneralError, SR.ErrorLoadDataRequestInfo("ViewCommunication", currentCondition.ObjectName, e.Message));
                            fCommunicationDataRequestInfo = null;
                        }
                    }

                    if (fCommunicationDataRequestInfo != null)
                    {
                        // Fetches only CurrentPage, which the paging overrides have already moved,
                        // and uses the first table of the result.
                        DataTable communicationTable = CommunicationController.LoadData(fCommunicationDataRequestInfo, CurrentPage).Tables[0];

                        DataFoundForCurrentPage = communicationTable.Rows.Count == 0 ? false : true;
                        // With RowsPerPage 50, a page of 37 rows is marked last. A full page of 50
                        // is not marked last, even when no rows follow; the next page then comes
                        // back empty and DataFoundForCurrentPage turns false.
                        IsLastPage = communicationTable.Rows.Count < fCommunicationDataRequestInfo.RowsPerPage;
                        PopulateGrid(fCommunicationGrid, communicationTable, GridDataRowType.Communication);

                        EnableControls(true);
                    }
                }
            }
            catch (Exception e)
            {
                CommunicationController.OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, (int)EventID.GeneralError, SR.ErrorLoadData(e.Message));
                // Rethrown after tracing so that the paging handlers can undo their page change.
                throw;
            }
        }

        private List<CommunicationGridDataRow> GetDataRowsfromGrid()
        {
            // Cast throws if any selected element is not a CommunicationGridDataRow; the
            // menu-opening handler uses OfType instead.
            return fCommunicationGrid.SelectedElements.Cast<CommunicationGridDataRow>().ToList();
        }

        /// <summary>
        /// Resubmit applies only to Failed rows.
        /// </summary>
        private static bool EligibleForResubmit(CommunicationGridDataRow row)
        {
            if (row == null)
            {
                throw new ArgumentNullException("row");
            }

            return row.ItemStatus == ItemStatus.Failed;
        }

        /// <summary>
        /// Backs the "Move Communication to Error" item; only rows in Processing qualify.
        /// </summary>
        private static bool EligibleForReset(CommunicationGridDataRow row)
        {
            if (row == null)
            {
                throw new ArgumentNullException("row");
            }

            return row.ItemStatus == ItemStatus.Processing;
        }

        /// <summary>
        /// Same rule as resubmit: only Failed rows can be abandoned.
        /// </summary>
        private static bool EligibleForAbandon(CommunicationGridDataRow row)
        {
            if (row == null)
            {
                throw new ArgumentNullException("row");
            }

            return row.ItemStatus == ItemStatus.Failed;
        }

        /// <summary>
        /// The message gives the total selected count, the count left out and their Ids joined by
        /// commas. It is shown in a modal box and then traced as a warning with the same text.
        /// </summary>
        private void DisplayActionInformation(IReadOnlyCollection<CommunicationGridDataRow> lstLeftOutRecords, int originalNumberOfRecords)
        {
            var lstIds = String.Join(",", lstLeftOutRecords.Select(x => x.Id).ToList());
            string message = SR.CommunicationActionWarningPopUp(originalNumberOfRecords.ToString(CultureInfo.InvariantCulture), lstLeftOutRecords.Count.ToString()) + Environment.NewLine + SR.CommunicationActionWarning(lstIds) + Environment.NewLine + SR.CommunicationActionReason;

            MessageBox.Show(message, SR.MenuTitleCommunicationView, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            CommunicationController.OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Warning, (int)EventID.GeneralInfo, message);
        }
        #endregion

        #region Event Handlers

        protected override void ConditionChanged()
        {
            base.ConditionChanged();
            // Clearing the cache forces the next population to load request info for the new
            // condition; the rows are cleared so data from the old condition is not left on
            // screen.
            fCommunicationDataRequestInfo = null;
            fCommunicationGrid.Rows.Clear();
        }

        public override void GotoNextPage()
        {
            // The base call advances the page first, so that the reload reads the new CurrentPage.
            // On failure, base.GotoPreviousPage restores the page without reloading, and the
            // exception, already traced, is swallowed.
            base.GotoNextPage();
            try
            {
                PopulateCommunicationGrid();
            }
            catch (Exception)
            {
                base.GotoPreviousPage();
            }
        }

        public override void GotoPreviousPage()
        {
            // Mirror of GotoNextPage: the page moves back first, and the base forward step undoes
            // it if the reload fails.
            base.GotoPreviousPage();
            try
            {
                PopulateCommunicationGrid();
            }
            catch (Exception)
            {
                base.GotoNextPage();
            }

        }

        public override void UpdatePage()
        {
            base.UpdatePage();
            // Unlike the paging methods, this lets load exceptions propagate to the caller. Every
            // menu action and Refresh end here.
            PopulateCommunicationGrid();
        }
        #endregion

        #region "HTML Preview"
        /// <summary>
        /// Loads request info in the same lazy way as the grid. It falls back to the base info when
        /// there is no condition or the load fails.
        /// </summary>
        protected override List<GenericPair<string, string>> GetViewInfo()
        {
            var currentCondition = SelectedCondition;
            if (currentCondition != null)
            {
                using (CommonCursor.WaitCursor)
                {
                    if (fCommunicationDataRequestInfo == null)
                    {
                        try
                        {
                            fCommunicationDataRequestInfo = CommunicationController.LoadDataRequestInfo("ViewCommunication", currentCondition.ObjectName, RequestParameters);
                        }
                        catch (Exception e)
                        {
                            CommunicationController.OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, (int)EventID.GeneralError, SR.ErrorLoadDataRequestInfo("ViewCommunication", currentCondition.ObjectName, e.Message));
                            fCommunicationDataRequestInfo = null;
                        }
                    }

                    if (fCommunicationDataRequestInfo != null)
                    {
                        return FillInfo(fCommunicationDataRequestInfo, "ViewCommunication", currentCondition.ObjectName);
                    }
                }
            }

            return base.GetViewInfo();
        }
        #endregion

        #region ToolStrip Methods
        private void contextMenuCommunication_Opening(object sender, CancelEventArgs e)
        {
            // Sets which items are enabled from the current selection before the menu shows;
            // Refresh is enabled in every shown case.
            var selectedCount = fCommunicationGrid.SelectedElementCount;

            switch (selectedCount)
            {
                case 0:
                    cmiResubmit.Enabled = false;
                    cmiSetToError.Enabled = false;
                    cmiAbandon.Enabled = false;
                    cmiRefresh.Enabled = true;
                    break;
                case 1:
                    var selectedItem =
                        (CommunicationGridDataRow)fCommunicationGrid.SelectedElements[0];
                    cmiResubmit.Enabled = EligibleForResubmit(selectedItem);
                    cmiSetToError.Enabled = EligibleForReset(selectedItem);
                    cmiAbandon.Enabled = EligibleForAbandon(selectedItem);
                    cmiRefresh.Enabled = true;
                    break;
                default:
                    if (fCommunicationGrid.SelectedElementCount > 1)
                    {
                        cmiResubmit.Enabled = false;
                        cmiSetToError.Enabled = false;
                        cmiAbandon.Enabled = false;

                        // Enable if any of the selected items is in an eligible state.
                        foreach (var row in fCommunicationGrid.SelectedElements.OfType<CommunicationGridDataRow>())
                        {
                            cmiResubmit.Enabled = cmiResubmit.Enabled || EligibleForResubmit(row);
                            cmiSetToError.Enabled = cmiSetToError.Enabled || EligibleForReset(row);
                            cmiAbandon.Enabled = cmiAbandon.Enabled || EligibleForAbandon(row);
                            // Stops early once all three are enabled. For example, a first Failed
                            // row turns on Resubmit and Abandon, and scanning goes on until a
                            // Processing row turns on Move to Error.
                            if (cmiResubmit.Enabled && cmiSetToError.Enabled && cmiAbandon.Enabled)
                            {
                                break;
                            }
                        }
                        cmiRefresh.Enabled = true;
                    }
                    break;
            }
        }

        private void cmiResubmit_Click(object sender, EventArgs e)
        {
            var grdData = GetDataRowsfromGrid();

            // The lookup groups rows under true and false. For example, with 5 selected and 3
            // Failed, a warning reports 5 selected and 2 left out with their Ids, the 3 are
            // resubmitted, and then the page reloads. With an empty selection neither key exists,
            // so only the reload happens.
            var availableRecords = grdData.ToLookup(EligibleForResubmit);
            if (availableRecords.Contains(false))
            {
                List<CommunicationGridDataRow> lstLeftOutRecords = availableRecords[false].ToList();
                DisplayActionInformation(lstLeftOutRecords, grdData.Count);
            }

            if (availableRecords.Contains(true))
            {
                CommunicationController.ResubmitCommunications(availableRecords[true]);
            }

            UpdatePage();

        }

        private void cmiSetToError_Click(object sender, EventArgs e)
        {
            var grdData = GetDataRowsfromGrid();

            // Same split as resubmit; only rows in Processing go to SetToErrorCommunications.
            var availableRecords = grdData.ToLookup(EligibleForReset);
            if (availableRecords.Contains(false))
            {
                List<CommunicationGridDataRow> lstLeftOutRecords = availableRecords[false].ToList();
                DisplayActionInformation(lstLeftOutRecords, grdData.Count);
            }

            if (availableRecords.Contains(true))
            {
                CommunicationController.SetToErrorCommunications(availableRecords[true]);
            }

            UpdatePage();

        }

        private void cmiAbandon_Click(object sender, EventArgs e)
        {
            var grdData = GetDataRowsfromGrid();

            // Same split; only Failed rows go to AbandonCommunications.
            var availableRecords = grdData.ToLookup(EligibleForAbandon);
            if (availableRecords.Contains(false))
            {
                List<CommunicationGridDataRow> lstLeftOutRecords = availableRecords[false].ToList();
                DisplayActionInformation(lstLeftOutRecords, grdData.Count);
            }

            if (availableRecords.Contains(true))
            {
                CommunicationController.AbandonCommunications(availableRecords[true]);
            }

            UpdatePage();

        }

        /// <summary>
        /// Also reachable through the F5 shortcut set on the item in InitializeComponent.
        /// </summary>
        private void cmiRefresh_Click(object sender, EventArgs e)
        {
            UpdatePage();
        }
        #endregion
        /// <summary>
        /// Disposes the designer container, which owns the context menu, before the base disposal.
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
        /// Builds the layout: the grid fills the top panel of a horizontal split container whose
        /// bottom panel is collapsed, and the context menu is attached to the grid with its Opening
        /// and Click handlers wired.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            Divelements.SandGrid.Rendering.WindowsXPRenderer sandGridRenderer2 = new Divelements.SandGrid.Rendering.WindowsXPRenderer();
            splitContainerMain = new SplitContainer();
            fCommunicationGrid = new SandGridEx();
            contextMenuCommunication = new ContextMenuStrip(components);
            cmiResubmit = new ToolStripMenuItem();
            cmiSetToError = new ToolStripMenuItem();
            cmiAbandon = new ToolStripMenuItem();
            cmiRefresh = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            ((ISupportInitialize)(splitContainerMain)).BeginInit();
            splitContainerMain.Panel1.SuspendLayout();
            splitContainerMain.SuspendLayout();
            contextMenuCommunication.SuspendLayout();
            SuspendLayout();
            // 
            // splitContainerMain
            // 
            splitContainerMain.Dock = DockStyle.Fill;
            splitContainerMain.Location = new System.Drawing.Point(0, 0);
            splitContainerMain.Name = "splitContainerMain";
            splitContainerMain.Orientation = Orientation.Horizontal;
            // 
            // splitContainerMain.Panel1
            // 
            splitContainerMain.Panel1.Controls.Add(fCommunicationGrid);
            splitContainerMain.Panel2Collapsed = true;
            splitContainerMain.Size = new System.Drawing.Size(725, 364);
            splitContainerMain.SplitterDistance = 241;
            splitContainerMain.TabIndex = 0;
            // 
            // fCommunicationGrid
            // 
            fCommunicationGrid.ContextMenuStrip = contextMenuCommunication;
            fCommunicationGrid.Dock = DockStyle.Fill;
            fCommunicationGrid.Location = new System.Drawing.Point(0, 0);
            fCommunicationGrid.Name = "fCommunicationGrid";
            fCommunicationGrid.Renderer = sandGridRenderer2;
            fCommunicationGrid.RowHighlightType = RowHighlightType.Full;
            fCommunicationGrid.SelectedCell = null;
            fCommunicationGrid.Size = new System.Drawing.Size(725, 364);
            fCommunicationGrid.TabIndex = 4;
            // 
            // contextMenuCommunication
            // 
            contextMenuCommunication.Items.AddRange(new ToolStripItem[] { cmiResubmit, cmiSetToError, cmiAbandon, toolStripSeparator1, cmiRefresh });
            contextMenuCommunication.Name = "contextMenuCommunication";
            contextMenuCommunication.Size = new System.Drawing.Size(237, 120);
            contextMenuCommunication.Opening += contextMenuCommunication_Opening;
            // 
            // cmiResubmit
            // 
            cmiResubmit.Name = "cmiResubmit";
            cmiResubmit.Size = new System.Drawing.Size(236, 22);
            cmiResubmit.Text = "Resubmit Communication";
            cmiResubmit.Click += cmiResubmit_Click;
            // 
            // cmiSetToError
            // 
            cmiSetToError.Name = "cmiSetToError";
            cmiSetToError.Size = new System.Drawing.Size(236, 22);
            cmiSetToError.Text = "Move Communication to Error";
            cmiSetToError.Click += cmiSetToError_Click;
            // 
            // cmiAbandon
            // 
            cmiAbandon.Name = "cmiAbandon";
            cmiAbandon.Size = new System.Drawing.Size(236, 22);
            cmiAbandon.Text = "Abandon Communication";
            cmiAbandon.Click += cmiAbandon_Click;
            // 
            // cmiRefresh
            // 
            cmiRefresh.Name = "cmiRefresh";
            cmiRefresh.ShortcutKeys = Keys.F5;
            cmiRefresh.Size = new System.Drawing.Size(236, 22);
            cmiRefresh.Text = "Refresh";
            cmiRefresh.Click += cmiRefresh_Click;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(233, 6);
            // 
            // CommunicationView
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(splitContainerMain);
            Name = "CommunicationView";
            splitContainerMain.Panel1.ResumeLayout(false);
            ((ISupportInitialize)(splitContainerMain)).EndInit();
            splitContainerMain.ResumeLayout(false);
            contextMenuCommunication.ResumeLayout(false);
            ResumeLayout(false);

        }

        private SplitContainer splitContainerMain;
        /// <summary>
        /// Selected elements are cast to CommunicationGridDataRow by the menu code, so the grid's
        /// rows are expected to be of that type.
        /// </summary>
        private SandGridEx fCommunicationGrid;
        private System.ComponentModel.IContainer components;
        private ContextMenuStrip contextMenuCommunication;
        private ToolStripMenuItem cmiResubmit;
        private ToolStripMenuItem cmiSetToError;
        private ToolStripMenuItem cmiAbandon;
        private ToolStripMenuItem cmiRefresh;
        private ToolStripSeparator toolStripSeparator1;
    }
}
