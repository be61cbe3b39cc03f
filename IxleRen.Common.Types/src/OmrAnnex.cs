namespace IxleRen.Common.Types
{
    /// <summary>
    /// The OMR annex of an envelope (ODE_OMR_ANNEX); 019's bundling adds none.
    /// </summary>
    public enum OmrAnnex
    {
        NoOmrAnnex = 0
    }
}
