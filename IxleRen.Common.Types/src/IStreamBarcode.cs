namespace IxleRen.Common.Types
{
    /// <summary>
    /// A barcode that a stream script adds to the current page of a print stream
    /// (ICcmPageContext.AddBarcode).
    /// </summary>
    public interface IStreamBarcode
    {
    }
}
