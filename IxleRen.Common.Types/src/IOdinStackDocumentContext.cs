namespace IxleRen.Common.Types
{
    /// <summary>
    /// A stack context with the document in work.
    /// </summary>
    public interface IOdinStackDocumentContext : IOdinStackContext
    {
        IOdinDocument CurrentDocument { get; }

        bool HasDocument { get; }
    }
}
