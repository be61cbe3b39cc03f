/*
 * User control that edits a list of Condition objects behind a checkbox that turns the whole list
 * on or off, with include/exclude and and/or choices. Each condition lives in the Tag of a
 * ListViewItem whose text is the condition's DisplayText. setConditionList fills the view, and
 * getConditionList reads the Tags back out and links each to a group. New and Edit open
 * DialogToggleCondition with the dictionary given to InitializeQuestions, so that call should come
 * first. Adding, editing or removing sets amDirty, read-only mode blocks editing, and toggling the
 * checkbox raises PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using FormObjectClass;
using FormEditorGUI;
using Properties = FormEditorGUI.Properties;
using View = System.Windows.Forms.View;

namespace FormEditorGui.Dialogs.Component
{
    public class ToggleCondition : UserControl
    {
        /// <summary>
        /// Raised only with the name UseCondition, whenever the checkbox changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        Dictionary<string, ElementQuestion> questionsList = null;
        /// <summary>
        /// Set true by New, Edit and Remove; only the constructor sets it false. Exposed through
        /// AmDirty.
        /// </summary>
        bool amDirty;
        /// <summary>
        /// When true, Edit and Remove stay off on selection changes, and double-click and the
        /// Delete key do nothing.
        /// </summary>
        bool amReadOnly;

        IContainer components = null;
        Label labelCondition;
        ComboBox ComboBoxInclude_Exclude;
        ListView listViewConditions;
        Button buttonNew;
        Button buttonEdit;
        Button buttonRemove;
        GroupBox groupBoxConditions;
        CheckBox checkBoxCondition;
        ColumnHeader columnHeader1;
        ComboBox comboBoxAndOr;
        ContextMenuStrip contextMenuStrip1;
        ToolStripMenuItem toolStripMenuItemEdit;
        ToolStripMenuItem toolStripMenuItemRemove;

        public ToggleCondition()
        {
            InitializeComponent();
            amDirty = false;
            // Checked already starts false, so this raises no CheckedChanged, and the group box is
            // disabled by hand to match.
            checkBoxCondition.Checked = false;
            groupBoxConditions.Enabled = checkBoxCondition.Checked;
            // Index 0 means include and "and" per the ConditionInclude and ConditionAnd getters;
            // the items are added in InitializeComponent, which must run first.
            ComboBoxInclude_Exclude.SelectedIndex = 0;
            comboBoxAndOr.SelectedIndex = 0;
            buttonEdit.Enabled = false;
            buttonRemove.Enabled = false;
            AutoResizeColumnsListView();
        }

        public int NumberOfConditions()
        {
            if (listViewConditions.Items != null)
                return listViewConditions.Items.Count;
            else
                return 0;
        }

        public bool AmDirty { get { return amDirty; } }

        public bool UseCondition
        {
            get { return checkBoxCondition.Checked; }
            set
            {
                // A real change fires checkBoxCondition_CheckedChanged, which enables or disables
                // the group box and raises PropertyChanged.
                if (checkBoxCondition.Checked != value)
                    checkBoxCondition.Checked = value;
            }
        }


        public bool ConditionInclude
        {
            // Index 0 reads as include; any other index, including -1 with nothing selected, reads
            // as exclude.
            get { return ComboBoxInclude_Exclude.SelectedIndex == 0; }
            set { ComboBoxInclude_Exclude.SelectedIndex = value ? 0 : 1; }
        }

        public bool ConditionAnd
        {
            get { return comboBoxAndOr.SelectedIndex == 0; }
            set { comboBoxAndOr.SelectedIndex = value ? 0 : 1; }
        }


        public void InitializeQuestions(ref Dictionary<string, ElementQuestion> pQuestionsList)
        {
            // Keeps a reference to the caller's dictionary, not a copy, and passes it to each
            // DialogToggleCondition opened by New or Edit.
            questionsList = pQuestionsList;
        }

        private void AutoResizeColumnsListView()
        {
            // If we have not added items to the list control, size the columns to fit the headers. Otherwise, size 
            // the columns to fit the items.
            ColumnHeaderAutoResizeStyle headerAutoResizeStyle = ColumnHeaderAutoResizeStyle.ColumnContent;
            if (NumberOfConditions() == 0)
                headerAutoResizeStyle = ColumnHeaderAutoResizeStyle.HeaderSize;
            listViewConditions.AutoResizeColumns(headerAutoResizeStyle);
        }

        private void buttonNew_Click(object sender, EventArgs e)
        {
            String strError = Properties.Resources.ErrorTxt;
            FormEditorGUI.Dialogs.DialogToggleCondition dialog = new FormEditorGUI.Dialogs.DialogToggleCondition();
            dialog.InitializeQuestions(ref questionsList);
            // Marked dirty as soon as the dialog opens, even if it is then cancelled.
            amDirty = true;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                Condition condition = new Condition();
                dialog.getResults(condition);
                // The list is sorted ascending, so the new item lands by its display text, not at
                // the end.
                ListViewItem item = new ListViewItem(condition.DisplayText(strError, Properties.Resources.BOOLEAN_YES, Properties.Resources.BOOLEAN_NO));
                item.Tag = condition;
                item.ToolTipText = condition.DisplayText(strError, Properties.Resources.BOOLEAN_YES, Properties.Resources.BOOLEAN_NO);
                listViewConditions.Items.Add(item);
                AutoResizeColumnsListView();
            }
            // Re-evaluates Edit and Remove against the current selection and read-only state.
            EnableDisableControls();
        }

        private void editListView()
        {
            String strError = Properties.Resources.ErrorTxt;
            // get the condition to edit.
            if (listViewConditions.SelectedItems.Count > 0)
            {
                // Only the first selected item is edited; the Edit button itself is enabled only
                // with exactly one selected.
                ListViewItem item = listViewConditions.SelectedItems[0];
                Condition condition = item.Tag as Condition;

                FormEditorGUI.Dialogs.DialogToggleCondition dialog = new FormEditorGUI.Dialogs.DialogToggleCondition();
                dialog.InitializeQuestions(ref questionsList);
                dialog.loadCondition(condition);
                amDirty = true;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    /* create new condition and pass by reference to results.
                     */
                    Condition tmpCondition = new Condition();
                    // The old Condition is left unchanged and the Tag is replaced with this new
                    // one, so a cancelled dialog leaves the item as it was.
                    dialog.getResults(tmpCondition);
                    item.Text = tmpCondition.DisplayText(strError, Properties.Resources.BOOLEAN_YES, Properties.Resources.BOOLEAN_NO);
                    item.Tag = tmpCondition;
                }
            }
            AutoResizeColumnsListView();
        }

        private void buttonEdit_Click(object sender, EventArgs e)
        {
            editListView();
        }

        private void removeListView()
        {
            // BeginUpdate and EndUpdate hold back redrawing until all selected items are removed.
            listViewConditions.BeginUpdate();
            foreach (ListViewItem item in listViewConditions.SelectedItems)
                listViewConditions.Items.Remove(item);
            listViewConditions.EndUpdate();
            AutoResizeColumnsListView();
            // Set even when nothing was selected, for example on the Delete key with an empty
            // selection.
            amDirty = true;
            EnableDisableControls();
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            removeListView();
        }

        private void EnableDisableControls()
        {
            // Edit needs exactly one selected item, Remove at least one; with two selected, Edit
            // is off and Remove is on. The context menu items follow the buttons.
            buttonEdit.Enabled = !amReadOnly && (listViewConditions.SelectedItems != null && listViewConditions.SelectedItems.Count == 1);
            toolStripMenuItemEdit.Enabled = buttonEdit.Enabled;
            buttonRemove.Enabled = !amReadOnly && (listViewConditions.SelectedItems != null && listViewConditions.SelectedItems.Count > 0);
            toolStripMenuItemRemove.Enabled = buttonRemove.Enabled;
        }

        private void listViewConditions_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableDisableControls();
        }

        public bool getConditionList(ref List<Condition> conditionlist, ref ElementGroup grp)
        {
            // The caller's list is cleared first, so with no items it comes back empty and the
            // method returns false.
            conditionlist.Clear();
            if (listViewConditions.Items != null && listViewConditions.Items.Count > 0)
            {
                foreach (ListViewItem item in listViewConditions.Items)
                {
                    Condition condition = item.Tag as Condition;
                    condition.setGroup(ref grp);
                    // need to update questionValue reference to the group's options from the main list, since the ones in the condition are copies
                    condition.addQuestionReference();
                    // Condition is a class, so the list holds the same objects as the item Tags,
                    // now linked to grp.
                    conditionlist.Add(condition);
                }
                return true;
            }
            else
           	    return false;

        }

        public bool setConditionList(ref List<Condition> conditionlist)
        {
            String strError = Properties.Resources.ErrorTxt;
            // Items are appended to what is already shown; a null or empty list returns false and
            // leaves the view alone.
            if (conditionlist != null && conditionlist.Count > 0)
            {
                listViewConditions.BeginUpdate();
                foreach (Condition condition in conditionlist)
                {
                    /* For some of the conditions in the list that are field set comparisons
                     * they do not have the human readable representation for the toggle
                     * so we will add it back in here.
                     */
                    if (condition.GroupToggleOperator.HumanReadableRepresentation.Equals(string.Empty)) // this would be a resetting condition reference set or empty, so default it.
                    {
                        // if it is a question see if it is a field set question or not.
                        if (condition.QuestionValue != null)
                            TreeViewHelperMethods.setOperatorHumanReadableRepresentation(condition.GroupToggleOperator, "toggle");
                        else
                            TreeViewHelperMethods.setOperatorHumanReadableRepresentation(condition.GroupToggleOperator, condition.ConditionType);
                    }

                    ListViewItem item = new ListViewItem(condition.DisplayText(strError, Properties.Resources.BOOLEAN_YES, Properties.Resources.BOOLEAN_NO));
                    item.Tag = condition;
                    item.ToolTipText = condition.DisplayText(strError, Properties.Resources.BOOLEAN_YES, Properties.Resources.BOOLEAN_NO);
                    listViewConditions.Items.Add(item);
                }
                listViewConditions.EndUpdate();
                AutoResizeColumnsListView();
                return true;
            }
            return false;
        }

        private void checkBoxCondition_CheckedChanged(object sender, EventArgs e)
        {
            groupBoxConditions.Enabled = checkBoxCondition.Checked;
            // The name matches the UseCondition property so listeners can re-read it.
            OnPropertyChanged("UseCondition");
        }

        private void listViewConditions_DoubleClick(object sender, EventArgs e)
        {
            if (!amReadOnly)
                editListView();
        }

        protected void OnPropertyChanged(string name)
        {
            // Copied to a local so an unsubscribe between the null check and the call cannot leave
            // a null handler.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public void setReadOnly(bool value)
        {
            amReadOnly = value;
            // With &=, true disables each control, but false leaves Enabled as it is, so controls
            // disabled here stay disabled. Edit and Remove come back through EnableDisableControls
            // on the next selection change.
            checkBoxCondition.Enabled &= !value;
            ComboBoxInclude_Exclude.Enabled &= !value;
            labelCondition.Enabled &= !value;
            comboBoxAndOr.Enabled &= !value;
            buttonNew.Enabled &= !value;

            buttonEdit.Enabled &= !value;

            buttonRemove.Enabled &= !value;


            // The list's background marks the mode: Control grey when read-only, Window colour
            // otherwise.
            listViewConditions.BackColor = value ? System.Drawing.SystemColors.Control : System.Drawing.SystemColors.Window;
        }

        private void toolStripMenuItemEdit_Click(object sender, EventArgs e)
        {
            editListView();
        }

        private void removeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            removeListView();
        }

        private void listViewConditions_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete removes every selected item at once, unless read-only.
            if ((!amReadOnly) && (e.KeyCode == Keys.Delete))
            {
                removeListView();
            }
        }

        private void ToggleCondition_Resize(object sender, EventArgs e)
        {
            // Example: at control width 300 the group box is 294 wide. A 75-wide New button sits
            // at x 214, with Edit and Remove stacked below it 5 apart, and the list gets 294 - 95
            // = 199.
            groupBoxConditions.Width = this.Width - 6;
            groupBoxConditions.Height = this.Height - groupBoxConditions.Location.Y - 5;

            buttonNew.Location = new System.Drawing.Point(groupBoxConditions.Width - buttonNew.Width - 5, buttonNew.Location.Y);
            buttonEdit.Location = new System.Drawing.Point(groupBoxConditions.Width - buttonEdit.Width - 5, buttonNew.Location.Y + buttonNew.Height + 5);
            buttonRemove.Location = new System.Drawing.Point(groupBoxConditions.Width - buttonRemove.Width - 5, buttonEdit.Location.Y + buttonEdit.Height + 5);
            listViewConditions.Width = groupBoxConditions.Width - (buttonNew.Width + 20);
            listViewConditions.Height = groupBoxConditions.Height - (listViewConditions.Location.Y + 5);
            // Column width is redone because the list size has just changed.
            AutoResizeColumnsListView();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // components owns the context menu created in InitializeComponent, so it is
                // disposed here.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ToggleCondition));
            this.labelCondition = new Label();
            this.ComboBoxInclude_Exclude = new ComboBox();
            this.listViewConditions = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.toolStripMenuItemEdit = new ToolStripMenuItem();
            this.toolStripMenuItemRemove = new ToolStripMenuItem();
            this.buttonNew = new Button();
            this.buttonEdit = new Button();
            this.buttonRemove = new Button();
            this.groupBoxConditions = new GroupBox();
            this.comboBoxAndOr = new ComboBox();
            this.checkBoxCondition = new CheckBox();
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
            this.ComboBoxInclude_Exclude.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ComboBoxInclude_Exclude.FormattingEnabled = true;
            this.ComboBoxInclude_Exclude.Items.AddRange(new object[] {
                resources.GetString("ComboBoxInclude_Exclude.Items"),
                resources.GetString("ComboBoxInclude_Exclude.Items1")});
            resources.ApplyResources(this.ComboBoxInclude_Exclude, "ComboBoxInclude_Exclude");
            this.ComboBoxInclude_Exclude.Name = "ComboBoxInclude_Exclude";
            // 
            // listViewConditions
            // 
            this.listViewConditions.Columns.AddRange(new ColumnHeader[] {
                this.columnHeader1});
            this.listViewConditions.ContextMenuStrip = this.contextMenuStrip1;
            this.listViewConditions.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.listViewConditions.HideSelection = false;
            resources.ApplyResources(this.listViewConditions, "listViewConditions");
            this.listViewConditions.Name = "listViewConditions";
            this.listViewConditions.ShowGroups = false;
            this.listViewConditions.ShowItemToolTips = true;
            this.listViewConditions.Sorting = SortOrder.Ascending;
            this.listViewConditions.UseCompatibleStateImageBehavior = false;
            this.listViewConditions.View = View.Details;
            this.listViewConditions.SelectedIndexChanged += new EventHandler(this.listViewConditions_SelectedIndexChanged);
            this.listViewConditions.DoubleClick += new EventHandler(this.listViewConditions_DoubleClick);
            this.listViewConditions.KeyDown += new KeyEventHandler(this.listViewConditions_KeyDown);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
                this.toolStripMenuItemEdit,
                this.toolStripMenuItemRemove});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // toolStripMenuItemEdit
            // 
            this.toolStripMenuItemEdit.Name = "toolStripMenuItemEdit";
            resources.ApplyResources(this.toolStripMenuItemEdit, "toolStripMenuItemEdit");
            this.toolStripMenuItemEdit.Click += new EventHandler(this.toolStripMenuItemEdit_Click);
            // 
            // toolStripMenuItemRemove
            // 
            this.toolStripMenuItemRemove.Name = "toolStripMenuItemRemove";
            resources.ApplyResources(this.toolStripMenuItemRemove, "toolStripMenuItemRemove");
            this.toolStripMenuItemRemove.Click += new EventHandler(this.removeToolStripMenuItem_Click);
            // 
            // buttonNew
            // 
            resources.ApplyResources(this.buttonNew, "buttonNew");
            this.buttonNew.Name = "buttonNew";
            this.buttonNew.UseVisualStyleBackColor = true;
            this.buttonNew.Click += new EventHandler(this.buttonNew_Click);
            // 
            // buttonEdit
            // 
            resources.ApplyResources(this.buttonEdit, "buttonEdit");
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.UseVisualStyleBackColor = true;
            this.buttonEdit.Click += new EventHandler(this.buttonEdit_Click);
            // 
            // buttonRemove
            // 
            resources.ApplyResources(this.buttonRemove, "buttonRemove");
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new EventHandler(this.buttonRemove_Click);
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
            this.comboBoxAndOr.DropDownStyle = ComboBoxStyle.DropDownList;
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
            this.checkBoxCondition.CheckedChanged += new EventHandler(this.checkBoxCondition_CheckedChanged);
            // 
            // ToggleCondition
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxCondition);
            this.Controls.Add(this.groupBoxConditions);
            this.Name = "ToggleCondition";
            this.Resize += new EventHandler(this.ToggleCondition_Resize);
            this.contextMenuStrip1.ResumeLayout(false);
            this.groupBoxConditions.ResumeLayout(false);
            this.groupBoxConditions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
