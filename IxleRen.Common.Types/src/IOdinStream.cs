namespace IxleRen.Common.Types
{
    /// <summary>
    /// An Odin print stream.
    /// </summary>
    public interface IOdinStream
    {
    }
}
