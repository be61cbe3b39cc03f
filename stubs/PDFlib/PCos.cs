// Stand-in for the PDFlib .NET binding: the pCOS paths that 008 reads from an imported document:
// "length:pages", "length:bookmarks", "bookmarks[i]/Title|destpage|level", and object paths such
// as "pages[i]/Annots[j]/Rect[k]" or "length:pages[i]/Annots", with "destpage" (1-based, 0 for
// none) for a link's or bookmark's target page.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;

namespace PDFlib_dotnet
{
    internal static class PCos
    {
        public static double Number(PDFlib.ImportedDocument doc, string path)
        {
            object value = Evaluate(doc, path);
            if (value is PdfInteger) return ((PdfInteger)value).Value;
            if (value is PdfReal) return ((PdfReal)value).Value;
            if (value is PdfNumber) return double.Parse(value.ToString(), CultureInfo.InvariantCulture);
            if (value is int) return (int)value;
            throw new PDFlibException(1950, "pcos_get_number", "pCOS path '" + path + "' does not point to a number");
        }

        public static string String(PDFlib.ImportedDocument doc, string path)
        {
            object value = Evaluate(doc, path);
            if (value is PdfString) return ((PdfString)value).Value;
            if (value is PdfName) return ((PdfName)value).Value.TrimStart('/');
            if (value == null) throw new PDFlibException(1950, "pcos_get_string", "pCOS path '" + path + "' does not exist");
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Only pages and bookmarks can start a path here. pCOS's other roots, such as trailer or
        /// filename, resolve to null, so Number and String throw for them.
        /// </summary>
        private static object Evaluate(PDFlib.ImportedDocument doc, string path)
        {
            bool length = path.StartsWith("length:");
            if (length) path = path.Substring(7);
            var document = doc.Document;
            object current = null;
            foreach (Match part in Regex.Matches(path, @"([^/\[\]]+)(?:\[(\d+)\])?"))
            {
                string name = part.Groups[1].Value;
                int? index = part.Groups[2].Success ? int.Parse(part.Groups[2].Value, CultureInfo.InvariantCulture) : (int?)null;
                if (current == null && name == "pages")
                {
                    current = index.HasValue ? (object)document.Pages[index.Value] : document.Pages;
                    continue;
                }

                if (current == null && name == "bookmarks")
                {
                    var list = Bookmarks(document);
                    current = index.HasValue ? (object)list[index.Value] : list;
                    continue;
                }

                if (current is KeyValuePair<PdfOutline, int>)
                {
                    var bookmark = (KeyValuePair<PdfOutline, int>)current;
                    if (name == "level") return bookmark.Value;
                    if (name == "destpage") return PageNumber(document, bookmark.Key.DestinationPage);
                    if (name == "Title") return new PdfString(bookmark.Key.Title);
                }

                if (name == "destpage" && current is PdfDictionary)
                {
                    return DestinationPage(document, (PdfDictionary)current);
                }

                var dict = current as PdfDictionary;
                current = dict == null ? null : Deref(dict.Elements[name.StartsWith("/") ? name : "/" + name]);
                if (index.HasValue)
                {
                    var array = current as PdfArray;
                    current = array == null || index.Value >= array.Elements.Count ? null : Deref(array.Elements[index.Value]);
                }
            }

            if (length)
            {
                if (current is PdfPages) return ((PdfPages)current).Count;
                if (current is System.Collections.ICollection) return ((System.Collections.ICollection)current).Count;
                if (current is PdfArray) return ((PdfArray)current).Elements.Count;
                if (current is PdfDictionary) return ((PdfDictionary)current).Elements.Count;
                return 0;
            }

            return current;
        }

        private static object Deref(PdfItem item)
        {
            var reference = item as PdfReference;
            return reference != null ? reference.Value : (object)item;
        }

        /// <summary>The outline in reading order, each entry with its level (1 for the top).</summary>
        private static List<KeyValuePair<PdfOutline, int>> Bookmarks(PdfDocument document)
        {
            var list = new List<KeyValuePair<PdfOutline, int>>();
            Action<PdfOutlineCollection, int> walk = null;
            walk = (outlines, level) =>
            {
                foreach (PdfOutline outline in outlines)
                {
                    list.Add(new KeyValuePair<PdfOutline, int>(outline, level));
                    walk(outline.Outlines, level + 1);
                }
            };
            if (document.Outlines.Count > 0)
            {
                walk(document.Outlines, 1);
            }

            return list;
        }

        private static int PageNumber(PdfDocument document, PdfPage page)
        {
            for (int i = 0; page != null && i < document.PageCount; i++)
            {
                if (ReferenceEquals(document.Pages[i], page) || document.Pages[i].Reference == page.Reference)
                {
                    return i + 1;
                }
            }

            return 0;
        }

        private static PdfArray Lookup(PdfDictionary node, string key)
        {
            var pairs = Deref(node.Elements["/Names"]) as PdfArray;
            for (int i = 0; pairs != null && i + 1 < pairs.Elements.Count; i += 2)
            {
                var name = Deref(pairs.Elements[i]) as PdfString;
                if (name != null && name.Value == key)
                {
                    var value = Deref(pairs.Elements[i + 1]);
                    return value as PdfArray ?? (value is PdfDictionary ? Deref(((PdfDictionary)value).Elements["/D"]) as PdfArray : null);
                }
            }

            var kids = Deref(node.Elements["/Kids"]) as PdfArray;
            for (int i = 0; kids != null && i < kids.Elements.Count; i++)
            {
                var found = Lookup((PdfDictionary)Deref(kids.Elements[i]), key);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>The target page of a link's /Dest or /A /D array, or of the named destination they give.</summary>
        private static int DestinationPage(PdfDocument document, PdfDictionary annotation)
        {
            var dest = Deref(annotation.Elements["/Dest"]) as PdfArray;
            var action = Deref(annotation.Elements["/A"]) as PdfDictionary;
            if (dest == null && action != null)
            {
                dest = Deref(action.Elements["/D"]) as PdfArray;
            }

            if (dest == null)
            {
                // A named destination: look it up in the catalog's /Names /Dests tree.
                var name = Deref(annotation.Elements["/Dest"]) ?? (action != null ? Deref(action.Elements["/D"]) : null);
                var names = Deref(document.Internals.Catalog.Elements["/Names"]) as PdfDictionary;
                var tree = names != null ? Deref(names.Elements["/Dests"]) as PdfDictionary : null;
                string key = name is PdfString ? ((PdfString)name).Value : name is PdfName ? ((PdfName)name).Value.TrimStart('/') : null;
                dest = key != null && tree != null ? Lookup(tree, key) : null;
            }

            var target = dest != null && dest.Elements.Count > 0 ? dest.Elements[0] as PdfReference : null;
            for (int i = 0; target != null && i < document.PageCount; i++)
            {
                if (document.Pages[i].Reference == target)
                {
                    return i + 1;
                }
            }

            return 0;
        }
    }
}
