namespace IxleRen.Common.Types
{
    /// <summary>
    /// The status of an envelope (ODE_STATUS) as 019's stacking claims it, with the values of
    /// ItemStatus: waiting envelopes are set to stacking, failed ones to error.
    /// </summary>
    public enum OdinEnvelopeStatus
    {
        Waiting = 0,
        Stacking = 1,
        Error = 3
    }
}
