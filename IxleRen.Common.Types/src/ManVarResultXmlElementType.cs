/*
 * Flags enum in which Both equals Manvar | Manvar2, value 3.
 */
using System;

namespace IxleRen.Common.Types
{
    [Flags]
    public enum ManVarResultXmlElementType
    {
        Unknown = 0,
        Manvar = 1,
        Manvar2 = 2,
        Both = Manvar | Manvar2
    }
}
