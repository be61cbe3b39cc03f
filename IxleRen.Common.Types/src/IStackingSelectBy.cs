/*
 * Read-only stacking criteria that match the IStacking Select methods, but hold the channel as an
 * OId rather than a name.
 */
namespace IxleRen.Common.Types {
    
    
    
    public interface IStackingSelectBy {
        
        long EnvelopeId { get; }
        
        string PrinterOId { get; }
        
        string PostageName { get; }
        
        string ChannelOId { get; }
        
        string OrganisationalMetadataKey { get; }
        
        string OrganisationalMetadataValue { get; }
    }
}
