namespace IxleRen.Common.Types
{
    /// <summary>
    /// NoChange = -1 sits outside the stored states and means leaving the state unchanged.
    /// </summary>
    public enum OdinJobState
    {
        NoChange = -1,                // j.ePrintState

        /// <summary>
        ///     ajo is created and can not be converted
        /// </summary>
        Created = 0, // j.ePrintState

        /// <summary>
        ///     ajo is created and can be converted
        /// </summary>
        RenditionCreated = 1, // j.ePrintState

        /// <summary>
        ///     ajo could not be converted or rendition has failed
        /// </summary>
        RenditionFailed = 2, // j.ePrintState

        /// <summary>
        /// Final outcomes follow in order 3 to 5.
        /// </summary>
        Printed = 3, // j.ePrintState

        /// <summary>
        /// Print failed.
        /// </summary>
        PrintFailed = 4, // j.ePrintState

        /// <summary>
        /// Disposed.
        /// </summary>
        Disposed = 5, // j.ePrintState
    }
}
