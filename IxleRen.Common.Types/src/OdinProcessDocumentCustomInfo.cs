/*
 * Holds one name/value pair that XML serialization writes as a custom element, with the name as
 * its name attribute and the value as element text; XmlSerializer uses the parameterless
 * constructor.
 */
using System;
using System.Xml.Serialization;

namespace IxleRen.Common.Types {
  [Serializable]
  [XmlRoot("custom")]
  public sealed class OdinProcessDocumentCustomInfo {
    [XmlAttribute("name")]
    public string Name {get;set;}

    [XmlText]
    public string Value {get;set;}

    public OdinProcessDocumentCustomInfo() {
    }

    public OdinProcessDocumentCustomInfo(string name, string value)
      : this() {
      this.Name = name;
      this.Value = value;
    }
  }
}
