namespace IxleRen.Common.Types
{
    /// <summary>
    /// Defines the interface for the the Script function library DocumentComposition
    /// </summary>
    public interface IDocumentComposition
    {
        /// <summary>
        /// Set or Get the working directory.
        /// </summary>
        
        string WorkDirectory { get; set; }


        /// <summary>
        /// Set or Get the destination directory.
        /// </summary>
        
        string DestinationDirectory { get; set; }


        /// <summary>
        /// Does all the editor stuff for a request that is stored in requestXml.
        /// </summary>
        /// <param name="requestXml">Serialized XmlDocument with the request as a string.</param>
        
        void ProcessRequest(string requestXml);

    }
}
