// Stand-in for the PDFlib .NET binding: path, colour, text, image, link and bookmark calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;

namespace PDFlib_dotnet
{
    public sealed partial class PDFlib
    {
        private readonly Dictionary<string, XRect> matchboxes = new Dictionary<string, XRect>();

        #region Graphics state

        public void save() { Op(c => c.Save()); }

        public void restore() { Op(c => c.Restore()); }

        public void translate(double tx, double ty) { Op(c => c.Gfx.TranslateTransform(tx, ty)); }

        public void rotate(double phi) { Op(c => c.Gfx.RotateTransform(phi)); }

        public void scale(double sx, double sy) { Op(c => c.Gfx.ScaleTransform(sx, sy)); }

        public void setlinewidth(double width) { Op(c => c.State.LineWidth = width); }

        /// <summary>linejoin, linecap, dasharray and dashphase.</summary>
        public string graphics_option
        {
            set
            {
                // Only the four keys below are read; any other graphics option in the list is
                // passed over, where PDFlib would apply it or reject it.
                var options = OptionList.Parse(value);
                Op(c =>
                {
                    string v;
                    if (options.TryGetValue("linejoin", out v))
                    {
                        c.State.LineJoin = v == "round" ? XLineJoin.Round : v == "bevel" ? XLineJoin.Bevel : XLineJoin.Miter;
                    }

                    if (options.TryGetValue("linecap", out v))
                    {
                        c.State.LineCap = v == "round" ? XLineCap.Round : v == "projecting" ? XLineCap.Square : XLineCap.Flat;
                    }

                    if (options.TryGetValue("dasharray", out v))
                    {
                        c.State.Dash = Array.ConvertAll(OptionList.Items(v), OptionList.Number);
                    }

                    if (options.TryGetValue("dashphase", out v))
                    {
                        c.State.DashPhase = OptionList.Number(v);
                    }
                });
            }
        }

        /// <summary>fstype fill, stroke or fillstroke; colour space rgb, gray or pattern (c1 is the pattern handle).</summary>
        public void setcolor(string fstype, string colorspace, double c1, double c2, double c3, double c4)
        {
            XBrush pattern = null;
            XColor color;
            // Only rgb, gray and pattern are known here. cmyk and PDFlib's other colour spaces end
            // in the exception below.
            switch (colorspace)
            {
                case "rgb": color = XColor.FromArgb(Byte(c1), Byte(c2), Byte(c3)); break;
                case "gray": color = XColor.FromArgb(Byte(c1), Byte(c1), Byte(c1)); break;
                case "pattern":
                    pattern = Get<Shading>((int)c1, "setcolor").Brush;
                    color = XColors.Black;
                    break;
                default: throw new PDFlibException(1100, "setcolor", "Unknown color space '" + colorspace + "'");
            }

            bool fill = fstype == "fill" || fstype == "fillstroke";
            bool stroke = fstype == "stroke" || fstype == "fillstroke";
            Op(c =>
            {
                if (fill)
                {
                    c.State.Fill = color;
                    c.State.Pattern = pattern;
                }

                if (stroke)
                {
                    c.State.Stroke = color;
                }
            });
        }

        private static int Byte(double value)
        {
            return (int)Math.Round(Math.Max(0, Math.Min(1, value)) * 255);
        }

        /// <summary>opacityfill and opacitystroke; a softmask is taken and left out.</summary>
        public int create_gstate(string optlist)
        {
            return Add(OptionList.Parse(optlist));
        }

        public int gstate
        {
            set
            {
                var options = Get<Dictionary<string, string>>(value, "set_gstate");
                Op(c =>
                {
                    string v;
                    if (options.TryGetValue("opacityfill", out v)) c.State.FillAlpha = OptionList.Number(v);
                    if (options.TryGetValue("opacitystroke", out v)) c.State.StrokeAlpha = OptionList.Number(v);
                });
            }
        }

        /// <summary>What is drawn into a template serves only as a soft mask here, which is left out.</summary>
        public int begin_template_ext(double width, double height, string optlist)
        {
            templateStack.Push(ops);
            ops = new List<Action<Canvas>>();
            return Add("template");
        }

        public void end_template_ext(double width, double height)
        {
            ops = templateStack.Pop();
        }

        public int begin_item(string tagname, string optlist)
        {
            // No structure element is written for tagged PDF. The tag name is stored only so that
            // a handle can be returned, and end_item ignores the id it is given.
            return Add(tagname);
        }

        public void end_item(int id)
        {
        }

        #endregion

        #region Paths

        public void moveto(double x, double y) { Op(c => c.MoveTo(x, y)); }

        public void lineto(double x, double y) { Op(c => c.LineTo(x, y)); }

        public void curveto(double x1, double y1, double x2, double y2, double x3, double y3)
        {
            Op(c => c.CurveTo(new XPoint(x1, y1), new XPoint(x2, y2), new XPoint(x3, y3)));
        }

        public void arc(double x, double y, double r, double alpha, double beta) { Op(c => c.Arc(x, y, r, alpha, beta)); }

        public void elliptical_arc(double x, double y, double rx, double ry, string optlist)
        {
            var options = OptionList.Parse(optlist);
            Op(c => c.EllipticalArc(new XPoint(x, y), rx, ry, OptionList.Flag(options, "clockwise"), OptionList.Flag(options, "largearc")));
        }

        public void ellipse(double x, double y, double rx, double ry) { Op(c => c.Ellipse(x, y, rx, ry)); }

        public void rect(double x, double y, double width, double height) { Op(c => c.Rect(x, y, width, height)); }

        public void closepath() { Op(c => c.ClosePath()); }

        public void stroke() { Op(c => c.Paint(false, true)); }

        public void fill() { Op(c => c.Paint(true, false)); }

        public void fill_stroke() { Op(c => c.Paint(true, true)); }

        public void endpath() { Op(c => c.Paint(false, false)); }

        public void clip() { Op(c => c.Clip()); }

        #endregion

        #region Shadings

        /// <summary>An axial or radial shading from the current fill colour (or startcolor) to c1 c2 c3.</summary>
        public int shading(string shtype, double x0, double y0, double x1, double y1, double c1, double c2, double c3, double c4, string optlist)
        {
            // c4 is never read and both colours are taken as RGB, while PDFlib reads c1 to c4 in
            // the colour space of the current fill colour.
            var options = OptionList.Parse(optlist);
            var shading = new Shading
            {
                Radial = shtype == "radial",
                P0 = new XPoint(x0, y0),
                P1 = new XPoint(x1, y1),
                End = XColor.FromArgb(Byte(c1), Byte(c2), Byte(c3)),
                ExtendStart = OptionList.Flag(options, "extend0"),
                ExtendEnd = OptionList.Flag(options, "extend1")
            };
            string v;
            if (options.TryGetValue("r0", out v)) shading.R0 = OptionList.Number(v);
            if (options.TryGetValue("r1", out v)) shading.R1 = OptionList.Number(v);
            if (options.TryGetValue("startcolor", out v))
            {
                var items = OptionList.Items(v);
                shading.Start = XColor.FromArgb(Byte(OptionList.Number(items[1])), Byte(OptionList.Number(items[2])), Byte(OptionList.Number(items[3])));
            }

            int handle = Add(shading);
            if (!options.ContainsKey("startcolor"))
            {
                // PDFlib starts at the fill colour in force when the shading is made.
                Op(c => shading.Start = c.State.Fill);
            }

            return handle;
        }

        public int shading_pattern(int shading, string optlist)
        {
            // The shading handle itself serves as the pattern handle and the option list is not
            // read, where PDFlib creates a new pattern handle. This is why setcolor with pattern
            // looks the value up as a Shading.
            return shading;
        }

        public void shfill(int shading)
        {
            var sh = Get<Shading>(shading, "shfill");
            Op(c =>
            {
                var gs = c.Gfx.Save();
                // This paints a fixed square reaching 10000 units from the current origin in every
                // direction, cut to the current clip, while PDFlib's shfill covers the whole
                // clipping area.
                c.Gfx.DrawRectangle(sh.Brush, -10000, -10000, 20000, 20000);
                c.Gfx.Restore(gs);
            });
        }

        private sealed class Shading
        {
            public bool Radial;
            public XPoint P0, P1;
            public double R0, R1;
            public XColor Start = XColors.Black, End;
            public bool ExtendStart, ExtendEnd;

            public XBrush Brush
            {
                get
                {
                    if (Radial)
                    {
                        return new XRadialGradientBrush(P0, P1, R0, R1, Start, End) { ExtendLeft = ExtendStart, ExtendRight = ExtendEnd };
                    }

                    return new XLinearGradientBrush(P0, P1, Start, End) { ExtendLeft = ExtendStart, ExtendRight = ExtendEnd };
                }
            }
        }

        #endregion

        #region Text

        /// <summary>A font by a name given with the FontOutline option, or by family name; fontstyle normal, bold, italic or bolditalic.</summary>
        public int load_font(string fontname, string encoding, string optlist)
        {
            string style;
            if (!OptionList.Parse(optlist).TryGetValue("fontstyle", out style))
            {
                style = "normal";
            }

            string key = FontFiles.Resolve(fontname, style);
            if (key == null)
            {
                return Fail("load_font", string.Format("Font '{0}' with encoding '{1}' not found", fontname, encoding), optlist);
            }

            return Add(new FontHandle { Key = key });
        }

        public void setfont(int font, double fontsize)
        {
            var handle = Get<FontHandle>(font, "setfont");
            Op(c =>
            {
                c.State.Font = new XFont(handle.Key, fontsize, XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.Unicode));
                c.State.FontSize = fontsize;
            });
        }

        /// <summary>
        /// Sets one line of text at x, y. Options: xadvancelist (the advance of each character, in
        /// points), horizscaling (percent), position={right bottom}, matchbox={name=...}. Kerning,
        /// shaping and the other options are taken and left out.
        /// </summary>
        public void fit_textline(string text, double x, double y, string optlist)
        {
            var options = OptionList.Parse(optlist);
            string v;
            double[] advances = null;
            if (options.TryGetValue("xadvancelist", out v))
            {
                advances = Array.ConvertAll(OptionList.Items(v), OptionList.Number);
            }

            double hscale = options.TryGetValue("horizscaling", out v) ? OptionList.Number(v) / 100.0 : 1.0;
            bool right = options.TryGetValue("position", out v) && v.Contains("right");
            string matchbox = null;
            if (options.TryGetValue("matchbox", out v))
            {
                OptionList.Parse(v).TryGetValue("name", out matchbox);
            }

            Op(c =>
            {
                if (c.State.Font == null)
                {
                    throw new PDFlibException(2200, "fit_textline", "No font set");
                }

                var box = c.DrawText(text, x, y, advances, hscale, right);
                if (matchbox != null)
                {
                    matchboxes[matchbox] = box;
                }
            });
        }

        private sealed class FontHandle
        {
            public string Key;
        }

        #endregion

        #region Images

        public int load_image(string imagetype, string filename, string optlist)
        {
            try
            {
                return Add(XImage.FromFile(filename));
            }
            catch (Exception e)
            {
                return Fail("load_image", string.Format("Couldn't open image file '{0}': {1}", filename, e.Message), optlist);
            }
        }

        /// <summary>Places an image with its lower left corner at x, y; boxsize={w h} gives its size, else its own size.</summary>
        public void fit_image(int image, double x, double y, string optlist)
        {
            var img = Get<XImage>(image, "fit_image");
            string v;
            double width = img.PointWidth, height = img.PointHeight;
            // boxsize stretches the image to fill the box whatever fitmethod says. PDFlib's
            // default fitmethod, nofit, keeps the image at its own size inside the box.
            if (OptionList.Parse(optlist).TryGetValue("boxsize", out v))
            {
                var size = OptionList.Items(v);
                width = OptionList.Number(size[0]);
                height = OptionList.Number(size[1]);
            }

            Op(c => c.DrawUpright(img, x, y, width, height));
        }

        #endregion

        #region Links and bookmarks

        /// <summary>URI (url=) and GoTo (destname=) actions.</summary>
        public int create_action(string type, string optlist)
        {
            var options = OptionList.Parse(optlist);
            options["type"] = type;
            return Add(new LinkAction(options));
        }

        /// <summary>A Link annotation with action={activate n} on the rectangle or on usematchbox={name}.</summary>
        public void create_annotation(double llx, double lly, double urx, double ury, string type, string optlist)
        {
            // The type argument is never read. Only link actions and page destinations become
            // annotations, so PDFlib's other annotation types add nothing to the page.
            var options = OptionList.Parse(optlist);
            string v;
            LinkAction action = null;
            if (options.TryGetValue("action", out v))
            {
                var items = OptionList.Items(v);
                action = Get<LinkAction>(int.Parse(items[items.Length - 1], CultureInfo.InvariantCulture), "create_annotation");
            }

            string matchbox = null;
            if (options.TryGetValue("usematchbox", out v))
            {
                matchbox = v.StartsWith("name=") ? v.Substring(5) : v;
            }

            int destinationPage = options.TryGetValue("destination", out v) ? DestinationPage(v) : 0;
            Op(c =>
            {
                var rect = new XRect(new XPoint(llx, lly), new XPoint(urx, ury));
                if (matchbox != null && !matchboxes.TryGetValue(matchbox, out rect))
                {
                    return;
                }

                var area = new PdfRectangle(rect);
                if (action != null && action.Options["type"] == "URI")
                {
                    c.Page.AddWebLink(area, action.Options["url"]);
                }
                else if (action != null && action.Options.ContainsKey("destname"))
                {
                    c.Page.AddDocumentLink(area, action.Options["destname"]);
                }
                else if (destinationPage > 0)
                {
                    c.Page.AddDocumentLink(area, destinationPage, null);
                }
            });
        }

        /// <summary>parent=n and destination={type fixed page n top y left x}; page 0 is the current page.</summary>
        public int create_bookmark(string text, string optlist)
        {
            var options = OptionList.Parse(optlist);
            string v;
            int parent = options.TryGetValue("parent", out v) ? int.Parse(v, CultureInfo.InvariantCulture) : 0;
            var outlines = parent > 0 ? Get<PdfOutline>(parent, "create_bookmark").Outlines : document.Outlines;
            var outline = new PdfOutline { Title = text };
            if (options.TryGetValue("destination", out v))
            {
                int number = DestinationPage(v);
                if (number < 1 || number > document.PageCount)
                {
                    return Fail("create_bookmark", "Destination page " + number + " does not exist");
                }

                outline.DestinationPage = document.Pages[number - 1];
                var dest = Destination(v);
                if (dest.ContainsKey("top"))
                {
                    outline.PageDestinationType = PdfPageDestinationType.Xyz;
                    outline.Top = OptionList.Number(dest["top"]);
                    outline.Left = dest.ContainsKey("left") ? OptionList.Number(dest["left"]) : 0;
                }
            }

            outlines.Add(outline);
            return Add(outline);
        }

        /// <summary>A named destination on the current page (page=0) or on page n.</summary>
        public void add_nameddest(string name, string optlist)
        {
            var options = OptionList.Parse(optlist);
            int number = DestinationPage("page " + (options.ContainsKey("page") ? options["page"] : "0"));
            double? left = options.ContainsKey("left") ? OptionList.Number(options["left"]) : (double?)null;
            double? top = options.ContainsKey("top") ? OptionList.Number(options["top"]) : (double?)null;
            // The type option is not read: every named destination made here is a position given
            // by left and top, while PDFlib also offers the fit types.
            document.AddNamedDestination(name, number, PdfNamedDestinationParameters.CreatePosition(left, top, null));
        }

        /// <summary>Reads "type fixed page 2 top 700" or "page=2 top=700" into its keys.</summary>
        private static Dictionary<string, string> Destination(string value)
        {
            var result = OptionList.Parse(value);
            var items = OptionList.Items(value);
            for (int i = 0; i + 1 < items.Length; i += 2)
            {
                if (!items[i].Contains("="))
                {
                    result[items[i]] = items[i + 1];
                }
            }

            return result;
        }

        private int DestinationPage(string value)
        {
            string v;
            int number = Destination(value).TryGetValue("page", out v) ? int.Parse(v, CultureInfo.InvariantCulture) : 0;
            return number == 0 ? document.PageCount : number;
        }

        private sealed class LinkAction
        {
            public LinkAction(Dictionary<string, string> options)
            {
                Options = options;
            }

            public Dictionary<string, string> Options { get; private set; }
        }

        #endregion
    }
}
