namespace IxleRen.Common.Types
{
    /// <summary>
    /// Signs the PDF documents of the Odin e-mail component.
    /// </summary>
    public interface IOdinPdfSigner
    {
    }
}
