/*
 * Flags enum of object actions; all four together are 15.
 */
using System;

namespace IxleRen.Common.Types
{
    [Flags]
    public enum CalvetroObjectActionPermission
    {
        None = 0,
        Create = 1,
        Read = 2,
        Update = 4,
        Delete = 8
    }
}
