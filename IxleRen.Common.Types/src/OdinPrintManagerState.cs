namespace IxleRen.Common.Types
{
    /// <summary>
    /// Wait = 1 follows Unknown implicitly.
    /// </summary>
    public enum OdinPrintManagerState
    {
        /// <summary>
        ///     Command not recognized, no connection to the print server
        /// </summary>
        Unknown = 0,

        /// <summary>
        ///     'Wartet auf...', 'Konvertiert', 'Deletion Verzögerung', 'In Zustellung'.
        /// </summary>
        Wait,

        /// <summary>
        ///     Print is in progress, set back and release are not allowed.
        /// </summary>
        Printing,

        /// <summary>
        ///     No envelopes found to print
        /// </summary>
        Eof,

        /// <summary>
        ///     The stack has an error.
        /// </summary>
        Error,

        // The manager is disabled and takes no more jobs.
        Closed
    }
}
