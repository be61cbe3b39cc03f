/*
 * Edits one time-type question of a form in a modal dialog with General, Validation and Advanced
 * tabs. The owner calls Initialize to fill the field combo boxes, then LoadQuestion to copy an
 * ElementQuestion into the controls, then ShowDialog. After the dialog closes, GetResults writes
 * the control state back into an ElementQuestion. GetResults reads text that the FormClosing
 * handler saves, so it must run after closing. OK validates the answer field, default answer,
 * bounds and question ID, and in smart forms tracks answer-field usage on the shared FormObject;
 * each bound is an operator index (0 none, 1 inclusive, 2 exclusive) plus a fixed-time or field
 * operand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using FormObjectClass;

using FormEditorGUI.Properties;

namespace FormEditorGUI.Dialogs
{
    /// <summary>
    /// Implements IQuestionDialog, so the form editor can drive it through the same Initialize,
    /// LoadQuestion, ShowDialog and GetResults sequence as other question dialogs.
    /// </summary>
    public class DialogQuestionTypeTime : Form, IQuestionDialog
    {      
        /// <summary>
        /// Message texts are read from the resources when each dialog instance is built;
        /// buttonOK_Click fills the "$1" and "$2" placeholders of the double-answer warning.
        /// </summary>
        private string ERROR_WHILE_LOADING_QUESTION = Resources.ERR_QUESTIONDIALOG_loading_question;
        private string ERROR_SPECIFY_FIELD_FOR_DEFAULT_ANSWER = Resources.MSG_QUESTIONDIALOG_specify_default_answer_field;
        private string ERROR_SPECIFY_ANSWER = Resources.MSG_QUESTIONDIALOG_answer_required;
        private string ERROR_REFERENCE_NOT_UNIQUE = Resources.MSG_QUESTIONDIALOG_id_not_unique;
        private string CAPTION_VALUE_DIALOG = Resources.MSG_QUESTIONDIALOG_value_dialog_caption;
        private string WARNING_DOUBLE_ANSWER_FIELD = Resources.MSG_SMARTFORMDIALOG_double_answer_fields;
        private string WARNING_QUESTION_CHANGED = Resources.MSG_QUESTIONDIALOG_question_changed;
        private string MESS_CONTINUE = Resources.MSG_QUESTIONDIALOG_continue;
        private string ERROR_ENTER_AT_LEAST_ONE_BOUND = Resources.MSG_QUESTIONDIALOG_one_bound_required;
        /// <summary>
        /// C_NOW is the marker written to DefaultAnswerExternal when the "now" default is chosen.
        /// </summary>
        private const string C_TODAY = "today";
        private const string C_NOW = "now";
        /// <summary>
        /// myForm supplies question-ID services (named-question lookup, ID generation, reference
        /// renaming); myFormObject supplies the field sets and the answer-field usage counts used
        /// by smart forms.
        /// </summary>
        private ElementForm myForm;
        private FormObject myFormObject;
        /// <summary>
        /// previousName holds the question ID as loaded, so renames can be detected; it stays null
        /// when the loaded question had no ID.
        /// </summary>
        private string previousName;
        private bool amReferenced;
        /// <summary>
        /// generatedID is true while the ID in the text box is one produced by myForm rather than
        /// typed by the user; typing into the focused box clears it.
        /// </summary>
        private bool generatedID;
        /// <summary>
        /// Lazily built map of the form's named questions, filled on the first uniqueness check and
        /// reused for later checks on this dialog instance.
        /// </summary>
        private Dictionary<string, ElementQuestion> dict;
        private bool isSmartForm;
        /// <summary>
        /// Index in comboBoxAnswerField of the answer field last counted as used; -1 means none.
        /// buttonOK_Click compares it with the current index to decide whether usage counts must
        /// move.
        /// </summary>
        private int lastSelectedAnswerIndex = -1;
        private bool amReadOnly = false;
        /// <summary>
        /// Snapshots of the three text-with-fields boxes, taken in the FormClosing handler and
        /// handed to the ElementQuestion by GetResults.
        /// </summary>
        private StringWithFields savedQuestionText;
        private StringWithFields savedHelpText;
        private StringWithFields savedAnswerValidation_errorMessage;
        /// <summary>
        /// Values double as item indexes of the two "field or specified time" combo boxes, so Time
        /// must stay 0 and Field 1 to match the item order loaded in InitializeComponent.
        /// </summary>
        private enum AnswerValidationOperandType
        {
            Time,
            Field
        }
		
		/// <summary>
		/// The order matters: ReadOnly is set before the validation handlers run because
		/// ShowHideValidationElements reads it to decide which controls to enable. The handlers are
		/// called directly because setting Checked to a value it already has raises no
		/// CheckedChanged event; radioButtonAnswerValidation_none starts checked from
		/// InitializeComponent, so without the direct call the validation controls would not be
		/// updated.
		/// </summary>
		public DialogQuestionTypeTime(bool readOnly, ElementForm targetForm, bool smart, FormObject theFormObject)
        {
            InitializeComponent();
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;

            myForm = targetForm;
            myFormObject = theFormObject;

            ReadOnly = readOnly;
			
			isSmartForm = smart;
            if (smart)
            {
                // Question type cannot be both read-only and required for smart forms, so hide read-only check box and always enforce required behaviour. 
                this.readOnly_Required1.ReadOnly_Checked = false;
                // Hiding the control after clearing its check box keeps ReadOnly false in
                // GetResults, which reads ReadOnly_Checked.
                this.readOnly_Required1.Hide();
                this.radioButtonAnswerValidation_required.Checked = true;
                radioButtonAnswerValidation_required_CheckedChanged(null, null);
            }
            else
            {
                this.radioButtonAnswerValidation_none.Checked = true;
                radioButtonAnswerValidation_none_CheckedChanged(null, null);
            }

            // Each text box receives the form's field sets so fields can be inserted into
            // question, help and error-message text.
            this.textWithFieldsBox_QuestionText.Initialize(myFormObject.FieldSets);
            this.textWithFieldsBox_HelpText.Initialize(myFormObject.FieldSets);
            this.textWithFieldsBoxAnswerValidation_errorMessage.Initialize(myFormObject.FieldSets);

            this.textWithFieldsBox_QuestionText.Select();

            // default bounds settings
            this.comboBoxAnswerValidation_operator_lower.SelectedIndex = 1;
            // Default bounds cover a whole day, 00:00:00 to 23:59:59, both inclusive (operator
            // index 1); the date part is fixed at 1900-01-01 because only the time is edited.
            this.comboBoxAnswerValidation_fieldOrSpecifiedTime_lower.SelectedIndex = (int)AnswerValidationOperandType.Time;
            this.dateTimePickerAnswerValidation_lower.Value = new DateTime(1900,1,1,0,0,0);
            this.comboBoxAnswerValidation_operator_upper.SelectedIndex = 1;
            this.comboBoxAnswerValidation_fieldOrSpecifiedTime_upper.SelectedIndex = (int)AnswerValidationOperandType.Time;
            this.dateTimePickerAnswerValidation_upper.Value = new DateTime(1900,1,1,23,59,59);

            // Setting the SelectedIndex values above already raises SelectedIndexChanged, but this
            // final call recomputes visibility and enabling from the completed set of defaults.
            this.ShowHideValidationElements();
		}

        #region Event Handlers

        /// <summary>
        /// Raised by the Help button and by the form's HelpRequested event; nothing happens when no
        /// handler is attached.
        /// </summary>
        public event ShowHelpHandler ShowHelpEvent;
        public delegate void ShowHelpHandler(string topicId);

        #endregion

        #region IQuestionDialog Members

        /// <summary>
        /// Must run before LoadQuestion, because LoadQuestion selects items in these combo boxes by
        /// object. The answer combo box is filled with a false flag and the three others with true.
        /// </summary>
        void IQuestionDialog.Initialize(Dictionary<string, FieldSet> pFieldSets, Dictionary<string, FormObjectClass.View> pViews)
		{
            DialogHelper.AddFieldsToComboBox(comboBoxAnswerField, pFieldSets, false);
            DialogHelper.AddFieldsToComboBox(comboBoxDefaultAnswerField, pFieldSets, true);
            DialogHelper.AddFieldsToComboBox(comboBoxAnswerValidation_selectField_lower, pFieldSets, true);
            DialogHelper.AddFieldsToComboBox(comboBoxAnswerValidation_selectField_upper, pFieldSets, true);
        }
		
		/// <summary>
		/// Any exception while loading is shown to the user with its message and stops the
		/// remaining steps, so later controls keep their earlier values.
		/// </summary>
		void IQuestionDialog.LoadQuestion(ElementQuestion pElement)
		{
			try
			{
                /*
                 * The following code initialises the values in the various
                 * areas of the dialog, from the element that was passed in.
                 */
                if (pElement.QuestionText != null)
                {
                    // A null question or help text is replaced by an empty StringWithFields so the
                    // box is always rebuilt and never keeps previous contents.
                    this.textWithFieldsBox_QuestionText.BuildContentsFromStringWithFields(pElement.QuestionText);
                }
                else
                {
                    this.textWithFieldsBox_QuestionText.BuildContentsFromStringWithFields(new StringWithFields());
                }

                // loadAnswer runs before the ID and validation steps, and it records
                // lastSelectedAnswerIndex, which buttonOK_Click later uses to detect a change of
                // answer field.
                this.loadAnswer(pElement);

                if (pElement.Helptext != null)
                {
                    this.textWithFieldsBox_HelpText.BuildContentsFromStringWithFields(pElement.Helptext);
                }
                else
                {
                    this.textWithFieldsBox_HelpText.BuildContentsFromStringWithFields(new StringWithFields());
                }

                // previousName is only updated for a non-empty ID; GetResults and validateValues
                // compare the edited ID against it.
                if (pElement.QuestionID != null && pElement.QuestionID != "")
                {
                    this.previousName = pElement.QuestionID;
                    this.textBoxQuestionID.Text = pElement.QuestionID;
                }
                else
                {
                    this.textBoxQuestionID.Text = "";
                }

                // Copied after the ID text is set, so the value from the element wins regardless
                // of what the TextChanged handler did.
                this.generatedID = pElement.GeneratedID;
                this.amReferenced = pElement.IsReferenced();
			
                // The three checks are independent; checking a radio button raises its
                // CheckedChanged handler, which refreshes the validation controls. The error
                // message is only loaded for Required and Bounds.
                if (pElement.ValidationType == ElementQuestion.AnswerValidationTypes.None)
                {
                    this.radioButtonAnswerValidation_none.Checked = true;
                }
                if (pElement.ValidationType == ElementQuestion.AnswerValidationTypes.Required)
                {
                    this.radioButtonAnswerValidation_required.Checked = true;
                    this.textWithFieldsBoxAnswerValidation_errorMessage.BuildContentsFromStringWithFields(pElement.ErrorMessage);
                }
                if (pElement.ValidationType == ElementQuestion.AnswerValidationTypes.Bounds)
                {
                    this.radioButtonAnswerValidation_bounds.Checked = true;
                    this.textWithFieldsBoxAnswerValidation_errorMessage.BuildContentsFromStringWithFields(pElement.ErrorMessage);
                    
                    // Operator index mapping: absent bound gives 0, inclusive gives 1, exclusive
                    // gives 2. For example LowerBoundPresent true and LowerBoundInclusive false
                    // selects index 2; GetResults maps it back the same way.
                    if (!pElement.LowerBoundPresent)
                    {
                        comboBoxAnswerValidation_operator_lower.SelectedIndex = 0;
                    }
                    else if (pElement.LowerBoundInclusive)
                    {
                        comboBoxAnswerValidation_operator_lower.SelectedIndex = 1;
                    }
                    else
                    {
                        comboBoxAnswerValidation_operator_lower.SelectedIndex = 2;
                    }

                    if (!pElement.UpperBoundPresent)
                    {
                        comboBoxAnswerValidation_operator_upper.SelectedIndex = 0;
                    }
                    else if (pElement.UpperBoundInclusive)
                    {
                        comboBoxAnswerValidation_operator_upper.SelectedIndex = 1;
                    }
                    else
                    {
                        comboBoxAnswerValidation_operator_upper.SelectedIndex = 2;
                    }


                    /* Set lower bound operand / value fields */
                    if (pElement.LowerBoundOperandType == ElementQuestion.DefaultAnswerTypes.Field)
                    {
                        comboBoxAnswerValidation_fieldOrSpecifiedTime_lower.SelectedIndex = (int)AnswerValidationOperandType.Field;
                        comboBoxAnswerValidation_selectField_lower.SelectedItem = pElement.LowerBoundOperandField;
                    }
                    else if (pElement.LowerBoundPresent)
                    {
                        comboBoxAnswerValidation_fieldOrSpecifiedTime_lower.SelectedIndex = (int)AnswerValidationOperandType.Time;
                        dateTimePickerAnswerValidation_lower.Value = pElement.LowerBoundOperandTime;
                    }
                    else
                    {
                        comboBoxAnswerValidation_fieldOrSpecifiedTime_lower.SelectedIndex = (int)AnswerValidationOperandType.Time;
                        dateTimePickerAnswerValidation_lower.Value = new DateTime(1900, 1, 1, 0, 0, 0);
                    }

                    /* Set Upper bound operand / value fields */
                    if (pElement.UpperBoundOperandType == ElementQuestion.DefaultAnswerTypes.Field)
                    {
                        comboBoxAnswerValidation_fieldOrSpecifiedTime_upper.SelectedIndex = (int)AnswerValidationOperandType.Field;
                        comboBoxAnswerValidation_selectField_upper.SelectedItem = pElement.UpperBoundOperandField;
                    }
                    else if (pElement.UpperBoundPresent)
                    {
                        comboBoxAnswerValidation_fieldOrSpecifiedTime_upper.SelectedIndex = (int)AnswerValidationOperandType.Time;
                        dateTimePickerAnswerValidation_upper.Value = pElement.UpperBoundOperandTime;
                    }
                    else
                    {
                        comboBoxAnswerValidation_fieldOrSpecifiedTime_upper.SelectedIndex = (int)AnswerValidationOperandType.Time;
                        dateTimePickerAnswerValidation_upper.Value = new DateTime(1900, 1, 1, 23, 59, 59);
                    }
                }
                // Set last, after all other controls are restored, from the element's ReadOnly
                // flag.
                this.readOnly_Required1.ReadOnly_Checked = pElement.ReadOnly;
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message, Resources.MessageBoxTitle);
			}
		}
		
        /// <summary>
        /// Restores the answer field and the default-answer choice; checking a default-answer radio
        /// button raises its handler, which enables only the matching picker or combo box.
        /// </summary>
        private void loadAnswer(ElementQuestion pElement)
        {
            if (pElement.Answer != null)
            {
                // lastSelectedAnswerIndex is captured from the resulting SelectedIndex, so it
                // reflects whatever index the combo box settled on for this item.
                this.comboBoxAnswerField.SelectedItem = pElement.Answer;
                this.lastSelectedAnswerIndex = this.comboBoxAnswerField.SelectedIndex;
            }

            // A DefaultAnswerType outside these four cases leaves the radio buttons as they were.
            switch (pElement.DefaultAnswerType)
            {
                case ElementQuestion.DefaultAnswerTypes.None:
                    this.radioButtonDefaultAnswerNone.Checked = true;
                    break;
                case ElementQuestion.DefaultAnswerTypes.Time:
                    this.radioButtonDefaultAnswerTime.Checked = true;
                    this.dateTimePicker1.Value = pElement.DefaultAnswerTime;
                    break;
                case ElementQuestion.DefaultAnswerTypes.Now:
                    this.radioButtonDefaultAnswerNow.Checked = true;
                    break;
                case ElementQuestion.DefaultAnswerTypes.Field:
                    this.radioButtonDefaultAnswerField.Checked = true;
                    this.comboBoxDefaultAnswerField.SelectedItem = pElement.DefaultAnswerField;
                    break;
            }
        }
			
        /// <summary>
        /// Must be called after the dialog has closed, since question, help and error-message text
        /// come from the snapshots taken in the FormClosing handler. On Cancel those snapshots are
        /// still taken, so the caller decides whether to call this.
        /// </summary>
        public void GetResults(ElementQuestion pElement)
		{
			try
			{	
				pElement.QuestionType = ElementQuestion.QuestionTypes.Time;
        		// Both the question type and the Time flag are set, every call, independent of
        		// what the element held before.
        		pElement.Time = true;

                // Get text from rich text box ///////////////////////////////////
                pElement.QuestionText = this.savedQuestionText;
        		pElement.Helptext = this.savedHelpText;
					
				//setup the name of the question//////////////////////
				pElement.QuestionID = this.textBoxQuestionID.Text.Trim();
				pElement.GeneratedID = this.generatedID;
				// When the question is referenced and its trimmed ID differs from the one loaded,
				// myForm renames the references from the old ID to the new one.
				if ((this.amReferenced) && (previousName != this.textBoxQuestionID.Text.Trim()))
				{
					updateReferencedID(previousName, this.textBoxQuestionID.Text.Trim());
				}
				
				//Save answer field
				pElement.Answer = this.comboBoxAnswerField.SelectedItem as Field;
				
                //Save default answer settings
                if (this.radioButtonDefaultAnswerNone.Checked)
                {
                    pElement.DefaultAnswerType = ElementQuestion.DefaultAnswerTypes.None;
                }
                if (this.radioButtonDefaultAnswerNow.Checked)
                {
                    pElement.DefaultAnswerType = ElementQuestion.DefaultAnswerTypes.Now;
                    pElement.DefaultAnswerExternal = C_NOW;
                }
                if (this.radioButtonDefaultAnswerTime.Checked)
                {                    
                    pElement.DefaultAnswerType = ElementQuestion.DefaultAnswerTypes.Time;
					pElement.DefaultAnswerTime = this.dateTimePicker1.Value;
                }
                
                if (this.radioButtonDefaultAnswerField.Checked)
                {                    
                    pElement.DefaultAnswerType = ElementQuestion.DefaultAnswerTypes.Field;                    
                    pElement.DefaultAnswerField = this.comboBoxDefaultAnswerField.SelectedItem as Field;
                }

                // Validation settings follow the same pattern: one radio button is checked, and
                // only its block writes to the element. The None case leaves ErrorMessage
                // untouched.
                if (this.radioButtonAnswerValidation_none.Checked)
                {
                    pElement.ValidationType = ElementQuestion.AnswerValidationTypes.None;
                }

                if (this.radioButtonAnswerValidation_required.Checked)
                {
                    pElement.ValidationType = ElementQuestion.AnswerValidationTypes.Required;
                    pElement.ErrorMessage = this.savedAnswerValidation_errorMessage; 
                }

                if (this.radioButtonAnswerValidation_bounds.Checked)
                {
                    // Presence and inclusiveness are derived from the operator index: 0 gives not
                    // present, 1 gives present and inclusive, 2 gives present and exclusive.
                    pElement.ValidationType = ElementQuestion.AnswerValidationTypes.Bounds;
                    pElement.LowerBoundPresent = this.comboBoxAnswerValidation_operator_lower.SelectedIndex != 0;
                    pElement.UpperBoundPresent = this.comboBoxAnswerValidation_operator_upper.SelectedIndex != 0;
                    pElement.LowerBoundInclusive = this.comboBoxAnswerValidation_operator_lower.SelectedIndex == 1;
                    pElement.UpperBoundInclusive = this.comboBoxAnswerValidation_operator_upper.SelectedIndex == 1;
                    
                    // An absent bound is stored as a Time operand with a default DateTime
                    // (DateTime.MinValue); otherwise the operand combo decides between the
                    // selected field and the picker's time.
                    if (this.comboBoxAnswerValidation_operator_lower.SelectedIndex == 0)
                    {
                        pElement.LowerBoundOperandType = ElementQuestion.DefaultAnswerTypes.Time;
                        pElement.LowerBoundOperandTime = new DateTime();
                    }
                    else if (this.comboBoxAnswerValidation_fieldOrSpecifiedTime_lower.SelectedIndex == (int)AnswerValidationOperandType.Field)
                    {
                        pElement.LowerBoundOperandType = ElementQuestion.DefaultAnswerTypes.Field;
                        pElement.LowerBoundOperandField = this.comboBoxAnswerValidation_selectField_lower.SelectedItem as Field;
                    }
                    else
                    {
                        pElement.LowerBoundOperandType = ElementQuestion.DefaultAnswerTypes.Time;
                        pElement.LowerBoundOperandTime = this.dateTimePickerAnswerValidation_lower.Value;
                    }

                    // Upper side follows the same three-way choice as the lower side.
                    if (this.comboBoxAnswerValidation_operator_upper.SelectedIndex == 0)
                    {
                        pElement.UpperBoundOperandType = ElementQuestion.DefaultAnswerTypes.Time;
                        pElement.UpperBoundOperandTime = new DateTime();
                    }
                    else if (this.comboBoxAnswerValidation_fieldOrSpecifiedTime_upper.SelectedIndex == (int)AnswerValidationOperandType.Field)
                    {
                        pElement.UpperBoundOperandType = ElementQuestion.DefaultAnswerTypes.Field;
                        pElement.UpperBoundOperandField = this.comboBoxAnswerValidation_selectField_upper.SelectedItem as Field;
                    }
                    else
                    {
                        pElement.UpperBoundOperandType = ElementQuestion.DefaultAnswerTypes.Time;
                        pElement.UpperBoundOperandTime = this.dateTimePickerAnswerValidation_upper.Value;
                    }

                    // ErrorMessage is written once the bound settings are stored.
                    pElement.ErrorMessage = savedAnswerValidation_errorMessage;
                }
               
                pElement.ReadOnly = this.readOnly_Required1.ReadOnly_Checked;
			}
			catch (Exception)
			{
			}
		}

        /// <summary>
        /// Explicit interface member that forwards to Form.ShowDialog, returning OK only when
        /// buttonOK_Click accepted the values.
        /// </summary>
        System.Windows.Forms.DialogResult IQuestionDialog.ShowDialog(IWin32Window owner)
        {
            return this.ShowDialog(owner);
        }
		
    	#endregion

        #region Validation checks
        
        #region Warning and Error methods
        
        /// <summary>
        /// Selects the tab holding the control before focusing it, so the control is visible when
        /// focused; NumberWithDecimals controls get SelectFirst instead of Focus. After the message
        /// box it throws, which ends the remaining checks; validateValues catches the exception and
        /// returns false.
        /// </summary>
        private void ValidationError(string error, Control control, TabPage page)
        {
            this.tabControl.SelectTab(page);
            if (control is FormEditorGUI.Dialogs.Component.NumberWithDecimals)
            {
                (control as FormEditorGUI.Dialogs.Component.NumberWithDecimals).SelectFirst();
            }
            else
            {
                control.Focus();
            }
            MessageBox.Show(error, Resources.MessageBoxTitle);
            throw new Exception();
        }

        /// <summary>
        /// Raises a validation error when condition is true; the caller evaluates condition before
        /// the call, so checks run in the order they are written and stop at the first failure.
        /// </summary>
        private void ErrorIf(string error, Control control, TabPage page, bool condition)
        {
            if (condition)
            {
                this.ValidationError(error, control, page);
            }
        }

        #endregion

        /// <summary>
        /// Validate the values entered on the dialog - answer field, default answer field, bounds and question ID.
        /// </summary>
        /// <returns></returns>
		private bool validateValues()
		{
			// Checks run in order: answer field chosen, default-answer field chosen when that
			// option is used, at least one bound when bounds are used, then the question ID. The
			// first failing ErrorIf throws out to the catch below.
			try
			{
                this.ErrorIf(this.ERROR_SPECIFY_ANSWER, this.comboBoxAnswerField, this.tabPageGeneral,
                    this.comboBoxAnswerField.Text == "");

                this.ErrorIf(this.ERROR_SPECIFY_FIELD_FOR_DEFAULT_ANSWER, this.comboBoxDefaultAnswerField, this.tabPageGeneral,
                    this.radioButtonDefaultAnswerField.Checked && this.comboBoxDefaultAnswerField.Text == "");

                // With bounds selected and both operators at index 0 (no bound) the validation
                // would check nothing, so this case is rejected.
                this.ErrorIf(this.ERROR_ENTER_AT_LEAST_ONE_BOUND, this.comboBoxAnswerValidation_operator_lower, this.tabPageValidation,
                    this.radioButtonAnswerValidation_bounds.Checked &&
                    this.comboBoxAnswerValidation_operator_lower.SelectedIndex == 0 && 
                    this.comboBoxAnswerValidation_operator_upper.SelectedIndex == 0);
                
                // save question id
                if (!this.generatedID && this.textBoxQuestionID.Text.Trim() != "")
                {
                    if ((this.previousName != this.textBoxQuestionID.Text.Trim()) && (!validateQuestionID(this.textBoxQuestionID.Text.Trim())))
                    {                        
                        MessageBox.Show(this.ERROR_REFERENCE_NOT_UNIQUE, Resources.MessageBoxTitle);
                        this.textBoxQuestionID.Select();
                        return false;
                    }
                }
                else if (this.textBoxQuestionID.Text.Trim().Equals(""))
                {
                    this.textBoxQuestionID.Text = this.generateNewID();
                    this.generatedID = true;
                }

                return true;

            }
			catch (Exception)
            {
                return false;
            }
		}

        /// <summary>
        /// Returns true when the trimmed name is not a key of the named-question map; the map is
        /// built on first use and reused afterwards.
        /// </summary>
        private bool validateQuestionID(string name)
        {
            if (dict == null)
			{
                dict = new Dictionary<string, ElementQuestion>();
				myForm.RetrieveNamedQuestions(ref dict, null);
			}
            return !(dict.ContainsKey(name.Trim()));
        }

        /// <summary>
        /// Also marks the ID as generated, so callers that assign the result to the text box keep
        /// the flag set.
        /// </summary>
        private string generateNewID()
        {
            generatedID = true;
            return myForm.generateNewID();
        }
        
        private void updateReferencedID(string previousID, string newID)
        {
            myForm.updateReferencedID(previousID, newID);
        }

        #endregion

        #region Event Handling methods

        /// <summary>
        /// Setting true makes the whole tab control read-only through DialogHelper; the OK button
        /// is disabled whenever the value is true. The handlers read this flag so they never
        /// re-enable controls in read-only mode.
        /// </summary>
        private bool ReadOnly
        {
            get { return this.amReadOnly; }
            set
            {
                this.amReadOnly = value;
                if (value)
                {
                    DialogHelper.SetReadOnly(this.tabControl);
                }
                this.buttonOK.Enabled = !value;
            }
        }

        /// <summary>
        /// Replaces a generated ID with a freshly generated one; a user-typed ID is left as it is.
        /// Returns true in both cases.
        /// </summary>
        private bool questionChanged()
        {
            if (this.generatedID)
            {
                this.textBoxQuestionID.Text = this.generateNewID();
                this.generatedID = true;
                return true;
            }
            return true;
        }

        /// <summary>
        /// Validates the values entered on the dialog and if valid, close the dialog indicating an OK operation.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // validSelection becomes false only when the user declines the double-use warning;
            // then validation is skipped and the dialog stays open.
            bool validSelection = true;

            if (this.isSmartForm && this.comboBoxAnswerField.Text != "")
            {
                int index = this.comboBoxAnswerField.SelectedIndex;
                Field theField = this.comboBoxAnswerField.SelectedItem as Field;
                // Usage counts move only when the selected index differs from the last counted
                // one: the old field is released, the new one is added, and the index is recorded.
                // Clicking OK again with the same field therefore does not count it twice.
                if (lastSelectedAnswerIndex != index)
                {
                    if (lastSelectedAnswerIndex >= 0)
                    {
                        Field lastField = this.comboBoxAnswerField.Items[lastSelectedAnswerIndex] as Field;
                        this.myFormObject.removeUsedField(lastField);
                    }
                    lastSelectedAnswerIndex = index;
                    this.myFormObject.addUsedField(theField);
                }

                // A count above one means another question also answers into this field; the
                // warning fills "$1" with the field name and "$2" with the list of questions using
                // it, and asks whether to continue.
                if (this.myFormObject.findNumberUsedField(theField) > 1)
                {
                    string labelList = this.myFormObject.listQuestionsForUsedField(theField);
                    validSelection = MessageBox.Show((this.WARNING_DOUBLE_ANSWER_FIELD.Replace("$1", theField.Name)).Replace("$2", labelList) +
                            "\n" + this.MESS_CONTINUE,
                             Resources.MessageBoxTitle,
                             MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
                    if (!validSelection)
                    {
                        this.comboBoxAnswerField.Select();
                    }
                }
                
            }

            // Setting DialogResult closes the modal dialog; if validateValues returns false the
            // dialog stays open with focus on the failing control.
            if (validSelection && this.validateValues())
            {
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        /// <summary>
        /// Each default-answer handler acts only when its own button becomes checked, since
        /// CheckedChanged fires for the button being cleared as well. None and Now disable both the
        /// time picker and the field combo box.
        /// </summary>
        private void radioButtonDefaultAnswerNone_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radioButtonDefaultAnswerNone.Checked)
            {
                this.dateTimePicker1.Enabled = false;
                this.comboBoxDefaultAnswerField.Enabled = false;
            }
        }

        private void radioButtonDefaultAnswerToday_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radioButtonDefaultAnswerNow.Checked)
            {
                this.dateTimePicker1.Enabled = false;
                this.comboBoxDefaultAnswerField.Enabled = false;
            }
        }

        /// <summary>
        /// Time enables only the picker, and only outside read-only mode.
        /// </summary>
        private void radioButtonDefaultAnswerTime_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radioButtonDefaultAnswerTime.Checked)
            {
                this.dateTimePicker1.Enabled = !this.ReadOnly;
                this.comboBoxDefaultAnswerField.Enabled = false;
            }
        }

        /// <summary>
        /// Field enables only the field combo box, and only outside read-only mode.
        /// </summary>
        private void radioButtonDefaultAnswerField_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radioButtonDefaultAnswerField.Checked)
            {
                this.dateTimePicker1.Enabled = false;
                this.comboBoxDefaultAnswerField.Enabled = !this.ReadOnly;
            }
        }

        /// <summary>
        /// The clicked button is passed on to the text box, which inserts a field into its text.
        /// </summary>
        private void ButtonInsertField_QuestionText_Click(object sender, EventArgs e)
        {
            this.textWithFieldsBox_QuestionText.InsertFieldFromDialog(sender as System.Windows.Forms.Button);
        }

        private void ButtonInsertField_HelpText_Click(object sender, EventArgs e)
        {
            this.textWithFieldsBox_HelpText.InsertFieldFromDialog(sender as System.Windows.Forms.Button);
        }

        /// <summary>
        /// Runs on every close, OK or Cancel, and snapshots the three boxes; GetResults depends on
        /// these snapshots.
        /// </summary>
        private void DialogQuestionTypeTime_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.savedQuestionText = this.textWithFieldsBox_QuestionText.GetContentsAsStringWithFields();
            this.savedHelpText = this.textWithFieldsBox_HelpText.GetContentsAsStringWithFields();
            this.savedAnswerValidation_errorMessage = this.textWithFieldsBoxAnswerValidation_errorMessage.GetContentsAsStringWithFields();
        }

        private void ButtonInsertFieldAnswerValidation_errorMessage_Click(object sender, EventArgs e)
        {
            textWithFieldsBoxAnswerValidation_errorMessage.InsertFieldFromDialog(sender as System.Windows.Forms.Button);
        }
        
        /// <summary>
        /// Show / Hide required fields for answer validation after checkbox selection change
        /// </summary>
        private void ShowHideValidationElements()
        {
            this.ButtonInsertFieldAnswerValidation_errorMessage.Enabled = !this.radioButtonAnswerValidation_none.Checked && !ReadOnly;
            this.textWithFieldsBoxAnswerValidation_errorMessage.ReadOnly = this.radioButtonAnswerValidation_none.Checked || ReadOnly;
            
            this.comboBoxAnswerValidation_fieldOrSpecifiedTime_lower.Enabled = 
            this.comboBoxAnswerValidation_fieldOrSpecifiedTime_upper.Enabled = 
            comboBoxAnswerValidation_operator_lower.Enabled =
            comboBoxAnswerValidation_selectField_lower.Enabled =
            dateTimePickerAnswerValidation_lower.Enabled = 
            comboBoxAnswerValidation_operator_upper.Enabled =
            comboBoxAnswerValidation_selectField_upper.Enabled =
            dateTimePickerAnswerValidation_upper.Enabled = this.radioButtonAnswerValidation_bounds.Checked && !ReadOnly;
            
            /* Show the time picker or the field selection according to the operand type, and only when a bound operator is selected */
            this.comboBoxAnswerValidation_fieldOrSpecifiedTime_lower.Visible = this.comboBoxAnswerValidation_operator_lower.SelectedIndex != 0;
            this.comboBoxAnswerValidation_fieldOrSpecifiedTime_upper.Visible = this.comboBoxAnswerValidation_operator_upper.SelectedIndex != 0;
            this.dateTimePickerAnswerValidation_lower.Visible = (this.comboBoxAnswerValidation_operator_lower.SelectedIndex != 0) && (this.comboBoxAnswerValidation_fieldOrSpecifiedTime_lower.SelectedIndex == (int)AnswerValidationOperandType.Time);
            this.dateTimePickerAnswerValidation_upper.Visible = (this.comboBoxAnswerValidation_operator_upper.SelectedIndex != 0) && (this.comboBoxAnswerValidation_fieldOrSpecifiedTime_upper.SelectedIndex == (int)AnswerValidationOperandType.Time);
            this.comboBoxAnswerValidation_selectField_lower.Visible = (this.comboBoxAnswerValidation_operator_lower.SelectedIndex != 0) && (this.comboBoxAnswerValidation_fieldOrSpecifiedTime_lower.SelectedIndex == (int)AnswerValidationOperandType.Field);
            this.comboBoxAnswerValidation_selectField_upper.Visible = (this.comboBoxAnswerValidation_operator_upper.SelectedIndex != 0) && (this.comboBoxAnswerValidation_fieldOrSpecifiedTime_upper.SelectedIndex == (int)AnswerValidationOperandType.Field);

        }

        /// <summary>
        /// Set properties when "no answer validation" is selected
        /// </summary>
        private void radioButtonAnswerValidation_none_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radioButtonAnswerValidation_none.Checked)
            {
                this.ShowHideValidationElements();
                this.textWithFieldsBoxAnswerValidation_errorMessage.BuildContentsFromStringWithFields(
                    this.textWithFieldsBoxAnswerValidation_errorMessage.GetContentsAsStringWithFields());
            }
        }

        /// <summary>
        /// Set properties when "required answer" is selected
        /// </summary>
        private void radioButtonAnswerValidation_required_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radioButtonAnswerValidation_required.Checked)
            {
                this.ShowHideValidationElements();
                this.textWithFieldsBoxAnswerValidation_errorMessage.BuildContentsFromStringWithFields(
                    this.textWithFieldsBoxAnswerValidation_errorMessage.GetContentsAsStringWithFields());
            }
        }

        /// <summary>
        /// Set properties when "answer boundaries" is selected
        /// </summary>
        private void radioButtonAnswerValidation_bounds_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radioButtonAnswerValidation_bounds.Checked)
            {
                this.ShowHideValidationElements();
                this.textWithFieldsBoxAnswerValidation_errorMessage.BuildContentsFromStringWithFields(
                    this.textWithFieldsBoxAnswerValidation_errorMessage.GetContentsAsStringWithFields());
            }
        }

        /// <summary>
        /// Show / Hide time picker when fieldOrSpecifiedTime changes
        /// </summary>
        private void comboBoxAnswerValidation_fieldOrSpecifiedDate_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ShowHideValidationElements();
        }

        /// <summary>
        /// Show / Hide time picker and field selection elements on operator selection change
        /// </summary>
        private void comboBoxAnswerValidation_operator_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ShowHideValidationElements();
            
        }

        /// <summary>
        /// Marks the question ID as no longer generated when the user edits it.
        /// </summary>
        private void textBoxQuestionID_TextChanged(object sender, EventArgs e)
        {
            // Only an edit made while the box has focus clears generatedID; text set from code
            // while the box is unfocused keeps the flag.
            if (this.textBoxQuestionID.Focused)
            {
                this.generatedID = false;
            }
        }

        /// <summary>
        /// Passes the same fixed help topic as the HelpRequested handler.
        /// </summary>
        private void buttonHelp_Click(object sender, EventArgs e)
        {
            if (this.ShowHelpEvent != null)
            {
                this.ShowHelpEvent("22073");
            }
        }

        /// <summary>
        /// Handles the form's HelpRequested event with the same topic as the Help button.
        /// </summary>
        private void DialogQuestionTypeTime_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            if (this.ShowHelpEvent != null)
            {
                this.ShowHelpEvent("22073");
            }
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Container created in InitializeComponent and handed to the three text-with-fields boxes;
        /// Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelContentGeneral;
        private System.Windows.Forms.GroupBox groupBoxDefaultAnswer;
        /// <summary>
        /// Picker for the fixed default-answer time, enabled only while the Time default option is
        /// checked.
        /// </summary>
        private System.Windows.Forms.DateTimePicker dateTimePicker1;
        private System.Windows.Forms.RadioButton radioButtonDefaultAnswerNone;
        private System.Windows.Forms.ComboBox comboBoxAnswerField;
        private System.Windows.Forms.Label labelQuestion;
        private System.Windows.Forms.Label labelAnswer;
        private System.Windows.Forms.RadioButton radioButtonDefaultAnswerNow;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.ComboBox comboBoxDefaultAnswerField;
        private System.Windows.Forms.RadioButton radioButtonDefaultAnswerField;
        private System.Windows.Forms.RadioButton radioButtonDefaultAnswerTime;
        private System.Windows.Forms.Label labelHelptext;
        /// <summary>
        /// Composite control whose ReadOnly_Checked value is loaded from and saved to the element's
        /// ReadOnly flag; hidden for smart forms.
        /// </summary>
        private FormEditorGUI.Dialogs.Component.ReadOnly_Required readOnly_Required1;
        private TextWithFieldsBox textWithFieldsBox_HelpText;
        private System.Windows.Forms.Button ButtonInsertField_HelpText;
        private TextWithFieldsBox textWithFieldsBox_QuestionText;
        private System.Windows.Forms.Button ButtonInsertField_QuestionText;
        private TextWithFieldsBox textWithFieldsBoxAnswerValidation_errorMessage;
        private System.Windows.Forms.Button ButtonInsertFieldAnswerValidation_errorMessage;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBoxAnswerValidation_operator_lower;
        private System.Windows.Forms.RadioButton radioButtonAnswerValidation_bounds;
        private System.Windows.Forms.RadioButton radioButtonAnswerValidation_required;
        private System.Windows.Forms.RadioButton radioButtonAnswerValidation_none;
        private System.Windows.Forms.DateTimePicker dateTimePickerAnswerValidation_lower;
        private System.Windows.Forms.ComboBox comboBoxAnswerValidation_fieldOrSpecifiedTime_lower;
        private System.Windows.Forms.ComboBox comboBoxAnswerValidation_selectField_lower;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageGeneral;
        private System.Windows.Forms.TabPage tabPageValidation;
        private System.Windows.Forms.Panel panelContentValidation;
        private System.Windows.Forms.DateTimePicker dateTimePickerAnswerValidation_upper;
        private System.Windows.Forms.ComboBox comboBoxAnswerValidation_fieldOrSpecifiedTime_upper;
        private System.Windows.Forms.ComboBox comboBoxAnswerValidation_selectField_upper;
        private System.Windows.Forms.ComboBox comboBoxAnswerValidation_operator_upper;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TabPage tabPageAdvanced;
        private System.Windows.Forms.Label labelQuestionID;
        private System.Windows.Forms.TextBox textBoxQuestionID;
        private System.Windows.Forms.Panel panelContentAdvanced;
        private System.Windows.Forms.Button buttonHelp;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the component container only on an explicit dispose, then lets the base
            // form dispose its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control, applies layout and text from the form's resources, and wires the
        /// event handlers. The operator combo boxes get three items and the operand combo boxes
        /// two, matching the indexes used throughout. radioButtonDefaultAnswerNone and
        /// radioButtonAnswerValidation_none start checked, and the Cancel button's DialogResult
        /// closes the dialog as Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEditorGUI.Dialogs.DialogQuestionTypeTime));
            this.panelContentGeneral = new System.Windows.Forms.Panel();
            this.textWithFieldsBox_HelpText = new FormEditorGUI.Dialogs.TextWithFieldsBox(this.components);
            this.ButtonInsertField_HelpText = new System.Windows.Forms.Button();
            this.textWithFieldsBox_QuestionText = new FormEditorGUI.Dialogs.TextWithFieldsBox(this.components);
            this.ButtonInsertField_QuestionText = new System.Windows.Forms.Button();
            this.readOnly_Required1 = new FormEditorGUI.Dialogs.Component.ReadOnly_Required();
            this.comboBoxAnswerField = new System.Windows.Forms.ComboBox();
            this.labelHelptext = new System.Windows.Forms.Label();
            this.groupBoxDefaultAnswer = new System.Windows.Forms.GroupBox();
            this.comboBoxDefaultAnswerField = new System.Windows.Forms.ComboBox();
            this.radioButtonDefaultAnswerField = new System.Windows.Forms.RadioButton();
            this.radioButtonDefaultAnswerNow = new System.Windows.Forms.RadioButton();
            this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.radioButtonDefaultAnswerNone = new System.Windows.Forms.RadioButton();
            this.radioButtonDefaultAnswerTime = new System.Windows.Forms.RadioButton();
            this.labelAnswer = new System.Windows.Forms.Label();
            this.labelQuestion = new System.Windows.Forms.Label();
            this.dateTimePickerAnswerValidation_lower = new System.Windows.Forms.DateTimePicker();
            this.comboBoxAnswerValidation_fieldOrSpecifiedTime_lower = new System.Windows.Forms.ComboBox();
            this.ButtonInsertFieldAnswerValidation_errorMessage = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxAnswerValidation_operator_lower = new System.Windows.Forms.ComboBox();
            this.radioButtonAnswerValidation_bounds = new System.Windows.Forms.RadioButton();
            this.radioButtonAnswerValidation_required = new System.Windows.Forms.RadioButton();
            this.radioButtonAnswerValidation_none = new System.Windows.Forms.RadioButton();
            this.comboBoxAnswerValidation_selectField_lower = new System.Windows.Forms.ComboBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageGeneral = new System.Windows.Forms.TabPage();
            this.tabPageValidation = new System.Windows.Forms.TabPage();
            this.panelContentValidation = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.dateTimePickerAnswerValidation_upper = new System.Windows.Forms.DateTimePicker();
            this.comboBoxAnswerValidation_fieldOrSpecifiedTime_upper = new System.Windows.Forms.ComboBox();
            this.comboBoxAnswerValidation_selectField_upper = new System.Windows.Forms.ComboBox();
            this.comboBoxAnswerValidation_operator_upper = new System.Windows.Forms.ComboBox();
            this.textWithFieldsBoxAnswerValidation_errorMessage = new FormEditorGUI.Dialogs.TextWithFieldsBox(this.components);
            this.tabPageAdvanced = new System.Windows.Forms.TabPage();
            this.panelContentAdvanced = new System.Windows.Forms.Panel();
            this.labelQuestionID = new System.Windows.Forms.Label();
            this.textBoxQuestionID = new System.Windows.Forms.TextBox();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.panelContentGeneral.SuspendLayout();
            this.groupBoxDefaultAnswer.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPageGeneral.SuspendLayout();
            this.tabPageValidation.SuspendLayout();
            this.panelContentValidation.SuspendLayout();
            this.tabPageAdvanced.SuspendLayout();
            this.panelContentAdvanced.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelContentGeneral
            // 
            this.panelContentGeneral.Controls.Add(this.textWithFieldsBox_HelpText);
            this.panelContentGeneral.Controls.Add(this.ButtonInsertField_HelpText);
            this.panelContentGeneral.Controls.Add(this.textWithFieldsBox_QuestionText);
            this.panelContentGeneral.Controls.Add(this.ButtonInsertField_QuestionText);
            this.panelContentGeneral.Controls.Add(this.readOnly_Required1);
            this.panelContentGeneral.Controls.Add(this.comboBoxAnswerField);
            this.panelContentGeneral.Controls.Add(this.labelHelptext);
            this.panelContentGeneral.Controls.Add(this.groupBoxDefaultAnswer);
            this.panelContentGeneral.Controls.Add(this.labelAnswer);
            this.panelContentGeneral.Controls.Add(this.labelQuestion);
            resources.ApplyResources(this.panelContentGeneral, "panelContentGeneral");
            this.panelContentGeneral.Name = "panelContentGeneral";
            // 
            // textWithFieldsBox_HelpText
            // 
            this.textWithFieldsBox_HelpText.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.textWithFieldsBox_HelpText, "textWithFieldsBox_HelpText");
            this.textWithFieldsBox_HelpText.Name = "textWithFieldsBox_HelpText";
            this.textWithFieldsBox_HelpText.Text = "";
            // 
            // ButtonInsertField_HelpText
            // 
            resources.ApplyResources(this.ButtonInsertField_HelpText, "ButtonInsertField_HelpText");
            this.ButtonInsertField_HelpText.Name = "ButtonInsertField_HelpText";
            this.ButtonInsertField_HelpText.UseVisualStyleBackColor = true;
            this.ButtonInsertField_HelpText.Click += new System.EventHandler(this.ButtonInsertField_HelpText_Click);
            // 
            // textWithFieldsBox_QuestionText
            // 
            this.textWithFieldsBox_QuestionText.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.textWithFieldsBox_QuestionText, "textWithFieldsBox_QuestionText");
            this.textWithFieldsBox_QuestionText.Name = "textWithFieldsBox_QuestionText";
            this.textWithFieldsBox_QuestionText.Text = "";
            // 
            // ButtonInsertField_QuestionText
            // 
            resources.ApplyResources(this.ButtonInsertField_QuestionText, "ButtonInsertField_QuestionText");
            this.ButtonInsertField_QuestionText.Name = "ButtonInsertField_QuestionText";
            this.ButtonInsertField_QuestionText.UseVisualStyleBackColor = true;
            this.ButtonInsertField_QuestionText.Click += new System.EventHandler(this.ButtonInsertField_QuestionText_Click);
            // 
            // readOnly_Required1
            // 
            resources.ApplyResources(this.readOnly_Required1, "readOnly_Required1");
            this.readOnly_Required1.Name = "readOnly_Required1";
            this.readOnly_Required1.ReadOnly_Checked = false;
            this.readOnly_Required1.ReadOnly_Visible = true;
            // 
            // comboBoxAnswerField
            // 
            this.comboBoxAnswerField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAnswerField.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxAnswerField, "comboBoxAnswerField");
            this.comboBoxAnswerField.Name = "comboBoxAnswerField";
            this.comboBoxAnswerField.Sorted = true;
            // 
            // labelHelptext
            // 
            resources.ApplyResources(this.labelHelptext, "labelHelptext");
            this.labelHelptext.Name = "labelHelptext";
            // 
            // groupBoxDefaultAnswer
            // 
            this.groupBoxDefaultAnswer.Controls.Add(this.comboBoxDefaultAnswerField);
            this.groupBoxDefaultAnswer.Controls.Add(this.radioButtonDefaultAnswerField);
            this.groupBoxDefaultAnswer.Controls.Add(this.radioButtonDefaultAnswerNow);
            this.groupBoxDefaultAnswer.Controls.Add(this.dateTimePicker1);
            this.groupBoxDefaultAnswer.Controls.Add(this.radioButtonDefaultAnswerNone);
            this.groupBoxDefaultAnswer.Controls.Add(this.radioButtonDefaultAnswerTime);
            resources.ApplyResources(this.groupBoxDefaultAnswer, "groupBoxDefaultAnswer");
            this.groupBoxDefaultAnswer.Name = "groupBoxDefaultAnswer";
            this.groupBoxDefaultAnswer.TabStop = false;
            // 
            // comboBoxDefaultAnswerField
            // 
            this.comboBoxDefaultAnswerField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxDefaultAnswerField, "comboBoxDefaultAnswerField");
            this.comboBoxDefaultAnswerField.FormattingEnabled = true;
            this.comboBoxDefaultAnswerField.Name = "comboBoxDefaultAnswerField";
            this.comboBoxDefaultAnswerField.Sorted = true;
            // 
            // radioButtonDefaultAnswerField
            // 
            resources.ApplyResources(this.radioButtonDefaultAnswerField, "radioButtonDefaultAnswerField");
            this.radioButtonDefaultAnswerField.Name = "radioButtonDefaultAnswerField";
            this.radioButtonDefaultAnswerField.UseVisualStyleBackColor = true;
            this.radioButtonDefaultAnswerField.CheckedChanged += new System.EventHandler(this.radioButtonDefaultAnswerField_CheckedChanged);
            // 
            // radioButtonDefaultAnswerNow
            // 
            resources.ApplyResources(this.radioButtonDefaultAnswerNow, "radioButtonDefaultAnswerNow");
            this.radioButtonDefaultAnswerNow.Name = "radioButtonDefaultAnswerNow";
            this.radioButtonDefaultAnswerNow.UseVisualStyleBackColor = true;
            this.radioButtonDefaultAnswerNow.CheckedChanged += new System.EventHandler(this.radioButtonDefaultAnswerToday_CheckedChanged);
            // 
            // dateTimePicker1
            // 
            resources.ApplyResources(this.dateTimePicker1, "dateTimePicker1");
            this.dateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.ShowUpDown = true;
            // 
            // radioButtonDefaultAnswerNone
            // 
            resources.ApplyResources(this.radioButtonDefaultAnswerNone, "radioButtonDefaultAnswerNone");
            this.radioButtonDefaultAnswerNone.Checked = true;
            this.radioButtonDefaultAnswerNone.Name = "radioButtonDefaultAnswerNone";
            this.radioButtonDefaultAnswerNone.TabStop = true;
            this.radioButtonDefaultAnswerNone.UseVisualStyleBackColor = true;
            this.radioButtonDefaultAnswerNone.CheckedChanged += new System.EventHandler(this.radioButtonDefaultAnswerNone_CheckedChanged);
            // 
            // radioButtonDefaultAnswerTime
            // 
            resources.ApplyResources(this.radioButtonDefaultAnswerTime, "radioButtonDefaultAnswerTime");
            this.radioButtonDefaultAnswerTime.Name = "radioButtonDefaultAnswerTime";
            this.radioButtonDefaultAnswerTime.UseVisualStyleBackColor = true;
            this.radioButtonDefaultAnswerTime.CheckedChanged += new System.EventHandler(this.radioButtonDefaultAnswerTime_CheckedChanged);
            // 
            // labelAnswer
            // 
            resources.ApplyResources(this.labelAnswer, "labelAnswer");
            this.labelAnswer.Name = "labelAnswer";
            // 
            // labelQuestion
            // 
            resources.ApplyResources(this.labelQuestion, "labelQuestion");
            this.labelQuestion.Name = "labelQuestion";
            // 
            // dateTimePickerAnswerValidation_lower
            // 
            resources.ApplyResources(this.dateTimePickerAnswerValidation_lower, "dateTimePickerAnswerValidation_lower");
            this.dateTimePickerAnswerValidation_lower.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerAnswerValidation_lower.Name = "dateTimePickerAnswerValidation_lower";
            this.dateTimePickerAnswerValidation_lower.ShowUpDown = true;
            // 
            // comboBoxAnswerValidation_fieldOrSpecifiedTime_lower
            // 
            this.comboBoxAnswerValidation_fieldOrSpecifiedTime_lower.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxAnswerValidation_fieldOrSpecifiedTime_lower, "comboBoxAnswerValidation_fieldOrSpecifiedTime_lower");
            this.comboBoxAnswerValidation_fieldOrSpecifiedTime_lower.FormattingEnabled = true;
            this.comboBoxAnswerValidation_fieldOrSpecifiedTime_lower.Items.AddRange(new object[] {
            resources.GetString("comboBoxAnswerValidation_fieldOrSpecifiedTime_lower.Items"),
            resources.GetString("comboBoxAnswerValidation_fieldOrSpecifiedTime_lower.Items1")});
            this.comboBoxAnswerValidation_fieldOrSpecifiedTime_lower.Name = "comboBoxAnswerValidation_fieldOrSpecifiedTime_lower";
            this.comboBoxAnswerValidation_fieldOrSpecifiedTime_lower.SelectedIndexChanged += new System.EventHandler(this.comboBoxAnswerValidation_fieldOrSpecifiedDate_SelectedIndexChanged);
            // 
            // ButtonInsertFieldAnswerValidation_errorMessage
            // 
            resources.ApplyResources(this.ButtonInsertFieldAnswerValidation_errorMessage, "ButtonInsertFieldAnswerValidation_errorMessage");
            this.ButtonInsertFieldAnswerValidation_errorMessage.Name = "ButtonInsertFieldAnswerValidation_errorMessage";
            this.ButtonInsertFieldAnswerValidation_errorMessage.UseVisualStyleBackColor = true;
            this.ButtonInsertFieldAnswerValidation_errorMessage.Click += new System.EventHandler(this.ButtonInsertFieldAnswerValidation_errorMessage_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // comboBoxAnswerValidation_operator_lower
            // 
            this.comboBoxAnswerValidation_operator_lower.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxAnswerValidation_operator_lower, "comboBoxAnswerValidation_operator_lower");
            this.comboBoxAnswerValidation_operator_lower.FormattingEnabled = true;
            this.comboBoxAnswerValidation_operator_lower.Items.AddRange(new object[] {
            resources.GetString("comboBoxAnswerValidation_operator_lower.Items"),
            resources.GetString("comboBoxAnswerValidation_operator_lower.Items1"),
            resources.GetString("comboBoxAnswerValidation_operator_lower.Items2")});
            this.comboBoxAnswerValidation_operator_lower.Name = "comboBoxAnswerValidation_operator_lower";
            this.comboBoxAnswerValidation_operator_lower.SelectedIndexChanged += new System.EventHandler(this.comboBoxAnswerValidation_operator_SelectedIndexChanged);
            // 
            // radioButtonAnswerValidation_bounds
            // 
            resources.ApplyResources(this.radioButtonAnswerValidation_bounds, "radioButtonAnswerValidation_bounds");
            this.radioButtonAnswerValidation_bounds.Name = "radioButtonAnswerValidation_bounds";
            this.radioButtonAnswerValidation_bounds.UseVisualStyleBackColor = true;
            this.radioButtonAnswerValidation_bounds.CheckedChanged += new System.EventHandler(this.radioButtonAnswerValidation_bounds_CheckedChanged);
            // 
            // radioButtonAnswerValidation_required
            // 
            resources.ApplyResources(this.radioButtonAnswerValidation_required, "radioButtonAnswerValidation_required");
            this.radioButtonAnswerValidation_required.Name = "radioButtonAnswerValidation_required";
            this.radioButtonAnswerValidation_required.UseVisualStyleBackColor = true;
            this.radioButtonAnswerValidation_required.CheckedChanged += new System.EventHandler(this.radioButtonAnswerValidation_required_CheckedChanged);
            // 
            // radioButtonAnswerValidation_none
            // 
            resources.ApplyResources(this.radioButtonAnswerValidation_none, "radioButtonAnswerValidation_none");
            this.radioButtonAnswerValidation_none.Checked = true;
            this.radioButtonAnswerValidation_none.Name = "radioButtonAnswerValidation_none";
            this.radioButtonAnswerValidation_none.TabStop = true;
            this.radioButtonAnswerValidation_none.UseVisualStyleBackColor = true;
            this.radioButtonAnswerValidation_none.CheckedChanged += new System.EventHandler(this.radioButtonAnswerValidation_none_CheckedChanged);
            // 
            // comboBoxAnswerValidation_selectField_lower
            // 
            this.comboBoxAnswerValidation_selectField_lower.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxAnswerValidation_selectField_lower, "comboBoxAnswerValidation_selectField_lower");
            this.comboBoxAnswerValidation_selectField_lower.FormattingEnabled = true;
            this.comboBoxAnswerValidation_selectField_lower.Name = "comboBoxAnswerValidation_selectField_lower";
            this.comboBoxAnswerValidation_selectField_lower.Sorted = true;
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageGeneral);
            this.tabControl.Controls.Add(this.tabPageValidation);
            this.tabControl.Controls.Add(this.tabPageAdvanced);
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            // 
            // tabPageGeneral
            // 
            this.tabPageGeneral.Controls.Add(this.panelContentGeneral);
            resources.ApplyResources(this.tabPageGeneral, "tabPageGeneral");
            this.tabPageGeneral.Name = "tabPageGeneral";
            this.tabPageGeneral.UseVisualStyleBackColor = true;
            // 
            // tabPageValidation
            // 
            this.tabPageValidation.Controls.Add(this.panelContentValidation);
            resources.ApplyResources(this.tabPageValidation, "tabPageValidation");
            this.tabPageValidation.Name = "tabPageValidation";
            this.tabPageValidation.UseVisualStyleBackColor = true;
            // 
            // panelContentValidation
            // 
            this.panelContentValidation.Controls.Add(this.label2);
            this.panelContentValidation.Controls.Add(this.dateTimePickerAnswerValidation_upper);
            this.panelContentValidation.Controls.Add(this.comboBoxAnswerValidation_fieldOrSpecifiedTime_upper);
            this.panelContentValidation.Controls.Add(this.comboBoxAnswerValidation_selectField_upper);
            this.panelContentValidation.Controls.Add(this.comboBoxAnswerValidation_operator_upper);
            this.panelContentValidation.Controls.Add(this.dateTimePickerAnswerValidation_lower);
            this.panelContentValidation.Controls.Add(this.comboBoxAnswerValidation_fieldOrSpecifiedTime_lower);
            this.panelContentValidation.Controls.Add(this.radioButtonAnswerValidation_none);
            this.panelContentValidation.Controls.Add(this.textWithFieldsBoxAnswerValidation_errorMessage);
            this.panelContentValidation.Controls.Add(this.comboBoxAnswerValidation_selectField_lower);
            this.panelContentValidation.Controls.Add(this.ButtonInsertFieldAnswerValidation_errorMessage);
            this.panelContentValidation.Controls.Add(this.radioButtonAnswerValidation_required);
            this.panelContentValidation.Controls.Add(this.label1);
            this.panelContentValidation.Controls.Add(this.radioButtonAnswerValidation_bounds);
            this.panelContentValidation.Controls.Add(this.comboBoxAnswerValidation_operator_lower);
            resources.ApplyResources(this.panelContentValidation, "panelContentValidation");
            this.panelContentValidation.Name = "panelContentValidation";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // dateTimePickerAnswerValidation_upper
            // 
            resources.ApplyResources(this.dateTimePickerAnswerValidation_upper, "dateTimePickerAnswerValidation_upper");
            this.dateTimePickerAnswerValidation_upper.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerAnswerValidation_upper.Name = "dateTimePickerAnswerValidation_upper";
            this.dateTimePickerAnswerValidation_upper.ShowUpDown = true;
            // 
            // comboBoxAnswerValidation_fieldOrSpecifiedTime_upper
            // 
            this.comboBoxAnswerValidation_fieldOrSpecifiedTime_upper.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxAnswerValidation_fieldOrSpecifiedTime_upper, "comboBoxAnswerValidation_fieldOrSpecifiedTime_upper");
            this.comboBoxAnswerValidation_fieldOrSpecifiedTime_upper.FormattingEnabled = true;
            this.comboBoxAnswerValidation_fieldOrSpecifiedTime_upper.Items.AddRange(new object[] {
            resources.GetString("comboBoxAnswerValidation_fieldOrSpecifiedTime_upper.Items"),
            resources.GetString("comboBoxAnswerValidation_fieldOrSpecifiedTime_upper.Items1")});
            this.comboBoxAnswerValidation_fieldOrSpecifiedTime_upper.Name = "comboBoxAnswerValidation_fieldOrSpecifiedTime_upper";
            this.comboBoxAnswerValidation_fieldOrSpecifiedTime_upper.SelectedIndexChanged += new System.EventHandler(this.comboBoxAnswerValidation_fieldOrSpecifiedDate_SelectedIndexChanged);
            // 
            // comboBoxAnswerValidation_selectField_upper
            // 
            this.comboBoxAnswerValidation_selectField_upper.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxAnswerValidation_selectField_upper, "comboBoxAnswerValidation_selectField_upper");
            this.comboBoxAnswerValidation_selectField_upper.FormattingEnabled = true;
            this.comboBoxAnswerValidation_selectField_upper.Name = "comboBoxAnswerValidation_selectField_upper";
            this.comboBoxAnswerValidation_selectField_upper.Sorted = true;
            // 
            // comboBoxAnswerValidation_operator_upper
            // 
            this.comboBoxAnswerValidation_operator_upper.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxAnswerValidation_operator_upper, "comboBoxAnswerValidation_operator_upper");
            this.comboBoxAnswerValidation_operator_upper.FormattingEnabled = true;
            this.comboBoxAnswerValidation_operator_upper.Items.AddRange(new object[] {
            resources.GetString("comboBoxAnswerValidation_operator_upper.Items"),
            resources.GetString("comboBoxAnswerValidation_operator_upper.Items1"),
            resources.GetString("comboBoxAnswerValidation_operator_upper.Items2")});
            this.comboBoxAnswerValidation_operator_upper.Name = "comboBoxAnswerValidation_operator_upper";
            this.comboBoxAnswerValidation_operator_upper.SelectedIndexChanged += new System.EventHandler(this.comboBoxAnswerValidation_operator_SelectedIndexChanged);
            // 
            // textWithFieldsBoxAnswerValidation_errorMessage
            // 
            this.textWithFieldsBoxAnswerValidation_errorMessage.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.textWithFieldsBoxAnswerValidation_errorMessage, "textWithFieldsBoxAnswerValidation_errorMessage");
            this.textWithFieldsBoxAnswerValidation_errorMessage.Name = "textWithFieldsBoxAnswerValidation_errorMessage";
            this.textWithFieldsBoxAnswerValidation_errorMessage.ReadOnly = true;
            this.textWithFieldsBoxAnswerValidation_errorMessage.Text = "";
            // 
            // tabPageAdvanced
            // 
            this.tabPageAdvanced.Controls.Add(this.panelContentAdvanced);
            resources.ApplyResources(this.tabPageAdvanced, "tabPageAdvanced");
            this.tabPageAdvanced.Name = "tabPageAdvanced";
            this.tabPageAdvanced.UseVisualStyleBackColor = true;
            // 
            // panelContentAdvanced
            // 
            this.panelContentAdvanced.Controls.Add(this.labelQuestionID);
            this.panelContentAdvanced.Controls.Add(this.textBoxQuestionID);
            resources.ApplyResources(this.panelContentAdvanced, "panelContentAdvanced");
            this.panelContentAdvanced.Name = "panelContentAdvanced";
            // 
            // labelQuestionID
            // 
            resources.ApplyResources(this.labelQuestionID, "labelQuestionID");
            this.labelQuestionID.Name = "labelQuestionID";
            // 
            // textBoxQuestionID
            // 
            resources.ApplyResources(this.textBoxQuestionID, "textBoxQuestionID");
            this.textBoxQuestionID.Name = "textBoxQuestionID";
            this.textBoxQuestionID.TextChanged += new System.EventHandler(this.textBoxQuestionID_TextChanged);
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.UseVisualStyleBackColor = true;
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogQuestionTypeTime";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DialogQuestionTypeTime_FormClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DialogQuestionTypeTime_HelpRequested);
            this.panelContentGeneral.ResumeLayout(false);
            this.panelContentGeneral.PerformLayout();
            this.groupBoxDefaultAnswer.ResumeLayout(false);
            this.groupBoxDefaultAnswer.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.tabPageGeneral.ResumeLayout(false);
            this.tabPageValidation.ResumeLayout(false);
            this.panelContentValidation.ResumeLayout(false);
            this.panelContentValidation.PerformLayout();
            this.tabPageAdvanced.ResumeLayout(false);
            this.panelContentAdvanced.ResumeLayout(false);
            this.panelContentAdvanced.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

}
}
