/*
 * Shows a paged grid of stacks for the selected condition and lets the user run stack commands on
 * the selected rows. Failures from those commands are listed in a collapsible error grid, and
 * bookmark buttons jump back to a given stack id. InitializeView loads the saved column layout and
 * the data provider definition, then chooses one of two command sets based on the runtime database
 * version. Paging and refresh go through PopulateStackGrid, which loads and caches the data
 * request info until ConditionChanged clears it. UpdateActions recomputes which commands are
 * enabled whenever the stack menu opens or a command is clicked.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using Divelements.SandGrid;
using Microsoft.Practices.CompositeUI.SmartParts;
using IxleRen.Common.Forms;
using IxleRen.Common.Foundation;
using IxleRen.Common.PropertyEditors;
using IxleRen.Common.SystemFramework;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Odin.OdinViews.Dialogs;
using IxleRen.Odin.OdinViews.GridDataObjects;
using IxleRen.Security.Types;
using IxleRen.Odin.Types;

namespace IxleRen.Odin.OdinViews {
	[SmartPart]
    public partial class StackView : AbstractOdinView {

		/// <summary>
		/// Loaded in InitializeView under the "ViewStacks" key; it supplies the SQL columns for the
		/// grid and is returned by the DataProviderDefinition override.
		/// </summary>
		private IxleRenDesignTimeHostObject fStackDataProviderDefinition;
		/// <summary>
		/// Cached request info for the current condition, filled lazily by GetViewInfo and
		/// PopulateStackGrid; null means it must be loaded again, and ConditionChanged resets it to
		/// null.
		/// </summary>
		private DataRequestInfo fStackDataRequestInfo = null;
		/// <summary>
		/// Saved layout for the stack grid, used by InitializeGrid and by the column selection
		/// dialog.
		/// </summary>
		private OdinView fStackViewSetting;
		/// <summary>
		/// Maps a stack id to its button on toolStripBookmark, so each id gets at most one button
		/// and removal can find it.
		/// </summary>
		private Dictionary<long, ToolStripItem> fBookmarkList = new Dictionary<long, ToolStripItem>();
		/// <summary>
		/// The last multi-column sort chosen in the sort dialog, passed back in so the dialog
		/// reopens with the same choice.
		/// </summary>
		private Dictionary<GridColumn, ListSortDirection> fStackColumnsAndSortDirection = new Dictionary<GridColumn, ListSortDirection>();
		/// <summary>
		/// Set in InitializeView; when true, Resubmit, Move to error and Abandon are shown instead
		/// of the classic command items.
		/// </summary>
		private bool _exposeMoveToErrorAbandonResubmit;

        #region Constructor

        public StackView() {
            InitializeComponent();
			SetColumnCaption();

			// The shortcuts act through the menu items, whose enabled state is only recomputed
			// when the menu opens; cmiStackCommand_Click therefore calls UpdateActions again
			// before acting.
			this.cmiStackSetBack.ShortcutKeys = Keys.Z | Keys.Control;
			this.cmiStackFree.ShortcutKeys = Keys.F | Keys.Control;
			this.cmiStackDelete.ShortcutKeys = Keys.D | Keys.Control;
			this.cmiStackSuspend.ShortcutKeys = Keys.S | Keys.Control;
			this.cmiStackEdit.ShortcutKeys = Keys.E | Keys.Control;
			this.cmiStackUnlock.ShortcutKeys = Keys.U | Keys.Control;
			this.cmiStackBrowse.ShortcutKeys = Keys.B | Keys.Control;
			this.cmiStackSelectAll.ShortcutKeys = Keys.A | Keys.Control;

            // Must run after InitializeComponent, because it adds items to cmiStackSetBackTo,
            // which the designer code creates.
            InitializeMenuItemsSetBackTo();
        }

        #endregion

		/// <summary>
		/// Overrides the designer captions of the two error grid columns with localized text.
		/// </summary>
		private void SetColumnCaption() {
			this.gridColumnStackId.HeaderText = SR.StackId;
			this.gridColumnErrorMsg.HeaderText = SR.ErrorMsg;
		}

        private void InitializeMenuItemsSetBackTo() {
            #region Enable all StackTypes
            // One submenu item per stack type from the "PropertyEditor" section, in sorted key
            // order; for example an entry (5, "Print") would give an item with text "Print", the
            // name "SetStackBackTo_Print" and Tag 5.
            PropertyEditorConfiguration peConfig = IxleRenConfigurationManager.GetConfigurationSection<PropertyEditorConfiguration>("PropertyEditor");
            SortedDictionary<int, string> dict = peConfig.Odin.GetOdinStackTypeDictionary(true);
            ToolStripMenuItem[] tsmiArr = new ToolStripMenuItem[dict.Count];
            int i = 0;
            foreach (KeyValuePair<int, string> kvp in dict) {
                tsmiArr[i] = new ToolStripMenuItem(kvp.Value, null, new EventHandler(this.cmiSetStackBackTo_click));
                tsmiArr[i].Name = string.Format("SetStackBackTo_{0}", kvp.Value);
                // The int key in Tag is what cmiSetStackBackTo_click sends as the target type and
                // what the drop-down check compares against.
                tsmiArr[i].Tag = kvp.Key;
                i++;
            }
            this.cmiStackSetBackTo.DropDownItems.AddRange(tsmiArr);
            #endregion
        }

        /// <summary>
        /// Shared click handler for every set-back-to item. It stops when no row is selected or the
        /// user answers No. For the Unknown type, a second Yes/No/Cancel question picks the retry
        /// option: Yes gives RetainColor, No gives Replace and Cancel aborts. Every other type
        /// sends None.
        /// </summary>
        void cmiSetStackBackTo_click(object sender, EventArgs e) {
            DataRow[] selectedDataRows = this.GetSelectedDataRows(this.gridStack);
            if (selectedDataRows.Length == 0)
                return;
            // Tag holds the boxed int stored by InitializeMenuItemsSetBackTo.
            int stackType = int.Parse(((ToolStripMenuItem)sender).Tag.ToString());
            string caption = ((ToolStripMenuItem)sender).Text;

            // Uses the plural question when more than one row is selected.
            DialogResult dlgRslt = System.Windows.Forms.MessageBox.Show((selectedDataRows.Length > 1) ? SR.QuestionSetStacksBackTo(caption) : SR.QuestionSetStackBackTo(caption), SR.TitleStackSetBackTo(caption), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dlgRslt == DialogResult.No)
                return;
            OdinRetryOptions retryOption = OdinRetryOptions.None;
            if (stackType == (int)OdinStackType.Unknown) {
                dlgRslt = System.Windows.Forms.MessageBox.Show(SR.QuestionRePrintAllJobs, SR.TitleStackSetBackTo(caption), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (dlgRslt == DialogResult.Cancel)
                    return;
                retryOption = (dlgRslt == DialogResult.Yes) ? OdinRetryOptions.RetainColor : OdinRetryOptions.Replace;
            }
            // Errors are cleared first, so the error grid shows only the failures of this run.
            this.ClearErrors();
            // The controller returns failed rows mapped to their messages; an empty dictionary
            // means every row succeeded.
            Dictionary<DataRow, string> retVal = this.StackViewController.ExecuteCommandSetStackBackTo(stackType, (int)retryOption, selectedDataRows);
            if (retVal.Count > 0) {
                this.PopulateErrors(retVal);
            }
            // The page is reloaded even after failures, so the grid shows the new stack states.
            this.UpdatePage();
        }

        /// <summary>
        /// With exactly one row selected, the target types that GetDisableStackTypeList returns for
        /// that row are disabled. With zero or several rows selected, every target is enabled
        /// again, undoing an earlier single-row opening.
        /// </summary>
        void cmiStackSetBackTo_DropDownOpening(object sender, EventArgs e) {
            DataRow[] selectedDataRows = this.GetSelectedDataRows(this.gridStack);

            if (selectedDataRows.Length == 1) {
                List<OdinStackType> disableStackTypeList = this.GetDisableStackTypeList(selectedDataRows[0]);
                foreach (ToolStripMenuItem tsmi in this.cmiStackSetBackTo.DropDownItems) {
                    tsmi.Enabled = !disableStackTypeList.Contains((OdinStackType)tsmi.Tag);
                }
            }
            else {
                foreach (ToolStripMenuItem tsmi in this.cmiStackSetBackTo.DropDownItems) {
                    tsmi.Enabled = true;
                }
            }
        }

		/// <summary>
		/// Stores the stack grid layout under "ViewStacks" after the base settings. It is also
		/// called when the column dialog closes with OK.
		/// </summary>
		public override void SaveUserSettings() {
			base.SaveUserSettings();
			OdinViewUserConfiguration configuration = OdinViewUserConfiguration.Load();
			configuration.StoreView("ViewStacks", this.gridStack);
			configuration.Save();
		}

        /// <summary>
        /// The saved layout and the provider definition must be loaded before InitializeGrid, which
        /// needs both; base.InitializeView runs only after the grid is set up.
        /// </summary>
        public override void InitializeView() {
			OdinViewUserConfiguration configuration = OdinViewUserConfiguration.Load();
			this.fStackViewSetting = configuration.GetView("ViewStacks");
			this.fStackDataProviderDefinition = this.StackViewController.LoadDataProviderDefintion("ViewStacks");

			this.InitializeGrid(this.gridStack, this.GetSqlColumns(fStackDataProviderDefinition), fStackViewSetting);

			base.InitializeView();

            // Only the two listed database versions keep the classic commands. Any other version
            // hides them, along with their separator, and shows Resubmit, Move to error and
            // Abandon.
            _exposeMoveToErrorAbandonResubmit = (!(ModuleInit.DatabaseVersion == RuntimeDatabaseVersion.OdysseyIP3EMEAToIP4_2) && !(ModuleInit.DatabaseVersion == RuntimeDatabaseVersion.UnknownorLowerThanIP3EMEA));
            if (_exposeMoveToErrorAbandonResubmit)
            {
                this.cmiStackBookmark.Visible = false;
                this.cmiStackSetBack.Visible = false;
                this.cmiStackSetBackToStreaming.Visible = false;
                this.cmiStackFree.Visible = false;
                this.cmiStackDelete.Visible = false;
                this.cmiStackSuspend.Visible = false;
                this.cmiStackEdit.Visible = false;
                this.cmiStackUnlock.Visible = false;
                this.cmiStackSetBackTo.Visible = false;
                this.toolStripSeparator3.Visible = false;
                this.cmiStackResubmit.Visible = true;
                this.cmiStackMoveToError.Visible = true;
                this.cmiStackAbandon.Visible = true;
            }
            else
            {
                this.cmiStackResubmit.Visible = false;
                this.cmiStackMoveToError.Visible = false;
                this.cmiStackAbandon.Visible = false;
            }
        }

		/// <summary>
		/// Dropping the cached request info makes the next load use the new condition; rows and
		/// errors from the old condition are cleared at once.
		/// </summary>
		protected override void ConditionChanged() {
			base.ConditionChanged();

			this.fStackDataRequestInfo = null;
			this.gridStack.Rows.Clear();
			this.ClearErrors();
		}

		protected override IxleRenDesignTimeHostObject DataProviderDefinition {
			get { return fStackDataProviderDefinition; }
		}

        public override void UpdatePage() {
			base.UpdatePage();
			this.PopulateStackGrid();
        }

        /// <summary>
        /// If loading the next page throws, the view steps back so the page number matches the rows
        /// still shown; PopulateStackGrid has already traced the error.
        /// </summary>
        public override void GotoNextPage() {
            base.GotoNextPage();

            try {
                this.PopulateStackGrid();
            }
            catch (Exception) {
                base.GotoPreviousPage();
            }
        }

        /// <summary>
        /// Mirror of GotoNextPage: a failed load moves forward again.
        /// </summary>
        public override void GotoPreviousPage() {
            base.GotoPreviousPage();

            try {
                this.PopulateStackGrid();
            }
            catch (Exception) {
                base.GotoNextPage();
            }
        }

		/// <summary>
		/// Builds the info pairs from the request info. Unlike PopulateStackGrid, a load failure
		/// here is traced and swallowed, leaving the cache null so the next call retries. With no
		/// condition, or when loading fails, the base info is returned.
		/// </summary>
		protected override List<GenericPair<string, string>> GetViewInfo() {
			IxleRenDesignTimeObject selectedCondition = this.SelectedCondition;
			if (selectedCondition != null) {
				using (CommonCursor.WaitCursor) {
					if (this.fStackDataRequestInfo == null) {
						try {
							this.fStackDataRequestInfo = this.StackViewController.LoadDataRequestInfo("ViewStacks", selectedCondition.ObjectName, this.RequestParameters);
						} catch (Exception e) {
							this.StackViewController.OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, 1, SR.ErrorLoadDataRequestInfo("ViewStacks", selectedCondition.ObjectName, e.Message));
							this.fStackDataRequestInfo = null;
						}
					}

					if (this.fStackDataRequestInfo != null) {
						return this.FillInfo(this.fStackDataRequestInfo, "ViewStacks", selectedCondition.ObjectName);
					}
				}
			}

			return base.GetViewInfo();
		}

		/// <summary>
		/// Loads the current page into gridStack. IsLastPage is true when fewer rows come back than
		/// RowsPerPage: with 50 per page, 37 rows marks the last page, but exactly 50 rows does
		/// not, so the next request can come back empty.
		/// </summary>
		private void PopulateStackGrid() {
			try {
				IxleRenDesignTimeObject selectedCondition = this.SelectedCondition;
				if (selectedCondition != null) {
					using (CommonCursor.WaitCursor) {
						if (this.fStackDataRequestInfo == null) {
							this.fStackDataRequestInfo = this.StackViewController.LoadDataRequestInfo("ViewStacks", selectedCondition.ObjectName, this.RequestParameters);
						}

						if (this.fStackDataRequestInfo != null) {
							DataTable resultTable = this.StackViewController.LoadData(this.fStackDataRequestInfo, this.CurrentPage).Tables[0];
							// False when the page came back empty.
							this.DataFoundForCurrentPage = (resultTable.Rows.Count == 0 ? false : true);
							this.IsLastPage = (resultTable.Rows.Count < this.fStackDataRequestInfo.RowsPerPage);

							this.PopulateGrid(this.gridStack, resultTable, GridDataRowType.Stack);

							// Controls are enabled only after a page has loaded successfully.
							this.EnableControls(true);
						}
					}
				}
			} catch (Exception e) {
				// Every failure is traced with the LoadData id and rethrown, so the paging methods
				// can roll back the page change.
				this.StackViewController.OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, OdinViewErrorConstant.LoadData, SR.ErrorLoadData(e.Message));
				throw;
			}

			return;
		}

		/// <summary>
		/// Shared click handler for the command items. Its enabled state can be stale when a
		/// shortcut fires without the menu opening, so UpdateActions refreshes it first and a
		/// disabled item is ignored. Only Free asks for confirmation. Edit opens the editor and
		/// returns without clearing errors or reloading the page.
		/// </summary>
		private void cmiStackCommand_Click(object sender, EventArgs e) {
			this.UpdateActions();
			if (!((ToolStripItem)sender).Enabled) {
				return;
			}
			DataRow[] selectedDataRows = this.GetSelectedDataRows(this.gridStack);
			if (selectedDataRows.Length == 0) {
				return;
			}

			// Stays Unknown when the sender matches no item; then nothing is executed.
			StackCommand stackCommand = StackCommand.Unknown;
            if (sender == this.cmiStackEdit)
            {
				// Uses only the first row; UpdateActions enables Edit only when a single row is
				// selected.
				this.StackViewController.EditStack(selectedDataRows[0]["ODS_ID"].ToString());
				return;
			}
			else if (sender == this.cmiStackSetBack) {
				stackCommand = StackCommand.SetBack;
			}
			else if (sender == this.cmiStackFree) {
				stackCommand = StackCommand.Free;
			}
			else if (sender == this.cmiStackDelete) {
				stackCommand = StackCommand.Delete;
			}
			else if (sender == this.cmiStackSuspend) {
				stackCommand = StackCommand.Suspend;
			}
            else if (sender == this.cmiStackUnlock)
            {
				stackCommand = StackCommand.Unlock;
			}
            else if (sender == this.cmiStackSetBackToStreaming)
            {
                stackCommand = StackCommand.SetBackToStreaming;
            }
            else if (sender == this.cmiStackResubmit)
            {
                stackCommand = StackCommand.Resubmit;
            }
            else if (sender == this.cmiStackMoveToError)
            {
                stackCommand = StackCommand.MoveToError;
            }
            else if (sender == this.cmiStackAbandon)
            {
                stackCommand = StackCommand.Abandon;
            }
			if (stackCommand != StackCommand.Unknown) {
				if (stackCommand == StackCommand.Free) {
					DialogResult dlgRslt = System.Windows.Forms.MessageBox.Show((selectedDataRows.Length > 1) ? SR.QuestionStacksFree : SR.QuestionStackFree, SR.TitleStackFree, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if (dlgRslt == DialogResult.No) {
						return;
					}
				}
				this.ClearErrors();
				// Same contract as ExecuteCommandSetStackBackTo: failed rows mapped to messages.
				Dictionary<DataRow, string> retVal = this.StackViewController.ExecuteStackCommand(stackCommand, selectedDataRows);
                if (retVal.Count > 0) {
                    this.PopulateErrors(retVal);
                }
                this.UpdatePage();
			}
		}

		private void ClearErrors() {
			this.gridError.Rows.Clear();
		}

		/// <summary>
		/// Replaces the error grid with one row per failure, keyed by the row's ODS_ID. It then
		/// opens the error pane and checks its toggle. ResumeLayout sits in finally so layout
		/// resumes even if reading a row throws.
		/// </summary>
		private void PopulateErrors(Dictionary<DataRow, string> errors) {
			try {
				this.gridError.SuspendLayout();

				this.ClearErrors();
				foreach (KeyValuePair<DataRow, string> kvp in errors) {
					ErrorGridDataRow row = new ErrorGridDataRow(kvp.Key["ODS_ID"].ToString(), kvp.Key, kvp.Value);
					this.gridError.Rows.Add(row);
				}

				this.cmiShowErrors.Checked = true;
				this.splitContainer.Panel2Collapsed = false;
			} finally {
				this.gridError.ResumeLayout();
			}
		}

		/// <summary>
		/// Activating an error row selects the matching stack; ids that do not parse as a number
		/// are ignored.
		/// </summary>
		private void gridError_RowActivated(object sender, GridRowEventArgs e) {
			ErrorGridDataRow row = e.Row as ErrorGridDataRow;
			if (row != null) {
				long stackId = 0;
				if (Int64.TryParse(row.Id, out stackId)) {
					this.FindAndSelectRow(stackId, true);
				}
			}
		}

		/// <summary>
		/// Searches only the rows of the current page and selects the first row whose id matches.
		/// It returns whether a match was found, and warns when showMessage is set and nothing
		/// matched. For example, a bookmark for a stack on another page gives the warning.
		/// </summary>
		private bool FindAndSelectRow(long stackId, bool showMessage) {
			bool showMessageBox = false;

			foreach (StackGridDataRow row in this.gridStack.Rows) {
				showMessageBox = (row.Id == stackId);
				if (showMessageBox) {
					this.gridStack.SelectElement(row);
					break;
				}
			}

			if (showMessage & !showMessageBox) {
				System.Windows.Forms.MessageBox.Show(SR.WarningStackNotFound(stackId), SR.TitleStackSelect);
			}

			return showMessageBox;
		}

		/// <summary>
		/// Sets the enabled state of each command. With no selection, all commands are off. With
		/// several rows, most commands depend only on permissions; Browse, Edit and Show stream are
		/// off, and Resubmit, Abandon and Move to error are on. With one row, the row state, lock
		/// owner and permission are combined.
		/// </summary>
		private void UpdateActions() {
			CalvetroUserInfo userInfo = CalvetroSecurityStatics.UserInfo;
			bool securityStackEdit = userInfo.HasPermission(CalvetroPermission.OdinStackEdit);
			bool securityStackFree = userInfo.HasPermission(CalvetroPermission.OdinStackFree);
			bool securityStackDelete = userInfo.HasPermission(CalvetroPermission.OdinStackDelete);
			bool securityStackSetBack = userInfo.HasPermission(CalvetroPermission.OdinStackSetBack);
			// Suspend is governed by the OdinStackLock permission.
			bool securityStackSuspend = userInfo.HasPermission(CalvetroPermission.OdinStackLock);
			bool securityStackUnlock = userInfo.HasPermission(CalvetroPermission.OdinStackUnlock);
			bool securityStackSetBackToStreaming = userInfo.HasPermission(CalvetroPermission.OdinStackSetBackToStreaming);
            bool securityStackSetBackTo = userInfo.HasPermission(CalvetroPermission.OdinStackSetBackTo);

			int selectedStackCount = this.gridStack.SelectedElementCount;
			bool multipleStackSelected = selectedStackCount > 1;

			// Keeps the toggle's check mark in step with the pane, which PopulateErrors or the
			// splitter may have changed.
			this.cmiShowErrors.Checked = !this.splitContainer.Panel2Collapsed;
			this.cmiStackBrowse.Enabled = (selectedStackCount > 0);
			this.cmiStackBookmark.Enabled = (selectedStackCount > 0);
			this.cmiStackSelectAll.Enabled = (this.gridStack.Rows.Count > 0);

			if (selectedStackCount == 0) {
				this.cmiStackSetBack.Enabled = false;
				this.cmiStackSetBackToStreaming.Enabled = false;
				this.cmiStackFree.Enabled = false;
				this.cmiStackDelete.Enabled = false;
				this.cmiStackSuspend.Enabled = false;
				this.cmiStackBrowse.Enabled = false;
				this.cmiStackEdit.Enabled = false;
				this.cmiStackUnlock.Enabled = false;
				this.cmiStackBookmark.Enabled = false;
                this.cmiStackSetBackTo.Enabled = false;
                this.cmiShowStream.Enabled = false;
                this.cmiStackResubmit.Enabled = false;
                this.cmiStackMoveToError.Enabled = false;
                this.cmiStackAbandon.Enabled = false;
            }
			else {
				if (multipleStackSelected) {
					this.cmiStackSetBack.Enabled = securityStackSetBack;
					this.cmiStackSetBackToStreaming.Enabled = securityStackSetBackToStreaming;
					this.cmiStackFree.Enabled = securityStackFree;
					this.cmiStackDelete.Enabled = securityStackDelete;
					this.cmiStackSuspend.Enabled = securityStackSuspend;
					this.cmiStackBrowse.Enabled = false;
					this.cmiStackEdit.Enabled = false;
					this.cmiStackUnlock.Enabled = securityStackUnlock;
					this.cmiStackBookmark.Enabled = true;
                    this.cmiStackSetBackTo.Enabled = securityStackSetBackTo;
                    this.cmiShowStream.Enabled = false;
                    this.cmiStackResubmit.Enabled = true;
                    this.cmiStackAbandon.Enabled = true;
                    this.cmiStackMoveToError.Enabled = true;
                }
				else {
					StackGridDataRow row = (StackGridDataRow)this.gridStack.SelectedElements[0];

					// Set back, Free, Edit and Set back to all need a locked stack that is not
					// locked by the current user.
					this.cmiStackSetBack.Enabled = row.IsStateLocked && row.IsNotLockedByUser && securityStackSetBack;
					this.cmiStackFree.Enabled = row.IsStateLocked && row.IsNotLockedByUser && securityStackFree;
					this.cmiStackDelete.Enabled = row.IsInState(OdinStackState.InControler, OdinStackState.Pending) && !row.IsStateDeleted && row.IsNotLockedByUser && securityStackDelete;
					this.cmiStackSuspend.Enabled = row.IsInState(OdinStackState.Unknown, OdinStackState.IntoController, OdinStackState.ShortOfPendings) && !row.IsStateLocked && row.IsNotLockedByUser && securityStackSuspend;
					this.cmiStackEdit.Enabled = row.IsStateLocked && row.IsNotLockedByUser && securityStackEdit;
					// Unlock is only possible for a row that IS locked by the user, hence the
					// negation.
					this.cmiStackUnlock.Enabled = !row.IsNotLockedByUser && securityStackUnlock;
					// The stack type must lie in 10..99 inclusive: type 42 qualifies, type 100
					// does not.
					this.cmiStackSetBackToStreaming.Enabled = row.IsStateLocked && (int)row.StackType >= 10 && (int)row.StackType <= 99 && row.IsNotLockedByUser && securityStackSetBackToStreaming;
					this.cmiStackBrowse.Enabled = true;
					// A stack already bookmarked cannot be bookmarked again.
					this.cmiStackBookmark.Enabled = !this.fBookmarkList.ContainsKey(row.Id);
                    this.cmiStackSetBackTo.Enabled = row.IsStateLocked && row.IsNotLockedByUser && securityStackSetBackTo;
                    this.cmiShowStream.Enabled = row.HasStreamFile;
					// In single-row mode these three follow the item status rather than
					// permissions.
					this.cmiStackMoveToError.Enabled = (row.ItemStatus == ItemStatus.InError);
					this.cmiStackResubmit.Enabled = (row.ItemStatus == ItemStatus.Held);
					this.cmiStackAbandon.Enabled = (row.ItemStatus == ItemStatus.Held);
				}
			}
		}

		private void cmiRefresh_Click(object sender, EventArgs e) {
			this.UpdatePage();
		}

		/// <summary>
		/// Adds a button for each selected row not yet bookmarked. The dictionary check prevents
		/// duplicates, and the long id in Tag is read back by Bookmark_Click.
		/// </summary>
		private void cmiStackBookmark_Click(object sender, EventArgs e) {
			foreach (StackGridDataRow row in this.gridStack.SelectedElements) {
				if (!this.fBookmarkList.ContainsKey(row.Id)) {
					ToolStripButton marker = new ToolStripButton(row.Id.ToString(), null, new EventHandler(this.Bookmark_Click));
					marker.Tag = row.Id;
					this.toolStripBookmark.Items.Add(marker);
					this.toolStripBookmark.Visible = true;
					this.fBookmarkList.Add(row.Id, marker);
				}
			}
		}

		/// <summary>
		/// Jumps to the bookmarked stack on the current page, or warns when it is not there.
		/// </summary>
		public void Bookmark_Click(object sender, EventArgs e) {
			long stackId = (long)((ToolStripButton)sender).Tag;
			this.FindAndSelectRow(stackId, true);
		}

		private void cmiStackSelectAll_Click(object sender, EventArgs e) {
			this.gridStack.SelectAll();
		}

		/// <summary>
		/// Shared by both show-errors items; it flips the check mark and collapses or opens the
		/// pane to match.
		/// </summary>
		private void cmiShowErrors_Click(object sender, EventArgs e) {
			this.cmiShowErrors.Checked = !this.cmiShowErrors.Checked;
			this.splitContainer.Panel2Collapsed = !this.cmiShowErrors.Checked;
		}

		/// <summary>
		/// Removes every bookmark button; the fixed label stays, and the strip is hidden.
		/// </summary>
		private void cmiRemoveAllMarker_Click(object sender, EventArgs e) {
			foreach (KeyValuePair<long, ToolStripItem> kvp in this.fBookmarkList) {
				this.toolStripBookmark.Items.Remove(kvp.Value);
			}

			this.fBookmarkList.Clear();
			this.toolStripBookmark.Visible = false;
		}

		/// <summary>
		/// Uses the id that contextMenuBookmark_Opening stored in Tag. The strip is hidden when the
		/// last bookmark goes, and Tag is reset.
		/// </summary>
		private void cmiRemoveMarker_Click(object sender, EventArgs e) {
			if (this.contextMenuBookmark.Tag != null) {
				long stackId = (long)this.contextMenuBookmark.Tag;
				if (this.fBookmarkList.ContainsKey(stackId)) {
					this.toolStripBookmark.Items.Remove(this.fBookmarkList[stackId]);
					this.fBookmarkList.Remove(stackId);

					this.toolStripBookmark.Visible = (this.fBookmarkList.Count > 0);
					this.contextMenuBookmark.Tag = null;
				}
			}
		}

		/// <summary>
		/// Records the id of the selected bookmark button when the menu opens; if several are
		/// selected, the last one wins. With none selected, Remove is disabled.
		/// </summary>
		private void contextMenuBookmark_Opening(object sender, CancelEventArgs e) {
			this.contextMenuBookmark.Tag = null;

			foreach (KeyValuePair<long, ToolStripItem> kvp in this.fBookmarkList) {
				if (kvp.Value.Selected) {
					this.contextMenuBookmark.Tag = kvp.Key;
				}
			}

			this.cmiRemoveMarker.Enabled = (this.contextMenuBookmark.Tag != null);
		}

		/// <summary>
		/// Same behavior as activating a row in the error grid, but driven by its single selection.
		/// </summary>
		private void cmiSelecteStack_Click(object sender, EventArgs e) {
			if (this.gridError.SelectedElementCount > 0) {
				ErrorGridDataRow row = this.gridError.SelectedElements[0] as ErrorGridDataRow;
				if (row != null) {
					long stackId = 0;
					if (Int64.TryParse(row.Id, out stackId)) {
						this.FindAndSelectRow(stackId, true);
					}
				}
			}
		}

		private void contextMenuStripStack_Opening(object sender, CancelEventArgs e) {
			this.UpdateActions();
		}

		/// <summary>
		/// The menu belongs to gridError, which is only visible while the pane is open, so the
		/// toggle shows as checked.
		/// </summary>
		private void contextMenuError_Opening(object sender, CancelEventArgs e) {
			this.cmiSelectStack.Enabled = (this.gridError.SelectedElementCount > 0);
			this.cmiShowErrors2.Checked = true;
		}

		/// <summary>
		/// On OK, the layout edited against fStackViewSetting is persisted.
		/// </summary>
		private void cmiSelectColumnsStack_Click(object sender, EventArgs e) {
			using (ViewGridColumnDialog dlg = new ViewGridColumnDialog()) {
				if (dlg.ShowDialog(this.gridStack, this.fStackViewSetting) == DialogResult.OK) {
					this.SaveUserSettings();
				}
			}
		}

		/// <summary>
		/// On OK, the chosen sort is applied and remembered for the next time the dialog opens.
		/// </summary>
		private void cmiMultiColumnSortStack_Click(object sender, EventArgs e) {
			using (ViewGridSortColumnsDialog dlg = new ViewGridSortColumnsDialog()) {
                if (dlg.ShowDialog(this.gridStack, this.fStackColumnsAndSortDirection) == DialogResult.OK) {
					this.gridStack.Rows.SetSort(dlg.SortColumns, dlg.SortDirection);
                    this.fStackColumnsAndSortDirection = dlg.ColumnsAndSortDirection;
				}
			}
		}

		/// <summary>
		/// Also wired to the grid's DoubleClick; it acts only when exactly one row is selected.
		/// </summary>
		private void cmiStackBrowse_Click(object sender, EventArgs e) {
			if (this.gridStack.SelectedElementCount == 1) {
				StackGridDataRow row = (StackGridDataRow)this.gridStack.SelectedElements[0];
				this.StackViewController.ShowStack(row.Id.ToString());
			}
		}

		private void cmiShowStream_Click(object sender, EventArgs e) {
			this.ShowStreamOfSelectedStack();
		}

		/// <summary>
		/// Shows the stream of the first selected row, and only when that row has a stream file.
		/// </summary>
		private void ShowStreamOfSelectedStack() {
            if (this.gridStack.SelectedElementCount > 0) {
                using (CommonCursor.WaitCursor) {
                    StackGridDataRow row = (StackGridDataRow)this.gridStack.SelectedElements[0];
                    if (row.HasStreamFile) {
                        this.StackViewController.ShowXps(row.Id, false, row.StreamFile);
                    }
                }
            }
		}

        /// <summary>
        /// Throws InvalidCastException if the assigned controller is not a StackViewController.
        /// </summary>
        public StackViewController StackViewController {
            get { return (StackViewController)this.Controller; }
        }

        /// <summary>
        /// Disposes the designer container, which owns the three context menus.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
		}

		#region InitializeComponent
		/// <summary>
		/// Designer layout. Every command item is wired to cmiStackCommand_Click; the set-back-to
		/// entries get their handler in InitializeMenuItemsSetBackTo instead. The error pane starts
		/// collapsed.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StackView));
            Divelements.SandGrid.Rendering.WindowsXPRenderer windowsXPRenderer1 = new Divelements.SandGrid.Rendering.WindowsXPRenderer();
            Divelements.SandGrid.Rendering.WindowsXPRenderer windowsXPRenderer2 = new Divelements.SandGrid.Rendering.WindowsXPRenderer();
            this.contextMenuStack = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmiStackResubmit = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiStackMoveToError = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiStackAbandon = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiStackSetBack = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiStackFree = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiStackDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiStackSuspend = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiStackEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiStackUnlock = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiStackSetBackToStreaming = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiStackSetBackTo = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiShowStream = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiStackBookmark = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiStackBrowse = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiStackSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiShowErrors = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiSelectColumnsStack = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiMultiColumnSortStack = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.gridStack = new IxleRen.Common.Components.SandGridEx();
            this.gridError = new IxleRen.Common.Components.SandGridEx();
            this.gridColumnStackId = new Divelements.SandGrid.GridColumn();
            this.gridColumnErrorMsg = new Divelements.SandGrid.GridColumn();
            this.contextMenuError = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmiSelectStack = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiShowErrors2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripBookmark = new System.Windows.Forms.ToolStrip();
            this.contextMenuBookmark = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmiRemoveMarker = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiRemoveAllMarker = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.contextMenuStack.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.contextMenuError.SuspendLayout();
            this.toolStripBookmark.SuspendLayout();
            this.contextMenuBookmark.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStack
            // 
            this.contextMenuStack.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiStackResubmit,
            this.cmiStackMoveToError,
            this.cmiStackAbandon,
            this.cmiStackSetBack,
            this.cmiStackFree,
            this.cmiStackDelete,
            this.cmiStackSuspend,
            this.cmiStackEdit,
            this.cmiStackUnlock,
            this.cmiStackSetBackToStreaming,
            this.toolStripSeparator3,
            this.cmiStackSetBackTo,
            this.toolStripMenuItem5,
            this.cmiShowStream,
            this.toolStripMenuItem1,
            this.cmiStackBookmark,
            this.cmiStackBrowse,
            this.cmiStackSelectAll,
            this.toolStripSeparator1,
            this.cmiShowErrors,
            this.toolStripMenuItem2,
            this.cmiSelectColumnsStack,
            this.cmiMultiColumnSortStack,
            this.cmiRefresh});
            this.contextMenuStack.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStack, "contextMenuStack");
            this.contextMenuStack.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripStack_Opening);
            // 
            // cmiStackResubmit
            // 
            this.cmiStackResubmit.Name = "cmiStackResubmit";
            resources.ApplyResources(this.cmiStackResubmit, "cmiStackResubmit");
            this.cmiStackResubmit.Click += new System.EventHandler(this.cmiStackCommand_Click);
            // 
            // cmiStackMoveToError
            // 
            this.cmiStackMoveToError.Name = "cmiStackMoveToError";
            resources.ApplyResources(this.cmiStackMoveToError, "cmiStackMoveToError");
            this.cmiStackMoveToError.Click += new System.EventHandler(this.cmiStackCommand_Click);
            // 
            // cmiStackAbandon
            // 
            this.cmiStackAbandon.Name = "cmiStackAbandon";
            resources.ApplyResources(this.cmiStackAbandon, "cmiStackAbandon");
            this.cmiStackAbandon.Click += new System.EventHandler(this.cmiStackCommand_Click);
            // 
            // cmiStackSetBack
            // 
            this.cmiStackSetBack.Name = "cmiStackSetBack";
            resources.ApplyResources(this.cmiStackSetBack, "cmiStackSetBack");
            this.cmiStackSetBack.Click += new System.EventHandler(this.cmiStackCommand_Click);
            // 
            // cmiStackFree
            // 
            this.cmiStackFree.Name = "cmiStackFree";
            resources.ApplyResources(this.cmiStackFree, "cmiStackFree");
            this.cmiStackFree.Click += new System.EventHandler(this.cmiStackCommand_Click);
            // 
            // cmiStackDelete
            // 
            this.cmiStackDelete.Name = "cmiStackDelete";
            resources.ApplyResources(this.cmiStackDelete, "cmiStackDelete");
            this.cmiStackDelete.Click += new System.EventHandler(this.cmiStackCommand_Click);
            // 
            // cmiStackSuspend
            // 
            this.cmiStackSuspend.Name = "cmiStackSuspend";
            resources.ApplyResources(this.cmiStackSuspend, "cmiStackSuspend");
            this.cmiStackSuspend.Click += new System.EventHandler(this.cmiStackCommand_Click);
            // 
            // cmiStackEdit
            // 
            this.cmiStackEdit.Name = "cmiStackEdit";
            resources.ApplyResources(this.cmiStackEdit, "cmiStackEdit");
            this.cmiStackEdit.Click += new System.EventHandler(this.cmiStackCommand_Click);
            // 
            // cmiStackUnlock
            // 
            this.cmiStackUnlock.Name = "cmiStackUnlock";
            resources.ApplyResources(this.cmiStackUnlock, "cmiStackUnlock");
            this.cmiStackUnlock.Click += new System.EventHandler(this.cmiStackCommand_Click);
            // 
            // cmiStackSetBackToStreaming
            // 
            this.cmiStackSetBackToStreaming.Name = "cmiStackSetBackToStreaming";
            resources.ApplyResources(this.cmiStackSetBackToStreaming, "cmiStackSetBackToStreaming");
            this.cmiStackSetBackToStreaming.Click += new System.EventHandler(this.cmiStackCommand_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // cmiStackSetBackTo
            // 
            this.cmiStackSetBackTo.Name = "cmiStackSetBackTo";
            resources.ApplyResources(this.cmiStackSetBackTo, "cmiStackSetBackTo");
            this.cmiStackSetBackTo.DropDownOpening += new System.EventHandler(this.cmiStackSetBackTo_DropDownOpening);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            resources.ApplyResources(this.toolStripMenuItem5, "toolStripMenuItem5");
            // 
            // cmiShowStream
            // 
            this.cmiShowStream.Name = "cmiShowStream";
            resources.ApplyResources(this.cmiShowStream, "cmiShowStream");
            this.cmiShowStream.Click += new System.EventHandler(this.cmiShowStream_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // cmiStackBookmark
            // 
            this.cmiStackBookmark.Name = "cmiStackBookmark";
            resources.ApplyResources(this.cmiStackBookmark, "cmiStackBookmark");
            this.cmiStackBookmark.Click += new System.EventHandler(this.cmiStackBookmark_Click);
            // 
            // cmiStackBrowse
            // 
            this.cmiStackBrowse.Name = "cmiStackBrowse";
            resources.ApplyResources(this.cmiStackBrowse, "cmiStackBrowse");
            this.cmiStackBrowse.Click += new System.EventHandler(this.cmiStackBrowse_Click);
            // 
            // cmiStackSelectAll
            // 
            this.cmiStackSelectAll.Name = "cmiStackSelectAll";
            resources.ApplyResources(this.cmiStackSelectAll, "cmiStackSelectAll");
            this.cmiStackSelectAll.Click += new System.EventHandler(this.cmiStackSelectAll_Click);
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
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            // 
            // cmiSelectColumnsStack
            // 
            this.cmiSelectColumnsStack.Name = "cmiSelectColumnsStack";
            resources.ApplyResources(this.cmiSelectColumnsStack, "cmiSelectColumnsStack");
            this.cmiSelectColumnsStack.Click += new System.EventHandler(this.cmiSelectColumnsStack_Click);
            // 
            // cmiMultiColumnSortStack
            // 
            this.cmiMultiColumnSortStack.Name = "cmiMultiColumnSortStack";
            resources.ApplyResources(this.cmiMultiColumnSortStack, "cmiMultiColumnSortStack");
            this.cmiMultiColumnSortStack.Click += new System.EventHandler(this.cmiMultiColumnSortStack_Click);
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
            this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.gridStack);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.gridError);
            this.splitContainer.Panel2Collapsed = true;
            // 
            // gridStack
            // 
            this.gridStack.ContextMenuStrip = this.contextMenuStack;
            resources.ApplyResources(this.gridStack, "gridStack");
            this.gridStack.Name = "gridStack";
            this.gridStack.Renderer = windowsXPRenderer1;
            this.gridStack.RowEditMode = Divelements.SandGrid.RowEditMode.EditOnEnter;
            this.gridStack.RowHighlightType = Divelements.SandGrid.RowHighlightType.Caption;
            this.gridStack.SelectedCell = null;
            this.gridStack.DoubleClick += new System.EventHandler(this.cmiStackBrowse_Click);
            // 
            // gridError
            // 
            this.gridError.AllowMultipleSelection = false;
            this.gridError.Columns.AddRange(new Divelements.SandGrid.GridColumn[] {
            this.gridColumnStackId,
            this.gridColumnErrorMsg});
            this.gridError.ContextMenuStrip = this.contextMenuError;
            resources.ApplyResources(this.gridError, "gridError");
            this.gridError.HighlightImages = false;
            this.gridError.Name = "gridError";
            this.gridError.Renderer = windowsXPRenderer2;
            this.gridError.RowHighlightType = Divelements.SandGrid.RowHighlightType.Caption;
            this.gridError.SelectedCell = null;
            this.gridError.SortColumn = this.gridColumnStackId;
            this.gridError.RowActivated += new Divelements.SandGrid.GridRowEventHandler(this.gridError_RowActivated);
            // 
            // gridColumnStackId
            // 
            this.gridColumnStackId.AllowEditing = false;
            this.gridColumnStackId.AllowReorder = false;
            resources.ApplyResources(this.gridColumnStackId, "gridColumnStackId");
            // 
            // gridColumnErrorMsg
            // 
            this.gridColumnErrorMsg.AllowEditing = false;
            this.gridColumnErrorMsg.AllowReorder = false;
            this.gridColumnErrorMsg.AutoSize = Divelements.SandGrid.ColumnAutoSizeMode.Fill;
            resources.ApplyResources(this.gridColumnErrorMsg, "gridColumnErrorMsg");
            this.gridColumnErrorMsg.Width = 621;
            // 
            // contextMenuError
            // 
            this.contextMenuError.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiSelectStack,
            this.toolStripMenuItem4,
            this.cmiShowErrors2});
            this.contextMenuError.Name = "contextMenuBookmark";
            resources.ApplyResources(this.contextMenuError, "contextMenuError");
            this.contextMenuError.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuError_Opening);
            // 
            // cmiSelectStack
            // 
            this.cmiSelectStack.Name = "cmiSelectStack";
            resources.ApplyResources(this.cmiSelectStack, "cmiSelectStack");
            this.cmiSelectStack.Click += new System.EventHandler(this.cmiSelecteStack_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            resources.ApplyResources(this.toolStripMenuItem4, "toolStripMenuItem4");
            // 
            // cmiShowErrors2
            // 
            this.cmiShowErrors2.Name = "cmiShowErrors2";
            resources.ApplyResources(this.cmiShowErrors2, "cmiShowErrors2");
            this.cmiShowErrors2.Click += new System.EventHandler(this.cmiShowErrors_Click);
            // 
            // toolStripBookmark
            // 
            this.toolStripBookmark.ContextMenuStrip = this.contextMenuBookmark;
            this.toolStripBookmark.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1});
            resources.ApplyResources(this.toolStripBookmark, "toolStripBookmark");
            this.toolStripBookmark.Name = "toolStripBookmark";
            // 
            // contextMenuBookmark
            // 
            this.contextMenuBookmark.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiRemoveMarker,
            this.cmiRemoveAllMarker});
            this.contextMenuBookmark.Name = "contextMenuBookmark";
            resources.ApplyResources(this.contextMenuBookmark, "contextMenuBookmark");
            this.contextMenuBookmark.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuBookmark_Opening);
            // 
            // cmiRemoveMarker
            // 
            this.cmiRemoveMarker.Name = "cmiRemoveMarker";
            resources.ApplyResources(this.cmiRemoveMarker, "cmiRemoveMarker");
            this.cmiRemoveMarker.Click += new System.EventHandler(this.cmiRemoveMarker_Click);
            // 
            // cmiRemoveAllMarker
            // 
            this.cmiRemoveAllMarker.Name = "cmiRemoveAllMarker";
            resources.ApplyResources(this.cmiRemoveAllMarker, "cmiRemoveAllMarker");
            this.cmiRemoveAllMarker.Click += new System.EventHandler(this.cmiRemoveAllMarker_Click);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            resources.ApplyResources(this.toolStripLabel1, "toolStripLabel1");
            // 
            // StackView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.toolStripBookmark);
            this.Name = "StackView";
            this.contextMenuStack.ResumeLayout(false);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.contextMenuError.ResumeLayout(false);
            this.toolStripBookmark.ResumeLayout(false);
            this.toolStripBookmark.PerformLayout();
            this.contextMenuBookmark.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

		/// <summary>
		/// Container that owns the context menus; disposed in Dispose.
		/// </summary>
		private IContainer components;
		private ContextMenuStrip contextMenuStack;
		private ToolStripMenuItem cmiStackSetBack;
		private ToolStripMenuItem cmiStackFree;
		private ToolStripMenuItem cmiStackDelete;
		private ToolStripMenuItem cmiStackSuspend;
		private ToolStripMenuItem cmiStackEdit;
		private ToolStripMenuItem cmiStackUnlock;
		private ToolStripMenuItem cmiStackSetBackToStreaming;
		private ToolStripSeparator toolStripMenuItem1;
		private ToolStripMenuItem cmiStackBookmark;
		private ToolStripMenuItem cmiStackBrowse;
		private ToolStripMenuItem cmiStackSelectAll;
		private ToolStripSeparator toolStripMenuItem2;
		private ToolStripMenuItem cmiRefresh;
		private ToolStripMenuItem cmiSelectColumnsStack;
		private ToolStripMenuItem cmiMultiColumnSortStack;
		private SplitContainer splitContainer;
		private GridColumn gridColumnStackId;
		private GridColumn gridColumnErrorMsg;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem cmiShowErrors;
		private ToolStrip toolStripBookmark;
		private ToolStripLabel toolStripLabel1;
		private ContextMenuStrip contextMenuBookmark;
		private ToolStripMenuItem cmiRemoveMarker;
		private ToolStripMenuItem cmiRemoveAllMarker;
		private ContextMenuStrip contextMenuError;
		private ToolStripMenuItem cmiSelectStack;
		private ToolStripSeparator toolStripMenuItem4;
		private ToolStripMenuItem cmiShowErrors2;
		/// <summary>
		/// Parent item whose drop-down is filled once at construction from configuration.
		/// </summary>
		private ToolStripMenuItem cmiStackSetBackTo;
        private ToolStripSeparator toolStripMenuItem5;
        private ToolStripMenuItem cmiShowStream;
        private IxleRen.Common.Components.SandGridEx gridError;
        private IxleRen.Common.Components.SandGridEx gridStack;
        /// <summary>
        /// Shown, together with Move to error and Abandon, only when
        /// _exposeMoveToErrorAbandonResubmit is true.
        /// </summary>
        private ToolStripMenuItem cmiStackResubmit;
        private ToolStripMenuItem cmiStackMoveToError;
        private ToolStripMenuItem cmiStackAbandon;
        /// <summary>
        /// Hidden together with the classic command items.
        /// </summary>
        private ToolStripSeparator toolStripSeparator3;
	}
}
