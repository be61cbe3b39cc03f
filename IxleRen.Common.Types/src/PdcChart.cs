using System.Windows.Forms.DataVisualization.Charting;
using System.Xml;
using System.Xml.Serialization;
using C = System.Windows.Forms.DataVisualization.Charting;
using M = System.Web.UI.DataVisualization.Charting;

namespace IxleRen.Common.Types {
  /// <summary>
  /// Represents a chart control in UI and a serialized version of the chart as strings.
  /// </summary>
  [XmlRoot(ElementName="pdcchart")]
  public class PdcChart {
    /// <summary>
    /// Defaults applied by the parameterless constructor that XmlSerializer also uses. Values in
    /// the XML replace them.
    /// </summary>
    private float _dpiDefault = 300;
    private string _versionDefault = "1.0";

    private M.Chart _webUiChart;
    private XmlElement _chartDef;

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="PdcChart"/> class. 
    /// </summary>
    public PdcChart() {
      Version = _versionDefault;
      Xdpi = _dpiDefault;
      Ydpi = _dpiDefault;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdcChart"/> class with a given windows.chart .
    /// </summary>
    /// <param name="winChart"></param>
    public PdcChart(C.Chart winChart)
      : this() {
      // Rejects null before conversion. The this() call has already set the defaults.
      if (winChart == null) {
        throw new System.ArgumentNullException("winChart");
      }

      InitializeWebUiChart(winChart);
    }
    #endregion

    #region Public Properties
    [XmlAttribute("version")]
    public string Version { get; set; }

    [XmlAttribute("xdpi")]
    public float Xdpi { get; set; }

    [XmlAttribute("ydpi")]
    public float Ydpi { get; set; }

    /// <summary>
    /// Gets or sets the ASP.NET chart content as XML string.
    /// </summary>
    /// <value>
    /// The chart XML.
    /// </value>
    [XmlElement("mschart")]
    public System.Xml.XmlElement ChartDef {
      get {
        // Reserializing on every get means XmlSerializer writes the current web chart, not a stale
        // element. With no chart, no element is written.
        string chartXml = GetWebUiChartXmlAsString();
        if (string.IsNullOrEmpty(chartXml)) {
          return null;
        }
        var doc = new System.Xml.XmlDocument();
        doc.LoadXml(chartXml);
        _chartDef = doc.DocumentElement;
        return _chartDef;
      }
      set {
        // A null value leaves the previous web chart in place.
        _chartDef = value;
        if (_chartDef != null) {
          // The web chart is rebuilt from the element's XML, so the stored element and the chart
          // stay in step on deserialization.
          _webUiChart = GetWebUiChartFromXml(_chartDef.OuterXml);
        } 
      }
    }

    /// <summary>
    /// Gets or sets the ASP.NET chart.
    /// </summary>
    /// <value>
    /// The web chart.
    /// </value>
    [XmlIgnore]
    public M.Chart WebChart {
      get {
        return _webUiChart;
      }
    }

    /// <summary>
    /// Gets the name of the XML root element for this type.
    /// </summary>
    /// <value>
    /// The name of the XML root element.
    /// </value>
    [XmlIgnore]
    public static string XmlRootElementName {
      get {
        string rootName = typeof(PdcChart).Name;
        // Reads the name from the attribute so it cannot drift from the XmlRoot above, giving
        // "pdcchart". It falls back to the class name.
        object[] attributes = typeof(PdcChart).GetCustomAttributes(typeof(XmlRootAttribute), true);
        if (attributes.Length != 0) {
          XmlRootAttribute rootAttribute = attributes[0] as XmlRootAttribute;
          if (rootAttribute != null) {
            rootName = rootAttribute.ElementName;
          }
        }

        return rootName;
      }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Gets the Web-UI chart content as XML string
    /// </summary>
    /// <returns>
    /// Web-Chart content as XML string.
    /// </returns>
    public string GetWebUiChartXmlAsString() {
      string chartXml = string.Empty;
      // Returns an empty string when there is no chart.
      if (_webUiChart != null) {
        // Saves all content. Unknown attributes are ignored so that XML from the desktop chart
        // still loads.
        _webUiChart.Serializer.Content = M.SerializationContents.All;
        _webUiChart.Serializer.IsUnknownAttributeIgnored = true;

        // The declaration is omitted so the fragment can be embedded as an element.
        var xmlOptions = new XmlWriterSettings { OmitXmlDeclaration = true };
        var stringBuilder = new System.Text.StringBuilder();
        using (var writer = XmlWriter.Create(stringBuilder, xmlOptions)) {
          _webUiChart.Serializer.Save(writer);
          writer.Flush();
          // Read inside the using block, after the writer has flushed everything to the builder.
          chartXml = stringBuilder.ToString();
        }
      }
      return chartXml;
    }

    /// <summary>
    /// creates a new instance with XML content
    /// </summary>
    /// <param name="xmlString"></param>
    /// <returns></returns>
    public static PdcChart CreateInstance(string xmlString) {
      return IxleRen.Common.Utils.XmlSerializerUtils.DeserializeFromString<PdcChart>(xmlString);
    }

    /// <summary>
    /// Serializes the current instance to its XML string representation
    /// </summary>
    /// <returns></returns>
    public string SerializeToString() {
      return SerializeToString(false);
    }

    /// <summary>
    /// Serializes the current instance to its XML string representation
    /// </summary>
    /// <param name="indentElements">
    /// Determines if the serialized XML elements 
    /// should be indented. Indentation makes it
    /// more readable. 
    /// </param>
    /// <returns></returns>
    public string SerializeToString(bool indentElements) {
      var xmlOptions = new XmlWriterSettings { OmitXmlDeclaration = true, Indent = indentElements };
      return IxleRen.Common.Utils.XmlSerializerUtils.SerializeToString<PdcChart>(this, xmlOptions);
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Desktop to web conversion goes through the chart serializer's shared XML format in memory.
    /// The position must be rewound before loading.
    /// </summary>
    private void InitializeWebUiChart(C.Chart winChart) {
      using (var stream = new System.IO.MemoryStream()) {
        winChart.Serializer.Content = SerializationContents.All;
        winChart.Serializer.Save(stream);

        stream.Seek(0, System.IO.SeekOrigin.Begin);
        _webUiChart = new M.Chart();
        // Set before Load so that properties only the desktop chart knows do not make the load
        // fail.
        _webUiChart.Serializer.IsUnknownAttributeIgnored = true;
        _webUiChart.Serializer.Load(stream);

        stream.Close();
      }
    }

    private M.Chart GetWebUiChartFromXml(string chartXml) {
      var newChart = new M.Chart();
      newChart.Serializer.IsUnknownAttributeIgnored = true;
      // Null or empty XML gives an empty chart rather than an exception.
      if (!string.IsNullOrEmpty(chartXml)) {
        using (XmlReader reader = XmlReader.Create(new System.IO.StringReader(chartXml))) {
          newChart.Serializer.Load(reader);
        }
      }
      return newChart;
    }
    #endregion
  }
}
