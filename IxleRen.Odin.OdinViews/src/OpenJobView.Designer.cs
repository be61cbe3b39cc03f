namespace IxleRen.Odin.OdinViews
{
    partial class OpenJobView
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpenJobView));
            Divelements.SandGrid.Rendering.WindowsXPRenderer windowsXPRenderer1 = new Divelements.SandGrid.Rendering.WindowsXPRenderer();
            Divelements.SandGrid.Rendering.WindowsXPRenderer windowsXPRenderer2 = new Divelements.SandGrid.Rendering.WindowsXPRenderer();
            this.contextMenuJobs = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmiShowXps = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiCreateStack = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiCreateStackPrint = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiCreateStackDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiShowErrors = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiSelectColumnsJobs = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiMultiColumnSortJobs = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainerMain = new System.Windows.Forms.SplitContainer();
            this.fJobGrid = new IxleRen.Common.Components.SandGridEx();
            this.gridError = new IxleRen.Common.Components.SandGridEx();
            this.gridColumnStackId = new Divelements.SandGrid.GridColumn();
            this.gridColumnErrorMsg = new Divelements.SandGrid.GridColumn();
            this.contextMenuError = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmiSelectJob = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiShowErrors2 = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuJobs.SuspendLayout();
            this.splitContainerMain.Panel1.SuspendLayout();
            this.splitContainerMain.Panel2.SuspendLayout();
            this.splitContainerMain.SuspendLayout();
            this.contextMenuError.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuJobs
            // 
            this.contextMenuJobs.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiShowXps,
            this.toolStripMenuItem1,
            this.cmiCreateStack,
            this.toolStripMenuItem2,
            this.cmiShowErrors,
            this.toolStripMenuItem3,
            this.cmiSelectColumnsJobs,
            this.cmiMultiColumnSortJobs,
            this.cmiRefresh});
            this.contextMenuJobs.Name = "contextMenuEnvelope";
            resources.ApplyResources(this.contextMenuJobs, "contextMenuJobs");
            this.contextMenuJobs.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuJobs_Opening);
            // 
            // cmiShowXps
            // 
            this.cmiShowXps.Name = "cmiShowXps";
            resources.ApplyResources(this.cmiShowXps, "cmiShowXps");
            this.cmiShowXps.Click += new System.EventHandler(this.cmiShowXps_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // cmiCreateStack
            // 
            this.cmiCreateStack.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiCreateStackPrint,
            this.cmiCreateStackDelete});
            this.cmiCreateStack.Name = "cmiCreateStack";
            resources.ApplyResources(this.cmiCreateStack, "cmiCreateStack");
            // 
            // cmiCreateStackPrint
            // 
            this.cmiCreateStackPrint.Name = "cmiCreateStackPrint";
            resources.ApplyResources(this.cmiCreateStackPrint, "cmiCreateStackPrint");
            this.cmiCreateStackPrint.Click += new System.EventHandler(this.cmiCreateStackPrint_Click);
            // 
            // cmiCreateStackDelete
            // 
            this.cmiCreateStackDelete.Name = "cmiCreateStackDelete";
            resources.ApplyResources(this.cmiCreateStackDelete, "cmiCreateStackDelete");
            this.cmiCreateStackDelete.Click += new System.EventHandler(this.cmiCreateStackDelete_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            // 
            // cmiShowErrors
            // 
            this.cmiShowErrors.Name = "cmiShowErrors";
            resources.ApplyResources(this.cmiShowErrors, "cmiShowErrors");
            this.cmiShowErrors.Click += new System.EventHandler(this.cmiShowErrors_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
            // 
            // cmiSelectColumnsJobs
            // 
            this.cmiSelectColumnsJobs.Name = "cmiSelectColumnsJobs";
            resources.ApplyResources(this.cmiSelectColumnsJobs, "cmiSelectColumnsJobs");
            this.cmiSelectColumnsJobs.Click += new System.EventHandler(this.cmiSelectColumnsJobs_Click);
            // 
            // cmiMultiColumnSortJobs
            // 
            this.cmiMultiColumnSortJobs.Name = "cmiMultiColumnSortJobs";
            resources.ApplyResources(this.cmiMultiColumnSortJobs, "cmiMultiColumnSortJobs");
            this.cmiMultiColumnSortJobs.Click += new System.EventHandler(this.cmiMultiColumnSortJobs_Click);
            // 
            // splitContainerMain
            // 
            resources.ApplyResources(this.splitContainerMain, "splitContainerMain");
            this.splitContainerMain.Name = "splitContainerMain";
            this.splitContainerMain.Panel1.Controls.Add(this.fJobGrid);
            this.splitContainerMain.Panel2.Controls.Add(this.gridError);
            this.splitContainerMain.Panel2Collapsed = true;
            // 
            // fJobGrid
            // 
            this.fJobGrid.ContextMenuStrip = this.contextMenuJobs;
            resources.ApplyResources(this.fJobGrid, "fJobGrid");
            this.fJobGrid.Name = "fJobGrid";
            this.fJobGrid.Renderer = windowsXPRenderer1;
            this.fJobGrid.RowHighlightType = Divelements.SandGrid.RowHighlightType.Full;
            this.fJobGrid.SelectedCell = null;
            this.fJobGrid.DoubleClick += new System.EventHandler(this.fJobGrid_DoubleClick);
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
            this.gridError.RowHighlightType = Divelements.SandGrid.RowHighlightType.Full;
            this.gridError.SelectedCell = null;
            this.gridError.SortColumn = this.gridColumnStackId;
            this.gridError.RowActivated += new Divelements.SandGrid.GridRowEventHandler(this.gridError_RowActivated);
            // 
            // gridColumnStackId
            // 
            this.gridColumnStackId.AllowEditing = false;
            this.gridColumnStackId.AllowReorder = false;
            resources.ApplyResources(this.gridColumnStackId, "gridColumnStackId");
            this.gridColumnStackId.Width = 277;
            // 
            // gridColumnErrorMsg
            // 
            this.gridColumnErrorMsg.AllowEditing = false;
            this.gridColumnErrorMsg.AllowReorder = false;
            this.gridColumnErrorMsg.AutoSize = Divelements.SandGrid.ColumnAutoSizeMode.Spring;
            resources.ApplyResources(this.gridColumnErrorMsg, "gridColumnErrorMsg");
            this.gridColumnErrorMsg.Width = 444;
            // 
            // contextMenuError
            // 
            this.contextMenuError.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiSelectJob,
            this.toolStripSeparator2,
            this.cmiShowErrors2});
            this.contextMenuError.Name = "contextMenuBookmark";
            resources.ApplyResources(this.contextMenuError, "contextMenuError");
            this.contextMenuError.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuError_Opening);
            // 
            // cmiSelectJob
            // 
            this.cmiSelectJob.Name = "cmiSelectJob";
            resources.ApplyResources(this.cmiSelectJob, "cmiSelectJob");
            this.cmiSelectJob.Click += new System.EventHandler(this.cmiSelectJob_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // cmiShowErrors2
            // 
            this.cmiShowErrors2.Name = "cmiShowErrors2";
            resources.ApplyResources(this.cmiShowErrors2, "cmiShowErrors2");
            this.cmiShowErrors2.Click += new System.EventHandler(this.cmiShowErrors_Click);
            // 
            // cmiRefresh
            // 
            this.cmiRefresh.Name = "cmiRefresh";
            resources.ApplyResources(this.cmiRefresh, "cmiRefresh");
            this.cmiRefresh.Click += new System.EventHandler(this.cmiRefresh_Click);
            // 
            // OpenJobView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerMain);
            this.Name = "OpenJobView";
            this.contextMenuJobs.ResumeLayout(false);
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.Panel2.ResumeLayout(false);
            this.splitContainerMain.ResumeLayout(false);
            this.contextMenuError.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ContextMenuStrip contextMenuJobs;
        private System.Windows.Forms.ToolStripMenuItem cmiSelectColumnsJobs;
        private System.Windows.Forms.ToolStripMenuItem cmiMultiColumnSortJobs;
        private System.Windows.Forms.ToolStripMenuItem cmiShowXps;
        private System.Windows.Forms.ToolStripMenuItem cmiCreateStack;
        private System.Windows.Forms.ToolStripMenuItem cmiCreateStackPrint;
        private System.Windows.Forms.ToolStripMenuItem cmiCreateStackDelete;
        private System.Windows.Forms.SplitContainer splitContainerMain;
        private IxleRen.Common.Components.SandGridEx fJobGrid;
        private IxleRen.Common.Components.SandGridEx gridError;
        private Divelements.SandGrid.GridColumn gridColumnStackId;
        private Divelements.SandGrid.GridColumn gridColumnErrorMsg;
        private System.Windows.Forms.ToolStripMenuItem cmiShowErrors;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ContextMenuStrip contextMenuError;
        private System.Windows.Forms.ToolStripMenuItem cmiSelectJob;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem cmiShowErrors2;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem cmiRefresh;
    }
}
