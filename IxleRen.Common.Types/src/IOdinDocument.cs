namespace IxleRen.Common.Types
{
    /// <summary>
    /// A document of an Odin stack (the members come from 026's stream library).
    /// </summary>
    public interface IOdinDocument
    {
        string GetId();

        string GetFileName();
    }
}
