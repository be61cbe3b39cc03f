/*
 * Stores a text block's id, name, description and project, with getters that turn null strings
 * into "". ToString and AsKey both return just the name. View uses that name, compared
 * case-insensitively, as the key that keeps its text blocks unique.
 */
using System;

namespace FormObjectClass
{
    [Serializable]
    public class Textblock
    {
        private UInt32 myId;
        private string myName;
        private string myDescription = "";
        private string myProject = "";
        
        public Textblock (UInt32 pId, string pName, string pDescription, string pProject)
        {
            myId = pId;
            myName = pName;
            myDescription = pDescription;
			myProject = pProject;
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
            return Name;
        }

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
