/*
 * Rules for selections in a group, with Unknown as 0 and And as 4.
 */
namespace IxleRen.Common.Types {
    
    
    public enum GroupFunction {
        
        Unknown = 0,
        
        MaximumOneSelectionAllowed = 1,
        
        ExactOneSelectionAllowed = 2,
        
        MinimumOneSelectionRequired = 3,
        And = 4,
    }
}
