/*
 * Read-only selection criteria that match the IBundling Select methods, except that the channel is
 * held as an OId while IBundling selects by channel name.
 */
namespace IxleRen.Common.Types {
    
    
    public interface IBundlingSelectBy {
        
        long PrintCommunicationId { get; }
        
        string RequestReference { get; }
        
        string CorrespondenceReference { get; }
        
        string CommunicationLabel { get; }
        
        string ChannelOId { get; }
        
        string OrganisationalMetadataKey { get; }
        
        string OrganisationalMetadataValue { get; }
    }
}
