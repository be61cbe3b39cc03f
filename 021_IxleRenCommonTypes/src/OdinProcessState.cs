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

        // A process whose jobs are in a stack.
        PutInStack = 4,

        // The names 019 gives them: the rendition is ready (the XPS conversion sets it), and the
        // process is in an envelope (written into ODP_STATUS, so bundling takes it no more).
        PrintReady = RenditionCreated,
        Archived = 5,
        Import = Imported,
        Hold = Locked
    }
}
