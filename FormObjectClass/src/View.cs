/*
 * Represents a view with id, name, description and project that owns a set of Textblock objects
 * keyed by their names. addTextblock keeps those names unique regardless of case, and Textblocks
 * returns a copy of the held blocks. FormObject's addView keys views by AsKey, the view's name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FormObjectClass
{
    [Serializable]
    public class View
    {
        private UInt32 myId;
        private string myName;
        private Dictionary<string, Textblock> myTextblocks;
		private string myDescription = "";
		private string myProject = "";
        
        public View (UInt32 pId, string pName, string pDescription, string pProject)
        {
            myId = pId;
            myName = pName;
			myDescription = pDescription;
			myProject = pProject;
            // Case-insensitive, so "Intro" and "INTRO" count as the same text block.
            myTextblocks = new Dictionary<string,Textblock>(StringComparer.OrdinalIgnoreCase);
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
				if (myProject==null)
				{
					return "";
				}
				return myProject;
			}
		}

		public override string ToString()
		{
			return AsKey;
		}

		public bool addTextblock(Textblock pTextblock)
		{
            // Rejects null and any block whose name already exists in any casing, returning false
            // without changing the set.
            if (pTextblock == null || myTextblocks.ContainsKey(pTextblock.AsKey))
            {
                // already exists, reject
                return false;
            }
			myTextblocks.Add(pTextblock.AsKey, pTextblock);
			return true;
		}

		private bool hasTextblock(string pKey)
		{
			return myTextblocks.ContainsKey(pKey);
		}

		private Textblock getTextblock(string pKey)
		{
			if (pKey == null || !myTextblocks.ContainsKey(pKey))
			{
				return null;
			}
			return myTextblocks[pKey];
		}

		/// <summary>
		/// An empty set gives a zero-length array, not null; otherwise the values are copied in
		/// dictionary enumeration order.
		/// </summary>
		public Textblock[] Textblocks
		{
			get
			{
				if (myTextblocks.Count<1)
				{
					return new Textblock[0];
				}
				Textblock[] txtblocks = new Textblock[myTextblocks.Count];
				myTextblocks.Values.CopyTo(txtblocks, 0);
				return txtblocks;
			} // get
		}

		/// <summary>
		/// The keys keep the casing of the names as first added.
		/// </summary>
		private string[] TextblockNames
		{
			get
			{
				if(myTextblocks.Count<1)
				{
					return new string[0];
				}
				string[] tmpres = new string[myTextblocks.Count];
				myTextblocks.Keys.CopyTo(tmpres, 0);
				return tmpres;
			}
		}

        public string AsKey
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
    }
}
