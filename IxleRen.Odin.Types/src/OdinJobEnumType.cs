using System;

namespace IxleRen.Odin.Types
{
    /// <summary>
    /// Job selection type
    /// </summary>
    public enum OdinJobEnumType
    {
        /// <summary>
        /// The Job is not defined ( Any Job )
        /// </summary>
        [Obsolete]
        AnyJob = 0,
        /// <summary>
        /// The Job is Failed or State in not defined
        /// </summary>
        [Obsolete("This option is no longer in use.")]
        OnlyFailedOrNotPrinted = 1,
        All = AnyJob,
        // Jobs waiting to be printed (or waiting to finish).
        Waiting = 2,
        ReadyOrWaiting = Waiting
    }
}
