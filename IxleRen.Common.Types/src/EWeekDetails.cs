/*
 * Week positions in a month, First to Last as 0 to 4, with INITIALIZE_NONE as -1.
 */
namespace IxleRen.Common.Types {
    
    
    public enum EWeekDetails {
        
        First = 0,
        
        Second = 1,
        
        Third = 2,
        
        Fourth = 3,
        
        Last = 4,
        INITIALIZE_NONE = -1,
    }
}
