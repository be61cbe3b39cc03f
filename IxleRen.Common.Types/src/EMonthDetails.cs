/*
 * Month detail modes, where Last equals CertainWeekdaysInMonth and INITIALIZE_NONE is -1.
 */
namespace IxleRen.Common.Types {
    
    
    public enum EMonthDetails {
        
        CertainDaysInMonth = 0,
        
        CertainWeekdaysInMonth = 1,
        Last = CertainWeekdaysInMonth,
        INITIALIZE_NONE = -1,
    }
}
