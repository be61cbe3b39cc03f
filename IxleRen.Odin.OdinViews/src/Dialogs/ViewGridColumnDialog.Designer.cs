namespace IxleRen.Odin.OdinViews.Dialogs;

partial class ViewGridColumnDialog {
	private System.ComponentModel.IContainer components = null;
	private System.Windows.Forms.Label label1;
	private Divelements.SandGrid.SandGrid gridDBColumns;
	private System.Windows.Forms.Button buttonOk;
	private System.Windows.Forms.Button buttonCancel;
	private System.Windows.Forms.Button buttonUp;
	private System.Windows.Forms.Button buttonDown;
	private Divelements.SandGrid.GridColumn gridColumnName;
	private Divelements.SandGrid.Specialized.GridIntegerColumn gridColumnSize;
	private Divelements.SandGrid.GridColumn gridColumnVisible;

	protected override void Dispose(bool disposing) {
		if (disposing && components != null) {
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent() {
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewGridColumnDialog));
		Divelements.SandGrid.Rendering.WindowsXPRenderer windowsXPRenderer1 = new Divelements.SandGrid.Rendering.WindowsXPRenderer();
		this.label1 = new System.Windows.Forms.Label();
		this.gridDBColumns = new Divelements.SandGrid.SandGrid();
		this.gridColumnName = new Divelements.SandGrid.GridColumn();
		this.gridColumnSize = new Divelements.SandGrid.Specialized.GridIntegerColumn();
		this.gridColumnVisible = new Divelements.SandGrid.GridColumn();
		this.buttonOk = new System.Windows.Forms.Button();
		this.buttonCancel = new System.Windows.Forms.Button();
		this.buttonUp = new System.Windows.Forms.Button();
		this.buttonDown = new System.Windows.Forms.Button();
		this.SuspendLayout();
		// 
		// label1
		// 
		resources.ApplyResources(this.label1, "label1");
		this.label1.Name = "label1";
		// 
		// gridDBColumns
		// 
		this.gridDBColumns.AllowMultipleSelection = false;
		resources.ApplyResources(this.gridDBColumns, "gridDBColumns");
		this.gridDBColumns.ColumnClickBehavior = Divelements.SandGrid.ColumnClickBehavior.None;
		this.gridDBColumns.Columns.AddRange(new Divelements.SandGrid.GridColumn[] {
			this.gridColumnName,
			this.gridColumnSize,
			this.gridColumnVisible});
		this.gridDBColumns.ImageTextSeparation = 1;
		this.gridDBColumns.KeyboardEditMode = Divelements.SandGrid.KeyboardEditMode.EditOnKeyOrF2;
		this.gridDBColumns.MouseEditMode = Divelements.SandGrid.MouseEditMode.DoubleClick;
		this.gridDBColumns.Name = "gridDBColumns";
		this.gridDBColumns.Renderer = windowsXPRenderer1;
		this.gridDBColumns.RowDragBehavior = Divelements.SandGrid.RowDragBehavior.Move;
		this.gridDBColumns.RowEditMode = Divelements.SandGrid.RowEditMode.Immediate;
		this.gridDBColumns.SelectionGranularity = Divelements.SandGrid.SelectionGranularity.Cell;
		this.gridDBColumns.ShowTreeLines = false;
		this.gridDBColumns.SelectionChanged += new Divelements.SandGrid.SelectionChangedEventHandler(this.gridDBColumns_SelectionChanged);
		this.gridDBColumns.BeforeEdit += new Divelements.SandGrid.GridBeforeEditEventHandler(this.gridDBColumns_BeforeEdit);
		// 
		// gridColumnName
		// 
		this.gridColumnName.AllowEditing = false;
		this.gridColumnName.AllowReorder = false;
		this.gridColumnName.AutoSize = Divelements.SandGrid.ColumnAutoSizeMode.Contents;
		this.gridColumnName.AutoSizeIncludeHeader = true;
		resources.ApplyResources(this.gridColumnName, "gridColumnName");
		this.gridColumnName.MinimumWidth = 36;
		this.gridColumnName.Width = 36;
		// 
		// gridColumnSize
		// 
		this.gridColumnSize.AllowReorder = false;
		this.gridColumnSize.AutoSize = Divelements.SandGrid.ColumnAutoSizeMode.Contents;
		this.gridColumnSize.AutoSizeIncludeHeader = true;
		resources.ApplyResources(this.gridColumnSize, "gridColumnSize");
		this.gridColumnSize.MinimumWidth = 36;
		this.gridColumnSize.Width = 36;
		// 
		// gridColumnVisible
		// 
		this.gridColumnVisible.AllowReorder = false;
		this.gridColumnVisible.AutoSize = Divelements.SandGrid.ColumnAutoSizeMode.Contents;
		this.gridColumnVisible.AutoSizeIncludeHeader = true;
		resources.ApplyResources(this.gridColumnVisible, "gridColumnVisible");
		this.gridColumnVisible.MinimumWidth = 36;
		this.gridColumnVisible.Width = 47;
		// 
		// buttonOk
		// 
		resources.ApplyResources(this.buttonOk, "buttonOk");
		this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.buttonOk.Name = "buttonOk";
		this.buttonOk.UseVisualStyleBackColor = true;
		// 
		// buttonCancel
		// 
		resources.ApplyResources(this.buttonCancel, "buttonCancel");
		this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.buttonCancel.Name = "buttonCancel";
		this.buttonCancel.UseVisualStyleBackColor = true;
		// 
		// buttonUp
		// 
		resources.ApplyResources(this.buttonUp, "buttonUp");
		this.buttonUp.Name = "buttonUp";
		this.buttonUp.UseVisualStyleBackColor = true;
		this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
		// 
		// buttonDown
		// 
		resources.ApplyResources(this.buttonDown, "buttonDown");
		this.buttonDown.Name = "buttonDown";
		this.buttonDown.UseVisualStyleBackColor = true;
		this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
		// 
		// ViewGridColumnDialog
		// 
		this.AcceptButton = this.buttonOk;
		resources.ApplyResources(this, "$this");
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.CancelButton = this.buttonCancel;
		this.Controls.Add(this.buttonDown);
		this.Controls.Add(this.buttonUp);
		this.Controls.Add(this.buttonCancel);
		this.Controls.Add(this.buttonOk);
		this.Controls.Add(this.gridDBColumns);
		this.Controls.Add(this.label1);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "ViewGridColumnDialog";
		this.ShowInTaskbar = false;
		this.TopMost = true;
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
