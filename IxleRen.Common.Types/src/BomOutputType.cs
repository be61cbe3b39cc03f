/*
 * Three output modes numbered 1 to 3, so the default value 0 matches no member.
 */
namespace IxleRen.Common.Types {
    
    
    public enum BomOutputType {
        
        Separate = 1,
        
        Combined = 2,
        PDF = 3,
    }
}
