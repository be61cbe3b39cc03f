// Stand-in for the XDoc layout engine: a VML shape path as the painters take it.
using System.Collections.Generic;

namespace IxleRen.XDoc.Print.VML
{
    /// <summary>
    /// Holds an ordered list of path commands. The list exists from construction and its setter is
    /// private, so callers add to it rather than replace it.
    /// </summary>
    public class Path
    {
        public Path()
        {
            Commands = new List<PathCommand>();
        }

        public List<PathCommand> Commands { get; private set; }
    }

    public class PathCommand
    {
        public enum CommandType
        {
            /// <summary>
            /// Absolute and relative forms are separate members, for example LineTo and
            /// RelativeLineTo.
            /// </summary>
            MoveTo, RelativeMoveTo, LineTo, RelativeLineTo, CurveTo, RelativeCurveTo, ClosePath, EndSubpath, NoFill, NoStroke,
            QuickCurveTo, RelativeQuickcurveTo, ArcTo, RelativeArcTo, AngleEllipseTo, RelativeAngleEllisteTo, Ellipse,
            EllipticalQuadrantX
        }

        public CommandType Type { get; set; }

        /// <summary>
        /// The raw integer arguments of the command. Nothing here checks that their count suits
        /// Type.
        /// </summary>
        public int[] Parameters { get; set; }
    }

    /// <summary>
    /// Being a struct, a default value has X and Y both 0.
    /// </summary>
    public struct CoordinateSpaceSize
    {
        public int X { get; set; }

        public int Y { get; set; }
    }

    public enum StrokeArrowType
    {
        None, Block, Classic, Diamond, Open, Oval
    }

    public enum StrokeArrowWidth
    {
        Narrow, Medium, Wide
    }

    public enum StrokeArrowLength
    {
        Short, Medium, Long
    }

    public class StrokeArrow
    {
        public StrokeArrowType Type { get; set; }

        public StrokeArrowWidth Width { get; set; }

        public StrokeArrowLength Length { get; set; }
    }
}
