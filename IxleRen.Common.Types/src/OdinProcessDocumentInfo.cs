/*
 * Describes one document of a process as XML. Each scalar property maps to an attribute of a doc
 * element, and DocumentCustomAttributes becomes a nested customs list of custom elements. The
 * class only stores values. XmlSerializer parses the int properties, so a non-numeric value in
 * such an attribute makes deserialization fail, while the string properties keep whatever text the
 * attribute holds.
 */
using System;
using System.Xml.Serialization;

namespace IxleRen.Common.Types {
  [Serializable]
  [XmlRoot("doc")]
  public sealed class OdinProcessDocumentInfo {
    private OdinProcessDocumentCustomInfo[] _documentCustomAttributes;

    [XmlAttribute("doctype")]
    public int DocumentType {get;set;}

	/// <summary>
	/// Kept as raw attribute text; unlike the int-typed attributes, it is not parsed into a number
	/// or flag here.
	/// </summary>
	[XmlAttribute("filename")]
	public string FileName { get; set; }

	[XmlAttribute("directprint")]
	public string DirectPrint { get; set; }

	[XmlAttribute("printeroid")]
	public string PrinterOId { get; set; }

	[XmlAttribute("printername")]
	public string PrinterName { get; set; }

	[XmlAttribute("printertype")]
	public int PrinterType { get; set; }

	[XmlAttribute("formoid")]
	public string FormOId { get; set; }

	[XmlAttribute("formname")]
	public string FormName { get; set; }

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

	[XmlAttribute("copy")]
	public string Copy { get; set; }

	[XmlAttribute("realcopycount")]
	public int RealCopyCount { get; set; }

	[XmlAttribute("sorting")]
	public string Sorting { get; set; }

	[XmlAttribute("grouping")]
	public string Grouping { get; set; }

	[XmlAttribute("tifflayout")]
	public string TiffLayout { get; set; }

	[XmlAttribute("slottypeoid")]
	public string SlotTypeOid { get; set; }

	[XmlAttribute("slottypename")]
	public string SlotTypeName { get; set; }

	[XmlAttribute("overlayfilename")]
	public string OverlayFileName { get; set; }

	[XmlAttribute("overlayoption")]
	public int OverlayOption { get; set; }

	[XmlAttribute("coverletterflag")]
	public int CoverLetterFlag { get; set; }

	[XmlAttribute("outputdeviceoid")]
	public string OutputDeviceOid { get; set; }

	[XmlAttribute("outputdevicename")]
	public string OutputDeviceName { get; set; }

	[XmlAttribute("passthroughfilename")]
	public string PassThroughFileName { get; set; }

    /// <summary>
    /// IsNullable on the array makes a null collection serialize as a customs element marked
    /// xsi:nil instead of being left out.
    /// </summary>
    [XmlArray("customs", IsNullable=true)][XmlArrayItem("custom", IsNullable=false)]
    public OdinProcessDocumentCustomInfo[] DocumentCustomAttributes
    {
      get
      {
        return _documentCustomAttributes;
      }
      set
      {
        _documentCustomAttributes = value;
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OdinProcessDocumentInfo"/> class.
    /// </summary>
    public OdinProcessDocumentInfo() {
      // Zero is also what deserialization leaves when the realcopycount attribute is missing,
      // because XmlSerializer runs this constructor before it applies attributes.
      RealCopyCount = 0;
    }
  }
}
