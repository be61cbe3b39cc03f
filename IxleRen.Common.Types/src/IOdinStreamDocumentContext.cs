namespace IxleRen.Common.Types
{
    /// <summary>
    /// What the scripts of the stream component see: the stream with its current stack, envelope,
    /// job and document, the stream's properties, and documents to load and append.
    /// </summary>
    public interface IOdinStreamDocumentContext : IOdinStreamContext, IOdinStream
    {
        IOdinStreamDocument StreamDoc { get; }

        int LoadEnvelopes();

        int LoadJobs();

        object GetProperty(string propertyName);

        void SetProperty(string propertyName, object propertyValue);

        IOdinStreamDocument LoadDocument(string fileName, OdinDuplexSetting duplex, string firstBin, string nextBin);

        void AppendDocument(IOdinStreamDocument document, bool insertOMR, bool insertDVFrei);
    }
}
