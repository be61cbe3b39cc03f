namespace IxleRen.Odin.Types
{
    /// <summary>
    /// The error codes of an <see cref="OdinException"/> (its ErrorCode).
    /// </summary>
    public enum OdinExceptionCode
    {
        FileNotFound = 1,
        StackNotFound = 2,
        NoPrintStream = 3
    }
}
