/*
 * Builds a fixed condition dialog in code: a field, a condition type, an operator, and either a
 * typed value or a second field. Changing the type rebuilds the operator list, keeping the chosen
 * operator where the new list has it, and switches which value editor shows; the text box, number
 * box and date picker share one position, and at most one of them is visible. loadCondition fills
 * the controls from a Condition, getResults writes them back, and OK closes with DialogResult.OK
 * only when the required choices are made.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FormObjectClass;
using FormEditorGUI.Dialogs.Component;
using FormEditorGui.Dialogs.Component;

namespace FormEditorGUI.Dialogs
{
    /// <summary>
    /// Edits one show condition of a group: a field compared with a text, number, date or time
    /// value, or with another field.
    /// </summary>
    public class DialogHideCondition : Form
    {
        /// <summary>
        /// Text conditions offer only equal and not equal; every other type also gets the four
        /// ordering operators.
        /// </summary>
        private static readonly GroupToggleOperatorTypes[] TextOperators = { GroupToggleOperatorTypes.equal, GroupToggleOperatorTypes.not_equal };
        private static readonly GroupToggleOperatorTypes[] CompareOperators = { GroupToggleOperatorTypes.equal, GroupToggleOperatorTypes.not_equal,
            GroupToggleOperatorTypes.less, GroupToggleOperatorTypes.less_or_equal, GroupToggleOperatorTypes.greater, GroupToggleOperatorTypes.greater_or_equal };

        private ComboBox comboBoxField = new ComboBox();
        private ComboBox comboBoxType = new ComboBox();
        private ComboBox comboBoxOperator = new ComboBox();
        private RadioButton radioButtonValue = new RadioButton();
        private RadioButton radioButtonField = new RadioButton();
        private TextBox textBoxValue = new TextBox();
        private NumberWithDecimals numberValue = new NumberWithDecimals();
        private DateTimePicker dateTimePickerValue = new DateTimePicker();
        private ComboBox comboBoxValueField = new ComboBox();
        private Button buttonOK = new Button();
        private Button buttonCancel = new Button();

        public DialogHideCondition()
        {
            AddRow(Properties.Resources.DIALOG_condition_field, comboBoxField, 12);
            AddRow(Properties.Resources.DIALOG_condition_type, comboBoxType, 42);
            AddRow(Properties.Resources.DIALOG_condition_operator, comboBoxOperator, 72);
            radioButtonValue.Text = Properties.Resources.DIALOG_condition_value;
            radioButtonValue.SetBounds(12, 102, 110, 22);
            radioButtonField.Text = Properties.Resources.DIALOG_condition_other_field;
            radioButtonField.SetBounds(12, 130, 110, 22);
            textBoxValue.SetBounds(130, 102, 270, 22);
            numberValue.SetBounds(130, 102, 270, 22);
            dateTimePickerValue.SetBounds(130, 102, 270, 22);
            comboBoxValueField.SetBounds(130, 130, 270, 22);
            comboBoxField.DropDownStyle = comboBoxType.DropDownStyle = comboBoxOperator.DropDownStyle = comboBoxValueField.DropDownStyle = ComboBoxStyle.DropDownList;
            // The type names come from ShowCondition.CondType, and the code compares them with
            // "text", "number", "date" and "time", so those names decide which operators and which
            // value editor appear.
            comboBoxType.Items.AddRange(Enum.GetNames(typeof(ShowCondition.CondType)));
            Controls.AddRange(new Control[] { radioButtonValue, radioButtonField, textBoxValue, numberValue, dateTimePickerValue, comboBoxValueField });
            DialogHelper.InitializeDialog(this, Properties.Resources.DIALOG_show_condition_title, new Size(420, 200), buttonOK, buttonCancel);
            buttonOK.Click += buttonOK_Click;
            comboBoxType.SelectedIndexChanged += delegate { fillOperators(); showValueEditor(); };
            radioButtonValue.CheckedChanged += delegate { showValueEditor(); };
            // Set after the handlers are hooked, so the operator list and the visible value editor
            // are built once before the dialog is shown.
            comboBoxType.SelectedIndex = 0;
            radioButtonValue.Checked = true;
        }

        /// <summary>
        /// Puts the label in the left column and the control at x 130 on the same row; the label
        /// sits 3 pixels lower to line up with the control's text.
        /// </summary>
        private void AddRow(string label, Control control, int y)
        {
            Label l = new Label();
            l.Text = label;
            l.SetBounds(12, y + 3, 110, 20);
            control.SetBounds(130, y, 270, 22);
            Controls.Add(l);
            Controls.Add(control);
        }

        private string ConditionType
        {
            get { return comboBoxType.SelectedItem as string; }
        }

        private void fillOperators()
        {
            // Remembered before Clear, because Clear drops the selection.
            object selected = comboBoxOperator.SelectedItem;
            comboBoxOperator.Items.Clear();
            foreach (GroupToggleOperatorTypes type in ConditionType == "text" ? TextOperators : CompareOperators)
            {
                GroupToggleOperator op = new GroupToggleOperator(type, "");
                // Each operator gets its display text for the current condition type before it is
                // added.
                TreeViewHelperMethods.setOperatorHumanReadableRepresentation(op, ConditionType);
                comboBoxOperator.Items.Add(op);
            }
            // Index 0 is the fallback; the earlier operator is selected again if the new list has
            // it, so switching from number to text keeps equal, but less is missing there and
            // turns into equal.
            comboBoxOperator.SelectedIndex = 0;
            if (selected != null)
                selectOperator((selected as GroupToggleOperator).OpType);
        }

        /// <summary>
        /// Selects the item whose OpType matches; with no match the selection stays as it was.
        /// </summary>
        private void selectOperator(GroupToggleOperatorTypes type)
        {
            foreach (GroupToggleOperator op in comboBoxOperator.Items)
                if (op.OpType == type)
                    comboBoxOperator.SelectedItem = op;
        }

        private void showValueEditor()
        {
            // With the other-field option chosen, no value editor is visible and only the second
            // field list is enabled.
            bool value = radioButtonValue.Checked;
            textBoxValue.Visible = value && ConditionType == "text";
            numberValue.Visible = value && ConditionType == "number";
            dateTimePickerValue.Visible = value && (ConditionType == "date" || ConditionType == "time");
            // One picker serves dates and times: time uses the time format with spin buttons,
            // every other type the short date format.
            dateTimePickerValue.Format = ConditionType == "time" ? DateTimePickerFormat.Time : DateTimePickerFormat.Short;
            dateTimePickerValue.ShowUpDown = ConditionType == "time";
            comboBoxValueField.Enabled = !value;
        }

        /// <summary>
        /// Must run before loadCondition, because setting SelectedItem only finds fields already in
        /// the lists.
        /// </summary>
        public void fillfieldlists(Dictionary<string, FieldSet> pFieldSets)
        {
            DialogHelper.AddFieldsToComboBox(comboBoxField, pFieldSets, true);
            DialogHelper.AddFieldsToComboBox(comboBoxValueField, pFieldSets, true);
        }

        public void loadCondition(Condition condition)
        {
            comboBoxField.SelectedItem = condition.Operand1;
            // The type is set after the field and before the operator, since changing it rebuilds
            // the operator list that selectOperator searches.
            comboBoxType.SelectedItem = condition.ConditionType;
            if (condition.GroupToggleOperator != null)
                selectOperator(condition.GroupToggleOperator.OpType);
            // Any ValueField other than "field" loads as a typed value.
            radioButtonField.Checked = condition.ValueField == "field";
            radioButtonValue.Checked = !radioButtonField.Checked;
            comboBoxValueField.SelectedItem = condition.Operand2;
            textBoxValue.Text = condition.TextValue;
            numberValue.Value = condition.NumberValue;
            // Time conditions fill the picker from TimeValue, all others from DateValue.
            dateTimePickerValue.Value = condition.ConditionType == "time" ? condition.TimeValue : condition.DateValue;
        }

        /// <summary>
        /// Writes every value box, hidden ones included, so text, number and date are all stored;
        /// only Operand2 is cleared, when a typed value is chosen.
        /// </summary>
        public void getResults(Condition condition)
        {
            condition.Operand1 = comboBoxField.SelectedItem as Field;
            condition.ConditionType = ConditionType;
            condition.GroupToggleOperator = comboBoxOperator.SelectedItem as GroupToggleOperator;
            condition.ValueField = radioButtonField.Checked ? "field" : "value";
            condition.Operand2 = radioButtonField.Checked ? comboBoxValueField.SelectedItem as Field : null;
            condition.TextValue = textBoxValue.Text;
            condition.NumberValue = numberValue.Value;
            // For time the whole picker value goes to TimeValue; for other types only its date
            // part, with the time of day at midnight, goes to DateValue.
            if (ConditionType == "time")
                condition.TimeValue = dateTimePickerValue.Value;
            else
                condition.DateValue = dateTimePickerValue.Value.Date;
        }

        /// <summary>
        /// Leaving DialogResult unset on incomplete input keeps the dialog open; the number is
        /// checked only while its editor is visible.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // A condition needs its field, and a field to compare with when that is chosen.
            if (comboBoxField.SelectedItem == null || (radioButtonField.Checked && comboBoxValueField.SelectedItem == null)
                || (numberValue.Visible && !numberValue.IsValid))
            {
                MessageBox.Show(this, Properties.Resources.MSG_CONDITION_incomplete, Properties.Resources.MessageBoxTitle);
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
