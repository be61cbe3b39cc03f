// Stand-in for the PDFlib .NET binding: the graphics state and current path of one page, played
// onto a PDFsharp XGraphics whose y axis is turned upwards, so PDFlib's coordinates stand as given.
using System.Collections.Generic;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace PDFlib_dotnet
{
    internal sealed class Canvas
    {
        private readonly Stack<KeyValuePair<XGraphicsState, State>> saved = new Stack<KeyValuePair<XGraphicsState, State>>();
        private XGraphicsPath path;
        private XPoint current;

        public Canvas(XGraphics gfx, PdfPage page)
        {
            Gfx = gfx;
            Page = page;
            State = new State();
            gfx.TranslateTransform(0, page.Height.Point);
            gfx.ScaleTransform(1, -1);
        }

        public XGraphics Gfx { get; private set; }

        public PdfPage Page { get; private set; }

        public State State { get; private set; }

        public void Save()
        {
            saved.Push(new KeyValuePair<XGraphicsState, State>(Gfx.Save(), State.Clone()));
        }

        public void Restore()
        {
            if (saved.Count > 0)
            {
                var top = saved.Pop();
                Gfx.Restore(top.Key);
                State = top.Value;
            }
        }

        private XGraphicsPath Path
        {
            get { return path ?? (path = new XGraphicsPath { FillMode = XFillMode.Winding }); }
        }

        public void MoveTo(double x, double y)
        {
            Path.StartFigure();
            current = new XPoint(x, y);
        }

        public void LineTo(double x, double y)
        {
            var next = new XPoint(x, y);
            Path.AddLine(current, next);
            current = next;
        }

        public void CurveTo(XPoint p1, XPoint p2, XPoint p3)
        {
            Path.AddBezier(current, p1, p2, p3);
            current = p3;
        }

        /// <summary>Counterclockwise from alpha to beta degrees, joined to the current point.</summary>
        public void Arc(double x, double y, double r, double alpha, double beta)
        {
            double sweep = beta - alpha;
            while (sweep <= 0) sweep += 360;
            while (sweep > 360) sweep -= 360;
            Path.AddArc(x - r, y - r, 2 * r, 2 * r, alpha, sweep);
            double end = (alpha + sweep) * System.Math.PI / 180;
            current = new XPoint(x + r * System.Math.Cos(end), y + r * System.Math.Sin(end));
        }

        public void EllipticalArc(XPoint end, double rx, double ry, bool clockwise, bool largeArc)
        {
            // y points up here, so the sweep seen on the page is the mirror of XGraphics' own.
            Path.AddArc(current, end, new XSize(rx, ry), 0, largeArc, clockwise ? XSweepDirection.Counterclockwise : XSweepDirection.Clockwise);
            current = end;
        }

        public void Ellipse(double x, double y, double rx, double ry)
        {
            Path.StartFigure();
            Path.AddEllipse(x - rx, y - ry, 2 * rx, 2 * ry);
            Path.StartFigure();
            current = new XPoint(x + rx, y);
        }

        public void Rect(double x, double y, double w, double h)
        {
            Path.StartFigure();
            Path.AddRectangle(x, y, w, h);
            Path.StartFigure();
            current = new XPoint(x, y);
        }

        public void ClosePath()
        {
            Path.CloseFigure();
        }

        /// <summary>Paints and then drops the current path.</summary>
        public void Paint(bool fill, bool stroke)
        {
            if (path != null)
            {
                if (fill && stroke) Gfx.DrawPath(State.Pen(), State.Brush(), path);
                else if (fill) Gfx.DrawPath(State.Brush(), path);
                else if (stroke) Gfx.DrawPath(State.Pen(), path);
            }

            path = null;
        }

        public void Clip()
        {
            if (path != null)
            {
                Gfx.IntersectClip(path);
            }

            path = null;
        }

        /// <summary>Draws an image or imported page with its lower left corner at x, y.</summary>
        public void DrawUpright(XImage image, double x, double y, double width, double height)
        {
            var state = Gfx.Save();
            Gfx.TranslateTransform(x, y + height);
            Gfx.ScaleTransform(1, -1);
            Gfx.DrawImage(image, 0, 0, width, height);
            Gfx.Restore(state);
        }

        /// <summary>
        /// Sets text on the baseline at x, y, each character at its given advance when advances
        /// are given. Returns the box of the text.
        /// </summary>
        public XRect DrawText(string text, double x, double y, IList<double> advances, double horizontalScale, bool rightAligned)
        {
            var font = State.Font;
            double width = 0;
            if (advances != null)
            {
                foreach (var a in advances) width += a;
            }
            else
            {
                width = Gfx.MeasureString(text, font).Width;
            }

            width *= horizontalScale;
            if (rightAligned)
            {
                x -= width;
            }

            var gs = Gfx.Save();
            Gfx.TranslateTransform(x, y);
            Gfx.ScaleTransform(horizontalScale, -1);
            // Text is always painted with the plain fill colour, so a pattern set with setcolor,
            // which PDFlib also applies to text, has no effect on text here.
            var brush = State.TextBrush();
            if (advances == null)
            {
                Gfx.DrawString(text, font, brush, 0, 0, XStringFormats.BaseLineLeft);
            }
            else
            {
                double pos = 0;
                for (int i = 0; i < text.Length; i++)
                {
                    Gfx.DrawString(text[i].ToString(), font, brush, pos, 0, XStringFormats.BaseLineLeft);
                    pos += i < advances.Count ? advances[i] / horizontalScale : 0;
                }
            }

            Gfx.Restore(gs);
            // The box kept for matchboxes comes from the font size alone: it starts a quarter of
            // the size below the baseline and is one font size high. PDFlib takes this box from
            // the font's own metrics.
            return new XRect(x, y - 0.25 * State.FontSize, width, State.FontSize);
        }

        /// <summary>The mark that PDFlib puts on each page when it runs without a licence key.</summary>
        public void Stamp(string text)
        {
            while (saved.Count > 0)
            {
                Restore();
            }

            string key = FontFiles.Resolve("Helvetica", "normal");
            if (key == null)
            {
                return;
            }

            State.Font = new XFont(key, 7, XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.Unicode));
            State.FontSize = 7;
            State.Fill = XColors.Gray;
            State.FillAlpha = 1;
            DrawText(text, 4, 4, null, 1, false);
        }
    }

    internal sealed class State
    {
        public XColor Fill = XColors.Black;
        public XColor Stroke = XColors.Black;
        public XBrush Pattern;
        public double FillAlpha = 1;
        public double StrokeAlpha = 1;
        public double LineWidth = 1;
        public XLineCap LineCap = XLineCap.Flat;
        public XLineJoin LineJoin = XLineJoin.Miter;
        public double[] Dash;
        public double DashPhase;
        public XFont Font;
        public double FontSize;

        public State Clone()
        {
            return (State)MemberwiseClone();
        }

        public XBrush Brush()
        {
            return Pattern ?? TextBrush();
        }

        public XBrush TextBrush()
        {
            return new XSolidBrush(XColor.FromArgb((int)(FillAlpha * 255), Fill));
        }

        public XPen Pen()
        {
            var pen = new XPen(XColor.FromArgb((int)(StrokeAlpha * 255), Stroke), LineWidth)
            {
                LineCap = LineCap,
                LineJoin = LineJoin
            };
            if (Dash != null && Dash.Length > 0)
            {
                // XPen measures dashes in pen widths, PDFlib in points.
                double unit = LineWidth > 0 ? LineWidth : 1;
                pen.DashPattern = System.Array.ConvertAll(Dash, d => d / unit);
                pen.DashOffset = DashPhase / unit;
            }

            return pen;
        }
    }
}
