/*
 * Condition kinds stored as a short, with Complex as 0 and therefore the default.
 */
namespace IxleRen.Common.Types {
    
    
    public enum ConditionType : short {
        
        Complex = 0,
        
        WhenNone = 1,
        
        WhenAny = 2,
        
        WhenAll = 3,
    }
}
