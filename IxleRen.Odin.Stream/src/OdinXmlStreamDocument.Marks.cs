/*
 * Collects what page scripts draw on a document's pages before the stream writes them. EditPage
 * selects a page by its index from 0. Each drawing call turns its arguments into an XElement
 * carrying the layer and stores it under that page. Post ends the selection without dropping
 * anything. AddDocumentToStream later asks GetPageMarks for each page and writes the elements
 * inside the page element.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using IxleRen.Common.Types;

namespace IxleRen.Odin.Stream
{
	/// <summary>
	/// What the page scripts of a stream put on a document's pages (019's CcmPageContext): text,
	/// lines, rectangles, images, bookmarks, comments, PJL commands and the AFP copy group. EditPage
	/// opens a page for marks, Post ends it; each mark is kept as an element that the stream writes
	/// into its page element. Coordinates are in 1/96 inch.
	/// </summary>
	public partial class OdinXmlStreamDocument
	{
		private readonly Dictionary<int, List<XElement>> fMarks = new Dictionary<int, List<XElement>>();
		/// <summary>
		/// -1 means no page is selected; every drawing call then throws.
		/// </summary>
		private int fEditPage = -1;
		private string fFontName = "Arial";
		private int fFontSize = 10;

		public int GetPageCount()
		{
			return PageCount;
		}

		public bool IsDuplex
		{
			get { return Duplex != OdinDuplexSetting.Simplex; }
		}

		public bool IsPortrait(int page)
		{
			// A square page counts as portrait.
			return fPages[page].Width <= fPages[page].Height;
		}

		public string GetInputBin(int page)
		{
			return fPages[page].InputBin;
		}

		public void SetInputBin(int page, string inputBin)
		{
			fPages[page].InputBin = inputBin;
		}

		public void EditPage(int page)
		{
			// Pages are counted from 0, so a document with 3 pages accepts 0 to 2.
			if (page < 0 || page >= fPages.Count)
			{
				throw new System.ArgumentOutOfRangeException("page");
			}
			fEditPage = page;
		}

		public void Post()
		{
			// Marks already made stay; drawing again needs another EditPage.
			fEditPage = -1;
		}

		public void SetFont(string fontName, int fontSize)
		{
			fFontName = fontName;
			fFontSize = fontSize;
		}

		public void TextOut(double x, double y, string text, bool bold, bool italic)
		{
			TextOut(x, y, text, bold, italic, OdinPageLayer.Foreground);
		}

		public void TextOut(double x, double y, string text, bool bold, bool italic, OdinPageLayer layer)
		{
			// The shorter overloads fill in black "#000000", angle 0 and the foreground layer.
			TextOut(x, y, text, bold, italic, "#000000", 0, layer);
		}

		public void TextOut(double x, double y, string text, bool bold, bool italic, string color, int angle)
		{
			TextOut(x, y, text, bold, italic, color, angle, OdinPageLayer.Foreground);
		}

		public void TextOut(double x, double y, string text, bool bold, bool italic, string color, int angle, OdinPageLayer layer)
		{
			// The current font name and size are copied into the mark, so a later SetFont does not
			// change text already drawn. The font stays in force across pages until set again.
			Mark("text", layer, new XAttribute("x", x), new XAttribute("y", y), new XAttribute("font", fFontName), new XAttribute("size", fFontSize),
				new XAttribute("bold", bold), new XAttribute("italic", italic), new XAttribute("color", color ?? string.Empty),
				new XAttribute("angle", angle), text);
		}

		public void Line(double x1, double y1, double x2, double y2)
		{
			Line(x1, y1, x2, y2, OdinPageLayer.Foreground);
		}

		public void Line(double x1, double y1, double x2, double y2, OdinPageLayer layer)
		{
			// Defaults: width 1, solid, black.
			Line(x1, y1, x2, y2, 1, OdinLineStyle.Solid, "#000000", layer);
		}

		public void Line(double x1, double y1, double x2, double y2, double lineWidth, OdinLineStyle lineStyle, string color)
		{
			Line(x1, y1, x2, y2, lineWidth, lineStyle, color, OdinPageLayer.Foreground);
		}

		public void Line(double x1, double y1, double x2, double y2, double lineWidth, OdinLineStyle lineStyle, string color, OdinPageLayer layer)
		{
			Mark("line", layer, new XAttribute("x1", x1), new XAttribute("y1", y1), new XAttribute("x2", x2), new XAttribute("y2", y2),
				new XAttribute("width", lineWidth), new XAttribute("style", lineStyle), new XAttribute("color", color ?? string.Empty));
		}

		public void Rectangle(double x, double y, double width, double height, bool fill, string fillColor)
		{
			Rectangle(x, y, width, height, fill, fillColor, OdinPageLayer.Foreground);
		}

		public void Rectangle(double x, double y, double width, double height, bool fill, string fillColor, OdinPageLayer layer)
		{
			Rectangle(x, y, width, height, 1, OdinLineStyle.Solid, "#000000", fill, fillColor, layer);
		}

		public void Rectangle(double x, double y, double width, double height, double lineWidth, OdinLineStyle lineStyle, string lineColor, bool fill, string fillColor)
		{
			Rectangle(x, y, width, height, lineWidth, lineStyle, lineColor, fill, fillColor, OdinPageLayer.Foreground);
		}

		public void Rectangle(double x, double y, double width, double height, double lineWidth, OdinLineStyle lineStyle, string lineColor, bool fill, string fillColor, OdinPageLayer layer)
		{
			Mark("rectangle", layer, new XAttribute("x", x), new XAttribute("y", y), new XAttribute("width", width), new XAttribute("height", height),
				new XAttribute("linewidth", lineWidth), new XAttribute("style", lineStyle), new XAttribute("color", lineColor ?? string.Empty),
				new XAttribute("fill", fill ? fillColor ?? string.Empty : string.Empty));
		}

		public void Image(double x, double y, string imageFileName)
		{
			Image(x, y, imageFileName, OdinPageLayer.Foreground);
		}

		/// <summary>
		/// The image file is also listed among the document's images, which the stream ships.
		/// </summary>
		public void Image(double x, double y, string imageFileName, OdinPageLayer layer)
		{
			Mark("image", layer, new XAttribute("x", x), new XAttribute("y", y), new XAttribute("file", imageFileName));
			// Listed only after the mark is made, so a call with no page being edited throws
			// before the file is listed.
			AddImageFileName(imageFileName);
		}

		/// <summary>
		/// A bookmark that points at a place of the page being edited.
		/// </summary>
		public OdinBookmark AddBookmark(string id, string parentId, string title, double x, double y)
		{
			// The mark comes first, so without an edited page this throws before the other
			// overload registers the bookmark.
			Mark("bookmark", OdinPageLayer.Foreground, new XAttribute("id", id), new XAttribute("x", x), new XAttribute("y", y));
			return AddBookmark(id, parentId, title);
		}

		public void AddComment(string value)
		{
			// The value becomes the element's text; PJL commands and the AFP copy group below are
			// stored the same way.
			Mark("comment", OdinPageLayer.Foreground, value);
		}

		public void AddPJLCommand(string value)
		{
			Mark("pjl", OdinPageLayer.Foreground, value);
		}

		public void SetAfpCopyGroup(string copyGroup)
		{
			Mark("afpcopygroup", OdinPageLayer.Foreground, copyGroup);
		}

		/// <summary>
		/// The marks of a page, in the order they were made.
		/// </summary>
		public IEnumerable<XElement> GetPageMarks(int page)
		{
			List<XElement> marks;
			// A page with no marks gives an empty sequence, not null.
			return fMarks.TryGetValue(page, out marks) ? marks : Enumerable.Empty<XElement>();
		}

		internal void Mark(string name, OdinPageLayer layer, params object[] content)
		{
			if (fEditPage < 0)
			{
				throw new System.InvalidOperationException("No page is being edited: call EditPage first.");
			}
			List<XElement> marks;
			if (!fMarks.TryGetValue(fEditPage, out marks))
			{
				// The list is created on the first mark of a page.
				fMarks[fEditPage] = marks = new List<XElement>();
			}
			// The layer attribute comes first, then the content: attributes go on the element and
			// strings become its text.
			marks.Add(new XElement(name, new XAttribute("layer", layer), content));
		}
	}

	/// <summary>
	/// A barcode that a page script puts on the page being edited; it is marked when its text is
	/// set.
	/// </summary>
	public class StreamBarcode : IStreamBarcode
	{
		private readonly OdinXmlStreamDocument fDocument;

		public StreamBarcode(OdinXmlStreamDocument document)
		{
			fDocument = document;
		}
	}
}
