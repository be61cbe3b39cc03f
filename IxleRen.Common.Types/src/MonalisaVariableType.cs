namespace IxleRen.Common.Types
{
    /// <summary>
    /// Value type of a variable; Unknown = 0 is documented as the smallest value.
    /// </summary>
    public enum MonalisaVariableType
    {
        /// <summary>
        /// unknown variable value, smallest possible type value!
        /// </summary>
        MVUnknown = 0,

        /// <summary>
        /// Text variable value
        /// </summary>
        MVString = 1,

        /// <summary>
        /// integer variable value
        /// </summary>
        MVInteger = 2,

        /// <summary>
        /// big integer variable value
        /// </summary>
        MVBigInteger = 3,

        /// <summary>
        /// double variable value
        /// </summary>
        MVDouble = 4,

        /// <summary>
        /// boolean variable value
        /// </summary>
        MVBoolean = 5,

        /// <summary>
        /// complex variable value
        /// </summary>
        MVComplexType = 6
    }
}
