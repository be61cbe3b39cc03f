/*
 * Holds the fields of one fieldset as a dictionary from field name to a pair of strings whose key
 * serves as the field's id, together with a fieldset id and a status flag.
 */
using System;
using System.Collections.Generic;

namespace ProductDefinitionObjectClass
{
    public class FieldsetHashtableValue
    {
        private string myFsId;
        public Dictionary<string, KeyValuePair<string, string>> myFields = new Dictionary<string, KeyValuePair<string, string>>();
        private bool amStatus; //att hålla reda på om de här fälten representerar informationen i ett statusfält i cachewidgeten (annars fälten i en array-fieldset)

        public FieldsetHashtableValue()
        {
        }

        public FieldsetHashtableValue(bool isStatus, Dictionary<string, KeyValuePair<string, string>> fields)
        {
            amStatus = isStatus;
            // The dictionary passed in is stored as is, not copied, so later changes made by the
            // caller show up here.
            myFields = fields;
        }

        public string MyFsId
        {
            set { myFsId = value; }
            get { return myFsId; }
        }

        /// <summary>
        /// An unknown name leaves the default pair, so the result is null instead of an exception;
        /// a null fieldName makes TryGetValue throw.
        /// </summary>
        public string MyIdOfField(string fieldName)
        {
            KeyValuePair<String, String> outValue = new KeyValuePair<string,string>();
            myFields.TryGetValue(fieldName, out outValue);
            return outValue.Key;
        }

        public bool AmStatus
        {
            set { amStatus = value; }
            get { return amStatus; }
        }

    }
}
