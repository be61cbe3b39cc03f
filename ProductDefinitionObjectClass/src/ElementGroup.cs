/*
 * Represents a group node in the definition tree, with a title, question text, selection limits
 * and a GroupType. Its methods manage the DefaultSelect flags of its direct ElementSection,
 * ElementTBReference and ElementGroup children, where only children that are not Mandatory count
 * as optional defaults. They count those defaults, trim them to a wanted number, top them up,
 * clear them, and check for a view child. Groups of type Section also add depth in
 * ElementBase.GetSectionDepth.
 */
using System;

namespace ProductDefinitionObjectClass
{
	/// <summary>
	/// Summary description for ElementGroup.
	/// </summary>
	[Serializable()]
	public class ElementGroup : ElementBase
	{
		private string groupTitle = ""; 		// En presentation av gruppen som kommer att presenteras för konfigureraren
		private string questiontext = "";		// Texten som skall presenteras för användaren som frågan till valet
		private bool mandatory = true;		// om förincheckat
		private int minItems = 0;
		private int maxItems = 1;
		private string groupID = "";
        /// <summary>
        /// Not set by the constructor, so a new group has type Section (0) until grpType is
        /// assigned, and GetSectionDepth treats it as a section.
        /// </summary>
        private GroupType groupType;
        private bool defaultSelect = false;

        /// <summary>
        /// The aliases share values: SECTIONS equals Section (0) and TEXTBLOCKS equals TextBlock
        /// (1), so comparisons and switches cannot tell them apart.
        /// </summary>
        public enum GroupType { Section = 0, TextBlock = 1, Group = 2, Mixed = 9,
            // The names the converter uses; NONE marks "no kind seen yet" while old files are read.
            SECTIONS = Section, TEXTBLOCKS = TextBlock, NONE = -1 };

        public const int dsNoMax = -1;

		public ElementGroup(string ptitle)
		{
			GroupTitle = ptitle;
		}

        public override string Name
        {
            get
            {
                if (groupTitle == null)
                    return "";
                else
                    return groupTitle;
            }
        }

        public override int ElementVersion
        {
            get { return 1; }
        }

        public override string ItemID
        {
            get { return groupID; }
        }

		/// <summary>
		/// En presentation av gruppen som kommer att presenteras för konfigureraren
		/// </summary>
		public string GroupTitle
		{
			set{ groupTitle = value;}
			get { return groupTitle; }
		}

		/// <summary>
		/// Texten som skall presenteras för användaren som frågan till valet
		/// </summary>
		public string QuestionText
		{
			set{ questiontext = value;}
			get { return questiontext; }
		}

		public string GroupID
		{
			set{ groupID = value;}
			get { return groupID; }
		}

		/// <summary>
		/// Huruvida ett underval inom gruppen ska vara förvalt eller ej
		/// </summary>
		public bool Mandatory
		{
			set{ mandatory = value;}
			get { return mandatory; }
		}

        /// <summary>
        /// Huruvida ett underval inom gruppen ska vara förvalt eller ej
        /// </summary>
        public bool DefaultSelect
        {
            set { defaultSelect = value; }
            get { return defaultSelect; }
        }

		/// <summary>
		/// Antal underval som måste väljas
		/// </summary>
		public int MinItems
		{
			set{ minItems = value;}
			get { return minItems; }
		}
        
		/// <summary>
		/// Antal underval som kan väljas
		/// </summary>
		public int MaxItems
		{
			set{ maxItems = value;}
			get { return maxItems; }
		}

        public GroupType grpType
        {
            set { groupType = value; }
            get { return groupType; }
        }

        /// <summary>
        /// Counts direct children that are optional and have DefaultSelect set. Mandatory children
        /// are not counted even when their DefaultSelect is set, and other kinds such as
        /// ElementView are ignored.
        /// </summary>
        public int getNrDefaultSelectedChildren()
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
                    if (tmpChild is ElementTBReference)
                    {
                        ElementTBReference tmpTb = tmpChild as ElementTBReference;
                        if (!tmpTb.Mandatory && tmpTb.DefaultSelect)
                            nRet++;
                    }
                    if (tmpChild is ElementGroup)
                    {
                        ElementGroup tmpGrp = tmpChild as ElementGroup;
                        if (!tmpGrp.Mandatory && tmpGrp.DefaultSelect)
                            nRet++;
                    }
                }
            }
            return nRet;
        }

        /// <summary>
        /// Only an optional child that is currently default-selected may have its flag cleared;
        /// mandatory children keep theirs.
        /// </summary>
        public static bool allowedDefaultSelectionReset(bool mandatory, bool currentDefaultSelectionState)
        {
            return (!mandatory && currentDefaultSelectionState);
        }

        /// <summary>
        /// Walks the children in order, keeps the first minDefaultSelected optional
        /// default-selected ones and clears DefaultSelect on the rest. Example: optional defaults
        /// A, B, C with minDefaultSelected 2 leave A and B selected, clear C and return true. With
        /// only A selected and 2 wanted, the fallback below runs.
        /// </summary>
        public bool ResetChildrensDefaultSelection(int minDefaultSelected)
        {
            if (Children != null)
            {
                int nChildrenLeftToKeepSelected = minDefaultSelected;
                foreach (ElementBase tmpChild in Children)
                {
                    if (tmpChild is ElementSection)
                    {
                        ElementSection tmpSec = tmpChild as ElementSection;
                        if (allowedDefaultSelectionReset(tmpSec.Mandatory, tmpSec.DefaultSelect))
                        {
                            if (nChildrenLeftToKeepSelected > 0)
                                nChildrenLeftToKeepSelected--;
                            else
                                tmpSec.DefaultSelect = false;
                        }
                    }
                    if (tmpChild is ElementTBReference)
                    {
                        ElementTBReference tmpTb = tmpChild as ElementTBReference;
                        if (allowedDefaultSelectionReset(tmpTb.Mandatory, tmpTb.DefaultSelect))
                        {
                            if (nChildrenLeftToKeepSelected > 0)
                                nChildrenLeftToKeepSelected--;
                            else
                                tmpTb.DefaultSelect = false;
                        }
                    }
                    if (tmpChild is ElementGroup)
                    {
                        ElementGroup tmpGrp = tmpChild as ElementGroup;
                        if (allowedDefaultSelectionReset(tmpGrp.Mandatory, tmpGrp.DefaultSelect))
                        {
                            if (nChildrenLeftToKeepSelected > 0)
                                nChildrenLeftToKeepSelected--;
                            else
                                tmpGrp.DefaultSelect = false;
                        }
                    }
                }
                // A minDefaultSelected of zero or less clears every optional default and returns
                // true here.
                if (nChildrenLeftToKeepSelected <= 0)
                    return true;
            }
            // Reached when too few were kept or there are no children. The fallback gets the
            // original count, not the remainder, and counts already-selected and mandatory
            // children toward it.
            return SetDefaultSelectedChildren(minDefaultSelected);
        }

        /// <summary>
        /// Sets DefaultSelect on the first nChildrenToSelect children of the three kinds, in list
        /// order, whether they are mandatory or already selected; other kinds are skipped and not
        /// counted. Example: [View, Section, Group] with 1 wanted skips View, selects Section and
        /// returns true. Returns false if the children run out first, or if there are none and the
        /// count is positive.
        /// </summary>
        public bool SetDefaultSelectedChildren(int nChildrenToSelect)
        {
            if (Children != null)
            {
                foreach (ElementBase tmpChild in Children)
                {
                    if (nChildrenToSelect <= 0)
                        return true;
                    if (tmpChild is ElementSection)
                    {
                        ElementSection tmpSec = tmpChild as ElementSection;
                        if (!tmpSec.DefaultSelect)
                            tmpSec.DefaultSelect = true;
                        nChildrenToSelect--;
                    }
                    if (tmpChild is ElementTBReference)
                    {
                        ElementTBReference tmpTb = tmpChild as ElementTBReference;
                        if (!tmpTb.DefaultSelect)
                            tmpTb.DefaultSelect = true;
                        nChildrenToSelect--;
                    }
                    if (tmpChild is ElementGroup)
                    {
                        ElementGroup tmpGrp = tmpChild as ElementGroup;
                        if (!tmpGrp.DefaultSelect)
                            tmpGrp.DefaultSelect = true;
                        nChildrenToSelect--;
                    }
                }
            }
            return (nChildrenToSelect <= 0);
        }

        /// <summary>
        /// Clears DefaultSelect on every optional child of the three kinds; mandatory children keep
        /// theirs.
        /// </summary>
        public void resetDefaultSelect()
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
                    if (tmpChild is ElementTBReference)
                    {
                        ElementTBReference tmpTb = tmpChild as ElementTBReference;
                        if (!tmpTb.Mandatory)
                        {
                            if (tmpTb.DefaultSelect)
                                tmpTb.DefaultSelect = false;
                        }
                    }
                    if (tmpChild is ElementGroup)
                    {
                        ElementGroup tmpGrp = tmpChild as ElementGroup;
                        if (!tmpGrp.Mandatory)
                        {
                            if (tmpGrp.DefaultSelect)
                                tmpGrp.DefaultSelect = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks direct children only, so a view nested deeper gives false.
        /// </summary>
        public bool ContainsView()
        {
            if (Children != null)
            {
                foreach (ElementBase tmpChild in Children)
                {
                    if (tmpChild is ElementView)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

	}
}
