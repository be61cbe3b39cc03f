/*
 * Provides two WinForms dialogs for the show/hide conditions of an element. ConditionsDialog
 * copies the element's condition list and lets the user add, edit and remove entries through
 * ConditionDialog. It writes the list and the use, show/hide and AND/OR settings back to the
 * element only when OK is pressed. ConditionDialog edits one condition: a field, an operator and
 * either a typed value or a second field. It checks the input on OK and hands back a newly built
 * Condition, leaving the one it was opened with unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using ProductDefinitionObjectClass;

namespace ProductDefinitionEditorGui
{
    /// <summary>
    /// Edits when an element is shown or hidden: whether it has conditions, show or hide, AND or
    /// OR, and the list of conditions. Nothing changes on the element until OK.
    /// </summary>
    public class ConditionsDialog : Form
    {
        private readonly ElementBase myElement;
        private readonly List<SelectionObject> myFields;
        /// <summary>
        /// The list box rows are rebuilt from this list in the same order, so a selected row index
        /// is also the index into this list.
        /// </summary>
        private readonly List<Condition> myConditions;
        private readonly CheckBox myUseCondition = new CheckBox();
        private readonly ComboBox myShowHide = new ComboBox();
        private readonly ComboBox myAndOr = new ComboBox();
        private readonly ListBox myList = new ListBox();

        public ConditionsDialog(ElementBase element, List<SelectionObject> fields, bool readOnly)
        {
            myElement = element;
            myFields = fields;
            // The list is copied so that adding, editing or removing entries leaves the element's
            // own list untouched until Accept.
            myConditions = new List<Condition>(element.ConditionList);

            Text = "Conditions of " + element.Name;
            ClientSize = new Size(460, 300);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;

            myUseCondition.Name = "useCondition";
            myUseCondition.Text = "Use conditions";
            myUseCondition.Checked = element.UseCondition;
            myUseCondition.Bounds = new Rectangle(10, 10, 130, 24);
            myShowHide.Name = "showHide";
            myShowHide.DropDownStyle = ComboBoxStyle.DropDownList;
            myShowHide.Items.AddRange(new object[] { "Show when", "Hide when" });
            // Only a ShowHide of 1 selects "Hide when". Any other stored value shows as "Show
            // when" and is saved back as 0 on OK.
            myShowHide.SelectedIndex = (element.ShowHide == 1) ? 1 : 0;
            myShowHide.Bounds = new Rectangle(150, 10, 140, 24);
            myAndOr.Name = "andOr";
            myAndOr.DropDownStyle = ComboBoxStyle.DropDownList;
            myAndOr.Items.AddRange(new object[] { "all hold (AND)", "one holds (OR)" });
            // Index 0 means AND, and Accept maps it back the same way.
            myAndOr.SelectedIndex = element.ConditionAnd ? 0 : 1;
            myAndOr.Bounds = new Rectangle(300, 10, 150, 24);
            myList.Name = "conditions";
            myList.Bounds = new Rectangle(10, 44, 340, 210);
            myList.DoubleClick += delegate { EditCondition(); };
            Controls.AddRange(new Control[] { myUseCondition, myShowHide, myAndOr, myList });

            // When readOnly is set, Add, Edit, Remove and OK are disabled, so among the buttons
            // only Cancel stays enabled.
            AddButton("Add", 44, delegate { EditCondition(null); }, !readOnly);
            AddButton("Edit", 78, delegate { EditCondition(); }, !readOnly);
            AddButton("Remove", 112, delegate { RemoveCondition(); }, !readOnly);
            // OK and Cancel are created in the right column like the other buttons and then moved
            // to the bottom row, OK at x 150 and Cancel at x 250.
            AcceptButton = AddButton("OK", 264, delegate { Accept(); }, !readOnly);
            CancelButton = AddButton("Cancel", 264, delegate { DialogResult = DialogResult.Cancel; }, true);
            ((Button)CancelButton).Left = 250;
            ((Button)AcceptButton).Left = 150;
            ShowConditions();
        }

        /// <summary>
        /// Places a button in the right-hand column at x 360 at the given top, names it after its
        /// lower-cased text and attaches the click handler. The button is returned so that OK and
        /// Cancel can be registered as the form's accept and cancel buttons.
        /// </summary>
        private Button AddButton(string text, int top, EventHandler action, bool enabled)
        {
            Button button = new Button();
            button.Name = text.ToLowerInvariant();
            button.Text = text;
            button.Bounds = new Rectangle(360, top, 90, 26);
            button.Enabled = enabled;
            button.Click += action;
            Controls.Add(button);
            return button;
        }

        private void ShowConditions()
        {
            myList.Items.Clear();
            foreach (Condition condition in myConditions)
            {
                myList.Items.Add(condition.DisplayText());
            }
        }

        private void EditCondition()
        {
            if (myList.SelectedIndex >= 0)
            {
                EditCondition(myConditions[myList.SelectedIndex]);
            }
        }

        /// <summary>
        /// A null condition means add; otherwise the edited entry is replaced at its position.
        /// After OK, the use-conditions box is ticked and the list is redrawn either way. On Cancel
        /// nothing changes.
        /// </summary>
        private void EditCondition(Condition condition)
        {
            using (ConditionDialog dialog = new ConditionDialog(condition, myFields))
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    if (condition == null)
                    {
                        myConditions.Add(dialog.Condition);
                    }
                    else
                    {
                        // ConditionDialog returns a new object, so the old entry is swapped out
                        // rather than changed in place.
                        myConditions[myConditions.IndexOf(condition)] = dialog.Condition;
                    }
                    myUseCondition.Checked = true;
                    ShowConditions();
                }
            }
        }

        private void RemoveCondition()
        {
            if (myList.SelectedIndex >= 0)
            {
                // Removing an entry does not clear the use-conditions box, even when the list
                // becomes empty.
                myConditions.RemoveAt(myList.SelectedIndex);
                ShowConditions();
            }
        }

        /// <summary>
        /// The working list itself is handed to the element, and ShowHide takes the combo index
        /// directly, 0 for show and 1 for hide.
        /// </summary>
        private void Accept()
        {
            myElement.UseCondition = myUseCondition.Checked;
            myElement.ShowHide = myShowHide.SelectedIndex;
            myElement.ConditionAnd = (myAndOr.SelectedIndex == 0);
            myElement.ConditionList = myConditions;
            DialogResult = DialogResult.OK;
        }
    }

    /// <summary>
    /// Edits one condition: a field, an operator and the text, number, date (yyyy-MM-dd), time
    /// (HH:mm) or second field it is compared with. OK gives a new Condition.
    /// </summary>
    public class ConditionDialog : Form
    {
        /// <summary>
        /// Accept and ValueText compare the kind index with Condition.Type values, so the order of
        /// the first four kinds must match that enum. FIELD is the index of the last kind, which
        /// compares with a second field instead of a typed value.
        /// </summary>
        private static readonly string[] KINDS = { "Text", "Number", "Date", "Time", "Field" };
        private const int FIELD = 4;

        private readonly ComboBox myField = new ComboBox();
        private readonly ComboBox myOperator = new ComboBox();
        private readonly ComboBox myKind = new ComboBox();
        private readonly TextBox myValue = new TextBox();
        private readonly ComboBox myField2 = new ComboBox();
        private Condition myCondition;

        public ConditionDialog(Condition condition, List<SelectionObject> fields)
        {
            Text = "Condition";
            ClientSize = new Size(520, 120);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;

            // Both field combos are filled from this copy, so anything appended here leaves the
            // caller's list unchanged.
            List<SelectionObject> choices = new List<SelectionObject>(fields);
            if (condition != null)
            {
                // A field that is no longer in the lookup stays selectable as it is.
                foreach (SelectionObject operand in new SelectionObject[] { condition.Operand1, condition.Operand2 })
                {
                    // Fields are matched by FieldDisplayMember, not by reference, so an operand
                    // with the same name as a lookup entry is not added twice.
                    if ((operand != null) && !choices.Exists(delegate(SelectionObject f) { return f.FieldDisplayMember == operand.FieldDisplayMember; }))
                    {
                        choices.Add(operand);
                    }
                }
            }
            SetUpCombo(myField, "field", new Rectangle(10, 10, 180, 24), choices.ToArray());
            SetUpCombo(myOperator, "operator", new Rectangle(200, 10, 50, 24), new object[] {
                new GroupToggleOperator(GroupToggleOperatorTypes.EQUAL, "="),
                new GroupToggleOperator(GroupToggleOperatorTypes.NOT_EQUAL, "<>"),
                new GroupToggleOperator(GroupToggleOperatorTypes.LESS, "<"),
                new GroupToggleOperator(GroupToggleOperatorTypes.LESS_EQUAL, "<="),
                new GroupToggleOperator(GroupToggleOperatorTypes.GREATER, ">"),
                new GroupToggleOperator(GroupToggleOperatorTypes.GREATER_EQUAL, ">=") });
            SetUpCombo(myKind, "kind", new Rectangle(260, 10, 70, 24), KINDS);
            SetUpCombo(myField2, "field2", new Rectangle(340, 10, 170, 24), choices.ToArray());
            myField.DisplayMember = myField2.DisplayMember = "FieldDisplayMember";
            myValue.Name = "value";
            // The value box has the same bounds as myField2, and ShowValueControl keeps exactly
            // one of the two visible.
            myValue.Bounds = new Rectangle(340, 10, 170, 24);
            Controls.Add(myValue);
            myKind.SelectedIndexChanged += delegate { ShowValueControl(); };

            myOperator.SelectedIndex = 0;
            myKind.SelectedIndex = 0;
            if (condition != null)
            {
                myField.SelectedIndex = IndexOfField(choices, condition.Operand1);
                // Operators are matched by XmlRepresentation. With no match, or with a null
                // operator, the default "=" stays selected.
                for (int i = 0; i < myOperator.Items.Count; i++)
                {
                    if ((condition.GroupToggleOperator != null) && (((GroupToggleOperator)myOperator.Items[i]).XmlRepresentation == condition.GroupToggleOperator.XmlRepresentation))
                    {
                        myOperator.SelectedIndex = i;
                    }
                }
                // A ValueField of 1 marks a comparison with a second field; otherwise the value
                // kind comes from ConditionType.
                if (condition.ValueField == 1)
                {
                    myKind.SelectedIndex = FIELD;
                    myField2.SelectedIndex = IndexOfField(choices, condition.Operand2);
                }
                else
                {
                    // The stored type is clamped to the value kinds 0 to 3. For example, 7 becomes
                    // 3 (Time) and -1 becomes 0 (Text), so an out-of-range type can neither select
                    // the Field kind nor throw.
                    myKind.SelectedIndex = Math.Max(0, Math.Min(condition.ConditionType, FIELD - 1));
                    myValue.Text = ValueText(condition);
                }
            }
            // Sets the visibility again for the final kind, whether or not the
            // SelectedIndexChanged handler ran.
            ShowValueControl();

            Button ok = new Button();
            ok.Name = "ok";
            ok.Text = "OK";
            ok.Bounds = new Rectangle(330, 80, 85, 26);
            // The OK button has no DialogResult of its own. Only Accept closes the dialog, and
            // only when the input is valid.
            ok.Click += delegate { Accept(); };
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.Bounds = new Rectangle(425, 80, 85, 26);
            cancel.DialogResult = DialogResult.Cancel;
            Controls.AddRange(new Control[] { ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// The condition made on OK.
        /// </summary>
        public Condition Condition
        {
            get { return myCondition; }
        }

        private void SetUpCombo(ComboBox combo, string name, Rectangle bounds, object[] items)
        {
            combo.Name = name;
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.Bounds = bounds;
            combo.Items.AddRange(items);
            Controls.Add(combo);
        }

        /// <summary>
        /// Returns -1 for a null field or for no name match. That leaves the combo without a
        /// selection, so Accept asks the user to choose.
        /// </summary>
        private static int IndexOfField(List<SelectionObject> choices, SelectionObject field)
        {
            return (field == null) ? -1 : choices.FindIndex(delegate(SelectionObject f) { return f.FieldDisplayMember == field.FieldDisplayMember; });
        }

        /// <summary>
        /// Formats the stored value in the same patterns that Accept parses, with a point as the
        /// decimal separator in any culture, so reopening a condition and pressing OK reads the
        /// same value back.
        /// </summary>
        private static string ValueText(Condition condition)
        {
            switch (condition.ConditionType)
            {
                case (int)Condition.Type.Numeric: return condition.NumberValue.ToString(CultureInfo.InvariantCulture);
                case (int)Condition.Type.Date: return condition.DateValue.ToString("yyyy-MM-dd");
                case (int)Condition.Type.Time: return condition.TimeValue.ToString("HH:mm");
                default: return condition.TextValue;
            }
        }

        private void ShowValueControl()
        {
            myField2.Visible = (myKind.SelectedIndex == FIELD);
            myValue.Visible = !myField2.Visible;
        }

        /// <summary>
        /// Builds a fresh Condition from the controls and checks it. On an error, a message box
        /// names the problem and the dialog stays open with myCondition unchanged.
        /// </summary>
        private void Accept()
        {
            Condition condition = new Condition();
            condition.Operand1 = myField.SelectedItem as SelectionObject;
            condition.GroupToggleOperator = (GroupToggleOperator)myOperator.SelectedItem;
            string error = null;
            if (condition.Operand1 == null)
            {
                error = "Choose the field to test.";
            }
            else if (myKind.SelectedIndex == FIELD)
            {
                // For a field comparison only ValueField and Operand2 are set, and ConditionType
                // and the value properties keep whatever the new Condition starts with.
                condition.ValueField = 1;
                condition.Operand2 = myField2.SelectedItem as SelectionObject;
                if (condition.Operand2 == null)
                {
                    error = "Choose the field to compare with.";
                }
            }
            else
            {
                condition.ConditionType = myKind.SelectedIndex;
                decimal number;
                DateTime date;
                switch (myKind.SelectedIndex)
                {
                    case (int)Condition.Type.Numeric:
                        // The invariant culture with NumberStyles.Number accepts a leading sign, a
                        // point as the decimal separator and commas as group separators, so
                        // "-1,250.5" gives -1250.5.
                        if (Decimal.TryParse(myValue.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
                            condition.NumberValue = number;
                        else
                            error = "Enter a number such as 12.5.";
                        break;
                    case (int)Condition.Type.Date:
                        // Only the exact pattern is accepted, so the month and the day must both
                        // have two digits.
                        if (DateTime.TryParseExact(myValue.Text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                            condition.DateValue = date;
                        else
                            error = "Enter a date as yyyy-MM-dd.";
                        break;
                    case (int)Condition.Type.Time:
                        // HH is the 24-hour clock. Since no date is parsed, the date part of the
                        // result is the current date.
                        if (DateTime.TryParseExact(myValue.Text, "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                            condition.TimeValue = date;
                        else
                            error = "Enter a time as HH:mm.";
                        break;
                    default:
                        // Text needs no parsing, and an empty string is stored as it is.
                        condition.TextValue = myValue.Text;
                        break;
                }
            }
            if (error != null)
            {
                MessageBox.Show(error, Text);
                return;
            }
            myCondition = condition;
            DialogResult = DialogResult.OK;
        }
    }
}
