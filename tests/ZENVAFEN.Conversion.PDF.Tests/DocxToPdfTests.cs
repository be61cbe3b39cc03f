/*
 * Converts the sample .docx files with DocxToPDF and reads the resulting PDFs back: with PdfPig
 * for page text, images, letters and paths, and with PDFsharp for outlines, link annotations,
 * encryption and embedded files. Each test instance works in its own temporary directory, which
 * the constructor creates after initialising DocxToPDF without a key and which Dispose deletes.
 * Concat, Merge, Copy, Secure and Attach take PDFs made by Converted, and every failing call is
 * checked through GetLastError. Two tests go around the converter: one draws through the internal
 * painter by reflection, and one runs the example program under mono.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using IxleRen.XDoc.Print;
using IxleRen.XDoc.Print.Types;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;
using UglyToad.PdfPig;
using Xunit;
using ZENVAFEN.Conversion.PDF;
using Pig = UglyToad.PdfPig.PdfDocument;
using W = DocumentFormat.OpenXml.Wordprocessing;

// DocxToPDF keeps its licence key and last error in static fields.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZENVAFEN.Conversion.PDF.Tests
{
    /// <summary>
    /// Each call of DocxToPDF on the sample documents of examples/DocxToPdf, its output read back
    /// with PdfPig (text, images) and PDFsharp (outline, links, encryption, attachments).
    /// </summary>
    public class DocxToPdfTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps each test's output apart, since xUnit creates a new
        /// instance for every test.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "docxtopdf-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The sample documents are looked up in a sample folder next to the test assembly.
        /// </summary>
        private static readonly string Sample = Path.Combine(Path.GetDirectoryName(typeof(DocxToPdfTests).Assembly.Location), "sample", "sample.docx");
        private static readonly string Watermark = Path.Combine(Path.GetDirectoryName(typeof(DocxToPdfTests).Assembly.Location), "sample", "watermark.docx");

        public DocxToPdfTests()
        {
            Directory.CreateDirectory(_dir);
            // Init with no key must succeed, and its error text becomes the failure message if it
            // does not.
            Assert.True(DocxToPDF.Init(null), DocxToPDF.GetLastError());
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private string Out(string name)
        {
            return Path.Combine(_dir, name);
        }

        private string Converted(string docx, string name, int outline = 2)
        {
            string pdf = Out(name);
            // Outline defaults to 2. The watermark is converted with 0, and in the concatenated
            // outline its entry then has no children.
            Assert.True(DocxToPDF.Convert(docx, pdf, new DocxToPdfOptions { Outline = outline }), DocxToPDF.GetLastError());
            return pdf;
        }

        private static string[] Texts(string pdf)
        {
            using (var doc = Pig.Open(pdf))
            {
                // One text per page, in page order, so index 0 is page 1.
                return doc.GetPages().Select(p => p.Text).ToArray();
            }
        }

        /// <summary>
        /// Flattens the outline depth first with two spaces of indent per level, so an expected
        /// list can show the nesting.
        /// </summary>
        private static List<string> Outline(PdfOutlineCollection outlines, string indent = "")
        {
            var result = new List<string>();
            foreach (PdfOutline outline in outlines)
            {
                result.Add(indent + outline.Title);
                result.AddRange(Outline(outline.Outlines, indent + "  "));
            }

            return result;
        }

        private static List<PdfDictionary> Links(PdfPage page)
        {
            // Only annotations whose subtype is /Link are counted.
            return page.Annotations.Cast<PdfDictionary>().Where(a => a.Elements.GetName("/Subtype") == "/Link").ToList();
        }

        [Fact]
        public void Convert_LaysOutHeadingsFontsTableImageAndLinks()
        {
            string pdf = Converted(Sample, "sample.pdf");
            using (var doc = Pig.Open(pdf))
            {
                // The sample lays out on two pages, with the appendix on the second.
                Assert.Equal(2, doc.NumberOfPages);
                var page = doc.GetPage(1);
                foreach (var text in new[] { "Quarterly Report", "Region", "Sales", "1430", "the example site", "overview" })
                {
                    Assert.Contains(text, page.Text);
                }

                Assert.Contains("Appendix", doc.GetPage(2).Text);
                Assert.Single(page.GetImages());
                // The heading face and the body face.
                Assert.True(page.Letters.Select(l => l.FontName).Distinct().Count() >= 2);
                // Without a licence key each page carries the demo stamp.
                Assert.All(doc.GetPages(), p => Assert.Contains("demo stamp", p.Text));
            }

            var read = PdfReader.Open(pdf, PdfDocumentOpenMode.Import);
            // Heading levels are kept: two entries sit under the report heading, and the appendix
            // is at the top level.
            Assert.Equal(new[] { "Quarterly Report", "  Figures", "  Chart", "Appendix" }, Outline(read.Outlines));
            var links = Links(read.Pages[0]);
            Assert.Equal(2, links.Count);
            // One of the two links opens the web address through a /URI action.
            Assert.Contains(links, a => a.Elements.GetDictionary("/A").Elements.GetString("/URI") == "https://example.com/report");
        }

        /// <summary>One 200 pt page drawn straight through the (internal) PDF painter, for shapes that the sample's layout has none of.</summary>
        private string Painted(string name, Action<Painter> draw)
        {
            string pdf = Out(name);
            // The painter type is internal, so it is found by name and its methods are invoked by
            // reflection; only the Painter base methods are called directly.
            Type type = typeof(DocxToPDF).Assembly.GetType("ZENVAFEN.Conversion.PDF.PdfPainter");
            var painter = (Painter)Activator.CreateInstance(type, new object[] { null });
            // The calls follow the order document, page, drawing, end page, end document, and
            // Dispose comes after all of them.
            type.GetMethod("BeginDocument").Invoke(painter, new object[] { pdf, null });
            type.GetMethod("BeginPage").Invoke(painter, new object[] { 200.0, 200.0 });
            draw(painter);
            type.GetMethod("EndPage").Invoke(painter, null);
            type.GetMethod("EndDocument").Invoke(painter, null);
            ((IDisposable)painter).Dispose();
            return pdf;
        }

        /// <summary>The fill opacity (ExtGState /ca) in force at each fill of the first page.</summary>
        private static List<double> FillOpacities(string pdf)
        {
            var page = PdfReader.Open(pdf, PdfDocumentOpenMode.Import).Pages[0];
            var states = page.Resources.Elements.GetDictionary("/ExtGState");
            // q and Q save and restore the graphics state, opacity included, so this stack mirrors
            // them.
            var saved = new Stack<double>();
            var result = new List<double>();
            double opacity = 1;
            foreach (var op in ContentReader.ReadContent(page).OfType<COperator>())
            {
                switch (op.Name)
                {
                    case "q": saved.Push(opacity); break;
                    case "Q": opacity = saved.Pop(); break;
                    // gs applies a named ExtGState, and only a state that has /ca changes the fill
                    // opacity.
                    case "gs":
                        var state = states.Elements.GetDictionary(((CName)op.Operands[0]).Name);
                        if (state.Elements.ContainsKey("/ca")) opacity = state.Elements.GetReal("/ca");
                        break;
                    // Each f fill records the opacity in force at that point.
                    case "f": result.Add(opacity); break;
                }
            }

            return result;
        }

        [Fact]
        public void FillEllipse_Translucent_LeavesNextFillOpaque()
        {
            string pdf = Painted("ellipse-fill.pdf", p =>
            {
                // Alpha 128 of 255 gives a /ca of about 0.502, which rounds to 0.5. The rectangle
                // drawn next must be back at 1.0.
                p.FillEllipse(200, 200, 1000, 600, new Shading(Shading.ShadingStyle.Solid, new XColor(128, 255, 0, 0), XColor.White));
                p.FillRect(200, 1000, 1000, 600, new Shading(Shading.ShadingStyle.Solid, XColor.Black, XColor.White));
            });
            Assert.Equal(new[] { 0.5, 1.0 }, FillOpacities(pdf).Select(o => Math.Round(o, 1)));
        }

        [Fact]
        public void DrawEllipse_DashedBorder_LeavesNextFrameSolid()
        {
            string pdf = Painted("ellipse-border.pdf", p =>
            {
                p.DrawEllipse(200, 200, 1000, 600, new Border(LineStyle.Single, XColor.Black, 20) { DashStyle = XDashStyle.Dash });
                p.DrawFrame(200, 1000, 1000, 600, new Border(LineStyle.Single, XColor.Black, 20));
            });
            using (var doc = Pig.Open(pdf))
            {
                // The last stroked path is the frame, and an empty dash array means a solid line,
                // so the ellipse's dash did not carry over.
                Assert.Empty(doc.GetPage(1).Paths.Last(path => path.IsStroked).LineDashPattern.Value.Array);
            }
        }

        [Fact]
        public void Convert_RunWithZeroAdvanceWhitespace_KeepsTheCharactersAfterIt()
        {
            // U+2028 has no advance in the body face; both are dropped from the run.
            string docx = Out("separators.docx");
            File.Copy(Sample, docx);
            using (var doc = WordprocessingDocument.Open(docx, true))
            {
                // The paragraph is placed first in the body, so its text lands on page 1.
                doc.MainDocumentPart.Document.Body.PrependChild(new W.Paragraph(new W.Run(new W.Text("one\u2028two\u2028"))));
            }

            Assert.Contains("onetwo", Texts(Converted(docx, "separators.pdf"))[0]);
        }

        [Fact]
        public void Convert_InCommaDecimalCulture_WritesAdvancesAndOutline()
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                // de-DE formats decimals with a comma, while PDF syntax needs a point. The text
                // and all four outline entries must still read back.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                string pdf = Converted(Sample, "de.pdf");
                Assert.Contains("Quarterly Report", Texts(pdf)[0]);
                Assert.Equal(4, Outline(PdfReader.Open(pdf, PdfDocumentOpenMode.Import).Outlines).Count);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Convert_MissingInput_IsReportedThroughGetLastError()
        {
            // A failed call returns false and leaves its reason in GetLastError; for Copy, the
            // message names the missing file.
            Assert.False(DocxToPDF.Convert(Out("missing.docx"), Out("x.pdf"), null));
            Assert.NotNull(DocxToPDF.GetLastError());
            Assert.False(DocxToPDF.Copy(Out("missing.pdf"), Out("x.pdf"), "1", false));
            Assert.Contains("missing.pdf", DocxToPDF.GetLastError());
        }

        [Fact]
        public void Program_EachCallWithTooFewArguments_GivesUsageAndExit2()
        {
            // examples/DocxToPdf, each call one argument short (secure without /permpassword).
            string exe = Path.Combine(Path.GetDirectoryName(typeof(DocxToPdfTests).Assembly.Location), "DocxToPdf.exe");
            foreach (string args in new[] { "convert \"" + Sample + "\"", "concat a.pdf b.pdf", "merge a.pdf b.pdf", "secure s.pdf /openpassword=u", "copy a.pdf b.pdf", "attach a.pdf b.pdf" })
            {
                // The example runs under mono with stderr redirected and the temporary directory
                // as the working directory, so relative names such as a.pdf resolve there.
                var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + args) { UseShellExecute = false, RedirectStandardError = true, WorkingDirectory = _dir };
                using (var process = Process.Start(info))
                {
                    // stderr is read to the end before WaitForExit, so a full pipe cannot stall
                    // the process.
                    string error = process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    Assert.True(process.ExitCode == 2 && error.StartsWith("usage:"), args + ": exit " + process.ExitCode + ", " + error);
                }
            }
        }

        [Fact]
        public void Init_WithLicenceKey_FailsAsInvalid()
        {
            try
            {
                Assert.False(DocxToPDF.Init("ABC-123"));
                Assert.Contains("license", DocxToPDF.GetLastError(), StringComparison.OrdinalIgnoreCase);
            }
            finally
            {
                // Init(null) brings back the keyless static state for the tests that follow, even
                // when an assert above fails.
                DocxToPDF.Init(null);
            }
        }

        [Fact]
        public void Concat_TwoFilesAndAList_WithBookmarks()
        {
            string a = Converted(Sample, "a.pdf"), b = Converted(Watermark, "b.pdf", 0);
            // With these flags each source gets a top-level entry named after its file, with its
            // own bookmarks below. The result has 2 + 1 = 3 pages.
            Assert.True(DocxToPDF.Concat(a, b, Out("two.pdf"), false, true, true), DocxToPDF.GetLastError());
            var two = PdfReader.Open(Out("two.pdf"), PdfDocumentOpenMode.Import);
            Assert.Equal(3, two.PageCount);
            Assert.Equal(new[] { "a", "  Quarterly Report", "    Figures", "    Chart", "  Appendix", "b" }, Outline(two.Outlines));
            // The web link and the link to the bookmark are copied with the page.
            Assert.Equal(2, Links(two.Pages[0]).Count);

            // The second input is a comma list that contains empty entries. a, b and a give 2 + 1
            // + 2 = 5 pages, so page 3 is the watermark and page 4 starts the sample again.
            Assert.True(DocxToPDF.Concat(a, "," + b + ",," + a, Out("list.pdf"), false, false, false), DocxToPDF.GetLastError());
            var texts = Texts(Out("list.pdf"));
            Assert.Equal(5, texts.Length);
            Assert.Contains("DRAFT", texts[2]);
            Assert.Contains("Quarterly Report", texts[3]);
        }

        [Fact]
        public void Merge_WatermarkAsUnderlayOrOverlay_RepeatedOrNot()
        {
            string src = Converted(Sample, "src.pdf"), mark = Converted(Watermark, "mark.pdf", 0);
            // The first call's output is checked as an underlay placed only on page 1. The second
            // call's output is checked as an overlay repeated on every page.
            Assert.True(DocxToPDF.Merge(src, Out("under.pdf"), mark, false, false, false), DocxToPDF.GetLastError());
            Assert.True(DocxToPDF.Merge(src, Out("over.pdf"), mark, true, true, false), DocxToPDF.GetLastError());
            using (var under = Pig.Open(Out("under.pdf")))
            using (var over = Pig.Open(Out("over.pdf")))
            {
                // Content order: the underlay is drawn before the page, the overlay after it.
                Assert.StartsWith("DRAFT", under.GetPage(1).Text);
                // In the overlay, the page's own text comes before the mark.
                Assert.StartsWith("Quarterly", over.GetPage(1).Text);
                Assert.Contains("DRAFT", over.GetPage(1).Text);
                // One watermark page: without repeat the second page has none.
                Assert.DoesNotContain("DRAFT", under.GetPage(2).Text);
                Assert.Contains("DRAFT", over.GetPage(2).Text);
            }
        }

        [Fact]
        public void Secure_OpenPasswordAndNoPrint_InPlace()
        {
            string pdf = Converted(Sample, "secure.pdf");
            // Secure changes the file in place, and no file ending in .secured may be left beside
            // it.
            Assert.True(DocxToPDF.Secure(pdf, new SecureOptions { PermPassword = "owner1", OpenPassword = "user1", Print = false }), DocxToPDF.GetLastError());
            Assert.False(File.Exists(pdf + ".secured"));
            // Without the user password, the file cannot be opened.
            Assert.ThrowsAny<Exception>(() => PdfReader.Open(pdf, PdfDocumentOpenMode.Import));
            var doc = PdfReader.Open(pdf, "user1", PdfDocumentOpenMode.Import);
            Assert.Equal(2, doc.PageCount);
            int permissions = doc.SecurityHandler.Elements.GetInteger("/P");
            // In /P, the value 4 is the print bit, which Print = false clears. The value 16,
            // copying text and graphics, stays set.
            Assert.Equal(0, permissions & 4);
            Assert.NotEqual(0, permissions & 16);
        }

        [Fact]
        public void Copy_PageSet_KeepsIncludedLessExcluded()
        {
            string a = Converted(Sample, "a.pdf"), b = Converted(Watermark, "b.pdf", 0);
            Assert.True(DocxToPDF.Concat(a, b, Out("three.pdf"), false, false, true), DocxToPDF.GetLastError());
            // 1-3,!2 includes pages 1 to 3 and excludes page 2. That leaves the first sample page
            // and the watermark page.
            Assert.True(DocxToPDF.Copy(Out("three.pdf"), Out("copy.pdf"), "1-3,!2", false), DocxToPDF.GetLastError());
            var texts = Texts(Out("copy.pdf"));
            Assert.Equal(2, texts.Length);
            Assert.Contains("Quarterly Report", texts[0]);
            Assert.Contains("DRAFT", texts[1]);
            // The bookmark of the dropped page 2 goes; the others point at their new pages.
            var copy = PdfReader.Open(Out("copy.pdf"), PdfDocumentOpenMode.Import);
            Assert.Equal(new[] { "Quarterly Report", "  Figures", "  Chart" }, Outline(copy.Outlines));

            // A range that runs backwards is rejected.
            Assert.False(DocxToPDF.Copy(Out("three.pdf"), Out("bad.pdf"), "3-1", false));
            Assert.Contains("Invalid page range", DocxToPDF.GetLastError());
        }

        [Fact]
        public void Attach_NamedAndPlainFiles()
        {
            string pdf = Converted(Sample, "attach-src.pdf");
            // A bracketed prefix names the attachment, while the plain path after the comma keeps
            // its file name.
            Assert.True(DocxToPDF.Attach(pdf, Out("attached.pdf"), "[Report data] " + Sample + "," + Watermark), DocxToPDF.GetLastError());
            var doc = PdfReader.Open(Out("attached.pdf"), PdfDocumentOpenMode.Import);
            var names = doc.Internals.Catalog.Elements.GetDictionary("/Names").Elements.GetDictionary("/EmbeddedFiles").Elements.GetArray("/Names");
            // The name tree's /Names array alternates names and file specifications. The names
            // therefore sit at even indices, Count / 2 of them.
            var attached = Enumerable.Range(0, names.Elements.Count / 2).Select(i => names.Elements.GetString(2 * i)).ToList();
            Assert.Equal(new[] { "Report data", "watermark.docx" }, attached);

            Assert.False(DocxToPDF.Attach(pdf, Out("bad.pdf"), Out("nothere.txt")));
            Assert.Contains("does not exist", DocxToPDF.GetLastError());
            // Empty brackets are an error; the call does not fall back to the file name.
            Assert.False(DocxToPDF.Attach(pdf, Out("bad.pdf"), "[] " + Sample));
            Assert.Contains("without a name", DocxToPDF.GetLastError());
        }
    }
}
