namespace IxleRen.Odin.OdinViews.Dialogs;

partial class VariableDialog {
	private System.ComponentModel.IContainer components = null;
	private System.Windows.Forms.Button btOk;
	private Divelements.SandGrid.SandGrid varGrid;
	private Divelements.SandGrid.GridColumn variableNameColumn;
	private Divelements.SandGrid.GridColumn variableValueColumn;
	private System.Windows.Forms.Label label1;

	protected override void Dispose(bool disposing) {
		if (disposing && components != null) {
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent() {
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VariableDialog));
		Divelements.SandGrid.Rendering.WindowsXPRenderer windowsXPRenderer1 = new Divelements.SandGrid.Rendering.WindowsXPRenderer();
		this.btOk = new System.Windows.Forms.Button();
		this.varGrid = new Divelements.SandGrid.SandGrid();
		this.variableNameColumn = new Divelements.SandGrid.GridColumn();
		this.variableValueColumn = new Divelements.SandGrid.GridColumn();
		this.label1 = new System.Windows.Forms.Label();
		this.SuspendLayout();
		// 
		// btOk
		// 
		this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
		resources.ApplyResources(this.btOk, "btOk");
		this.btOk.Name = "btOk";
		this.btOk.UseVisualStyleBackColor = true;
		// 
		// varGrid
		// 
		this.varGrid.Columns.AddRange(new Divelements.SandGrid.GridColumn[] {
			this.variableNameColumn,
			this.variableValueColumn});
		this.varGrid.KeyboardEditMode = Divelements.SandGrid.KeyboardEditMode.EditOnKeyOrF2;
		resources.ApplyResources(this.varGrid, "varGrid");
		this.varGrid.MouseEditMode = Divelements.SandGrid.MouseEditMode.DoubleClick;
		this.varGrid.Name = "varGrid";
		this.varGrid.PrimaryColumn = this.variableValueColumn;
		this.varGrid.Renderer = windowsXPRenderer1;
		// 
		// variableNameColumn
		// 
		this.variableNameColumn.AllowEditing = false;
		this.variableNameColumn.AllowReorder = false;
		resources.ApplyResources(this.variableNameColumn, "variableNameColumn");
		this.variableNameColumn.Width = 183;
		// 
		// variableValueColumn
		// 
		this.variableValueColumn.AllowReorder = false;
		resources.ApplyResources(this.variableValueColumn, "variableValueColumn");
		// 
		// label1
		// 
		resources.ApplyResources(this.label1, "label1");
		this.label1.Name = "label1";
		// 
		// VariableDialog
		// 
		this.AcceptButton = this.btOk;
		resources.ApplyResources(this, "$this");
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.label1);
		this.Controls.Add(this.varGrid);
		this.Controls.Add(this.btOk);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "VariableDialog";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
