using System.Collections.Generic;
using IxleRen.Common.Types;

namespace IxleRen.Common.ManualVariablesEditor
{
    /// <summary>
    /// A named set of manual variables that the editor asks the user for.
    /// </summary>
    public class DocumentDataItem
    {
        public DocumentDataItem()
        {
            ManualVariableList = new List<ManualVariableItem>();
        }

        public string Name { get; set; }

        public string Title { get; set; }

        public string Reference { get; set; }

        public List<ManualVariableItem> ManualVariableList { get; private set; }

        public void AddManualVariable(ManualVariableItem item)
        {
            ManualVariableList.Add(item);
        }
    }
}
