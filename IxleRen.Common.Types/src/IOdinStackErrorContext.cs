namespace IxleRen.Common.Types
{
    /// <summary>
    /// The script context of an error while a stack is in work.
    /// </summary>
    public interface IOdinStackErrorContext
    {
        string LastErrorMessage { get; }
    }
}
