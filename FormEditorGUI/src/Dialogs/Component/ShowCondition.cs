/*
 * Keeps a list of condition objects in a ListView and edits them for a view object. Each list
 * item's Tag holds its Condition, so getConditionList reads the objects back from the items and
 * setConditionList adds items for a given list. New and Edit open a DialogHideCondition that is
 * given the field dictionary passed to fillfields, so fillfields should be called before the user
 * can press those buttons. The checkbox turns the whole condition group on or off, and the two
 * combo boxes are exposed as bools through index 0. The amDirty and amReadOnly flags are shared by
 * all the handlers and decide what the buttons, double-click and the Delete key do.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FormEditorGUI.Dialogs;

namespace FormEditorGui.Dialogs.Component
{
    /// <summary>
    /// User control that handles conditional shoe/edit of a View Object.
    /// </summary>
    public partial class ShowCondition : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Field dictionary handed to every DialogHideCondition; it stays null until fillfields is
        /// called.
        /// </summary>
        private Dictionary<string, FormObjectClass.FieldSet> fields;
        /// <summary>
        /// Becomes true on New, Edit or Remove and is never reset after the constructor, so callers
        /// can only see that something was touched.
        /// </summary>
        private bool amDirty = false;
        /// <summary>
        /// Set by setReadOnly and checked by EnableDisableControls, by double-click and by the
        /// Delete key.
        /// </summary>
        private bool amReadOnly = false;
        public enum CondType
        {
            text,
            number,
            date,
            time
        }
        public enum ValueField
        {
            value,
            Field
        }

        /// <summary>
        /// The checkbox starts unchecked, so the group starts disabled. Both combos start at index
        /// 0, so ConditionInclude and ConditionAnd read true until they are changed.
        /// </summary>
        public ShowCondition()
        {
            InitializeComponent();
            amDirty = false;
            checkBoxCondition.Checked = false;
            groupBoxConditions.Enabled = checkBoxCondition.Checked;
            ComboBoxInclude_Exclude.SelectedIndex = 0;//include
            comboBoxAndOr.SelectedIndex = 0;//and
            buttonEdit.Enabled = false;
            buttonRemove.Enabled = false;
            AutoResizeColumnsListView();
        }

        /// <summary>
        /// Returns 0 if Items is null, otherwise the current item count.
        /// </summary>
        public int NumberOfConditions()
        {
            if (listViewConditions.Items != null)
                return listViewConditions.Items.Count;
            return 0;
        }

        public bool AmDirty
        {
            get { return amDirty; }
        }

        public bool UseCondition
        {
            get { return checkBoxCondition.Checked; }
            set { checkBoxCondition.Checked = value; }
        }
        /// <summary>
        /// Index 0 means include and index 1 means exclude; setting false selects index 1.
        /// </summary>
        public bool ConditionInclude
        {
            get { return ComboBoxInclude_Exclude.SelectedIndex == 0; }
            set { ComboBoxInclude_Exclude.SelectedIndex = value ? 0 : 1; }
        }
        public bool ConditionAnd
        {
            get { return comboBoxAndOr.SelectedIndex == 0; }
            set { comboBoxAndOr.SelectedIndex = value ? 0 : 1; }
        }

        /// <summary>
        /// Stores the caller's dictionary reference as it is; later changes to that dictionary
        /// reach the next dialog that is opened.
        /// </summary>
        public void fillfields(Dictionary<string, FormObjectClass.FieldSet> fieldlist)
        {
            fields = fieldlist;
        }

        private void AutoResizeColumnsListView()
        {
            // With no items, sizing the column to its content would fit it to nothing, so header
            // size is used to keep the heading readable.
            ColumnHeaderAutoResizeStyle style = NumberOfConditions() == 0 ? ColumnHeaderAutoResizeStyle.HeaderSize : ColumnHeaderAutoResizeStyle.ColumnContent;
            listViewConditions.AutoResizeColumns(style);
        }

        private void buttonNew_Click(object sender, EventArgs e)
        {
            // Passed as DisplayText's first argument, together with the yes and no strings, to
            // build the item text.
            string title = global::FormEditorGUI.Properties.Resources.ErrorTxt;
            DialogHideCondition dialogedit = new DialogHideCondition();
            dialogedit.fillfieldlists(fields);
            // Set before the dialog is shown, so pressing Cancel still marks the control dirty.
            amDirty = true;
            if (dialogedit.ShowDialog() == DialogResult.OK)
            {
                FormObjectClass.Condition condition = new FormObjectClass.Condition();
                // The dialog fills a fresh Condition, and the Tag keeps that object so
                // getConditionList can return it later.
                dialogedit.getResults(condition);
                ListViewItem lvi = new ListViewItem(condition.DisplayText(title, global::FormEditorGUI.Properties.Resources.BOOLEAN_YES, global::FormEditorGUI.Properties.Resources.BOOLEAN_NO));
                lvi.Tag = condition;
                lvi.ToolTipText = condition.DisplayText(title, global::FormEditorGUI.Properties.Resources.BOOLEAN_YES, global::FormEditorGUI.Properties.Resources.BOOLEAN_NO);
                listViewConditions.Items.Add(lvi);
                AutoResizeColumnsListView();
            }
            EnableDisableControls();
        }

        private void editListView()
        {
            string title = global::FormEditorGUI.Properties.Resources.ErrorTxt;

            // With nothing selected no dialog opens, but the columns are still resized.
            if (listViewConditions.SelectedItems.Count > 0)
            {
                ListViewItem lvi = listViewConditions.SelectedItems[0];
                FormObjectClass.Condition condition = lvi.Tag as FormObjectClass.Condition;
                DialogHideCondition dialogedit = new DialogHideCondition();
                dialogedit.fillfieldlists(fields);
                // The dialog is loaded from the same instance held in the Tag, and getResults is
                // given that instance back on OK.
                dialogedit.loadCondition(condition);
                amDirty = true;
                if (dialogedit.ShowDialog() == DialogResult.OK)
                {
                    dialogedit.getResults(condition);
                    lvi.Text = condition.DisplayText(title, global::FormEditorGUI.Properties.Resources.BOOLEAN_YES, global::FormEditorGUI.Properties.Resources.BOOLEAN_NO);
                    lvi.Tag = condition;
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
            // BeginUpdate and EndUpdate hold back repainting while the selected items are removed
            // one by one.
            listViewConditions.BeginUpdate();
            foreach (ListViewItem lvi in listViewConditions.SelectedItems)
            {
                listViewConditions.Items.Remove(lvi);
            }
            listViewConditions.EndUpdate();
            AutoResizeColumnsListView();
            amDirty = true;
            EnableDisableControls();
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            removeListView();
        }

        private void EnableDisableControls()
        {
            // Edit needs exactly one selected item and Remove needs one or more; in read-only mode
            // both are off, and the context menu items follow the buttons.
            buttonEdit.Enabled = !amReadOnly && listViewConditions.SelectedItems != null && listViewConditions.SelectedItems.Count == 1;
            toolStripMenuItemEdit.Enabled = buttonEdit.Enabled;
            buttonRemove.Enabled = !amReadOnly && listViewConditions.SelectedItems != null && listViewConditions.SelectedItems.Count > 0;
            toolStripMenuItemRemove.Enabled = buttonRemove.Enabled;
        }

        private void listViewConditions_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableDisableControls();
        }

        /// <summary>
        /// Clears the caller's list first, so an empty control returns false and leaves the list
        /// empty. The list must not be null, because Clear is called on it before any check.
        /// </summary>
        public bool getConditionList(ref List<FormObjectClass.Condition> conditionlist)
        {
            conditionlist.Clear();
            if (listViewConditions.Items != null && listViewConditions.Items.Count > 0)
            {
                foreach(ListViewItem lvi in listViewConditions.Items)
                {
                    FormObjectClass.Condition condition = lvi.Tag as FormObjectClass.Condition;
                    conditionlist.Add(condition);
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Appends items without clearing the existing ones, so calling it twice shows each
        /// condition twice. A null or empty list returns false and changes nothing.
        /// </summary>
        public bool setConditionList(ref List<FormObjectClass.Condition> conditionlist)
        {
            string title = global::FormEditorGUI.Properties.Resources.ErrorTxt;

            if (conditionlist != null && conditionlist.Count > 0)
            {
                listViewConditions.BeginUpdate();
                foreach (FormObjectClass.Condition condition in conditionlist)
                {
                    // An operator with an empty human-readable text gets one here: "toggle" when
                    // QuestionValue is set, otherwise the condition's ConditionType.
                    if (condition.GroupToggleOperator.HumanReadableRepresentation.Equals(string.Empty))
                    {
                        if (condition.QuestionValue != null)
                            global::FormEditorGUI.TreeViewHelperMethods.setOperatorHumanReadableRepresentation(condition.GroupToggleOperator, "toggle"); // I have to hard type this as "toggle" was not being filled in correctly.
                        else
                            global::FormEditorGUI.TreeViewHelperMethods.setOperatorHumanReadableRepresentation(condition.GroupToggleOperator, condition.ConditionType); // Tell each operator what they are showing.
                    }

                    ListViewItem lvi = new ListViewItem(condition.DisplayText(title, global::FormEditorGUI.Properties.Resources.BOOLEAN_YES, global::FormEditorGUI.Properties.Resources.BOOLEAN_NO));
                    lvi.Tag = condition;
                    lvi.ToolTipText = condition.DisplayText(title, global::FormEditorGUI.Properties.Resources.BOOLEAN_YES, global::FormEditorGUI.Properties.Resources.BOOLEAN_NO);
                    listViewConditions.Items.Add(lvi);
                }
                listViewConditions.EndUpdate();
                AutoResizeColumnsListView();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only enables or disables the group; the listed conditions and the combo choices are kept
        /// as they are.
        /// </summary>
        private void checkBoxCondition_CheckedChanged(object sender, EventArgs e)
        {
            groupBoxConditions.Enabled = checkBoxCondition.Checked;
        }

        private void listViewConditions_DoubleClick(object sender, EventArgs e)
        {
            if (!amReadOnly)
                editListView();
        }

        /// <summary>
        /// Because of &amp;=, this can only disable controls. For example, with value true a
        /// control goes from Enabled true to false; a later call with value false gives false AND
        /// true, which is still false. Only the flag and the list's back colour are restored.
        /// </summary>
        public void setReadOnly(bool value)
        {
            amReadOnly = value;
            checkBoxCondition.Enabled &= !value;
            ComboBoxInclude_Exclude.Enabled &= !value;
            labelCondition.Enabled &= !value;
            comboBoxAndOr.Enabled &= !value;
            buttonNew.Enabled &= !value;
            buttonEdit.Enabled &= !value;
            buttonRemove.Enabled &= !value;
            listViewConditions.BackColor = value ? SystemColors.Control : SystemColors.Window;
        }

        private void toolStripMenuItemEdit_Click(object sender, EventArgs e)
        {
            editListView();
        }

        private void removeToolStripMenuItemRemove_Click(object sender, EventArgs e)
        {
            removeListView();
        }

        private void listViewConditions_KeyDown(object sender, KeyEventArgs e)
        {
            if (!amReadOnly && e.KeyCode == Keys.Delete)
                removeListView();
        }

        private void ShowCondition_Resize(object sender, EventArgs e)
        {
            groupBoxConditions.Width = this.Width - 6;
            groupBoxConditions.Height = this.Height - groupBoxConditions.Location.Y - 5;
            // Buttons are right-aligned 5 pixels inside the group and stacked with 5-pixel gaps,
            // starting at buttonNew's current Y position.
            buttonNew.Location = new Point(groupBoxConditions.Width - buttonNew.Width - 5, buttonNew.Location.Y);
            buttonEdit.Location = new Point(groupBoxConditions.Width - buttonEdit.Width - 5, buttonNew.Location.Y + buttonNew.Height + 5);
            buttonRemove.Location = new Point(groupBoxConditions.Width - buttonRemove.Width - 5, buttonEdit.Location.Y + buttonEdit.Height + 5);
            // Example: a control width of 300 gives a group width of 294; with a 75-pixel button,
            // the list width is 294 - (75 + 20) = 199.
            listViewConditions.Width = groupBoxConditions.Width - (buttonNew.Width + 20);
            listViewConditions.Height = groupBoxConditions.Height - (listViewConditions.Location.Y + 5);
            AutoResizeColumnsListView();
        }
    }
}
