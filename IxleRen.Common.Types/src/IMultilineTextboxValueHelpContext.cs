/*
 * Multiline text box value help, reached through IManualVariableContext, holding only a maximum
 * length as a decimal.
 */
using DecimalerWorkaround = System.Decimal;


namespace IxleRen.Common.Types
{
    #region partial definitions
    #endregion

    #region explicit interface definitions

    public interface IMultilineTextboxValueHelpContext
    {
        #region Properties
        decimal MaxLength { get; set; }
        #endregion
    }
    #endregion

    #region old interface definitions
    #endregion
}
