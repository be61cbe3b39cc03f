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
    [XmlRoot("custom")]
    public sealed class LegacyOdinProcessDocumentCustomInfo
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlText]
        public string Value { get; set; }

        /// <summary>
        /// Required by XmlSerializer; leaves Name and Value null.
        /// </summary>
        public LegacyOdinProcessDocumentCustomInfo() { }

        public LegacyOdinProcessDocumentCustomInfo(string name, string value)
            : this()
        {
            Name = name;
            Value = value;
        }
    }
}
