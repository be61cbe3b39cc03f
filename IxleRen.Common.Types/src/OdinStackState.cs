namespace IxleRen.Common.Types
{
    /// <summary>
    /// Stack states 0 to 4.
    /// </summary>
    public enum OdinStackState
    {
        Wait = 0, // pHolding.fState

        InWork = 1, // pHolding.fState

        Hold = 2, // pHolding.fState

        Locked = 3, // pHolding.fState

        Delete = 4, // pHolding.fState

        // A printed stack that waits for its hold time to end.
        PrintFinalized = 5,

        // The names 026 gives these states: the delete and set-back selects of 024 take
        // ODS_STATE IN (2,4) and ODS_STATE = 3.
        NEW = Wait,
        Ready = Wait,
        INPROGRESS = InWork,
        OnHoldRequest = Hold,
        ERROR = Locked,
        Error = Locked,
        DeleteRequest = Delete,
        DeleteStack = Delete,
        // The names 025's views give these states.
        Imported = Wait,
        InPrintQueue = Wait,
        Print = Wait,
        Unknown = Wait,
        IntoController = InWork,
        ShortOfPendings = Hold,
        Pending = Hold,
        InControler = Locked,
        OnDeleteHold = Delete,
        AbandonedSetup = Delete,
        Deleted = Delete,
        Close = PrintFinalized,
        // The names 026's rendition gives a direct-print stack: ready to print, or a testing stack
        // held until its delete time.
        Active = Wait,
        Waiting = Hold
    }
}
