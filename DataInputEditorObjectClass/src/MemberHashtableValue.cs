namespace DataInputEditorObjectClass
{
    /// <summary>
    /// This class will represent the values of a structure.
    /// This TypeOrId corresponds to either a structure name or a fieldset name.
    /// </summary>
    public class MemberHashtableValue
    {
        /// <summary>
        /// Holds a structure name or a fieldset name; IsArray tells whether the member is the array
        /// form.
        /// </summary>
        private string myTypeOrId;
        private bool myIsArray;

        /// <summary>
        /// Leaves TypeOrId null and IsArray false until set.
        /// </summary>
        public MemberHashtableValue()
        {
        }

        public MemberHashtableValue(string typeOrId, bool isArray)
        {
            myTypeOrId = typeOrId;
            myIsArray = isArray;
        }

        public string TypeOrId
        {
            get { return myTypeOrId; }
            set { myTypeOrId = value; }
        }

        public bool IsArray
        {
            get { return myIsArray; }
            set { myIsArray = value; }
        }
    }
}
