/*
 * Describes the Unitimer component: fifteen timer settings, plus a dedicated editor for the whole
 * component. The settings cover start date and time, week, month and year activity patterns,
 * interval values, duration values, and three enum-typed choices. The static constructor passes
 * the descriptor array straight into CreatePropertyDescriptorCollection without keeping a local,
 * so no editors are attached to individual descriptors here. The implementing class,
 * UniversalTimer, is in this same IxleRen.Common.Foundation assembly. Unlike the other component
 * mappers in this set, it overrides EditorClassName and EditorAssemblyName.
 */
using System;
using System.ComponentModel;
using IxleRen.Common.Types;

namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// Mapper Class for the Unitimer Component.
    /// Contains collection of properties of the Unitimer Component.
    /// </summary>
    public class ComponentUnitimerMapper : AbstractComponentMapper
    {
        /// <summary>
        /// The single collection returned by PropertyCollection for every instance. It is assigned
        /// once, in the static constructor.
        /// </summary>
        private static PropertyDescriptorCollection fPropertyCollection;

        #region properties

        public override IxleRenComponentType IxleRenComponentType
        {
            get { return IxleRenComponentType.UniT; }
        }

        //---------------------------------------------------------------------
        static ComponentUnitimerMapper()
        {
            // Called without the AbstractMapper qualifier used by the other mappers, so it
            // resolves through the inherited members. The fourth flag is false for every Unitimer
            // descriptor, whereas the other component mappers pass true. Numeric defaults are 0
            // except duration_days, which is 1. With the other duration fields at 0, the default
            // duration is therefore one day. The enum settings default to EXECUTE_NONE and
            // INITIALIZE_NONE. The "- 1" written with a space is still the integer -1.
            fPropertyCollection = CreatePropertyDescriptorCollection
                (
                    new IxleRenPropertyDescriptor[]
                    {
                        new IxleRenPropertyDescriptor("startdate", "StartDate", typeof(String), String.Empty, false, true, true, false, SR.UniT_StartDate, SR.Identification, RepositoryTable.None,- 1),
                        new IxleRenPropertyDescriptor("starttime", "StartTime", typeof(String), String.Empty, false, true, true, false, SR.UniT_StartTime, SR.Identification, RepositoryTable.None,- 1),
                        new IxleRenPropertyDescriptor("wa_pattern", "WeekActivityPattern", typeof(String), String.Empty, false, true, true, false, SR.UniT_WeekActivityPattern, SR.Identification, RepositoryTable.None,- 1),
                        new IxleRenPropertyDescriptor("ma_pattern", "MonthActivityPattern", typeof(String), String.Empty, false, true, true, false, SR.UniT_MonthActivityPattern, SR.Identification, RepositoryTable.None,- 1),
                        new IxleRenPropertyDescriptor("ya_pattern", "YearActivityPattern", typeof(String), String.Empty, false, true, true, false, SR.UniT_YearActivityPattern, SR.Identification, RepositoryTable.None,- 1),
                        new IxleRenPropertyDescriptor("ms_interval", "MillisecondsInterval", typeof(Int32), 0, false, true, true, false, SR.UniT_MillisecondsInterval, SR.Identification, RepositoryTable.None,- 1),
                        new IxleRenPropertyDescriptor("day_interval", "DayInterval", typeof(Int32), 0, false, true, true, false, SR.UniT_DayInterval, SR.Identification, RepositoryTable.None,- 1),
                        new IxleRenPropertyDescriptor("week_interval", "WeekInterval", typeof(Int32), 0, false, true, true, false, SR.UniT_WeekInterval, SR.Identification, RepositoryTable.None,- 1),
                        new IxleRenPropertyDescriptor("month_interval", "MonthInterval", typeof(Int32), 0, false, true, true, false, SR.UniT_MonthInterval, SR.Identification, RepositoryTable.None,- 1),
                        new IxleRenPropertyDescriptor("duration_days", "DurationDays", typeof(Int32), 1, false, true, true, false, SR.UniT_DurationDays, SR.Identification, RepositoryTable.None,- 1),
                        new IxleRenPropertyDescriptor("duration_hours", "DurationHours", typeof(Int32), 0, false, true, true, false, SR.UniT_DurationHours, SR.Identification, RepositoryTable.None,- 1),
                        new IxleRenPropertyDescriptor("duration_minutes", "DurationMinutes", typeof(Int32), 0, false, true, true, false, SR.UniT_DurationMinutes, SR.Identification, RepositoryTable.None,- 1),
                        new IxleRenPropertyDescriptor("operation", "Operation", typeof(EOperation), EOperation.EXECUTE_NONE, false, true, true, false, SR.UniT_Operation, SR.Identification, RepositoryTable.None,- 1),
                        new IxleRenPropertyDescriptor("week_details", "WeekDetails", typeof(EWeekDetails), EWeekDetails.INITIALIZE_NONE, false, true, true, false, SR.UniT_WeekDetails, SR.Identification, RepositoryTable.None,- 1),
                        new IxleRenPropertyDescriptor("month_details", "MonthDetails", typeof(EMonthDetails), EMonthDetails.INITIALIZE_NONE, false, true, true, false, SR.UniT_MonthDetails, SR.Identification, RepositoryTable.None,- 1) 
                    },
                    typeof(ComponentUnitimerMapper)
                );
        }
        //---------------------------------------------------------------------
        public override string SimpleName
        {
            get { return "unitimer"; }
        }
        //---------------------------------------------------------------------
        public override string DisplayName
        {
            get { return "Unitimer"; }
        }
        //---------------------------------------------------------------------
        public override string FullClassName
        {
            // The implementing class is in the same assembly as this mapper. It is the only
            // component here whose AssemblyName is not a separate runtime assembly.
            get { return "IxleRen.Common.Foundation.UniversalTimer"; }
        }
        //---------------------------------------------------------------------
        public override string AssemblyName
        {
            get { return "IxleRen.Common.Foundation"; }
        }
        //---------------------------------------------------------------------
        public override string EditorClassName
        {
            // The editor is named by a constant from PropertyEditorConsts.UI, and the next
            // property pairs it with PropertyEditorConsts.AssemblyName. Both must change together.
            get { return PropertyEditorConsts.UI.UniversalTimerEditor; }
        }
        //---------------------------------------------------------------------
        public override string EditorAssemblyName
        {
            get { return PropertyEditorConsts.AssemblyName; }
        }
        //---------------------------------------------------------------------
        public override PropertyDescriptorCollection PropertyCollection
        {
            // No GetAssembliesToReference override is shown here, so this mapper uses the base
            // class's list as it stands.
            get { return fPropertyCollection; }
        }

        #endregion properties

    } // class ComponentUnitimerMapper
} // namespace
