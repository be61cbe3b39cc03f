using System;
using System.Xml.Serialization;

namespace IxleRen.CCM.Legacy
{
    /// <summary>
    /// This class must be serializable with the XmlSerializer. Its serialized form
    /// will be imported into an "OdinProcessDB" XML document.
    /// As the XmlSerializer requires a default (parameterless) constructor, make sure
    /// to set the required default values in the default constructor.
    /// </summary>
    [Serializable]
    [XmlRoot("doc")]
    public sealed class LegacyOdinProcessDocumentInfo
    {
        /// <summary>
        /// Serialized as a doc element inside a process element's docs list.
        /// </summary>
        [XmlAttribute("doctype")]
        public int DocumentType { get; set; } // Values from OdinDocumentState

        [XmlAttribute("filename")]
        public string FileName { get; set; }

        /// <summary>
        /// Must be written like an XML boolean (true/false)
        /// </summary>
        [XmlAttribute("directprint")]
        public string DirectPrint { get; set; }

        [XmlAttribute("printeroid")]
        public string PrinterOId { get; set; }

        [XmlAttribute("printername")]
        public string PrinterName { get; set; }

        [XmlAttribute("printertype")]
        public int PrinterType { get; set; } // Values from Printertype

        [XmlAttribute("formoid")]
        public string FormOId { get; set; }

        [XmlAttribute("formname")]
        public string FormName { get; set; }

        /// <summary>
        /// Must be written like an XML boolean (true/false)
        /// </summary>
        [XmlAttribute("toarchive")]
        public string ToArchive { get; set; }

        [XmlAttribute("bundleseq")]
        public int BundleSequence { get; set; }

        [XmlAttribute("docname")]
        public string DocumentName { get; set; }

        [XmlAttribute("doctitle")]
        public string DocumentTitle { get; set; }

        [XmlAttribute("docoid")]
        public string DocumentOId { get; set; }

        /// <summary>
        /// Should be read/written using xsd:integer XML representation
        /// </summary>
        [XmlAttribute("copy")]
        public string Copy { get; set; }

        /// <summary>
        /// If this is a calculated total count, this value will be written to a database where the
        /// correctness isn't validated against the copy string.
        /// Therefore, it must be correct and should be calculated
        /// </summary>
        [XmlAttribute("realcopycount")]
        public int RealCopyCount { get; set; }

        /// <summary>
        /// Must be written like an XML boolean (true/false)
        /// </summary>
        [XmlAttribute("sorting")]
        public string Sorting { get; set; }

        /// <summary>
        /// Must be written like an XML boolean (true/false)
        /// </summary>
        [XmlAttribute("grouping")]
        public string Grouping { get; set; }

        /// <summary>
        /// Must be written like an XML boolean (true/false)
        /// </summary>
        [XmlAttribute("tifflayout")]
        public string TiffLayout { get; set; }

        /// <summary>
        /// With IsNullable, a null array is written as an element with xsi:nil rather than being
        /// left out.
        /// </summary>
        [XmlArray("customs", IsNullable = true)]
        [XmlArrayItem("custom", IsNullable = false)]
        public LegacyOdinProcessDocumentCustomInfo[] DocumentCustomAttributes { get; set; }

        public LegacyOdinProcessDocumentInfo()
        {
            // Zero until a real total is calculated; a stored zero is not checked against Copy.
            RealCopyCount = 0;
        }
    }
}
