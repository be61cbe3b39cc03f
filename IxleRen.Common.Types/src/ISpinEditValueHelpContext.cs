using DecimalProper = System.Decimal;
using DecimalerWorkaround = System.Decimal;


namespace IxleRen.Common.Types
{
    #region partial definitions
    #endregion

    #region explicit interface definitions

    /// <summary>
    /// Bounds and step are decimal, so a step such as 0.1 adds exactly: ten steps from 0 reach 1.0,
    /// which double arithmetic would not guarantee. DecimalPlaces is a plain int count.
    /// </summary>
    public interface ISpinEditValueHelpContext
    {
        #region Properties
        /// <summary>
        /// Set or get the number of decimal digits.
        /// </summary>
        /// <value>The number of decimal digits.</value>
        /// <returns>The current number of decimal digits.</returns>
        int DecimalPlaces { get; set; }

        /// <summary>
        /// Set or get the increment rate of the spin edit.
        /// </summary>
        /// <value>The new increment value.</value>
        /// <returns>The current increment value.</returns>
        decimal Increment { get; set; }

        /// <summary>
        /// Set or get the upper bound value of the spin edit.
        /// </summary>
        /// <value>The new upper bound value.</value>
        /// <returns>The current upper bound value.</returns>
        decimal Maximum { get; set; }

        /// <summary>
        /// Set or get the lower bound value of the spin edit.
        /// </summary>
        /// <value>The new lower bound value.</value>
        /// <returns>The current lower bound value.</returns>
        decimal Minimum { get; set; }
        #endregion
    }
    #endregion

    #region old interface definitions

    #endregion
}
