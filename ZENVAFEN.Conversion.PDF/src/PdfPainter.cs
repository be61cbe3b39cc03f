/*
 * Renders laid-out document pages into a PDF file through PDFlib. A caller calls BeginDocument,
 * then brackets each page with BeginPage and EndPage, and the base Painter's layout calls the
 * overridden draw methods in between. Coordinates arrive in twips with y growing downward; they
 * are converted to points with y measured up from the page bottom, using the page height stored by
 * BeginPage. Draw methods wrap their graphics-state changes in Save and Restore, which also count
 * the nesting depth so that EndPage can pop whatever is still open. The PDF/A level chosen before
 * BeginDocument can turn transparency off or turn tagging on, and unsupported features either
 * throw or are skipped depending on Strict.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Media;
using IxleRen.XDoc;
using IxleRen.XDoc.Print;
using IxleRen.XDoc.Print.Types;
using IxleRen.XDoc.Print.VML;
using PDFlib_dotnet;
using LineCap = IxleRen.XDoc.Print.Types.LineCap;
using Point = System.Windows.Point;
using Path = System.IO.Path;

namespace ZENVAFEN.Conversion.PDF
{
    internal class PdfPainter : Painter, IDisposable
    {
        /// <summary>
        /// A point is 20 twips, so multiplying by 0.05 converts twips to points; 1440 twips (one
        /// inch) becomes 72 points.
        /// </summary>
        internal const double TwipsToPointScale = 0.05;
        private const string MetafileNotSupportedText = "Vector metafile is not supported.";
        /// <summary>
        /// When true, NotSupportedError throws, and font or culture lookup failures in DrawTextExt
        /// throw instead of falling back.
        /// </summary>
        private bool _strict;
        private double _dpiX = 300.0;
        private double _dpiY = 300.0;
        /// <summary>
        /// These three flags start true and are only read here, at the top of the draw methods,
        /// which return at once when the matching flag is false.
        /// </summary>
        private bool _renderText = true;
        private bool _renderImages = true;
        private bool _renderGraphics = true;
        /// <summary>
        /// Built lazily by the ScriptTags property on first access and shared by all instances.
        /// </summary>
        private static Dictionary<string, string> _scriptTags;
        private string _defaultFontName = "Arial";
        /// <summary>
        /// Chooses the PDF/A conformance level that BeginDocument applies; it must be set before
        /// BeginDocument, because the tagging and transparency flags are derived from it there.
        /// </summary>
        private PDFArchiveFormat _archiveFormat = 0;
        /// <summary>
        /// Outline mode: 2 lets DrawOutline create bookmarks, 1 lets DrawBookmark add its names as
        /// bookmarks, and any other value creates neither kind.
        /// </summary>
        private int _outline = 0;
        /// <summary>
        /// Set by BeginDocument for the "a" conformance levels; it gates the structure-item calls
        /// in applyContentTag.
        /// </summary>
        private bool _tagged = false;
        /// <summary>
        /// Cleared by BeginDocument for PDF/A-1; when false, clipping masks cannot be recorded and
        /// gradient opacity or translucent fills throw.
        /// </summary>
        private bool _allowTransparency = true;
        private PDFlib _pdfLib;
        /// <summary>
        /// Handle of the font last loaded in DrawTextExt; the loads there use errorpolicy=return,
        /// so -1 means the load failed.
        /// </summary>
        private int _currentFont = -1;
        /// <summary>
        /// Page size in points, stored by BeginPage; the height flips y coordinates, and both size
        /// the page-wide transparency templates.
        /// </summary>
        private double _currentWidth;
        private double _currentHeight;
        /// <summary>
        /// True while the Save pushed by SetRotationPoint still awaits its Restore in
        /// ClearRotationPoint, so repeated SetRotationPoint calls push only one state.
        /// </summary>
        private bool _rotationPointSet;
        /// <summary>
        /// Number of Save calls not yet matched by Restore; RestoreAll pops down to zero at page
        /// end.
        /// </summary>
        private int _saveLevel;
        /// <summary>
        /// Name of the structure element that the page's next content goes into; applyContentTag
        /// opens it lazily.
        /// </summary>
        private string _currentContentTag;
        /// <summary>
        /// Handle returned by begin_item for the open structure item, or -1 when none is open.
        /// </summary>
        private int _currentContentTagId = -1;
        /// <summary>
        /// Recreated by BeginDocument and keyed by picture file name, so each image file is loaded
        /// at most once per document.
        /// </summary>
        private Dictionary<string, Image> _imageCache;
        protected bool fDisposed;

        /// <summary>
        /// Maps a culture's English name to the four-letter script tag passed to PDFlib as the
        /// shaping script in DrawTextExt. Lookup uses CultureInfo.EnglishName exactly, so only
        /// neutral cultures match: "ar" has the English name "Arabic" and gets "arab", while
        /// "he-IL" is "Hebrew (Israel)", which is no key, so it gets no shaping option.
        /// </summary>
        private static Dictionary<string, string> ScriptTags
        {
            get
            {
                if (_scriptTags == null)
                {
                    _scriptTags = new Dictionary<string, string>();
                    _scriptTags.Add("Arabic", "arab");
                    _scriptTags.Add("Armenian", "armn");
                    _scriptTags.Add("Balinese", "bali");
                    _scriptTags.Add("Bengali", "beng");
                    _scriptTags.Add("Bopomofo", "bopo");
                    _scriptTags.Add("Braille", "brai");
                    _scriptTags.Add("Buginese", "bugi");
                    _scriptTags.Add("Buhid", "buhd");
                    _scriptTags.Add("Byzantine Music", "byzm");
                    _scriptTags.Add("Canadian Syllabics", "cans");
                    _scriptTags.Add("Cherokee", "cher");
                    _scriptTags.Add("CJK Ideographic", "hani");
                    _scriptTags.Add("Coptic", "copt");
                    _scriptTags.Add("Cypriot Syllabary", "cprt");
                    _scriptTags.Add("Cyrillic", "cyrl");
                    _scriptTags.Add("Default", "DFLT");
                    _scriptTags.Add("Deseret", "dsrt");
                    _scriptTags.Add("Devanagari", "deva");
                    _scriptTags.Add("Ethiopic", "ethi");
                    _scriptTags.Add("Georgian", "geor");
                    _scriptTags.Add("Glagolitic", "glag");
                    _scriptTags.Add("Gothic", "goth");
                    _scriptTags.Add("Greek", "grek");
                    _scriptTags.Add("Gujarati", "gujr");
                    _scriptTags.Add("Gurmukhi", "guru");
                    _scriptTags.Add("Hangul Jamo", "jamo");
                    _scriptTags.Add("Hangul", "hang");
                    _scriptTags.Add("Hanunoo", "hano");
                    _scriptTags.Add("Hebrew", "hebr");
                    _scriptTags.Add("Hiragana", "kana");
                    _scriptTags.Add("Katakana", "kana");
                    _scriptTags.Add("Javanese", "java");
                    _scriptTags.Add("Kannada", "knda");
                    _scriptTags.Add("Kharosthi", "khar");
                    _scriptTags.Add("Khmer", "khmr");
                    // Tags shorter than four letters are padded with spaces to four characters, as
                    // here and for N'ko and Yi.
                    _scriptTags.Add("Lao", "lao ");
                    _scriptTags.Add("Latin", "latn");
                    _scriptTags.Add("Limbu", "limb");
                    _scriptTags.Add("Linear B", "linb");
                    _scriptTags.Add("Malayalam", "mlym");
                    _scriptTags.Add("Mongolian", "mong");
                    _scriptTags.Add("Musical Symbols", "musc");
                    _scriptTags.Add("Myanmar", "mymr");
                    _scriptTags.Add("N'ko", "nko ");
                    _scriptTags.Add("Ogham", "ogam");
                    _scriptTags.Add("Old Italic", "ital");
                    _scriptTags.Add("Old Persian Cuneiform", "xpeo");
                    _scriptTags.Add("Oriya", "orya");
                    _scriptTags.Add("Osmanya", "osma");
                    _scriptTags.Add("Phags-pa", "phag");
                    _scriptTags.Add("Phoenician", "phnx");
                    _scriptTags.Add("Runic", "runr");
                    _scriptTags.Add("Shavian", "shaw");
                    _scriptTags.Add("Sinhala", "sinh");
                    _scriptTags.Add("Sumero-Akkadian Cuneiform", "xsux");
                    _scriptTags.Add("Syloti Nagri", "sylo");
                    _scriptTags.Add("Syriac", "syrc");
                    _scriptTags.Add("Tagalog", "tglg");
                    _scriptTags.Add("Tagbanwa", "tagb");
                    _scriptTags.Add("Tai Le", "tale");
                    _scriptTags.Add("Tai Lu", "talu");
                    _scriptTags.Add("Tamil", "taml");
                    _scriptTags.Add("Telugu", "telu");
                    _scriptTags.Add("Thaana", "thaa");
                    _scriptTags.Add("Thai", "thai");
                    _scriptTags.Add("Tibetan", "tibt");
                    _scriptTags.Add("Tifinagh", "tfng");
                    _scriptTags.Add("Ugaritic Cuneiform", "ugar");
                    _scriptTags.Add("Yi", "yi  ");
                }
                return _scriptTags;
            }
        }

        /// <summary>
        /// Creates the PDFlib object that this painter owns until Dispose. The license options are
        /// set only when a key is given; the global errorpolicy=exception makes failing PDFlib
        /// calls throw PDFlibException unless a call overrides it with errorpolicy=return, as the
        /// font loads in DrawTextExt do.
        /// </summary>
        public PdfPainter(string licenseKey)
        {
            _pdfLib = new PDFlib();
            if (!string.IsNullOrEmpty(licenseKey))
            {
                _pdfLib.option = "license=" + licenseKey;
                _pdfLib.option = "avoiddemostamp=true";
            }
            _pdfLib.option = "errorpolicy=exception";
        }

        /// <summary>
        /// The finalizer passes false, so it only sets the flag; the PDFlib object is released only
        /// through an explicit Dispose.
        /// </summary>
        ~PdfPainter()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);

            // take this instance of the object off the finalization queue 
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Repeated calls return early once fDisposed is set; after disposal PdfLib returns null
        /// and every drawing call would fail.
        /// </summary>
        protected virtual void Dispose(bool disposeManaged)
        {
            if (fDisposed) return;
            if (disposeManaged)
            {
                if (_pdfLib != null)
                {
                    _pdfLib.Dispose();
                    _pdfLib = null;
                }
            }
            fDisposed = true;
        }

        internal bool Strict
        {
            get { return _strict; }
            set { _strict = value; }
        }

        internal double DpiX
        {
            get { return _dpiX; }
            set { _dpiX = value; }
        }

        internal double DpiY
        {
            get { return _dpiY; }
            set { _dpiY = value; }
        }

        internal int Outline
        {
            get { return _outline; }
            set { _outline = value; }
        }

        /// <summary>
        /// Read by BeginDocument, so changing it after the document has begun has no effect on that
        /// document.
        /// </summary>
        internal PDFArchiveFormat ArchiveFormat
        {
            get { return _archiveFormat; }
            set { _archiveFormat = value; }
        }

        internal PDFlib PdfLib
        {
            get { return _pdfLib; }
        }

        /// <summary>
        /// Reflects the value after BeginDocument; BeginDocument clears it for PDF/A-1 and nothing
        /// in this class sets it back to true.
        /// </summary>
        public bool AllowTransparency
        {
            get
            {
                return _allowTransparency;
            }
        }

        /// <summary>
        /// Starts a new output file: it resets the image cache, builds the begin_document option
        /// string from the archive format, adds an output intent for PDF/A, and writes the Creator
        /// and Title info. _tagged and _allowTransparency are only ever changed here, and only in
        /// one direction, so they keep their values if the same painter begins another document.
        /// </summary>
        public void BeginDocument(string fileName, string version)
        {
            _imageCache = new Dictionary<string, Image>();
            // Options are appended with a leading space each, so the combined string stays a
            // space-separated PDFlib option list.
            var args = "";

            // PDF/A standard conformance.
            switch (_archiveFormat)
            {
                case PDFArchiveFormat.PDFA_1a:
                    args += " pdfa=PDF/A-1a:2005";
                    _tagged = true;
                    _allowTransparency = false;
                    break;
                case PDFArchiveFormat.PDFA_1b:
                    args += " pdfa=PDF/A-1b:2005";
                    _allowTransparency = false;
                    break;
                case PDFArchiveFormat.PDFA_2a:
                    args += " pdfa=PDF/A-2a";
                    _tagged = true;
                    break;
                case PDFArchiveFormat.PDFA_2b:
                    args += " pdfa=PDF/A-2b";
                    break;
                case PDFArchiveFormat.PDFA_3a:
                    args += " pdfa=PDF/A-3a";
                    _tagged = true;
                    break;
                case PDFArchiveFormat.PDFA_3b:
                    args += " pdfa=PDF/A-3b";
                    break;
            }
            
            // tagged PDF structure elements
            if (_tagged)
            {
                // The root structure element is Document; pages later open P items beneath it
                // through startContentTag and applyContentTag.
                args += " tagged=true tag={tagname=Document}";
            }

            // begin document
            _pdfLib.begin_document(fileName, args);

            // create output intent matching the standard color profile of PDF/A standard
            if (_archiveFormat != PDFArchiveFormat.None)
            {
                // Gives PDF/A output an sRGB output intent, which matches the DeviceRGB colors
                // that every setcolor call here uses.
                _pdfLib.load_iccprofile("sRGB", "usage=outputintent");
            }

            // The version string is treated as empty when null; the Title is the output file name
            // without its extension, so "C:\out\report.pdf" gives "report".
            _pdfLib.set_info("Creator", "Galtarix CCM " + (version ?? ""));
            _pdfLib.set_info("Title", Path.GetFileNameWithoutExtension(fileName));
        }

        public void EndDocument()
        {
            _pdfLib.end_document(string.Empty);
        }

        /// <summary>
        /// Width and height are in points and go straight to begin_page_ext; they are also stored
        /// for the y flip. The P structure tag is only named here and opened later by the first
        /// drawing call, so a page with no content gets no item.
        /// </summary>
        public void BeginPage(double width, double height)
        {
            _currentWidth = width;
            _currentHeight = height;
            _pdfLib.begin_page_ext(width, height, string.Empty);
            startContentTag("P");
        }

        /// <summary>
        /// The order matters: RestoreAll pops any state left by clipping or rotation, then the
        /// structure item is closed, and only then is the page ended, so begin_item, save and
        /// end_page nest correctly.
        /// </summary>
        public void EndPage()
        {
            RestoreAll();
            endContentTag();
            _pdfLib.end_page_ext(string.Empty);
        }

        public override bool ReadyToCalculate
        {
            get
            {
                return true;   // There is no difference between calculation and printing.
            }
        }

        /// <summary>
        /// Always true, like ReadyToCalculate, because this painter has no separate calculation
        /// mode.
        /// </summary>
        public override bool ReadyToPrint
        {
            get
            {
                return true;
            }
        }

        public override void InitializePagePrint()
        {
            base.InitializePagePrint();
        }

        /// <summary>
        /// Pushes a state and, when transparency is allowed, starts recording a page-sized
        /// transparency-group template. Lines drawn during a clipping pass go into that template
        /// through DrawBorderMask until ApplyNewClippingGeometry turns it into a soft mask. With
        /// transparency off no template opens and sliceTemplate stays -1, but the pushed state
        /// remains until RemoveLastClippingGeometry.
        /// </summary>
        public override void InitializeNewClippingGeometry()
        {
            Save();
            if (_allowTransparency)
            {
                sliceTemplate = _pdfLib.begin_template_ext(_currentWidth, _currentHeight, string.Format("transparencygroup={{colorspace=DeviceRGB}}"));
            }
            else
            {
                NotSupportedError("multiline borders are not supported in PDF/A-1");
            }
        }

        /// <summary>
        /// Pops the state pushed by InitializeNewClippingGeometry, which also drops any soft mask
        /// that ApplyNewClippingGeometry installed on it.
        /// </summary>
        public override void RemoveLastClippingGeometry()
        {
            Restore();
        }
        /// <summary>
        /// Handle of the template being recorded as a clipping mask, or -1 when none is recording.
        /// </summary>
        int sliceTemplate = -1;
        /// <summary>
        /// Closes the recording template and installs it as a luminosity soft mask, so white mask
        /// strokes keep later drawing visible and black ones hide it. The mask belongs to the
        /// current graphics state and lasts until the matching Restore; resetting the handle to -1
        /// makes a second call do nothing.
        /// </summary>
        public override void ApplyNewClippingGeometry()
        {
            if (sliceTemplate != -1)
            {
                _pdfLib.end_template_ext(_currentWidth, _currentHeight);
                int gState = _pdfLib.create_gstate("softmask={template=" + sliceTemplate + " type=luminosity}");
                _pdfLib.gstate = gState;
                sliceTemplate = -1;
            }
        }

        /// <summary>
        /// Clips to a rectangle given in twips. Each non-zero call pushes a state, so nested clips
        /// intersect, and the all-zero rectangle is the signal to pop one. For example, left 1440,
        /// top 1440, width 2880 and height 720 on a 792-point page give x 72, y 792 - 108 = 684, w
        /// 144 and h 36.
        /// </summary>
        public override void SetClipRect(float left, float top, float width, float height)
        {
            if (left == 0 && top == 0 && width == 0 && height == 0)
            {
                Restore();
                return;
            }

            applyContentTag();

            double x = left * TwipsToPointScale;
            // PDF rectangles start at their lower-left corner, so the flip uses the bottom edge,
            // top + height, not the top.
            double y = _currentHeight - (top + height) * TwipsToPointScale;
            double w = width * TwipsToPointScale;
            double h = height * TwipsToPointScale;
            
            Save();     // the corresponding Restore is done when 0, 0, 0, 0 is passed in.
            _pdfLib.rect(x, y, w, h);
            _pdfLib.clip();
        }

        /// <summary>
        /// Flipping is only reported as unsupported: it throws under Strict and otherwise nothing
        /// is flipped.
        /// </summary>
        public override void SetFlips(float left, float top, float width, float height, bool horizontalFlip, bool verticalFlip)
        {
            NotSupportedError("Flipping the coordinate system (Set) is not supported");
        }

        public override void ClearFlips()
        {
            NotSupportedError("Flipping the coordinate system (Clear) is not supported.");
        }

        /// <summary>
        /// Rotates the coordinate system by a quarter turn for vertical text, so that the point
        /// original lands on target. With original (100, 700) and target (200, 500) in points,
        /// Bottom2Top translates by (200 - 700, 100 + 500) = (-500, 600) and then rotates by -90,
        /// which takes (100, 700) to (700, -100) and so to (200, 500). Any other direction throws,
        /// whatever Strict says.
        /// </summary>
        public override void SetRotationPoint(IxleRen.XDoc.Print.Point original, IxleRen.XDoc.Print.Point target, TextDirection direction)
        {
            if (!_rotationPointSet)
            {
                Save();         // the corresponding Restore is done in ClearRotationPoint.
                _rotationPointSet = true;
            }

            base.SetRotationPoint(original, target, direction);
            double x1 = original.X * TwipsToPointScale;
            double y1 = _currentHeight - original.Y * TwipsToPointScale;
            double x2 = target.X * TwipsToPointScale;
            double y2 = _currentHeight - target.Y * TwipsToPointScale;
            switch (direction)
            {
                case TextDirection.Bottom2Top:
                case TextDirection.LeftToRightVertically:
                    _pdfLib.translate(x2 - y1, x1 + y2);
                    _pdfLib.rotate(-90.0);
                    break;
                case TextDirection.Top2Bottom:
                    _pdfLib.translate(x2 + y1, y2 - x1);
                    _pdfLib.rotate(90.0);
                    break;
                default:
                    throw new PDFConversionException("Unsupported text direction: " + direction);
            }
        }

        /// <summary>
        /// Shifts by deltas and then rotates by angle about rotationPoint by translating to the
        /// pivot, rotating and translating back. Both y values are negated because page y points
        /// up; for the same reason the angle is negated, so a turn that is clockwise in the
        /// downward-y layout space stays clockwise on the page. Repeated calls add their transforms
        /// onto the one saved state.
        /// </summary>
        public override void SetRotationPoint(IxleRen.XDoc.Print.Point rotationPoint, IxleRen.XDoc.Print.Point deltas, double angle)
        {
            if (!_rotationPointSet)
            {
                Save();         // the corresponding Restore is done in ClearRotationPoint.
                _rotationPointSet = true;
            }

            base.SetRotationPoint(rotationPoint, deltas, angle);
            _pdfLib.translate(deltas.X * TwipsToPointScale, -deltas.Y * TwipsToPointScale);
            _pdfLib.translate(rotationPoint.X * TwipsToPointScale, _currentHeight - rotationPoint.Y * TwipsToPointScale);
            _pdfLib.rotate(-angle);
            _pdfLib.translate(-rotationPoint.X * TwipsToPointScale, -(_currentHeight - rotationPoint.Y * TwipsToPointScale));
        }

        /// <summary>
        /// Restores only when a rotation Save is pending, so a call with no rotation set only
        /// reaches the base method.
        /// </summary>
        public override void ClearRotationPoint()
        {
            if (_rotationPointSet)
            {
                _rotationPointSet = false;
                Restore();
            }
            base.ClearRotationPoint();
        }

        /// <summary>
        /// Draws one run of text with PDFlib's fit_textline, placing each character by the layout's
        /// own advance widths. It loads the font and sets the size and color, builds the option
        /// list (advances, horizontal scaling, right-to-left placement, link matchbox, shaping
        /// script), draws, adds a link annotation if there is one, and finally draws any
        /// strikethrough or underline. It expects at most one advance per character of text, since
        /// advance i is paired with character i in the whitespace check.
        /// </summary>
        public override void DrawTextExt(bool rightToLeft, float xStart, float baseline, string text, List<ushort> glyphs, List<float> widths, HyperlinkField link)
        {
            if (!_renderText)
                return;

            if (string.IsNullOrEmpty(text))
                return;

            applyContentTag();

            // DOCX advance widths
            List<double> advanceWidths = widths.ConvertAll<double>(new Converter<float, double>(Convert.ToDouble));

            // Select the proper font.
            var familyName = "";
            // The first non-empty family name is used only by the second, family-name font load
            // below.
            foreach (var v in TypefaceForDrawing.FamilyNames)
            {
                if (!string.IsNullOrEmpty(v.Value))
                {
                    familyName = v.Value;
                    break;
                }
            }

            // With simulated bold, -0.04 * FontSize twips is added to every advance. At FontSize
            // 240 (12 pt) that is -9.6 twips, so each advance shrinks by 0.48 pt.
            double bold = 0;
            string style;
            switch (TypefaceForDrawing.StyleSimulations)
            {
                case StyleSimulations.BoldSimulation:
                    bold = -0.04 * fCurrentAttributes.FontSize;
                    style = "bold";
                    break;
                case StyleSimulations.ItalicSimulation:
                    style = "italic";
                    break;
                case StyleSimulations.BoldItalicSimulation:
                    bold = -0.04 * fCurrentAttributes.FontSize;
                    style = "bolditalic";
                    break;
                case StyleSimulations.None:
                default:
                    style = "normal";
                    break;
            }

            // The first attempt loads the font file itself: the FontOutline resource maps the
            // file-name stem to the path, so "C:/Windows/Fonts/arial.ttf" is loaded under the name
            // "arial".
            string fontPath = TypefaceForDrawing.FontUri.AbsolutePath;
            string fontName = Path.GetFileNameWithoutExtension(fontPath);
            _pdfLib.option = string.Format("FontOutline={{{0}={1}}}", fontName, fontPath);
            // Symbol fonts are loaded with their builtin encoding instead of unicode.
            string unicode = "unicode";
            if (TypefaceForDrawing.Symbol)
                unicode = "builtin";
            // errorpolicy=return overrides the global exception policy, so a failed load returns
            // -1 and the fallbacks below can run.
            _currentFont = _pdfLib.load_font(fontName, unicode, string.Format("readkerning=False embedding=true fontstyle={0} errorpolicy=return", style));

            // The second attempt loads by family name, with the style read from the typeface's
            // Style and Weight as case-insensitive text. Only a Weight that reads exactly "Bold"
            // counts as bold, so SemiBold or ExtraBold load as normal or italic.
            if (_currentFont == -1)
            {
                FontStyle fontStyle = TypefaceForDrawing.Style;
                bool italic = string.Compare(fontStyle.ToString(), "Italic", true, CultureInfo.InvariantCulture) == 0 || string.Compare(TypefaceForDrawing.Style.ToString(), "Oblique", true, CultureInfo.InvariantCulture) == 0;
                bool bold2 = string.Compare(TypefaceForDrawing.Weight.ToString(), "Bold", true, CultureInfo.InvariantCulture) == 0;

                if (italic)
                {
                    if (bold2)
                    {
                        style = "bolditalic";
                        bold = -0.04 * fCurrentAttributes.FontSize;
                    }
                    else
                    {
                        style = "italic";
                    }
                }
                else if (bold2)
                {
                    style = "bold";
                    bold = -0.04 * fCurrentAttributes.FontSize;
                }
                else
                {
                    style = "normal";
                }

                _currentFont = _pdfLib.load_font(familyName, unicode, string.Format("readkerning=False embedding=true fontstyle={0} errorpolicy=return", style));
                if (_currentFont == -1)
                {
                    // The last resort loads the default font with the same style and writes a
                    // warning to the console; under Strict a failed family load throws instead.
                    if (Strict)
                        throw new PDFConversionException("failed to load font: " + familyName);
                    _currentFont = _pdfLib.load_font(_defaultFontName, unicode, string.Format("readkerning=False embedding=true fontstyle={0} errorpolicy=return", style));
                    Console.WriteLine(string.Format("warning: could not load font : {0}, using {1} instead.", familyName, _defaultFontName));
                }
            }

            // This state spans the whole run, holding the font and color, and is popped by the
            // final Restore at the end of the method.
            Save();
            _pdfLib.setfont(_currentFont, fCurrentAttributes.FontSize * TwipsToPointScale);

            // Set text color
            double r = fCurrentTextBrush.Color.R / 255.0;
            double g = fCurrentTextBrush.Color.G / 255.0;
            double b = fCurrentTextBrush.Color.B / 255.0;
            _pdfLib.setcolor("fillstroke", "rgb", r, g, b, 0.0);

            double x = xStart * TwipsToPointScale;
            // The vertical offset is subtracted from the baseline in twips before the flip, so a
            // positive offset raises the text: baseline 1440 and offset 60 on a 792-point page
            // give y = 792 - 69 = 723.
            double y = _currentHeight - (baseline - fCurrentAttributes.TotalVerticalOffset) * TwipsToPointScale;

            List<double> textFitList = advanceWidths;
            double spacingFactor = 1;
            // A character scale other than 1 pushes a state, popped after the link annotation. A
            // positive scale divides every advance and sets horizscaling to the scale: at 1.5 an
            // advance of 200 twips becomes 133.33 and horizscaling becomes 150. A negative scale
            // moves the origin to the text position and stretches y by the scale's magnitude; 0
            // only pushes the state.
            if (fCurrentAttributes.CharacterScale != 1)
            {
                Save();
                if (fCurrentAttributes.CharacterScale > 0)
                {
                    double scaleResult = 1 / fCurrentAttributes.CharacterScale;
                    textFitList = new List<double>(advanceWidths);
                    for (int i = 0; i < textFitList.Count; i++)
                    {
                        textFitList[i] = textFitList[i] * scaleResult;
                    }
                    spacingFactor = fCurrentAttributes.CharacterScale;
                }
                else if (fCurrentAttributes.CharacterScale < 0)
                {
                    _pdfLib.translate(x, y);
                    _pdfLib.scale(1, -fCurrentAttributes.CharacterScale);
                    x = y = 0;
                }
            }

            // Kerning is off and character and word spacing are zero, so the xadvancelist alone
            // fixes every character's position.
            StringBuilder options = new StringBuilder();
            options.Append("leader={alignment={none}} kerning=False charspacing=0 wordspacing=0 xadvancelist={ ");
            int removed = 0;
            // The run's text as given, indexed like advanceWidths, for the word underline below.
            string runText = text;
            for (int i = 0; i < textFitList.Count; i++)
            {
                double fontSize = textFitList[i];
                // Whitespace with no advance is removed from the text and gets no xadvancelist
                // entry; removed counts those characters, so text[i - removed] is the one of
                // advance i.
                if (fontSize == 0 && char.IsWhiteSpace(text[i - removed]))
                {
                    // For example, "a b" with advances 100, 0 and 120 loses its zero-width space:
                    // text becomes "ab" and xadvancelist gets two entries, 5 and 6 points.
                    text = text.Remove(i - removed, 1);
                    removed++;
                    continue;
                }
                // Each entry is the advance plus the bold adjustment, converted to points in
                // invariant culture, so the decimal separator is always a dot.
                options.Append(((fontSize + bold) * TwipsToPointScale).ToString(CultureInfo.InvariantCulture));
                options.Append(" ");
            }
            options.Append("}");
            if (spacingFactor != 1)
            {
                options.Append(" horizscaling=");
                options.Append((spacingFactor * 100).ToString(CultureInfo.InvariantCulture));
            }

            // The right-bottom position makes (x, y) the right end of the line, so xStart is
            // treated as the run's right edge, as the underline code for right-to-left runs also
            // does.
            if (rightToLeft)
            {
                options.Append(" position={right bottom}");
            }

            if (link != null)
            {
                // Matchbox names are numbered from the static counter shared by all painters, so
                // each link run gets a distinct name, which the annotation below refers to by the
                // same count.
                options.AppendFormat(" matchbox={{name=ccmMatchbox{0}}}", ++_matchboxCount);
            }

            // Language codes that are not cultures make GetCultureInfo throw; the catch ignores
            // that unless Strict is on. "x-none" is skipped without a lookup.
            try
            {
                if (string.Compare(fCurrentAttributes.Language, "x-none", true) != 0)
                {
                    var ci = CultureInfo.GetCultureInfo(fCurrentAttributes.Language);
                    string script = null;
                    if (ScriptTags.TryGetValue(ci.EnglishName, out script))
                    {
                        options.Append(" shaping script=");
                        options.Append(script);
                    }
                }
            }
            catch
            {
                if (Strict)
                    throw new PDFConversionException("warning: could not determine culture for: " + fCurrentAttributes.Language);
            }

            // PDFlib error number 3366 from fit_textline is ignored and the run is simply not
            // drawn; every other PDFlib error propagates.
            try
            {
                _pdfLib.fit_textline(text, x, y, options.ToString());
            }
            catch (PDFlibException ex)
            {
                switch (ex.errnum)
                {
                    case 3366:
                        break;
                    default:
                        throw;
                }
            }

            // A target starting with "#" becomes a GoTo action to the named destination without
            // the "#", e.g. "#_Toc12" goes to "_Toc12", a kind of name that DrawBookmark creates
            // with add_nameddest. Every other target becomes a URI action.
            if (link != null && link.Target != null)
            {
                int actionHandle = 0;

                if (link.Target.StartsWith("#"))
                {
                    string destName = link.Target.Substring(1);
                    string gotoOption = string.Format("destname[{1}]={{{0}}}", destName, destName.Length);
                    actionHandle = _pdfLib.create_action("GoTo", gotoOption);
                }
                else
                {
                    string uriOption = string.Format("url[{1:d}]={{{0}}}", link.Target, link.Target.Length);
                    actionHandle = _pdfLib.create_action("URI", uriOption);
                }

                // The zero rectangle is replaced by the matchbox area recorded during
                // fit_textline, so the link covers exactly the drawn text; linewidth 0 leaves the
                // link without a visible border.
                string opt = string.Format("action={{activate {0}}} linewidth=0 usematchbox={{ccmMatchbox{1}}}", actionHandle, _matchboxCount);
                _pdfLib.create_annotation(0, 0, 0, 0, "Link", opt);
            }

            // Pops the character-scale state before the decorations, so strike and underline lines
            // are not stretched by the scale.
            if (fCurrentAttributes.CharacterScale != 1)
            {
                Restore();
            }
            bool strikethrough = Utility.Flags.IsOn(fCurrentAttributes.Flags, TextStyle.Strikethrough) || Utility.Flags.IsOn(fCurrentAttributes.Flags, TextStyle.DoubleStrikethrough);
            bool underline = Utility.Flags.IsOn(fCurrentAttributes.Flags, TextStyle.Underscore) && fCurrentAttributes.Underline.Style != UnderlineStyle.None;
            if (strikethrough || underline)
            {
                Save();
                // The decoration width is the sum of the unscaled advances minus one character
                // spacing, which drops the spacing after the last character: advances 100, 120 and
                // 80 with spacing 20 give 280 twips.
                double width = 0;
                foreach (double piece in advanceWidths)
                {
                    width += piece;
                }
                width -= fCurrentAttributes.CharacterSpacing;
                if (strikethrough)
                {
                    DrawStrikethrough(xStart, baseline, width, Utility.Flags.IsOn(fCurrentAttributes.Flags, TextStyle.DoubleStrikethrough));
                }
                if (underline)
                {
                    // Word underlining uses runText, the text before zero-width whitespace was
                    // removed, so space indices still line up with advanceWidths; a run with no
                    // spaces falls back to one full-width line.
                    List<int> spacesIndexes = null;
                    List<Point> widthsOfUnderlinedWords = null;
                    if (fCurrentAttributes.Underline.Style == UnderlineStyle.Words)
                    {
                        spacesIndexes = GetIndexesOfSpaces(runText);
                        if (spacesIndexes != null)
                        {
                            widthsOfUnderlinedWords = GetWidthsOfWords(xStart, spacesIndexes, advanceWidths, rightToLeft);
                        }
                    }
                    DrawUnderline(xStart, baseline, width, widthsOfUnderlinedWords, rightToLeft);
                }

                Restore();
            }

            // Pairs with the Save made before setfont.
            Restore();  // Font restore
        }

        /// <summary>
        /// Looks up or loads the picture by file name and draws it with its bottom-left corner in
        /// points. Pictures that fail to load are not cached, so each later draw tries again and
        /// falls back to the placeholder frame.
        /// </summary>
        public override void DrawPicture(float x, float y, PictureShape pictureShape)
        {
            if (!_renderImages)
                return;

            applyContentTag();

            Image img = null;
            if (!_imageCache.TryGetValue(pictureShape.PictureContainer.FileName, out img))
            {
                img = Image.Create(this, pictureShape);
                if (img != null)
                {
                    _imageCache.Add(pictureShape.PictureContainer.FileName, img);
                }
            }

            if (img == null)
            {
                DrawEmptyPicture(x, y, pictureShape);
                return;
            }

            img.Draw(x * TwipsToPointScale, _currentHeight - (y + pictureShape.BasicHeight) * TwipsToPointScale, pictureShape);
        }


        /// <summary>
        /// Draws a placeholder: a 3-twip black frame one twip smaller than the picture box and a
        /// 10-point Helvetica message clipped to that box. The message depends on the file name: a
        /// metafile note for .emf or .wmf, "File not found" for an empty name, otherwise "File
        /// 'name' not found". The clip is popped by the all-zero SetClipRect before the outer
        /// Restore.
        /// </summary>
        public override void DrawEmptyPicture(float x, float y, PictureShape pictureShape)
        {
            if (!_renderImages)
                return;

            applyContentTag();
            Save();
            string text = "";
            string filename = Path.GetFileName(pictureShape.PictureContainer.FileName);
            if (Path.GetExtension(filename).Equals(".emf", StringComparison.OrdinalIgnoreCase) ||
                Path.GetExtension(filename).Equals(".wmf", StringComparison.OrdinalIgnoreCase))
            {
                text = MetafileNotSupportedText;
            }
            else
            {
                text = string.IsNullOrEmpty(filename)
                    ? "File not found"
                    : string.Format("File '{0}' not found", filename);
            }
            Border border = new Border(LineStyle.Single, XColor.Black, 3);
            DrawFrame(x, y, pictureShape.BasicWidth - 1, pictureShape.BasicHeight - 1, border);
            SetClipRect(x, y, pictureShape.BasicWidth - 1, pictureShape.BasicHeight - 1);

            // This load sets no errorpolicy, so under the global exception policy a missing
            // Helvetica throws.
            int helvetica = _pdfLib.load_font("Helvetica", "unicode", string.Format("readkerning=False embedding=true"));
            _pdfLib.setfont(helvetica, 10);
            // The text's baseline sits 10 points below the top edge of the frame.
            _pdfLib.fit_textline(text, x * TwipsToPointScale, _currentHeight - y * TwipsToPointScale - 10, "");
            SetClipRect(0, 0, 0, 0);

            Restore();
        }

        /// <summary>
        /// Treats a standalone line as linked at both ends before delegating to the full overload.
        /// </summary>
        public override void DrawLine(float x1, float y1, float x2, float y2, Border border)
        {
            if (!_renderGraphics)
                return;

            applyContentTag();
            DrawLine(x1, y1, x2, y2, border, true, true);
        }

        /// <summary>
        /// Draws one slice of a possibly multi-line border style; the base class calls it once per
        /// slice with PaintingSlice set. Slice indices beyond the style's slice count draw nothing.
        /// In a clipping pass the slice is drawn into the mask template instead of onto the page.
        /// </summary>
        public override void DrawLine(float x1, float y1, float x2, float y2, Border border, bool linkedAtStart, bool linkedAtEnd)
        {
            if (!_renderGraphics)
                return;

            applyContentTag();
            
            if (PaintingSlice >= PaintingLineBySlices.SliceCount(border.Style))
                return;

            // In a clipping pass the line is drawn into the mask template instead of onto the
            // page, and a template is opened on demand if none is recording. With transparency
            // disallowed none opens: the Save it made is popped and no mask is drawn.
            if (ClippingSlice)
            {
                if (sliceTemplate == -1)
                    InitializeNewClippingGeometry();
                if (sliceTemplate == -1)
                {
                    RemoveLastClippingGeometry();
                    return;
                }
                DrawBorderMask(border.Style, PaintingSlice, border.Width, x1, y1, x2, y2, border.StyleMirroring, linkedAtStart, linkedAtEnd);
                return;
            }

            // In a normal pass the slice gets its own pen width and offset coordinates from
            // PaintingLineBySlices, and is stroked in its own saved state.
            Save();

            // Set the pen's parameters.
            float penWidth = PaintingLineBySlices.PenWidth(border.Style, PaintingSlice, border.Width);
            _pdfLib.setlinewidth(penWidth * TwipsToPointScale);
            PaintingLineBySlices.OffsetCoordinates( ref x1, ref y1, ref x2, ref y2, border.Style, PaintingSlice, border.Width, border.StyleMirroring);

            PenFromBorder(border, penWidth);

            // Both double-wavy styles are drawn as zigzags by DrawWavyLine; every other style is a
            // straight segment.
            if (border.Style == LineStyle.DoubleWavy || border.Style == LineStyle.DoubleWavy2)
            {
                DrawWavyLine(border, penWidth, new Point(x1, y1), new Point(x2, y2));
            }
            else
            {
                _pdfLib.moveto(x1 * TwipsToPointScale, _currentHeight - y1 * TwipsToPointScale);
                _pdfLib.lineto(x2 * TwipsToPointScale, _currentHeight - y2 * TwipsToPointScale);
                _pdfLib.stroke();
            }
            Restore();
        }

        public override void DrawFrame(float left, float top, float width, float height, Border border)
        {
            DrawRoundRect(left, top, width, height, 0, border);
        }

        /// <summary>
        /// Strokes a rectangle, rounded when radius is positive, in one of five border styles by
        /// drawing concentric paths around the nominal outline. A border width of 0 or less returns
        /// before any state change; any other style is reported through NotSupportedError and draws
        /// nothing.
        /// </summary>
        public override void DrawRoundRect(float left, float top, float width, float height, float radius, Border border)
        {
            if (!_renderGraphics)
                return;

            if (border.Width <= 0)
                return;

            applyContentTag();
            Save();
            double x = left * TwipsToPointScale;
            double y = _currentHeight - (top + height) * TwipsToPointScale;
            double w = width * TwipsToPointScale;
            double h = height * TwipsToPointScale;
            double r = radius * TwipsToPointScale;

            switch (border.Style)
            {
                case LineStyle.Single: // single solid
                    // A square cap is drawn as butt here, so dash lengths get no cap padding in
                    // SetDashStyle.
                    LineCap lineCap = border.EndLineCap;
                    if (lineCap == LineCap.Square)
                    {
                        lineCap = LineCap.Flat;
                    }
                    double w2 = border.Width * TwipsToPointScale;
                    SetDashStyle(border.DashStyle, lineCap, w2);
                    SetStrokeColor(border.Color);
                    SetLineWidth(border.Width);
                    RoundedRectPath(x, y, w, h, r);
                    _pdfLib.stroke();
                    break;

                // Two lines of a third of the width each, one third outside and one third inside
                // the outline. A 30-twip border gives 0.5-point pens offset 0.5 point each way,
                // stroked together by one stroke call.
                case LineStyle.Double: // Double solid line
                    double offset = border.Width / 3 * TwipsToPointScale;
                    SetStrokeColor(border.Color);
                    SetLineWidth(border.Width / 3);
                    RoundedRectPath(x - offset, y - offset, w + 2 * offset, h + 2 * offset, ExtendedRadius(r, offset));
                    RoundedRectPath(x + offset, y + offset, w - 2 * offset, h - 2 * offset, ExtendedRadius(r, -offset));
                    _pdfLib.stroke();
                    break;

                // Two thin lines of a sixth of the width sit 5/12 of the width outside and inside,
                // plus a line of a third of the width on the outline. A 60-twip border gives
                // 0.5-point thin lines offset 1.25 points and a 1-point middle line.
                case LineStyle.DoubleThick:
                    double thickLineDelta = border.Width * (5.0 / 12) * TwipsToPointScale;
                    SetStrokeColor(border.Color);
                    SetLineWidth(border.Width / 6);
                    RoundedRectPath(x - thickLineDelta, y - thickLineDelta, w + 2 * thickLineDelta, h + 2 * thickLineDelta, ExtendedRadius(r, thickLineDelta));
                    RoundedRectPath(x + thickLineDelta, y + thickLineDelta, w - 2 * thickLineDelta, h - 2 * thickLineDelta, ExtendedRadius(r, -thickLineDelta));
                    _pdfLib.stroke();
                    SetLineWidth(border.Width / 3);
                    RoundedRectPath(x, y, w, h, r);
                    _pdfLib.stroke();
                    break;

                // A thin line of a fifth of the width sits 2/5 of the width outside, and a thick
                // line of three fifths sits 1/5 inside.
                case LineStyle.ThickThinLarge:
                    double thickThin_OutterLineOffset = border.Width * 2 / 5 * TwipsToPointScale;
                    double thickThin_InnerLineOffset = border.Width * 1 / 5 * TwipsToPointScale;
                    SetStrokeColor(border.Color);
                    SetLineWidth(border.Width / 5);
                    RoundedRectPath(x - thickThin_OutterLineOffset, y - thickThin_OutterLineOffset,
                        w + 2 * thickThin_OutterLineOffset, h + 2 * thickThin_OutterLineOffset,
                        ExtendedRadius(r, thickThin_OutterLineOffset));
                    _pdfLib.stroke();
                    SetLineWidth(border.Width * 3 / 5);
                    RoundedRectPath(x + thickThin_InnerLineOffset, y + thickThin_InnerLineOffset,
                        w - 2 * thickThin_InnerLineOffset, h - 2 * thickThin_InnerLineOffset,
                        ExtendedRadius(r, -thickThin_InnerLineOffset));
                    _pdfLib.stroke();
                    break;

                // A thick line of three fifths of the width sits 1/5 of the width outside, and a
                // thin line of a fifth sits 2/5 inside, the reverse of ThickThinLarge.
                case LineStyle.ThinThickLarge:
                    double thinThick_OutterLineOffset = border.Width * 2 / 5 * TwipsToPointScale;
                    double thinThick_InnerLineOffset = border.Width * 1 / 5 * TwipsToPointScale;
                    SetStrokeColor(border.Color);
                    SetLineWidth(border.Width * 3 / 5);
                    RoundedRectPath(x - thinThick_InnerLineOffset, y - thinThick_InnerLineOffset,
                        w + 2 * thinThick_InnerLineOffset, h + 2 * thinThick_InnerLineOffset,
                        ExtendedRadius(r, thinThick_InnerLineOffset));
                    _pdfLib.stroke();
                    SetLineWidth(border.Width / 5);
                    RoundedRectPath(x + thinThick_OutterLineOffset, y + thinThick_OutterLineOffset,
                        w - 2 * thinThick_OutterLineOffset, h - 2 * thinThick_OutterLineOffset,
                        ExtendedRadius(r, -thinThick_OutterLineOffset));
                    _pdfLib.stroke();
                    break;

                default:
                    NotSupportedError("Unsupported rectangle border style: " + border.Style);
                    break;
            }
            Restore();
        }

        /// <summary>
        /// Strokes an ellipse in the same five styles as DrawRoundRect, but the offsets are added
        /// to the radii in twips before conversion. Unlike DrawRoundRect it does not skip
        /// zero-width borders.
        /// </summary>
        public override void DrawEllipse(float left, float top, float width, float height, Border border)
        {
            if (!_renderGraphics)
                return;

            applyContentTag();
            Save();
            float radiusX = width / 2;
            float radiusY = height / 2;
            Point center = new Point(left + radiusX, top + radiusY);
            switch (border.Style)
            {
                case LineStyle.Single: // single solid
                    LineCap lineCap = border.EndLineCap;
                    if (lineCap == LineCap.Square)
                    {
                        lineCap = LineCap.Flat;
                    }
                    double w = border.Width * TwipsToPointScale;
                    SetDashStyle(border.DashStyle, lineCap, w);
                    SetStrokeColor(border.Color);
                    SetLineWidth(border.Width);
                    _pdfLib.ellipse(center.X * TwipsToPointScale, _currentHeight - center.Y * TwipsToPointScale,
                        radiusX * TwipsToPointScale, radiusY * TwipsToPointScale);
                    _pdfLib.stroke();
                    break;

                case LineStyle.Double: // Double solid line
                    SetStrokeColor(border.Color);
                    SetLineWidth(border.Width / 3);
                    _pdfLib.ellipse(center.X * TwipsToPointScale, _currentHeight - center.Y * TwipsToPointScale,
                        (radiusX + border.Width / 3) * TwipsToPointScale, (radiusY + border.Width / 3) * TwipsToPointScale);
                    _pdfLib.ellipse(center.X * TwipsToPointScale, _currentHeight - center.Y * TwipsToPointScale,
                        (radiusX - border.Width / 3) * TwipsToPointScale, (radiusY - border.Width / 3) * TwipsToPointScale);
                    _pdfLib.stroke();
                    break;

                case LineStyle.DoubleThick:
                    SetStrokeColor(border.Color);
                    SetLineWidth(border.Width / 6);
                    _pdfLib.ellipse(center.X * TwipsToPointScale, _currentHeight - center.Y * TwipsToPointScale,
                        (radiusX + border.Width * 5 / 12) * TwipsToPointScale,
                        (radiusY + border.Width * 5 / 12) * TwipsToPointScale);
                    _pdfLib.ellipse(center.X * TwipsToPointScale, _currentHeight - center.Y * TwipsToPointScale,
                        (radiusX - border.Width * 5 / 12) * TwipsToPointScale,
                        (radiusY - border.Width * 5 / 12) * TwipsToPointScale);
                    _pdfLib.stroke();
                    SetLineWidth(border.Width / 3);
                    _pdfLib.ellipse(center.X * TwipsToPointScale, _currentHeight - center.Y * TwipsToPointScale,
                        radiusX * TwipsToPointScale, radiusY * TwipsToPointScale);
                    _pdfLib.stroke();
                    break;

                case LineStyle.ThickThinLarge:
                    SetStrokeColor(border.Color);
                    SetLineWidth(border.Width / 5);
                    _pdfLib.ellipse(center.X * TwipsToPointScale, _currentHeight - center.Y * TwipsToPointScale,
                        (radiusX + border.Width * 2 / 5) * TwipsToPointScale, (radiusY + border.Width * 2 / 5) * TwipsToPointScale);
                    _pdfLib.stroke();
                    SetLineWidth(border.Width * 3 / 5);
                    _pdfLib.ellipse(center.X * TwipsToPointScale, _currentHeight - center.Y * TwipsToPointScale,
                        (radiusX - border.Width / 5) * TwipsToPointScale,
                        (radiusY - border.Width / 5) * TwipsToPointScale);
                    _pdfLib.stroke();
                    break;

                case LineStyle.ThinThickLarge:
                    SetStrokeColor(border.Color);
                    SetLineWidth(border.Width * 3 / 5);
                    _pdfLib.ellipse(center.X * TwipsToPointScale, _currentHeight - center.Y * TwipsToPointScale,
                        (radiusX + border.Width / 5) * TwipsToPointScale, (radiusY + border.Width / 5) * TwipsToPointScale);
                    _pdfLib.stroke();
                    SetLineWidth(border.Width / 5);
                    _pdfLib.ellipse(center.X * TwipsToPointScale, _currentHeight - center.Y * TwipsToPointScale,
                        (radiusX - border.Width * 2 / 5) * TwipsToPointScale,
                        (radiusY - border.Width * 2 / 5) * TwipsToPointScale);
                    _pdfLib.stroke();
                    break;

                default:
                    NotSupportedError("Unsupported ellipse border style: " + border.Style);
                    break;
            }
            Restore();
        }

        public override void FillRect(float left, float top, float width, float height, Shading shading)
        {
            FillRoundRect(left, top, width, height, 0.0f, shading);
        }

        /// <summary>
        /// Fills a rectangle, rounded when radius is positive, according to the shading style.
        /// Solid uses PatternColor; None fills with BackColor only when its alpha is above 0;
        /// gradients split into one shading per pair of color stops. Unsupported cases are reported
        /// through NotSupportedError and leave the area unfilled.
        /// </summary>
        public override void FillRoundRect(float left, float top, float width, float height, float radius, Shading shading)
        {
            if (!_renderGraphics)
                return;

            applyContentTag();
            Save();
            Point corner1;
            Point corner2;
            switch (shading.Style)
            {
                case Shading.ShadingStyle.Solid:
                    {
                        SetFillColor(shading.PatternColor);
                        RoundedRectPath(left * TwipsToPointScale, _currentHeight - (top + height) * TwipsToPointScale, width * TwipsToPointScale, height * TwipsToPointScale, radius * TwipsToPointScale);
                        _pdfLib.fill();
                    }
                    break;
                case Shading.ShadingStyle.None:
                    if (shading.BackColor.A > 0)
                    {
                        SetFillColor(shading.BackColor);
                        RoundedRectPath(left * TwipsToPointScale, _currentHeight - (top + height) * TwipsToPointScale, width * TwipsToPointScale, height * TwipsToPointScale, radius * TwipsToPointScale);
                        _pdfLib.fill();
                    }
                    break;
                case Shading.ShadingStyle.Hatch:
                    // Only black-on-white hatches are drawn, as a flat gray of the hatch
                    // percentage: 25 percent gives gray 0.75. Other colors break out before the
                    // fill, so nothing is painted.
                    if (shading.PatternColor == XColor.Black && shading.BackColor == XColor.White)
                    {
                        double percentage = Utility.PercentHatchStyleToPercent(shading.HatchStyle);
                        double gray = 1.0 - (percentage / 100.0);
                        _pdfLib.setcolor("fill", "gray", gray, 0.0, 0.0, 0.0);
                    }
                    else
                    {
                        NotSupportedError("Hatch image brushes have not yet been implemented.");
                        break;
                    }
                    RoundedRectPath(left * TwipsToPointScale, _currentHeight - (top + height) * TwipsToPointScale, width * TwipsToPointScale, height * TwipsToPointScale, radius * TwipsToPointScale);
                    _pdfLib.fill();
                    break;
                case Shading.ShadingStyle.Gradient:
                    {
                        // corner1 is the top-left corner and corner2 the bottom-right corner, in
                        // points, so corner1.Y is the larger y value.
                        corner1 = new Point(left * TwipsToPointScale, _currentHeight - top * TwipsToPointScale);
                        corner2 = new Point((left + width) * TwipsToPointScale, _currentHeight - (top + height) * TwipsToPointScale);

                        Shading.GradientStyle gradientStyle = shading.GradientStyleOptions;
                        double angle = gradientStyle.Angle;
                        SortedDictionary<double, GradientStop> sortedGradientStops = new SortedDictionary<double, GradientStop>();
                        gradientStyle = shading.GradientStyleOptions;
                        // Without a color list the gradient runs from PatternColor at offset 0 to
                        // BackColor at offset 1, each with its own opacity. With a list, stops are
                        // sorted by offset and only the first stop at any repeated offset is kept.
                        if (gradientStyle.Colors == null)
                        {
                            #region two basic colors for gradient
                            sortedGradientStops.Add(0.0, new GradientStop(shading.PatternColor.ToSystemColor(shading.GradientStyleOptions.PatternColorOpacity), 0.0));
                            sortedGradientStops.Add(1.0, new GradientStop(shading.BackColor.ToSystemColor(shading.GradientStyleOptions.BackgroundColorOpacity), 1.0));
                            #endregion
                        }
                        else
                        {
                            #region colors list
                            gradientStyle = shading.GradientStyleOptions;
                            foreach (Shading.GradientColors gradientColors in gradientStyle.Colors)
                            {
                                if (!sortedGradientStops.ContainsKey(gradientColors.Offset))
                                {
                                    sortedGradientStops.Add(gradientColors.Offset, new GradientStop(gradientColors.Color.ToSystemColor(), gradientColors.Offset));
                                }
                            }
                            #endregion
                        }

                        Point linearEndPoint = new Point();
                        Point linearStartPoint = new Point();
                        gradientStyle = shading.GradientStyleOptions;
                        // The angle is truncated to an int, and only 0, -90, -135 and -45 are
                        // handled. Focus 0 runs from the start edge to the far edge, 1 runs the
                        // other way, 0.5 starts in the middle, and any other value runs from the
                        // far edge to the middle. For angle 0 with focus 0 the gradient starts at
                        // the top (corner1.Y) and ends at the bottom.
                        switch ((int)gradientStyle.Angle)
                        {
                            case 0:		//from top to bottom
                                linearEndPoint.X = linearStartPoint.X = (corner1.X + corner2.X) / 2;
                                gradientStyle = shading.GradientStyleOptions;
                                if (gradientStyle.Focus == 1)
                                {
                                    linearEndPoint.Y = corner1.Y;
                                    linearStartPoint.Y = corner2.Y;
                                }
                                else
                                {
                                    gradientStyle = shading.GradientStyleOptions;
                                    if (gradientStyle.Focus == 0)
                                    {
                                        linearEndPoint.Y = corner2.Y;
                                        linearStartPoint.Y = corner1.Y;
                                    }
                                    else
                                    {
                                        gradientStyle = shading.GradientStyleOptions;
                                        if (gradientStyle.Focus == 0.5)
                                        {
                                            linearEndPoint.Y = corner1.Y;
                                            linearStartPoint.Y = (corner1.Y + corner2.Y) / 2;
                                        }
                                        else
                                        {
                                            linearEndPoint.Y = (corner1.Y + corner2.Y) / 2;
                                            linearStartPoint.Y = corner2.Y;
                                        }
                                    }
                                }
                                break;
                            case -90:		//from left to right
                                linearEndPoint.Y = linearStartPoint.Y = (corner1.Y + corner2.Y) / 2;
                                gradientStyle = shading.GradientStyleOptions;
                                if (gradientStyle.Focus == 1)
                                {
                                    linearEndPoint.X = corner1.X;
                                    linearStartPoint.X = corner2.X;
                                }
                                else
                                {
                                    gradientStyle = shading.GradientStyleOptions;
                                    if (gradientStyle.Focus == 0)
                                    {
                                        linearEndPoint.X = corner2.X;
                                        linearStartPoint.X = corner1.X;
                                    }
                                    else
                                    {
                                        gradientStyle = shading.GradientStyleOptions;
                                        if (gradientStyle.Focus == 0.5)
                                        {
                                            linearEndPoint.X = corner1.X;
                                            linearStartPoint.X = (corner1.X + corner2.X) / 2;
                                        }
                                        else
                                        {
                                            linearEndPoint.X = (corner1.X + corner2.X) / 2;
                                            linearStartPoint.X = corner2.X;
                                        }
                                    }
                                }
                                break;
                            case -135:		//from BottomRight to TopLeft
                                gradientStyle = shading.GradientStyleOptions;
                                if (gradientStyle.Focus == 1)
                                {
                                    linearEndPoint.X = corner1.X;
                                    linearEndPoint.Y = corner1.Y;
                                    linearStartPoint.X = corner2.X;
                                    linearStartPoint.Y = corner2.Y;
                                }
                                else
                                {
                                    gradientStyle = shading.GradientStyleOptions;
                                    if (gradientStyle.Focus == 0)
                                    {
                                        linearEndPoint.X = corner2.X;
                                        linearEndPoint.Y = corner2.Y;
                                        linearStartPoint.X = corner1.X;
                                        linearStartPoint.Y = corner1.Y;
                                    }
                                    else
                                    {
                                        gradientStyle = shading.GradientStyleOptions;
                                        if (gradientStyle.Focus == 0.5)
                                        {
                                            linearEndPoint.X = (corner1.X + corner2.X) / 2;
                                            linearEndPoint.Y = (corner1.Y + corner2.Y) / 2;
                                            linearStartPoint.X = corner2.X;
                                            linearStartPoint.Y = corner2.Y;
                                        }
                                        else
                                        {
                                            linearEndPoint.X = corner1.X;
                                            linearEndPoint.Y = corner1.Y;
                                            linearStartPoint.X = (corner1.X + corner2.X) / 2;
                                            linearStartPoint.Y = (corner1.Y + corner2.Y) / 2;
                                        }
                                    }
                                }
                                break;
                            case -45:			//from BottomLeft to TopRight
                                gradientStyle = shading.GradientStyleOptions;
                                if (gradientStyle.Focus == 1)
                                {
                                    linearEndPoint.X = corner1.X;
                                    linearEndPoint.Y = corner2.Y;
                                    linearStartPoint.X = corner2.X;
                                    linearStartPoint.Y = corner1.Y;
                                }
                                else
                                {
                                    gradientStyle = shading.GradientStyleOptions;
                                    if (gradientStyle.Focus == 0)
                                    {
                                        linearEndPoint.X = corner2.X;
                                        linearEndPoint.Y = corner1.Y;
                                        linearStartPoint.X = corner1.X;
                                        linearStartPoint.Y = corner2.Y;
                                    }
                                    else
                                    {
                                        gradientStyle = shading.GradientStyleOptions;
                                        if (gradientStyle.Focus == 0.5)
                                        {
                                            linearEndPoint.X = (corner1.X + corner2.X) / 2;
                                            linearEndPoint.Y = (corner1.Y + corner2.Y) / 2;
                                            linearStartPoint.X = corner1.X;
                                            linearStartPoint.Y = corner2.Y;
                                        }
                                        else
                                        {
                                            linearEndPoint.X = corner2.X;
                                            linearEndPoint.Y = corner1.Y;
                                            linearStartPoint.X = (corner1.X + corner2.X) / 2;
                                            linearStartPoint.Y = (corner1.Y + corner2.Y) / 2;
                                        }
                                    }
                                }
                                break;

                            default:
                                NotSupportedError("Unsupported linear gradient angle: " + shading.GradientStyleOptions.Angle);
                                // The return skips the method's final Restore, so the state pushed
                                // at the top is popped here.
                                Restore();
                                return;
                        }

                        if (sortedGradientStops.Count > 0)
                        {
                            GradientStop[] gradientStops = new GradientStop[sortedGradientStops.Count];
                            sortedGradientStops.Values.CopyTo(gradientStops, 0);
                            var prevColor = gradientStops[0];
                            var prevStartPoint = new Point(linearStartPoint.X, linearStartPoint.Y);
                            // Each pair of neighbouring stops is filled as its own axial shading
                            // between their positions on the start-end line. A stop at offset 0.5,
                            // with start (0,0) and end (100,0), sits at (50,0). The first stop
                            // only seeds prevColor, because its offset is not greater than its
                            // own, so the first segment, which extends its start, is drawn at
                            // index 1.
                            for (int stopIndex = 0; stopIndex < gradientStops.Length; stopIndex++)
                            {
                                GradientStop gsCurrentStop = gradientStops[stopIndex];
                                if (gsCurrentStop.Offset > prevColor.Offset)
                                {
                                    var currentColorCoordinate =
                                        new Point(linearStartPoint.X + (linearEndPoint.X - linearStartPoint.X) * gsCurrentStop.Offset,
                                                  linearStartPoint.Y + (linearEndPoint.Y - linearStartPoint.Y) * gsCurrentStop.Offset);

                                    // Only the first drawn segment, at index 1, extends before its
                                    // start, and only the last stop extends past its end. The
                                    // middle segments paint just the band between their two
                                    // points, so together the bands cover the rectangle.
                                    FillRectWithAxialGradient(corner1, corner2, radius * TwipsToPointScale, prevStartPoint, prevColor, currentColorCoordinate, gsCurrentStop, stopIndex == 1, stopIndex == gradientStops.Length - 1);
                                    prevColor = gsCurrentStop;
                                    prevStartPoint = currentColorCoordinate;
                                }
                            }
                        }
                    }
                    break;
                case Shading.ShadingStyle.RadialGradient:
                    FillRectWithRadialGradient(left, top, width, height, radius, shading);
                    break;
                default:
                    NotSupportedError("Unsupported shading style: " + shading.Style);
                    break;
            }  // switch

            Restore();
        }


        /// <summary>
        /// Clips to the ellipse and fills its bounding box through FillRect, so every shading
        /// style, gradients included, is shaped by the ellipse.
        /// </summary>
        public override void FillEllipse(float left, float top, float width, float height, Shading shading)
        {
            if (!_renderGraphics)
                return;

            applyContentTag();
            Save();
            Point center = new Point(left + width / 2, top + height / 2);
            double radiusX = width / 2;
            double radiusY = height / 2;

            // The ellipse clips a fill of its bounding box, so each shading style is painted as
            // for rectangles.
            _pdfLib.ellipse(center.X * TwipsToPointScale, _currentHeight - center.Y * TwipsToPointScale, radiusX * TwipsToPointScale, radiusY * TwipsToPointScale);
            _pdfLib.clip();
            FillRect(left, top, width, height, shading);
            Restore();
        }

        /// <summary>
        /// Converts a VML path into PDFlib path operations and fills or strokes it. The fill color
        /// is always set from PatternColor; a fill happens only when the shading style is not None,
        /// and a stroke only when the border has a style and a positive width.
        /// NotSupportedException from the converter is reported through NotSupportedError, so it
        /// only surfaces under Strict.
        /// </summary>
        public override void DrawVmlPath(float left, float top, float width, float height,
            IxleRen.XDoc.Print.VML.Path path, CoordinateSpaceSize coordinateSpaceSize, Shading shading, Border border,
            StrokeArrow strokeStartArrow, StrokeArrow strokeEndArrow)
        {
            if (!_renderGraphics)
                return;

            Save();
            bool fillShape = shading.Style != Shading.ShadingStyle.None;
            bool drawShape = border.Style != LineStyle.None && border.Width > 0;
            float penWidth = border.Width;
            SetFillColor(shading.PatternColor);
            PenFromBorder(border, penWidth);
            if (penWidth > 0)
            {
                SetLineWidth(penWidth);
            }

            try
            {
                VmlPathToPdfConverter converter = new VmlPathToPdfConverter(this._pdfLib, left, top, width, height, coordinateSpaceSize, _currentHeight);
                converter.Convert(path, strokeStartArrow, strokeEndArrow, penWidth, drawShape, fillShape);
            }
            catch (NotSupportedException ex)
            {
                NotSupportedError(ex.Message);
            }
            Restore();
        }

        /// <summary>
        /// Central switch for unsupported features: it throws PDFConversionException under Strict
        /// and otherwise returns, leaving the caller to skip or approximate the feature.
        /// </summary>
        internal void NotSupportedError(string msg)
        {
            if (Strict)
                throw new PDFConversionException(msg);
        }

        /// <summary>
        /// Draws one or two strike lines in the current stroke color, which DrawTextExt has set to
        /// the text color. Metric values are fractions of the font size: offset 0.3 and thickness
        /// 0.05 at size 240 give 72 and 12 twips, with the line centered at baseline - 72 + 6. A
        /// double strike moves that line up by one thickness and adds a second one a thickness
        /// below the original center.
        /// </summary>
        private void DrawStrikethrough(double left, double baseline, double width, bool doubleLine)
        {
            double strikeoutPosition, lineThickness;
            if (fCurrentAttributes.FontMetrics == null)
            {
                strikeoutPosition = TypefaceForDrawing.StrikethroughPosition;
                lineThickness = TypefaceForDrawing.StrikethroughThickness;
            }
            else
            {
                strikeoutPosition = fCurrentAttributes.FontMetrics.StrikeoutOffset;
                lineThickness = fCurrentAttributes.FontMetrics.StrikeoutSize;
            }

            strikeoutPosition *= fCurrentAttributes.FontSize;
            lineThickness *= fCurrentAttributes.FontSize;
            double curY = baseline - fCurrentAttributes.TotalVerticalOffset - strikeoutPosition + lineThickness / 2;
            if (doubleLine)
            {
                curY -= lineThickness;
            }

            SetLineWidth(lineThickness);
            _pdfLib.moveto(left * TwipsToPointScale, _currentHeight - curY * TwipsToPointScale);
            _pdfLib.lineto((left + width) * TwipsToPointScale, _currentHeight - curY * TwipsToPointScale);
            if (doubleLine)
            {
                curY += lineThickness * 2;
                _pdfLib.moveto(left * TwipsToPointScale, _currentHeight - curY * TwipsToPointScale);
                _pdfLib.lineto((left + width) * TwipsToPointScale, _currentHeight - curY * TwipsToPointScale);
            }
            _pdfLib.stroke();
        }

        /// <summary>
        /// Works out the underline's position, thickness, style and color from the font metrics and
        /// attributes, then picks the drawing routine for the style. IgnoreScriptTransformations is
        /// set around the FontSize reads and SetUnderlineStyle for non-word styles, and is cleared
        /// afterwards whatever its earlier value. For right-to-left runs the start x moves left by
        /// the width, since xStart is the run's right edge.
        /// </summary>
        private void DrawUnderline(double xStart, double baseline, double width, List<Point> widthsOfUnderlinedWords, bool rightToLeft)
        {
            double underlinePosition, lineThickness;
            Save();
            if (fCurrentAttributes.FontMetrics == null)
            {
                underlinePosition = TypefaceForDrawing.UnderlinePosition;
                lineThickness = TypefaceForDrawing.UnderlineThickness;
            }
            else
            {
                underlinePosition = fCurrentAttributes.FontMetrics.UnderlineOffset;
                lineThickness = fCurrentAttributes.FontMetrics.UnderlineSize;
            }

            if (Utility.Flags.IsOn(fCurrentAttributes.Flags, TextStyle.ScriptTransformations))
            {
                if (fCurrentAttributes.Underline.Style != UnderlineStyle.Words)
                {
                    fCurrentAttributes.IgnoreScriptTransformations = true;
                }
            }

            underlinePosition *= fCurrentAttributes.FontSize;
            lineThickness *= fCurrentAttributes.FontSize;

            lineThickness = SetUnderlineStyle(lineThickness);

            double yStart = xStart;
            if (rightToLeft)
            {
                yStart -= width;
            }
            // The line's center lies below the baseline by the scaled underline offset, plus half
            // the thickness so the line's top edge stays at that offset.
            double curY = baseline - fCurrentAttributes.TotalVerticalOffset - underlinePosition + lineThickness / 2;
            fCurrentAttributes.IgnoreScriptTransformations = false;

            switch (fCurrentAttributes.Underline.Style)
            {
                case UnderlineStyle.Double:
                    DrawUnderline(yStart, curY, width, lineThickness, true);
                    break;
                case UnderlineStyle.ThickWave:
                case UnderlineStyle.LongWave:
                case UnderlineStyle.Wave:
                    DrawWavyUnderline(yStart, curY, width, lineThickness);
                    break;
                case UnderlineStyle.Words:
                    if (widthsOfUnderlinedWords == null)
                    {
                        DrawUnderline(yStart, curY, width, lineThickness, false);
                    }
                    else
                    {
                        DrawUnderlineForWordsOnly(widthsOfUnderlinedWords, curY, lineThickness);
                    }
                    break;
                default:
                    DrawUnderline(yStart, curY, width, lineThickness, false);
                    break;
            }
            Restore();
        }

        private void DrawUnderline(double left, double top, double width, double thickness, bool doubleLine)
        {
            if (doubleLine)
            {
                top -= thickness * 1.5;
            }

            SetLineWidth(thickness);
            _pdfLib.moveto(left * TwipsToPointScale, _currentHeight - top * TwipsToPointScale);
            _pdfLib.lineto((left + width) * TwipsToPointScale, _currentHeight - top * TwipsToPointScale);
            if (doubleLine)
            {
                top += thickness * 2.5;
                _pdfLib.moveto(left * TwipsToPointScale, _currentHeight - top * TwipsToPointScale);
                _pdfLib.lineto((left + width) * TwipsToPointScale, _currentHeight - top * TwipsToPointScale);
            }
            _pdfLib.stroke();
        }

        /// <summary>
        /// Each Point holds a word's left x in X and its width in Y, not a y coordinate; all
        /// segments share one stroke.
        /// </summary>
        private void DrawUnderlineForWordsOnly(List<Point> words, double top, double thickness)
        {
            SetLineWidth(thickness);
            foreach (Point pair in words)
            {
                _pdfLib.moveto(pair.X * TwipsToPointScale, _currentHeight - top * TwipsToPointScale);
                _pdfLib.lineto((pair.X + pair.Y) * TwipsToPointScale, _currentHeight - top * TwipsToPointScale);
            }

            _pdfLib.stroke();
        }

        /// <summary>
        /// Strokes one or two zigzag lines with a step of twelve pen widths, e.g. 120 twips for a
        /// 10-twip pen. DoubleWavy at width 30 uses a step 1.2 times larger. DoubleWavy2 uses a
        /// step 1.2 times smaller, moves both points up (horizontal line) or left (vertical line)
        /// by a quarter step, and draws a second zigzag one step further down or right.
        /// </summary>
        private void DrawWavyLine(Border border, double penWidth, Point point0, Point point1)
        {
            double delta = penWidth * 12;
            if (border.Style == LineStyle.DoubleWavy && border.Width == 30)
            {
                delta *= 1.2;
            }
            else if (border.Style == LineStyle.DoubleWavy2)
            {
                delta /= 1.2;
                if (point0.X < point1.X)
                {
                    point0.Y -= delta / 4;
                    point1.Y -= delta / 4;
                }
                else if (point0.Y < point1.Y)
                {
                    point0.X -= delta / 4;
                    point1.X -= delta / 4;
                }
            }
            WavyLinePath(point0, point1, delta);
            _pdfLib.stroke();

            if (border.Style == LineStyle.DoubleWavy2)
            {
                if (point0.X < point1.X)
                {
                    point0.Y += delta;
                }
                else if (point0.Y < point1.Y)
                {
                    point0.X += delta;
                }
                WavyLinePath(point0, point1, delta);
                _pdfLib.stroke();
            }
        }

        /// <summary>
        /// Draws a zigzag underline of 45-twip horizontal steps, each stroked separately, with an
        /// amplitude equal to the underline thickness (doubled for thick and long waves) and a pen
        /// of 10 twips (20 for thick). For example, a thickness of 12 starts the zigzag at top - 12
        /// and swings 12 twips each way. The plain Wave style adds a copy 42 twips lower. The loop
        /// stops only after passing the right end, so the last step can overshoot by up to 45
        /// twips. Under Strict, SetUnderlineStyle has already thrown for these styles.
        /// </summary>
        private void DrawWavyUnderline(double left, double top, double width, double thickness)
        {
            double x1 = left;
            double x2 = x1;
            double y1 = top - thickness;
            double y2 = y1;
            double thickness2 = thickness;
            double borderExpantion = thickness + 30;
            thickness = 10;
            double wavelength = 45; // determines the distance between wave crests

            if (fCurrentAttributes.Underline.Style == UnderlineStyle.ThickWave)
            {
                thickness *= 2;
            }
            if (fCurrentAttributes.Underline.Style == UnderlineStyle.ThickWave || fCurrentAttributes.Underline.Style == UnderlineStyle.LongWave)
            {
                thickness2 *= 2;
            }

            double rightX = left + width;
            bool swich = true;
            SetLineWidth(thickness);
            while (x1 < rightX)
            {
                x2 = x1 + wavelength;
                y2 = swich ? y1 + thickness2 : y1 - thickness2;
                swich = !swich;
                MoveTo(new Point(x1, y1));
                LineTo(new Point(x2, y2));
                _pdfLib.stroke();
                if (fCurrentAttributes.Underline.Style == UnderlineStyle.Wave)
                {
                    MoveTo(new Point(x1, y1 + borderExpantion));
                    LineTo(new Point(x2, y2 + borderExpantion));
                    _pdfLib.stroke();
                }
                x1 = x2;
                y1 = y2;
            }
        }

        /// <summary>
        /// Splits a radial gradient into concentric rings, one per pair of stops, all centered on
        /// the rectangle. The outer radius is half the diagonal, so the last ring reaches the
        /// corners: a 200 by 100 point box gives radii 100 and 50 and an outer radius of about
        /// 111.8. A stop at offset 0.5 ends its ring at 55.9 points.
        /// </summary>
        private void FillRectWithRadialGradient(float left, float top, float width, float height, double radius, Shading shading)
        {
            double radiusX = width / 2 * TwipsToPointScale;
            double radiusY = height / 2 * TwipsToPointScale;
            Point corner1 = new Point(left * TwipsToPointScale, _currentHeight - top * TwipsToPointScale);
            Point corner2 = new Point((left + width) * TwipsToPointScale, _currentHeight - (top + height) * TwipsToPointScale);
            Point center = new Point((left + width / 2) * TwipsToPointScale, _currentHeight - (top + height / 2) * TwipsToPointScale);

            SortedDictionary<double, GradientStop> sortedGradientStops = new SortedDictionary<double, GradientStop>();
            Point prevColorCoordinate = center;
            Point currentColorCoordinate = center;
            double prevRadius = 0.0;
            double currentRadius = Math.Sqrt(radiusX * radiusX + radiusY * radiusY);

            GradientStop prevColor;
            GradientStop currentColor;
            Point point;
            double currentR;
            Shading.GradientStyle gradientStyle = shading.GradientStyleOptions;
            if (gradientStyle.Colors == null)
            {
                #region two basic colors for gradient
                sortedGradientStops.Add(0.0, new GradientStop(shading.PatternColor.ToSystemColor(shading.GradientStyleOptions.PatternColorOpacity), 0.0));
                sortedGradientStops.Add(1.0, new GradientStop(shading.BackColor.ToSystemColor(shading.GradientStyleOptions.BackgroundColorOpacity), 1.0));
                #endregion
            }
            else
            {
                #region colors list
                gradientStyle = shading.GradientStyleOptions;
                foreach (Shading.GradientColors gradientColors in gradientStyle.Colors)
                {
                    if (!sortedGradientStops.ContainsKey(gradientColors.Offset))
                    {
                        sortedGradientStops.Add(gradientColors.Offset, new GradientStop(gradientColors.Color.ToSystemColor(), gradientColors.Offset));
                    }
                }
                #endregion
            }

            if (sortedGradientStops.Count > 0)
            {
                GradientStop[] gradientStops = new GradientStop[sortedGradientStops.Count];
                sortedGradientStops.Values.CopyTo(gradientStops, 0);
                prevColor = gradientStops[0];
                Point prevStartPoint = new Point(prevColorCoordinate.X, prevColorCoordinate.Y);
                double prevStopRadius = prevRadius;
                for (int stopIndex = 0; stopIndex < gradientStops.Length; stopIndex++)
                {
                    currentColor = gradientStops[stopIndex];
                    if (currentColor.Offset > prevColor.Offset)
                    {
                        point = new Point(prevColorCoordinate.X + (currentColorCoordinate.X - prevColorCoordinate.X) * currentColor.Offset,
                            prevColorCoordinate.Y + (currentColorCoordinate.Y - prevColorCoordinate.Y) * currentColor.Offset);
                        // The ring's outer radius is the stop's offset times the full radius; the
                        // next ring's inner radius is this one.
                        currentR = (currentRadius - prevRadius) * currentColor.Offset;
                        FillRectWithRadialGradient(corner1, corner2, radius * TwipsToPointScale, prevStartPoint, prevColor, prevStopRadius, point, currentColor, currentR, stopIndex == 0, stopIndex == gradientStops.Length - 1);
                        prevColor = currentColor;
                        prevStartPoint = point;
                        prevStopRadius = currentR;
                    }
                }
            }
        }

        // All coordinates are in points.
        private void FillRectWithRadialGradient(Point corner1, Point corner2, double radius, Point startColorCoordinate, GradientStop startColor, double startRadius, Point endColorCoordinate, GradientStop endColor, double endRadius, bool extendStart, bool extendEnd)
        {
            Save();

            double width = Math.Abs(corner1.X - corner2.X);
            double height = Math.Abs(corner1.Y - corner2.Y);

            double x = Math.Min(corner1.X, corner2.X);
            double y = Math.Min(corner1.Y, corner2.Y);

            double sa = startColor.Color.A / 255.0,
                sr = startColor.Color.R / 255.0,
                sg = startColor.Color.G / 255.0,
                sb = startColor.Color.B / 255.0;
            double ea = endColor.Color.A / 255.0,
                er = endColor.Color.R / 255.0,
                eg = endColor.Color.G / 255.0,
                eb = endColor.Color.B / 255.0;

            _pdfLib.setcolor("fill", "rgb", sr, sg, sb, 0.0);
            var shadingOptions = string.Format(CultureInfo.InvariantCulture, "extend0={0} extend1={1} r0={2} r1={3}", extendStart, extendEnd, startRadius, endRadius);
            int startShading = _pdfLib.shading("radial", startColorCoordinate.X, startColorCoordinate.Y, endColorCoordinate.X, endColorCoordinate.Y, er, eg, eb, 0.0, shadingOptions);
            int startShadingPattern = _pdfLib.shading_pattern(startShading, "");
            _pdfLib.setcolor("fill", "pattern", startShadingPattern, 0.0, 0.0, 0.0);

            if (sa != ea)
            {
                if (_allowTransparency)
                {
                    int formTemplate = _pdfLib.begin_template_ext(_currentWidth, _currentHeight, string.Format("transparencygroup={{colorspace=DeviceRGB}}"));

                    int opacityShading = _pdfLib.shading("radial", startColorCoordinate.X, startColorCoordinate.Y, endColorCoordinate.X, endColorCoordinate.Y, ea, ea, ea, 0.0,
                        string.Format(CultureInfo.InvariantCulture, "startcolor={{rgb {0} {0} {0}}} extend0={1} extend1={2} r0={3} r1={4}", sa, extendStart, extendEnd, startRadius, endRadius));

                    _pdfLib.shfill(opacityShading);
                    _pdfLib.end_template_ext(_currentWidth, _currentHeight);

                    int gState = _pdfLib.create_gstate("softmask={template=" + formTemplate + " type=luminosity}");
                    _pdfLib.gstate = gState;
                }
                else
                {
                    throw new PDFConversionException("This document contains transparency, which is not allowed with the current settings.");
                }
            }
            else if (sa < 1)
                if (_allowTransparency)
                {
                    int gs = _pdfLib.create_gstate(string.Format(CultureInfo.InvariantCulture, "opacityfill={0}", sa));
                    _pdfLib.gstate = gs;
                }
                else
                {
                    throw new PDFConversionException("This document contains transparency, which is not allowed with the current settings.");
                }

            RoundedRectPath(x, y, width, height, radius);
            _pdfLib.fill();

            // Popping the state removes the pattern and any soft mask or opacity, so later drawing
            // is unaffected.
            Restore();
        }

        /// <summary>
        /// Axial counterpart of the radial routine above: the same start-color mechanism, soft mask
        /// for differing alphas and opacity for a uniform alpha, but the shading runs along the
        /// line between the two points.
        /// </summary>
        private void FillRectWithAxialGradient(Point corner1, Point corner2, double radius, Point startColorCoordinate, GradientStop startColor, Point endColorCoordinate, GradientStop endColor, bool extendStart, bool extendEnd)
        {
            Save();

            double width = Math.Abs(corner1.X - corner2.X);
            double height = Math.Abs(corner1.Y - corner2.Y);

            double x = Math.Min(corner1.X, corner2.X);
            double y = Math.Min(corner1.Y, corner2.Y);

            double sa = startColor.Color.A / 255.0,
                sr = startColor.Color.R / 255.0,
                sg = startColor.Color.G / 255.0,
                sb = startColor.Color.B / 255.0;
            double ea = endColor.Color.A / 255.0,
                er = endColor.Color.R / 255.0,
                eg = endColor.Color.G / 255.0,
                eb = endColor.Color.B / 255.0;

            _pdfLib.setcolor("fill", "rgb", sr, sg, sb, 0.0);
            var shadingOptions = string.Format("extend0={0} extend1={1}", extendStart, extendEnd);
            int startShading = _pdfLib.shading("axial", startColorCoordinate.X, startColorCoordinate.Y, endColorCoordinate.X, endColorCoordinate.Y, er, eg, eb, 0.0, shadingOptions);
            int startShadingPattern = _pdfLib.shading_pattern(startShading, "");
            _pdfLib.setcolor("fill", "pattern", startShadingPattern, 0.0, 0.0, 0.0);

            if (sa != ea)
            {
                if (_allowTransparency)
                {
                    int formTemplate = _pdfLib.begin_template_ext(_currentWidth, _currentHeight, string.Format("transparencygroup={{colorspace=DeviceRGB}}"));
                    int opacityShading = _pdfLib.shading("axial", startColorCoordinate.X, startColorCoordinate.Y, endColorCoordinate.X, endColorCoordinate.Y, ea, ea, ea, 0.0,
                        string.Format(CultureInfo.InvariantCulture, "startcolor={{rgb {0} {0} {0}}} extend0={1} extend1={2}", sa, extendStart, extendEnd));
                    _pdfLib.shfill(opacityShading);
                    _pdfLib.end_template_ext(_currentWidth, _currentHeight);
                    int gState = _pdfLib.create_gstate("softmask={template=" + formTemplate + " type=luminosity}");
                    _pdfLib.gstate = gState;
                }
                else
                {
                    throw new PDFConversionException("This document contains transparency, which is not allowed with the current settings.");
                }
            }
            else if (sa < 1)
                if (_allowTransparency)
                {
                    int gs = _pdfLib.create_gstate(string.Format(CultureInfo.InvariantCulture, "opacityfill={0}", sa));
                    _pdfLib.gstate = gs;
                }
                else
                {
                    throw new PDFConversionException("This document contains transparency, which is not allowed with the current settings.");
                }

            RoundedRectPath(x, y, width, height, radius);
            _pdfLib.fill();
            Restore();
        }

        /// <summary>
        /// Sets the stroke color and opacity, the dash pattern with its cap, and the line join from
        /// a border. Square caps are drawn as butt, and an unknown join style is reported and drawn
        /// as miter.
        /// </summary>
        private void PenFromBorder(Border border, float penWidth)
        {
            // Set the pen's style.
            SetStrokeColor(border.Color);
            LineCap lineCap = border.EndLineCap;
            if (lineCap == LineCap.Square) lineCap = LineCap.Flat;
            double w = penWidth * TwipsToPointScale;
            SetDashStyle(border.DashStyle, lineCap, w);

            switch (border.LineJoinStyle)
            {
                case LineJoinStyle.Bevel:
                    _pdfLib.graphics_option = "linejoin=bevel";
                    break;
                case LineJoinStyle.Miter:
                    _pdfLib.graphics_option = "linejoin=miter";
                    break;
                case LineJoinStyle.Round:
                    _pdfLib.graphics_option = "linejoin=round";
                    break;
                default:
                    NotSupportedError("Unsupported line join style: " + border.LineJoinStyle);
                    _pdfLib.graphics_option = "linejoin=miter";
                    break;
            }
        }

        /// <summary>
        /// An alpha below 255 installs a new graphics state with opacitystroke; it persists until
        /// the enclosing Restore, so a later opaque color in the same state does not reset it.
        /// </summary>
        private void SetStrokeColor(IxleRen.XDoc.Print.Types.XColor color)
        {
            double r = color.R / 255.0;
            double g = color.G / 255.0;
            double b = color.B / 255.0;
            _pdfLib.setcolor("stroke", "rgb", r, g, b, 0.0);

            // set opacity on the next flush
            if (color.A < 255)
            {
                int gs = _pdfLib.create_gstate(string.Format(CultureInfo.InvariantCulture, "opacitystroke={0}", color.A / 255.0));
                _pdfLib.gstate = gs;
            }
        }

        private void SetLineWidth(double twips)
        {
            _pdfLib.setlinewidth(twips * TwipsToPointScale);
        }

        // Return the adjustment for dashes widths we must make because of the cap style
        private double SetLineCap(LineCap lineCap, double width)
        {
            // Square and round caps stick out half the line width past each end of a dash, so half
            // the width is returned as padding; butt caps add nothing.
            switch (lineCap)
            {
                case LineCap.Square:
                    _pdfLib.graphics_option = "linecap=projecting";
                    return .5 * width;
                case LineCap.Round:
                    _pdfLib.graphics_option = "linecap=round";
                    return .5 * width;
                case LineCap.Flat:      //butt
                    _pdfLib.graphics_option = "linecap=butt";
                    return 0;
                default:
                    NotSupportedError("Unsupported line cap style: " + lineCap);
                    _pdfLib.graphics_option = "linecap=butt";
                    return 0;

            }
        }

        /// <summary>
        /// Sets the underline's dash pattern, stroke color and line width, and returns the final
        /// thickness that the caller uses for positioning. An automatic color takes the text's
        /// final color. Thick variants double the thickness before the dash pattern is scaled,
        /// Double halves it, and wave styles are only reported as unsupported, since the wavy
        /// drawing sets its own width later.
        /// </summary>
        private double SetUnderlineStyle(double thickness)
        {
            XColor colorForUnderline = fCurrentAttributes.Underline.Color.Auto
                                           ? fCurrentAttributes.FinalTextColor
                                           : fCurrentAttributes.Underline.Color;

            switch (fCurrentAttributes.Underline.Style)
            {
                case UnderlineStyle.Single:
                    break;
                case UnderlineStyle.Double:
                    thickness /= 2;
                    break;
                case UnderlineStyle.Thick:
                    thickness *= 2;
                    break;
                case UnderlineStyle.Dotted:
                    SetDashStyle(XDashStyle.Dot, thickness * TwipsToPointScale);
                    break;
                case UnderlineStyle.ThickDotted:
                    thickness *= 2;
                    SetDashStyle(XDashStyle.Dot, thickness * TwipsToPointScale);
                    break;
                case UnderlineStyle.Dashed:
                    SetDashStyle(XDashStyle.Dash, thickness * TwipsToPointScale);
                    break;
                case UnderlineStyle.ThickDashed:
                    thickness *= 2;
                    SetDashStyle(XDashStyle.Dash, thickness * TwipsToPointScale);
                    break;
                case UnderlineStyle.LongDash:
                    SetDashStyle(XDashStyle.LongDash, thickness * TwipsToPointScale);
                    break;
                case UnderlineStyle.ThickLongDash:
                    thickness *= 2;
                    SetDashStyle(XDashStyle.LongDash, thickness * TwipsToPointScale);
                    break;
                case UnderlineStyle.DotDash:
                    SetDashStyle(XDashStyle.DashDotStroked, thickness * TwipsToPointScale);
                    break;
                case UnderlineStyle.ThickDotDash:
                    thickness *= 2;
                    SetDashStyle(XDashStyle.DashDotStroked, thickness * TwipsToPointScale);
                    break;
                case UnderlineStyle.DotDotDash:
                    SetDashStyle(XDashStyle.DashSmallGap, thickness * TwipsToPointScale);
                    break;
                case UnderlineStyle.ThickDotDotDash:
                    thickness *= 2;
                    SetDashStyle(XDashStyle.DashSmallGap, thickness * TwipsToPointScale);
                    break;
                case UnderlineStyle.ThickWave:
                case UnderlineStyle.LongWave:
                case UnderlineStyle.Wave:
                    NotSupportedError("Wavy underlines are not supported");
                    break;
                case UnderlineStyle.Words:
                    break;
                default:
                    NotSupportedError("Unsupported underline style: " + fCurrentAttributes.Underline.Style);
                    break;
            }
            SetStrokeColor(colorForUnderline);
            SetLineWidth(thickness);
            return thickness;
        }

        /// <summary>
        /// Uses butt caps, so the dash lengths get no padding.
        /// </summary>
        private void SetDashStyle(XDashStyle dashStyle, double width)
        {
            SetDashStyle(dashStyle, LineCap.Flat, width);
        }

        // dash arrays in output are in points
        private void SetDashStyle(XDashStyle dashStyle, LineCap linecap, double width)
        {
            // We must adjust the dash widths based upon the LineCap style because PDFlib
            //  extends dashes in assoctaion with cap styles (adds pad width)
            double lineCapPad = SetLineCap(linecap, width);

            // Dash arrays are in multiples of the line width: Dash with a 2-point line is an
            // 8-point dash and a 6-point gap. Solid sets no dasharray, so a pattern set earlier in
            // the same saved state stays in effect.
            double[] dashArray = null;
            switch (dashStyle)
            {
                case XDashStyle.Dash:
                    dashArray = new double[] { 4, 3 };
                    break;
                case XDashStyle.DashDotStroked:
                    dashArray = new double[] { 4, 3, 1, 3 };
                    break;
                case XDashStyle.DashSmallGap:
                    dashArray = new double[] { 4, 3, 1, 3, 1, 3 };
                    break;
                case XDashStyle.Dot:
                    dashArray = new double[] { 1, 1 };
                    break;
                case XDashStyle.LongDash:
                    dashArray = new double[] { 8, 3 };
                    break;
                case XDashStyle.LongDashDot:
                    dashArray = new double[] { 8, 3, 1, 3 };
                    break;
                case XDashStyle.LongDashDotDot:
                    dashArray = new double[] { 8, 3, 1, 3, 1, 3 };
                    break;
                case XDashStyle.DashDot:
                    dashArray = new double[] { 2, 2 };
                    break;
                case XDashStyle.DashDotDot:
                    dashArray = new double[] { 2, 2, 1, 2 };
                    break;
                case XDashStyle.DashDotDotDot:
                    dashArray = new double[] { 2, 2, 1, 2, 1, 2 };
                    break;
                case XDashStyle.DotDash:
                    dashArray = new double[] { 3, 6 };
                    break;
                case XDashStyle.DotDotDash:
                    dashArray = new double[] { 6, 4, 2, 4 };
                    break;
                case XDashStyle.DotDotDotDash:
                    dashArray = new double[] { 6, 3, 1, 3, 1, 3 };
                    break;
                case XDashStyle.DotDotDotDashSpaced:
                    dashArray = new double[] { 3, 2 };
                    break;
                case XDashStyle.Solid:
                    break;
                default:
                    NotSupportedError("Unsupported dash style: " + dashStyle);
                    break;
            }

            if (dashArray != null)
            {
                StringBuilder options = new StringBuilder();
                options.Append("dasharray={");
                // Entries are taken in dash and gap pairs; every array above has an even length.
                // Each dash shrinks by twice the cap padding, to at least 0.01, and each gap grows
                // by the same amount: Dash with round caps at width 2 gives pad 1, a 6-point dash
                // and an 8-point gap.
                for (int i = 0; i < dashArray.Length - 1; )
                {
                    options.Append(Math.Max(0.01, dashArray[i++] * width - 2.0 * lineCapPad).ToString(CultureInfo.InvariantCulture));
                    options.Append(" ");
                    options.Append((dashArray[i++] * width + 2.0 * lineCapPad).ToString(CultureInfo.InvariantCulture));
                    options.Append(" ");
                }
                options.Append("}");
                // With capped ends the pattern is shifted by one line width via dashphase.
                if (lineCapPad > 0)
                {
                    options.Append(" dashphase=");
                    options.Append(width.ToString(CultureInfo.InvariantCulture));
                }
                _pdfLib.graphics_option = options.ToString();
            }
        }

        private void SetFillColor(System.Windows.Media.Color color)
        {
            SetFillColor(color.A, color.R, color.G, color.B);
        }

        private void SetFillColor(XColor color)
        {
            SetFillColor(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// An alpha below 255 installs opacityfill in a new graphics state, lasting until the
        /// enclosing Restore; with transparency off it throws InvalidOperationException, whatever
        /// Strict says.
        /// </summary>
        private void SetFillColor(byte byte_a, byte byte_r, byte byte_g, byte byte_b)
        {
            double r = byte_r / 255.0;
            double g = byte_g / 255.0;
            double b = byte_b / 255.0;
            _pdfLib.setcolor("fill", "rgb", r, g, b, 0.0);

            // set opacity on the next flush
            if (byte_a < 255)
            {
                if (!_allowTransparency)
                    throw new InvalidOperationException("No transparency allowed");

                int gs = _pdfLib.create_gstate(string.Format(CultureInfo.InvariantCulture, "opacityfill={0}", byte_a / 255.0));
                _pdfLib.gstate = gs;
            }
        }

        /// <summary>
        /// Takes a point in twips with downward y and moves to it in page points; LineTo below
        /// converts the same way.
        /// </summary>
        private void MoveTo(Point p)
        {
            _pdfLib.moveto(p.X * TwipsToPointScale, _currentHeight - p.Y * TwipsToPointScale);
        }

        private void LineTo(Point p)
        {
            _pdfLib.lineto(p.X * TwipsToPointScale, _currentHeight - p.Y * TwipsToPointScale);
        }

        /// <summary>
        /// Builds a closed path in points with a bottom-left origin; it draws nothing by itself. A
        /// radius of 0 or less traces a plain rectangle from the top-right corner counterclockwise.
        /// Otherwise the path starts on the top edge beside the top-right corner and runs
        /// counterclockwise, with a quarter arc at each corner.
        /// </summary>
        private void RoundedRectPath(double left, double bottom, double width, double height, double radius)
        {
            if (radius <= 0)
            {
                _pdfLib.moveto(left + width, bottom + height);
                _pdfLib.lineto(left, bottom + height);
                _pdfLib.lineto(left, bottom);
                _pdfLib.lineto(left + width, bottom);
                _pdfLib.closepath();
                return;
            }
            _pdfLib.moveto(left + width - radius, bottom + height);
            _pdfLib.lineto(left + radius, bottom + height);
            _pdfLib.arc(left + radius, bottom + height - radius, radius, 90, 180);
            _pdfLib.lineto(left, bottom + radius);
            _pdfLib.arc(left + radius, bottom + radius, radius, 180, 270);
            _pdfLib.lineto(left + width - radius, bottom);
            _pdfLib.arc(left + width - radius, bottom + radius, radius, 270, 0);
            _pdfLib.lineto(left + width, bottom + height - radius);
            _pdfLib.arc(left + width - radius, bottom + height - radius, radius, 0, 90);
            _pdfLib.closepath();
        }

        /// <summary>
        /// Keeps the concentric border paths parallel: a square corner stays square, and radius 5
        /// with offset 0.5 becomes 5.5 outside and 4.5 inside.
        /// </summary>
        double ExtendedRadius(double radius, double extension)
        {
            if (radius <= 0)
                return 0;
            return radius + extension;
        }

        /// <summary>
        /// Builds a zigzag path whose segments step delta along the line and delta across,
        /// alternating direction. A left-to-right line from x 0 to 500 with delta 120 gets points
        /// at x 120, 240, 360, 480 and 600, stopping once x reaches the end, so it can overshoot by
        /// up to delta. Lines that run neither left to right nor top to bottom get only the moveto.
        /// </summary>
        private void WavyLinePath(Point point0, Point point1, double delta)
        {
            MoveTo(point0);
            if (point0.X < point1.X)
            {
                point0.Y += delta / 2;
                double x0 = point0.X;
                double y0 = point0.Y;
                double xN = point1.X;
                do
                {
                    x0 += delta;
                    y0 -= delta;
                    LineTo(new Point(x0, y0));

                    if (x0 >= xN)
                        return;

                    x0 += delta;
                    y0 += delta;
                    LineTo(new Point(x0, y0));
                } while (x0 < xN);
            }
            else if (point0.Y < point1.Y)
            {
                point0.X += delta / 2;
                double x0 = point0.X;
                double y0 = point0.Y;
                double yN = point1.Y;
                do
                {
                    x0 -= delta;
                    y0 += delta;
                    LineTo(new Point(x0, y0));

                    if (y0 >= yN)
                        return;

                    x0 += delta;
                    y0 += delta;
                    LineTo(new Point(x0, y0));
                } while (y0 < yN);
            }
        }

        /// <summary>
        /// Strokes one border slice into the mask template, black for slices that must hide what is
        /// under them and white for slices that show it. Axis-aligned lines get the slice's offset
        /// coordinates first, and an end coordinate that falls before its start is clamped to the
        /// start.
        /// </summary>
        private void DrawBorderMask(LineStyle lineStyle, byte sliceIndex, float lineWidth, float x1, float y1, float x2, float y2, LineStyleMirroring mirroring, bool linkedAtStart, bool linkedAtEnd)
        {
            if (x1 == x2 || y1 == y2)
            {
                PaintingLineBySlices.OffsetCoordinates(ref x1, ref y1, ref x2, ref y2, lineStyle, sliceIndex, lineWidth, mirroring, linkedAtStart, linkedAtEnd);
                if (x2 < x1) x2 = x1;
                if (y2 < y1) y2 = y1;
            }

            if (PaintingLineBySlices.EraseAtSlice(lineStyle, sliceIndex))
            {
                _pdfLib.setcolor("stroke", "rgb", 0, 0, 0, 0);
            }
            else
            {
                _pdfLib.setcolor("stroke", "rgb", 1, 1, 1, 0);
            }

            _pdfLib.setlinewidth(PaintingLineBySlices.PenWidth(lineStyle, sliceIndex, lineWidth) * TwipsToPointScale);

            _pdfLib.moveto(x1 * TwipsToPointScale, _currentHeight - y1 * TwipsToPointScale);
            _pdfLib.lineto(x2 * TwipsToPointScale, _currentHeight - y2 * TwipsToPointScale);
            _pdfLib.stroke();
        }

        /// <summary>
        /// Every Save must be paired with Restore, so that the counter matches PDFlib's save stack;
        /// RestoreAll relies on it.
        /// </summary>
        public void Save()
        {
            _pdfLib.save();
            _saveLevel++;
        }

        public void Restore()
        {
            _pdfLib.restore();
            _saveLevel--;
        }

        /// <summary>
        /// Pops every state this painter pushed; EndPage calls it so that unmatched clip or
        /// rotation states do not outlive the page.
        /// </summary>
        private void RestoreAll()
        {
            while (_saveLevel > 0)
                Restore();
        }

        #region Effects

        /// <summary>
        /// The effect hooks are empty, so glows and shadows are not drawn in PDF output.
        /// </summary>
        public override void StartEffectGlow(float left, float top, float width, float height, XColor color, float radius)
        {
        }

        public override void StartEffectInnerShadow(float left, float top, float width, float height, XColor color, float blurRadius, float angle, float distance)
        {
        }

        public override void StartEffectOuterShadow(float left, float top, float width, float height, AlignmentType alignment, XColor color, float blurRadius, float angle, float distance, float scaleX, float scaleY)
        {
        }

        #endregion

        /// <summary>
        /// Returns the indices of regular and no-break spaces, or null when there are none: "ab cd
        /// e" gives 2 and 5. The loop also ends after a space in the last position, and an empty
        /// string returns null.
        /// </summary>
        private static List<int> GetIndexesOfSpaces(string text)
        {
            List<int> indexes = new List<int>(10);
            char[] separators = new char[] { ' ', '\u00A0' };
            int startIndex = 0;
            do
            {
                startIndex = text.IndexOfAny(separators, startIndex);
                if (startIndex == -1)
                    break;
                indexes.Add(startIndex);
            }
            while (++startIndex != text.Length);

            if (indexes.Count == 0)
                return null;
            else
                return indexes;
        }

        /// <summary>
        /// Splits the run into word segments, each a Point with the left x in X and the width in Y,
        /// in twips. At each space the current word is closed, even with width 0 after another
        /// space, and the left edge moves past the word and the space. For "ab cd" with advances
        /// 100, 100, 50, 120 and 120 from x 0, the result is (0, 200) and (250, 240). In
        /// right-to-left runs the start is the right edge and segments grow leftward. It returns
        /// null when no segment results.
        /// </summary>
        private static List<Point> GetWidthsOfWords(float startPosition, List<int> indexesOfSpaces, IList<double> advanceWidths, bool rightToLeft)
        {
            int currentSpaceIndex = 0;
            double left = startPosition;
            double width = 0;
            List<Point> widths = new List<Point>(10);
            for (int letterIndex = 0; letterIndex < advanceWidths.Count; letterIndex++)
            {
                double letterWidth = advanceWidths[letterIndex];
                if (letterIndex == indexesOfSpaces[currentSpaceIndex])
                {
                    if (currentSpaceIndex > 0 && indexesOfSpaces[currentSpaceIndex - 1] == indexesOfSpaces[currentSpaceIndex])
                    {
                        Point p2 = widths[widths.Count - 1];
                        p2.Y += letterWidth;
                        widths[widths.Count - 1] = p2;
                    }
                    if (rightToLeft)
                    {
                        widths.Add(new Point(left - width, width));
                        left -= (width + letterWidth);
                    }
                    else
                    {
                        widths.Add(new Point(left, width));
                        left += (width + letterWidth);
                    }
                    width = 0;
                    if (currentSpaceIndex < (indexesOfSpaces.Count - 1))
                        currentSpaceIndex++;
                }
                else
                {
                    width += letterWidth;
                }
            }
            // The trailing word is added unless the run ends with the last space.
            if (indexesOfSpaces[currentSpaceIndex] != (advanceWidths.Count - 1))
            {
                if (rightToLeft)
                {
                    widths.Add(new Point(left - width, width));
                }
                else
                {
                    widths.Add(new Point(left, width));
                }
            }
            if (widths.Count == 0)
                widths = null;
            return widths;
        }

        /// <summary>
        /// Opens the page's structure item on the first drawn content, and only in tagged
        /// documents; later calls see the open handle and do nothing.
        /// </summary>
        private void applyContentTag()
        {
            if (_tagged && !string.IsNullOrEmpty(_currentContentTag) && _currentContentTagId < 0)
            {
                _currentContentTagId = _pdfLib.begin_item(_currentContentTag, string.Empty);
            }
        }
        /// <summary>
        /// Closes any open item before naming the new tag, so items never nest on a page.
        /// </summary>
        private void startContentTag(string name)
        {
            endContentTag();
            _currentContentTag = name;
        }
        private void endContentTag()
        {
            _currentContentTag = null;
            if (_currentContentTagId >= 0)
            {
                _pdfLib.end_item(_currentContentTagId);
                _currentContentTagId = -1;
            }
        }


        /// <summary>
        /// Handle of the most recent bookmark at each outline level from 1 to 9; 0 means none, and
        /// index 0 is never written.
        /// </summary>
        private int[] outlineLevels = new int[10];
        /// <summary>
        /// Creates a bookmark for a heading when Outline is 2, nested under the nearest shallower
        /// level that has one. Level 0 and blank text are skipped. Each call clears the deeper
        /// levels, so after levels 1, 2 and then 1 again, a level-3 heading gets the second level-1
        /// bookmark as parent; with no shallower bookmark the parent is 0, the top level.
        /// </summary>
        public override void DrawOutline(int level, string text, float x, float y)
        {
            if (_outline != 2)
                return;

            if (level == 0)
                return;

            if (String.IsNullOrWhiteSpace(text))
                return;

            int i;
            //reset outline levels deeper than current
            for (i = level + 1; i < 10; i++)
                outlineLevels[i] = 0;

            //find parent outline
            int parent = 0;
            for (i = level - 1; i > 0; i--)
            {
                if (outlineLevels[i] != 0)
                {
                    parent = outlineLevels[i];
                    break;
                }
            }

            double xa = x * TwipsToPointScale;
            double ya = _currentHeight - (y - fCurrentAttributes.TotalVerticalOffset) * TwipsToPointScale;
            var option = string.Format(CultureInfo.InvariantCulture, "destination={{type fixed page 0 top {1} left {2}}} parent={0}", parent, ya, xa);
            outlineLevels[level] = _pdfLib.create_bookmark(text, option);
        }

        /// <summary>
        /// Adds a named destination for every call, with coordinates clamped to 0 to 32767 points,
        /// which link actions in DrawTextExt can target. When Outline is 1, non-blank names that do
        /// not start with "_" also become top-level bookmarks, e.g. "_Toc12" gets a destination but
        /// no bookmark; that bookmark uses unclamped coordinates corrected by the vertical offset.
        /// </summary>
        public override void DrawBookmark(string text, float x, float y)
        {
            double xa = x * TwipsToPointScale;
            double ya = _currentHeight - y * TwipsToPointScale;

            if (xa < 0)
                xa = 0;
            if (ya < 0)
                ya = 0;
            if (xa > 32767)
                xa = 32767;
            if (ya > 32767)
                ya = 32767;

            _pdfLib.add_nameddest(text, string.Format(CultureInfo.InvariantCulture, "type=fixed page=0 top={0} left={1} zoom=0", ya, xa));

            if (_outline != 1 || String.IsNullOrWhiteSpace(text) || text.StartsWith("_"))
                return;

            //add headings to outline
            double xb = x * TwipsToPointScale;
            double yb = _currentHeight - (y - fCurrentAttributes.TotalVerticalOffset) * TwipsToPointScale;

            var option = string.Format(CultureInfo.InvariantCulture, "destination={{type fixed page 0 top {1} left {2}}} parent={0}", 0, yb, xb);
            _pdfLib.create_bookmark(text, option);

        }

        /// <summary>
        /// Shared by all instances and only ever incremented, so matchbox names stay distinct
        /// across painters in one process.
        /// </summary>
        static int _matchboxCount = 0;
    }
}
