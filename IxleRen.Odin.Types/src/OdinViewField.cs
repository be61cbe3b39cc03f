using System.Xml.Serialization;

namespace IxleRen.Odin.Types
{
    /// <summary>
    /// Describe the Field as per Odin's view configuration.
    /// </summary>
    public class OdinViewField
    {
        private string fName;
        /// <summary>
        /// Read from the "colsize" attribute; when the attribute is absent it stays 0.
        /// </summary>
        private int fColumnSize;
        private string fColumnTitle;
        /// <summary>
        /// When "colvisible" is absent this stays false, so the column is hidden.
        /// </summary>
        private bool fIsColumnVisible;

        /// <summary>
        /// Name of Field.
        /// </summary>
        [XmlAttribute("name")]
        public string Name
        {
            get { return fName; }
            set { fName = value; }
        }

        /// <summary>
        /// Preferred ColumnSize (can be changed by user).
        /// </summary>
        [XmlAttribute("colsize")]
        public int ColumnSize
        {
            get { return fColumnSize; }
            set { fColumnSize = value; }
        }

        /// <summary>
        /// Description of a Field.
        /// </summary>
        [XmlAttribute("coltitle")]
        public string ColumnTitle
        {
            get { return fColumnTitle; }
            set { fColumnTitle = value; }
        }

        /// <summary>
        /// Indicate if column is visible.
        /// </summary>
        [XmlAttribute("colvisible")]
        public bool IsColumnVisible
        {
            get { return fIsColumnVisible; }
            set { fIsColumnVisible = value; }
        }
    }
}
