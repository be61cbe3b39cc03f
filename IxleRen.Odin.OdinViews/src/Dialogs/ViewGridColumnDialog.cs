/*
 * Edits the order, width and visibility of another grid's columns. ShowDialog builds one row per
 * target column, taking settings from the given view or from a view made from the columns
 * themselves, and lists the rows in current display order. Up and Down reorder rows, and
 * UpdateButtons enables them only where a move is possible. On OK the rows' field settings and
 * order are written back to the target columns; the form's position and size persist in user
 * settings.
 */
using System.Windows.Forms;
using Divelements.SandGrid;
using IxleRen.Common.Resources;
using IxleRen.Odin.OdinViews.Properties;
using IxleRen.Odin.Types;

namespace IxleRen.Odin.OdinViews.Dialogs;

public partial class ViewGridColumnDialog : Form {
	// Members
	private SandGrid fGrid;
	private OdinView fView;

	// Constructors
	public ViewGridColumnDialog() {
		// These handlers restore the saved position and size on load and store them again on
		// close.
		Load += ViewGridColumnDialog_Load;
		FormClosing += ViewGridColumnDialog_FormClosing;

		InitializeComponent();
		SetColumnCaption();
		gridColumnVisible.EditorType = typeof(GridComboBoxEditor);
		buttonUp.Image = GlobalImageList.GetImage(ImageListType.Small, ImageConstants.Arrow_Up_Blue);
		buttonDown.Image = GlobalImageList.GetImage(ImageListType.Small, ImageConstants.Arrow_Down_Blue);
	}

	// Private Methods
	private void SetColumnCaption() {
		gridColumnName.HeaderText = SR.Name;
		gridColumnSize.HeaderText = SR.Size;
		gridColumnVisible.HeaderText = SR.Visible;
	}

	// Event Handlers
	private void ViewGridColumnDialog_Load(object sender, System.EventArgs e) {
		// An empty point or size means nothing was saved yet, so the designer layout is kept.
		var location = Settings.Default.ViewGridColumnDialogFormPosition;
		if (!location.IsEmpty)
			Location = location;

		var size = Settings.Default.ViewGridColumnDialogFormSize;
		if (!size.IsEmpty)
			Size = size;
	}

	private void ViewGridColumnDialog_FormClosing(object sender, FormClosingEventArgs e) {
		Settings.Default.ViewGridColumnDialogFormPosition = Location;
		Settings.Default.ViewGridColumnDialogFormSize = Size;
		// Saving happens on every close, whether the user pressed OK or Cancel.
		Settings.Default.Save();
	}

	/// <summary>
	/// The Visible column uses a combo box editor (set in the constructor); it offers Yes and No
	/// mapped to true and false, and DropDownList blocks free text.
	/// </summary>
	private void gridDBColumns_BeforeEdit(object sender, GridBeforeEditEventArgs e) {
		if (e.Column == gridColumnVisible) {
			var editor = e.Editor as GridComboBoxEditor;
			editor.DropDownStyle = ComboBoxStyle.DropDownList;
			editor.Populate(new NameValuePair[] {
				new(SR.Yes, true),
				new(SR.No, false)
			});
		}
	}

	private void buttonUp_Click(object sender, System.EventArgs e) {
		if (gridDBColumns.SelectedElementCount == 0) return;

		// Selection works per cell, so the selected element may be a cell rather than a row; its
		// parent row is used then.
		var gd = (gridDBColumns.SelectedElements[0] as GridDataObjects.GridDBFieldRow) ?? (GridDataObjects.GridDBFieldRow)((GridCell)gridDBColumns.SelectedElements[0]).ParentRow;
		var index = gd.IndexInGrid;
		if (index == 0) return;

		gridDBColumns.Rows.Insert(index - 1, gd);
		// Reselecting the moved row lets UpdateButtons read its new position.
		gridDBColumns.SelectElement(gd);
		UpdateButtons();
	}

	private void buttonDown_Click(object sender, System.EventArgs e) {
		if (gridDBColumns.SelectedElementCount == 0) return;

		var gd = (gridDBColumns.SelectedElements[0] as GridDataObjects.GridDBFieldRow) ?? (GridDataObjects.GridDBFieldRow)((GridCell)gridDBColumns.SelectedElements[0]).ParentRow;
		// On the last row this index equals Rows.Count, so nothing moves but the buttons are still
		// refreshed.
		var index = gd.IndexInGrid + 1;
		if (index < gridDBColumns.Rows.Count) {
			gridDBColumns.Rows.Insert(index, gd);
			gridDBColumns.SelectElement(gd);
		}
		UpdateButtons();
	}

	private void gridDBColumns_SelectionChanged(object sender, SelectionChangedEventArgs e) {
		// UpdateButtons returns early with no selection, so both buttons are disabled here
		// instead.
		if (gridDBColumns.SelectedElementCount == 0) {
			buttonUp.Enabled = false;
			buttonDown.Enabled = false;
		} else
			UpdateButtons();
	}

	// Private Method
	private void UpdateButtons() {
		if (gridDBColumns.SelectedElementCount == 0) return;
		var row = gridDBColumns.SelectedElements[0] as GridRow;
		if (row == null)
			row = ((GridCell)gridDBColumns.SelectedElements[0]).ParentRow;
		var index = row.IndexInGrid;
		// With 3 rows, index 2 enables Up and disables Down; index 0 enables only Down.
		buttonUp.Enabled = index > 0;
		buttonDown.Enabled = index + 1 < gridDBColumns.Rows.Count;
	}

	// Public Methods
	public DialogResult ShowDialog(SandGrid grid, OdinView view) {
		fGrid = grid;
		fView = view;

		// Without a view, one is built from the grid's current columns, using -1 as the size of
		// content-autosized columns.
		if (fView == null) {
			fView = new OdinView();
			for (var i = 0; i < fGrid.Columns.Count; i++) {
				var col = fGrid.Columns[i];
				var field = new OdinViewField {
					Name = col.DataPropertyName,
					ColumnSize = col.AutoSize == ColumnAutoSizeMode.Contents ? -1 : col.Width,
					ColumnTitle = col.HeaderText,
					IsColumnVisible = col.Visible
				};
				fView.Fields.Add(field);
			}
		}

		var rows = new GridDataObjects.GridDBFieldRow[grid.Columns.Count];  //in case the DisplayIndex is different from Index, we need to organize it
		for (var i = 0; i < fGrid.Columns.Count; i++) {
			var col = fGrid.Columns[i];
			var field = fView.GetField(col.DataPropertyName);
			var size = col.AutoSize == ColumnAutoSizeMode.Contents ? -1 : col.Width;
			var row = new GridDataObjects.GridDBFieldRow(field, new[] { $"{col.HeaderText} ({col.DataPropertyName.ToUpper()})", size.ToString(), col.Visible ? SR.Yes : SR.No }) {
				Tag = col
			};
			// Rows are placed by DisplayIndex, so columns with DisplayIndex 2, 0, 1 appear as the
			// second, third, then first column; this needs distinct indices from 0 to Count-1.
			rows[col.DisplayIndex] = row;
		}
		gridDBColumns.Rows.AddRange(rows);

		var result = base.ShowDialog();
		// Only OK changes the target columns; Cancel leaves them as they were.
		if (result == DialogResult.OK) {
			//set the information on the real columns
			for (var i = 0; i < gridDBColumns.Rows.Count; i++) {
				var row = (GridDataObjects.GridDBFieldRow)gridDBColumns.Rows[i];
				var col = (GridColumn)row.Tag;
				// A positive size gives a fixed width; 0 or -1 switches the column back to sizing
				// by its contents.
				if (row.Field.ColumnSize > 0) {
					col.AutoSize = ColumnAutoSizeMode.None;
					col.Width = row.Field.ColumnSize;
				} else {
					col.AutoSize = ColumnAutoSizeMode.Contents;
					col.AutoSizeIncludeHeader = true;
				}
				col.Visible = row.Field.IsColumnVisible;
			}
			fGrid.Columns.SetDisplayIndices(GetDisplayIndices());
		}

		return result;
	}

	/// <summary>
	/// Inverts row order into a map from column Index to display position: rows holding columns 1,
	/// 2, 0 yield [2, 0, 1].
	/// </summary>
	public int[] GetDisplayIndices() {
		var retVal = new int[gridDBColumns.Rows.Count];
		for (var i = 0; i < gridDBColumns.Rows.Count; i++) {
			var index = ((GridColumn)gridDBColumns.Rows[i].Tag).Index;
			retVal[index] = i;
		}
		return retVal;
	}
}
