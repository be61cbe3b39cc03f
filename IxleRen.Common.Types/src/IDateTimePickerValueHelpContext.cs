/*
 * Date-time picker value help, reached through IManualVariableContext.DateTimePicker, holding a
 * custom format string and a date-time format string.
 */
namespace IxleRen.Common.Types
{
    #region partial definitions
    #endregion

    #region explicit interface definitions

    public interface IDateTimePickerValueHelpContext
    {
        #region Properties
        string CustomFormat { get; set; }

        string DateTimeFormat { get; set; }
        #endregion
    }
    #endregion

    #region old interface definitions
    #endregion
}
