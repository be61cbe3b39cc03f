/*
 * Maps a core document format descriptor to the CCM DocumentFormat, and a DocumentFormat to the
 * print document type.
 */
using System;
using IxleRen.Common.Types;

namespace IxleRen.CCM
{
	public static class DocumentFormatUtil
	{
		public static DocumentFormat DeriveDocumentFormat(ICoreDocumentFormat coreFormat)
		{
			// The MIME type is checked first, ignoring case. An unmatched MIME type falls through
			// to RawFormat, so MimeType "text/plain" with RawFormat "PDF" still yields Pdf.
			if (coreFormat.MimeType != null)
			{
				switch (coreFormat.MimeType.ToLowerInvariant())
				{
					case "application/msword":
						return DocumentFormat.Doc;
					case "application/vnd.openxmlformats-officedocument.wordprocessingml.document":
						return DocumentFormat.Docx;
					case "text/html":
						return DocumentFormat.Html;
					case "application/pdf":
						return DocumentFormat.Pdf;
					case "image/tiff":
						return DocumentFormat.Tiff;
					case "application/vnd.ms-xpsdocument":
						return DocumentFormat.Xps;
				}
			}
			if (coreFormat.RawFormat != null)
			{
				switch (coreFormat.RawFormat.ToLowerInvariant())
				{
					case "doc":
						return DocumentFormat.Doc;
					case "docx":
						return DocumentFormat.Docx;
					case "html":
						return DocumentFormat.Html;
					case "pdf":
						return DocumentFormat.Pdf;
					// Both PDF/A spellings collapse to plain Pdf, as do "tif" and "tiff" to Tiff
					// below.
					case "pdfa":
						return DocumentFormat.Pdf;
					case "pdf/a-1b":
						return DocumentFormat.Pdf;
					case "tif":
						return DocumentFormat.Tiff;
					case "tiff":
						return DocumentFormat.Tiff;
					case "xps":
						return DocumentFormat.Xps;
					case "_xml":
						return DocumentFormat.DorvivioDocXml;
				}
			}
			// Reached when both values are null or neither matches a known case.
			return DocumentFormat.Unknown;
		}

		/// <summary>
		/// Html, DorvivioDocXml and Unknown have no print type and throw, so callers must filter
		/// non-printable formats first.
		/// </summary>
		public static Common.Types.DocumentType DerivePrintDocumentType(DocumentFormat format)
		{
			switch (format)
			{
				// Doc and Docx share the Word print type, so the print side does not tell them
				// apart.
				case DocumentFormat.Doc:
				case DocumentFormat.Docx:
					return Common.Types.DocumentType.Word;
				case DocumentFormat.Pdf:
					return Common.Types.DocumentType.Pdf;
				case DocumentFormat.Tiff:
					return Common.Types.DocumentType.Tif;
				case DocumentFormat.Xps:
					return Common.Types.DocumentType.Xps;
				default:
					throw new CcmException("A document with format '{0}' cannot be printed by B&OM.", format.ToString());
			}
		}
	}
}
