/*
 * Represents a tree node for a data input member: a fieldset or a data structure, single or array,
 * named by a path plus a name. Name joins the path and the name. ItemID is the member id, created
 * as a GUID when none is given. Repeating is worked out from the member type. The node also
 * carries a list of fieldsets to offer and an XML node that is kept out of serialization.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace ProductDefinitionObjectClass
{
    [Serializable()]
    public class ElementRepeatingGrp : ElementBase
    {
        public List<FieldSetName> AvailableFieldsetList = new List<FieldSetName>();
        
        private string dataInputMemberId;
        private string dataInputMemberName;
        private string dataInputMemberPath;
        private string dataInputDisplayName;
        private ditype dataInputMemberType = ditype.datastruct;
        private string dataInputDefinedAs = "";
        private int errorState;
        /// <summary>
        /// NonSerialized, so DBBNode is null after deserialization until it is set again.
        /// </summary>
        [NonSerialized()]
        private XmlNode dbbnode;

        [Serializable()]
        public struct FieldSetName
        {
            public string name;
            public string definedAs;
            public bool amStatusFieldset;
            public bool amArray;
        }

        /// <summary>
        /// Because the aliases share values, a member read as FIELDSET is fieldsetarray, not
        /// fieldset, and so Repeating is true for it.
        /// </summary>
        [Serializable()]
        public enum ditype {fieldset, fieldsetarray, datastruct, datastructarray,
            // The names the converter uses for the data input members it lists; it lists a
            // fieldset only when it is an array.
            RECORD = datastruct, ARRAY = datastructarray, FIELDSET = fieldsetarray}

        public ElementRepeatingGrp(string name, string path, string id, ditype dtype)
        {
            dataInputMemberName = name;
            dataInputMemberPath = path;
            // Only an exactly empty id is replaced with a GUID; a null id stays null, since null
            // does not equal string.Empty.
            dataInputMemberId = (id != string.Empty) ? id : generateNewID(); 
            dataInputMemberType = dtype; 
            dataInputDisplayName = dataInputMemberName;
        }

        public override string Name
        {
            get
            {
                // A null name gives ""; otherwise the path and name are joined with nothing
                // between them. Example: path "root." and name "item" give "root.item", so any
                // separator must already end the path.
                if (dataInputMemberName == null)
                    return "";
                else
                    return DataInputFullName;
            }
        }

        public override int ElementVersion
        {
            get { return 1; }
        }

        public override string ItemID
        {
            get { return dataInputMemberId; }
        }

        public string DataInputName
        {
            get { return dataInputMemberName; }
            set { dataInputMemberName = value; }
        }

        public string DataInputPath
        {
            get { return dataInputMemberPath; }
            set { dataInputMemberPath = value; }
        }

        public string DataInputFullName
        {
            get { return (dataInputMemberPath + dataInputMemberName); }
        }

        public string DataInputMemberId
        {
            get { return dataInputMemberId; }
            set { dataInputMemberId = value; }
        }

        public ditype DataInputMemberType
        {
            get { return dataInputMemberType; }
            set { dataInputMemberType = value; }
        }

        public string DataInputDefinedAs
        {
            get { return dataInputDefinedAs; }
            set { dataInputDefinedAs = value; }
        }

        public string DataInputDisplayName
        {
            get { return dataInputDisplayName; }
            set { dataInputDisplayName = value; }
        }

        public bool Repeating
        {
            // Every type except plain fieldset counts as repeating, including datastruct, the
            // default type.
            get { return (dataInputMemberType != ditype.fieldset); }
        }

        public int ErrorState
        {
            set { errorState = value; }
            get { return errorState; }
        }

        public XmlNode DBBNode
        {
            get { return dbbnode; }
            set { dbbnode = value; }
        }

    }
}
