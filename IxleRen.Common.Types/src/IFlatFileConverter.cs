namespace IxleRen.Common.Types {
    
    
    /// <summary>
    /// FlatFileConverter  ist ein Tool um XML-Dateien zu erzeugen.<para/>
    /// Als Eingabe können Dateien mit flachem Layout oder auch MultiXML-Dateien<para/>
    /// verwendet werden.
    /// </summary>
    public interface IFlatFileConverter {
        
        /// <summary>
        /// Verzeichnis in dem die XMLs landen sollen.
        /// </summary>
        string OutputDirectory { get; set; }
        
        /// <summary>
        /// FlatFileConfiguration - XML-Dokument.
        /// </summary>
        string Configuration { get; set; }
        
        /// <summary>
        /// Name der Konfiguration.
        /// </summary>
        string ConfigurationName { get; set; }
        
        /// <summary>
        /// Comp initialisieren.
        /// </summary>
        void Init();
        
        /// <summary>
        /// Reports whether Init has run. Configuration holds the XML document and ConfigurationName
        /// its name. GenerateXsd and Run both take file paths.
        /// </summary>
        bool IsInitialized { get; }
        
        /// <summary>
        /// XSD-Datei erzeugen.
        /// </summary>
        void GenerateXsd(string fileName);
        
        /// <summary>
        /// Konvertierung.
        /// </summary>
        void Run(string inputFile);
    }
}
