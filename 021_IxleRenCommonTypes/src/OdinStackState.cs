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

        Delete = 4 // pHolding.fState
    }
}
