namespace IxleRen.Odin.OdinViews.Dialogs
{
    partial class ViewGridSortColumnsDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewGridSortColumnsDialog));
            Divelements.SandGrid.Rendering.WindowsXPRenderer windowsXPRenderer1 = new Divelements.SandGrid.Rendering.WindowsXPRenderer();
            this.buttonDown = new System.Windows.Forms.Button();
            this.buttonUp = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.gridDBColumns = new Divelements.SandGrid.SandGrid();
            this.gridColumnName = new Divelements.SandGrid.GridColumn();
            this.gridColumnSort = new Divelements.SandGrid.GridColumn();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // buttonDown
            // 
            resources.ApplyResources(this.buttonDown, "buttonDown");
            this.buttonDown.Name = "buttonDown";
            this.buttonDown.UseVisualStyleBackColor = true;
            this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
            // 
            // buttonUp
            // 
            resources.ApplyResources(this.buttonUp, "buttonUp");
            this.buttonUp.Name = "buttonUp";
            this.buttonUp.UseVisualStyleBackColor = true;
            this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            // 
            // gridDBColumns
            // 
            this.gridDBColumns.AllowMultipleSelection = false;
            resources.ApplyResources(this.gridDBColumns, "gridDBColumns");
            this.gridDBColumns.ColumnClickBehavior = Divelements.SandGrid.ColumnClickBehavior.None;
            this.gridDBColumns.Columns.AddRange(new Divelements.SandGrid.GridColumn[] {
            this.gridColumnName,
            this.gridColumnSort});
            this.gridDBColumns.ImageTextSeparation = 1;
            this.gridDBColumns.KeyboardEditMode = Divelements.SandGrid.KeyboardEditMode.EditOnKeystrokeOrF2;
            this.gridDBColumns.MouseEditMode = Divelements.SandGrid.MouseEditMode.SingleClick;
            this.gridDBColumns.Name = "gridDBColumns";
            this.gridDBColumns.Renderer = windowsXPRenderer1;
            this.gridDBColumns.RowDragBehavior = Divelements.SandGrid.RowDragBehavior.Move;
            this.gridDBColumns.RowEditMode = Divelements.SandGrid.RowEditMode.FullRow;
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
            this.gridColumnName.AutoSortType = Divelements.SandGrid.ColumnAutoSortType.None;
            this.gridColumnName.Clickable = false;
            resources.ApplyResources(this.gridColumnName, "gridColumnName");
            this.gridColumnName.MinimumWidth = 36;
            this.gridColumnName.Width = 36;
            // 
            // gridColumnSort
            // 
            this.gridColumnSort.AllowReorder = false;
            this.gridColumnSort.AutoSize = Divelements.SandGrid.ColumnAutoSizeMode.Contents;
            this.gridColumnSort.AutoSizeIncludeHeader = true;
            this.gridColumnSort.AutoSortType = Divelements.SandGrid.ColumnAutoSortType.None;
            this.gridColumnSort.Clickable = false;
            resources.ApplyResources(this.gridColumnSort, "gridColumnSort");
            this.gridColumnSort.Width = 56;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // ViewGridSortColumnsDialog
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
            this.Name = "ViewGridSortColumnsDialog";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button buttonDown;
        private System.Windows.Forms.Button buttonUp;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private Divelements.SandGrid.SandGrid gridDBColumns;
        private Divelements.SandGrid.GridColumn gridColumnName;
        private System.Windows.Forms.Label label1;
        private Divelements.SandGrid.GridColumn gridColumnSort;
    }
}
