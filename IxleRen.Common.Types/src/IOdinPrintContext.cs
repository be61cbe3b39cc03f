namespace IxleRen.Common.Types
{
    /// <summary>
    /// The script context of the Odin print component.
    /// </summary>
    public interface IOdinPrintContext : IOdinStackContext
    {
    }
}
