/*
 * Edits or shows one stack using four grids and two number fields, all filled through the stack
 * edit controller by selects that each take one "ID" parameter. Initialize sets the stack id and
 * the edit mode, loads the column definitions and calls UpdatePage, which reloads the stack, its
 * envelopes and its jobs; when exactly one envelope is selected, its jobs are loaded into the
 * lower grid. Priority and hold time are compared with the values last loaded, and that comparison
 * drives the save button. SaveChanges and the context menu actions call the controller and then
 * reload the whole page, and UpdatePage does nothing until Initialize has set a stack id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using Divelements.SandGrid;
using IxleRen.Common.Components;
using IxleRen.Common.Forms;
using IxleRen.Common.Foundation;
using IxleRen.Common.Types;
using IxleRen.Odin.OdinViews.GridDataObjects;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace IxleRen.Odin.OdinViews.WorkItems
{
	/// <summary>
	/// Shows one stack (ViewStackEditStack), its envelopes (ViewStackEditEnvelopes) with the jobs of
	/// the selected envelope (ViewStackEditEnvelopesJobs), and its jobs (ViewStackEditJobs). In edit
	/// mode the priority and hold time can be changed and saved, and envelopes and jobs removed or
	/// their state and printer set; each of these goes through the stack edit controller.
	/// </summary>
	[SmartPart]
	public partial class StackEditView : AbstractOdinView
	{
		/// <summary>
		/// The name of the single parameter every select here takes: the stack id, or for the
		/// envelope's jobs the envelope id.
		/// </summary>
		private const string IdParameter = "ID";

		private readonly SandGridEx fStackGrid = new SandGridEx { Name = "fStackGrid" };
		private readonly SandGridEx fEnvelopeGrid = new SandGridEx { Name = "fEnvelopeGrid" };
		private readonly SandGridEx fEnvelopeJobGrid = new SandGridEx { Name = "fEnvelopeJobGrid" };
		private readonly SandGridEx fJobGrid = new SandGridEx { Name = "fJobGrid" };
		/// <summary>
		/// Priority is kept within 0 to 32767 and hold time to 0 or more; a loaded value outside
		/// these ranges makes setting Value throw in UpdatePage.
		/// </summary>
		private readonly NumericUpDown fPriority = new NumericUpDown { Minimum = 0, Maximum = short.MaxValue, Width = 80 };
		private readonly NumericUpDown fHoldTime = new NumericUpDown { Minimum = 0, Maximum = int.MaxValue, Width = 80 };
		private readonly ContextMenuStrip fEnvelopeMenu = new ContextMenuStrip();
		/// <summary>
		/// One job menu serves both job grids; its actions pick the grid that has focus.
		/// </summary>
		private readonly ContextMenuStrip fJobMenu = new ContextMenuStrip();
		private readonly TabPage envelopesTab = new TabPage();
		private readonly TabPage jobsTab = new TabPage();
		private IxleRenDesignTimeHostObject fStackDefinition;
		private string fStackId;
		private bool fEdit;
		/// <summary>
		/// True while UpdatePage writes loaded values into the number fields, so that Value_Changed
		/// does not count them as user edits.
		/// </summary>
		private bool fLoading;
		/// <summary>
		/// The baselines for PriorityChanged and HoldTimeChanged, taken from the stack row last
		/// loaded.
		/// </summary>
		private int fLoadedPriority;
		private int fLoadedHoldTime;

		public StackEditView()
		{
			FlowLayoutPanel values = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 30 };
			values.Controls.Add(new Label { Text = "ODS_PRIORITY", AutoSize = true, Padding = new Padding(0, 6, 0, 0) });
			values.Controls.Add(fPriority);
			values.Controls.Add(new Label { Text = "ODS_HOLDTIME", AutoSize = true, Padding = new Padding(0, 6, 0, 0) });
			values.Controls.Add(fHoldTime);
			fPriority.ValueChanged += Value_Changed;
			fHoldTime.ValueChanged += Value_Changed;

			fStackGrid.Dock = DockStyle.Top;
			fStackGrid.Height = 60;
			fEnvelopeGrid.Dock = DockStyle.Fill;
			fEnvelopeJobGrid.Dock = DockStyle.Bottom;
			fEnvelopeJobGrid.Height = 150;
			fJobGrid.Dock = DockStyle.Fill;
			fEnvelopeGrid.AllowMultipleSelection = true;
			fEnvelopeJobGrid.AllowMultipleSelection = true;
			fJobGrid.AllowMultipleSelection = true;
			// Each change in the envelope selection reloads the lower job grid.
			fEnvelopeGrid.SelectionChanged += (s, e) => PopulateEnvelopeJobGrid();

			fEnvelopeMenu.Items.Add(SR.TitleRemoveEnvelopeFromStack, null, (s, e) => RemoveEnvelopes());
			fJobMenu.Items.Add(SR.ContextMenuRemoveJob, null, (s, e) => RemoveJobs());
			ToolStripMenuItem jobState = new ToolStripMenuItem(SR.TitleJobSelect);
			foreach (OdinJobState state in new[] { OdinJobState.Created, OdinJobState.RenditionCreated, OdinJobState.Printed, OdinJobState.Disposed })
			{
				// Each menu item captures its own copy of the state, so every item sets the state
				// it is labelled with.
				OdinJobState target = state;
				jobState.DropDownItems.Add(state.ToString(), null, (s, e) => SetJobState(target));
			}
			fJobMenu.Items.Add(jobState);
			fEnvelopeGrid.ContextMenuStrip = fEnvelopeMenu;
			fEnvelopeJobGrid.ContextMenuStrip = fJobMenu;
			fJobGrid.ContextMenuStrip = fJobMenu;

			TabControl tabs = new TabControl { Dock = DockStyle.Fill };
			TabPage envelopes = envelopesTab;
			// WinForms docks controls in reverse order of adding: the envelope job grid takes the
			// bottom first and the envelope grid fills the rest; likewise, below, values goes to
			// the very top, the stack grid sits under it, and the tab control fills what is left.
			envelopes.Controls.Add(fEnvelopeGrid);
			envelopes.Controls.Add(fEnvelopeJobGrid);
			TabPage jobs = jobsTab;
			jobs.Controls.Add(fJobGrid);
			tabs.TabPages.Add(envelopes);
			tabs.TabPages.Add(jobs);
			Controls.Add(tabs);
			Controls.Add(fStackGrid);
			Controls.Add(values);
		}

		public bool PriorityChanged
		{
			get { return (int)fPriority.Value != fLoadedPriority; }
		}

		public bool HoldTimeChanged
		{
			get { return (int)fHoldTime.Value != fLoadedHoldTime; }
		}

		public StackEditController StackEditController
		{
			get { return (StackEditController)Controller; }
		}

		protected override IxleRenDesignTimeHostObject DataProviderDefinition
		{
			get { return fStackDefinition; }
		}

		/// <summary>The stack edit view has no condition of its own: its selects take the stack id.</summary>
		public override void InitializeView()
		{
		}

		/// <summary>Shows the stack; edit false shows it read-only.</summary>
		public void Initialize(string stackId, bool edit)
		{
			fStackId = stackId;
			fEdit = edit;
			fPriority.Enabled = edit;
			fHoldTime.Enabled = edit;
			// Outside edit mode the grids get no context menu, so nothing can be removed or
			// changed.
			fEnvelopeGrid.ContextMenuStrip = edit ? fEnvelopeMenu : null;
			fEnvelopeJobGrid.ContextMenuStrip = edit ? fJobMenu : null;
			fJobGrid.ContextMenuStrip = edit ? fJobMenu : null;
			fStackDefinition = StackEditController.LoadDataProviderDefintion("ViewStackEditStack");
			// The tab titles show 0 until UpdatePage puts in the loaded counts.
			envelopesTab.Text = SR.EnvelopesOfStack(stackId, 0);
			jobsTab.Text = SR.JobsOfStack(stackId, 0);
			InitializeGrid(fStackGrid, GetSqlColumns(fStackDefinition), null);
			InitializeGrid(fEnvelopeGrid, GetSqlColumns(StackEditController.LoadDataProviderDefintion("ViewStackEditEnvelopes")), null);
			InitializeGrid(fEnvelopeJobGrid, GetSqlColumns(StackEditController.LoadDataProviderDefintion("ViewStackEditEnvelopesJobs")), null);
			InitializeGrid(fJobGrid, GetSqlColumns(StackEditController.LoadDataProviderDefintion("ViewStackEditJobs")), null);
			UpdatePage();
		}

		public override void UpdatePage()
		{
			if (string.IsNullOrEmpty(fStackId))
			{
				return;
			}
			using (CommonCursor.WaitCursor)
			{
				DataTable stack = Load("ViewStackEditStack", IdParameter, fStackId);
				PopulateGrid(fStackGrid, stack, GridDataRowType.Stack);
				// With no stack row, the number fields and their baselines keep their previous
				// values.
				if (stack.Rows.Count > 0)
				{
					fLoading = true;
					try
					{
						fLoadedPriority = Convert.ToInt32(stack.Rows[0]["ODS_PRIORITY"]);
						fLoadedHoldTime = Convert.ToInt32(stack.Rows[0]["ODS_HOLDTIME"]);
						// The baselines are set before the fields, so both Changed properties read
						// false afterwards.
						fPriority.Value = fLoadedPriority;
						fHoldTime.Value = fLoadedHoldTime;
					}
					finally
					{
						fLoading = false;
					}
				}
				DataTable envelopes = Load("ViewStackEditEnvelopes", IdParameter, fStackId);
				PopulateGrid(fEnvelopeGrid, envelopes, GridDataRowType.Envelope);
				envelopesTab.Text = SR.EnvelopesOfStack(fStackId, envelopes.Rows.Count);
				DataTable jobs = Load("ViewStackEditJobs", IdParameter, fStackId);
				PopulateGrid(fJobGrid, jobs, GridDataRowType.Job);
				jobsTab.Text = SR.JobsOfStack(fStackId, jobs.Rows.Count);
				// Leaves the envelope job grid empty unless exactly one envelope is selected.
				PopulateEnvelopeJobGrid();
			}
		}

		/// <summary>Saves the changed priority and hold time; false (after showing why) when one fails.</summary>
		public bool SaveChanges()
		{
			List<string> errors = new List<string>();
			if (PriorityChanged)
			{
				// Each controller call returns an error message, or null or empty on success, and
				// the empty ones are removed below; if the priority saves but the hold time fails,
				// one message is shown and the method returns false.
				errors.Add(StackEditController.SetStackPriority(fStackId, (int)fPriority.Value));
			}
			if (HoldTimeChanged)
			{
				errors.Add(StackEditController.SetStackHoldTime(fStackId, (int)fHoldTime.Value));
			}
			errors.RemoveAll(string.IsNullOrEmpty);
			// The page is reloaded before errors are reported, so the fields show what was loaded
			// back, including the old value where a save failed.
			UpdatePage();
			if (errors.Count > 0)
			{
				MessageBox.Show(string.Join(Environment.NewLine, errors.ToArray()), SR.TitleError, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			return true;
		}

		private DataTable Load(string select, string parameterName, string value)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add(parameterName, value);
			// Every select runs its "default" condition, and only page 1 comes back.
			DataRequestInfo request = StackEditController.LoadDataRequestInfo(select, "default", parameters);
			return StackEditController.LoadData(request, 1).Tables[0];
		}

		private void PopulateEnvelopeJobGrid()
		{
			fEnvelopeJobGrid.Rows.Clear();
			if (fEnvelopeGrid.SelectedElementCount == 1)
			{
				// The ODE_ID of the single selected envelope becomes the ID parameter of the
				// envelope jobs select.
				string envelopeId = Convert.ToString(((BaseGridDataRow)fEnvelopeGrid.SelectedElements[0]).DataRow["ODE_ID"]);
				PopulateGrid(fEnvelopeJobGrid, Load("ViewStackEditEnvelopesJobs", IdParameter, envelopeId), GridDataRowType.Job);
			}
		}

		private void Value_Changed(object sender, EventArgs e)
		{
			if (fLoading)
			{
				return;
			}
			StackEditViewWorkItem workItem = StackEditController.StackEditWorkItem;
			// The save button follows the comparison with the loaded values, so setting a field
			// back to its old value turns the button off again.
			workItem.IsModified = PriorityChanged || HoldTimeChanged;
			workItem.OdinViewModuleInit.StackEditSaveButton.Enabled = workItem.IsModified;
		}

		private void RemoveEnvelopes()
		{
			DataRow[] rows = GetSelectedDataRows(fEnvelopeGrid);
			// Nothing happens without a selection or a Yes; the question names only the first
			// selected envelope, but every selected row is passed on.
			if (rows.Length == 0 || MessageBox.Show(SR.QuestionRemoveEnvelopeFromStack(Convert.ToString(rows[0]["ODE_ID"])), SR.TitleRemoveEnvelopeFromStack, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
			{
				return;
			}
			ShowErrors(StackEditController.RemoveEnvelopeFromStack(rows));
		}

		private void RemoveJobs()
		{
			// Uses the selected envelope's job grid if it has focus, and the stack's job grid
			// otherwise.
			SandGrid grid = fEnvelopeJobGrid.Focused ? (SandGrid)fEnvelopeJobGrid : fJobGrid;
			DataRow[] rows = GetSelectedDataRows(grid);
			if (rows.Length == 0 || MessageBox.Show(SR.QuestionRemoveJobFromEnvelopeStack(Convert.ToString(rows[0]["ODJ_ENV_ID"])), SR.TitleRemoveJob, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
			{
				return;
			}
			// The first selected row's envelope id is passed for all the selected rows.
			ShowErrors(StackEditController.RemoveJobFromEnvelopeStack(fStackId, Convert.ToString(rows[0]["ODJ_ENV_ID"]), rows));
		}

		private void SetJobState(OdinJobState state)
		{
			SandGrid grid = fEnvelopeJobGrid.Focused ? (SandGrid)fEnvelopeJobGrid : fJobGrid;
			// Setting a state asks for no confirmation.
			ShowErrors(StackEditController.SetJobState(state, GetSelectedDataRows(grid)));
		}

		private void ShowErrors(Dictionary<DataRow, string> errors)
		{
			// The page is reloaded first, so the grids show the outcome even when some rows
			// failed; then each message is traced and all of them are shown in one box.
			UpdatePage();
			if (errors.Count > 0)
			{
				foreach (string message in errors.Values)
				{
					StackEditController.OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, OdinViewErrorConstant.SaveChanges, message);
				}
				MessageBox.Show(string.Join(Environment.NewLine, new List<string>(errors.Values).ToArray()), SR.TitleError, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
