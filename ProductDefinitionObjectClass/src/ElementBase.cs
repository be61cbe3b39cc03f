/*
 * Forms the base of the product definition tree. Each element keeps its parent, the root
 * ElementProductDefinition, an ordered child list and a list of display conditions. The tree edits
 * (appendChild, insertChild, moveChild, remove, moveElement) keep the parent and root links in
 * step with the child lists. AssignParent rebuilds those links over a whole subtree; both are
 * NonSerialized and come back null when a tree is deserialized. Level, Position and
 * IsPositionedBefore work out location from the parent chain. RepairConditions, HasConditionErrors
 * and UsedStatusAndConditionFields work over ConditionList and the answer field.
 */
using System;
using System.Collections.Generic;

namespace ProductDefinitionObjectClass
{
	/// <summary>
	/// Summary description for ElementBase.
	/// </summary>
    [Serializable()]
    public abstract class ElementBase
	{
        /// <summary>
        /// Not serialized, so after deserialization this field and myProdDef are null until
        /// AssignParent is called on the root.
        /// </summary>
        [NonSerialized()]
        protected ElementBase myParent;
        [NonSerialized()]
        protected ElementProductDefinition myProdDef;
        /// <summary>
        /// Order is meaningful: Index, Position and IsPositionedBefore all read an element's place
        /// in this list.
        /// </summary>
        protected List<ElementBase> myChildren;

        private bool usecondition;
        private bool conditionAnd = true;
        private int showhide;
        public List<Condition> ConditionList;

        private string answerField;
        private String answerFieldId;
        private bool hasAnswerFieldErrors = false; //Pekar på att någon adress i Answer inte är OK (just nu givna)

        public Dictionary<String, String> availableFieldsForCond = new Dictionary<string, string>();
        public Dictionary<String, String> availableFieldsSF = new Dictionary<string, string>();

        /// <summary>
        /// Constructor
        /// </summary>
		protected ElementBase()
		{
            myChildren = new List<ElementBase>();
            ConditionList = new List<Condition>();
        }

        /// <summary>
        /// Each call returns a fresh GUID in the 36-character hyphenated form.
        /// </summary>
        public string generateNewID()
        {
            return Guid.NewGuid().ToString();
        }


        #region statics

        public static ElementBase copyElement(ElementBase pSourceElement, ElementBase pTargetElement, int pIndex)
        {
            return null;
        }

        #endregion statics

        public abstract string Name { get;}

        public abstract int ElementVersion { get; }

        public abstract string ItemID { get;}

        
        /// <summary>
        /// AssignParent
        /// </summary>
        /// <param name="parent">parent.</param>
        public void AssignParent(ElementBase parent)
        {
            // A null parent makes this element a root: myProdDef becomes this element if it is an
            // ElementProductDefinition, otherwise null. Given a parent, the root is inherited from
            // it. The recursion below passes it on to every descendant, so one call on the root
            // relinks the whole tree.
            myParent = parent;
            if (parent != null)
                myProdDef = parent.myProdDef;
            else
                myProdDef = this as ElementProductDefinition;
            foreach (ElementBase tmpChild in myChildren)
            {
                tmpChild.AssignParent(this);
            }
        }

        /// <summary>
        /// Gives this element and every descendant a fresh GUID in the ID property of its kind.
        /// Kinds not listed here, such as ElementRepeatingGrp, keep their own ID, but their
        /// children are still renewed.
        /// </summary>
        public void AssignNewID()
        {
            if (this is ElementGroup)
                ((ElementGroup)this).GroupID = generateNewID();
            else if (this is ElementProductDefinition)
                ((ElementProductDefinition)this).CWID = generateNewID();
            else if (this is ElementSection)
                ((ElementSection)this).SectionID = generateNewID();
            else if (this is ElementTBReference)
                ((ElementTBReference)this).TBID = generateNewID();
            else if (this is ElementView)
                ((ElementView)this).VID = generateNewID();
            foreach (ElementBase tmpChild in myChildren)
            {
                tmpChild.AssignNewID();
            }
        }


        #region move element statics

        /// <summary>
        /// With the same parent, moveChild reorders inside one list, so pIndex counts positions
        /// after the element has been taken out. Example: with [A,B,C], moving A to index 2 gives
        /// [B,C] and then [B,C,A]. With a different parent, the element is detached and insertChild
        /// sets its new parent and root; insertChild also clamps pIndex to 0..Count.
        /// </summary>
        public static void moveElement(ElementBase pSourceElement, ElementBase pTargetElement, int pIndex)
        {
            if (pTargetElement == pSourceElement.Parent)
                pTargetElement.moveChild(pSourceElement, pIndex);
            else
            {
                pSourceElement.remove();
                pTargetElement.insertChild(pSourceElement, pIndex);
            }
        }

        #endregion move element statics

        #region child handling


        /// <summary>
        /// appendChild Description
        /// </summary>
        /// <param name="pChild">pChild</param>
        public void appendChild(ElementBase pChild)
        {
            // Parent and root are set before the child is added. Any exception ends the call with
            // nothing reported to the caller.
            try
            {
                pChild.myParent = this;
                pChild.myProdDef = this.myProdDef;
                myChildren.Add(pChild);
            }
            catch (Exception e1)
            {
            }
        }

        /// <summary>
        /// moveChild Description
        /// </summary>
        /// <param name="pChild">pChild</param>
        /// <param name="pIndex">pIndex</param>
        public void moveChild(ElementBase pChild, int pIndex)
        {
            try
            {
                removeChild(pChild);
                insertChild(pChild, pIndex);
            }
            catch (Exception e1)
            {
            }
        }

        /// <summary>
        /// insertChild Description
        /// </summary>
        /// <param name="pChild">pChild</param>
        /// <param name="pIndex">pIndex</param>
        public void insertChild(ElementBase pChild, int pIndex)
        {
            try
            {
                // Out-of-range indexes are clamped, not rejected: with 3 children, pIndex 7
                // becomes 3 (append) and -2 becomes 0.
                if (pIndex > myChildren.Count)
                    pIndex = myChildren.Count;
                if (pIndex < 0)
                    pIndex = 0;
                pChild.myParent = this;
                pChild.myProdDef = this.myProdDef;
                myChildren.Insert(pIndex, pChild);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// removeChild Description
        /// </summary>
        /// <param name="pIndex">pIndex</param>
        public void removeChild(int pIndex)
        {
            try
            {
                // An index outside 0..Count-1 makes RemoveAt throw; the catch leaves the list
                // unchanged.
                myChildren.RemoveAt(pIndex);
            }
            catch (Exception e1)
            {
            }
        }


        /// <summary>
        /// removeChild 
        /// </summary>
        /// <param name="pChild">pChild</param>
        public void removeChild(ElementBase pChild)
        {
            try
            {
                // List.Remove compares with Equals and removes only the first match; a child that
                // is not in the list leaves it unchanged.
                myChildren.Remove(pChild);
            }
            catch (Exception e1)
            {
            }
        }

        /// <summary>
        /// remove Description
        /// </summary>
        public void remove()
        {
            try
            {
                // For a root, myParent is null, so the call throws, the catch takes over and
                // nothing changes.
                myParent.removeChild(this);
                myParent = null;
            }
            catch (Exception e1)
            {
            }
        }

        public void removeAllChildren()
        {
            try
            {
                myChildren.Clear();
            }
            catch (Exception e1)
            {
            }
        }

        #endregion child handling

        #region properties

        /// <summary>
        /// Level 
        /// </summary>
        public int Level
        {
            // Counts the steps up to the root: the root is 0, its child 1, a grandchild 2.
            get
            {
                if (myParent != null)
                {
                    return myParent.Level + 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        public int SectionDepth
        {
            get
            {
                // An ElementSection counts itself as depth 1; any other element starts at 0 and
                // gains depth only through section descendants.
                int currentDepth;
                if (this is ElementSection)
                    currentDepth = 1;
                else
                    currentDepth = 0;
                return GetSectionDepth(currentDepth);
            }
        }

        /// <summary>
        /// A leaf group of type Section counts as one more level. Sections below add a level,
        /// Section-type groups pass their current depth on unchanged, and all other children count
        /// as 0. With children, the largest depth found among them, and never less than the
        /// current depth, is returned.
        /// </summary>
        private int GetSectionDepth(int pCurrentDepth)
        {
            if (myChildren.Count == 0)
            {
                ElementGroup grp = this as ElementGroup;
                if ((grp != null) && (grp.grpType == ElementGroup.GroupType.Section))
                    return (pCurrentDepth + 1);
                else
                    return pCurrentDepth;
            }
            int recursDepth = pCurrentDepth;
            foreach (ElementBase tmpChild in myChildren)
            {
                int childrensDepth = 0;
                // Children that are neither sections nor Section-type groups give 0, so they
                // cannot raise the result and their subtrees are not searched. Example: an
                // ElementSection whose only child is a Section-type group with no children starts
                // at 1. The child call returns 1+1 = 2, so SectionDepth is 2.
                if (tmpChild is ElementSection)
                    childrensDepth = tmpChild.GetSectionDepth(pCurrentDepth + 1);
                else if ((tmpChild is ElementGroup) && (((ElementGroup)tmpChild).grpType == ElementGroup.GroupType.Section))
                    childrensDepth = tmpChild.GetSectionDepth(pCurrentDepth);
                if (childrensDepth > recursDepth)
                    recursDepth = childrensDepth;
            }
            return recursDepth;
        }

        /// <summary>
        /// Parent
        /// </summary>
        public ElementBase Parent
        {
            get
            {
                return myParent;
            }
        }


        /// <summary>
        /// Children container of ElementBase type elements.
        /// </summary>
        public ElementBase[] Children
        {
            get
            {
                try
                {
                    // Returns null, not an empty array, when there are no children, so callers
                    // must check for null. A non-empty result is a fresh array: changing it does
                    // not change the tree.
                    if (myChildren.Count == 0)
                        return null;

                    ElementBase[] localChildren = new ElementBase[myChildren.Count];

                    for (int i = 0; i < myChildren.Count; i++)
                    {
                        localChildren[i] = myChildren[i];
                    }
                    return localChildren;
                }
                catch (Exception e1)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Index
        /// </summary>
        public int Index
        {
            get
            {
                try
                {
                    // IndexOf gives -1 when this element is not in the parent's list; a null
                    // parent throws, and the catch also gives -1.
                    return myParent.myChildren.IndexOf(this);
                }
                catch (Exception e1)
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Position
        /// </summary>
        public string Position
        {
            get
            {
                try
                {
                    // The root is "0" and each level appends its index. Example: the third child
                    // of the root's first child is "0.0.2".
                    if (myParent != null)
                        return myParent.Position + "." + Index.ToString();
                    else
                        return "0";
                }
                catch (Exception e1)
                {
                    return "";
                }
            }
        }

        ///ElementA is before ElementB in tree structure. Assumes that both elements are present in tree
        ///sortorder is depth first (most important is position of parent, second most important is index within parent)
        public static bool IsPositionedBefore(ElementBase elementOne, ElementBase elementTwo)
        {
            try
            {
                // Compares Position strings number by number, so "0.10" sorts after "0.9", which a
                // plain string compare would not do. When one path is a prefix of the other, the
                // shorter one (the ancestor) comes first: "0.1" is before "0.1.0". Equal
                // positions, and any segment that fails to parse (for example an empty Position),
                // give false.
                string strPosA = elementOne.Position;
                string strPosB = elementTwo.Position;

                string[] aPos = strPosA.Split(new char[] { '.' });
                string[] bPos = strPosB.Split(new char[] { '.' });

                int ctr = 0;
                while (ctr < aPos.Length && ctr < bPos.Length)
                {
                    int numA = int.Parse(aPos[ctr]);
                    int numB = int.Parse(bPos[ctr]);

                    if (numA == numB)
                        ctr++;
                    else
                    {
                        if (numA < numB)
                            return true;
                        else
                            return false;
                    }
                }
                return aPos.Length < bPos.Length;
            }
            catch (Exception e1)
            {
                return false;
            }
        }

        public bool UseCondition
        {
            set { usecondition = value; }
            get { return usecondition; }
        }

        public int ShowHide
        {
            set { showhide = value; }
            get { return showhide; }
        }

        public bool ConditionAnd
        {
            set { conditionAnd = value; }
            get { return conditionAnd; }
        }

        /// <summary>
        /// True when any condition has a flagged operand, or when UseCondition is on but the list
        /// is empty. An empty list with UseCondition off is not an error.
        /// </summary>
        public bool HasConditionErrors()
        {
            foreach (Condition tmpCond in ConditionList)
            {
                if ((tmpCond.ErrorField1) || (tmpCond.ErrorField2))
                    return true;
            }

            return ((UseCondition) && (ConditionList.Count == 0));
        }

        public bool HasAnswerFieldErrors
        {
            set { hasAnswerFieldErrors = value; }
            get { return hasAnswerFieldErrors; }
        }

        #endregion properties

        /// <summary>
        /// For each flagged operand that has a suggestion, appends one copy of repmsg to repstr
        /// with $1 and $2 replaced by the old operand's Name and Path and $3 and $4 by the
        /// suggestion's. It then moves the suggestion into the operand and clears the flag and the
        /// suggestion. Example: repmsg "$1 -&gt; $3; " with old Name "A" and suggestion Name "B"
        /// adds "A -&gt; B; ". Returns false if any flagged operand had no suggestion; those stay
        /// flagged while the others are still repaired.
        /// </summary>
        public bool RepairConditions(ref string repstr, string repmsg)
        {
            bool result = true;
            foreach (Condition tmpCond in ConditionList)
            {
                if (tmpCond.ErrorField1)
                {
                    if (tmpCond.RepairSuggestion1 != null)
                    {
                        repstr = repstr + repmsg.Replace("$1", tmpCond.Operand1.Name).Replace("$2", tmpCond.Operand1.Path).Replace("$3", tmpCond.RepairSuggestion1.Name).Replace("$4", tmpCond.RepairSuggestion1.Path);
                        tmpCond.Operand1 = tmpCond.RepairSuggestion1;
                        tmpCond.RepairSuggestion1 = null;
                        tmpCond.ErrorField1 = false;
                    }
                    else
                        result = false;
                }
                if (tmpCond.ErrorField2)
                {
                    if (tmpCond.RepairSuggestion2 != null)
                    {
                        repstr = repstr + repmsg.Replace("$1", tmpCond.Operand2.Name).Replace("$2", tmpCond.Operand2.Path).Replace("$3", tmpCond.RepairSuggestion2.Name).Replace("$4", tmpCond.RepairSuggestion2.Path);
                        tmpCond.Operand2 = tmpCond.RepairSuggestion2;
                        tmpCond.RepairSuggestion2 = null;
                        tmpCond.ErrorField2 = false;
                    }
                    else
                        result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Appends ids to usedFields as a semicolon-separated list, adding the separator only once
        /// the string is non-empty. Example: starting from "", an Operand1 id "x" and AnswerFieldId
        /// "y" give "x;y". Operands count only while UseCondition is set, and Operand2 only when
        /// ValueField is 1. The answer field counts whenever its text is non-empty, and what is
        /// added is AnswerFieldId, not the text. usedFields must not be null, since Equals is
        /// called on it.
        /// </summary>
        public void UsedStatusAndConditionFields(ref string usedFields)
        {
            if (usecondition)
            {
                foreach (Condition tmpCond in ConditionList)
                {
                    if (tmpCond.Operand1 != null)
                        usedFields += (usedFields.Equals(string.Empty) ? tmpCond.Operand1.Id : (";" + tmpCond.Operand1.Id));
                    if ((tmpCond.ValueField == 1) && (tmpCond.Operand2 != null))
                        usedFields += (usedFields.Equals(string.Empty) ? tmpCond.Operand2.Id : (";" + tmpCond.Operand2.Id));
                }
            }

            if ((answerField != null) && (!answerField.Equals(string.Empty)))
                usedFields += (usedFields.Equals(string.Empty) ? answerFieldId : (";" + answerFieldId));
        }

        public string AnswerField
        {
            set { answerField = value; }
            get { return answerField; }
        }

        public String AnswerFieldId
        {
            set { answerFieldId = value; }
            get { return answerFieldId; }
        }

    }
}
