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
        Delete = 3 // pHolding.fState
    }
}
