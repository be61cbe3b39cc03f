namespace IxleRen.Common.Types
{
    /// <summary>
    /// Stored as short; Abstract = 0 is the default.
    /// </summary>
    public enum ProcessComplexObjectType : short
    {
        Abstract = 0,

        /// <summary>
        ///     If- und Else-Zweig.
        /// </summary>
        IfElseCheck,

        /// <summary>
        ///     Nur If-Zweig (True-Fall).
        /// </summary>
        IfOnlyCheck
    }
}
