/*
 * Declares the CCM core operations: composition, XSLT and CSS resource download, conversion to
 * XPS, and electronic delivery. It also declares the contexts offered at stream and page level, a
 * sort order enum, and the contract of a communication slot. Both contexts share organisational,
 * printer, recipient, sender and script-data accessors, and the page context adds page facts and
 * drawing calls.
 */
using System.Collections.Generic;
using System.Xml.Linq;

using IxleRen.Common.Types;
using IxleRen.Common.Types.CcmDbAccess;
using IxleRen.Common.Utils;


namespace IxleRen.CCM
{
	public interface ICcmCore
	{
		/// <summary>
		/// Takes the data backbone as a read-only list of XML elements and an optional import
		/// documents file that defaults to null.
		/// </summary>
		string Compose(DocumentPackTemplate template, IReadOnlyList<XElement> databackbone, string workFolder, string jobId, string importDocumentsFile = null);

		/// <summary>
		/// Both resource file paths are returned through out parameters rather than a return value.
		/// </summary>
		void DownloadXsltAndCssResources(string projectName, string channel, string brand, string destinationFolder, out string xsltFile, out string cssFile);

		string ConvertDocToXps(string docDocument, long communicationId, string destinationFolder);

		void ElectronicDelivery(long communicationId, string channel, string correspondencePackZipFile, IEnumerable<string> slots,
		                        string coverLetterSlotName, string coverLetterZipFile, string metadataFile);
	}

	/// <summary>
	/// Extends both the Odin stream and stack contexts, whereas the page context extends only the
	/// stack context.
	/// </summary>
	public interface ICcmStreamContext : IOdinStreamContext, IOdinStackContext
	{
		string GetOrganisationalMetadata(string key);

		string PrinterName { get; }

		bool HasRecipient { get; }

		string RecipientType { get; }

		string GetRecipientData(string key);

		bool HasSender { get; }

		string GetSenderData(string key);

		/// <summary>
		/// Script data is addressed by both an integer level and a string key.
		/// </summary>
		void SetScriptData(int level, string key, string value);

		string GetScriptData(int level, string key);
	}

	public interface ICcmPageContext : IOdinStackContext
	{
		string GetOrganisationalMetadata(string key);

		string PrinterName { get; }

		bool HasRecipient { get; }

		string RecipientType { get; }

		string GetRecipientData(string key);

		bool HasSender { get; }

		string GetSenderData(string key);


		void SetScriptData(int level, string key, string value);

		string GetScriptData(int level, string key);

		int LogicalPageNumber { get; }

		bool IsFirstPage { get; }

		bool IsLastPage { get; }

		
		void EditPage();

		void Post();
	
		void SetFont(string fontName, int fontSize);

		/// <summary>
		/// Drawing calls come in pairs: one overload takes a trailing OdinPageLayer argument and
		/// the other omits it.
		/// </summary>
		void TextOut(double x, double y, string text, bool bold, bool italic);

		void TextOut(double x, double y, string text, bool bold, bool italic, OdinPageLayer layer);

		void Line(double x1, double y1, double x2, double y2);

		void Line(double x1, double y1, double x2, double y2, OdinPageLayer layer);

		void Rectangle(double x, double y, double width, double height, bool fill, string fillColor);

		void Rectangle(double x, double y, double width, double height, bool fill, string fillColor, OdinPageLayer layer);

		int PageCount { get; }

		bool IsPortrait { get; }

		bool IsDuplex { get; }

		string InputBin { get; set; }

		void TextOut(double x, double y, string text, bool bold, bool italic, string color, int angle);

		void TextOut(double x, double y, string text, bool bold, bool italic, string color, int angle, OdinPageLayer layer);

		void Line(double x1, double y1, double x2, double y2, double lineWidth, OdinLineStyle lineStyle, string color);

		void Line(double x1, double y1, double x2, double y2, double lineWidth, OdinLineStyle lineStyle, string color, OdinPageLayer layer);

		void Rectangle(double x, double y, double width, double height, double lineWidth, OdinLineStyle lineStyle, string lineColor, bool fill, string fillColor);

		void Rectangle(double x, double y, double width, double height, double lineWidth, OdinLineStyle lineStyle, string lineColor, bool fill, string fillColor, OdinPageLayer layer);

		void Image(double x, double y, string imageFileName);

		void Image(double x, double y, string imageFileName, OdinPageLayer layer);

		void AddBookmark(string id, string parentId, string title);

		void AddBookmark(string id, string parentId, string title, double x, double y);

		void AddComment(string value);

		void AddPJLCommand(string value);

		void SetAfpCopyGroup(string copyGroup);

		/// <summary>
		/// ScriptAliasName supplies the alias addbarcode for this method.
		/// </summary>
		[ScriptAliasName("addbarcode")]
		IStreamBarcode AddBarcode();
	}

	/// <summary>
	/// Ascending is the first member, so it is the default value of a SortingOrder.
	/// </summary>
	public enum SortingOrder
	{
		Ascending,
		Descending
	}

	public interface ICommunicationSlot
	{
		string SlotName { get; }

		CorrespondenceType CorrespondenceType { get; }

		SlotType SlotType { get; }

		/// <summary>
		/// Documents maps each Channel to a Document, separate from the settable DefaultDocument.
		/// </summary>
		IReadOnlyDictionary<Channel, Document> Documents { get; set; }

		Document DefaultDocument { get; set; }

		bool Selected { get; set; }

		bool Archive { get; set; }

		Overlay Overlay { get; set; }

		bool Disposable { get; }

		bool ExtraCoverLetter { get; }

		/// <summary>
		/// Takes a Condition and returns a bool for this slot.
		/// </summary>
		bool Match(Condition condition);
	}
}
