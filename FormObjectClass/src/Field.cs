/*
 * Represents one named field that belongs to a FieldSet and builds its display and lookup strings
 * from its own name and that parent. The getters turn null names and descriptions into empty
 * strings. SetName, Project and AsKey read through the parent, so a Field with no parent yields an
 * empty set name and key.
 */
using System;

namespace FormObjectClass
{
    [Serializable]
    public class Field
    {
        private UInt32 myId;
        private string myName;
        private string myDescription = "";
        /// <summary>
        /// Set by FieldSet.addField to the set that creates this field; it supplies SetName,
        /// Project and the first part of AsKey.
        /// </summary>
        private FieldSet myParent;
        /// <summary>
        /// Chooses between "Set.Name" and plain "Name" in ToString.
        /// </summary>
        private bool amDisplayedFullQualified;
        
        public Field (UInt32 pId, string pName, FieldSet pParent, string pDescription, bool displayFullQualified)
        {
            myId = pId;
            myName = pName;
            myParent = pParent;
            myDescription = pDescription;
            amDisplayedFullQualified = displayFullQualified;
        }
      
        public string Name
        {
            get
            {
                if (myName == null)
                {
                    return "";
                }
                return myName;
            }
        }
        
        public UInt32 Id
        {
            get
            {
                return myId;
            }
        }

		public string SetName
		{
			get
			{
				if (myParent==null || myParent.Name==null)
				{
					return "";
				}
				return myParent.Name;
			}
		}

        public string Description
        {
            get
            {
                if (myDescription == null)
                { 
                    return "";
                }
                return myDescription;
            }
        }

        public string Project
        {
            get
            {
                if (myParent==null || myParent.Project==null)
                {
                    return "";
                }
                return myParent.Project;
            }
        }

        public override string ToString()
        {
            if(amDisplayedFullQualified)
            {
                return SetName + "." + Name;
            }
            return Name;
        }

        /// <summary>
        /// For set "Addr" and field "City" this gives "Addr.City"; with no parent or a null name it
        /// is "" rather than ".City".
        /// </summary>
        public string AsKey
		{
			get
			{
				if (myParent==null || myName==null)
				{
					return "";
				}
				return myParent.AsKey + "." + myName;
			}
		}

		public string FullName
		{
			get
			{
				return SetName + "." + Name;
			}
		}

        /// <summary>
        /// Wraps ToString in brackets, e.g. "[Addr.City]" or "[City]"; StringWithFields.ToString
        /// uses it to show a field inside text.
        /// </summary>
        public string TextualRepresentation
        {
            get
            {
                return "[" + ToString() + "]";
            }
        }
    }
}
