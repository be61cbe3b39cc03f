/*
 * Identifies which kind of record a grid data row holds, from stacks to request summaries.
 */
using System.Collections.Generic;

namespace IxleRen.Odin.OdinViews.GridDataObjects
{
    public enum GridDataRowType
    {
        Stack,
        Envelope,
        Job,
        Process,
        Error,
        Correspondence,
        Communication,
        Request,
        RequestSummary,
    }
}
