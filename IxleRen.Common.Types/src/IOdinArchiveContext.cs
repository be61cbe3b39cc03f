namespace IxleRen.Common.Types
{
    /// <summary>
    /// The script context of the Odin archive component.
    /// </summary>
    public interface IOdinArchiveContext : IOdinStackContext
    {
    }
}
