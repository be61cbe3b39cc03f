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
        Abandoned,

        // The names the Odin and CCM parts give these states.
        Ready = Waiting,
        WaitingForProcessing = Waiting,
        Ok = Waiting,
        Processing = Busy,
        Aborted = Abandoned,
        ITEM_STATUS_TO_DO = Waiting,
        ITEM_STATUS_DISABLED = Busy,
        ITEM_STATUS_ERROR = Error,
        ITEM_STATUS_ABANDONED = Abandoned,
        // The names 019 gives them: a new row (request, correspondence, communication, stack for
        // its next step) waits for the step that claims status 0; a step's own row ends Finished;
        // Deleted rows are the abandoned ones that garbage collection removes.
        Available = Waiting,
        Empty = Waiting,
        InProgress = Waiting,
        Scheduled = Waiting,
        Active = Waiting,
        OK = Waiting,
        Processed = Finished,
        Completed = Finished,
        Inactive = Finished,
        Deleted = Abandoned,
        // The names 025's views give these states (move-to-error from Busy, resubmit/abandon from Error).
        ACTIVATED = Busy,
        InProcess = Busy,
        InError = Busy,
        Complete = Busy,
        ERROR = Error,
        Suspended = Error,
        Failed = Error,
        Held = Error
    }
}
