using System;
using System.Collections.Generic;

namespace ProductDefinitionObjectClass
{
    /// <summary>
    /// One data structure of a data backbone: its record and fieldset members, their order, the
    /// import it came from and whether the product definition uses it.
    /// </summary>
    public class StructureHashtableValue
    {
        private string myName;
        private bool amUsed;
        private string myImport;

        public Dictionary<string, MemberHashtableValue> myMemberTable;
        public Dictionary<string, MemberHashtableValue> myFieldsetTable;
        public List<KeyValuePair<string, string>> myMemberOrder;

        public StructureHashtableValue()
        {
        }

        public StructureHashtableValue(string name, Dictionary<string, MemberHashtableValue> memberTable, Dictionary<string, MemberHashtableValue> fieldsetTable, bool isUsed, string import, List<KeyValuePair<string, string>> memberOrder)
        {
            myName = name;
            myMemberTable = memberTable;
            myFieldsetTable = fieldsetTable;
            amUsed = isUsed;
            myImport = import;
            myMemberOrder = memberOrder;
        }

        public string MyName
        {
            get { return myName; }
        }

        public bool AmUsed
        {
            set { amUsed = value; }
            get { return amUsed; }
        }

        /// <summary>
        /// The postfix of the import the structure was read from ("." plus the shared project's
        /// name), or empty for the project's own structures.
        /// </summary>
        public string MyImport
        {
            get { return myImport; }
        }
    }
}
