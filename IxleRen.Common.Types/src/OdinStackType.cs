namespace IxleRen.Common.Types
{
    /// <summary>
    /// Step values in tens; Abandoned 98 and Finished 99 are the end states.
    /// </summary>
    public enum OdinStackType
    {
        Print = 0,

        /// <summary>
        /// Spacing by ten leaves room between the stages.
        /// </summary>
        PortoOptimization = 10,

        Streaming = 20,

        Convert = 30,

        StreamPrint = 40,

        Archive = 50,

        Distribute = 70,

        /// <summary>
        ///     Entgültig abgebrochen
        /// </summary>
        Abandoned = 98,

        /// <summary>
        /// Successful end.
        /// </summary>
        Finished = 99,

        // The names the Odin data access gives these stack types.
        StreamArchive = Streaming,
        ConversionOfAfp = Convert,
        Distribution = Distribute,
        Local = Finished,
        Unknown = -1,
        // The direct-print stack types of 026's rendition: a testing stack (held, deleted after its
        // hold time) or a holding one, and the generic values that its StackType refuses.
        NormalStackTesting = 1,
        NormalStackHolding = 2,
        Testing = 3,
        Standard = 4,
        True = 5,
        False = 6
    }
}
