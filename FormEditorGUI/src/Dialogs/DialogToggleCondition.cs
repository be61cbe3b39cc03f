/*
 * Builds a fixed dialog in code for a condition that tests an earlier question's answer.
 * InitializeQuestions fills the question list; choosing a question rebuilds the operators and
 * answer list from its type, and choosing an operator switches the value editor, which is a yes/no
 * list, a number box, a checked list of answers for in_list, or a text box with a picker button,
 * all on the same row. loadCondition and getResults move values between the controls and a
 * Condition, and OK closes the dialog only when a question is chosen and the visible value is
 * complete.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FormObjectClass;
using FormEditorGUI.Dialogs.Component;

namespace FormEditorGUI.Dialogs
{
    /// <summary>
    /// Edits one toggle condition of a group: an earlier question compared with a yes/no, a number,
    /// a text or a list of its answers.
    /// </summary>
    public class DialogToggleCondition : Form
    {
        /// <summary>
        /// The caller's dictionary itself; only its values are used, to fill the question list.
        /// </summary>
        private Dictionary<string, ElementQuestion> questionsList;
        private ComboBox comboBoxQuestion = new ComboBox();
        private ComboBox comboBoxOperator = new ComboBox();
        private ComboBox comboBoxBoolean = new ComboBox();
        private NumberWithDecimals numberValue = new NumberWithDecimals();
        private TextBox textBoxValue = new TextBox();
        /// <summary>
        /// Opens a dialog to pick or type the text value.
        /// </summary>
        private Button buttonValue = new Button();
        private CheckedListBox checkedListBoxValues = new CheckedListBox();
        private Button buttonOK = new Button();
        private Button buttonCancel = new Button();

        public DialogToggleCondition()
        {
            AddLabel(Properties.Resources.DIALOG_condition_question, 12);
            AddLabel(Properties.Resources.DIALOG_condition_operator, 42);
            AddLabel(Properties.Resources.DIALOG_condition_value, 72);
            comboBoxQuestion.SetBounds(130, 12, 270, 22);
            comboBoxOperator.SetBounds(130, 42, 270, 22);
            comboBoxBoolean.SetBounds(130, 72, 270, 22);
            numberValue.SetBounds(130, 72, 270, 22);
            // The text box is narrower than the other editors to leave room for the picker button
            // beside it.
            textBoxValue.SetBounds(130, 72, 190, 22);
            buttonValue.SetBounds(325, 71, 75, 24);
            checkedListBoxValues.SetBounds(130, 72, 270, 130);
            checkedListBoxValues.CheckOnClick = true;
            comboBoxQuestion.DropDownStyle = comboBoxOperator.DropDownStyle = comboBoxBoolean.DropDownStyle = ComboBoxStyle.DropDownList;
            // Yes is index 0 and No index 1; loadCondition and getResults map them to
            // C_TOGGLE_TRUE and C_TOGGLE_FALSE.
            comboBoxBoolean.Items.AddRange(new object[] { Properties.Resources.BOOLEAN_YES, Properties.Resources.BOOLEAN_NO });
            comboBoxBoolean.SelectedIndex = 0;
            buttonValue.Text = "...";
            buttonValue.Click += buttonValue_Click;
            Controls.AddRange(new Control[] { comboBoxQuestion, comboBoxOperator, comboBoxBoolean, numberValue, textBoxValue, buttonValue, checkedListBoxValues });
            DialogHelper.InitializeDialog(this, Properties.Resources.DIALOG_toggle_condition_title, new Size(420, 250), buttonOK, buttonCancel);
            buttonOK.Click += buttonOK_Click;
            // Operators are rebuilt before the editors are switched; selecting the first operator
            // inside fillOperators also fires the operator handler.
            comboBoxQuestion.SelectedIndexChanged += delegate { fillOperators(); showValueEditor(); };
            comboBoxOperator.SelectedIndexChanged += delegate { showValueEditor(); };
        }

        private void AddLabel(string text, int y)
        {
            Label l = new Label();
            l.Text = text;
            l.SetBounds(12, y + 3, 110, 20);
            Controls.Add(l);
        }

        private ElementQuestion Question
        {
            get { return comboBoxQuestion.SelectedItem as ElementQuestion; }
        }

        private GroupToggleOperatorTypes OpType
        {
            // MAX marks an empty operator selection, so IsList is false then.
            get { return comboBoxOperator.SelectedItem == null ? GroupToggleOperatorTypes.MAX : (comboBoxOperator.SelectedItem as GroupToggleOperator).OpType; }
        }

        private bool IsList
        {
            get { return OpType == GroupToggleOperatorTypes.in_list; }
        }

        /// <summary>
        /// Takes the caller's dictionary of the questions a group may refer to.
        /// </summary>
        public void InitializeQuestions(ref Dictionary<string, ElementQuestion> pQuestionsList)
        {
            questionsList = pQuestionsList;
            // Rebuilt from the dictionary's values in their enumeration order; selecting the first
            // question builds its operators, and showValueEditor runs again so the editors are
            // right even when there are no questions.
            comboBoxQuestion.Items.Clear();
            if (questionsList != null)
                foreach (ElementQuestion question in questionsList.Values)
                    comboBoxQuestion.Items.Add(question);
            if (comboBoxQuestion.Items.Count > 0)
                comboBoxQuestion.SelectedIndex = 0;
            showValueEditor();
        }

        private void fillOperators()
        {
            comboBoxOperator.Items.Clear();
            if (Question == null)
                return;
            // Equal and not equal are the base for each type; number questions add the four
            // ordering operators.
            List<GroupToggleOperatorTypes> types = new List<GroupToggleOperatorTypes> { GroupToggleOperatorTypes.equal, GroupToggleOperatorTypes.not_equal };
            if (Question.QuestionType == ElementQuestion.QuestionTypes.NumberQuestion)
                types.AddRange(new GroupToggleOperatorTypes[] { GroupToggleOperatorTypes.less, GroupToggleOperatorTypes.less_or_equal, GroupToggleOperatorTypes.greater, GroupToggleOperatorTypes.greater_or_equal });
            // A multiselect list is tested with CONTAINS, a single-select list with IN (see ElementBase.checkToggle).
            if (Question.QuestionType == ElementQuestion.QuestionTypes.ListQuestion)
            {
                // A multiselect list question replaces the whole list with not_in_list alone,
                // while a single-select one adds in_list to the base pair.
                if (Question.Multiselect)
                    types = new List<GroupToggleOperatorTypes> { GroupToggleOperatorTypes.not_in_list };
                else
                    types.Add(GroupToggleOperatorTypes.in_list);
            }
            foreach (GroupToggleOperatorTypes type in types)
            {
                GroupToggleOperator op = new GroupToggleOperator(type, "");
                // Display texts are made for the "toggle" context whatever the question type.
                TreeViewHelperMethods.setOperatorHumanReadableRepresentation(op, "toggle");
                comboBoxOperator.Items.Add(op);
            }
            comboBoxOperator.SelectedIndex = 0;
            // Refilled for each question, so the list only holds the current question's answers
            // and earlier checks are lost.
            checkedListBoxValues.Items.Clear();
            if (Question.Answers != null)
                foreach (StringWithFields answer in Question.Answers)
                    checkedListBoxValues.Items.Add(answer);
            // A question with 0 or fewer integral digits gets 10, so 0 becomes 10 while 4 stays 4.
            numberValue.IntegralDigits = Question.IntegralDigits > 0 ? Question.IntegralDigits : 10;
            numberValue.DecimalDigits = Question.DecimalDigits;
        }

        private void showValueEditor()
        {
            // With no question the dialog falls back to the text editor.
            ElementQuestion.QuestionTypes type = Question == null ? ElementQuestion.QuestionTypes.TextQuestion : Question.QuestionType;
            comboBoxBoolean.Visible = type == ElementQuestion.QuestionTypes.BooleanQuestion;
            numberValue.Visible = type == ElementQuestion.QuestionTypes.NumberQuestion;
            checkedListBoxValues.Visible = IsList;
            // The text box and its button show only when none of the other three editors does.
            textBoxValue.Visible = buttonValue.Visible = !comboBoxBoolean.Visible && !numberValue.Visible && !IsList;
        }

        /// <summary>
        /// Asks for the compared answer: picked from the question's answers when it has any, else typed.
        /// </summary>
        private void buttonValue_Click(object sender, EventArgs e)
        {
            // Answers are offered for picking only when the question has some; the current text is
            // the starting value and the dialog's own title is reused.
            bool hasAnswers = Question != null && Question.Answers != null;
            DialogAskCombo dialog = new DialogAskCombo(Text, Properties.Resources.DIALOG_condition_value, new StringWithFields(textBoxValue.Text),
                hasAnswers, hasAnswers ? Question.Answers : new StringWithFields[0]);
            if (dialog.ShowDialog(this) == DialogResult.OK)
                textBoxValue.Text = dialog.getResult().ToString();
        }

        public void loadCondition(Condition condition)
        {
            // Selecting the question first rebuilds the operators and answers that the following
            // steps search.
            comboBoxQuestion.SelectedItem = condition.QuestionValue;
            foreach (GroupToggleOperator op in comboBoxOperator.Items)
                if (condition.GroupToggleOperator != null && op.OpType == condition.GroupToggleOperator.OpType)
                    comboBoxOperator.SelectedItem = op;
            // Any text other than C_TOGGLE_FALSE loads as Yes.
            comboBoxBoolean.SelectedIndex = condition.TextValue == Condition.C_TOGGLE_FALSE ? 1 : 0;
            numberValue.Value = condition.NumberValue;
            textBoxValue.Text = condition.TextValue;
            // Answers are matched by text: an item is checked when any stored value has the same
            // ToString.
            if (condition.ListValue != null)
                for (int i = 0; i < checkedListBoxValues.Items.Count; i++)
                    foreach (StringWithFields value in condition.ListValue)
                        if (value.ToString() == checkedListBoxValues.Items[i].ToString())
                            checkedListBoxValues.SetItemChecked(i, true);
        }

        /// <summary>
        /// Needs a chosen question, which buttonOK_Click ensures, since Question is dereferenced.
        /// TextValue holds the yes/no constants for boolean questions and the typed text otherwise;
        /// NumberValue is always written, and ListValue is null unless the operator is in_list.
        /// </summary>
        public void getResults(Condition condition)
        {
            condition.QuestionValue = Question;
            condition.ToggleId = Question.QuestionID;
            condition.GroupToggleOperator = comboBoxOperator.SelectedItem as GroupToggleOperator;
            if (Question.QuestionType == ElementQuestion.QuestionTypes.BooleanQuestion)
                condition.TextValue = comboBoxBoolean.SelectedIndex == 0 ? Condition.C_TOGGLE_TRUE : Condition.C_TOGGLE_FALSE;
            else
                condition.TextValue = textBoxValue.Text;
            condition.NumberValue = numberValue.Value;
            List<StringWithFields> values = new List<StringWithFields>();
            foreach (StringWithFields value in checkedListBoxValues.CheckedItems)
                values.Add(value);
            condition.ListValue = IsList ? values.ToArray() : null;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // An empty check list is refused only for in_list, and the number only while its box
            // is visible.
            if (Question == null || (numberValue.Visible && !numberValue.IsValid) || (IsList && checkedListBoxValues.CheckedItems.Count == 0))
            {
                MessageBox.Show(this, Properties.Resources.MSG_CONDITION_incomplete, Properties.Resources.MessageBoxTitle);
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
