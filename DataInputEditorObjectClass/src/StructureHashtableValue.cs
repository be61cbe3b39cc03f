/*
 * Bundles a structure's name with a table of its members, a table of its fieldsets and a list of
 * pairs that records member order. The full constructor stores the objects it is given, so the
 * caller's later edits show through. The empty constructor leaves all four null.
 */
using System.Collections.Generic;

namespace DataInputEditorObjectClass
{
    /// <summary>
    /// This class will represent a structure.
    /// </summary>
    public class StructureHashtableValue
    {
        private string myName;

        public MemberTable myMemberTable;
        public MemberTable myFieldsetTable;
        public List<KeyValuePair<string, string>> myMemberOrder;
       
        public StructureHashtableValue()
        {
        }

        public StructureHashtableValue(string name, MemberTable memberTable, MemberTable fieldsetTable, List<KeyValuePair<string, string>> memberOrder)
        {
            myName = name;
            myMemberTable = memberTable;
            myFieldsetTable = fieldsetTable;
            myMemberOrder = memberOrder;
        }

        public string MyName
        {
            get { return myName; }
            set { myName = value; }
        }
    }
}
