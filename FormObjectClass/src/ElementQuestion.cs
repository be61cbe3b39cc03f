/*
 * A question element: its ID, text, type, answer field, default answer, choice answers, display
 * flags and validation bounds, mostly as plain properties. ElementBase.RetrieveNamedQuestions and
 * RetrieveSelectNamedQuestions key questions by QuestionID, and the select variant filters on
 * QuestionType, Answers and Order. ElementBase.RestoreIDUniqueness replaces a duplicate QuestionID
 * with a GUID string and sets GeneratedID. Condition.DisplayText reads QuestionType to format a
 * condition's value. The enums give several names to one number, so any alias compares equal to
 * its main name.
 */
using System;
using System.Collections.Generic;
using FormObjectClass;

namespace FormObjectClass
{

	/// <summary>
	/// ElementQuestion.
	/// </summary>
	[Serializable]
	public class ElementQuestion : ElementBase
	{
		/// <summary>
		/// Aliases share values: list equals ChoiceQuestion (4), boolean equals CheckboxQuestion
		/// (5), so a boolean question is shown with the true and false labels in
		/// Condition.DisplayText. radiogroup (9) and checkbox (10) are the only values with no
		/// other name.
		/// </summary>
		public enum QuestionTypes {TextQuestion = 1, TextBlockQuestion = 2, DateQuestion = 3, ChoiceQuestion = 4, CheckboxQuestion = 5, NumberQuestion = 6, TimeQuestion = 7, AdvancedTextQuestion = 8,
			// Names used by the converter and the editor GUI. radiogroup and checkbox are only tree icons of
			// choice questions and no question is stored with them.
			ListQuestion = ChoiceQuestion, BooleanQuestion = CheckboxQuestion, TBQuestion = AdvancedTextQuestion, Time = TimeQuestion,
			text = TextQuestion, text_advanced = TextBlockQuestion, date = DateQuestion, list = ChoiceQuestion, boolean = CheckboxQuestion, time = TimeQuestion, radiogroup = 9, checkbox = 10};
		/// <summary>
		/// Several names share a value: NONE and NoAnswer are 0, Now and EXTERNALDATE equal
		/// External (4), and value equals TB (10).
		/// </summary>
		public enum DefaultAnswerTypes {None = 0, Text = 1, Field = 2, Date = 3, External = 4, Boolean = 5, List = 6, TextWithFields = 7, Number = 8, Time = 9, TB = 10,
			NoAnswer = None, Textblock = TB, NONE = None, EXPLICIT = Text, COPYFIELD = Field, field = Field, EXPLICITDATE = Date, EXTERNALDATE = External,
			external = External, Now = External, EXPLICITBOOLEAN = Boolean, EXPLICITOPTIONLISTS = List, time = Time, value = TB};
		public enum AnswerValidationTypes {None = 0, Required = 1, Bounds = 2, NoValidation = None, RequiredAnswer = Required};
		
		/// <summary>
		/// Null or empty IDs are left out of both retrieval methods; a duplicate makes
		/// Dictionary.Add throw, which those methods catch and turn into false.
		/// </summary>
		private string questionID;
		/// <summary>
		/// RestoreIDUniqueness sets this after it replaces a duplicate ID with a new GUID string.
		/// </summary>
		private bool generatedID;
		private StringWithFields questionText;	// <element type="question"><title>
		private Field answerField = null;								// e.g. <response ref="/database/workspace/SECTIONS/1/q1"/>
		/// <summary>
		/// New questions are text questions until the type is set.
		/// </summary>
		private QuestionTypes questionType = QuestionTypes.TextQuestion;	// <element type="question"><title><response><container field="field[O|T]">
		private int maxTextLength = 0;									// <container maxchars="(.*)" ...
		private int integralDigits;
		private int decimalDigits;
		private DefaultAnswerTypes defaultAnswerType =  DefaultAnswerTypes.None;
		private StringWithFields defaultAnswerText;
		private DateTime defaultAnswerDate;
		private DateTime defaultAnswerTime;
		private string defaultAnswerExternal;
		private Field defaultAnswerField;
		private decimal defaultAnswerNumber;
		private bool defaultAnswerBoolean;
		private StringWithFields[] defaultAnswerList;
		/// <summary>
		/// RetrieveSelectNamedQuestions leaves out choice questions whose answers array is null.
		/// </summary>
		private StringWithFields[] answers;								// e.g. "OPTIONS."		
		private Field answersField;
		private bool radiobuttons;										// e.g. radiobuttons="true"
		private View view;
		/// <summary>
		/// checkToggle and changeToggle take the wanted multiselect setting as a parameter rather
		/// than reading this field.
		/// </summary>
		private bool multiselect;
		/// <summary>
		/// Choice questions with this flag set are left out of RetrieveSelectNamedQuestions.
		/// </summary>
		private bool order;
		private bool autoinsert;
		private bool selectAll;
		private bool date = false;
		private bool time = false;
		private bool text_block;

		private StringWithFields helptext;						// e.g. "<help>extra instructions for this question</help>"
		private bool read_only = false;
		private bool haserror;
		private string haserrorMessage;
		private SelectionObject selObj;
		
		// Answer validation type
		private AnswerValidationTypes validationType = AnswerValidationTypes.None;
		// Error message
		private StringWithFields errorMessage;

		// Lower and Upper Bound Values
		private bool lowerBoundInclusive = false;
		private bool lowerBoundPresent = false;
		private DefaultAnswerTypes lowerBound_operandType = DefaultAnswerTypes.None;
		private Field lowerBound_operandField = null;
		private DateTime lowerBound_operandDate;
		private DateTime lowerBound_operandTime;
		private decimal lowerBound_operandNumber;
		
		private bool upperBoundInclusive = false;
		private bool upperBoundPresent = false;
		private DefaultAnswerTypes upperBound_operandType = DefaultAnswerTypes.None;
		private Field upperBound_operandField = null;
		private DateTime upperBound_operandDate;
		private DateTime upperBound_operandTime;
		private decimal upperBound_operandNumber;
	

		/// <summary>
		/// Constructor for ElementQuestion.
		/// </summary>
		public ElementQuestion(StringWithFields pQuestionText)
		{
			// Only the text is set; questionID stays null, so the retrieval methods skip this
			// question until an ID is given.
			questionText = pQuestionText;
		}
		#region Properties
		/// <summary>
		/// Public accessor for title text as property.
		/// </summary>
		public override StringWithFields Name
		{
			get
			{
				if (questionText == null)
					return new StringWithFields();
				return questionText;
			}
		}

		public override int ElementVersion { get { return 1; } }

		/// <summary>
		/// ID and QuestionID share one field, so ElementBase's uniqueness check on ID and its
		/// change to QuestionID act on the same value.
		/// </summary>
		public override string ID
		{
			get { return questionID; }
			set { questionID = value; }
		}

		/// <summary>
		/// Public accessor for question title.
		/// </summary>
		public StringWithFields QuestionText
		{
			get { return questionText; }
			set { questionText = value; }
		}

		/// <summary>
		/// Public accessor for question id-string.
		/// </summary>
		public string QuestionID
		{
			get { return questionID; }
			set { questionID = value; }
		}

		public bool GeneratedID 
		{
			get { return generatedID; }
			set { generatedID = value; }
		}

		/// <summary>
		/// Public accessor for answer field.
		/// </summary>
		public Field Answer 
		{
			get { return answerField; }
			set { answerField = value; }
		}	

		public int MaxTextLength 
		{
			get { return maxTextLength; }
			set { maxTextLength = value; }
		}			

		public int IntegralDigits 
		{
			get { return integralDigits; }
			set { integralDigits = value; }
		}			

		public int DecimalDigits 
		{
			get { return decimalDigits; }
			set { decimalDigits = value; }
		}

		/// <summary>
		/// Besides this type, RetrieveSelectNamedQuestions also drops date, time, text block and
		/// advanced text questions.
		/// </summary>
		public QuestionTypes QuestionType 
		{
			get { return questionType; }
			set { questionType = value; }
		}

		public DefaultAnswerTypes DefaultAnswerType 
		{
			get { return defaultAnswerType; }
			set { defaultAnswerType = value; }
		}

		public StringWithFields DefaultAnswerText 
		{
			get { return defaultAnswerText; }
			set { defaultAnswerText = value; }
		}

		public DateTime DefaultAnswerDate 
		{
			get { return defaultAnswerDate; }
			set { defaultAnswerDate = value; }
		}

		public DateTime DefaultAnswerTime 
		{
			get { return defaultAnswerTime; }
			set { defaultAnswerTime = value; }
		}

		public string DefaultAnswerExternal 
		{
			get { return defaultAnswerExternal; }
			set { defaultAnswerExternal = value; }
		}


		public bool DefaultAnswerBoolean 
		{
			get { return defaultAnswerBoolean; }
			set { defaultAnswerBoolean = value; }
		}

		public Field DefaultAnswerField 
		{
			get { return defaultAnswerField; }
			set { defaultAnswerField = value; }
		}

		public decimal DefaultAnswerNumber 
		{
			get { return defaultAnswerNumber; }
			set { defaultAnswerNumber = value; }
		}

		public StringWithFields[] DefaultAnswerList 
		{
			get { return defaultAnswerList; }
			set { defaultAnswerList = value; }
		}
		
		public override string ToString()
		{
			// Example: text "Age?" returns "Age?"; null or empty text falls back to ElementBase's
			// empty string.
			if (QuestionText != null && (!questionText.ToString().Equals(String.Empty)))
				return questionText.ToString();
			return base.ToString();
		}

		/// <summary>
		/// Public mutator for adding string answer array.
		/// </summary>
		public StringWithFields[] Answers
		{
			get { return answers; }
			set { answers = value; }
		}

		public Field AnswersField
		{
			get { return answersField; }
			set { answersField = value; }
		}

		/// <summary>
		/// Should Radiobuttons be used instead of Checkboxes for choice questions.
		/// </summary>
		public bool Radiobuttons
		{
			get { return radiobuttons; }
			set {radiobuttons = value; }
		}
		
		public View View
		{
			get { return view; }
			set { view = value; }
		}
		
		public bool Multiselect
		{
			get { return multiselect; }
			set { multiselect = value; }
		}

		public bool Order
		{
			get 
			{
				return order; 
			}

			set 
			{
				order = value; 
			}
		}

		
		public bool SelectAll
		{
			get {return selectAll;}
			set {selectAll = value;}
		}
		public bool Autoinsert
		{
			get {return autoinsert;}
			set {autoinsert = value;}
		}

		public bool Date
		{
			get {return date;}
			set {date = value;}
		}

		public bool Time
		{
			get {return time;}
			set {time = value;}
		}

		public bool Text_Block
		{
			get {return text_block;}
			set {text_block = value;}
		}

		public StringWithFields Helptext
		{
			get {return helptext;}
			set {helptext = value;}
		}

		public bool ReadOnly
		{
			get {return read_only;}
			set {read_only = value;}
		}

		// for known errors in the form definition where the complete form cannot be loaded
		// in that case just the causes (questions) is displayed with more information than the common exception
		public bool HasError
		{
			get { return haserror; }
			set { haserror = value; }
		}

		public string HasErrorMessage
		{
			get { return haserrorMessage; }
			set { haserrorMessage = value; }
		}

		// Answer validation type

		public AnswerValidationTypes ValidationType
		{
			get { return validationType; }
			set { validationType = value; }
		}

		// Answer validation Error 

		public StringWithFields ErrorMessage
		{
			get { return errorMessage; }
			set { errorMessage = value; }
		}

		/// <summary>
		/// Lower and upper bounds use matching sets of properties: a Present flag, an Inclusive
		/// flag, an operand type from DefaultAnswerTypes, and one operand per kind of value.
		/// </summary>
		public bool LowerBoundInclusive
		{
			get { return lowerBoundInclusive; }
			set { lowerBoundInclusive = value; }
		}
		public bool LowerBoundPresent
		{
			get { return lowerBoundPresent; }
			set { lowerBoundPresent = value; }
		}
		public DefaultAnswerTypes LowerBoundOperandType
		{
			get { return lowerBound_operandType; }
			set { lowerBound_operandType = value; }
		}
		public DateTime LowerBoundOperandDate
		{
			get { return lowerBound_operandDate; }
			set { lowerBound_operandDate = value; }
		}
		public DateTime LowerBoundOperandTime
		{
			get { return lowerBound_operandTime; }
			set { lowerBound_operandTime = value; }
		}
		public Field LowerBoundOperandField
		{
			get { return lowerBound_operandField; }
			set { lowerBound_operandField = value; }
		}
		public decimal LowerBoundOperandNumber
		{
			get { return lowerBound_operandNumber; }
			set { lowerBound_operandNumber = value; }
		}
		public bool UpperBoundInclusive
		{
			get { return upperBoundInclusive; }
			set { upperBoundInclusive = value; }
		}
		public bool UpperBoundPresent
		{
			get { return upperBoundPresent; }
			set { upperBoundPresent = value; }
		}
		public DefaultAnswerTypes UpperBoundOperandType
		{
			get { return upperBound_operandType; }
			set { upperBound_operandType = value; }
		}
		public DateTime UpperBoundOperandDate
		{
			get { return upperBound_operandDate; }
			set { upperBound_operandDate = value; }
		}
		public DateTime UpperBoundOperandTime
		{
			get { return upperBound_operandTime; }
			set { upperBound_operandTime = value; }
		}
		public Field UpperBoundOperandField
		{
			get { return upperBound_operandField; }
			set { upperBound_operandField = value; }
		}
		public decimal UpperBoundOperandNumber
		{
			get { return upperBound_operandNumber; }
			set { upperBound_operandNumber = value; }
		}			
		
		public SelectionObject SelObj
		{
			get { return selObj; }
			set { selObj = value; }
		}
		#endregion
	}
}
