namespace IxleRen.Common.Types
{
    /// <summary>
    ///     The type specifies what to do if a print error occurs.
    /// </summary>
    public enum OdinPrintErrorAction
    {
        /// <summary>
        ///     Entire stack print is stopped.
        /// </summary>
        StopStackPrint,

        /// <summary>
        ///     Only the output of the stack to the target printer for the current run is stopped.
        /// </summary>
        StopStackPrintForPrinter,

        // 026's name: the whole stack print stops, every printer of the stack is disabled.
        Ignore = StopStackPrint
    }
}
