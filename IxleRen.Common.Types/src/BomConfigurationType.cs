/*
 * Names the kinds of configuration entry, with None as 0 and the five real kinds numbered 1 to 5
 * in order.
 */
namespace IxleRen.Common.Types {
    
    
    public enum BomConfigurationType {
        
        None = 0,
        
        OrganisationalMetadata = 1,
        
        ApplicationStep = 2,
        
        ContactConfiguration = 3,
        
        CommunicationStep = 4,
        
        CorrespondenceConfiguration = 5,
    }
}
