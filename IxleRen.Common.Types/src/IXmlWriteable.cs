using System.Xml;

namespace IxleRen.Common.Types
{
    /// <summary>
    ///     Geteilte zwischen Studio- und RuntimeObjekten.
    /// </summary>
    public interface IXmlWriteable
    {
        /// <summary>
        ///     Schreibt Ausgabedaten für ein Objekt
        ///     in den XmlWriter.
        /// </summary>
        /// <param name="writer">Writer.</param>
        void WriteObjectStartToXml(XmlWriter writer);

        /// <summary>
        ///     Schreibt Ausgabedaten für ein Objekt
        ///     in den XmlWriter.
        /// </summary>
        /// <param name="writer">Der XmlWriter der die Ausgabe schreibt.</param>
        void WriteObjectAttributesToXml(XmlWriter writer);

        /// <summary>
        /// Schreibt einen Inner-Text
        /// </summary>
        /// <param name="writer">Der XmlWriter der die Ausgabe schreibt.</param>
        void WriteObjectValueToXml( XmlWriter writer, string value );

        /// <summary>
        ///     Schreibt Ausgabedaten für ein Objekt
        ///     in den XmlWriter.
        /// </summary>
        /// <param name="writer">Der XmlWriter der die Ausgabe schreibt.</param>
        void WriteObjectValueToXml(XmlWriter writer);

        /// <summary>
        ///     Schreibt Ausgabedaten für ein Objekt
        ///     in den XmlWriter, schließt das Element.
        /// </summary>
        /// <param name="writer">Der XmlWriter der die Ausgabe schreibt.</param>
        void WriteObjectEndToXml(XmlWriter writer);
    }
}
