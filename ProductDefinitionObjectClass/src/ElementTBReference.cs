using System;

namespace ProductDefinitionObjectClass
{
	/// <summary>
	/// Summary description for ElementTBReference.
	/// </summary>
	[Serializable()]
	public class ElementTBReference : ElementBase
	{
		/// <summary>
		/// This element's own question text. Its Name is the text block reference instead.
		/// </summary>
		private string questiontext = "";		// Texten som skall presenteras för användaren som frågan till valet
        private string textblockReference = "";
        private string textblockReferenceId = "";
        private string textblockReferenceGid = "";
        private string textblockReferencePath = "";
		private bool mandatory = true;		// om förincheckat
        private string textblockID = "";
        private bool defaultSelect = false;
        private bool editable = false;
        private int errorState = 0;
        private SelectionObject repairSuggestion = null;
        private bool rich = false;

		/// <summary>
		/// Only the reference is set here. TBID, which is the ItemID, stays empty until it is
		/// assigned, for example by AssignNewID.
		/// </summary>
		public ElementTBReference(string preference)
		{
			textblockReference = preference;
		}

        public override string Name
        {
            get
            {
                if (textblockReference == null)
                    return "";
                else
                    return textblockReference;
            }
        }

        public override int ElementVersion
        {
            get { return 1; }
        }

        public override string ItemID
        {
            get { return textblockID; }
        }

		/// <summary>
		/// Texten som skall presenteras för användaren som frågan till valet
		/// </summary>
		public string QuestionText
		{
			set{ questiontext = value;}
			get { return questiontext; }
		}

		public string TextblockReference
		{
			set{ textblockReference = value;}
			get { return textblockReference;}
		}
        /// <summary>
        /// TBID is this element's own item id. It is separate from TextblockReferenceId, which
        /// identifies the referenced text block.
        /// </summary>
        public string TBID
        {
            set { textblockID = value; }
            get { return textblockID; }
        }
        public string TextblockReferenceGid
        {
            set{ textblockReferenceGid = value;}
            get { return textblockReferenceGid; }
        }
        public string TextblockReferenceId
        {
            set{ textblockReferenceId = value;}
            get { return textblockReferenceId; }
        }
        public string TextblockReferencePath
        {
            set{ textblockReferencePath = value;}
            get { return textblockReferencePath; }
        }

		/// <summary>
		/// Huruvida frågan måste besvaras eller ej (ex Dra vagnen till höger? Ja, Nej)
		/// </summary>
		public bool Mandatory
		{
			set{ mandatory = value;}
			get { return mandatory; }
		}

        /// <summary>
        /// Huruvida frågan skall väljas som default i en grupp med endast en ifylld selection.
        /// </summary>
        public bool DefaultSelect
        {
            set { defaultSelect = value; }
            get { return defaultSelect; }
        }

        /// <summary>
        /// Huruvida frågans text skall vara editerbar vid innehållshanteringen.
        /// </summary>
        public bool Editable
        {
            set { editable = value; }
            get { return editable; }
        }

        public int ErrorState
        {
            set { errorState = value; }
            get { return errorState; }
        }

        /// <summary>
        /// A candidate used to replace a broken reference. Nothing in this class applies it.
        /// </summary>
        public SelectionObject RepairSuggestion
        {
            set { repairSuggestion = value; }
            get { return repairSuggestion; }
        }

        public bool Rich
        {
            set { rich = value; }
            get { return rich; }
        }
	}
}
