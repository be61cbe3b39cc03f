/*
 * Two print orders, where BundleSequence is 0 and therefore the default.
 */
namespace IxleRen.Common.Types {
    
    
    public enum BundlePrintSequence {
        
        BundleSequence = 0,
        
        OriginalsFirst = 1,
    }
}
