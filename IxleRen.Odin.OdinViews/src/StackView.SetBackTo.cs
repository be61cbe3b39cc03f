using System;
using System.Collections.Generic;
using System.Data;
using IxleRen.Common.Types;

namespace IxleRen.Odin.OdinViews
{
    public partial class StackView
    {
        /// <summary>
        /// The stack types that the stack of the row may not be set back to, by the work item's
        /// CheckStackRowSetBackTo.
        /// </summary>
        private List<OdinStackType> GetDisableStackTypeList(DataRow row)
        {
            List<OdinStackType> result = new List<OdinStackType>();
            foreach (OdinStackType stackType in Enum.GetValues(typeof(OdinStackType)))
            {
                if (!result.Contains(stackType) && StackViewController.StackWorkItem.CheckStackRowSetBackTo((int)stackType, row) != 0)
                {
                    result.Add(stackType);
                }
            }
            return result;
        }
    }
}
