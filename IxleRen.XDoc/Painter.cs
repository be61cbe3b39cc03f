// Stand-in for the XDoc layout engine: the painter that a laid-out document draws through. All
// coordinates are twips from the top left of the page.
using System.Collections.Generic;
using System.Windows.Media;
using IxleRen.XDoc.Print.Types;
using IxleRen.XDoc.Print.VML;

namespace IxleRen.XDoc.Print
{
    /// <summary>
    /// A coordinate pair used for rotation points. The this() call is what lets the struct
    /// constructor assign the auto-properties.
    /// </summary>
    public struct Point
    {
        public Point(double x, double y) : this()
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }

    public abstract class Painter
    {
        /// <summary>The attributes of the run being drawn by DrawTextExt.</summary>
        protected TextAttributes fCurrentAttributes;

        /// <summary>
        /// Rebuilt by SetText from the attributes' final text colour.
        /// </summary>
        protected TextBrush fCurrentTextBrush;

        /// <summary>
        /// Null when no rotation is set. SetRotationPoint sets it; ClearRotationPoint and
        /// InitializePagePrint clear it.
        /// </summary>
        protected Point? fRotationPoint;

        /// <summary>The font face of the run being drawn by DrawTextExt.</summary>
        protected GlyphTypeface TypefaceForDrawing { get; private set; }

        /// <summary>Which slice of a multi-line border is being painted (see PaintingLineBySlices).</summary>
        protected byte PaintingSlice { get; set; }

        /// <summary>True while a border slice is painted into a clipping mask instead of the page.</summary>
        protected bool ClippingSlice { get; set; }

        public abstract bool ReadyToCalculate { get; }

        public abstract bool ReadyToPrint { get; }

        /// <summary>
        /// Document.PrintPage calls this before each page. Overrides should call the base so that
        /// state from the previous page is cleared.
        /// </summary>
        public virtual void InitializePagePrint()
        {
            fCurrentAttributes = null;
            fCurrentTextBrush = null;
            fRotationPoint = null;
            PaintingSlice = 0;
            ClippingSlice = false;
        }

        /// <summary>Sets the run that the next DrawTextExt draws.</summary>
        internal void SetText(TextAttributes attributes, GlyphTypeface typeface)
        {
            // TextItem and OutlineItem call this right before drawing. The values stay until the
            // next SetText; InitializePagePrint clears the attributes and brush but not
            // TypefaceForDrawing.
            fCurrentAttributes = attributes;
            fCurrentTextBrush = new TextBrush { Color = attributes.FinalTextColor };
            TypefaceForDrawing = typeface;
        }

        /// <summary>Draws a border line slice by slice.</summary>
        internal void DrawBorderLine(float x1, float y1, float x2, float y2, Border border)
        {
            // One DrawLine call per slice, with PaintingSlice telling the override which slice it
            // draws. A double border makes two calls, and LineStyle.None makes none.
            for (byte slice = 0; slice < PaintingLineBySlices.SliceCount(border.Style); slice++)
            {
                PaintingSlice = slice;
                DrawLine(x1, y1, x2, y2, border);
            }

            // Reset so that later drawing does not see a stale slice number.
            PaintingSlice = 0;
        }

        public virtual void SetRotationPoint(Point original, Point target, TextDirection direction)
        {
            fRotationPoint = original;
        }

        public virtual void SetRotationPoint(Point rotationPoint, Point deltas, double angle)
        {
            fRotationPoint = rotationPoint;
        }

        public virtual void ClearRotationPoint()
        {
            fRotationPoint = null;
        }

        public abstract void InitializeNewClippingGeometry();

        public abstract void RemoveLastClippingGeometry();

        public abstract void ApplyNewClippingGeometry();

        /// <summary>All zeros drops the clip set by the call before.</summary>
        public abstract void SetClipRect(float left, float top, float width, float height);

        public abstract void SetFlips(float left, float top, float width, float height, bool horizontalFlip, bool verticalFlip);

        public abstract void ClearFlips();

        /// <summary>Draws a run on its baseline; widths are the advances of the characters, in twips.</summary>
        public abstract void DrawTextExt(bool rightToLeft, float xStart, float baseline, string text, List<ushort> glyphs, List<float> widths, HyperlinkField link);

        public abstract void DrawPicture(float x, float y, PictureShape pictureShape);

        public abstract void DrawEmptyPicture(float x, float y, PictureShape pictureShape);

        public abstract void DrawLine(float x1, float y1, float x2, float y2, Border border);

        public abstract void DrawLine(float x1, float y1, float x2, float y2, Border border, bool linkedAtStart, bool linkedAtEnd);

        public abstract void DrawFrame(float left, float top, float width, float height, Border border);

        public abstract void DrawRoundRect(float left, float top, float width, float height, float radius, Border border);

        public abstract void DrawEllipse(float left, float top, float width, float height, Border border);

        public abstract void FillRect(float left, float top, float width, float height, Shading shading);

        public abstract void FillRoundRect(float left, float top, float width, float height, float radius, Shading shading);

        public abstract void FillEllipse(float left, float top, float width, float height, Shading shading);

        public abstract void DrawVmlPath(float left, float top, float width, float height, Path path, CoordinateSpaceSize coordinateSpaceSize, Shading shading, Border border, StrokeArrow strokeStartArrow, StrokeArrow strokeEndArrow);

        public abstract void StartEffectGlow(float left, float top, float width, float height, XColor color, float radius);

        public abstract void StartEffectInnerShadow(float left, float top, float width, float height, XColor color, float blurRadius, float angle, float distance);

        public abstract void StartEffectOuterShadow(float left, float top, float width, float height, AlignmentType alignment, XColor color, float blurRadius, float angle, float distance, float scaleX, float scaleY);

        /// <summary>A heading of the given outline level (1 to 9) at x, y.</summary>
        public abstract void DrawOutline(int level, string text, float x, float y);

        /// <summary>A bookmark, the target of "#name" links.</summary>
        public abstract void DrawBookmark(string text, float x, float y);
    }

    public class TextBrush
    {
        public XColor Color { get; set; }
    }

    /// <summary>
    /// Text settings passed from Layout to the painter. The constructor sets character scale 1, the
    /// language tag "x-none" and an empty Underline, so callers can set Underline.Style without
    /// creating it first.
    /// </summary>
    public class TextAttributes
    {
        public TextAttributes()
        {
            CharacterScale = 1;
            Language = "x-none";
            Underline = new UnderlineProperties();
        }

        /// <summary>In twips.</summary>
        public float FontSize { get; set; }

        /// <summary>Raise of the run above the baseline, in twips.</summary>
        public float TotalVerticalOffset { get; set; }

        public double CharacterScale { get; set; }

        /// <summary>In twips.</summary>
        public float CharacterSpacing { get; set; }

        public string Language { get; set; }

        /// <summary>
        /// Layout sets Underscore when the format has any underline style and Strikethrough when
        /// the format is struck through.
        /// </summary>
        public TextStyle Flags { get; set; }

        public UnderlineProperties Underline { get; set; }

        public FontMetrics FontMetrics { get; set; }

        public XColor FinalTextColor { get; set; }

        public bool IgnoreScriptTransformations { get; set; }
    }

    public class UnderlineProperties
    {
        public UnderlineStyle Style { get; set; }

        public XColor Color { get; set; }
    }

    /// <summary>Positions and sizes as fractions of the em.</summary>
    public class FontMetrics
    {
        public double UnderlineOffset { get; set; }

        public double UnderlineSize { get; set; }

        public double StrikeoutOffset { get; set; }

        public double StrikeoutSize { get; set; }
    }

    public class PictureContainer
    {
        public string FileName { get; set; }
    }

    /// <summary>
    /// Layout reserves BasicWidth on the line and counts the whole BasicHeight above the baseline.
    /// </summary>
    public class PictureShape
    {
        public PictureShape()
        {
            PictureContainer = new PictureContainer();
        }

        /// <summary>In twips.</summary>
        public float BasicWidth { get; set; }

        public float BasicHeight { get; set; }

        public PictureContainer PictureContainer { get; private set; }
    }

    public class HyperlinkField
    {
        /// <summary>A URI, or "#name" for a bookmark in the document.</summary>
        public string Target { get; set; }
    }

    /// <summary>
    /// Multi-line borders are painted as parallel slices: single styles in one slice, double
    /// styles in two, each a pen width to either side of the line.
    /// </summary>
    public static class PaintingLineBySlices
    {
        /// <summary>
        /// The number of DrawLine passes for a border style: 0 for None, 2 for the four double
        /// styles listed, and 1 for any other style.
        /// </summary>
        public static int SliceCount(LineStyle style)
        {
            switch (style)
            {
                case LineStyle.None:
                    return 0;
                case LineStyle.Double:
                case LineStyle.DoubleThick:
                case LineStyle.ThickThinLarge:
                case LineStyle.ThinThickLarge:
                    return 2;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Pen width of one slice, derived from the border width. With width 30: Double gives 15
        /// per slice, DoubleThick 30 each, ThickThinLarge 60 then 30, ThinThickLarge 30 then 60,
        /// and single styles 30.
        /// </summary>
        public static float PenWidth(LineStyle style, byte slice, float width)
        {
            switch (style)
            {
                case LineStyle.DoubleThick:
                    return width;
                case LineStyle.ThickThinLarge:
                    return slice == 0 ? width * 2 : width;
                case LineStyle.ThinThickLarge:
                    return slice == 0 ? width : width * 2;
                default:
                    return SliceCount(style) == 2 ? width / 2 : width;
            }
        }

        public static bool EraseAtSlice(LineStyle style, byte slice)
        {
            return false;
        }

        public static void OffsetCoordinates(ref float x1, ref float y1, ref float x2, ref float y2, LineStyle style, byte slice, float width, LineStyleMirroring mirroring)
        {
            // Treats both ends as linked.
            OffsetCoordinates(ref x1, ref y1, ref x2, ref y2, style, slice, width, mirroring, true, true);
        }

        public static void OffsetCoordinates(ref float x1, ref float y1, ref float x2, ref float y2, LineStyle style, byte slice, float width, LineStyleMirroring mirroring, bool linkedAtStart, bool linkedAtEnd)
        {
            // Single-slice styles are drawn on the line itself.
            if (SliceCount(style) < 2)
            {
                return;
            }

            // Slice 0 moves by minus the width and slice 1 by plus it. Any mirroring other than
            // None swaps the two sides.
            float offset = (slice == 0 ? -width : width) * (mirroring == LineStyleMirroring.None ? 1 : -1);
            // A horizontal line shifts up or down; any other line shifts sideways. With y = 1000
            // and width 20, the slices of a horizontal border lie at 980 and 1020.
            if (y1 == y2)
            {
                y1 += offset;
                y2 += offset;
            }
            else
            {
                x1 += offset;
                x2 += offset;
            }
        }
    }
}

namespace IxleRen.XDoc
{
    using IxleRen.XDoc.Print.Types;

    public static class Utility
    {
        public static class Flags
        {
            /// <summary>
            /// True only when every bit of flag is set in flags. A combined flag needs all of its
            /// parts, and a zero flag always counts as on.
            /// </summary>
            public static bool IsOn(TextStyle flags, TextStyle flag)
            {
                return (flags & flag) == flag;
            }
        }

        /// <summary>
        /// Returns the enum's underlying integer as a double.
        /// </summary>
        public static double PercentHatchStyleToPercent(HatchStyle hatchStyle)
        {
            return (int)hatchStyle;
        }
    }
}
