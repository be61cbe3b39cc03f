/*
 * Holds one section's settings as plain settable fields that start at fixed defaults: empty
 * strings, mandatory on, default selection off, error state 0 and no repair suggestion. It
 * overrides three base members, Name, ItemID and ElementVersion, and the override ItemID reads the
 * same field as SectionID.
 */
using System;

namespace ProductDefinitionObjectClass
{
    /// <summary>
    /// A section of the product definition: a titled part that can ask its own question, use its
    /// own form and hold textblocks, groups, lists and further sections.
    /// </summary>
    [Serializable()]
    public class ElementSection : ElementBase
    {
        /// <summary>
        /// This can hold null, from the constructor or the SectionTitle setter. Name turns null
        /// into "", but SectionTitle returns it unchanged.
        /// </summary>
        private string sectionTitle = "";
        private string questiontext = "";
        /// <summary>
        /// A new section starts as mandatory and not preselected, and only the setters below change
        /// either value.
        /// </summary>
        private bool mandatory = true;
        private bool defaultSelect = false;
        /// <summary>
        /// The four form fields start empty and are set independently, so nothing here keeps them
        /// consistent with one another.
        /// </summary>
        private string qform = "";
        private string qformid = "";
        private string qformgid = "";
        private string qformpath = "";
        private string sectionID = "";
        /// <summary>
        /// This stays 0 until ErrorState sets it, and setting it leaves RepairSuggestion untouched,
        /// and the reverse.
        /// </summary>
        private int errorState = 0;
        private SelectionObject repairSuggestion = null;

        /// <summary>
        /// SectionID, the ItemID, stays empty until it is assigned, for example on saving.
        /// </summary>
        public ElementSection(string ptitle)
        {
            sectionTitle = ptitle;
        }

        public override string Name
        {
            // Callers of Name never get null, even when the title was set to null.
            get { return (sectionTitle == null) ? "" : sectionTitle; }
        }

        public override int ElementVersion
        {
            // This is a constant, so every section reports version 1.
            get { return 1; }
        }

        public override string ItemID
        {
            // Assigning SectionID changes this value, because both read sectionID.
            get { return sectionID; }
        }

        public string SectionTitle
        {
            set { sectionTitle = value; }
            get { return sectionTitle; }
        }

        public string QuestionText
        {
            set { questiontext = value; }
            get { return questiontext; }
        }

        public bool Mandatory
        {
            set { mandatory = value; }
            get { return mandatory; }
        }

        public bool DefaultSelect
        {
            set { defaultSelect = value; }
            get { return defaultSelect; }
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

        public string SectionID
        {
            set { sectionID = value; }
            get { return sectionID; }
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
    }
}
