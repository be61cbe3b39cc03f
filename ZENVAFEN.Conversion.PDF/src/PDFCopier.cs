using System.Collections.Generic;
using System.Globalization;
using PDFlib_dotnet;

namespace ZENVAFEN.Conversion.PDF
{
    /// <summary>
    /// Copies the link annotations and the bookmarks of an imported PDF document into the output
    /// document, pointing them at the pages where the imported pages landed.
    /// </summary>
    internal class PDFCopier
    {
        private readonly PDFlib _pdfLib;
        private readonly int _document;
        private readonly int _delta;
        private readonly int[] _pageMask;

        /// <summary>
        /// Every source page n is written as output page delta + n.
        /// </summary>
        public PDFCopier(PDFlib pdfLib, int document, int delta)
            : this(pdfLib, document, delta, null)
        {
        }

        /// <summary>
        /// pageMask holds, for each source page, its 0-based position among the written pages,
        /// or -1 when it is left out.
        /// </summary>
        public PDFCopier(PDFlib pdfLib, int document, int delta, int[] pageMask)
        {
            _pdfLib = pdfLib;
            _document = document;
            _delta = delta;
            _pageMask = pageMask;
        }

        /// <summary>
        /// The output page number of a source page, or 0 when the page is not written.
        /// </summary>
        private int TargetPage(int sourcePage)
        {
            if (sourcePage < 1)
            {
                return 0;
            }

            if (_pageMask == null)
            {
                return _delta + sourcePage;
            }

            if (sourcePage > _pageMask.Length || _pageMask[sourcePage - 1] == -1)
            {
                return 0;
            }

            return _delta + _pageMask[sourcePage - 1] + 1;
        }

        /// <summary>
        /// Copies the links of source page pagenum onto the current output page: web links as they
        /// are, links into the document only when their target page is written too.
        /// </summary>
        public void CopyPageAnnotations(int pagenum)
        {
            string page = string.Format(CultureInfo.InvariantCulture, "pages[{0}]/Annots", pagenum - 1);
            int count = (int)_pdfLib.pcos_get_number(_document, "length:" + page);
            for (int i = 0; i < count; i++)
            {
                string annotation = string.Format(CultureInfo.InvariantCulture, "{0}[{1}]", page, i);
                if (_pdfLib.pcos_get_number(_document, "length:" + annotation) == 0
                    || _pdfLib.pcos_get_string(_document, annotation + "/Subtype") != "Link")
                {
                    continue;
                }

                var rect = new double[4];
                for (int k = 0; k < 4; k++)
                {
                    rect[k] = _pdfLib.pcos_get_number(_document, string.Format(CultureInfo.InvariantCulture, "{0}/Rect[{1}]", annotation, k));
                }

                string option;
                if (IsUri(annotation))
                {
                    string url = _pdfLib.pcos_get_string(_document, annotation + "/A/URI");
                    int action = _pdfLib.create_action("URI", string.Format("url[{1}]={{{0}}}", url, url.Length));
                    option = string.Format(CultureInfo.InvariantCulture, "action={{activate {0}}} linewidth=0", action);
                }
                else
                {
                    int target = TargetPage((int)_pdfLib.pcos_get_number(_document, annotation + "/destpage"));
                    if (target == 0)
                    {
                        continue;
                    }

                    option = string.Format(CultureInfo.InvariantCulture, "destination={{page {0}}} linewidth=0", target);
                }

                _pdfLib.create_annotation(rect[0], rect[1], rect[2], rect[3], "Link", option);
            }
        }

        private bool IsUri(string annotation)
        {
            return _pdfLib.pcos_get_number(_document, "length:" + annotation + "/A") > 0
                && _pdfLib.pcos_get_string(_document, annotation + "/A/S") == "URI";
        }

        /// <summary>
        /// Copies all bookmarks at the top level of the output outline.
        /// </summary>
        public void CopyOutline()
        {
            CopyOutline(null, true);
        }

        /// <summary>
        /// With a title, adds a top-level bookmark on the first written page, under which the
        /// copied bookmarks go. Bookmarks whose page is not written are left out, together with
        /// the bookmarks below them.
        /// </summary>
        public void CopyOutline(string title, bool copyBookmarks)
        {
            int root = 0;
            if (title != null)
            {
                int first = 0;
                for (int page = 1; first == 0 && page <= (_pageMask == null ? 1 : _pageMask.Length); page++)
                {
                    first = TargetPage(page);
                }

                if (first == 0)
                {
                    return;
                }

                root = _pdfLib.create_bookmark(title, string.Format(CultureInfo.InvariantCulture, "destination={{page {0}}}", first));
            }

            if (!copyBookmarks)
            {
                return;
            }

            // parents[level] is the handle of the last bookmark written at that level.
            var parents = new Dictionary<int, int> { { 0, root } };
            int count = (int)_pdfLib.pcos_get_number(_document, "length:bookmarks");
            for (int i = 0; i < count; i++)
            {
                string bookmark = string.Format(CultureInfo.InvariantCulture, "bookmarks[{0}]", i);
                int level = (int)_pdfLib.pcos_get_number(_document, bookmark + "/level");
                int target = TargetPage((int)_pdfLib.pcos_get_number(_document, bookmark + "/destpage"));
                int parent;
                if (target == 0 || !parents.TryGetValue(level - 1, out parent))
                {
                    parents.Remove(level);
                    continue;
                }

                string text = _pdfLib.pcos_get_string(_document, bookmark + "/Title");
                parents[level] = _pdfLib.create_bookmark(text, string.Format(CultureInfo.InvariantCulture, "parent={0} destination={{page {1}}}", parent, target));
                // Deeper levels of an earlier branch must not take this bookmark's children.
                for (int deeper = level + 1; parents.Remove(deeper); deeper++)
                {
                }
            }
        }
    }
}
