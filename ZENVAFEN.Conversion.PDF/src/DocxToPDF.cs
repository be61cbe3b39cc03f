/*
 * Wraps the PDFlib library to produce and rework PDF files. Convert renders a Word document page
 * by page through a painter, and the other public operations each open a fresh PDFlib instance and
 * rebuild an output PDF page by page from one or more input PDFs: concatenating, stamping a
 * watermark, securing with passwords, copying a page selection or attaching files. Init should run
 * first, since it stores the license key and the version string that later calls apply to every
 * output. All operations share the static lastError: each public operation clears it on entry,
 * records any failure message there and returns true only when it is still null.
 */
namespace ZENVAFEN.Conversion.PDF
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Text;
    using System.Threading;

    using IxleRen.XDoc.Print;
    using IxleRen.XDoc.Word12Loader;

    using PDFlib_dotnet;

    public static class DocxToPDF
    {
        // 1 point = 20 twips = 1/72". Twips are points scaled by 20.
        private const double TwipsToPointScale = 0.05;

        /// <summary>
        /// License key stored by Init and applied to every PDFlib instance and PdfPainter created
        /// later; it stays null until Init runs.
        /// </summary>
        private static string _licenseKey = null;
        /// <summary>
        /// Shared error slot read by GetLastError; it holds the message of the most recent failed
        /// operation, or null after one that succeeded.
        /// </summary>
        private static string lastError = null;
        /// <summary>
        /// File version of this assembly, set by Init and written into the output's document info;
        /// it stays null if Init never ran, which the info calls turn into an empty suffix.
        /// </summary>
        private static string version = null;

        /// <summary>
        /// Called on each new PDFlib instance before any document is begun, so the license options
        /// are in force for the whole output.
        /// </summary>
        private static void SetLicense(PDFlib pdfLib)
        {
            // With a null or empty key no option is set at all, so the instance runs without a
            // license.
            if (!string.IsNullOrEmpty(_licenseKey))
            {
                pdfLib.option = "license=" + _licenseKey;
                pdfLib.option = "avoiddemostamp=true";
            }
        }

        #region Initialization

        /// <summary>
        /// Initializes static members of the DocxToPDF class.
        /// </summary>
        public static bool Init(string licenseKey)
        {
            // Any exception, whether from reading the file version or from creating the PDFlib
            // instance, is stored in lastError and Init returns false instead of throwing.
            try
            {
                var assembly = typeof(DocxToPDF).Assembly;
                version = FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion;

                _licenseKey = licenseKey;
                // A throwaway instance is created only to apply the key once, so a bad key or a
                // missing native library shows up here rather than in the first conversion.
                using (var pdfLib = new PDFlib())
                {
                    SetLicense(pdfLib);
                }

                return true;
            }
            catch (Exception e)
            {
                lastError = e.Message;
                return false;
            }
        }

        public static string GetLastError()
        {
            return lastError;
        }

        #endregion

        #region Conversion

        /// <summary>
        /// MS Word to PDF conversion.
        /// </summary>
        /// <param name="src">Source document.</param>
        /// <param name="dst">Destination PDF path.</param>
        /// <param name="options">Converison options.</param>
        public static bool Convert(string src, string dst, DocxToPdfOptions options)
        {
            // The worker thread below writes lastError, and the result depends on it staying null,
            // so it is cleared before the thread starts.
            lastError = null;
            // The whole load-and-render sequence runs on a dedicated thread whose apartment state
            // is set to STA; this method blocks until that thread finishes.
            var staThread = new Thread(
                () =>
                    {
                        try
                        {
                            // Exceptions from loading or rendering are caught at the bottom of
                            // this lambda and stored in lastError, because an exception on the
                            // worker thread would not reach the caller.
                            var loader = new Word12Loader();
                            using (var doc = loader.LoadFromFile(src))
                            {
                                // The painter receives the license key directly and is disposed
                                // after EndDocument has run in the inner finally.
                                using (var painter = new PdfPainter(_licenseKey))
                                {
                                    try
                                    {
                                        doc.Painter = painter;
                                        // Layout is calculated right after the painter is
                                        // attached, and the options are applied to the painter
                                        // after this call.
                                        doc.Calculate();
                                        // With null options the painter keeps its own defaults for
                                        // strictness, resolution, outline and archive format.
                                        if (options != null)
                                        {
                                            // A single DPI value is applied to both axes.
                                            painter.Strict = options.Strict;
                                            painter.DpiX = options.DPI;
                                            painter.DpiY = options.DPI;
                                            painter.Outline = options.Outline;

                                            if (options.PDFA)
                                            {
                                                painter.ArchiveFormat = PDFArchiveFormat.PDFA_1b;
                                            }
                                        }

                                        // The version is passed as it stands here, so it is null
                                        // if Init was not called.
                                        painter.BeginDocument(dst, version);

                                        // Pages are numbered from 1 to doc.Pages.Count, matching
                                        // how GetPageWidth, GetPageHeight and PrintPage are
                                        // called.
                                        for (int n = 1; n <= doc.Pages.Count; n++)
                                        {
                                            try
                                            {
                                                // Page sizes come from the document in twips and are
                                                // scaled to points; for example a width of 12240
                                                // twips becomes 12240 × 0.05 = 612 points.
                                                painter.BeginPage(
                                                    doc.GetPageWidth(n) * TwipsToPointScale, 
                                                    doc.GetPageHeight(n) * TwipsToPointScale);
                                                doc.PrintPage(n);
                                            }
                                            catch (Exception e)
                                            {
                                                // The first page that fails stops the loop, but
                                                // EndPage and then EndDocument still run, so the
                                                // output file is closed with the pages written up to
                                                // that point and the method returns false.
                                                lastError = e.Message;
                                                break;
                                            }
                                            finally
                                            {
                                                // EndPage runs even when BeginPage itself threw, so
                                                // each iteration closes whatever page it opened.
                                                painter.EndPage();
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        // EndDocument runs even if the painter options or
                                        // BeginDocument threw, so the painter is always asked to
                                        // close the output.
                                        painter.EndDocument();
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            lastError = e.Message;
                        }
                    });
            // The apartment state has to be set before Start; it cannot be changed once the thread
            // is running.
            staThread.SetApartmentState(ApartmentState.STA);
            staThread.Start();
            // Join makes the call synchronous, so lastError holds the worker's final result when
            // it is read on the next line.
            staThread.Join();
            return lastError == null;
        }

        #endregion

        #region Document concatenation support

        /// <summary>
        /// Writes file1 followed by file2 into dst. When file2 starts with a comma it is read as a
        /// comma-separated list of files, and all of them are appended in order after file1.
        /// </summary>
        public static bool Concat(
            string file1, string file2, string dst, bool PDFa, bool addBookmarks, bool copyBookmarks)
        {
            lastError = null;

            try
            {
                using (var pdfLib = new PDFlib())
                {
                    SetLicense(pdfLib);
                    // With errorpolicy=return, PDFlib calls report failure by returning -1 instead
                    // of throwing, so each such return value is checked and turned into an
                    // exception here.
                    pdfLib.option = "errorpolicy=return";

                    // In PDF/A mode the output is begun as PDF/A-1b and an sRGB profile is loaded
                    // as output intent; if either step returns -1 the operation fails.
                    if (PDFa)
                    {
                        if (pdfLib.begin_document(Path.GetFullPath(dst), "pdfa=PDF/A-1b:2005") == -1
                            || pdfLib.load_iccprofile("sRGB", "usage=outputintent") == -1)
                        {
                            throw new Exception("Error: " + pdfLib.errmsg);
                        }
                    }
                    else if (pdfLib.begin_document(Path.GetFullPath(dst), string.Empty) == -1)
                    {
                        throw new Exception("Error: " + pdfLib.errmsg);
                    }

                    pdfLib.set_info("Creator", "Galtarix CCM " + (version ?? string.Empty));
                    pdfLib.set_info("Title", Path.GetFileNameWithoutExtension(dst));

                    // delta counts the pages already written to the output; each Concat call
                    // receives it as the page offset for that file and returns the number of pages
                    // it added.
                    int delta = 0;
                    delta += Concat(pdfLib, Path.GetFullPath(file1), delta, addBookmarks, copyBookmarks);

                    // For example ",a.pdf,b.pdf" splits into "", "a.pdf" and "b.pdf"; the empty
                    // first entry is skipped. If file1 has 3 pages and a and b have 2 and 4, the
                    // offsets passed are 0, 3 and 5, and delta ends at 9.
                    if (file2.StartsWith(","))
                    {
                        string[] sources = file2.Split(',');
                        foreach (string src in sources)
                        {
                            if (!string.IsNullOrWhiteSpace(src))
                            {
                                delta += Concat(pdfLib, Path.GetFullPath(src), delta, addBookmarks, copyBookmarks);
                            }
                        }
                    }
                    else
                    {
                        // Without a leading comma file2 is taken as one path, even if it contains
                        // commas.
                        delta += Concat(pdfLib, Path.GetFullPath(file2), delta, addBookmarks, copyBookmarks);
                    }

                    // The output is finished only after every input was appended; any exception
                    // before this skips it, and the using block then disposes the instance.
                    pdfLib.end_document(string.Empty);
                }
            }
            catch (PDFlibException e)
            {
                // Exceptions that PDFlib throws despite errorpolicy=return are reported with their
                // number and the API call that raised them.
                lastError = "Error: PDFlib exception [" + e.errnum + "] " + e.apiname + ": " + e.errmsg;
            }
            catch (Exception e)
            {
                lastError = e.Message;
            }

            return lastError == null;
        }

        /// <summary>
        /// Concatenates PDF documents.
        /// </summary>
        /// <returns>Number of added pages.</returns>
        private static int Concat(PDFlib p, string file, int delta, bool addBookmarks, bool copyBookmarks)
        {
            // Appends every page of one input PDF to the output document that is currently open,
            // then passes its outline to the copier and returns the input's page count.
            int src1 = p.open_pdi_document(file, "usetags=false shrug=true");
            if (src1 == -1)
            {
                throw new Exception("Error: " + p.errmsg);
            }

            var copier = new PDFCopier(p, src1, delta);
            // The page count is read through pCOS as a number and cast to int.
            var end_page = (int)p.pcos_get_number(src1, "length:pages");

            /* Loop over all pages of the input document */
            for (int pagenum = 1; pagenum <= end_page; pagenum++)
            {
                int page = p.open_pdi_page(src1, pagenum, string.Empty);
                if (page == -1)
                {
                    throw new Exception("Error: " + p.errmsg);
                }

                // The 10 × 10 page size is only a placeholder: fit_pdi_page with adjustpage
                // resizes the page to the imported page.
                p.begin_page_ext(10, 10, string.Empty);
                p.fit_pdi_page(page, 0, 0, "adjustpage");
                // Annotations are copied while the output page is still open, between placing the
                // page and end_page_ext.
                copier.CopyPageAnnotations(pagenum);
                p.close_pdi_page(page);
                p.end_page_ext(string.Empty);
            }

            // With addBookmarks the file name without its extension is passed as the label,
            // otherwise null; copyBookmarks is passed through unchanged.
            copier.CopyOutline(addBookmarks ? Path.GetFileNameWithoutExtension(file) : null, copyBookmarks);
            p.close_pdi_document(src1);
            // The return value is the input's page count, which the caller adds to delta before
            // the next file.
            return end_page;
        }

        #endregion

        #region Document merge support

        /// <summary>
        /// Copies src into dst page by page and places pages of the watermark PDF on them, either
        /// beneath the source content or, with overlay, on top of it. repeat decides whether
        /// watermark pages cycle once the watermark document runs out.
        /// </summary>
        public static bool Merge(string src, string dst, string watermark, bool repeat, bool overlay, bool PDFa)
        {
            lastError = null;

            try
            {
                using (var pdfLib = new PDFlib())
                {
                    SetLicense(pdfLib);
                    pdfLib.option = "errorpolicy=return";

                    if (PDFa)
                    {
                        if (pdfLib.begin_document(Path.GetFullPath(dst), "pdfa=PDF/A-1b:2005") == -1
                            || pdfLib.load_iccprofile("sRGB", "usage=outputintent") == -1)
                        {
                            throw new Exception("Error: " + pdfLib.errmsg);
                        }
                    }
                    else if (pdfLib.begin_document(Path.GetFullPath(dst), string.Empty) == -1)
                    {
                        throw new Exception("Error: " + pdfLib.errmsg);
                    }

                    pdfLib.set_info("Creator", "Galtarix CCM " + (version ?? string.Empty));
                    pdfLib.set_info("Title", Path.GetFileNameWithoutExtension(dst));

                    // The watermark document is opened first so its page count is known before the
                    // source pages are processed.
                    int watermarkSource = pdfLib.open_pdi_document(Path.GetFullPath(watermark), "usetags=false shrug=true");
                    if (watermarkSource == -1)
                    {
                        throw new Exception("Error: " + pdfLib.errmsg);
                    }

                    // page is the next watermark page to use; it runs from 1 up to endpage and
                    // either wraps back to 1 or moves past endpage.
                    int page = 1;
                    int endpage = (int)pdfLib.pcos_get_number(watermarkSource, "length:pages");

                    int source = pdfLib.open_pdi_document(Path.GetFullPath(src), "usetags=false shrug=true");
                    if (source == -1)
                    {
                        throw new Exception("Error: " + pdfLib.errmsg);
                    }

                    int end_page = (int)pdfLib.pcos_get_number(source, "length:pages");
                    // The copier is created with offset 0, since this output holds only the pages
                    // of src.
                    var copier = new PDFCopier(pdfLib, source, 0);

                    /* Loop over all pages of the input document */
                    for (int pagenum = 1; pagenum <= end_page; pagenum++)
                    {
                        int source_page = pdfLib.open_pdi_page(source, pagenum, string.Empty);
                        if (source_page == -1)
                        {
                            throw new Exception("Error: " + pdfLib.errmsg);
                        }

                        // -1 means no watermark for this page; it is also the value checked before
                        // the watermark is placed and closed.
                        int watermark_page = -1;

                        // A watermark with no pages gives endpage 0, so this test fails and no
                        // page gets a watermark.
                        if (page <= endpage)
                        {
                            watermark_page = pdfLib.open_pdi_page(watermarkSource, page, "pdiusebox=media");
                            if (watermark_page == -1)
                            {
                                throw new Exception("Error: " + pdfLib.errmsg);
                            }

                            // For example, with a 2-page watermark and 5 source pages, repeat
                            // gives watermark pages 1, 2, 1, 2, 1; without repeat page goes on to
                            // 3, so pages 3 to 5 get none.
                            if (page == endpage && repeat != false)
                            {
                                page = 1;
                            }
                            else
                            {
                                page += 1;
                            }
                        }

                        /* Create a new page in the output document
                         * using the page format from the input document.
                         */
                        pdfLib.begin_page_ext(10, 10, string.Empty);
                        // Without overlay the watermark is placed before the source page, so the
                        // source content is drawn over it.
                        if (watermark_page != -1 && !overlay)
                        {
                            pdfLib.fit_pdi_page(watermark_page, 0, 0, string.Empty);
                        }

                        // Only the source page uses adjustpage, so the output page takes the
                        // source size and the watermark is placed at the origin at its own size.
                        pdfLib.fit_pdi_page(source_page, 0, 0, "adjustpage");
                        copier.CopyPageAnnotations(pagenum);
                        if (watermark_page != -1)
                        {
                            // overlay
                            if (overlay)
                            {
                                // With overlay the watermark is drawn after the source page and
                                // its annotations, so it covers the content.
                                pdfLib.fit_pdi_page(watermark_page, 0, 0, string.Empty);
                            }
                        }

                        // Both imported pages are closed before end_page_ext, each in every
                        // iteration.
                        pdfLib.close_pdi_page(source_page);
                        if (watermark_page != -1)
                        {
                            pdfLib.close_pdi_page(watermark_page);
                        }

                        pdfLib.end_page_ext(string.Empty);
                    }

                    // The outline comes from src only; nothing from the watermark's outline is
                    // copied.
                    copier.CopyOutline();
                    pdfLib.close_pdi_document(source);
                    pdfLib.close_pdi_document(watermarkSource);
                    pdfLib.end_document(string.Empty);
                }
            }
            catch (PDFlibException e)
            {
                lastError = "Error: PDFlib exception [" + e.errnum + "] " + e.apiname + ": " + e.errmsg;
            }
            catch (Exception e)
            {
                lastError = e.Message;
            }

            return lastError == null;
        }

        #endregion

        #region Document security support

        /// <summary>
        /// Rewrites file in place with encryption: a secured copy is built as file + ".secured",
        /// then it replaces the original.
        /// </summary>
        public static bool Secure(string file, SecureOptions options)
        {
            lastError = null;

            // create a temporary secured version of the source document
            try
            {
                using (var pdfLib = new PDFlib())
                {
                    SetLicense(pdfLib);
                    pdfLib.option = "errorpolicy=return";
                    var optList = new StringBuilder();
                    // Values go in braces preceded by their length in brackets; for example a
                    // permission password "abc" gives "masterpassword[3]={abc} ".
                    optList.AppendFormat("masterpassword[{1}]={{{0}}} ", options.PermPassword, options.PermPassword.Length);

                    // Each permission that the options turn off adds one keyword; when all four
                    // are allowed the permissions option is left out altogether.
                    var perm = new StringBuilder();
                    if (!options.Print)
                    {
                        perm.Append("noprint ");
                    }

                    if (!options.Copy)
                    {
                        perm.Append("nocopy ");
                    }

                    if (!options.Change)
                    {
                        perm.Append("nomodify ");
                    }

                    if (!options.FieldEdit)
                    {
                        perm.Append("noannots ");
                    }

                    if (perm.Length > 0)
                    {
                        optList.Append("permissions={");
                        optList.Append(perm);
                        optList.Append("} ");
                    }

                    // The open password is added only when it contains text other than white
                    // space, so without one the file opens freely and only the master password and
                    // permissions apply.
                    if (!string.IsNullOrWhiteSpace(options.OpenPassword))
                    {
                        optList.AppendFormat("userpassword[{1}]={{{0}}} ", options.OpenPassword, options.OpenPassword.Length);
                    }

                    // The encryption options take effect here when the output document is begun,
                    // before any page is written.
                    if (pdfLib.begin_document(Path.GetFullPath(file + ".secured"), optList.ToString()) == -1)
                    {
                        throw new Exception("Error: " + pdfLib.errmsg);
                    }

                    pdfLib.set_info("Creator", "Galtarix CCM " + (version ?? string.Empty));
                    pdfLib.set_info("Title", Path.GetFileNameWithoutExtension(file));

                    // The source is opened with usetags=true here, while Concat and Merge open
                    // their inputs with usetags=false.
                    int src = pdfLib.open_pdi_document(Path.GetFullPath(file), "usetags=true shrug=true");
                    if (src == -1)
                    {
                        throw new Exception("Error: " + pdfLib.errmsg);
                    }

                    var end_page = (int)pdfLib.pcos_get_number(src, "length:pages");
                    var copier = new PDFCopier(pdfLib, src, 0);

                    /* Loop over all pages of the input document */
                    for (int pagenum = 1; pagenum <= end_page; pagenum++)
                    {
                        int page = pdfLib.open_pdi_page(src, pagenum, string.Empty);
                        if (page == -1)
                        {
                            throw new Exception("Error: " + pdfLib.errmsg);
                        }

                        pdfLib.begin_page_ext(10, 10, string.Empty);
                        pdfLib.fit_pdi_page(page, 0, 0, "adjustpage");
                        copier.CopyPageAnnotations(pagenum);

                        pdfLib.close_pdi_page(page);
                        pdfLib.end_page_ext(string.Empty);
                    }

                    copier.CopyOutline();
                    pdfLib.close_pdi_document(src);
                    pdfLib.end_document(string.Empty);
                }

                // swap old with new version
                File.Delete(Path.GetFullPath(file));
                // Delete followed by Move is not atomic, so a failure between the two leaves only
                // the ".secured" file. The finally block then leaves it in place.
                File.Move(Path.GetFullPath(file + ".secured"), Path.GetFullPath(file));
            }
            catch (PDFlibException e)
            {
                lastError = "Error: PDFlib exception [" + e.errnum + "] " + e.apiname + ": " + e.errmsg;
            }
            catch (Exception e)
            {
                lastError = e.Message;
            }
            finally
            {
                // we're done - remove the temp file
                try
                {
                    // The secured temp file is removed only while the original path still exists;
                    // after the swap has succeeded the temp name no longer exists, and a missing
                    // file does not make File.Delete throw.
                    if (File.Exists(Path.GetFullPath(file)))
                    {
                        File.Delete(Path.GetFullPath(file + ".secured"));
                    }
                }
                catch
                {
                    // don't care
                }
            }

            return lastError == null;
        }

        #endregion
        /// <summary>
        /// Separators for ParsePageSet: commas between ranges, a dash inside a range.
        /// </summary>
        private static char[] commaList = { ',' };
        private static char[] dashList = { '-' };
        /// <summary>
        /// Returns, for each source page i, the zero-based output position in res[i - 1], or -1
        /// when the page is skipped. Ranges are "n", "n-m", "n-" or "-m", and a leading "!"
        /// excludes them; when no range includes pages, all pages are taken except those excluded.
        /// </summary>
        private static int[] ParsePageSet(string pages, int num)
        {
            // Both arrays get num + 1 slots so they can be indexed by page number starting at 1;
            // slot 0 is never used.
            var include = new bool[num + 1];
            var exclude = new bool[num + 1];
            // This stays true when the list is empty or holds only exclusions, which means all
            // pages are selected.
            bool nothingSelected = true;

            // Empty and white-space entries are skipped, so "1,,3" acts like "1,3".
            foreach (var range in pages.Split(commaList))
            {
                if (!string.IsNullOrWhiteSpace(range))
                {
                    // Text that is not a number makes int.Parse throw, and that exception reaches
                    // the caller's handler.
                    string[] parts = range.Split(dashList);

                    // "!" is removed only from the first part, so "!2-4" excludes pages 2 to 4.
                    bool exc = parts[0].StartsWith("!");
                    if (exc)
                    {
                        parts[0] = parts[0].Substring(1);
                    }

                    // A missing start means page 1, and a start below 1 is raised to 1; for
                    // example "-3" covers pages 1 to 3.
                    var first = 1;
                    if (!string.IsNullOrWhiteSpace(parts[0]))
                    {
                        first = Math.Max(1, int.Parse(parts[0]));
                    }

                    // A missing end means the last page, and an end above num is lowered to num;
                    // for example "4-" with num 6 covers pages 4 to 6.
                    var last = num;
                    // A single number selects just that page, and more than one dash is rejected
                    // as invalid.
                    if (parts.Length == 1)
                    {
                        last = first;
                    }
                    else if (parts.Length > 2)
                    {
                        throw new Exception(string.Format("Error: Invalid page range '{0}'.", range));
                    }
                    else if (!string.IsNullOrWhiteSpace(parts[1]))
                    {
                        last = Math.Min(num, int.Parse(parts[1]));
                    }

                    // Reversed ranges such as "5-2" are rejected rather than swapped.
                    if (last < first)
                    {
                        throw new Exception(string.Format("Error: Invalid page range '{0}'.", range));
                    }

                    // Exclusions are kept apart from inclusions, so an exclusion wins wherever the
                    // two overlap, whatever their order in the list.
                    if (exc)
                    {
                        for (int i = first; i <= last; i++)
                        {
                            exclude[i] = true;
                        }
                    }
                    else 
                    {
                        for (int i = first; i <= last; i++)
                        {
                            include[i] = true;
                        }

                        nothingSelected = false;
                    }
                }
            }

            // the array is supposed to contain the destination index for each source sequence number
            int[] res = new int[num];
            // j counts the pages kept so far, which makes it the output index of the next kept
            // page. For example "1-3,!2" with num 5 gives res = [0, -1, 1, -1, -1], while "!2"
            // alone gives [0, -1, 1, 2, 3].
            int j = 0;
            for (int i = 1; i <= num; i++)
            {
                if (nothingSelected || include[i])
                {
                    if (!exclude[i])
                    {
                        res[i - 1] = j++;
                        continue;
                    }
                }

                res[i - 1] = -1;
            }

            return res;
        }

        /// <summary>
        /// Copies to dest only the pages of src that the pages expression selects, keeping their
        /// order; an empty or white-space expression copies every page.
        /// </summary>
        public static bool Copy(string src, string dest, string pages, bool PDFa)
        {
            lastError = null;
            try
            {
                using (var pdfLib = new PDFlib())
                {
                    SetLicense(pdfLib);
                    pdfLib.option = "errorpolicy=return";

                    if (PDFa)
                    {
                        if (pdfLib.begin_document(Path.GetFullPath(dest), "pdfa=PDF/A-1b:2005") == -1
                            || pdfLib.load_iccprofile("sRGB", "usage=outputintent") == -1)
                        {
                            throw new Exception("Error: " + pdfLib.errmsg);
                        }
                    }
                    else if (pdfLib.begin_document(Path.GetFullPath(dest), string.Empty) == -1)
                    {
                        throw new Exception("Error: " + pdfLib.errmsg);
                    }

                    pdfLib.set_info("Creator", "Galtarix CCM " + (version ?? string.Empty));
                    pdfLib.set_info("Title", Path.GetFileNameWithoutExtension(dest));

                    int document = pdfLib.open_pdi_document(Path.GetFullPath(src), "usetags=true shrug=true");
                    if (document == -1)
                    {
                        throw new Exception("Error: " + pdfLib.errmsg);
                    }

                    var num = (int)pdfLib.pcos_get_number(document, "length:pages");
                    // Parse errors in the page expression are thrown from here after dest has been
                    // begun, and the exception handler records them.
                    var pageMask = ParsePageSet(pages, num);

                    // The copier receives the mask as well, unlike the other operations, which
                    // pass only the offset 0.
                    var copier = new PDFCopier(pdfLib, document, 0, pageMask);

                    for (int i = 1; i <= num; i++)
                    {
                        // A -1 entry is a page that the expression left out, so nothing is opened
                        // or written for it.
                        if (pageMask[i - 1] != -1)
                        {
                            int page = pdfLib.open_pdi_page(document, i, string.Empty);
                            if (page == -1)
                            {
                                throw new Exception("Error: " + pdfLib.errmsg);
                            }

                            pdfLib.begin_page_ext(10, 10, string.Empty);
                            pdfLib.fit_pdi_page(page, 0, 0, "adjustpage");
                            copier.CopyPageAnnotations(i);

                            pdfLib.close_pdi_page(page);
                            pdfLib.end_page_ext(string.Empty);
                        }
                    }

                    copier.CopyOutline();
                    pdfLib.close_pdi_document(document);

                    pdfLib.end_document(string.Empty);
                }
            }
            catch (PDFlibException e)
            {
                lastError = "Error: PDFlib exception [" + e.errnum + "] " + e.apiname + ": " + e.errmsg;
            }
            catch (Exception e)
            {
                lastError = e.Message;
            }

            return lastError == null;
        }

        /// <summary>
        /// Copies every page of src into dest and then embeds the files listed in files as document
        /// attachments. Entries are separated by commas, so a name or path in the list cannot
        /// itself contain a comma.
        /// </summary>
        public static bool Attach(string src, string dest, string files)
        {
            lastError = null;

            try
            {
                using (var pdfLib = new PDFlib())
                {
                    SetLicense(pdfLib);
                    pdfLib.option = "errorpolicy=return";
                    // This operation has no PDF/A option; the output is always begun with an empty
                    // option list.
                    if (pdfLib.begin_document(Path.GetFullPath(dest), string.Empty) == -1)
                    {
                        throw new Exception("Error: " + pdfLib.errmsg);
                    }

                    pdfLib.set_info("Creator", "Galtarix CCM " + (version ?? string.Empty));
                    pdfLib.set_info("Title", Path.GetFileNameWithoutExtension(dest));

                    int document = pdfLib.open_pdi_document(Path.GetFullPath(src), "usetags=true shrug=true");
                    if (document == -1)
                    {
                        throw new Exception("Error: " + pdfLib.errmsg);
                    }

                    var end_page = (int)pdfLib.pcos_get_number(document, "length:pages");
                    var copier = new PDFCopier(pdfLib, document, 0);

                    for (int pagenum = 1; pagenum <= end_page; pagenum++)
                    {
                        int page = pdfLib.open_pdi_page(document, pagenum, string.Empty);
                        if (page == -1)
                        {
                            throw new Exception("Error: " + pdfLib.errmsg);
                        }

                        pdfLib.begin_page_ext(10, 10, string.Empty);
                        pdfLib.fit_pdi_page(page, 0, 0, "adjustpage");
                        copier.CopyPageAnnotations(pagenum);

                        pdfLib.close_pdi_page(page);
                        pdfLib.end_page_ext(string.Empty);
                    }

                    copier.CopyOutline();
                    pdfLib.close_pdi_document(document);

                    // The attachment list is built up while the assets are loaded and handed to
                    // end_document, because the attachments are set when the document is finished.
                    var assets = new StringBuilder(string.Empty);
                    if (!string.IsNullOrWhiteSpace(files))
                    {
                        // Each entry is either a path or "[name]path"; for example "[Report]
                        // C:\x\a.txt" attaches C:\x\a.txt under the name "Report".
                        string[] fileArray = files.Split(','); 
                        assets.Append("attachments={ ");
                        for (int i = 0; i < fileArray.Length; i++)
                        {
                            string file = fileArray[i];
                            if (!string.IsNullOrWhiteSpace(file))
                            {
                                string spec = file.Trim();
                                // Without a bracketed name the attachment is named after the file
                                // name part of its path.
                                string name = Path.GetFileName(spec);
                                // LastIndexOf means the name ends at the last ']', so a name may
                                // itself contain ']'.
                                if (spec.StartsWith("["))
                                {
                                    int pos = spec.LastIndexOf(']');
                                    if (pos != -1)
                                    {
                                        // The name is taken from between the '[' and the last ']',
                                        // and the path from everything after it, each trimmed of
                                        // spaces.
                                        name = spec.Substring(1, pos - 1).Trim();
                                        spec = spec.Substring(pos + 1).Trim();
                                        if (string.IsNullOrWhiteSpace(name))
                                        {
                                            throw new Exception(string.Format("The attachments list contains a '[...]' expression without a name for attachment no. {0}.", i + 1));
                                        }
                                    }
                                    else
                                    {
                                        throw new Exception(string.Format("The attachments list contains a '[...]' expression without closing ']' delimiter for attachment no. {0}.", i + 1));
                                    }
                                }

                                // An empty path is an error, and the message names the attachment
                                // whenever a name was given.
                                if (string.IsNullOrWhiteSpace(spec))
                                {
                                    if (string.IsNullOrWhiteSpace(name))
                                    {
                                        throw new Exception(string.Format("No file attachment specified for attachment no. {0}", i + 1));
                                    }
                                    else
                                    {
                                        throw new Exception(string.Format("No file specified for attachment with name \"{0}\"", name));
                                    }
                                }

                                // Relative paths are checked against the current directory.
                                if (!File.Exists(spec))
                                {
                                    throw new Exception(string.Format("File attachment \"{0}\" does not exist", spec));
                                }

                                // use mime-type registration explicitly because of PDFlibNet 7 bug
                                string mimeType = "application/octet-stream";
                                // The MIME type defaults to application/octet-stream and is
                                // replaced by the registry's "Content Type" value for the
                                // extension under HKEY_CLASSES_ROOT when that value exists.
                                string ext = Path.GetExtension(spec);
                                if (!string.IsNullOrWhiteSpace(ext))
                                {
                                    var key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(ext);
                                    if (key != null)
                                    {
                                        object val = key.GetValue("Content Type");
                                        if (val != null)
                                        {
                                            mimeType = val.ToString();
                                        }
                                    }
                                }

                                // The name uses the same length-prefixed form as the passwords in
                                // Secure; for example "Report" gives "name[6]={Report}".
                                int ast = pdfLib.load_asset("Attachment", spec, string.Format("mimetype={0} name[{2}]={{{1}}}", mimeType, name, name.Length));
                                if (ast == -1)
                                {
                                    throw new Exception("Error: " + pdfLib.errmsg);
                                }

                                // Asset handles are collected with a space after each; for example
                                // handles 3 and 5 produce "attachments={ 3 5 }".
                                assets.AppendFormat("{0} ", ast);
                            }
                        }

                        assets.Append("}");
                    }

                    // When files is empty or white space the list stays empty and the document is
                    // finished without attachments.
                    pdfLib.end_document(assets.ToString());
                }
            }
            catch (PDFlibException e)
            {
                lastError = "Error: PDFlib exception [" + e.errnum + "] " + e.apiname + ": " + e.errmsg;
            }
            catch (Exception e)
            {
                lastError = e.Message;
            }

            return lastError == null;
        }
    }
}
