/*
 * Text box value help, reached through IManualVariableContext.Textbox, holding only an input mask
 * string.
 */
namespace IxleRen.Common.Types
{
    #region partial definitions
    #endregion

    #region explicit interface definitions

    public interface ITextBoxValueHelpContext
    {
        #region Properties
        string InputMask { get; set; }
        #endregion
    }
    #endregion

    #region old interface definitions
    #endregion
}
