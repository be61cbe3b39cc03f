namespace IxleRen.Odin.OdinViews
{
    partial class EnvelopeView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnvelopeView));
            Divelements.SandGrid.Rendering.WindowsXPRenderer windowsXPRenderer1 = new Divelements.SandGrid.Rendering.WindowsXPRenderer();
            Divelements.SandGrid.Rendering.WindowsXPRenderer windowsXPRenderer2 = new Divelements.SandGrid.Rendering.WindowsXPRenderer();
            Divelements.SandGrid.Rendering.WindowsXPRenderer windowsXPRenderer3 = new Divelements.SandGrid.Rendering.WindowsXPRenderer();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.fEnvelopeGrid = new IxleRen.Common.Components.SandGridEx();
            this.contextMenuEnvelope = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmiShowJobs = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiShowErrors = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiSelectColumnsEnvelope = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiMultiColumnSortEnvelopes = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiFreeEnvelope = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiMoveEnvelopeToError = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiAbandonEnvelope = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiResubmitEnvelope = new System.Windows.Forms.ToolStripMenuItem();
            this.gridError = new IxleRen.Common.Components.SandGridEx();
            this.gridColumnStackId = new Divelements.SandGrid.GridColumn();
            this.gridColumnErrorMsg = new Divelements.SandGrid.GridColumn();
            this.fJobGrid = new IxleRen.Common.Components.SandGridEx();
            this.contextMenuJobs = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmiShowXps = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiSelectColumnsJobs = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiMultiColumnSortJobs = new System.Windows.Forms.ToolStripMenuItem();
            this.fJobGridCaption = new System.Windows.Forms.Label();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.contextMenuEnvelope.SuspendLayout();
            this.contextMenuJobs.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.splitContainer1);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.fJobGrid);
            this.splitContainer.Panel2.Controls.Add(this.fJobGridCaption);
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.fEnvelopeGrid);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.gridError);
            this.splitContainer1.Panel2Collapsed = true;
            // 
            // fEnvelopeGrid
            // 
            this.fEnvelopeGrid.ContextMenuStrip = this.contextMenuEnvelope;
            resources.ApplyResources(this.fEnvelopeGrid, "fEnvelopeGrid");
            this.fEnvelopeGrid.Name = "fEnvelopeGrid";
            this.fEnvelopeGrid.Renderer = windowsXPRenderer1;
            this.fEnvelopeGrid.RowHighlightType = Divelements.SandGrid.RowHighlightType.CellSelection;
            this.fEnvelopeGrid.SelectedCell = null;
            this.fEnvelopeGrid.DoubleClick += new System.EventHandler(this.fEnvelopeGrid_DoubleClick);
            // 
            // contextMenuEnvelope
            // 
            this.contextMenuEnvelope.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiResubmitEnvelope,
            this.cmiMoveEnvelopeToError,
            this.cmiAbandonEnvelope,
            this.toolStripSeparator1,
            this.cmiShowJobs,
            this.toolStripMenuItem5,
            this.cmiShowErrors,
            this.toolStripMenuItem1,
            this.cmiSelectAll,
            this.cmiRefresh,
            this.toolStripMenuItem2,
            this.cmiSelectColumnsEnvelope,
            this.cmiMultiColumnSortEnvelopes,
            this.toolStripMenuItem3,
            this.cmiFreeEnvelope});
            this.contextMenuEnvelope.Name = "contextMenuEnvelope";
            resources.ApplyResources(this.contextMenuEnvelope, "contextMenuEnvelope");
            this.contextMenuEnvelope.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuEnvelope_Opening);
            // 
            // cmiShowJobs
            // 
            this.cmiShowJobs.Name = "cmiShowJobs";
            resources.ApplyResources(this.cmiShowJobs, "cmiShowJobs");
            this.cmiShowJobs.Click += new System.EventHandler(this.cmiShowJobs_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            resources.ApplyResources(this.toolStripMenuItem5, "toolStripMenuItem5");
            // 
            // cmiShowErrors
            // 
            this.cmiShowErrors.Name = "cmiShowErrors";
            resources.ApplyResources(this.cmiShowErrors, "cmiShowErrors");
            this.cmiShowErrors.Click += new System.EventHandler(this.cmiShowErrors_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // cmiSelectAll
            // 
            this.cmiSelectAll.Name = "cmiSelectAll";
            resources.ApplyResources(this.cmiSelectAll, "cmiSelectAll");
            this.cmiSelectAll.Click += new System.EventHandler(this.cmiSelectAll_Click);
            // 
            // cmiRefresh
            // 
            this.cmiRefresh.Name = "cmiRefresh";
            resources.ApplyResources(this.cmiRefresh, "cmiRefresh");
            this.cmiRefresh.Click += new System.EventHandler(this.cmiRefresh_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            // 
            // cmiSelectColumnsEnvelope
            // 
            this.cmiSelectColumnsEnvelope.Name = "cmiSelectColumnsEnvelope";
            resources.ApplyResources(this.cmiSelectColumnsEnvelope, "cmiSelectColumnsEnvelope");
            this.cmiSelectColumnsEnvelope.Click += new System.EventHandler(this.cmiSelectColumnsEnvelope_Click);
            // 
            // cmiMultiColumnSortEnvelopes
            // 
            this.cmiMultiColumnSortEnvelopes.Name = "cmiMultiColumnSortEnvelopes";
            resources.ApplyResources(this.cmiMultiColumnSortEnvelopes, "cmiMultiColumnSortEnvelopes");
            this.cmiMultiColumnSortEnvelopes.Click += new System.EventHandler(this.cmiMultiColumnSortEnvelopes_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
            // 
            // cmiFreeEnvelope
            // 
            this.cmiFreeEnvelope.Name = "cmiFreeEnvelope";
            resources.ApplyResources(this.cmiFreeEnvelope, "cmiFreeEnvelope");
            this.cmiFreeEnvelope.Click += new System.EventHandler(this.cmiFreeEnvelope_Click);
            // 
            // cmiMoveEnvelopeToError
            // 
            this.cmiMoveEnvelopeToError.Name = "cmiMoveEnvelopeToError";
            resources.ApplyResources(this.cmiMoveEnvelopeToError, "cmiMoveEnvelopeToError");
            this.cmiMoveEnvelopeToError.Click += new System.EventHandler(this.cmiMoveEnvelopeToError_Click);
            // 
            // cmiAbandonEnvelope
            // 
            this.cmiAbandonEnvelope.Name = "cmiAbandonEnvelope";
            resources.ApplyResources(this.cmiAbandonEnvelope, "cmiAbandonEnvelope");
            this.cmiAbandonEnvelope.Click += new System.EventHandler(this.cmiAbandonEnvelope_Click);
            // 
            // cmiResubmitEnvelope
            // 
            this.cmiResubmitEnvelope.Name = "cmiResubmitEnvelope";
            resources.ApplyResources(this.cmiResubmitEnvelope, "cmiResubmitEnvelope");
            this.cmiResubmitEnvelope.Click += new System.EventHandler(this.cmiResubmitEnvelope_Click);
            // 
            // gridError
            // 
            this.gridError.AllowMultipleSelection = false;
            this.gridError.Columns.AddRange(new Divelements.SandGrid.GridColumn[] {
            this.gridColumnStackId,
            this.gridColumnErrorMsg});
            resources.ApplyResources(this.gridError, "gridError");
            this.gridError.HighlightImages = false;
            this.gridError.Name = "gridError";
            this.gridError.Renderer = windowsXPRenderer2;
            this.gridError.RowHighlightType = Divelements.SandGrid.RowHighlightType.CellSelection;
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
            // fJobGrid
            // 
            this.fJobGrid.ContextMenuStrip = this.contextMenuJobs;
            resources.ApplyResources(this.fJobGrid, "fJobGrid");
            this.fJobGrid.Name = "fJobGrid";
            this.fJobGrid.Renderer = windowsXPRenderer3;
            this.fJobGrid.RowHighlightType = Divelements.SandGrid.RowHighlightType.CellSelection;
            this.fJobGrid.SelectedCell = null;
            this.fJobGrid.DoubleClick += new System.EventHandler(this.fJobGrid_DoubleClick);
            // 
            // contextMenuJobs
            // 
            this.contextMenuJobs.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiShowXps,
            this.toolStripMenuItem4,
            this.cmiSelectColumnsJobs,
            this.cmiMultiColumnSortJobs});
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
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            resources.ApplyResources(this.toolStripMenuItem4, "toolStripMenuItem4");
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
            // fJobGridCaption
            // 
            this.fJobGridCaption.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.fJobGridCaption, "fJobGridCaption");
            this.fJobGridCaption.Name = "fJobGridCaption";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // EnvelopeView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer);
            this.Name = "EnvelopeView";
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.contextMenuEnvelope.ResumeLayout(false);
            this.contextMenuJobs.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.Label fJobGridCaption;
        private System.Windows.Forms.ContextMenuStrip contextMenuEnvelope;
        private System.Windows.Forms.ToolStripMenuItem cmiShowJobs;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem cmiSelectAll;
        private System.Windows.Forms.ToolStripMenuItem cmiRefresh;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem cmiFreeEnvelope;
        private System.Windows.Forms.ToolStripMenuItem cmiMoveEnvelopeToError;
        private System.Windows.Forms.ToolStripMenuItem cmiAbandonEnvelope;
        private System.Windows.Forms.ToolStripMenuItem cmiResubmitEnvelope;
        private System.Windows.Forms.ToolStripMenuItem cmiSelectColumnsEnvelope;
        private System.Windows.Forms.ToolStripMenuItem cmiMultiColumnSortEnvelopes;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ContextMenuStrip contextMenuJobs;
        private System.Windows.Forms.ToolStripMenuItem cmiSelectColumnsJobs;
        private System.Windows.Forms.ToolStripMenuItem cmiMultiColumnSortJobs;
        private System.Windows.Forms.ToolStripMenuItem cmiShowXps;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private Common.Components.SandGridEx fEnvelopeGrid;
        private Common.Components.SandGridEx gridError;
        private Divelements.SandGrid.GridColumn gridColumnStackId;
        private Divelements.SandGrid.GridColumn gridColumnErrorMsg;
        private System.Windows.Forms.ToolStripMenuItem cmiShowErrors;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        private Common.Components.SandGridEx fJobGrid;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;

    }
}
