/*
 * Root of the element tree. The constructor sets myForm to the form itself and leaves the parent
 * null, so elements added through appendChild or insertChild take this form, and the root has
 * Level 0 and Position "0". ID and FormID read and write the same field.
 */
using System;
using FormObjectClass;

namespace FormObjectClass
{
	/// <summary>
	/// ElementForm.
	/// </summary>
	[Serializable]
	public class ElementForm : ElementBase
	{
		private StringWithFields formTitle;
		private bool invalid;
		private bool amChanged;
		private string formID;
		private bool generatedID;
		private bool groupState;
		private uint myRepositoryId;

		/// <summary>
		/// Constructor for ElementForm.
		/// </summary>
		public ElementForm(uint pRepId, StringWithFields ptitle)
		{
			myParent = null;
			// Children copy their parent's myForm when inserted, so this self-reference is what
			// reaches the whole tree.
			myForm = this;
			myRepositoryId = pRepId;
			formTitle = ptitle;
		}

		#region Properties
		/// <summary>
		/// Public accessor for title as property.
		/// </summary>
		public override StringWithFields Name
		{
			get
			{
				// A null title yields a new empty value on each read, not a stored one.
				if (formTitle == null)
					return new StringWithFields();
				return formTitle;
			}
		}
		public override int ElementVersion { get { return 1; } }

		public override string ID
		{
			get { return formID; }
			set { formID = value; }
		}
		
		public StringWithFields FormTitle 
		{
			get { return formTitle; }
			set { formTitle = value; }
		}
		
		public bool InValid 
		{
			get { return invalid; }
			set { invalid = value; }
		}
		
		public bool AmChanged 
		{
			get { return amChanged; }
			set { amChanged = value; }
		}
		
		public string FormID
		{
			get { return formID; }
			set { formID = value; }
		}

		public bool GeneratedID 
		{
			get { return generatedID; }
			set { generatedID = value; }
		}

		public bool GroupState
		{
			get { return groupState; }
			set { groupState = value; }
		}
		
		#endregion Properties
	}
}
