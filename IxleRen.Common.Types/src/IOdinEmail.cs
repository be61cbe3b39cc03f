namespace IxleRen.Common.Types
{
    /// <summary>
    /// An e-mail that the Odin e-mail component sends.
    /// </summary>
    public interface IOdinEmail
    {
    }
}
