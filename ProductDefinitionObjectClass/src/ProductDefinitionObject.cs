using System;

namespace ProductDefinitionObjectClass
{
    /// <summary>
    /// A product definition as the repository knows it: its id, name, path and revision, with the
    /// element tree that is edited.
    /// </summary>
    public class ProductDefinitionObject
    {
        private UInt32 myId;
        private string myName;
        private string myPath;
        private string myRevision;

        public ElementProductDefinition prodDefObject;

        public ProductDefinitionObject(UInt32 pId, string pName, string pPath, string pRevision)
        {
            myId = pId;
            myName = pName;
            myPath = pPath;
            myRevision = pRevision;
        }

        public UInt32 Id
        {
            get { return myId; }
        }

        public string Name
        {
            get { return myName; }
        }

        public string Path
        {
            get { return myPath; }
        }

        public string Revision
        {
            get { return myRevision; }
        }
    }
}
