/*
 * Shows each variable name in a read-only grid column beside a blank, editable value cell.
 * Populate adds one row per variable; after the dialog closes, TransferInput writes row i's value
 * cell to variables[i], so both calls need the same collection in the same order.
 */
using System.Windows.Forms;
using IxleRen.Odin.Types;
using Divelements.SandGrid;

namespace IxleRen.Odin.OdinViews.Dialogs;

public partial class VariableDialog : Form {
	// Constructor
	public VariableDialog() {
		InitializeComponent();
		SetColumnCaption();
	}

	// Private Methods
	private void SetColumnCaption() {
		variableNameColumn.HeaderText = SR.Name;
		variableValueColumn.HeaderText = SR.Value;
	}

	// Public Methods
	public void Populate(System.Collections.ObjectModel.ReadOnlyCollection<OdinWhereVariable> variables) {
		foreach (var var in variables) {
			var row = new GridRow(var.Name, string.Empty);
			varGrid.Rows.Add(row);
		}
	}

	public void TransferInput(System.Collections.ObjectModel.ReadOnlyCollection<OdinWhereVariable> variables) {
		for (var i = 0; i < varGrid.Rows.Count; i++) {
			var row = varGrid.Rows[i];
			variables[i].Value = row.Cells[1].GetValue().ToString();
		}
	}
}
