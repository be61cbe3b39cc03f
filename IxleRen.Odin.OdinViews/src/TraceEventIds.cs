namespace IxleRen.Odin.OdinViews
{
    /// <summary>
    /// Event ids of the views' trace entries.
    /// </summary>
    internal enum OdinTraceEvents
    {
        RalnoFenOdinViews = 2500
    }

    internal enum EventID
    {
        GeneralInfo = 2510,
        GeneralError = 2511
    }

    internal enum TraceEventId
    {
        RequestSummaryViewException = 2520
    }
}
