/*
 * Describes one condition of a group: a left side from a question (QuestionValue) or a field
 * (Operand1), an operator, and a right side that is another field (Operand2, when ValueField is
 * "field") or a typed value. DisplayText turns these parts into readable text. setGroup stores the
 * owning group, and addQuestionReference and removeQuestionReference add that group to the
 * question's referenced-by list or drop it, so setGroup must be called first. ElementGroup.IsValid
 * writes Valid, and DisplayText wraps an invalid condition in the caller's error text.
 */
using System;

namespace FormObjectClass
{
	public class Condition
	{
		/// <summary>
		/// TextValue holds these two strings for checkbox questions, and DisplayText swaps them for
		/// the caller's true and false labels.
		/// </summary>
		public const string C_TOGGLE_TRUE = "true";
		public const string C_TOGGLE_FALSE = "false";

		/// <summary>
		/// Used only when no question is set: "text", "number", "date" or "time" picks the value
		/// shown; any other string shows no value.
		/// </summary>
		private string condType;
		/// <summary>
		/// "field" makes Operand2 the right side, ahead of every question type; any other string
		/// uses a typed value.
		/// </summary>
		private string valueField;
		private string textValue;
		private decimal numberValue;
		private DateTime dateValue;
		private DateTime timeValue;
		private Field operand1;
		private Field operand2;
		/// <summary>
		/// Starts as EQUAL so a new condition always renders an operator.
		/// </summary>
		private GroupToggleOperator groupToggleOperator = new GroupToggleOperator(GroupToggleOperatorTypes.EQUAL, "=");
		private ElementBase questionValue;
		private StringWithFields[] listValue;
		private string toggleid;

		private ElementGroup grp;
		private bool valid;

		public Condition()
		{
			condType = "text";
			valueField = "value";
			textValue = "";
			dateValue = DateTime.Today;
			timeValue = DateTime.Now;
			numberValue = 0;
			operand1 = null;
			operand2 = null;
			questionValue = null;
			listValue = null;
			toggleid = "";
			grp = null;
			valid = true;
		}

		#region Properties
		public string ConditionType
		{
			get { return condType; }
			set { condType = value; }
		}

		public string ValueField
		{
			get { return valueField; }
			set { valueField = value; }
		}

		public string TextValue
		{
			get { return textValue; }
			set { textValue = value; }
		}

		public decimal NumberValue
		{
			get { return numberValue; }
			set { numberValue = value; }
		}

		public DateTime DateValue
		{
			get { return dateValue; }
			set { dateValue = value; }
		}

		public DateTime TimeValue
		{
			get { return timeValue; }
			set { timeValue = value; }
		}

		public Field Operand1
		{
			get { return operand1; }
			set { operand1 = value; }
		}

		public Field Operand2
		{
			get { return operand2; }
			set { operand2 = value; }
		}

		public GroupToggleOperator GroupToggleOperator
		{
			get { return groupToggleOperator; }
			set { groupToggleOperator = value; }
		}

		/// <summary>
		/// Until this is called, grp is null and the reference methods register null as the
		/// referencer.
		/// </summary>
		public void setGroup(ref ElementGroup refgrp)
		{
			grp = refgrp;
		}

		public void removeQuestionReference()
		{
			if (questionValue != null)
				questionValue.RemoveReferencedBy(grp);
		}

		/// <summary>
		/// AddReferencedBy skips duplicates, so repeated calls leave one entry for this group.
		/// </summary>
		public void addQuestionReference()
		{
			if (questionValue != null)
				questionValue.AddReferencedBy(grp);
		}

		public ElementBase QuestionValue
		{
			get { return questionValue; }
			set { questionValue = value; }
		}

		public StringWithFields[] ListValue
		{
			get { return listValue; }
			set { listValue = value; }	
		}

		public string ToggleId
		{
			get { return toggleid; }
			set { toggleid = value; }
		}

		public bool Valid
		{
			get { return valid; }
			set { valid = value; }
		}

		#endregion Properties

		#region Methods
		/// <summary>
		/// Example: number question "Age", operator "=", NumberValue 18 gives "Age = 18"; with
		/// Valid false and errtext "Error" it gives "Error(Age = 18)".
		/// </summary>
		public string DisplayText(string errtext, string booltrue, string boolfalse)
		{
			string dtext = "";
			if (questionValue != null)
				dtext += questionValue.Name;
			else if (operand1 != null)
				dtext += operand1.FullName;
			else
				dtext += "<???>";
			
			if (groupToggleOperator != null)
				dtext += " " + groupToggleOperator.HumanReadableRepresentation;
			else
				dtext += "<???>";

			if (valueField.Equals("field"))
			{
				if (operand2 != null)
					dtext += " " + operand2.FullName;
				else
					dtext += "<???>";
			}
			else if (questionValue != null)
			{
				if ((questionValue as ElementQuestion).QuestionType == ElementQuestion.QuestionTypes.NumberQuestion)
				{
					dtext += " " + this.numberValue.ToString();
				}
				else if ((questionValue as ElementQuestion).QuestionType == ElementQuestion.QuestionTypes.CheckboxQuestion)
				{
					string boolstring;
					// TextValue "true" with booltrue "yes" shows " yes"; any other text is shown
					// as it is.
					if (TextValue.Equals(Condition.C_TOGGLE_TRUE))
						boolstring = booltrue;
					else if (TextValue.Equals(Condition.C_TOGGLE_FALSE))
						boolstring = boolfalse;
					else
						boolstring = TextValue;

					dtext += " " + boolstring;
				}
				else if (groupToggleOperator.OpType == GroupToggleOperatorTypes.IN)
				{
					dtext += " (";

				   // A null list still gives "()"; items are joined by commas without spaces, as
				   // in "(a,b)".
				   if (ListValue != null)
					{
						bool write = false;
						foreach (StringWithFields st in ListValue)
						{
							if (write)
								dtext += ",";
							dtext += st.ToString();
							write = true;
						}
					}

					dtext += ")";
				}
				else
				{
					dtext += " '" + TextValue + "'";
				}
			}
			else
			{
				if (condType.Equals("text"))
					dtext += " '" + this.TextValue + "'";
				if (condType.Equals("number"))
					dtext += " " + this.numberValue.ToString();
				if (condType.Equals("date"))
					dtext += " " + this.dateValue.ToShortDateString();
				if (condType.Equals("time"))
					dtext += " " + this.timeValue.Hour.ToString("d2") + ":" + this.timeValue.Minute.ToString("d2");
			}
			if (!valid)
				dtext = errtext + "(" + dtext + ")";
			return dtext;
		}
		#endregion Methods
	}
}
