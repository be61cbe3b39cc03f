namespace IxleRen.Common.Types {
    
    
    /// <summary>
    /// Methods to be used in Stacking config script.
    /// </summary>
    public interface IStacking {
        
        /// <summary>
        /// Selects a DI by its ID.
        /// </summary>
        void SelectByEnvelopeId(long envelopeId);
        
        /// <summary>
        /// Selects all DIs with a particular price calsses by its name.
        /// </summary>
        void SelectByPostageName(string postageName);
        
        /// <summary>
        /// Selects all DIs of a particular printer by its OId.
        /// </summary>
        void SelectByOutsourcingPrinterOId(string printerOId);
        
        /// <summary>
        /// Selects all DIs of a particular channel by its name.
        /// </summary>
        void SelectByChannelName(string channelName);

        /// <summary>
        /// Selects all DIs that match the key value combination.
        /// </summary>
        void SelectByOrganisationalMetadata(string key, string value);

        /// <summary>
        /// Selects at most a particular number of DIs.
        /// </summary>
        void SelectAtMost(int limit);
        
        /// <summary>
        /// SortByXPath sorts by the value the XPath selects. SortByXPathDesc sorts the other way.
        /// </summary>
        void SortByXPath(string xpath);
        
        void SortByXPathDesc(string xpath);
        
        /// <summary>
        /// Runs the selection and sorting configured above and returns an int, as IBundling.Run
        /// does.
        /// </summary>
        int Run();
    }
}
