namespace IxleRen.Common.Types
{
    /// <summary>
    /// The script context of the conversion of an e-mail's document.
    /// </summary>
    public interface IOdinEmailConvertContext : IOdinStackContext
    {
        IOdinStreamDocument CurrentDocument { get; }

        string OutputFileName { get; set; }

        string InputBinName { get; }

        OdinEmailPrinterBinType InputBinType { get; }

        void SetPdfSigner(IOdinPdfSigner pdfSigner);

        string ConvertOptions { get; set; }
    }
}
