namespace IxleRen.Common.Types
{
    /// <summary>
    /// How an envelope (ODE_STATE) came about; 019's bundling makes them automatically.
    /// </summary>
    public enum OdinEnvelopeType
    {
        Automatic = 0
    }
}
