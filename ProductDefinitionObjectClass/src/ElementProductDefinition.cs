/*
 * Acts as the root of a definition tree. Its constructor makes it its own myProdDef with no
 * parent, so children appended or inserted below take it as their root. It holds the title,
 * display text, form references, a repository id, and error and change state. Two helpers count
 * and clear the default selection of optional direct ElementSection children, like the
 * ElementGroup helpers but for sections only.
 */
using System;

namespace ProductDefinitionObjectClass
{
    /// <summary>
    /// Summary description for ElementProductDefinition.
    /// </summary>
    [Serializable()]
    public class ElementProductDefinition : ElementBase
    {
        private string productDefinitionTitle;
        private string displayname = "";
        private string displaydescription = "";
        private bool invalid = false;
        private bool amChanged = false;
        private string qform = "";
        private string qformid = "";
        private string qformgid = "";
        private string qformpath = "";
        private int errorState = 0;
        /// <summary>
        /// Written once by the constructor; this class offers no property to read or change it.
        /// </summary>
        private uint myRepositoryId;
        private SelectionObject repairSuggestion = null;

        private string cwID = "";
        private string showselectionform = "";
        private string dataInputName = "";
        private string dataInputId = "";

        /// <summary>
        /// Constructor
        /// </summary>
        public ElementProductDefinition(UInt32 pRepId, string ptitle)
        {
            this.myParent = null;
            // appendChild and insertChild copy this field into each child, so it must be set
            // before any child is added.
            this.myProdDef = this;
            myRepositoryId = pRepId;
            productDefinitionTitle = ptitle;
        }

        public override string Name
        {
            // A null title gives an empty Name, while ProductDefinitionTitle still returns null.
            get { 
                if (productDefinitionTitle == null)
                    return "";
                else
                    return productDefinitionTitle; }
        }

        public override int ElementVersion
        {
            get { return 1; }
        }

        public override string ItemID
        {
            // Same value as CWID, which ElementBase.AssignNewID replaces with a fresh GUID.
            get { return cwID; }
        }


        #region properties

        public string ProductDefinitionTitle
        {
            set { productDefinitionTitle = value; }
            get { return productDefinitionTitle; }
        }

        public string DisplayName
        {
            set { displayname = value; }
            get { return displayname; }
        }

        public string DisplayDescription
        {
            set { displaydescription = value; }
            get { return displaydescription; }
        }

        public string CWID
        {
            set { cwID = value; }
            get { return cwID; }
        }

        public bool InValid
        {
            set { invalid = value; }
            get { return invalid; }
        }

        public bool AmChanged
        {
            set { amChanged = value; }
            get { return amChanged; }
        }

        public string QForm
        {
            set { qform = value; }
            get { return qform; }
        }

        public string QFormId
        {
            set { qformid = value; }
            get { return qformid; }
        }

        public string QFormGid
        {
            set { qformgid = value; }
            get { return qformgid; }
        }

        public string QFormPath
        {
            set { qformpath = value; }
            get { return qformpath; }
        }

        public int ErrorState
        {
            set { errorState = value; }
            get { return errorState; }
        }

        public string ShowSelectionForm
        {
            set { showselectionform = value; }
            get { return showselectionform; }
        }
    
        #endregion properties

        public string DataInputName
        {
            set { dataInputName = value; }
            get { return dataInputName; }
        }

        public string DataInputId
        {
            set { dataInputId = value; }
            get { return dataInputId; }
        }

        public SelectionObject RepairSuggestion
        {
            set { repairSuggestion = value; }
            get { return repairSuggestion; }
        }

        /// <summary>
        /// Counts only direct ElementSection children that are optional and default-selected;
        /// groups and textblock references are not counted, unlike in
        /// ElementGroup.getNrDefaultSelectedChildren.
        /// </summary>
        public int getNrDefaultSelectedSectionChildren()
        {
            int nRet = 0;

            if (Children != null)
            {
                foreach (ElementBase tmpChild in Children)
                {
                    if (tmpChild is ElementSection)
                    {
                        ElementSection tmpSec = tmpChild as ElementSection;
                        if (!tmpSec.Mandatory && tmpSec.DefaultSelect)
                            nRet++;
                    }
                }
            }
            return nRet;
        }

        /// <summary>
        /// Clears DefaultSelect on optional direct sections only; mandatory sections and all other
        /// kinds keep their flag.
        /// </summary>
        public void resetDefaultSelectSection()
        {
            if (Children != null)
            {
                foreach (ElementBase tmpChild in Children)
                {
                    if (tmpChild is ElementSection)
                    {
                        ElementSection tmpSec = tmpChild as ElementSection;
                        if (!tmpSec.Mandatory)
                        {
                            if (tmpSec.DefaultSelect)
                                tmpSec.DefaultSelect = false;
                        }
                    }
                }
            }
        }
    }
}
