using System.Collections.Generic;

namespace DataInputEditorObjectClass
{
    /// <summary>
    /// This class will represent a table of the members of a structure.
    /// </summary>
    public class MemberTable : System.Collections.Generic.Dictionary<string, MemberHashtableValue>
    {
        public MemberTable()
        {
        }
    }
}
