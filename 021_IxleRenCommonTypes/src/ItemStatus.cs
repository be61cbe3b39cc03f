namespace IxleRen.Common.Types
{
    /// <summary>
    /// Processing state of a single item, from Waiting to a final state.
    /// </summary>
    public enum ItemStatus
    {
        Waiting,
        Busy,
        Finished,
        Error,
        Abandoned
    }
}
