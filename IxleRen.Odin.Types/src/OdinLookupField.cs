using System.Xml.Serialization;

namespace IxleRen.Odin.Types
{
    /// <summary>
    /// Provide serialization mechanisms to describe lookup fields.
    /// </summary>
    public class OdinLookupField
    {
        /// <summary>
        /// Name has the form "column.value", as built by OdinLookupTable.GetDisplayValue.
        /// </summary>
        private string fName;
        private string fValue;

        /// <summary>
        /// Name of the lookup field.
        /// </summary>
        [XmlAttribute("name")]
        public string Name
        {
            get { return fName; }
            set { fName = value; }
        }

        /// <summary>
        /// The value of the lookup field.
        /// </summary>
        [XmlText]
        public string Value
        {
            // Taken from the element's text, which is the display string shown in place of the raw
            // value.
            get { return fValue; }
            set { fValue = value; }
        }
    }
}
