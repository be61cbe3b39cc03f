/*
 * Holds one key/value pair as two plain strings; both start null and the setters store whatever
 * they are given, including null.
 */
namespace IxleRen.Common.Utils
{
    public class AttributeData
    {
        #region Private Members

        private string fKey;
        private string fValue;

        #endregion Private Members

        #region Public Properties

        public string Key
        {
            get { return fKey; }
            set { fKey = value; }
        }

        public string Value
        {
            get { return fValue; }
            set { fValue = value; }
        }

        #endregion Public Properties
    }
}
