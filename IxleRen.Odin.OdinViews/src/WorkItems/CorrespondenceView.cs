/*
 * Shows the correspondence items that belong to the selected condition as one page at a time in a
 * grid, and lets the user resubmit, set to error or abandon the selected items from a context
 * menu. InitializeView loads the saved grid layout and the data provider definition before the
 * grid is built. A data request info is cached per condition: PopulateCorrespondenceGrid and
 * GetViewInfo load it lazily, and ConditionChanged clears it. The paging overrides move the page
 * counter and then reload, and step back if the reload fails. Each action splits the selection by
 * item status, warns about rows it skips, sends the rest to the controller and then reloads the
 * page.
 */
namespace IxleRen.Odin.OdinViews.WorkItems {
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using Divelements.SandGrid;
	using Divelements.SandGrid.Rendering;
	using Divelements.SandGrid.Specialized;
	using Microsoft.Practices.CompositeUI.SmartParts;
	using IxleRen.Common.Types;
	using IxleRen.Odin.Types;
	using IxleRen.Odin.OdinViews.GridDataObjects;
	using System.Data;
	using IxleRen.Common.Forms;
	using IxleRen.Common.Foundation;
	using System.Diagnostics;
	using IxleRen.Common.Components;
	using System.Globalization;
	using System.Linq;
	using IxleRen.Common.Utils;
	using System.ComponentModel;

	/// <summary>
	/// Marks the view as a smart part for the CompositeUI framework, so the work item can show it.
	/// </summary>
	[SmartPart]
	public class CorrespondenceView : AbstractOdinView {
		/// <summary>
		/// The f correspondence data provider definition
		/// </summary>
		private IxleRenDesignTimeHostObject fCorrespondenceDataProviderDefinition;

		/// <summary>
		/// The f correspondence data request info
		/// </summary>
		private DataRequestInfo fCorrespondenceDataRequestInfo = null;

		/// <summary>
		/// The f correspondence view setting
		/// </summary>
		private OdinView fCorrespondenceViewSetting;

		/// <summary>
		/// The f correspondence columns and sort direction
		/// </summary>
		private Dictionary<GridColumn, ListSortDirection> fCorrespondenceColumnsAndSortDirection;

		#region Initialization

		/// <summary>
		/// Initializes a new instance of the <see cref="CorrespondenceView"/> class.
		/// </summary>
		public CorrespondenceView()
			: base() {
			this.InitializeComponent();
			this.SetColumnCaption();
			fCorrespondenceColumnsAndSortDirection = new Dictionary<GridColumn, ListSortDirection>();
		}

		/// <summary>
		/// Saves the user settings.
		/// </summary>
		public override void SaveUserSettings() {
			base.SaveUserSettings();
			// Loads the stored configuration again, overwrites the "ViewCorrespondence" entry that
			// InitializeView reads with the current grid layout, and writes it back.
			OdinViewUserConfiguration ViewUserConfiguration = OdinViewUserConfiguration.Load();
			ViewUserConfiguration.StoreView("ViewCorrespondence", fCorrespondenceGrid);
			ViewUserConfiguration.Save();
		}

		/// <summary>
		/// Initializes the view.
		/// </summary>
		public override void InitializeView() {
			OdinViewUserConfiguration ViewUserConfiguration = OdinViewUserConfiguration.Load();
			this.fCorrespondenceViewSetting = ViewUserConfiguration.GetView("ViewCorrespondence");
			this.fCorrespondenceDataProviderDefinition = this.CorrespondenceController.LoadDataProviderDefintion("ViewCorrespondence");
			// The columns come from the provider definition, and the saved setting applies the
			// user's layout to them, so both must be loaded before this call.
			this.InitializeGrid(this.fCorrespondenceGrid, this.GetSqlColumns(this.fCorrespondenceDataProviderDefinition),
				this.fCorrespondenceViewSetting);
			// The base call runs only after the grid has its columns.
			base.InitializeView();
		}

		/// <summary>
		/// Sets the column caption.
		/// </summary>
		private void SetColumnCaption() {
		}

		#endregion

		#region Populate grid

		/// <summary>
		/// Populates the correspondence grid.
		/// </summary>
		private void PopulateCorrespondenceGrid() {
			// Any failure in loading or filling is logged with the LoadData code and rethrown, so
			// GotoNextPage and GotoPreviousPage can undo their page change.
			try {
				IxleRenDesignTimeObject Condition = this.SelectedCondition;
				// With no condition selected nothing is loaded and the grid keeps its current
				// rows.
				if (Condition != null) {
					using (CommonCursor.WaitCursor) {
						// The request info is cached and loaded only when it is null, which means
						// on first use or after ConditionChanged has cleared it.
						if (this.fCorrespondenceDataRequestInfo == null) {
							try {
								this.fCorrespondenceDataRequestInfo = this.CorrespondenceController.LoadDataRequestInfo("ViewCorrespondence", Condition.ObjectName, this.RequestParameters);
							} catch (Exception ex) {
								// A failed load is logged and the cache stays null, so this call
								// loads no data and the next call tries again.
								this.CorrespondenceController.OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, 1,
									SR.ErrorLoadDataRequestInfo("ViewCorrespondence", Condition.ObjectName, ex.Message));
								this.fCorrespondenceDataRequestInfo = null;
							}

						}
						if (this.fCorrespondenceDataRequestInfo != null) {
							DataTable InputTable = this.CorrespondenceController.LoadData(this.fCorrespondenceDataRequestInfo, this.CurrentPage).Tables[0];
							// An empty table marks the current page as having no data.
							this.DataFoundForCurrentPage = (InputTable.Rows.Count == 0) ? false : true;
							// A page shorter than RowsPerPage is taken as the last one. For
							// example, with 50 rows per page, 37 rows returned marks the last
							// page. A full page of 50 does not, even if no further rows exist.
							this.IsLastPage = (InputTable.Rows.Count < this.fCorrespondenceDataRequestInfo.RowsPerPage) ? true : false;
							this.PopulateGrid(this.fCorrespondenceGrid, InputTable, GridDataRowType.Correspondence);
							this.EnableControls(true);
						}
					}
				}
			} catch (Exception ex) {
				this.CorrespondenceController.OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, OdinViewErrorConstant.LoadData, SR.ErrorLoadData(ex.Message));
				throw;
			}
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// Gets the data rows from grid.
		/// </summary>
		private List<CorrespondenceGridDataRow> GetDataRowsfromGrid() {
			// Cast, unlike the OfType used when the menu opens, throws if any selected element is
			// not a CorrespondenceGridDataRow.
			return fCorrespondenceGrid.SelectedElements.Cast<CorrespondenceGridDataRow>().ToList();
		}

		/// <summary>
		/// Eligibles for resubmit.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <exception cref="System.ArgumentNullException">row</exception>
		private static bool EligibleForResubmit(CorrespondenceGridDataRow row) {
			if (row == null) {
				throw new ArgumentNullException("row");
			}
			// Only suspended items can be resubmitted.
			return (row.ItemStatus == ItemStatus.Suspended);
		}

		/// <summary>
		/// Eligibles for reset.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <exception cref="System.ArgumentNullException">row</exception>
		private static bool EligibleForReset(CorrespondenceGridDataRow row) {
			if (row == null) {
				throw new ArgumentNullException("row");
			}
			// Only items that are in process can be set to error.
			return (row.ItemStatus == ItemStatus.InProcess);
		}

		/// <summary>
		/// Eligibles for abandon.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <exception cref="System.ArgumentNullException">row</exception>
		private static bool EligibleForAbandon(CorrespondenceGridDataRow row) {
			if (row == null) {
				throw new ArgumentNullException("row");
			}
			// This uses the same rule as EligibleForResubmit, so the Resubmit and Abandon menu
			// items are always enabled together.
			return (row.ItemStatus == ItemStatus.Suspended);
		}

		/// <summary>
		/// Displays the action information.
		/// </summary>
		/// <param name="lstLeftOutRecords">The LST left out records.</param>
		/// <param name="originalNumberOfRecords">The original number of records.</param>
		private void DisplayActionInformation(IReadOnlyCollection<CorrespondenceGridDataRow> lstLeftOutRecords, int originalNumberOfRecords) {
			// Builds a comma-separated list of the ids of the rows the action skips.
			string strLeftOutIdList = string.Join(",", lstLeftOutRecords.Select(x => x.Id).ToList());
			// The message gives the total number of selected rows, the number skipped, their ids
			// and the reason.
			string messageToDisplay = SR.CorrespondenceActionWarningPopUp(originalNumberOfRecords.ToString(CultureInfo.InvariantCulture), lstLeftOutRecords.Count.ToString())
				+ Environment.NewLine + SR.CorrespondenceActionWarning(strLeftOutIdList) + Environment.NewLine + SR.CorrespondenceActionReason;

			// The box is modal, so the action waits for the user to confirm the warning, and the
			// same text is then logged as a warning with id 2.
			MessageBox.Show(messageToDisplay, SR.MenuTitleCorrespondenceView, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			this.CorrespondenceController.OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Warning, 2, messageToDisplay);
		}
		#endregion

		#region properties
		/// <summary>
		/// Gets the controller.
		/// </summary>
		/// <value>
		/// The controller.
		/// </value>
		public CorrespondenceController CorrespondenceController {
			get {
				// The base Controller is cast to this type, so the cast throws if a different
				// controller is attached.
				return (CorrespondenceController)this.Controller;
			}
		}

		/// <summary>
		/// Gets the data provider definition.
		/// </summary>
		/// <value>
		/// The data provider definition.
		/// </value>
		protected override IxleRenDesignTimeHostObject DataProviderDefinition {
			get {
				// Returns the definition loaded in InitializeView, so it is null until that method
				// has run.
				return this.fCorrespondenceDataProviderDefinition;
			}
		}
		#endregion

		#region Overrides

		#region View Settings

		/// <summary>
		/// Conditions the changed.
		/// </summary>
		protected override void ConditionChanged() {
			base.ConditionChanged();
			// Clearing the cache forces the request info to be reloaded for the new condition, and
			// clearing the rows keeps the previous condition's data off the screen.
			this.fCorrespondenceDataRequestInfo = null;
			this.fCorrespondenceGrid.Rows.Clear();
		}

		/// <summary>
		/// Gets the view data request info.
		/// </summary>
		protected override List<GenericPair<String, String>> GetViewInfo() {
			IxleRenDesignTimeObject Condition = this.SelectedCondition;
			if (Condition != null) {
				using (CommonCursor.WaitCursor) {
					// This shares the lazy load with PopulateCorrespondenceGrid, and whichever
					// runs first fills the cache.
					if (this.fCorrespondenceDataRequestInfo == null) {
						try {
							this.fCorrespondenceDataRequestInfo = this.CorrespondenceController.LoadDataRequestInfo("ViewCorrespondence", Condition.ObjectName, this.RequestParameters);
						} catch (Exception ex) {
							this.CorrespondenceController.OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, 1,
								SR.ErrorLoadDataRequestInfo("ViewCorrespondence", Condition.ObjectName, ex.Message));
							this.fCorrespondenceDataRequestInfo = null;
						}

					}
					if (this.fCorrespondenceDataRequestInfo != null) {
						return this.FillInfo(this.fCorrespondenceDataRequestInfo, "ViewCorrespondence", Condition.ObjectName);
					}
				}
			}
			// The base result is used when no condition is selected or the request info could not
			// be loaded.
			return base.GetViewInfo();
		}

		#endregion

		#region Data Paging and Sorting

		/// <summary>
		/// Gotoes the next page.
		/// </summary>
		public override void GotoNextPage() {
			// The base call moves the page counter first, so the reload fetches the new page. If
			// the reload throws, the base (not the overridden) GotoPreviousPage restores the
			// counter without another reload, and the exception, already logged, is swallowed.
			base.GotoNextPage();
			try {
				this.PopulateCorrespondenceGrid();
			} catch (Exception) {
				base.GotoPreviousPage();
			}
		}

		/// <summary>
		/// Gotoes the previous page.
		/// </summary>
		public override void GotoPreviousPage() {
			// Mirrors GotoNextPage: the page counter moves back first and is moved forward again
			// if the reload fails.
			base.GotoPreviousPage();
			try {
				this.PopulateCorrespondenceGrid();
			} catch (Exception) {
				base.GotoNextPage();
			}
		}

		/// <summary>
		/// Updates the page.
		/// </summary>
		public override void UpdatePage() {
			base.UpdatePage();
			// Exceptions from the reload are not caught here, so they reach the refresh menu and
			// the action handlers.
			PopulateCorrespondenceGrid();
		}
		#endregion
		#endregion

		#region User interface events

		/// <summary>
		/// Handles the Click event of the toolStripMenuItemRefresh control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void toolStripMenuItemRefresh_Click(object sender, EventArgs e) {
			this.UpdatePage();
		}

		#region Context Menu

		/// <summary>
		/// Handles the Opening event of the contextMenuCorrespondence control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
		private void contextMenuCorrespondence_Opening(object sender, CancelEventArgs e) {
			var count = this.fCorrespondenceGrid.SelectedElementCount;
			// With nothing selected only Refresh is enabled. With one row each action follows that
			// row's eligibility, and with several rows an action is enabled if any row qualifies.
			switch (count) {
				case 0:
					this.cmiResubmit.Enabled = false;
					this.cmiSetToError.Enabled = false;
					this.cmiAbandon.Enabled = false;
					this.cmiRefresh.Enabled = true;
					break;
				case 1:
					var selectedElement = (CorrespondenceGridDataRow)this.fCorrespondenceGrid.SelectedElements[0];
					this.cmiResubmit.Enabled = EligibleForResubmit(selectedElement);
					this.cmiSetToError.Enabled = EligibleForReset(selectedElement);
					this.cmiAbandon.Enabled = EligibleForAbandon(selectedElement);
					this.cmiRefresh.Enabled = true;
					break;
				default:
					if (this.fCorrespondenceGrid.SelectedElementCount > 1) {
						// OfType skips any selected element that is not a correspondence row.
						var selectedElements = this.fCorrespondenceGrid.SelectedElements.OfType<CorrespondenceGridDataRow>();

						this.cmiResubmit.Enabled = false;
						this.cmiSetToError.Enabled = false;
						this.cmiAbandon.Enabled = false;

						foreach (var element in selectedElements) {
							this.cmiResubmit.Enabled = this.cmiResubmit.Enabled || EligibleForResubmit(element);
							this.cmiSetToError.Enabled = this.cmiSetToError.Enabled || EligibleForReset(element);
							this.cmiAbandon.Enabled = this.cmiAbandon.Enabled || EligibleForAbandon(element);
							// The loop stops early once all three actions are enabled. For
							// example, with a suspended row followed by an in-process row, all
							// three are on after the second row.
							if (this.cmiResubmit.Enabled && this.cmiSetToError.Enabled && this.cmiAbandon.Enabled) {
								break;
							}
						}
						this.cmiRefresh.Enabled = true;
					}
					break;
			}
		}

		/// <summary>
		/// Handles the Click event of the resubmit control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void cmiResubmit_Click(object sender, EventArgs e) {
			var resultSet = this.GetDataRowsfromGrid();
			// ToLookup groups the rows under the key true or false by eligibility, and Contains
			// reports whether a group exists.
			var eligibleAndNotEligible = resultSet.ToLookup(EligibleForResubmit);

			// The warning is shown before the action runs. For example, with 5 rows selected and 2
			// of them not suspended, it reports 5 and 2 with those ids, and then the 3 suspended
			// rows are resubmitted.
			if (eligibleAndNotEligible.Contains(false)) {
				var irregularRecords = eligibleAndNotEligible[false].ToList();
				this.DisplayActionInformation(irregularRecords, resultSet.Count);
			}

			if (eligibleAndNotEligible.Contains(true)) {
				var regularRecords = eligibleAndNotEligible[true];
				// All eligible rows are passed to the controller in one call.
				this.CorrespondenceController.ResubmitCorrespondences(regularRecords);
			}
			// The page is reloaded even when no row was eligible, so the grid shows the statuses
			// after the action.
			UpdatePage();
		}

		/// <summary>
		/// Handles the Click event of the reset control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void cmiSetToError_Click(object sender, EventArgs e) {
			var resultSet = this.GetDataRowsfromGrid();
			// Follows the same split-warn-act-reload sequence as resubmit, using the in-process
			// rule.
			var eligibleAndNotEligible = resultSet.ToLookup(EligibleForReset);

			if (eligibleAndNotEligible.Contains(false)) {
				var irregularRecords = eligibleAndNotEligible[false].ToList();
				this.DisplayActionInformation(irregularRecords, resultSet.Count);
			}

			if (eligibleAndNotEligible.Contains(true)) {
				var regularRecords = eligibleAndNotEligible[true];
				this.CorrespondenceController.SetToErrorCorrespondences(regularRecords);
			}
			UpdatePage();
		}

		/// <summary>
		/// Handles the Click event of the cmiAbandon control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void cmiAbandon_Click(object sender, EventArgs e) {
			var resultSet = GetDataRowsfromGrid();
			// Follows the same sequence as resubmit, with the same suspended rule.
			var eligibleAndNotEligible = resultSet.ToLookup(EligibleForAbandon);

			if (eligibleAndNotEligible.Contains(false)) {
				var irregularRecords = eligibleAndNotEligible[false].ToList();
				this.DisplayActionInformation(irregularRecords, resultSet.Count);
			}

			if (eligibleAndNotEligible.Contains(true)) {
				var regularRecords = eligibleAndNotEligible[true];
				this.CorrespondenceController.AbandonCorrespondences(regularRecords);
			}

			UpdatePage();
		}

		#endregion
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// The components container owns both context menus, because they were created with it,
			// so they are released here.
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Holds the components created with it in InitializeComponent and is disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Required method for Designer support,
		/// Do not modify the contents of this method with the code editor
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CorrespondenceView));
			Divelements.SandGrid.Rendering.WindowsXPRenderer windowsXpRenderer1 = new Divelements.SandGrid.Rendering.WindowsXPRenderer();
			Divelements.SandGrid.Rendering.WindowsXPRenderer windowsXpRenderer2 = new Divelements.SandGrid.Rendering.WindowsXPRenderer();
			splitContainerMain = new System.Windows.Forms.SplitContainer();
			this.fCorrespondenceGrid = new IxleRen.Common.Components.SandGridEx();
			this.contextMenuCorrespondence = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.cmiResubmit = new System.Windows.Forms.ToolStripMenuItem();
			this.cmiSetToError = new System.Windows.Forms.ToolStripMenuItem();
			this.cmiAbandon = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.cmiRefresh = new System.Windows.Forms.ToolStripMenuItem();
			this.gridError = new IxleRen.Common.Components.SandGridEx();
			this.contextMenuError = new System.Windows.Forms.ContextMenuStrip(this.components);
			((System.ComponentModel.ISupportInitialize)(splitContainerMain)).BeginInit();
			splitContainerMain.Panel1.SuspendLayout();
			splitContainerMain.Panel2.SuspendLayout();
			splitContainerMain.SuspendLayout();
			this.contextMenuCorrespondence.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainerMain
			// 
			resources.ApplyResources(splitContainerMain, "splitContainerMain");
			splitContainerMain.Name = "splitContainerMain";
			// 
			// splitContainerMain.Panel1
			// 
			splitContainerMain.Panel1.Controls.Add(this.fCorrespondenceGrid);
			// 
			// splitContainerMain.Panel2
			// 
			splitContainerMain.Panel2.Controls.Add(this.gridError);
			splitContainerMain.Panel2Collapsed = true;
			// 
			// fCorrespondenceGrid
			// 
			this.fCorrespondenceGrid.ContextMenuStrip = this.contextMenuCorrespondence;
			resources.ApplyResources(this.fCorrespondenceGrid, "fCorrespondenceGrid");
			this.fCorrespondenceGrid.Name = "fCorrespondenceGrid";
			this.fCorrespondenceGrid.Renderer = windowsXpRenderer1;
			this.fCorrespondenceGrid.RowHighlightType = Divelements.SandGrid.RowHighlightType.Cell;
			this.fCorrespondenceGrid.SelectedCell = null;
			// 
			// contextMenuCorrespondence
			// 
			this.contextMenuCorrespondence.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiResubmit,
            this.cmiSetToError,
            this.cmiAbandon,
            this.toolStripSeparator1,
            this.cmiRefresh});
			this.contextMenuCorrespondence.Name = "contextMenuCorrespondence";
			resources.ApplyResources(this.contextMenuCorrespondence, "contextMenuCorrespondence");
			this.contextMenuCorrespondence.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuCorrespondence_Opening);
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
			this.gridError.Renderer = windowsXpRenderer2;
			this.gridError.RowHighlightType = Divelements.SandGrid.RowHighlightType.Cell;
			this.gridError.SelectedCell = null;
			// 
			// contextMenuError
			// 
			this.contextMenuError.Name = "contextMenuError";
			resources.ApplyResources(this.contextMenuError, "contextMenuError");
			// 
			// CorrespondenceView
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(splitContainerMain);
			this.Name = "CorrespondenceView";
			splitContainerMain.Panel1.ResumeLayout(false);
			splitContainerMain.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(splitContainerMain)).EndInit();
			splitContainerMain.ResumeLayout(false);
			this.contextMenuCorrespondence.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		private System.Windows.Forms.SplitContainer splitContainerMain;
		/// <summary>
		/// The main grid sits in the first panel of the split container and uses the correspondence
		/// context menu.
		/// </summary>
		private SandGridEx fCorrespondenceGrid;
		/// <summary>
		/// This second grid sits in the second panel, which InitializeComponent collapses.
		/// </summary>
		private SandGridEx gridError;
		private ContextMenuStrip contextMenuCorrespondence;
		private ContextMenuStrip contextMenuError;
		/// <summary>
		/// Enabled or disabled each time the menu opens by contextMenuCorrespondence_Opening.
		/// </summary>
		private ToolStripMenuItem cmiResubmit;
		private ToolStripMenuItem cmiRefresh;
		private ToolStripMenuItem cmiSetToError;
		private ToolStripMenuItem cmiAbandon;
		private ToolStripSeparator toolStripSeparator1;

		#endregion
		#endregion
	}
}
