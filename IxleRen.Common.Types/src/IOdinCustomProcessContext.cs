namespace IxleRen.Common.Types
{
    /// <summary>
    /// The script context of the Odin customprocess component.
    /// </summary>
    public interface IOdinCustomProcessContext : IOdinStackContext
    {
    }
}
