namespace IxleRen.Common.Types
{
    /// <summary>
    /// Print timing; Unknown = 0 is the default.
    /// </summary>
    public enum OdinPrintTime
    {
        Unknown,

        /// <summary>
        ///     Drucken so schnell wie möglich.
        /// </summary>
        Direct,

        /// <summary>
        ///     Drucken in einem Zeitfenster, zu dem der Stapel von Ausgangsdrucker geschoben wird.
        /// </summary>
        Shifted,

        /// <summary>
        ///     Drucken in einem globalen Zeitfenster.
        /// </summary>
        Local
    }
}
