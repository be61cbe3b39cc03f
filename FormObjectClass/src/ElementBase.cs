using System;
using System.Collections.Generic;

namespace FormObjectClass
{
	/// <summary>
	/// ElementBase.
	/// </summary>
	[Serializable]
	public abstract class ElementBase
	{			
		#region Fields
		/// <summary>
		/// Parent and form links are not serialized; AssignParent must run after deserializing to
		/// rebuild them.
		/// </summary>
		[NonSerialized] protected ElementBase myParent;
		[NonSerialized] protected ElementForm myForm;

		protected List<ElementBase> myChildren;
		/// <summary>
		/// Holds each referencer once; a group whose toggle condition points at this question is
		/// added here.
		/// </summary>
		protected List<ElementBase> myReferencedByElements;
		#endregion Fields

		#region Abstract Properties
		public abstract StringWithFields Name
		{
			get;
		}

		public abstract int ElementVersion
		{
			get;
		}

		public abstract string ID
		{
			get;
			set;
		}
		#endregion Properties

		#region Constructors
		/// <summary>
		/// Constructor for ElementBase.
		/// </summary>
		protected ElementBase()
		{
			myChildren = new List<ElementBase>();
			myReferencedByElements = new List<ElementBase>();
		}

		#endregion Constructors

		#region Methods
		/// <summary>
		/// Copy a whole "branch" from one place to another
		/// </summary>
		/// <param name="pSourceElement">The ElementBase object to copy.</param>
		/// <param name="pTargetElement">The target ElementBase (parent).</param>
		/// <param name="pIndex">The index in the parent.</param>
		/// <returns>The copy.</returns>
		public static ElementBase copyElement(ElementBase pSourceElement, ElementBase pTargetElement, int pIndex)
		{
			return null;
		}

		/// <summary>
		/// Move a whole "branch" from one place to another
		/// </summary>
		/// <param name="pSourceElement">The branch to move.</param>
		/// <param name="pTargetElement">The target parent.</param>
		/// <param name="pIndex">The index at target parent.</param>
		public static void moveElement(ElementBase pSourceElement, ElementBase pTargetElement, int pIndex)
		{
			// Within the same parent the element is moved in place; otherwise it is detached and
			// inserted, and the index is clamped by insertChild.
			if (pTargetElement == pSourceElement.Parent)
			{
				pTargetElement.moveChild(pSourceElement, pIndex);
			}
			else
			{
				pSourceElement.remove();
				pTargetElement.insertChild(pSourceElement, pIndex);
			}
		}

		/// <summary>
		///  Naive insert at end of child list.
		/// </summary>
		/// <param name="pChild"></param>
		public void appendChild(ElementBase pChild)
		{
			// Exceptions are swallowed, so a failed append leaves no sign to the caller.
			try
			{
				pChild.myParent = this;
				pChild.myForm = this.myForm;
				myChildren.Add(pChild);
			}
			catch(Exception ex)
			{
			}
		}

		/// <summary>
		/// The index is applied after removal, so moving an element down by one needs the index of
		/// the slot as it stands once the element is out.
		/// </summary>
		public void moveChild(ElementBase pChild, int pIndex)
		{
			try
			{
				this.removeChild(pChild);
				this.insertChild(pChild, pIndex);
			}
			catch(Exception ex)
			{
			}
		}

		/// <summary>
		/// Basic insert method for child elements.
		/// </summary>
		/// <param name="pChild"></param>
		/// <param name="pIndex"></param>
		public void insertChild(ElementBase pChild, int pIndex)
		{
			try
			{
				// The index is clamped into 0..Count, so out-of-range values insert at the ends
				// rather than throw.
				if (pIndex > myChildren.Count)
					pIndex = myChildren.Count;
				if (pIndex < 0)
					pIndex = 0;
				pChild.myParent = this;
				pChild.myForm = myForm;
				myChildren.Insert(pIndex, pChild);
			}
			catch(Exception ex)
			{
			}
		}

		/// <summary>
		/// Basic remove method for child element.
		/// </summary>
		/// <param name="pIndex"></param>
		public void removeChild(int pIndex)
		{
			try
			{
				myChildren.RemoveAt(pIndex);
			}
			catch(Exception ex)
			{
			}
		}

		public void removeChild(ElementBase pChild)
		{
			try
			{
				myChildren.Remove(pChild);
			}
			catch(Exception ex)
			{
			}
		}

		/// <summary>
		/// Removes this element from its parent.
		/// </summary>
		public void remove()
		{
			// With no parent the exception is swallowed and the element stays as it was.
			try
			{
				myParent.removeChild(this);
				this.myParent = null;
			}
			catch(Exception ex)
			{
			}
		}

		/// <summary>
		/// Removes all children from the list of child elements.
		/// </summary>
		public void removeAllChildren()
		{
			try
			{
				myChildren.Clear();
			}
			catch(Exception ex)
			{
			}
		}

		#endregion Methods

		#region Properties
		public int Level 
		{
			get {
				if (myParent != null)
					return myParent.Level + 1;
				else
					return 0;
			}
		}

		public ElementBase Parent 
		{
			get { return myParent; }
		}

		/// <summary>
		/// Accessor for List of children.
		/// </summary>
		public List<ElementBase> MyChildren 
		{
			get { return myChildren; }
		}

		/// <summary>
		/// Returns a copy, or null rather than an empty array when there are no children.
		/// </summary>
		public ElementBase[] Children
		{
			get
			{
				try
				{
					if (myChildren.Count == 0)
						return null;
				
					ElementBase[] children = new ElementBase[myChildren.Count];
					for	(int idx = 0; idx < myChildren.Count; idx++)
						children[idx] = myChildren[idx];
					return children;
				}
				catch(Exception ex)
				{
					return null;
				}
			}
		}

		public int Index
		{
			get
			{
				try
				{
					// Gives -1 for the root, whose parent is null.
					return this.myParent.myChildren.IndexOf(this);
				}
				catch(Exception ex)
				{
					return -1;
				}
			}
		}

		/// <summary>
		/// A dotted path of child indexes from the root, for example "0.2.1" for the second child
		/// of the third child of the form.
		/// </summary>
		public string Position
		{
			get
			{
				try
				{
					if (this.myParent != null)
						return this.myParent.Position + "." + this.Index;
					else
						return "0";
				}
				catch (Exception ex)
				{
					return "";
				}
			}
		}
		#endregion Properties

		/// <summary>
		/// Predicate for determining the positioning of one element relative to another.
		/// </summary>
		/// <param name="elementOne"></param>
		/// <param name="elementTwo"></param>
		/// <returns></returns>
		public static bool IsPositionedBefore(ElementBase elementOne, ElementBase elementTwo)
		{
			try
			{
				string elementOnePosStr = elementOne.Position;
				string elementTwoPosStr = elementTwo.Position;
				string[] onePosArray = elementOnePosStr.Split('.');
				string[] twoPosArray = elementTwoPosStr.Split('.');
				int i = 0;
				while(i < onePosArray.Length && i < twoPosArray.Length)
				{
					int onePosPart = Int32.Parse(onePosArray[i]);
					int twoPosPart = Int32.Parse(twoPosArray[i]);
					if (onePosPart != twoPosPart)
					{
						if (onePosPart < twoPosPart)
							return true; // one before two
						else
							return false; // two before one
					}
					else
					{
						i++; // until different or end of one or two
					}
				}
				// Either the paths match or one is a prefix of the other; in depth-first order an
				// element comes before its descendants.
				return onePosArray.Length < twoPosArray.Length;
			}
			catch(Exception ex)
			{
				return false; // error, ignore -> false
			}
		}

		/// <summary>
		/// Retrieve list of select named child questions.
		/// </summary>
		/// <returns>True on success.</returns>
		public bool RetrieveSelectNamedQuestions(ref Dictionary<string, ElementQuestion> pTargetQuestionsList, ElementBase pSkipElement)
		{
			try
			{
				if (pTargetQuestionsList == null)
					return false;
				foreach(ElementBase child in myChildren)
				{
					if (child is ElementQuestion)
					{
						ElementQuestion question = child as ElementQuestion;
						if (question != null && question.QuestionID != null && question.QuestionID != "" && question.QuestionType != ElementQuestion.QuestionTypes.DateQuestion &&  question.QuestionType != ElementQuestion.QuestionTypes.TimeQuestion &&   question.QuestionType != ElementQuestion.QuestionTypes.TextBlockQuestion && question.QuestionType != ElementQuestion.QuestionTypes.AdvancedTextQuestion)
						{
							if(question.QuestionType != ElementQuestion.QuestionTypes.ChoiceQuestion || question.Answers != null)
							{
								if(question.QuestionType != ElementQuestion.QuestionTypes.ChoiceQuestion || !question.Order)
								{
									// Dictionary.Add throws on a duplicate ID; the catch turns
									// that into false, leaving the list partly filled.
									pTargetQuestionsList.Add(question.QuestionID, question);
								}
							}
						}
					}
					if ((child is ElementGroup) || (child is ElementForm))
					{
						// The skip check tests this element, not the child, so the children of
						// pSkipElement are not searched.
						if (!this.Equals(pSkipElement))
						if (!child.RetrieveSelectNamedQuestions(ref pTargetQuestionsList, pSkipElement))
							return false;
					}
				}
				return true;
			}
			catch(Exception ex)
			{
				return false;
			}
		}

		/// <summary>
		/// Like RetrieveSelectNamedQuestions but takes every question with a non-empty ID; a
		/// duplicate ID makes it return false.
		/// </summary>
		public bool RetrieveNamedQuestions(ref Dictionary<string, ElementQuestion> pTargetQuestionsList, ElementBase pSkipElement)
		{
			try
			{
				if (pTargetQuestionsList == null)
					return false;
				foreach(ElementBase child in myChildren)
				{
					if (child is ElementQuestion)
					{
						ElementQuestion question = child as ElementQuestion;
						if (question != null && question.QuestionID != null && question.QuestionID != "")
							pTargetQuestionsList.Add(question.QuestionID, question);
					}
					if ((child is ElementGroup) || (child is ElementForm))
					{
						if (!this.Equals(pSkipElement))
							if (!child.RetrieveNamedQuestions(ref pTargetQuestionsList, pSkipElement))
								return false;
					}
				}
				return true;
			}
			catch(Exception ex)
			{
				return false;
			}
		}

		/// <summary>
		/// Generate a guid as an ID.
		/// </summary>
		/// <returns>The guid.</returns>
		public string generateNewID()
		{
			return System.Guid.NewGuid().ToString();
		}

		/// <summary>
		/// Only conditions on groups directly below this element are updated; deeper groups are not
		/// visited.
		/// </summary>
		public void updateReferencedID(string previousID, string newID)
		{
			foreach(ElementBase child in myChildren)
			{
				if (child is ElementGroup)
				{
					var groupChild = child as ElementGroup;
					if (groupChild.ToggleConditions.Count > 0)
						foreach(Condition condition in groupChild.ToggleConditions)
							if (condition.ToggleId.Equals(previousID))
								condition.ToggleId = newID;
				}
			}
		}

		
		/// <summary>
		/// Rejects a switch to multiselect when any nested dynamic group already tests this
		/// question with IN.
		/// </summary>
		private bool checkToggleChildren(ElementBase element, string questionID, bool multiselect)
		{
			if (element is ElementGroup)
			{
				var group = element as ElementGroup;
				if (group.GroupDynamicShow || group.GroupDynamicHide)
				{
					if (group.ToggleConditions.Count > 0)
					{
						foreach (Condition c in group.ToggleConditions)
							if (((c.QuestionValue as ElementQuestion).QuestionID.Equals(questionID)) && (c.GroupToggleOperator.OpType == GroupToggleOperatorTypes.IN))// schon vorhandenes IN und multiselect
							{
								if (multiselect)
									return false; // cannot be changed to multiselect
							}
					}
				}
				if (element.Children != null)
				{
					foreach (ElementBase child in element.Children)
					{
						if (!checkToggleChildren(child, questionID, multiselect))
							return false;  // not ok
					}
				}
			}
			return true; // ok
		}

		public bool checkToggle(string questionID, bool multiselect)
		{
			foreach(ElementBase child in myChildren)
			{
				if (!checkToggleChildren(child, questionID, multiselect))
					return false;  // not ok
			}
			return true;
		}

		/// <summary>
		/// Switches EQUAL to the new operator when moving to multiselect, or CONTAINS when moving
		/// to single select, and marks the group with a warning.
		/// </summary>
		private void changeToggleChildren(ElementBase element, string questionID, bool multiselect, GroupToggleOperator newOperator)
		{
			if (element is ElementGroup)
			{
				var group = element as ElementGroup;
				if (group.GroupDynamicShow || group.GroupDynamicHide)
				{
					if (group.ToggleConditions.Count > 0)
					{
						foreach (Condition c in group.ToggleConditions)
							if ((c.QuestionValue as ElementQuestion).QuestionID.Equals(questionID))
								if ((((c.GroupToggleOperator.OpType == GroupToggleOperatorTypes.CONTAINS) && (!multiselect))) || (((c.GroupToggleOperator.OpType == GroupToggleOperatorTypes.EQUAL)) && (multiselect))) // schon vorhandenes EQUAL zu multiselect, oder vormhandenes CONTAINS zu singleselect
								{
									c.GroupToggleOperator = newOperator;
									group.HasWarning = true;
								}
					}
				}

				if (element.Children != null)
				{
					foreach (ElementBase child in element.Children)
					{
						changeToggleChildren(child, questionID, multiselect, newOperator);
					}
				}
			}
		}

		public void changeToggle(string questionID, bool multiselect, GroupToggleOperator newOperator)
		{
			foreach(ElementBase child in myChildren)
			{
				changeToggleChildren(child, questionID, multiselect, newOperator);
			}
		}

		/// <summary>
		/// Text output; empty by default.
		/// </summary>
		/// <returns>string</returns>
		public override string ToString()
		{
			return string.Empty;
		}

		public void AddReferencedBy(ElementBase referencer)
		{
			if (! myReferencedByElements.Contains(referencer))
				myReferencedByElements.Add(referencer);
		}

		public void RemoveReferencedBy(ElementBase referencer)
		{
			if (myReferencedByElements.Contains(referencer))
				myReferencedByElements.Remove(referencer);
		}
		
		protected bool IsReferencedBy(ElementBase referencer)
		{
			return myReferencedByElements.Contains(referencer);
		}

		public bool IsReferenced()
		{
			return myReferencedByElements.Count > 0;
		}

		public ElementBase[] ReferencedByArray
		{
			get
			{
				if (myReferencedByElements.Count == 0)
					return null;
				return myReferencedByElements.ToArray();
			}
		}


		/// <summary>
		/// Sets parent and form from the root down; call it on the root after loading, since these
		/// links are not serialized.
		/// </summary>
		public void AssignParent(ElementBase parent)
		{
			this.myParent = parent;
			this.myForm = (parent != null) ? parent.myForm : this as ElementForm;
			foreach(ElementBase child in myChildren)
			{
				child.AssignParent(this);
			}	
		}

		// Check id uniqueness, regenerate if necessary and remeber ur changes
		public void RestoreIDUniqueness(Dictionary<string, ElementQuestion> listOfChangedIDs)
		{
			if (this is ElementQuestion) 
			{
				string uniqueId = generateNewUniqueIDIfNotUnique();
				if (((ElementQuestion)this).QuestionID != uniqueId)
				{
					// A later question with the same old ID replaces the earlier entry.
					listOfChangedIDs[((ElementQuestion)this).QuestionID] = this as ElementQuestion;
					((ElementQuestion)this).QuestionID = uniqueId;
					((ElementQuestion)this).GeneratedID = true;
				}
			}

			foreach(ElementBase child in myChildren)
			{
				child.RestoreIDUniqueness(listOfChangedIDs);  // recursion
			}	
		}

		/// <summary>
		/// Tries up to 2001 fresh GUIDs; if all collide the old ID is kept. myForm must be set, or
		/// this throws.
		/// </summary>
		private string generateNewUniqueIDIfNotUnique()
		{
			const int C_MAX_TRIES = 2000;
			Dictionary<string, ElementQuestion> questionslist = new Dictionary<string, ElementQuestion>();
			this.myForm.RetrieveNamedQuestions(ref questionslist, null);
			// The ID is trimmed for lookup but the untrimmed ID is the one returned.
			ElementQuestion holder;
			if (questionslist.TryGetValue(this.ID.Trim(), out holder) && !ReferenceEquals(holder, this))
			{
				string newID = myForm.generateNewID();
				bool unique = false;
				int i = 0;
				while(!(unique = (!questionslist.ContainsKey(newID.Trim()))) && (i < C_MAX_TRIES))
				{
					newID = myForm.generateNewID();
					i++;
				}
				if (unique)
					return newID;
			}
			return this.ID;
		}
	}
}
