// Stand-in for the XDoc layout engine: a loaded document, laid out as lines on pages and drawn
// through a Painter. Lengths are twips; y grows downwards from the top of the page.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;
using IxleRen.XDoc.Print.Types;

namespace IxleRen.XDoc.Print
{
    /// <summary>
    /// Holds the blocks of a loaded document and the pages built from them. Calculate must run
    /// before page sizes are read or pages are printed, because fPages stays empty until then.
    /// Dispose removes the temporary folder, if one was given.
    /// </summary>
    public class Document : IDisposable
    {
        /// <summary>
        /// Blocks in document order. Calculate treats each one as either a Table or a Paragraph.
        /// </summary>
        private readonly List<Block> fBlocks;
        /// <summary>
        /// May be null. Dispose deletes it together with everything inside it.
        /// </summary>
        private readonly string fTempFolder;
        /// <summary>
        /// Filled only through NewPage while a Layout runs. Pages returns this same list, not a
        /// copy.
        /// </summary>
        private readonly List<Page> fPages = new List<Page>();

        internal Document(List<Block> blocks, Section section, string tempFolder)
        {
            fBlocks = blocks;
            Section = section;
            fTempFolder = tempFolder;
        }

        /// <summary>
        /// PrintPage calls into this painter, so it must be set before any page is printed.
        /// </summary>
        public Painter Painter { get; set; }

        public IList<Page> Pages
        {
            get { return fPages; }
        }

        internal Section Section { get; private set; }

        /// <summary>Page width in twips; pages count from 1.</summary>
        public float GetPageWidth(int pageNumber)
        {
            // Page 1 reads fPages[0]. A number outside 1..Pages.Count throws from the list
            // indexer, and so does any number before Calculate has run.
            return fPages[pageNumber - 1].Width;
        }

        /// <summary>
        /// Uses the same numbering as GetPageWidth. Every page takes the section height, so all
        /// pages report the same value.
        /// </summary>
        public float GetPageHeight(int pageNumber)
        {
            return fPages[pageNumber - 1].Height;
        }

        /// <summary>Lays the blocks out on pages.</summary>
        public void Calculate()
        {
            // Clearing first lets Calculate run again without appending a second set of pages
            // after the first.
            fPages.Clear();
            // The Layout constructor already opens page 1, so a document with no blocks still ends
            // up with one empty page.
            var layout = new Layout(this);
            foreach (var block in fBlocks)
            {
                var table = block as Table;
                if (table != null)
                {
                    layout.PlaceTable(table);
                }
                else
                {
                    // Top-level paragraphs span the width between the margins. With the default
                    // section that is 11906 - 1440 - 1440 = 9026 twips, starting at x = 1440.
                    layout.PlaceParagraph((Paragraph)block, Section.MarginLeft, Section.Width - Section.MarginLeft - Section.MarginRight);
                }
            }
        }

        /// <summary>
        /// Layout calls this whenever it needs a fresh page. Each page is appended, so page numbers
        /// follow layout order, and each takes the section's full width and height.
        /// </summary>
        internal Page NewPage()
        {
            var page = new Page(Section.Width, Section.Height);
            fPages.Add(page);
            return page;
        }

        /// <summary>Draws page pageNumber (from 1) through the Painter.</summary>
        public void PrintPage(int pageNumber)
        {
            // Resets the painter's per-page state (text attributes, brush, rotation point and
            // slice flags) before any item of this page is drawn.
            Painter.InitializePagePrint();
            // Items are replayed in the order Layout added them. A cell's shading is added before
            // its text, so it is drawn first.
            foreach (var item in fPages[pageNumber - 1].Items)
            {
                item.Draw(Painter);
            }
        }

        public void Dispose()
        {
            // Deletes only when a folder was given and still exists, so a second Dispose finds
            // nothing to delete and does nothing.
            if (fTempFolder != null && Directory.Exists(fTempFolder))
            {
                Directory.Delete(fTempFolder, true);
            }
        }
    }

    /// <summary>
    /// One laid-out page: a fixed size plus the items Layout appended to it. Document.PrintPage
    /// draws those items in list order.
    /// </summary>
    public class Page
    {
        internal Page(float width, float height)
        {
            Width = width;
            Height = height;
            Items = new List<PageItem>();
        }

        public float Width { get; private set; }

        public float Height { get; private set; }

        internal List<PageItem> Items { get; private set; }
    }

    /// <summary>
    /// Page size and margins in twips, shared by every page. Layout uses MarginTop and Height -
    /// MarginBottom as its vertical limits. MarginLeft is where tables and top-level paragraphs
    /// start.
    /// </summary>
    internal class Section
    {
        public float Width = 11906, Height = 16838;
        public float MarginLeft = 1440, MarginRight = 1440, MarginTop = 1440, MarginBottom = 1440;
    }

    #region Model

    /// <summary>
    /// Common base for the document's block list. Only Table is tested for; every other block is
    /// cast to Paragraph.
    /// </summary>
    internal abstract class Block
    {
    }

    internal class Paragraph : Block
    {
        /// <summary>
        /// Drawn in order. Layout.Pieces checks each run for a picture first, then for a page
        /// break, and otherwise treats it as text.
        /// </summary>
        public readonly List<Run> Runs = new List<Run>();
        /// <summary>
        /// Each name becomes a bookmark item at the top of the paragraph's first line.
        /// </summary>
        public readonly List<string> Bookmarks = new List<string>();
        /// <summary>
        /// Layout recognises only "center" and "right". Any other value places the line at the left
        /// edge.
        /// </summary>
        public string Alignment = "left";
        /// <summary>
        /// SpacingBefore and SpacingAfter are twips added to the layout position around the
        /// paragraph. IndentLeft moves the left edge in and narrows the line by the same amount.
        /// </summary>
        public float SpacingBefore, SpacingAfter = 0, IndentLeft;
        /// <summary>
        /// A negative value means the paragraph is not a heading. A value of 0 or more adds an
        /// outline item at level OutlineLevel + 1, so 0 becomes level 1.
        /// </summary>
        public int OutlineLevel = -1;
        /// <summary>
        /// Starts a new page unless the layout is still at the top margin. It is ignored inside
        /// table cells, where page breaks are off.
        /// </summary>
        public bool PageBreakBefore;
        /// <summary>
        /// Gives an empty paragraph its line height and the format of its bookmark and outline
        /// items.
        /// </summary>
        public RunFormat Mark = new RunFormat();

        /// <summary>
        /// All run text joined with no separator. Picture and page-break runs add their Text, which
        /// defaults to empty.
        /// </summary>
        public string Text
        {
            get { return string.Concat(Runs.Select(r => r.Text)); }
        }
    }

    /// <summary>
    /// Size is in twips and is also the factor that turns the font's em-fraction metrics into
    /// twips. Fonts.Get picks faces by Font, Bold and Italic only.
    /// </summary>
    internal class RunFormat
    {
        public string Font = "Calibri";
        public float Size = 220;
        public bool Bold, Italic, Strike;
        public UnderlineStyle Underline;
        public XColor Color = XColor.Black;
        public float Raise;

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so assigning a field on the clone leaves the
        /// source unchanged.
        /// </summary>
        public RunFormat Clone()
        {
            return (RunFormat)MemberwiseClone();
        }
    }

    /// <summary>
    /// Format is read only for text runs. Picture and page-break runs are split off before Layout
    /// touches it.
    /// </summary>
    internal class Run
    {
        public string Text = string.Empty;
        public RunFormat Format;
        public HyperlinkField Link;
        public PictureShape Picture;
        public bool PageBreak;
    }

    /// <summary>
    /// Columns holds widths in twips. A cell beyond the last column reuses the last width, or 0
    /// when there are no columns.
    /// </summary>
    internal class Table : Block
    {
        public readonly List<float> Columns = new List<float>();
        public readonly List<List<Cell>> Rows = new List<List<Cell>>();
        /// <summary>
        /// When null, no lines are drawn. Otherwise each row draws its top, bottom, left edge and
        /// one line after every column.
        /// </summary>
        public Border Border;
        /// <summary>
        /// Applied on both sides of each cell. A 2000-twip column leaves 2000 - 2 * 108 = 1784
        /// twips of text width, starting 108 twips in.
        /// </summary>
        public float CellMargin = 108;
    }

    internal class Cell
    {
        /// <summary>
        /// Laid out top to bottom with page breaks off. When Shading is set, it fills the whole
        /// cell rectangle behind the text.
        /// </summary>
        public List<Paragraph> Paragraphs;
        public Shading Shading;
    }

    #endregion

    #region Page items

    /// <summary>
    /// A positioned drawing command stored on a Page. Document.PrintPage replays these commands
    /// through a Painter.
    /// </summary>
    internal abstract class PageItem
    {
        public abstract void Draw(Painter painter);
    }

    internal class TextItem : PageItem
    {
        /// <summary>
        /// Baseline is the y of the text baseline, not its top. Widths holds one advance in twips
        /// per character, and Glyphs holds the glyph index for each character.
        /// </summary>
        public float X, Baseline;
        public string Text;
        public List<ushort> Glyphs;
        public List<float> Widths;
        public TextAttributes Attributes;
        public GlyphTypeface Typeface;
        public HyperlinkField Link;

        /// <summary>
        /// SetText must come first, because DrawTextExt draws with the painter's current attributes
        /// and typeface.
        /// </summary>
        public override void Draw(Painter painter)
        {
            painter.SetText(Attributes, Typeface);
            painter.DrawTextExt(false, X, Baseline, Text, Glyphs, Widths, Link);
        }
    }

    internal class PictureItem : PageItem
    {
        /// <summary>
        /// The picture's top-left corner. Layout places it so the picture's bottom sits on the
        /// line's baseline.
        /// </summary>
        public float X, Y;
        public PictureShape Shape;

        public override void Draw(Painter painter)
        {
            // When the picture's file is missing, the painter draws an empty placeholder at the
            // same position instead.
            if (File.Exists(Shape.PictureContainer.FileName))
            {
                painter.DrawPicture(X, Y, Shape);
            }
            else
            {
                painter.DrawEmptyPicture(X, Y, Shape);
            }
        }
    }

    internal class LineItem : PageItem
    {
        /// <summary>
        /// A straight segment. The Border's style decides how many parallel slices the painter
        /// draws for it.
        /// </summary>
        public float X1, Y1, X2, Y2;
        public Border Border;

        public override void Draw(Painter painter)
        {
            painter.DrawBorderLine(X1, Y1, X2, Y2, Border);
        }
    }

    internal class FillItem : PageItem
    {
        /// <summary>
        /// A cell rectangle in twips, filled with the cell's shading.
        /// </summary>
        public float Left, Top, Width, Height;
        public Shading Shading;

        public override void Draw(Painter painter)
        {
            painter.FillRect(Left, Top, Width, Height, Shading);
        }
    }

    /// <summary>
    /// Holds either a bookmark name or a heading entry. Level is used only for headings, but
    /// Attributes and Typeface are set on the painter in both cases.
    /// </summary>
    internal class OutlineItem : PageItem
    {
        public int Level;
        public string Text;
        public float X, Y;
        public bool Bookmark;
        public TextAttributes Attributes;
        public GlyphTypeface Typeface;

        public override void Draw(Painter painter)
        {
            painter.SetText(Attributes, Typeface);
            if (Bookmark)
            {
                painter.DrawBookmark(Text, X, Y);
            }
            else
            {
                painter.DrawOutline(Level, Text, X, Y);
            }
        }
    }

    #endregion

    /// <summary>Fills pages from the top margin down, line by line.</summary>
    internal class Layout
    {
        private readonly Document fDocument;
        private readonly Section fSection;
        /// <summary>
        /// The page that receives items. MeasureRow temporarily swaps in a throwaway page here.
        /// </summary>
        private Page fPage;
        /// <summary>
        /// Top of the next line, in twips from the page top. It restarts at MarginTop on each
        /// NewPage and otherwise only grows within a page.
        /// </summary>
        private float fY;

        public Layout(Document document)
        {
            fDocument = document;
            fSection = document.Section;
            // Opens the first page at once, so fPage is set before any block is placed.
            NewPage();
        }

        private void NewPage()
        {
            // Goes through the document so the page is recorded, then restarts at the top margin.
            fPage = fDocument.NewPage();
            fY = fSection.MarginTop;
        }

        /// <summary>
        /// The lowest y a line or row should reach. With the default section that is 16838 - 1440 =
        /// 15398.
        /// </summary>
        private float Bottom
        {
            get { return fSection.Height - fSection.MarginBottom; }
        }

        /// <summary>A piece of a line: a word with its trailing spaces, or a picture.</summary>
        private class Piece
        {
            public Run Run;
            /// <summary>
            /// Null for picture and page-break pieces. The line breaker relies on this to tell them
            /// apart from text.
            /// </summary>
            public string Text;
            public List<float> Widths;
            /// <summary>
            /// All in twips. Width includes trailing spaces; Ascent and Descent are the parts above
            /// and below the baseline.
            /// </summary>
            public float Width, Ascent, Descent;
        }

        /// <summary>
        /// Splits each text run at every non-space that follows a space, so each piece is a word
        /// plus the spaces after it. For example, "ab  cd" gives "ab  " and "cd", and leading
        /// spaces form a piece of their own. Each picture and each page break becomes one piece.
        /// </summary>
        private static List<Piece> Pieces(Paragraph paragraph)
        {
            var pieces = new List<Piece>();
            foreach (var run in paragraph.Runs)
            {
                if (run.Picture != null)
                {
                    pieces.Add(new Piece { Run = run, Width = run.Picture.BasicWidth, Ascent = run.Picture.BasicHeight });
                    continue;
                }

                if (run.PageBreak)
                {
                    pieces.Add(new Piece { Run = run });
                    continue;
                }

                var face = Fonts.Get(run.Format);
                int start = 0;
                // The loop runs one step past the last character, so the final word is flushed at
                // i == Length.
                for (int i = 0; i <= run.Text.Length; i++)
                {
                    bool end = i == run.Text.Length || (i > start && run.Text[i] != ' ' && run.Text[i - 1] == ' ');
                    if (end && i > start)
                    {
                        string text = run.Text.Substring(start, i - start);
                        // Advances are em fractions times the size in twips. An advance of 0.5 at
                        // size 220 gives 110 twips.
                        var widths = text.Select(c => Fonts.Advance(face, c) * run.Format.Size).ToList();
                        // Ascent is the face's baseline and Descent the rest of its height, both
                        // scaled by the size. Every piece of one run therefore gets the same line
                        // height.
                        pieces.Add(new Piece
                        {
                            Run = run,
                            Text = text,
                            Widths = widths,
                            Width = widths.Sum(),
                            Ascent = (float)face.Baseline * run.Format.Size,
                            Descent = (float)(face.Height - face.Baseline) * run.Format.Size
                        });
                        start = i;
                    }
                }
            }

            // A paragraph with no pieces still needs a line. This zero-width piece gives it the
            // height of the mark's font.
            if (pieces.Count == 0)
            {
                var face = Fonts.Get(paragraph.Mark);
                pieces.Add(new Piece
                {
                    Run = new Run { Format = paragraph.Mark },
                    Text = string.Empty,
                    Widths = new List<float>(),
                    Ascent = (float)face.Baseline * paragraph.Mark.Size,
                    Descent = (float)(face.Height - face.Baseline) * paragraph.Mark.Size
                });
            }

            return pieces;
        }

        public void PlaceParagraph(Paragraph paragraph, float left, float width)
        {
            // Top-level paragraphs may break across pages.
            PlaceParagraph(paragraph, left, width, true);
        }

        /// <summary>Breaks the paragraph into lines within left..left+width; breakPages false keeps it on this page.</summary>
        private void PlaceParagraph(Paragraph paragraph, float left, float width, bool breakPages)
        {
            // Skipped at the top margin so a break never leaves a blank page. It is also skipped
            // in table cells, where breakPages is false.
            if (paragraph.PageBreakBefore && breakPages && fY > fSection.MarginTop)
            {
                NewPage();
            }

            // If the first line then moves to a new page, fY restarts at MarginTop and this
            // spacing is not carried over.
            fY += paragraph.SpacingBefore;
            left += paragraph.IndentLeft;
            width -= paragraph.IndentLeft;
            var pieces = Pieces(paragraph);
            bool first = true;
            int index = 0;
            // Each pass builds and places one line. A page-break piece ends the line it falls in
            // and is consumed.
            while (index < pieces.Count)
            {
                var line = new List<Piece>();
                float used = 0;
                bool breakAfter = false;
                while (index < pieces.Count)
                {
                    var piece = pieces[index];
                    // The break piece takes no space. breakAfter starts the next page once this
                    // line has been placed.
                    if (piece.Run.PageBreak)
                    {
                        index++;
                        breakAfter = true;
                        break;
                    }

                    // Only a word's own width has to fit, so trailing spaces may hang past the
                    // edge, and the first piece of a line is always taken. Example: with width
                    // 1000 and 900 used, a piece "ab " of width 200 with a 50-twip space needs
                    // 150, and 900 + 150 > 1000 ends the line.
                    float trimmed = piece.Text == null ? piece.Width : piece.Width - TrailingSpace(piece);
                    if (line.Count > 0 && used + trimmed > width)
                    {
                        break;
                    }

                    line.Add(piece);
                    // The full width, spaces included, is counted, because the next word starts
                    // after those spaces.
                    used += piece.Width;
                    index++;
                }

                // A line that holds only a page break has no pieces, so its height is zero.
                float ascent = line.Count == 0 ? 0 : line.Max(p => p.Ascent);
                float descent = line.Count == 0 ? 0 : line.Max(p => p.Descent);
                // A line that does not fit moves to a new page. If the page is still at its top
                // margin, the line stays even though it overruns the bottom.
                if (breakPages && fY + ascent + descent > Bottom && fY > fSection.MarginTop)
                {
                    NewPage();
                }

                float baseline = fY + ascent;
                // Bookmarks and the outline entry go only on the first line's page. They use the
                // first piece's format, or the mark's format when the line is empty.
                if (first)
                {
                    var format = line.Count > 0 ? line[0].Run.Format : paragraph.Mark;
                    // Bookmarks sit at the top of the line, while the outline entry sits on the
                    // baseline.
                    foreach (var name in paragraph.Bookmarks)
                    {
                        fPage.Items.Add(new OutlineItem { Bookmark = true, Text = name, X = left, Y = fY, Attributes = Attributes(format), Typeface = Fonts.Get(format) });
                    }

                    if (paragraph.OutlineLevel >= 0)
                    {
                        fPage.Items.Add(new OutlineItem { Level = paragraph.OutlineLevel + 1, Text = paragraph.Text, X = left, Y = baseline, Attributes = Attributes(format), Typeface = Fonts.Get(format) });
                    }

                    first = false;
                }

                // The last piece's trailing spaces are left out of this width, so centred and
                // right-aligned lines are aligned on their last visible character.
                float lineWidth = line.Sum(p => p.Width) - (line.Count > 0 && line[line.Count - 1].Text != null ? TrailingSpace(line[line.Count - 1]) : 0);
                float x = left;
                if (paragraph.Alignment == "center")
                {
                    // For example, a 9026-twip line holding 2000 twips of text starts 3513 twips
                    // in.
                    x += (width - lineWidth) / 2;
                }
                else if (paragraph.Alignment == "right")
                {
                    x += width - lineWidth;
                }

                // Place returns each group's advance, so the next group starts right after the
                // previous one.
                foreach (var group in Group(line))
                {
                    x += Place(group, x, baseline);
                }

                // The next line starts just below this line's deepest descent. No extra line
                // spacing is added.
                fY = baseline + descent;
                // Inside table cells a page break only ends the line; it does not start a new
                // page.
                if (breakAfter && breakPages)
                {
                    NewPage();
                }
            }

            fY += paragraph.SpacingAfter;
        }

        /// <summary>
        /// Sums the advances of the spaces at the end of a text piece, walking back from the last
        /// character. A piece with no trailing space gives 0. Callers pass only pieces whose Text
        /// is set.
        /// </summary>
        private static float TrailingSpace(Piece piece)
        {
            float space = 0;
            for (int i = piece.Text.Length - 1; i >= 0 && piece.Text[i] == ' '; i--)
            {
                space += piece.Widths[i];
            }

            return space;
        }

        /// <summary>Consecutive pieces of one run, drawn as one text item.</summary>
        private static IEnumerable<List<Piece>> Group(List<Piece> line)
        {
            var group = new List<Piece>();
            foreach (var piece in line)
            {
                // A new group starts whenever the run changes. A picture always gets a group of
                // its own.
                if (group.Count > 0 && (group[0].Run != piece.Run || piece.Run.Picture != null))
                {
                    yield return group;
                    group = new List<Piece>();
                }

                group.Add(piece);
            }

            if (group.Count > 0)
            {
                yield return group;
            }
        }

        /// <summary>
        /// Adds one page item for the group at x on the given baseline. It returns the width the
        /// group takes, trailing spaces included.
        /// </summary>
        private float Place(List<Piece> group, float x, float baseline)
        {
            var run = group[0].Run;
            if (run.Picture != null)
            {
                // Y is the picture's top, so its bottom sits on the baseline.
                fPage.Items.Add(new PictureItem { X = x, Y = baseline - run.Picture.BasicHeight, Shape = run.Picture });
                return run.Picture.BasicWidth;
            }

            string text = string.Concat(group.Select(p => p.Text));
            var widths = group.SelectMany(p => p.Widths).ToList();
            // The placeholder piece of an empty paragraph produces no text item and takes no
            // width.
            if (text.Length == 0)
            {
                return 0;
            }

            var face = Fonts.Get(run.Format);
            // Glyphs are looked up per character in the run's face. A character the face does not
            // map gets index 0.
            fPage.Items.Add(new TextItem
            {
                X = x,
                Baseline = baseline,
                Text = text,
                Widths = widths,
                Glyphs = text.Select(c => Fonts.Glyph(face, c)).ToList(),
                Attributes = Attributes(run.Format),
                Typeface = face,
                Link = run.Link
            });
            return widths.Sum();
        }

        /// <summary>
        /// Converts a run format into painter attributes. Size and raise are in twips; the face's
        /// underline and strikeout metrics are em fractions. Underline and strike also set their
        /// TextStyle flags.
        /// </summary>
        private static TextAttributes Attributes(RunFormat format)
        {
            var face = Fonts.Get(format);
            var attributes = new TextAttributes
            {
                FontSize = format.Size,
                TotalVerticalOffset = format.Raise,
                FinalTextColor = format.Color,
                FontMetrics = new FontMetrics
                {
                    UnderlineOffset = face.UnderlinePosition,
                    UnderlineSize = face.UnderlineThickness,
                    StrikeoutOffset = face.StrikethroughPosition,
                    StrikeoutSize = face.StrikethroughThickness
                }
            };
            // The TextAttributes constructor creates Underline, so its fields can be set here
            // directly. The underline colour is left automatic.
            attributes.Underline.Style = format.Underline;
            attributes.Underline.Color = XColor.AutoColor;
            if (format.Underline != UnderlineStyle.None)
            {
                attributes.Flags |= TextStyle.Underscore;
            }

            if (format.Strike)
            {
                attributes.Flags |= TextStyle.Strikethrough;
            }

            return attributes;
        }

        /// <summary>Rows are kept whole: a row that does not fit goes to the next page.</summary>
        public void PlaceTable(Table table)
        {
            foreach (var row in table.Rows)
            {
                // The row is measured first, because all of its cells must land on the same page.
                float height = MeasureRow(table, row);
                // As with lines, a row at the top of a page stays there even when it is taller
                // than the space left.
                if (fY + height > Bottom && fY > fSection.MarginTop)
                {
                    NewPage();
                }

                // Tables start at the left margin. bottom tracks the lowest content of any cell in
                // the row.
                float top = fY, x = fSection.MarginLeft, bottom = top;
                for (int c = 0; c < row.Count; c++)
                {
                    float columnWidth = c < table.Columns.Count ? table.Columns[c] : table.Columns.LastOrDefault();
                    if (row[c].Shading != null)
                    {
                        // Shading uses the measured row height, so every cell in the row fills to
                        // the same depth.
                        fPage.Items.Add(new FillItem { Left = x, Top = top, Width = columnWidth, Height = height, Shading = row[c].Shading });
                    }

                    // Each cell starts at the row top. fY is reset here because the previous cell
                    // moved it down.
                    fY = top;
                    foreach (var paragraph in row[c].Paragraphs)
                    {
                        // breakPages false keeps the cell on this page, matching how MeasureRow
                        // measured it.
                        PlaceParagraph(paragraph, x + table.CellMargin, columnWidth - 2 * table.CellMargin, false);
                    }

                    bottom = Math.Max(bottom, fY);
                    x += columnWidth;
                }

                if (table.Border != null)
                {
                    x = fSection.MarginLeft;
                    // Horizontal lines span the sum of all column widths, however many cells the
                    // row has.
                    fPage.Items.Add(new LineItem { X1 = x, Y1 = top, X2 = x + table.Columns.Sum(), Y2 = top, Border = table.Border });
                    fPage.Items.Add(new LineItem { X1 = x, Y1 = bottom, X2 = x + table.Columns.Sum(), Y2 = bottom, Border = table.Border });
                    // The left edge comes first, then one vertical line after each column, so
                    // three columns give four vertical lines.
                    fPage.Items.Add(new LineItem { X1 = x, Y1 = top, X2 = x, Y2 = bottom, Border = table.Border });
                    foreach (var w in table.Columns)
                    {
                        x += w;
                        fPage.Items.Add(new LineItem { X1 = x, Y1 = top, X2 = x, Y2 = bottom, Border = table.Border });
                    }
                }

                // Rows follow each other without gaps. One row's bottom line and the next row's
                // top line fall on the same y.
                fY = bottom;
            }
        }

        /// <summary>
        /// A dry run of the row. It saves fPage and fY, lays each cell out from y = 0 on a
        /// throwaway page, and returns the deepest cell's end, which includes paragraph spacing.
        /// With breakPages false no real page is added, and both fields are restored before
        /// returning.
        /// </summary>
        private float MeasureRow(Table table, List<Cell> row)
        {
            var page = fPage;
            float y = fY, height = 0;
            fPage = new Page(0, 0);
            for (int c = 0; c < row.Count; c++)
            {
                float columnWidth = c < table.Columns.Count ? table.Columns[c] : table.Columns.LastOrDefault();
                fY = 0;
                foreach (var paragraph in row[c].Paragraphs)
                {
                    // Left edge 0 is enough here, because x does not affect line heights.
                    PlaceParagraph(paragraph, 0, columnWidth - 2 * table.CellMargin, false);
                }

                height = Math.Max(height, fY);
            }

            fPage = page;
            fY = y;
            return height;
        }
    }
}
