namespace IxleRen.Common.Types {
    
    
    /// <summary>
    /// Interface containing the specific functions required from the V5-object
    /// </summary>
    public interface IRegistrationDeprecated {
        
        /// <summary>
        /// Gets the directory for trace files
        /// </summary>
        /// <value><b>String</b>: Returns the trace directory.</value>
        string TraceDirectory { get; }
        
        /// <summary>
        /// Executes the registration program
        /// </summary>
        /// <returns>
        /// <b>Boolean</b>: Gibt True zurück, wenn die Batch-Datei erfolgreich ausgeführt
        /// werden konnte,  andernfalls wird False zurückgegeben.
        /// </returns>
        bool RegisterFile();
    }
}
