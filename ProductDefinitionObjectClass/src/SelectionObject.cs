using System;

namespace ProductDefinitionObjectClass
{
    /// <summary>
    /// An item picked from one of the repository lookups (textblocks, forms, views, fields) or a
    /// folder above them.
    /// </summary>
    [Serializable()]
    public class SelectionObject
    {
        /// <summary>
        /// The values double as image indexes of the lookup trees. Each folder type is directly
        /// followed by the type of the items it holds, because the converter gives a folder's
        /// objects the type after the folder's.
        /// </summary>
        public enum SelectionTypes
        {
            TextblockFolder = 0,
            Textblock = 1,
            QFormFolder = 2,
            QForm = 3,
            ViewFolder = 4,
            View = 5,
            FieldsetFolder = 6,
            Field = 7,
            TextblockRich = 8,
            NONE = 9
        }

        private SelectionTypes mySelectionType;
        private string myGid;
        private string myId;
        private string myName;
        private string myPath;

        public SelectionObject(SelectionTypes pType, string pGid, string pId, string pName, string pPath)
        {
            mySelectionType = pType;
            myGid = pGid;
            myId = pId;
            myName = pName;
            myPath = pPath;
        }

        public SelectionTypes SelectionType
        {
            get { return mySelectionType; }
        }

        public string Gid
        {
            get { return (myGid == null) ? "" : myGid; }
        }

        public string Id
        {
            get { return (myId == null) ? "" : myId; }
        }

        public string Name
        {
            get { return (myName == null) ? "" : myName; }
        }

        public string Path
        {
            get { return (myPath == null) ? "" : myPath; }
        }

        /// <summary>
        /// The text a field is shown with in lists and conditions: its fieldset path and name
        /// joined by a dot, for example "Holder.LastName".
        /// </summary>
        public string FieldDisplayMember
        {
            get { return Path.Equals("") ? Name : (Path + "." + Name); }
        }

        public override string ToString()
        {
            return FieldDisplayMember;
        }
    }
}
