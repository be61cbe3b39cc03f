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

        // The names the Odin data access gives these states; the bundling select takes
        // processes and jobs whose rendition is ready (019 sets PrintReady).
        Processing = RenditionCreated,
        Aborted = Disposed,
        OdinJobWaiting = RenditionCreated,
        OdinJobWaitingToFinish = 6,

        // The names 019 gives them: a job with its rendition is ready to print (the bundling
        // select takes ODJ_STATE = Processing); a replaced disposable cover letter is not printed.
        PrintReady = RenditionCreated,
        OK = RenditionCreated,
        Error = RenditionFailed,
        StopAtTransmission = Disposed,
        // The names 025's views give these states (XPS can be shown from RenditionCreated, and from Printed on).
        Imported = Created,
        New = Created,
        ReadyToDefrag = RenditionCreated,
        Completed = RenditionCreated,
        DefragmentationFinished = Printed,
        Abort = Printed
    }
}
