// Stand-in for the XDoc layout engine: reads the paragraphs, runs, fonts, tables, pictures,
// hyperlinks and bookmarks of a DOCX file (with their styles) into a Document.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using IxleRen.XDoc.Print;
using IxleRen.XDoc.Print.Types;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using XParagraph = IxleRen.XDoc.Print.Paragraph;
using XRun = IxleRen.XDoc.Print.Run;
using XTable = IxleRen.XDoc.Print.Table;
using Document = IxleRen.XDoc.Print.Document;
using Border = IxleRen.XDoc.Print.Types.Border;
using Shading = IxleRen.XDoc.Print.Types.Shading;

namespace IxleRen.XDoc.Word12Loader
{
    /// <summary>
    /// Converts a WordprocessingML package into a Document. Its fields are overwritten by each
    /// LoadFromFile call and read by the helper methods, so one instance should not run two loads
    /// at the same time.
    /// </summary>
    public class Word12Loader
    {
        /// <summary>
        /// Valid only inside LoadFromFile's using block, because the package is disposed when the
        /// block ends. Hyperlink relationships, document defaults and picture parts are all read
        /// through it.
        /// </summary>
        private MainDocumentPart fMain;
        /// <summary>
        /// Styles keyed by StyleId. When an id occurs twice, the first definition wins.
        /// </summary>
        private Dictionary<string, Style> fStyles;
        /// <summary>
        /// Latin typefaces of the theme's major and minor fonts. They stay null when the package
        /// has no theme.
        /// </summary>
        private string fMinorFont, fMajorFont;
        /// <summary>
        /// A fresh folder path for each load. It is created only when the first picture is copied.
        /// </summary>
        private string fTempFolder;

        public Document LoadFromFile(string fileName)
        {
            // The package is opened read-only, since false is passed.
            using (var package = WordprocessingDocument.Open(fileName, false))
            {
                fMain = package.MainDocumentPart;
                var styles = fMain.StyleDefinitionsPart != null ? fMain.StyleDefinitionsPart.Styles : null;
                // GroupBy before ToDictionary keeps duplicate style ids from throwing.
                fStyles = styles == null
                    ? new Dictionary<string, Style>()
                    : styles.Elements<Style>().Where(s => s.StyleId != null).GroupBy(s => s.StyleId.Value).ToDictionary(g => g.Key, g => g.First());
                // This must come before any paragraph is read, because ApplyRun resolves theme
                // font references from fMajorFont and fMinorFont.
                ReadThemeFonts();
                fTempFolder = Path.Combine(Path.GetTempPath(), "xdoc-" + Guid.NewGuid().ToString("N"));

                var blocks = new List<Block>();
                var section = new Section();
                // Only direct body children are read: paragraphs, tables and the body-level
                // section properties. Any other element is skipped, and all section data goes into
                // the one Section object.
                foreach (var element in fMain.Document.Body.Elements())
                {
                    if (element is DocumentFormat.OpenXml.Wordprocessing.Paragraph)
                    {
                        blocks.Add(ReadParagraph((DocumentFormat.OpenXml.Wordprocessing.Paragraph)element));
                    }
                    else if (element is DocumentFormat.OpenXml.Wordprocessing.Table)
                    {
                        blocks.Add(ReadTable((DocumentFormat.OpenXml.Wordprocessing.Table)element));
                    }
                    else if (element is SectionProperties)
                    {
                        ReadSection((SectionProperties)element, section);
                    }
                }

                // The document receives the temporary folder, so the picture files copied during
                // reading stay with it.
                return new Document(blocks, section, fTempFolder);
            }
        }

        private void ReadThemeFonts()
        {
            // Both the theme part and its font scheme are optional. Whatever is missing leaves the
            // font field unchanged.
            var theme = fMain.ThemePart != null ? fMain.ThemePart.Theme : null;
            var scheme = theme != null && theme.ThemeElements != null ? theme.ThemeElements.FontScheme : null;
            if (scheme != null)
            {
                fMajorFont = scheme.MajorFont != null && scheme.MajorFont.LatinFont != null ? scheme.MajorFont.LatinFont.Typeface : null;
                fMinorFont = scheme.MinorFont != null && scheme.MinorFont.LatinFont != null ? scheme.MinorFont.LatinFont.Typeface : null;
            }
        }

        private static void ReadSection(SectionProperties properties, Section section)
        {
            // Page size and margins are in twips. A missing size or margin keeps the Section's own
            // value.
            var size = properties.GetFirstChild<PageSize>();
            if (size != null && size.Width != null && size.Height != null)
            {
                section.Width = size.Width.Value;
                section.Height = size.Height.Value;
            }

            var margin = properties.GetFirstChild<PageMargin>();
            if (margin != null)
            {
                // Top and bottom margins are signed in WordprocessingML, so only their magnitude
                // is kept. Left and right are taken as given.
                if (margin.Top != null) section.MarginTop = Math.Abs(margin.Top.Value);
                if (margin.Bottom != null) section.MarginBottom = Math.Abs(margin.Bottom.Value);
                if (margin.Left != null) section.MarginLeft = margin.Left.Value;
                if (margin.Right != null) section.MarginRight = margin.Right.Value;
            }
        }

        #region Styles

        /// <summary>The document defaults, then the style and those it is based on, from the bottom up.</summary>
        private void ApplyStyle(string styleId, XParagraph paragraph, RunFormat format, int depth = 0)
        {
            Style style;
            // The depth limit stops cyclic BasedOn chains: depths 0 to 10 allow at most eleven
            // styles per chain. A null or unknown id ends the chain silently.
            if (styleId == null || depth > 10 || !fStyles.TryGetValue(styleId, out style))
            {
                return;
            }

            if (style.BasedOn != null)
            {
                // The base style is applied first, so the derived style overwrites it. For
                // example, if Heading1 is based on Normal, Normal's settings are applied and then
                // Heading1's.
                ApplyStyle(style.BasedOn.Val, paragraph, format, depth + 1);
            }

            // Character styles are applied with a null paragraph, so only their run properties
            // take effect.
            if (paragraph != null)
            {
                ApplyParagraph(style.StyleParagraphProperties, paragraph);
            }

            ApplyRun(style.StyleRunProperties, format);
        }

        private void ApplyDefaults(XParagraph paragraph, RunFormat format)
        {
            // Document defaults come first, then the default paragraph style, so that a
            // paragraph's own style can override both.
            var defaults = fMain.StyleDefinitionsPart != null ? fMain.StyleDefinitionsPart.Styles.DocDefaults : null;
            if (defaults != null)
            {
                if (defaults.RunPropertiesDefault != null)
                {
                    ApplyRun(defaults.RunPropertiesDefault.RunPropertiesBaseStyle, format);
                }

                if (defaults.ParagraphPropertiesDefault != null && paragraph != null)
                {
                    ApplyParagraph(defaults.ParagraphPropertiesDefault.ParagraphPropertiesBaseStyle, paragraph);
                }
            }

            // The default paragraph style is the first paragraph-type style with Default set,
            // taken in dictionary order.
            var normal = fStyles.Values.FirstOrDefault(s => s.Type != null && s.Type.Value == StyleValues.Paragraph && s.Default != null && s.Default.Value);
            if (normal != null)
            {
                ApplyStyle(normal.StyleId, paragraph, format);
            }
        }

        /// <summary>
        /// Only five paragraph properties are read. A property that is absent leaves the earlier
        /// value in place, which is what lets defaults, styles and direct formatting layer on top
        /// of one another.
        /// </summary>
        private static void ApplyParagraph(OpenXmlElement properties, XParagraph paragraph)
        {
            if (properties == null)
            {
                return;
            }

            foreach (var child in properties.ChildElements)
            {
                if (child is Justification && ((Justification)child).Val != null)
                {
                    string value = ((Justification)child).Val.Value.ToString().ToLowerInvariant();
                    // The enum value is lowercased, so Center gives "center". "end" is mapped to
                    // "right", and other names such as "both" pass through unchanged.
                    paragraph.Alignment = value == "end" ? "right" : value;
                }
                else if (child is SpacingBetweenLines)
                {
                    var spacing = (SpacingBetweenLines)child;
                    // Spacing values are strings in twips. A non-numeric value makes float.Parse
                    // throw, which ends the whole load.
                    if (spacing.Before != null) paragraph.SpacingBefore = float.Parse(spacing.Before.Value);
                    if (spacing.After != null) paragraph.SpacingAfter = float.Parse(spacing.After.Value);
                }
                else if (child is Indentation && ((Indentation)child).Left != null)
                {
                    // Only the left indent is read.
                    paragraph.IndentLeft = float.Parse(((Indentation)child).Left.Value);
                }
                else if (child is OutlineLevel && ((OutlineLevel)child).Val != null)
                {
                    paragraph.OutlineLevel = ((OutlineLevel)child).Val.Value;
                }
                else if (child is PageBreakBefore)
                {
                    paragraph.PageBreakBefore = On(((PageBreakBefore)child).Val);
                }
            }
        }

        /// <summary>
        /// A WordprocessingML toggle with no val attribute means on. For example, &lt;w:b/&gt;
        /// gives true and &lt;w:b w:val="0"/&gt; gives false.
        /// </summary>
        private static bool On(OnOffValue value)
        {
            return value == null || value.Value;
        }

        /// <summary>
        /// Changes format in place, child by child in document order. A later child overrides an
        /// earlier one, and the vertical alignment step uses whatever Size holds at that point.
        /// </summary>
        private void ApplyRun(OpenXmlElement properties, RunFormat format)
        {
            if (properties == null)
            {
                return;
            }

            foreach (var child in properties.ChildElements)
            {
                if (child is Bold) format.Bold = On(((Bold)child).Val);
                else if (child is Italic) format.Italic = On(((Italic)child).Val);
                else if (child is Strike) format.Strike = On(((Strike)child).Val);
                else if (child is FontSize && ((FontSize)child).Val != null) format.Size = float.Parse(((FontSize)child).Val.Value) * 10;
                else if (child is Color) format.Color = XColor.FromHex(((Color)child).Val, XColor.Black);
                else if (child is Underline)
                {
                    var value = ((Underline)child).Val;
                    UnderlineStyle style;
                    // An underline with no val counts as Single. Otherwise the value's name is
                    // matched case-insensitively against UnderlineStyle, and a name with no match
                    // also falls back to Single.
                    format.Underline = value == null ? UnderlineStyle.Single
                        : Enum.TryParse(value.Value.ToString(), true, out style) ? style : UnderlineStyle.Single;
                }
                else if (child is RunFonts)
                {
                    var fonts = (RunFonts)child;
                    if (fonts.Ascii != null)
                    {
                        // An explicit ASCII font wins over a theme reference. Fonts for other
                        // scripts are ignored.
                        format.Font = fonts.Ascii.Value;
                    }
                    else if (fonts.AsciiTheme != null)
                    {
                        string theme = fonts.AsciiTheme.Value.ToString();
                        // Any theme name starting with "Major" takes the major font, and every
                        // other name takes the minor font.
                        string font = theme.StartsWith("Major", StringComparison.OrdinalIgnoreCase) ? fMajorFont : fMinorFont;
                        // When the theme did not supply that font, the current font is kept.
                        format.Font = font ?? format.Font;
                    }
                }
                else if (child is VerticalTextAlignment && ((VerticalTextAlignment)child).Val != null)
                {
                    string value = ((VerticalTextAlignment)child).Val.Value.ToString();
                    // Superscript raises the text by a third of the current size and subscript
                    // lowers it by a sixth. Either one then shrinks the size to two thirds. For
                    // example, at 240, superscript gives Raise 80 and Size 160, and subscript
                    // gives Raise -40 and Size 160. Baseline resets Raise to 0 and leaves the size
                    // alone.
                    format.Raise = value == "Superscript" ? format.Size / 3 : value == "Subscript" ? -format.Size / 6 : 0;
                    if (format.Raise != 0) format.Size = format.Size * 2 / 3;
                }
            }
        }

        #endregion

        private XParagraph ReadParagraph(DocumentFormat.OpenXml.Wordprocessing.Paragraph source)
        {
            var paragraph = new XParagraph();
            var format = new RunFormat();
            // The layering order is: defaults, then the paragraph style, then direct paragraph
            // properties. Each later step overwrites the earlier ones.
            ApplyDefaults(paragraph, format);
            var properties = source.ParagraphProperties;
            if (properties != null && properties.ParagraphStyleId != null)
            {
                ApplyStyle(properties.ParagraphStyleId.Val, paragraph, format);
            }

            ApplyParagraph(properties, paragraph);
            // The paragraph mark gets its own copy, so its run properties do not leak into the
            // format that the runs start from.
            paragraph.Mark = format.Clone();
            if (properties != null)
            {
                ApplyRun(properties.ParagraphMarkRunProperties, paragraph.Mark);
            }

            foreach (var child in source.ChildElements)
            {
                if (child is DocumentFormat.OpenXml.Wordprocessing.Run)
                {
                    // Each run starts from the paragraph-level format, not from the mark's format.
                    // ReadRun clones it before changing anything.
                    ReadRun((DocumentFormat.OpenXml.Wordprocessing.Run)child, format, null, paragraph);
                }
                else if (child is Hyperlink)
                {
                    var hyperlink = (Hyperlink)child;
                    var link = new HyperlinkField();
                    if (hyperlink.Id != null)
                    {
                        // An external link is resolved through the relationship id, and a missing
                        // relationship leaves Target null. The anchor is used only when there is
                        // no id.
                        var relationship = fMain.HyperlinkRelationships.FirstOrDefault(r => r.Id == hyperlink.Id.Value);
                        link.Target = relationship != null ? relationship.Uri.OriginalString : null;
                    }
                    else if (hyperlink.Anchor != null)
                    {
                        link.Target = "#" + hyperlink.Anchor.Value;
                    }

                    // Only runs that are direct children of the hyperlink are read, and they all
                    // share the same link object.
                    foreach (var run in hyperlink.Elements<DocumentFormat.OpenXml.Wordprocessing.Run>())
                    {
                        ReadRun(run, format, link, paragraph);
                    }
                }
                else if (child is BookmarkStart && ((BookmarkStart)child).Name != null && ((BookmarkStart)child).Name.Value != "_GoBack")
                {
                    paragraph.Bookmarks.Add(((BookmarkStart)child).Name.Value);
                }
            }

            return paragraph;
        }

        private void ReadRun(DocumentFormat.OpenXml.Wordprocessing.Run source, RunFormat paragraphFormat, HyperlinkField link, XParagraph paragraph)
        {
            // The run works on a clone so that its properties do not change the format shared by
            // its sibling runs.
            var format = paragraphFormat.Clone();
            var properties = source.RunProperties;
            if (properties != null && properties.RunStyle != null)
            {
                ApplyStyle(properties.RunStyle.Val, null, format);
            }

            // Direct run properties come after the character style, so they override it.
            ApplyRun(properties, format);
            // Every run produced from this source shares the same format object.
            foreach (var child in source.ChildElements)
            {
                string text = null;
                if (child is Text) text = ((Text)child).Text;
                else if (child is TabChar) text = "    ";
                else if (child is Break)
                {
                    var type = ((Break)child).Type;
                    // A page break becomes a separate run with no text. Every other break type
                    // becomes a single space.
                    if (type != null && type.Value == BreakValues.Page)
                    {
                        paragraph.Runs.Add(new XRun { Format = format, PageBreak = true });
                    }
                    else
                    {
                        text = " ";
                    }
                }
                else if (child is Drawing)
                {
                    var picture = ReadPicture((Drawing)child);
                    if (picture != null)
                    {
                        paragraph.Runs.Add(new XRun { Format = format, Picture = picture, Link = link });
                    }
                }

                // Text elements with empty text produce no run.
                if (!string.IsNullOrEmpty(text))
                {
                    paragraph.Runs.Add(new XRun { Text = text, Format = format, Link = link });
                }
            }
        }

        /// <summary>The picture's part is saved to a temporary file, which the document deletes when disposed.</summary>
        private PictureShape ReadPicture(Drawing drawing)
        {
            // Only the first extent and the first blip are used. Without either of them, or
            // without an embed id, there is no picture and no run is added.
            var extent = drawing.Descendants<DW.Extent>().FirstOrDefault();
            var blip = drawing.Descendants<A.Blip>().FirstOrDefault();
            if (extent == null || blip == null || blip.Embed == null)
            {
                return null;
            }

            var shape = new PictureShape
            {
                BasicWidth = extent.Cx.Value / 635f,
                BasicHeight = extent.Cy.Value / 635f
            };
            var part = fMain.GetPartById(blip.Embed.Value);
            // CreateDirectory does nothing when the folder already exists, so only the first
            // picture creates it.
            Directory.CreateDirectory(fTempFolder);
            // The copy is named after the last segment of the part's URI, for example
            // "/word/media/image1.png" gives "image1.png".
            string file = Path.Combine(fTempFolder, Path.GetFileName(part.Uri.OriginalString));
            using (var input = part.GetStream())
            using (var output = File.Create(file))
            {
                input.CopyTo(output);
            }

            shape.PictureContainer.FileName = file;
            return shape;
        }

        /// <summary>A cell's paragraphs, and its background when the cell is shaded with a fill colour.</summary>
        private Cell ReadCell(TableCell source)
        {
            // Only the cell's direct paragraphs are read. Each one goes through ReadParagraph with
            // the full style layering.
            var cell = new Cell { Paragraphs = source.Elements<DocumentFormat.OpenXml.Wordprocessing.Paragraph>().Select(ReadParagraph).ToList() };
            var shading = source.TableCellProperties != null ? source.TableCellProperties.Shading : null;
            // An absent or "auto" fill means no shading. An unreadable hex value is shown as
            // white.
            if (shading != null && shading.Fill != null && shading.Fill.Value != "auto")
            {
                cell.Shading = new Shading(Shading.ShadingStyle.Solid, XColor.FromHex(shading.Fill.Value, XColor.White), XColor.White);
            }

            return cell;
        }

        private XTable ReadTable(DocumentFormat.OpenXml.Wordprocessing.Table source)
        {
            var table = new XTable();
            var grid = source.GetFirstChild<TableGrid>();
            if (grid != null)
            {
                // Grid column widths are in twips and become the table's columns in order.
                table.Columns.AddRange(grid.Elements<GridColumn>().Select(c => float.Parse(c.Width.Value)));
            }

            var properties = source.GetFirstChild<TableProperties>();
            TableBorders borders = properties != null ? properties.TableBorders : null;
            Style style;
            // Borders set on the table itself come first. The table style's borders are used only
            // when the table has none, and that style's BasedOn chain is not followed.
            if (borders == null && properties != null && properties.TableStyle != null
                && fStyles.TryGetValue(properties.TableStyle.Val, out style) && style.StyleTableProperties != null)
            {
                borders = style.StyleTableProperties.TableBorders;
            }

            var top = borders != null ? borders.TopBorder : null;
            // Only the top border decides the whole table's border. Nil and None mean no border.
            if (top != null && top.Val != null && top.Val.Value != BorderValues.Nil && top.Val.Value != BorderValues.None)
            {
                // Border sizes are in eighths of a point, and one eighth is 2.5 twips. For
                // example, sz 4 gives 10 twips, which is also the default when no size is given.
                float width = top.Size != null ? top.Size.Value * 2.5f : 10;
                table.Border = new Border(LineStyle.Single, XColor.FromHex(top.Color, XColor.Black), width);
            }

            foreach (var row in source.Elements<TableRow>())
            {
                // Each row becomes a list of its cells. Rows may hold different numbers of cells.
                table.Rows.Add(row.Elements<TableCell>().Select(ReadCell).ToList());
            }

            if (table.Columns.Count == 0)
            {
                // With no grid, the widest row's cell count shares 9000 twips equally. For
                // example, 3 cells give 3000 each. With no rows at all, one column of 9000 is
                // used.
                int count = table.Rows.Count > 0 ? table.Rows.Max(r => r.Count) : 1;
                table.Columns.AddRange(Enumerable.Repeat(9000f / count, count));
            }

            return table;
        }
    }
}
