namespace IxleRen.Common.Types
{
    /// <summary>
    /// The order is not by severity: Warning = 0 comes before Error.
    /// </summary>
    public enum OdinTraceLevel
    {
        /// <summary>
        ///     nicht alle Funktionen ausführbar
        /// </summary>
        Warning,

        /// <summary>
        ///     keine Funktionen ausführbar
        /// </summary>
        Error,

        /// <summary>
        /// Info follows Error.
        /// </summary>
        Info,

        /// <summary>
        /// Verbose is the last value.
        /// </summary>
        Verbose,
        Errors = Error,
        Off = -1
    }
}
