namespace IxleRen.Common.Types {
    
    
    /// <summary>
    /// Interface containing the specific functions required from the V5-object
    /// </summary>
    public interface IRegistration {
        
        /// <summary>
        /// Gets the directory for request to read
        /// </summary>
        /// <value><b>String</b>: Returns the directory for reading the request files.</value>
        string RequestDirectory { get; }
        
        /// <summary>
        /// Gets the directory for request on error
        /// </summary>
        /// <value><b>String</b>: Returns the directory for moving the request files.</value>
        string ErrorDirectory { get; }
        
        /// <summary>
        /// Executes the registration program
        /// </summary>
        /// <returns>
        /// <b>Boolean</b>: Gibt True zurück, wenn die Batch-Datei erfolgreich ausgeführt
        /// werden konnte,  andernfalls wird False zurückgegeben.
        /// </returns>
        bool RegisterRequest();
    }
}
