using System;
using System.Collections.Generic;
using System.Linq;
using IxleRen.Common.Types;

namespace IxleRen.Odin.Stream
{
	/// <summary>
	/// A page of a stream document: its size, its number in the stream, the OMR code printed on it
	/// and the text of the stream's extend list.
	/// </summary>
	public class OdinXmlStreamPage
	{
		public double Width { get; set; }

		public double Height { get; set; }

		public string InputBin { get; set; }

		public PrintOrientation Orientation
		{
			get { return Width > Height ? PrintOrientation.Landscape : PrintOrientation.Portrait; }
		}

		public int PageCounter { get; set; }

		public uint OmrValue { get; set; }

		public string ExtendedText { get; set; }
	}

	/// <summary>
	/// A bookmark of a stream document.
	/// </summary>
	public class OdinBookmark
	{
		public string Id { get; set; }

		public string ParentId { get; set; }

		public string Title { get; set; }

		public int Level { get; set; }
	}

	public class OdinRenderBookmarkEventArgs : EventArgs
	{
		public string Id { get; set; }

		public string ParentId { get; set; }

		public string Title { get; set; }

		/// <summary>The bookmark the handler made for the request.</summary>
		public OdinBookmark Bookmark { get; set; }
	}

	public delegate void OdinRenderBookmarkEventHandler(object sender, OdinRenderBookmarkEventArgs e);

	/// <summary>
	/// The bookmarks of one stream.
	/// </summary>
	public class OdinBookmarkManager : IDisposable
	{
		private readonly List<OdinBookmark> fBookmarks = new List<OdinBookmark>();

		public OdinBookmark AddBookmark(string id, string parentId, string title, int level)
		{
			OdinBookmark bookmark = new OdinBookmark { Id = id, ParentId = parentId, Title = title, Level = level };
			fBookmarks.Add(bookmark);
			return bookmark;
		}

		public void Dispose()
		{
			fBookmarks.Clear();
		}
	}

	/// <summary>
	/// A document of a stream: its rendition file, the trays of its first and following sheets,
	/// its duplex setting and copies, and its pages.
	/// </summary>
	public partial class OdinXmlStreamDocument : IOdinStreamDocument, IOdinDocument, IDisposable
	{
		private readonly List<OdinXmlStreamPage> fPages = new List<OdinXmlStreamPage>();
		private readonly List<string> fImageFileNames = new List<string>();

		public event OdinRenderBookmarkEventHandler CreateBookmark;

		public void Initialize(string id, OdinDuplexSetting duplex, string firstInputBin, string nextInputBin, int copies)
		{
			Id = id;
			Duplex = duplex;
			FirstInputBin = firstInputBin;
			NextInputBin = nextInputBin;
			Copies = copies;
		}

		public string Id { get; set; }

		public OdinDuplexSetting Duplex { get; set; }

		public string FirstInputBin { get; set; }

		public string NextInputBin { get; set; }

		public int Copies { get; set; }

		/// <summary>The rendition the document prints.</summary>
		public string FileName { get; set; }

		/// <summary>The document the rendition was made from.</summary>
		public string DocumentFileName { get; set; }

		public string OverlayFileName { get; set; }

		public CcmOverlayMode OverlayMode { get; set; }

		/// <summary>The number of the document in its stack.</summary>
		public int DocumentCounter { get; set; }

		/// <summary>Free for the writer of the stream.</summary>
		public object Tag { get; set; }

		public IList<OdinXmlStreamPage> Pages
		{
			get { return fPages; }
		}

		public int PageCount
		{
			get { return fPages.Count; }
		}

		public void AppendEmptyPage(double width, double height)
		{
			fPages.Add(new OdinXmlStreamPage { Width = width, Height = height });
		}

		/// <summary>The trays that single pages ask for beside the first and next tray.</summary>
		public IEnumerable<string> GetPageInputBins()
		{
			return fPages.Select(p => p.InputBin).Where(b => !string.IsNullOrEmpty(b)).Distinct().ToArray();
		}

		public IEnumerable<string> GetImageFileNames()
		{
			return fImageFileNames.ToArray();
		}

		public void AddImageFileName(string fileName)
		{
			fImageFileNames.Add(fileName);
		}

		/// <summary>Asks the writer of the stream for a bookmark of this document.</summary>
		public OdinBookmark AddBookmark(string id, string parentId, string title)
		{
			OdinRenderBookmarkEventArgs e = new OdinRenderBookmarkEventArgs { Id = id, ParentId = parentId, Title = title };
			if (CreateBookmark != null)
			{
				CreateBookmark(this, e);
			}
			return e.Bookmark;
		}

		public string GetId()
		{
			return Id;
		}

		public string GetFileName()
		{
			return FileName;
		}

		public void Dispose()
		{
			CreateBookmark = null;
		}
	}
}
