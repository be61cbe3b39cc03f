/*
 * Recurrence operations numbered 0 to 6, each with a second alias name, plus EXECUTE_NONE as -1.
 */
namespace IxleRen.Common.Types {
    
    
    public enum EOperation {
        
        EveryDay = 0,
        
        EveryXDays = 1,
        
        EveryWeek = 2,
        
        EveryXWeeks = 3,
        
        EveryMonth = 4,
        
        EveryXMonths = 5,
        
        CertainMonths = 6,
        /// <summary>
        /// Each alias shares its value with a main member, so ToString on that value may return
        /// either name.
        /// </summary>
        Days = EveryDay,
        DaysInterval = EveryXDays,
        Weeks = EveryWeek,
        WeeksInterval = EveryXWeeks,
        MonthsWeekdayActive = EveryMonth,
        MonthsInterval = EveryXMonths,
        UserMonths = CertainMonths,
        EXECUTE_NONE = -1,
    }
}
