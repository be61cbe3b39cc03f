namespace IxleRen.Common.Types {
    
    /// <summary>
    /// The select methods choose which DIs a conversion covers. SelectByStackId takes a long,
    /// matching IConversionSelectBy.StackId. Run and ConvertStack start the same process and both
    /// return a string; new callers use Run.
    /// </summary>
    public interface IConversion {
        
        /// <summary>
        /// Selects a DI by its stack number.
        /// </summary>
        void SelectByStackId(long stackId);
        
        /// <summary>
        /// Selects all DIs of a particular printer by its name.
        /// </summary>
        void SelectByOutsourcingPrinterName(string printerName);
        
        /// <summary>
        /// Selects all DIs of a particular printer by its repository OId.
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
        /// Runs the conversion process.
        /// </summary>
        string Run();
        
        /// <summary>
        /// Runs the conversion process.
        /// Obsolete, use Run, insted.
        /// </summary>
        string ConvertStack();
    }
}
