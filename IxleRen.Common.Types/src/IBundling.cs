/*
 * Bundling settings for scripts: each Select, Group, Sort and Set method takes one criterion or
 * option and returns nothing, ClearConfiguration takes no arguments, AddChannelCoverLetter takes a
 * flag for singletons, and Run returns an int.
 */
namespace IxleRen.Common.Types {
    
    
    public interface IBundling {
        
        void ClearConfiguration();
        
        void SelectByPrintCommunicationId(long printCommunicationId);
        
        void SelectByRequestReference(string reference);
        
        void SelectByCorrespondenceReference(string reference);
        
        void SelectByCommunicationLabel(string label);
        
        void SelectByChannelName(string channelName);
        
        void SelectByOrganisationalMetadata(string key, string value);
        
        void SelectAtMost(int limit);
        
        void GroupByXPath(string xpath);
        
        void SortByXPath(string xpath);
        
        /// <summary>
        /// The descending counterpart of SortByXPath; both take an XPath expression as the sort
        /// key.
        /// </summary>
        void SortByXPathDesc(string xpath);
        
        void SetOutsourcingPrinterOId(string printerOId);

        void SetPostageDefinitionOId(string postageOId);

        void AddChannelCoverLetter(bool alsoForSingletons);
        
        int Run();
    }
}
