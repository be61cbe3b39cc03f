// Stand-in for WPF's PresentationCore (Mono has no WPF): the types that 008 and IxleRen.XDoc use.
using System.Collections.Generic;

namespace System.Windows
{
    public struct FontStyle
    {
        private readonly string name;

        internal FontStyle(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name ?? "Normal";
        }
    }

    public static class FontStyles
    {
        public static FontStyle Normal { get { return new FontStyle("Normal"); } }

        public static FontStyle Italic { get { return new FontStyle("Italic"); } }
    }

    public struct FontWeight
    {
        private readonly string name;

        internal FontWeight(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name ?? "Normal";
        }
    }

    public static class FontWeights
    {
        public static FontWeight Normal { get { return new FontWeight("Normal"); } }

        public static FontWeight Bold { get { return new FontWeight("Bold"); } }
    }
}

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }

    public sealed class GradientStop
    {
        public GradientStop(Color color, double offset)
        {
            Color = color;
            Offset = offset;
        }

        public Color Color { get; set; }

        public double Offset { get; set; }
    }

    [Flags]
    public enum StyleSimulations
    {
        None = 0,
        BoldSimulation = 1,
        ItalicSimulation = 2,
        BoldItalicSimulation = 3
    }

    public enum SweepDirection
    {
        Counterclockwise,
        Clockwise
    }

    public abstract class PathSegment
    {
    }

    public sealed class BezierSegment : PathSegment
    {
        public Point Point1 { get; set; }

        public Point Point2 { get; set; }

        public Point Point3 { get; set; }
    }

    public sealed class PathFigure
    {
        public PathFigure()
        {
            Segments = new List<PathSegment>();
        }

        public Point StartPoint { get; set; }

        public List<PathSegment> Segments { get; private set; }
    }

    /// <summary>Only cubic Bézier segments, measured along a flattened polyline.</summary>
    public sealed class PathGeometry
    {
        private const int Steps = 64;

        public PathGeometry()
        {
            Figures = new List<PathFigure>();
        }

        public List<PathFigure> Figures { get; private set; }

        public void GetPointAtFractionLength(double progress, out Point point, out Point tangent)
        {
            var points = new List<Point>();
            foreach (var figure in Figures)
            {
                var start = figure.StartPoint;
                points.Add(start);
                // Each segment is cast to BezierSegment, so a figure that holds any other kind of
                // segment throws InvalidCastException here, unlike WPF's PathGeometry, which also
                // measures line, arc and other segments.
                foreach (BezierSegment s in figure.Segments)
                {
                    for (int i = 1; i <= Steps; i++)
                    {
                        double t = (double)i / Steps, u = 1 - t;
                        points.Add(new Point(
                            u * u * u * start.X + 3 * u * u * t * s.Point1.X + 3 * u * t * t * s.Point2.X + t * t * t * s.Point3.X,
                            u * u * u * start.Y + 3 * u * u * t * s.Point1.Y + 3 * u * t * t * s.Point2.Y + t * t * t * s.Point3.Y));
                    }

                    start = s.Point3;
                }
            }

            double total = 0;
            for (int i = 1; i < points.Count; i++) total += (points[i] - points[i - 1]).Length;
            double target = Math.Max(0, Math.Min(1, progress)) * total;
            for (int i = 1; i < points.Count; i++)
            {
                var step = points[i] - points[i - 1];
                if (target <= step.Length || i == points.Count - 1)
                {
                    double f = step.Length > 0 ? Math.Min(1, target / step.Length) : 0;
                    point = points[i - 1] + step * f;
                    step.Normalize();
                    tangent = new Point(step.X, step.Y);
                    return;
                }

                target -= step.Length;
            }

            point = points.Count > 0 ? points[0] : new Point();
            tangent = new Point();
        }
    }
}
