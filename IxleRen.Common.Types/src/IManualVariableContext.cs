/*
 * Gives a manual variable's value help type and one typed settings context for each kind of input
 * control: combo box, date-time picker, multiline text box, spin edit and text box.
 */
namespace IxleRen.Common.Types
{
    #region partial definitions
    #endregion

    #region explicit interface definitions
    
    public interface IManualVariableContext
    {
        #region Properties
        ValueHelpType AssignedValueHelpType { get; }

        IComboboxValueHelpContext Combobox { get; }

        IDateTimePickerValueHelpContext DateTimePicker { get; }

        IMultilineTextboxValueHelpContext MultilineTextbox { get; }

        ISpinEditValueHelpContext SpinEdit { get; }

        ITextBoxValueHelpContext Textbox { get; }
        #endregion
    }
    #endregion

    #region old interface definitions
    #endregion
}
