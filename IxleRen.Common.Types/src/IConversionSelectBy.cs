/*
 * Read-only criteria that mirror the IConversion selections, holding the printer and channel as
 * OIds even where IConversion selects by name.
 */
namespace IxleRen.Common.Types {
    
    
    public interface IConversionSelectBy {
        
        long StackId { get; }
        
        string PrinterOId { get; }
        
        string ChannelOId { get; }
        
        string OrganisationalMetadataKey { get; }
        
        string OrganisationalMetadataValue { get; }
    }
}
