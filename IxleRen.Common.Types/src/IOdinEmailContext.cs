namespace IxleRen.Common.Types
{
    /// <summary>
    /// The script context of the Odin e-mail component.
    /// </summary>
    public interface IOdinEmailContext : IOdinStackContext
    {
        IOdinEmail Email { get; }
    }
}
