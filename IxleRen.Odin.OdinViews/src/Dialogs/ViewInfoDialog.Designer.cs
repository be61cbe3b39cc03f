namespace IxleRen.Odin.OdinViews.Dialogs
{
    partial class ViewInfoDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewInfoDialog));
            Divelements.SandGrid.Rendering.WindowsXPRenderer windowsXPRenderer1 = new Divelements.SandGrid.Rendering.WindowsXPRenderer();
            this.btOk = new System.Windows.Forms.Button();
            this.fAttributeGrid = new Divelements.SandGrid.SandGrid();
            this.columnName = new Divelements.SandGrid.GridColumn();
            this.columnValue = new Divelements.SandGrid.GridColumn();
            this.SuspendLayout();
            // 
            // btOk
            // 
            this.btOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btOk, "btOk");
            this.btOk.Name = "btOk";
            this.btOk.UseVisualStyleBackColor = true;
            // 
            // fAttributeGrid
            // 
            this.fAttributeGrid.ColumnClickBehavior = Divelements.SandGrid.ColumnClickBehavior.None;
            this.fAttributeGrid.Columns.AddRange(new Divelements.SandGrid.GridColumn[] {
            this.columnName,
            this.columnValue});
            resources.ApplyResources(this.fAttributeGrid, "fAttributeGrid");
            this.fAttributeGrid.Name = "fAttributeGrid";
            this.fAttributeGrid.Renderer = windowsXPRenderer1;
            // 
            // columnName
            // 
            this.columnName.AllowEditing = false;
            this.columnName.AllowReorder = false;
            resources.ApplyResources(this.columnName, "columnName");
            this.columnName.Width = 193;
            // 
            // columnValue
            // 
            this.columnValue.AllowEditing = false;
            this.columnValue.AllowReorder = false;
            this.columnValue.AutoSize = Divelements.SandGrid.ColumnAutoSizeMode.Spring;
            resources.ApplyResources(this.columnValue, "columnValue");
            this.columnValue.Width = 384;
            // 
            // ViewInfoDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btOk;
            this.Controls.Add(this.fAttributeGrid);
            this.Controls.Add(this.btOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ViewInfoDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button btOk;
        private Divelements.SandGrid.SandGrid fAttributeGrid;
        private Divelements.SandGrid.GridColumn columnName;
        private Divelements.SandGrid.GridColumn columnValue;
    }
}
