/*
 * Tests the single-condition dialog and the conditions list dialog by setting their controls,
 * found by name, and pressing OK. Enter opens a ConditionDialog over the two-field list and fills
 * it. It picks the second field, operator 4, the given value kind and value, and field 0 as a
 * second operand. It then clicks OK and returns the dialog's Condition for the tests to check. The
 * last test checks that edits in the list dialog reach the section only when OK is pressed.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ProductDefinitionEditorGui;
using ProductDefinitionObjectClass;
using Xunit;

namespace ProductDefinitionEditorControl.Tests
{
    public class ConditionDialogTests
    {
        /// <summary>
        /// Both fields are in the "Status" group: index 0 is Accepted (1301) and index 1 is Premium
        /// (1302), the order the SelectedIndex values in Enter rely on.
        /// </summary>
        private static readonly List<SelectionObject> Fields = new List<SelectionObject>
        {
            new SelectionObject(SelectionObject.SelectionTypes.Field, "", "1301", "Accepted", "Status"),
            new SelectionObject(SelectionObject.SelectionTypes.Field, "", "1302", "Premium", "Status"),
        };

        /// <summary>
        /// Searches all nested controls by Name and casts the first hit; it throws if no control
        /// has that name.
        /// </summary>
        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        private static Condition Enter(int kind, string value)
        {
            using (ConditionDialog dialog = new ConditionDialog(null, Fields))
            {
                // Show, not ShowDialog, so the controls exist and the call returns, letting the
                // test go on setting them.
                dialog.Show();
                Find<ComboBox>(dialog, "field").SelectedIndex = 1;
                // Operator index 4 is the one the tests expect to appear as ">" in the display
                // text.
                Find<ComboBox>(dialog, "operator").SelectedIndex = 4;
                // Index 1 gives a numeric value and index 4 a comparison with a second field, as
                // the tests below expect.
                Find<ComboBox>(dialog, "kind").SelectedIndex = kind;
                Find<TextBox>(dialog, "value").Text = value;
                Find<ComboBox>(dialog, "field2").SelectedIndex = 0;
                Find<Button>(dialog, "ok").PerformClick();
                // Read before the using block disposes the dialog; it is null when OK refused the
                // input.
                return dialog.Condition;
            }
        }

        [Fact]
        public void MakesANumberCondition()
        {
            // Premium compared with 12.5; ValueField 0 marks a literal value rather than a field.
            Condition condition = Enter(1, "12.5");

            Assert.Equal((int)Condition.Type.Numeric, condition.ConditionType);
            Assert.Equal(0, condition.ValueField);
            Assert.Equal("Status.Premium > 12.5", condition.DisplayText());
        }

        [Fact]
        public void MakesAFieldToFieldCondition()
        {
            // The value is left empty because this kind takes its operand from field2, here
            // Accepted.
            Condition condition = Enter(4, "");

            Assert.Equal(1, condition.ValueField);
            Assert.Equal("1301", condition.Operand2.Id);
            Assert.Equal("Status.Premium > Status.Accepted", condition.DisplayText());
        }

        [Fact]
        public void RefusesAValueThatIsNoNumber()
        {
            // The dialog's complaint about "twelve" is a modal box; the test expects exactly one,
            // captioned "Condition", and no condition back.
            using (ModalCloser closer = new ModalCloser())
            {
                Assert.Null(Enter(1, "twelve"));
                Assert.Equal(new string[] { "Condition" }, closer.Closed.ToArray());
            }
        }

        [Fact]
        public void ConditionsChangeOnlyOnOk()
        {
            // The section starts with two empty conditions, so a removal is visible as a count
            // change.
            ElementSection section = new ElementSection("Intro");
            section.ConditionList.Add(new Condition());
            section.ConditionList.Add(new Condition());
            using (ConditionsDialog dialog = new ConditionsDialog(section, Fields, false))
            {
                dialog.Show();
                Find<ListBox>(dialog, "conditions").SelectedIndex = 0;
                Find<Button>(dialog, "remove").PerformClick();
                Find<CheckBox>(dialog, "useCondition").Checked = true;
                Find<ComboBox>(dialog, "showHide").SelectedIndex = 1;
                Find<ComboBox>(dialog, "andOr").SelectedIndex = 1;
                // Before OK the removal and the three toggles have not reached the section yet.
                Assert.Equal(2, section.ConditionList.Count);

                Find<Button>(dialog, "ok").PerformClick();
            }

            // After OK: one condition left, UseCondition set, ShowHide at index 1, and andOr index
            // 1 stored as ConditionAnd false.
            Assert.Single(section.ConditionList);
            Assert.True(section.UseCondition);
            Assert.Equal(1, section.ShowHide);
            Assert.False(section.ConditionAnd);
        }
    }
}
