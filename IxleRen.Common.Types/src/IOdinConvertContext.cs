namespace IxleRen.Common.Types
{
    /// <summary>
    /// The script context of the Odin convert component; the script decides whether the document is
    /// converted.
    /// </summary>
    public interface IOdinConvertContext : IOdinStackDocumentContext
    {
        bool ConvertDocument { get; set; }
    }
}
