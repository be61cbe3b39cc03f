/*
 * Document formats, with Unknown as the zero default, plus a raw format and MIME type pair.
 */
namespace IxleRen.CCM
{
	public enum DocumentFormat
	{
		Unknown,
		Doc,
		Docx,
		Html,
		Pdf,
		Tiff,
		Xps,
		DorvivioDocXml
	}

	public interface ICoreDocumentFormat
	{
		string RawFormat { get; }

		string MimeType { get; }
	}
}
