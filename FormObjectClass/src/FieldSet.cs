/*
 * Groups named Field objects under one set name and project, creating each field itself so that
 * the field's parent is this set. Fields are held in a SortedList keyed by field name, so lookups
 * are by exact name and Fields returns them in key order.
 */
using System;
using System.Collections.Generic;

namespace FormObjectClass
{
    [Serializable]
    public class FieldSet
    {
        private string myName="";
        private UInt32 myId;
		private string myDescription;
		private string myProject;
		/// <summary>
		/// Uses the default string comparer, so unlike the case-insensitive dictionaries in
		/// FormObject and View, names that differ only in case are separate entries.
		/// </summary>
		private SortedList<string, Field> myFields;
        
        public FieldSet (UInt32 pId, string pName, string pDescription, string pProject)
        {
            myId = pId;
            myName = pName;
			myDescription = pDescription;
			myProject = pProject;
			myFields = new SortedList<string, Field>();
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

		public string Description
		{
			get
			{
				if (myDescription==null)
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
				if (myProject==null)
				{
					return "";
				}
				return myProject;
			}
		}

		/// <summary>
		/// Returns false for a duplicate name; a null name makes the SortedList throw, which the
		/// catch also turns into false.
		/// </summary>
		public bool addField(UInt32 pId, string pName,string pDescription, bool displayFullQualified)
		{
			try
			{
				if (myFields.ContainsKey(pName))
				{
					// key already exists, reject
					return false;
				}

				Field newField = new Field(pId, pName, this, pDescription, displayFullQualified);
				myFields.Add(pName, newField);

				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}
		
		/// <summary>
		/// A null pName throws here, since SortedList rejects null keys.
		/// </summary>
		public bool hasField (string pName)
		{
			return myFields.ContainsKey(pName);
		}
		
		public Field getField (string pName)
		{
			if (pName==null || !myFields.ContainsKey(pName))
			{
				return null;
			}
			return myFields[pName];
		}

		public Field[] Fields
		{
			get
			{
				try
				{
					Field[] flds = new Field[myFields.Count];
					for (int i=0; i<myFields.Count; i++)
					{
						flds[i] = myFields.Values[i];
					}
					return flds;
				}
				catch(Exception)
				{
					return null;
				}
			} // get
		}

		public int FieldCount
		{
			get
			{
				return myFields.Count;
			}
		}

		/// <summary>
		/// Just the set name; Field.AsKey prefixes its own key with this.
		/// </summary>
		public string AsKey
		{
			get
			{
				if(myName == null)
				{
					return "";
				}
				return myName;
			}
		}
    }
}
