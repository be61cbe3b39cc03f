namespace IxleRen.Common.Types {
    
    /// <summary>
    /// FlatFileConverter  ist ein Tool um XML-Dateien zu erzeugen.<para/>
    /// Als Eingabe können Dateien mit flachem Layout oder auch MultiXML-Dateien<para/>
    /// verwendet werden.
    /// </summary>
    public interface IFlatFileConverterContext {
        
        /// <summary>
        /// Soll für Debugzwecke die erzeugte Umwandlung in eine Datei geschrieben
        /// werden???
        /// </summary>
        bool SaveXmlToFile { get; set; }
        
        /// <summary>
        /// Der Inhalt der Datei als XML
        /// </summary>
        string XmlContent { get; }
        
        /// <summary>
        /// XML-Datei mit einem oder mehreren Nachrichtenkörpern?
        /// </summary>
        bool IsMultiXml { get; }
        
        /// <summary>
        /// Pfad zum Tag &lt;JOB&gt; im XML-Dokument
        /// </summary>
        string JobElementPath { get; }
        
        /// <summary>
        /// Gibt den Namen der zu benutzenden Konfiguration zurück.
        /// </summary>
        string ConfigurationName { get; }
    }
}
