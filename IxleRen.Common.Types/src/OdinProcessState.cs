namespace IxleRen.Common.Types
{
    /// <summary>
    /// Process states kept in the comment's holding field.
    /// </summary>
    public enum OdinProcessState
    {
        /// <summary>
        ///     Prozess unbearbeitet angekommen.
        /// </summary>
        Imported = 0, // pHolding.fState

        /// <summary>
        ///     Prozess zur Weiterverarbeitung freigegeben.
        /// </summary>
        RenditionCreated = 1, // pHolding.fState

        /// <summary>
        /// Process is locked.
        /// </summary>
        Locked = 2, // pHolding.fState

        /// <summary>
        /// Marked for deletion.
        /// </summary>
        Delete = 3, // pHolding.fState

        // A new process that waits for its rendition: 024's XPS claim takes ODP_STATE = PutInStack,
        // and 019's print delivery writes new processes with state 0, which its XPS conversion
        // selects (ODP_STATE=0).
        PutInStack = Imported,

        // The names 019 gives them: the rendition is ready (the XPS conversion sets it), and the
        // process is in an envelope (written into ODP_STATUS, so bundling takes it no more).
        PrintReady = RenditionCreated,
        Archived = 5,
        Import = Imported,
        Hold = Locked,
        // The name 026's rendition gives a process that failed: it is held, like a stack in error.
        Error = Locked
    }
}
