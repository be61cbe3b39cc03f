/*
 * Holds what is known about one data member: a type-or-id string, an array flag, a used flag and
 * an export string. They can be set all at once through the four-argument constructor or one at a
 * time through the properties.
 */
namespace ProductDefinitionObjectClass
{
    public class MemberHashtableValue
    {
        private string myTypeOrId;
        private bool myIsArray;
        private bool amUsed;
        private string myExport;

        /// <summary>
        /// Leaves both strings null and both flags false.
        /// </summary>
        public MemberHashtableValue()
        {
        }

        public MemberHashtableValue(string typeOrId, bool isArray, bool isUsed, string export)
        {
            myTypeOrId = typeOrId;
            myIsArray = isArray;
            amUsed = isUsed;
            myExport = export;
        }

        public string TypeOrId
        {
            set { myTypeOrId = value; }
            get { return myTypeOrId; }
        }

        public bool IsArray
        {
            set { myIsArray = value; }
            get { return myIsArray; }
        }

        public bool AmUsed
        {
            set { amUsed = value; }
            get { return amUsed; }
        }

        public string MyExport
        {
            set { myExport = value; }
            get { return myExport; }
        }
    }
}
