using System.Text;


namespace IxleRen.Odin.Types
{
    /// <summary>
    /// Describes a Variable as used in the OdinViewSelectCondition where clause.
    /// </summary>
    public class OdinWhereVariable
    {
        private string fName;
        private string fValue;

        /// <summary>
        /// Variable name (Case-sensitive)
        /// </summary>
        public string Name
        {
            get { return fName; }
            set { fName = value; }
        }

        /// <summary>
        /// Name without the dollar sign prefix and suffix.
        /// </summary>
        public string CleanName
        {
            get 
            {
                // Removes the first and last characters; for example, "$ID$" becomes "ID". This
                // assumes Name keeps the dollar signs added by the parser.
                StringBuilder sb = new  StringBuilder(fName);
                sb.Remove(0, 1);
                sb.Remove(sb.Length - 1, 1);
                return sb.ToString();
            }
        }

        /// <summary>
        /// Value for variable.
        /// </summary>
        public string Value
        {
            get { return fValue; }
            set { fValue = value; }
        }
    }
}
