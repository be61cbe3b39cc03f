namespace IxleRen.Common.Types
{
    /// <summary>
    /// The script context of the Odin stream component.
    /// </summary>
    public interface IOdinStreamContext : IOdinStackContext
    {
        IOdinStream Stream { get; }

        bool HasStream { get; }
    }
}
