/*
 * A text element holding one StringWithFields. ID and TextID share one field, and Name returns an
 * empty value when the text is null.
 */
using System;

namespace FormObjectClass
{
	/// <summary>
	/// ElementText.
	/// </summary>
	[Serializable]
	public class ElementText : ElementBase
	{
		private StringWithFields text;
		private string textID;
		/// <summary>
		/// Set by callers; nothing in this class reads it.
		/// </summary>
		private bool generatedID;


		public ElementText(StringWithFields pText)
		{
			text = pText;
		}

		#region Properties
		public override StringWithFields Name
		{
			get
			{
				if (text == null)
					return new StringWithFields();
				return text;
			}
		}

		public override int ElementVersion { get { return 1; } }

		public override string ID
		{
			get { return textID; }
			set { textID = value; }
		}

		public string TextID 
		{
			get { return textID; }
			set { textID = value; }
		}

		public bool GeneratedID 
		{
			get { return generatedID; }
			set { generatedID = value; }
		}

		public StringWithFields Text
		{
			get { return text; }
			set { text = value; }
		}

		#endregion Properties
	}
}
