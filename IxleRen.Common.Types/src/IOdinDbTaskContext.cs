namespace IxleRen.Common.Types
{
    /// <summary>
    /// The script context of the Odin dbtask component.
    /// </summary>
    public interface IOdinDbTaskContext : IOdinStackContext
    {
    }
}
