using System;
using System.Data;

namespace IxleRen.Odin.OdinViews
{
    public partial class StackViewWorkItem
    {
        /// <summary>
        /// Checks whether the stack of the row may be set back to the stack type: 0 when the type
        /// comes before the stack's current type, -50 when the stack already has that type, -51 when
        /// the type comes after it (a stack is only set back, never forward).
        /// </summary>
        public int CheckStackRowSetBackTo(int stackType, DataRow row)
        {
            int currentType = Convert.ToInt32(row["ODS_STACKTYPE"]);
            if (stackType == currentType)
            {
                return -50;
            }
            if (stackType > currentType)
            {
                return -51;
            }
            return 0;
        }
    }
}
