namespace IxleRen.Common.Types
{
    /// <summary>
    /// A document of an Odin print stream.
    /// </summary>
    public interface IOdinStreamDocument
    {
    }
}
