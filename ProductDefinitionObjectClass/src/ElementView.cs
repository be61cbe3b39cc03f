/*
 * Represents a view node in the definition tree. It holds the view's title, path and two source
 * identifiers, a separate element id, a filter string, the Mandatory, DefaultSelect and Editable
 * flags, an error state and a repair suggestion. ElementGroup.ContainsView looks for it, while the
 * group's default-selection helpers pass over it.
 */
using System;

namespace ProductDefinitionObjectClass
{
    [Serializable()]
    public class ElementView : ElementBase
    {
        /// <summary>
        /// Starts false, unlike in ElementGroup and ElementTBReference, so a new view is optional.
        /// </summary>
        private bool mandatory;		// om förincheckat
        private bool defaultSelect = false;
        private bool editable = false;
        private int errorState = 0;
        private SelectionObject repairSuggestion = null;

        private string viewTitle = "";
        private string viewGid = "";
        private string viewId = "";
        private string viewPath = "";
        /// <summary>
        /// viewID, exposed as VID and ItemID and renewed by AssignNewID, is a different field from
        /// viewId, exposed as ViewId; the two names differ only in letter case.
        /// </summary>
        private string viewID = "";

        private string filter = "";

        public ElementView(string pview)
        {
            viewTitle = pview;
        }

        public override string Name
        {
            get
            {
                // A null title gives an empty Name instead of null.
                if (viewTitle == null)
                    return "";
                else
                    return viewTitle;
            }
        }

        public override int ElementVersion
        {
            get { return 1; }
        }

        public override string ItemID
        {
            get { return viewID; }
        }

        public string ViewTitle
        {
            set { viewTitle = value; }
            get { return viewTitle; }
        }

        public string VID
        {
            set { viewID = value; }
            get { return viewID; }
        }
        public string ViewId
        {
            set { viewId = value; }
            get { return viewId; }
        }
        public string ViewGid
        {
            set { viewGid = value; }
            get { return viewGid; }
        }
        public string ViewPath
        {
            set { viewPath = value; }
            get { return viewPath; }
        }

        /// <summary>
        /// Huruvida frågan måste besvaras eller ej (ex Dra vagnen till höger? Ja, Nej)
        /// </summary>
        public bool Mandatory
        {
            set { mandatory = value; }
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

        public SelectionObject RepairSuggestion
        {
            set { repairSuggestion = value; }
            get { return repairSuggestion; }
        }

        public string Filter
        {
            set { filter = value; }
            get { return filter; }
        }
    }
}
