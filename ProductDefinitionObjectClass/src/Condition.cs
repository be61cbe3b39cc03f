/*
 * Holds one comparison for an element's condition list: a left operand, a GroupToggleOperator, and
 * a right-hand side that is either a second operand or a typed constant. It also keeps error flags
 * and replacement candidates for each operand. ValueField picks the right-hand side: 1 means
 * Operand2, and any other value means the constant chosen by ConditionType. DisplayText joins
 * these parts into one readable line. ElementBase.RepairConditions and HasConditionErrors read and
 * clear the error flags and suggestions.
 */
using System;

namespace ProductDefinitionObjectClass
{
    [Serializable()]
    public class Condition
    {
        /// <summary>
        /// The kinds of constant a condition compares against, stored in ConditionType.
        /// </summary>
        public enum Type { String = 0, Numeric = 1, Date = 2, Time = 3 }

        /// <summary>
        /// Values follow the Type enum: 0 text, 1 number, 2 date, 3 time. DisplayText matches none
        /// of its branches for any other value, so no constant is printed.
        /// </summary>
        private int condType = 0;
        /// <summary>
        /// 1 selects Operand2 as the right-hand side; every other value selects the constant picked
        /// by condType.
        /// </summary>
        private int valueField = 0;
        private string textValue = "";
        private decimal numberValue;
        private DateTime dateValue;
        private DateTime timeValue;
        private SelectionObject operand1;
        private SelectionObject operand2;
        private string toggleid = "";

        /// <summary>
        /// errorfield1 and errorfield2 flag Operand1 and Operand2. Either one wraps DisplayText in
        /// "Error!(...)" and makes ElementBase.HasConditionErrors return true.
        /// </summary>
        private bool errorfield1 = false;
        private bool errorfield2 = false;
        private bool valid = true;
        /// <summary>
        /// Candidates that ElementBase.RepairConditions moves into the matching operand for a
        /// flagged side; it then sets them back to null.
        /// </summary>
        private SelectionObject repairsuggestion1 = null;
        private SelectionObject repairsuggestion2 = null;

        /// <summary>
        /// A new condition starts with the EQUAL operator, so DisplayText shows that operator's
        /// text until another is assigned.
        /// </summary>
        private GroupToggleOperator groupToggleOperator = new GroupToggleOperator(GroupToggleOperatorTypes.EQUAL, "=");
        
        public Condition()
        {
            condType = 0;
            valueField = 0;
            textValue = "";
            // The date defaults to today at midnight and the time to the moment of construction;
            // only the hour and minute of timeValue ever reach DisplayText.
            dateValue = DateTime.Today;
            timeValue = DateTime.Now;
            numberValue = 0;
            operand1 = null;
            operand2 = null;
            toggleid = "";
            errorfield1 = false;
            errorfield2 = false;
            valid = true;
            repairsuggestion1 = null;
            repairsuggestion2 = null;
        }

        public int ConditionType
        {
            set { condType = value; }
            get { return condType; }
        }

        public int ValueField
        {
            set { valueField = value; }
            get { return valueField; }
        }

        public string TextValue
        {
            set { textValue = value; }
            get { return textValue; }
        }

        public decimal NumberValue
        {
            set { numberValue = value; }
            get { return numberValue; }
        }

        public DateTime DateValue
        {
            set { dateValue = value; }
            get { return dateValue; }
        }

        public DateTime TimeValue
        {
            set { timeValue = value; }
            get { return timeValue; }
        }

        public SelectionObject Operand1
        {
            set { operand1 = value; }
            get { return operand1; }
        }

        public SelectionObject Operand2
        {
            set { operand2 = value; }
            get { return operand2; }
        }


        public GroupToggleOperator GroupToggleOperator
        {
            set { groupToggleOperator = value; }
            get { return groupToggleOperator; }
        }

        public string ToggleId
        {
            set { toggleid = value; }
            get { return toggleid; }
        }

        public bool ErrorField1
        {
            set { errorfield1 = value; }
            get { return errorfield1; }
        }

        public bool ErrorField2
        {
            set { errorfield2 = value; }
            get { return errorfield2; }
        }

        public bool Valid
        {
            set { valid = value; }
            get { return valid; }
        }

        /// <summary>
        /// Builds the text left to right: Operand1's display member, then the operator text, then
        /// the right-hand side. A missing part prints "&lt;???&gt;", and for the operator and
        /// Operand2 it is appended with no leading space. Example: display member "Age", operator
        /// text "&gt;", condType 1 and numberValue 5 give "Age &gt; 5"; with ErrorField1 set the
        /// result is "Error!(Age &gt; 5)".
        /// </summary>
        public string DisplayText()
        {
            string strval = "";
            if (operand1 != null)
            {
                strval = strval + operand1.FieldDisplayMember;
            }
            else
            {
                strval = strval + "<???>";
            }

            if (GroupToggleOperator != null)
            {
                strval = strval + " " + groupToggleOperator.HumanReadableRepresentation;
            }
            else
            {
                strval = strval + "<???>";
            }

            if (valueField == 1)
            {
                if (operand2 != null)
                {
                      strval = strval + " " + operand2.FieldDisplayMember;
                }
                else
                {
                    strval = strval + "<???>";
                }
            }
            else
            {
                // These ifs are independent, but condType holds one value, so at most one of them
                // appends. Text constants are wrapped in single quotes, so "abc" shows as 'abc'.
                if (condType == 0)
                {
                    strval = strval + " '" + this.TextValue + "'";
                }
                if (condType == 1)
                {
                    strval = strval + " " + this.numberValue.ToString();
                }
                if (condType == 2)
                {
                    // ToShortDateString uses the current culture's short date pattern, so the same
                    // date can print differently on different machines.
                    strval = strval + " " + this.dateValue.ToShortDateString();
                }
                if (condType == 3)
                {
                    // Prints a two-digit hour and minute, so 9:05 becomes "09:05"; seconds are
                    // dropped.
                    strval = strval + " " + this.timeValue.Hour.ToString("d2") + ":" + this.timeValue.Minute.ToString("d2");
                }
            }
            if ((errorfield1) || (errorfield2))
            {
                strval = "Error!(" + strval + ")";
            }
            return strval;
        }

        public SelectionObject RepairSuggestion1
        {
            set { repairsuggestion1 = value; }
            get { return repairsuggestion1; }
        }

        public SelectionObject RepairSuggestion2
        {
            set { repairsuggestion2 = value; }
            get { return repairsuggestion2; }
        }

    }
}
