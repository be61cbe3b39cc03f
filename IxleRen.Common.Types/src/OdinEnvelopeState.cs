namespace IxleRen.Common.Types
{
    /// <summary>
    /// Values jump from 1 to 11, so they are not dense.
    /// </summary>
    public enum OdinEnvelopeState
    {
        Created = 0,

        /// <summary>
        /// Intermediate state.
        /// </summary>
        AfterDVFrei = 1, // Die Briefhülle ist in einem weiteren Zustand angekommen.

        /// <summary>
        /// States 11 to 13 bracket the actual print.
        /// </summary>
        Printing = 11, // Zeitpunkt kurz vor dem eigentlichen Druck.

        SuccesfullyPrinted = 12, // Zeitpunkt, kurz nach dem erfolgreichen Druck.

        PrintingFailed = 13, // Zeitpunkt, kurz nachdem der Ausgabeweg gemeldet hat,
        // dass der Druck gescheitert ist.

        Abandoned = 14,

        // The status 019's bundling gives a new envelope, which stacking selects (status 0).
        Printed = Created
    }
}
