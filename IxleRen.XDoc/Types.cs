// Stand-in for the XDoc layout engine: the value types that the painters take.
using System;
using System.Collections.Generic;

namespace IxleRen.XDoc.Print.Types
{
    /// <summary>
    /// An ARGB colour of four bytes plus an Auto flag. Being a struct, it is copied on assignment,
    /// so setting a property changes only that copy.
    /// </summary>
    public struct XColor
    {
        /// <summary>
        /// The this() call zero-fills the struct so that its auto-properties may be assigned. Auto
        /// stays false.
        /// </summary>
        public XColor(byte a, byte r, byte g, byte b) : this()
        {
            A = a;
            R = r;
            G = g;
            B = b;
        }

        /// <summary>
        /// Fully opaque black. Each read builds a new value.
        /// </summary>
        public static XColor Black { get { return new XColor(255, 0, 0, 0); } }

        public static XColor White { get { return new XColor(255, 255, 255, 255); } }

        /// <summary>An automatic colour, which follows the text's colour.</summary>
        public static XColor AutoColor { get { return new XColor(255, 0, 0, 0) { Auto = true }; } }

        public byte A { get; set; }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        /// <summary>
        /// Auto takes part in == and Equals, so AutoColor and Black compare unequal even though
        /// their ARGB bytes match.
        /// </summary>
        public bool Auto { get; set; }

        /// <summary>Reads "RRGGBB"; "auto" or an unreadable value gives the fallback.</summary>
        public static XColor FromHex(string hex, XColor fallback)
        {
            // Only exactly six characters are tried. "auto" (four characters), "#1F80C0" (seven)
            // and null all return the fallback.
            int value;
            if (hex == null || hex.Length != 6 || !int.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out value))
            {
                return fallback;
            }

            // Worked example: "1F80C0" parses to 0x1F80C0. Shifting by 16 leaves 0x1F (R 31), the
            // byte cast of the 8-bit shift keeps 0x80 (G 128), and the last cast keeps 0xC0 (B
            // 192). Alpha is always 255 and Auto false.
            return new XColor(255, (byte)(value >> 16), (byte)(value >> 8), (byte)value);
        }

        /// <summary>
        /// Converts to a WPF colour. The Auto flag has no counterpart there and is dropped.
        /// </summary>
        public System.Windows.Media.Color ToSystemColor()
        {
            return System.Windows.Media.Color.FromArgb(A, R, G, B);
        }

        public System.Windows.Media.Color ToSystemColor(double opacity)
        {
            // Opacity scales only alpha. Math.Round rounds halves to even, so A 255 at opacity 0.5
            // gives 127.5, which becomes 128.
            return System.Windows.Media.Color.FromArgb((byte)Math.Round(A * opacity), R, G, B);
        }

        public static bool operator ==(XColor a, XColor b)
        {
            return a.A == b.A && a.R == b.R && a.G == b.G && a.B == b.B && a.Auto == b.Auto;
        }

        public static bool operator !=(XColor a, XColor b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is XColor && this == (XColor)obj;
        }

        public override int GetHashCode()
        {
            // Auto is left out of the hash. This is allowed because equal values still share a
            // hash, so AutoColor and Black simply collide. An alpha of 128 or more makes the
            // result negative.
            return (A << 24) | (R << 16) | (G << 8) | B;
        }
    }

    public enum XDashStyle
    {
        Solid, Dash, DashDotStroked, DashSmallGap, Dot, LongDash, LongDashDot, LongDashDotDot, DashDot, DashDotDot,
        DashDotDotDot, DotDash, DotDotDash, DotDotDotDash, DotDotDotDashSpaced
    }

    public enum LineCap
    {
        Flat, Round, Square
    }

    public enum LineJoinStyle
    {
        Miter, Bevel, Round
    }

    public enum LineStyle
    {
        None, Single, Double, DoubleThick, DoubleWavy, DoubleWavy2, ThickThinLarge, ThinThickLarge
    }

    public enum LineStyleMirroring
    {
        None, Horizontal, Vertical
    }

    public enum TextDirection
    {
        LeftToRight, Bottom2Top, Top2Bottom, LeftToRightVertically
    }

    public enum AlignmentType
    {
        TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight
    }

    /// <summary>
    /// A flags enum: each value is a single bit and values combine with |. The bits 1 and 2 are not
    /// used.
    /// </summary>
    [Flags]
    public enum TextStyle
    {
        None = 0,
        Underscore = 4,
        Strikethrough = 8,
        DoubleStrikethrough = 16,
        ScriptTransformations = 32
    }

    public enum UnderlineStyle
    {
        None, Single, Words, Double, Thick, Dotted, ThickDotted, Dashed, ThickDashed, DotDash, ThickDotDash, DotDotDash,
        ThickDotDotDash, Wave, ThickWave, LongWave, LongDash, ThickLongDash
    }

    public enum HatchStyle
    {
        /// <summary>
        /// Each member's value equals its percentage, so a cast to int gives the pattern density.
        /// </summary>
        Percent5 = 5, Percent10 = 10, Percent20 = 20, Percent25 = 25, Percent30 = 30, Percent40 = 40, Percent50 = 50,
        Percent60 = 60, Percent70 = 70, Percent75 = 75, Percent80 = 80, Percent90 = 90
    }

    public class Border
    {
        /// <summary>
        /// StyleMirroring is not set here, so it starts as None, the enum's zero value.
        /// </summary>
        public Border(LineStyle style, XColor color, float width)
        {
            Style = style;
            Color = color;
            Width = width;
            DashStyle = XDashStyle.Solid;
            EndLineCap = LineCap.Flat;
            LineJoinStyle = LineJoinStyle.Miter;
        }

        public LineStyle Style { get; set; }

        public XColor Color { get; set; }

        /// <summary>In twips.</summary>
        public float Width { get; set; }

        public XDashStyle DashStyle { get; set; }

        public LineCap EndLineCap { get; set; }

        public LineJoinStyle LineJoinStyle { get; set; }

        public LineStyleMirroring StyleMirroring { get; set; }
    }

    public class Shading
    {
        public enum ShadingStyle
        {
            None, Solid, Hatch, Gradient, RadialGradient
        }

        public Shading(ShadingStyle style, XColor patternColor, XColor backColor)
        {
            Style = style;
            PatternColor = patternColor;
            BackColor = backColor;
            // GradientStyleOptions is always present after construction, but its Colors list stays
            // null until a caller assigns one.
            GradientStyleOptions = new GradientStyle();
        }

        public ShadingStyle Style { get; set; }

        public XColor PatternColor { get; set; }

        public XColor BackColor { get; set; }

        public HatchStyle HatchStyle { get; set; }

        public GradientStyle GradientStyleOptions { get; set; }

        public class GradientStyle
        {
            public GradientStyle()
            {
                // Both opacities start at 1, the factor at which ToSystemColor(double) leaves
                // alpha unchanged.
                PatternColorOpacity = 1;
                BackgroundColorOpacity = 1;
            }

            public double Angle { get; set; }

            public double Focus { get; set; }

            public List<GradientColors> Colors { get; set; }

            public double PatternColorOpacity { get; set; }

            public double BackgroundColorOpacity { get; set; }
        }

        public class GradientColors
        {
            public XColor Color { get; set; }

            public double Offset { get; set; }
        }
    }
}
