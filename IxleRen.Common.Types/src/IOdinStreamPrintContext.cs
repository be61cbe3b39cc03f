namespace IxleRen.Common.Types
{
    /// <summary>
    /// The script context of the Odin stream print component.
    /// </summary>
    public interface IOdinStreamPrintContext : IOdinStackDocumentContext
    {
    }
}
