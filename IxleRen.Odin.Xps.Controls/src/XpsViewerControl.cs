/*
 * Page and document navigation for a single XPS document or an Odin print stream. With a stream,
 * XpsViewerStream and OdinStreamIndex supply the document list and first-page offsets.
 * GoToDocument fetches a document's bytes through the LoadFile event, wraps them in an
 * XpsViewerDocument and caches the result by document counter. GoToPage clamps the page, updates
 * the label and raises MasterPageChanged. Show(document) and Show(stream) switch modes: stream
 * navigation does nothing while no stream is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using IxleRen.Odin.Omr;
using IxleRen.Odin.Stream;

namespace IxleRen.Odin.Xps.Controls
{
    /// <summary>
    /// Viewer of an XPS document (a job's rendition) or of an Odin print stream (its documents one
    /// after the other, each fetched through LoadFile when first shown). XPS pages need WPF, which
    /// does not run here: the control keeps the document and page navigation and shows the current
    /// document's name and page, not the page's drawing.
    /// </summary>
    public class XpsViewerControl : UserControl
    {
        private readonly Label fPageLabel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
        /// <summary>
        /// Keyed by document counter, so revisiting a document does not raise LoadFile again;
        /// failed loads are not cached and are retried on the next visit.
        /// </summary>
        private readonly Dictionary<int, XpsViewerDocument> fCache = new Dictionary<int, XpsViewerDocument>();
        private int fCurrentPage;
        /// <summary>
        /// 1-based position in the stream's DocumentIndex; used only while a stream is shown.
        /// </summary>
        private int fCurrentDocumentNumber;

        public XpsViewerControl()
        {
            Viewer = new XpsPageViewer();
            BackColor = SystemColors.AppWorkspace;
            Controls.Add(fPageLabel);
        }

        public event XpsViewerLoadEventHandler LoadFile;

        public event XpsViewerMasterPageChangedEventHandler MasterPageChanged;

        public XpsPageViewer Viewer { get; private set; }

        public XpsViewerStream CurrentStream { get; private set; }

        public XpsViewerDocument CurrentDocument { get; private set; }

        /// <summary>1-based number of the shown document (1 for a single document).</summary>
        public int CurrentDocumentNumber
        {
            get { return CurrentStream == null ? (CurrentDocument == null ? 0 : 1) : fCurrentDocumentNumber; }
        }

        public int DocumentCount
        {
            get { return CurrentStream == null ? (CurrentDocument == null ? 0 : 1) : CurrentStream.DocumentCount; }
        }

        /// <summary>1-based page in the current document.</summary>
        public int CurrentPageNumber
        {
            get { return fCurrentPage; }
        }

        public int PageCount
        {
            get { return CurrentDocument == null ? 0 : CurrentDocument.PageCount; }
        }

        /// <summary>The current page's number in the whole stream.</summary>
        public int CurrentStreamPageNumber
        {
            // For a document starting at stream page 6 and current page 3, this gives 6 + 3 - 1 =
            // 8; it needs a shown document, since it indexes with fCurrentDocumentNumber - 1.
            get { return CurrentStream == null ? fCurrentPage : CurrentStream.Stream.DocumentIndex[fCurrentDocumentNumber - 1].FirstStreamPage + fCurrentPage - 1; }
        }

        public int StreamPageCount
        {
            get { return CurrentStream == null ? PageCount : CurrentStream.PageCount; }
        }

        public bool CanGoToNextDocument { get { return CurrentDocumentNumber < DocumentCount; } }
        public bool CanGoToPreviousDocument { get { return CurrentDocumentNumber > 1; } }
        public bool CanGoToNextPage { get { return fCurrentPage < PageCount; } }
        public bool CanGoToPreviousPage { get { return fCurrentPage > 1; } }

        public void Show(XpsViewerDocument document)
        {
            CurrentStream = null;
            CurrentDocument = document;
            GoToPage(1);
        }

        /// <summary>
        /// The cache is cleared because counters belong to the previous stream; an empty stream
        /// loads nothing and leaves CurrentDocument null.
        /// </summary>
        public void Show(XpsViewerStream stream)
        {
            CurrentStream = stream;
            CurrentDocument = null;
            fCache.Clear();
            if (stream.DocumentCount > 0)
            {
                GoToDocument(1);
            }
        }

        /// <summary>
        /// Out-of-range targets are harmless: GoToDocument ignores them, and GoToPage clamps them,
        /// so PreviousDocument on document 1 does nothing.
        /// </summary>
        public void FirstDocument() { GoToDocument(1); }
        public void PreviousDocument() { GoToDocument(CurrentDocumentNumber - 1); }
        public void NextDocument() { GoToDocument(CurrentDocumentNumber + 1); }
        public void LastDocument() { GoToDocument(DocumentCount); }
        public void FirstPage() { GoToPage(1); }
        public void PreviousPage() { GoToPage(fCurrentPage - 1); }
        public void NextPage() { GoToPage(fCurrentPage + 1); }
        public void LastPage() { GoToPage(PageCount); }

        /// <summary>Shows the stream's document with the given document counter.</summary>
        public void GoToStreamDocument(int documentCounter)
        {
            // Matches by counter, not by position; a counter is the document's counter attribute
            // or, without one, its 1-based position.
            int index = CurrentStream.Stream.DocumentIndex.FindIndex(d => d.DocumentCounter == documentCounter);
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("documentCounter", documentCounter, "The stream holds no document with this counter.");
            }
            GoToDocument(index + 1);
        }

        /// <summary>Shows the document holding the stream page; returns that page's number in its document.</summary>
        public int GoToStreamPage(int streamPage)
        {
            List<OdinStreamDocumentIndex> index = CurrentStream.Stream.DocumentIndex;
            // With documents starting at pages 1, 4 and 9 (3, 5 and 2 pages), stream page 6 gives
            // i = 1 and the return value is 6 - 4 + 1 = 3; page 0 or page 11 throws. The document
            // is shown at page 1, and the returned page is not applied here.
            int i = index.FindLastIndex(d => d.FirstStreamPage <= streamPage);
            if (i < 0 || streamPage > CurrentStream.PageCount)
            {
                throw new ArgumentOutOfRangeException("streamPage", streamPage, "The stream has no such page.");
            }
            GoToDocument(i + 1);
            return streamPage - index[i].FirstStreamPage + 1;
        }

        public void GoToPage(int page)
        {
            // With 5 pages, 7 becomes 5 and 0 becomes 1; with no pages, any value becomes 0.
            fCurrentPage = Math.Max(Math.Min(page, PageCount), PageCount == 0 ? 0 : 1);
            fPageLabel.Text = CurrentDocument == null ? string.Empty
                : string.Format(CultureInfo.CurrentCulture, "{0}\n{1} / {2}", CurrentDocument.FileName, fCurrentPage, PageCount);
            // Raised on every call, even when the page stays the same.
            if (MasterPageChanged != null)
            {
                MasterPageChanged(this, new XpsViewerMasterPageChangedEventArgs(fCurrentPage));
            }
        }

        private void GoToDocument(int number)
        {
            if (CurrentStream == null || number < 1 || number > DocumentCount)
            {
                return;
            }
            fCurrentDocumentNumber = number;
            OdinStreamDocumentIndex entry = CurrentStream.Stream.DocumentIndex[number - 1];
            XpsViewerDocument document;
            if (!fCache.TryGetValue(entry.DocumentCounter, out document))
            {
                // The handler gets the counter as an invariant string and is expected to put the
                // document's bytes in LoadedObject; with no handler or no bytes, CurrentDocument
                // becomes null and the page becomes 0.
                XpsViewerLoadEventArgs load = new XpsViewerLoadEventArgs(XpsViewerFileType.StreamFile, entry.DocumentCounter.ToString(CultureInfo.InvariantCulture));
                if (LoadFile != null)
                {
                    LoadFile(this, load);
                }
                // The XpsViewerDocument constructor reads the bytes as a zip archive, so bytes
                // that are not a zip throw out of GoToDocument.
                document = load.LoadedObject == null ? null : new XpsViewerDocument(entry.FileName, load.LoadedObject);
                if (document != null)
                {
                    fCache.Add(entry.DocumentCounter, document);
                }
            }
            CurrentDocument = document;
            GoToPage(1);
        }

        /// <summary>Forgets the documents loaded so far.</summary>
        public void ClearCache()
        {
            fCache.Clear();
        }
    }

    /// <summary>How the viewer lays out pages: one page at a time here.</summary>
    public class XpsPageViewer
    {
        public XpsPageViewer()
        {
            // One page view and one page across, matching the one-page-at-a-time display.
            PageViews = new List<object> { new object() };
            MaxPagesAcross = 1;
        }

        public List<object> PageViews { get; private set; }

        public int MaxPagesAcross { get; private set; }
    }

    /// <summary>
    /// An XPS document in memory; its pages are the package's fixed pages (*.fpage parts).
    /// </summary>
    public class XpsViewerDocument
    {
        public XpsViewerDocument(string fileName, byte[] xpsBytes)
        {
            FileName = fileName;
            Bytes = xpsBytes;
            using (ZipArchive archive = new ZipArchive(new MemoryStream(xpsBytes), ZipArchiveMode.Read))
            {
                // Counts every .fpage part in the package, across all fixed documents in it.
                PageCount = archive.Entries.Count(e => e.FullName.EndsWith(".fpage", StringComparison.OrdinalIgnoreCase));
            }
        }

        public string FileName { get; private set; }

        public byte[] Bytes { get; private set; }

        public int PageCount { get; private set; }
    }

    /// <summary>
    /// An Odin print stream (its XML: odinstream/document/page) in memory.
    /// </summary>
    public class XpsViewerStream
    {
        public XpsViewerStream(string fileName, byte[] streamBytes)
        {
            FileName = fileName;
            // The bytes are parsed twice: once in memory for the index, and once from a temporary
            // file for the streaminfo, because OdinXmlStream.Open takes a file name.
            Stream = new OdinStreamIndex(streamBytes);
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(path, streamBytes);
                using (OdinXmlStream stream = new OdinXmlStream())
                {
                    stream.Open(path, OdinStreamMode.ReadOnly);
                    StreamInfos = stream.GetStreamInfos();
                }
            }
            finally
            {
                // Runs even when Open or GetStreamInfos throws, so the temporary copy does not
                // remain.
                File.Delete(path);
            }
        }

        /// <summary>What the stream uses (printers, forms, documents...), as its streaminfo records it.</summary>
        public OdinStreamInfo StreamInfos { get; private set; }

        public string FileName { get; private set; }

        public OdinStreamIndex Stream { get; private set; }

        public int DocumentCount
        {
            get { return Stream.DocumentIndex.Count; }
        }

        public int PageCount
        {
            // Recomputed on each call by summing the documents' page counts.
            get { return Stream.DocumentIndex.Sum(d => d.PageCount); }
        }
    }

    /// <summary>
    /// The documents of an Odin print stream, in stream order.
    /// </summary>
    public class OdinStreamIndex
    {
        public OdinStreamIndex(byte[] streamBytes)
        {
            DocumentIndex = new List<OdinStreamDocumentIndex>();
            XDocument xml = XDocument.Load(new MemoryStream(streamBytes));
            // Running first stream page: documents of 3 and 5 pages start at pages 1 and 4, and a
            // next one would start at 9.
            int firstPage = 1;
            XElement omr = xml.Descendants("omr").FirstOrDefault();
            if (omr != null)
            {
                OmrSettings = new OdinOmrSettings();
                // Every omr attribute except name becomes "key=value", joined with ";", for
                // example attributes a="1" and b="2" give "a=1;b=2".
                OmrSettings.Initialize((string)omr.Attribute("name"),
                    string.Join(";", omr.Attributes().Where(a => a.Name != "name").Select(a => a.Name.LocalName + "=" + a.Value)));
            }
            foreach (XElement document in xml.Descendants("document").Where(d => d.Parent.Name != "streaminfo"))
            {
                OdinStreamDocumentIndex entry = new OdinStreamDocumentIndex(
                    (string)document.Attribute("id"),
                    (int?)document.Attribute("counter") ?? DocumentIndex.Count + 1,
                    (string)document.Attribute("file"),
                    document.Elements("page").Count(),
                    firstPage);
                firstPage += entry.PageCount;
                DocumentIndex.Add(entry);
            }
        }

        public List<OdinStreamDocumentIndex> DocumentIndex { get; private set; }

        /// <summary>The OMR settings the stream was made with; null when it has no OMR.</summary>
        public OdinOmrSettings OmrSettings { get; private set; }
    }

    /// <summary>
    /// One document of an Odin print stream.
    /// </summary>
    public class OdinStreamDocumentIndex
    {
        public OdinStreamDocumentIndex(string id, int documentCounter, string fileName, int pageCount, int firstStreamPage)
        {
            Id = id;
            DocumentCounter = documentCounter;
            FileName = fileName;
            PageCount = pageCount;
            FirstStreamPage = firstStreamPage;
        }

        public string Id { get; private set; }

        public int DocumentCounter { get; private set; }

        public string FileName { get; private set; }

        public int PageCount { get; private set; }

        public int FirstStreamPage { get; private set; }

        public override string ToString()
        {
            // This is the text DocumentSelectForm lists, such as "12 (id)".
            return string.Format(CultureInfo.CurrentCulture, "{0} ({1})", DocumentCounter, Id);
        }
    }
}
