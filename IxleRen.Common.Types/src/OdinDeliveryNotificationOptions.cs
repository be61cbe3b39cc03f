using System;

namespace IxleRen.Common.Types
{
    /// <summary>
    /// Bit flags that can be combined, for example OnSuccess | OnFailure = 3.
    /// </summary>
    [Flags]
    public enum OdinDeliveryNotificationOptions
    {
        None = 0,

        OnSuccess = 1,

        OnFailure = 2,

        /// <summary>
        /// Never is bit 27, far apart from the other notification bits.
        /// </summary>
        Delay = 4,

        /// <summary>
        ///     Anforderung einer Lesebestätigung ist nicht möglich
        /// </summary>
        Never = 134217728
    }
}
