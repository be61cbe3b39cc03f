using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text;

namespace IxleRen.Odin.Types
{
    /// <summary>
    /// Provide serialization mechanism to store information
    /// about a lookup table.
    /// </summary>
    public class OdinLookupTable
    {
        private string fName;
        private List<OdinLookupField> fLookupFields;

        /// <summary>
        /// Constructor.
        /// </summary>
        public OdinLookupTable()
        {
            fLookupFields = new List<OdinLookupField>();
        }

        /// <summary>
        /// Name of this lookup table; must be unique in xml configuration.
        /// </summary>
        [XmlAttribute("name")]
        public string Name
        {
            get { return fName; }
            set { fName = value; }
        }

        /// <summary>
        /// List of lookup fields per this instance.
        /// </summary>
        [XmlArray("lookupfields")]
        [XmlArrayItem("lookupfield")]
        public List<OdinLookupField> LookupFields
        {
            get { return fLookupFields; }
            set { fLookupFields = value; }
        }

        /// <summary>
        /// Check if the given column name is part of a lookup field.
        /// </summary>
        /// <param name="columnName">
        /// Column Name to look for.
        /// </param>
        /// <returns>
        /// True if column name belongs to a lookup field, false otherwise.
        /// </returns>
        public bool IsLookupColumn(string columnName)
        {
            // Prefix match: with a field named "status.1", the columns "status" and "stat" both
            // count as lookup columns.
            if(LookupFields.Find(delegate(OdinLookupField field)
                {
                    if(field.Name.StartsWith(columnName,StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }

                    return false;
                }) != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Lookup display value for a given column.
        /// Display value represents a user-friendly version of the field's value.
        /// </summary>
        /// <param name="columnName">
        /// Column Name to look for.
        /// </param>
        /// <param name="originalValue">
        /// Original field value
        /// </param>
        /// <returns>
        /// Display string which can be used instead of original field value in UI.
        /// </returns>
        public string GetDisplayValue(string columnName, string originalValue)
        {
            // Builds the key "column.value"; for example, column "status" with value "1" gives
            // "status.1".
            StringBuilder lookupField = new StringBuilder(columnName);
            lookupField.Append(".");
            lookupField.Append(originalValue);

            string LookupFieldName = lookupField.ToString();

            OdinLookupField field = LookupFields.Find(delegate(OdinLookupField lookupField2)
            {
                // Case-insensitive under the invariant culture, so the result does not depend on
                // the current UI culture.
                if (lookupField2.Name.Equals(LookupFieldName,
                                            StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }

                return false;
            });

            string returnedValue = string.Empty;

            if (field != null)
            {
                returnedValue = field.Value;
            }
            else
            {
                // Without a matching lookup entry, the raw value is shown unchanged.
                returnedValue = originalValue;
            }

            return returnedValue;
        }
    }
}
