/*
 * A group of elements that holds show conditions and toggle conditions, each condition usually
 * pointing at a question. IsValid checks that every toggle condition's question comes before the
 * group in depth-first order, using ElementBase.IsPositionedBefore, and stores the result in each
 * condition's Valid flag for DisplayText. ElementBase.checkToggle and changeToggle look only at
 * groups with GroupDynamicShow or GroupDynamicHide set, and changeToggle sets HasWarning when it
 * replaces an operator.
 */
using System;
using System.Collections.Generic;

namespace FormObjectClass
{
	/// <summary>
	/// ElementGroup.
	/// </summary>
	[Serializable]
	public class ElementGroup : ElementBase
	{
		private StringWithFields groupTitle = new StringWithFields();	//<group><title>	
		private bool groupShowConditional;			// <group><condition show="value(.*)">
		public List<Condition> ShowConditions;		//e.g. question no. 10 = yes
		private bool groupExpandable;					// <group><toggle expandable="(.*)">
		private bool groupExpanded;					// <group><toggle expand="(.*)">
		private bool groupDynamicShow;				// <group><toggle setting = "show">
		private bool groupDynamicHide;				// <group<toggle setting = "hide">
		private bool groupDynamicCondShow = true;
		private bool groupDynamicCondAnd = true;
		private bool groupDynamicToggleShow = true;
		private bool groupDynamicToggleAnd = true;
		/// <summary>
		/// updateReferencedID rewrites the ToggleId of these conditions when a referenced ID
		/// changes.
		/// </summary>
		public List<Condition> ToggleConditions;     //e.g. question no. 10 = yes
		
		private bool hasWarning;
		private string groupID;
		private bool wasValid = true;
		private bool generatedID;
		/// <summary>
		/// Constructor for ElementGroup.
		/// </summary>
		public ElementGroup(StringWithFields ptitle)
		{
			// ptitle may be null, and Name then returns an empty value.
			groupTitle = ptitle;			
			ShowConditions = new List<Condition>();
			ToggleConditions = new List<Condition>();
		}

		/// <summary>
		/// Removes this group from the referenced-by list of each toggle condition's question.
		/// </summary>
		~ElementGroup()
		{
			// Cleanup references in questions
			foreach (Condition c in ToggleConditions)
			{ 
				c.removeQuestionReference();
			}
		}

		
		#region Properties
		/// <summary>
		/// Public accessor for title (text) for object.
		/// </summary>
		public override StringWithFields Name
		{
			get
			{
				if (groupTitle == null)
					return new StringWithFields();
				return groupTitle;
			}
		}

		public override int ElementVersion { get { return 1; } }


		public override string ID
		{
			get { return groupID; }
			set { groupID = value; }
		}

		/// <summary>
		/// Public accessor for the group id.
		/// </summary>
		public string GroupID 
		{
			get { return groupID; }
			set { groupID = value; }
		}

		public bool GeneratedID 
		{
			get { return generatedID; }
			set { generatedID = value; }
		}

		public StringWithFields GroupTitle 
		{
			get { return groupTitle; }
			set { groupTitle = value; }
		}

		/// <summary>
		/// Public mutator to set whether or not group can be expanded. 
		/// </summary>
		public bool GroupExpandable
		{
			get { return groupExpandable; }
			set { groupExpandable = value; }
		}

		public bool GroupExpanded
		{
			get { return groupExpanded; }
			set { groupExpanded = value; }
		}

		public bool GroupDynamicShow
		{
			get { return groupDynamicShow; }
			set { groupDynamicShow = value; }
		}

		public bool GroupDynamicHide
		{
			get { return groupDynamicHide; }
			set { groupDynamicHide = value; }
		}

		public bool IsValid
		{
			get
			{
				var val = true;
				// With no toggle conditions the group is valid, and no Valid flag is touched.
				if (ToggleConditions.Count == 0)
					return true;
				foreach(Condition condition in ToggleConditions)
				{
					// Sets Valid on every condition. Example: question at "0.2", group at "0.3"
					// gives true; question "0.3.1" inside group "0.3" gives false. A null question
					// makes Position throw inside IsPositionedBefore, which returns false.
					condition.Valid = ElementBase.IsPositionedBefore(condition.QuestionValue, this);
					// Valid is already assigned above, so each condition is evaluated even after
					// one fails.
					val = val && condition.Valid; 
				}
				return val;
			}
		}
		
		public bool WasValid 
		{
			get { return wasValid; }
			set { wasValid = value; }
		}

		/// <summary>
		/// changeToggle sets this when it swaps a condition's operator.
		/// </summary>
		public bool HasWarning
		{
			get { return hasWarning; }
			set { hasWarning = value; }
		}

		public bool GroupShowConditional
		{
			get { return groupShowConditional; }
			set { groupShowConditional = value; }
		}

		public bool GroupDynamicCondShow
		{
			get { return groupDynamicCondShow; }
			set { groupDynamicCondShow = value; }
		}

		public bool GroupDynamicCondAnd
		{
			get { return groupDynamicCondAnd; }
			set { groupDynamicCondAnd = value; }
		}

		public bool GroupDynamicToggleAnd
		{
			get { return groupDynamicToggleAnd; }
			set { groupDynamicToggleAnd = value; }
		}
		#endregion

	}
}
