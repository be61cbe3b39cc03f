namespace FormEditorGui.Dialogs.Component
{
    partial class ShowCondition
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShowCondition));
            this.labelCondition = new System.Windows.Forms.Label();
            this.ComboBoxInclude_Exclude = new System.Windows.Forms.ComboBox();
            this.listViewConditions = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonNew = new System.Windows.Forms.Button();
            this.buttonEdit = new System.Windows.Forms.Button();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.groupBoxConditions = new System.Windows.Forms.GroupBox();
            this.comboBoxAndOr = new System.Windows.Forms.ComboBox();
            this.checkBoxCondition = new System.Windows.Forms.CheckBox();
            this.contextMenuStrip1.SuspendLayout();
            this.groupBoxConditions.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelCondition
            // 
            resources.ApplyResources(this.labelCondition, "labelCondition");
            this.labelCondition.Name = "labelCondition";
            // 
            // ComboBoxInclude_Exclude
            // 
            this.ComboBoxInclude_Exclude.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxInclude_Exclude.FormattingEnabled = true;
            this.ComboBoxInclude_Exclude.Items.AddRange(new object[] {
            resources.GetString("ComboBoxInclude_Exclude.Items"),
            resources.GetString("ComboBoxInclude_Exclude.Items1")});
            resources.ApplyResources(this.ComboBoxInclude_Exclude, "ComboBoxInclude_Exclude");
            this.ComboBoxInclude_Exclude.Name = "ComboBoxInclude_Exclude";
            // 
            // listViewConditions
            // 
            this.listViewConditions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.listViewConditions.ContextMenuStrip = this.contextMenuStrip1;
            this.listViewConditions.FullRowSelect = true;
            this.listViewConditions.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewConditions.HideSelection = false;
            resources.ApplyResources(this.listViewConditions, "listViewConditions");
            this.listViewConditions.Name = "listViewConditions";
            this.listViewConditions.ShowGroups = false;
            this.listViewConditions.ShowItemToolTips = true;
            this.listViewConditions.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listViewConditions.UseCompatibleStateImageBehavior = false;
            this.listViewConditions.View = System.Windows.Forms.View.Details;
            this.listViewConditions.SelectedIndexChanged += new System.EventHandler(this.listViewConditions_SelectedIndexChanged);
            this.listViewConditions.DoubleClick += new System.EventHandler(this.listViewConditions_DoubleClick);
            this.listViewConditions.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewConditions_KeyDown);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemEdit,
            this.toolStripMenuItemRemove});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // toolStripMenuItemEdit
            // 
            this.toolStripMenuItemEdit.Name = "toolStripMenuItemEdit";
            resources.ApplyResources(this.toolStripMenuItemEdit, "toolStripMenuItemEdit");
            this.toolStripMenuItemEdit.Click += new System.EventHandler(this.toolStripMenuItemEdit_Click);
            // 
            // toolStripMenuItemRemove
            // 
            this.toolStripMenuItemRemove.Name = "toolStripMenuItemRemove";
            resources.ApplyResources(this.toolStripMenuItemRemove, "toolStripMenuItemRemove");
            this.toolStripMenuItemRemove.Click += new System.EventHandler(this.removeToolStripMenuItemRemove_Click);
            // 
            // buttonNew
            // 
            resources.ApplyResources(this.buttonNew, "buttonNew");
            this.buttonNew.Name = "buttonNew";
            this.buttonNew.UseVisualStyleBackColor = true;
            this.buttonNew.Click += new System.EventHandler(this.buttonNew_Click);
            // 
            // buttonEdit
            // 
            resources.ApplyResources(this.buttonEdit, "buttonEdit");
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.UseVisualStyleBackColor = true;
            this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
            // 
            // buttonRemove
            // 
            resources.ApplyResources(this.buttonRemove, "buttonRemove");
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            // 
            // groupBoxConditions
            // 
            resources.ApplyResources(this.groupBoxConditions, "groupBoxConditions");
            this.groupBoxConditions.Controls.Add(this.buttonNew);
            this.groupBoxConditions.Controls.Add(this.comboBoxAndOr);
            this.groupBoxConditions.Controls.Add(this.ComboBoxInclude_Exclude);
            this.groupBoxConditions.Controls.Add(this.labelCondition);
            this.groupBoxConditions.Controls.Add(this.buttonRemove);
            this.groupBoxConditions.Controls.Add(this.buttonEdit);
            this.groupBoxConditions.Controls.Add(this.listViewConditions);
            this.groupBoxConditions.Name = "groupBoxConditions";
            this.groupBoxConditions.TabStop = false;
            // 
            // comboBoxAndOr
            // 
            this.comboBoxAndOr.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAndOr.FormattingEnabled = true;
            this.comboBoxAndOr.Items.AddRange(new object[] {
            resources.GetString("comboBoxAndOr.Items"),
            resources.GetString("comboBoxAndOr.Items1")});
            resources.ApplyResources(this.comboBoxAndOr, "comboBoxAndOr");
            this.comboBoxAndOr.Name = "comboBoxAndOr";
            // 
            // checkBoxCondition
            // 
            resources.ApplyResources(this.checkBoxCondition, "checkBoxCondition");
            this.checkBoxCondition.Name = "checkBoxCondition";
            this.checkBoxCondition.UseVisualStyleBackColor = true;
            this.checkBoxCondition.CheckedChanged += new System.EventHandler(this.checkBoxCondition_CheckedChanged);
            // 
            // ShowCondition
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxCondition);
            this.Controls.Add(this.groupBoxConditions);
            this.Name = "ShowCondition";
            this.Resize += new System.EventHandler(this.ShowCondition_Resize);
            this.contextMenuStrip1.ResumeLayout(false);
            this.groupBoxConditions.ResumeLayout(false);
            this.groupBoxConditions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labelCondition;
        private System.Windows.Forms.ComboBox ComboBoxInclude_Exclude;
        private System.Windows.Forms.ListView listViewConditions;
        private System.Windows.Forms.Button buttonNew;
        private System.Windows.Forms.Button buttonEdit;
        private System.Windows.Forms.Button buttonRemove;
        private System.Windows.Forms.GroupBox groupBoxConditions;
        private System.Windows.Forms.CheckBox checkBoxCondition;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ComboBox comboBoxAndOr;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemEdit;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemRemove;
    }
}
