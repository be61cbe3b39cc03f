/*
 * Turns a VML path into PDFlib path calls on a page. Coordinates are mapped from the VML
 * coordinate space into twips through an origin and a per-axis scale. They are then converted to
 * PDF points, with Y flipped against the page height. Convert walks the commands in order, moving
 * a tracked pen and issuing moveto, lineto, curveto and elliptical_arc calls. EndSubpathSet paints
 * each subpath using fill and stroke flags that Convert and the NoFill/NoStroke commands set.
 * After the loop, Convert draws start and end arrowheads from angles recorded on the first and
 * last line or curve segments, rotating each into place inside save/restore.
 */
using System;
using System.Windows;
using System.Windows.Media;
using IxleRen.XDoc.Print.Types;
using IxleRen.XDoc.Print.VML;
using PDFlib_dotnet;

namespace ZENVAFEN.Conversion.PDF
{
    public class VmlPathToPdfConverter
    {
        //pts per twip
        private const double TwipsToPointScale = 0.05;

        private PDFlib _pdfLib;

        /// <summary>
        /// Top-left of the shape in twips. Absolute VML coordinates become offsets from here after
        /// scaling.
        /// </summary>
        private Point fOrigin;

        /// <summary>
        /// Twips per VML coordinate unit on each axis, held in a Point only as an X/Y pair.
        /// </summary>
        private Point fScaling; 

        /// <summary>
        /// Set when the coordinate space has a zero dimension. Convert then emits nothing,
        /// arrowheads included.
        /// </summary>
        private bool ignore;

        /// <summary>
        /// Page height in points, used to flip the Y axis: pdfY = pageHeight - twipY * 0.05, so
        /// twips growing downward become points growing upward.
        /// </summary>
        private double _pageHeight;

        public VmlPathToPdfConverter(PDFlib pdfLib, float left, float top, float width, float height, CoordinateSpaceSize coordinateSpaceSize,
            double pageHeight)
        {
            this._pdfLib = pdfLib;

            this._pageHeight = pageHeight;
            this.fOrigin = new Point(left, top);
            // The VML is only drawn if its coordinate space is defined correctly,
            // which also avoids divide by zero errors.
            if (coordinateSpaceSize.X != 0 &&
                coordinateSpaceSize.Y != 0)
            {
                // E.g. a shape 1440 twips wide with a 21600-unit coordinate space gives an X scale
                // of 1440 / 21600 ≈ 0.0667 twips per unit.
                this.fScaling = new Point(width / (double)coordinateSpaceSize.X, height / (double)coordinateSpaceSize.Y);
            }
            else
            {
                this.fScaling = new Point(0, 0);
                this.ignore = true;
            }
        }

        /// <summary>
        /// Paint mode for the subpath being built. Convert seeds these from doStroke and doFill,
        /// NoFill/NoStroke clear them, and EndSubpathSet consumes them and then resets both to
        /// true.
        /// </summary>
        private bool fStrokeSegments = true;

        private bool fFillFigures = true;

        /// <summary>
        /// A command whose parameter count does not fit its stride is skipped silently; only an
        /// unrecognised command type throws.
        /// </summary>
        public void Convert(Path path, StrokeArrow strokeStartArrow, StrokeArrow strokeEndArrow, double strokeWidth, bool doStroke, bool doFill)
        {
            if (this.ignore)
            {
                return;
            }

            // currentPosition is the pen in twips. latestPosition and lastAngle hold the start
            // arrow taken from the first line or curve segment, and latestAngle holds the
            // direction of the most recent one. With no line or curve, both arrows use angle 0 and
            // the start arrow sits at the origin.
            var currentPosition = fOrigin;
            var lastAngle = 0.0;
            var latestAngle = 0.0;
            Point latestPosition = this.fOrigin;
            bool isInFirstPathCommand = true;
            this.fStrokeSegments = doStroke;
            this.fFillFigures = doFill;
            foreach (var command in path.Commands)
            {
                var parameterCount = command.Parameters != null ? command.Parameters.Length : 0;
                switch (command.Type)
                {
                    // NoFill and NoStroke affect only the current subpath, because EndSubpathSet
                    // restores both flags.
                    case PathCommand.CommandType.NoFill:
                        this.fFillFigures = false;
                        break;
                    case PathCommand.CommandType.NoStroke:
                        this.fStrokeSegments = false;
                        break;
                    case PathCommand.CommandType.EndSubpath:
                        this.EndSubpathSet();
                        break;

                    // Closing only joins the figure back to its start; painting waits for an
                    // EndSubpath command.
                    case PathCommand.CommandType.ClosePath:
                        this._pdfLib.closepath();
                        break;

                    case PathCommand.CommandType.CurveTo:
                    case PathCommand.CommandType.RelativeCurveTo:
                        // Each curve takes six values: two control points and an end point. A
                        // count that is not a nonzero multiple of six skips the whole command.
                        if (parameterCount != 0 && parameterCount % 6 == 0)
                        {
                            for (var i = 0; i < parameterCount; i += 6)
                            {
                                // Captured before the absolute reset, so the angle math below uses
                                // the real start of the segment rather than the origin.
                                var p1PreviousPoint = currentPosition;

                                if (command.Type == PathCommand.CommandType.CurveTo)
                                {
                                    // Absolute variant: offsets are measured from fOrigin. In the
                                    // relative variant all three points are offsets from the
                                    // segment start, e.g. start (100,100), scale 1 and params
                                    // (10,0,20,0,30,0) give controls (110,100) and (120,100) and
                                    // end (130,100).
                                    currentPosition = this.fOrigin;
                                }

                                var p1 = new Point(currentPosition.X + command.Parameters[i] * this.fScaling.X,
                                    currentPosition.Y + command.Parameters[i + 1] * this.fScaling.Y);
                                var p2 = new Point(currentPosition.X + command.Parameters[i + 2] * this.fScaling.X,
                                    currentPosition.Y + command.Parameters[i + 3] * this.fScaling.Y);
                                currentPosition.X += command.Parameters[i + 4] * this.fScaling.X;
                                currentPosition.Y += command.Parameters[i + 5] * this.fScaling.Y;

                                this._pdfLib.curveto(p1.X * TwipsToPointScale,
                                    this._pageHeight - p1.Y * TwipsToPointScale, p2.X * TwipsToPointScale,
                                    this._pageHeight - p2.Y * TwipsToPointScale, currentPosition.X * TwipsToPointScale,
                                    this._pageHeight - currentPosition.Y * TwipsToPointScale);

                                // End-arrow direction is measured from the curve end back to a
                                // point about one arrow length along it. It is recomputed for
                                // every segment, so the last segment wins.
                                latestAngle = CalculateBezierCurveAngle(p1PreviousPoint, p1, p2, currentPosition,
                                    CalculateArrowHeadLength2(strokeWidth, strokeEndArrow), true);
                                // Need to get start point to calc angle of first stroke
                                if (!isInFirstPathCommand) continue;
                                // Only the first line or curve segment of the whole path sets the
                                // start arrow. The +180 reverses the angle measured from the start
                                // point.
                                latestPosition = p1PreviousPoint;
                                lastAngle = CalculateBezierCurveAngle(p1PreviousPoint, p1, p2, currentPosition,
                                    CalculateArrowHeadLength2(strokeWidth, strokeStartArrow), false) + 180;
                                isInFirstPathCommand = false;
                            }
                        }
                        break;

                    case PathCommand.CommandType.LineTo:
                    case PathCommand.CommandType.RelativeLineTo:
                        // Lines take x,y pairs; an odd or zero count skips the command.
                        if (parameterCount != 0 && parameterCount % 2 == 0)
                        {
                            for (var i = 0; i < parameterCount; i += 2)
                            {
                                var tempPos = currentPosition;

                                if (command.Type == PathCommand.CommandType.LineTo)
                                {
                                    currentPosition = this.fOrigin;
                                }

                                currentPosition.X += command.Parameters[i] * this.fScaling.X;
                                currentPosition.Y += command.Parameters[i + 1] * this.fScaling.Y;
                                this.LineTo(currentPosition);
                                // Direction in degrees measured from the +Y axis toward +X, since
                                // the arguments are Atan2(x, y). E.g. a move of (0,+10) gives 0
                                // and a move of (+10,0) gives 90.
                                latestAngle = Math.Atan2((currentPosition.X - tempPos.X),
                                    (currentPosition.Y - tempPos.Y)) * (180 / 3.141592653589793);

                                // Need to get start point to calc angle of first stroke
                                if (!isInFirstPathCommand) continue;
                                latestPosition = tempPos;
                                // For a line, the start arrow uses the segment direction
                                // unchanged, while the end arrow adds 180 after the loop.
                                lastAngle = latestAngle;
                                isInFirstPathCommand = false;
                            }
                        }
                        break;

                    case PathCommand.CommandType.MoveTo:
                    case PathCommand.CommandType.RelativeMoveTo:
                        // MoveTo needs exactly one pair; any other count is ignored and the pen
                        // stays where it was.
                        if (parameterCount == 2)
                        {
                            if (command.Type == PathCommand.CommandType.MoveTo)
                            {
                                currentPosition = this.fOrigin;
                            }

                            currentPosition.X += command.Parameters[0] * this.fScaling.X;
                            currentPosition.Y += command.Parameters[1] * this.fScaling.Y;
                            this.MoveTo(currentPosition);
                        }
                        break;

                    case PathCommand.CommandType.QuickCurveTo:
                    case PathCommand.CommandType.RelativeQuickcurveTo:
                    case PathCommand.CommandType.ArcTo:
                    case PathCommand.CommandType.RelativeArcTo:
                        // Eight values per arc: two corners of the bounding box (i..i+3), then the
                        // start point (i+4,i+5) and the end point (i+6,i+7). Start and end are
                        // offsets from fOrigin in both the absolute and relative variants.
                        if (parameterCount != 0 && parameterCount % 8 == 0)
                        {
                            // start by MoveTo first
                            bool flag = command.Type == PathCommand.CommandType.QuickCurveTo || command.Type == PathCommand.CommandType.ArcTo;

                            // flag makes the first arc of an absolute command start a new subpath
                            // with MoveTo. Later arcs, and every arc of a relative command, join
                            // from the pen with LineTo.
                            for (int i = 0; i < parameterCount; i += 8)
                            {
                                // Integer box size, halved below with integer division, so an odd
                                // size of 101 gives a radius of 50 units before scaling.
                                int dx = command.Parameters[i + 2] - command.Parameters[i];
                                int dy = command.Parameters[i + 3] - command.Parameters[i + 1];

                                Point startPoint = new Point(fOrigin.X + command.Parameters[i + 4] * fScaling.X, fOrigin.Y + command.Parameters[i + 5] * fScaling.Y);
                                Point endPoint = new Point(fOrigin.X + command.Parameters[i + 6] * fScaling.X, fOrigin.Y + command.Parameters[i + 7] * fScaling.Y);

                                if (flag)
                                {
                                    MoveTo(startPoint);
                                }
                                else
                                {
                                    LineTo(startPoint);
                                }

                                // check the direction of ArcTo arc: "clockwise" or "counter-clockwise"
                                Size s1 = new Size(dx / 2 * fScaling.X, dy / 2 * fScaling.Y);
                                // ArcTo sweeps clockwise and QuickCurveTo sweeps
                                // counter-clockwise.
                                SweepDirection sweepDirection1;
                                if (command.Type == PathCommand.CommandType.ArcTo || command.Type == PathCommand.CommandType.RelativeArcTo)
                                {
                                    sweepDirection1 = SweepDirection.Clockwise;
                                }
                                else
                                {
                                    sweepDirection1 = SweepDirection.Counterclockwise;
                                }
                                // Centre of the bounding box, in twips.
                                Point point = new Point(fOrigin.X + (command.Parameters[i] + dx / 2) * fScaling.X, fOrigin.Y + (command.Parameters[i + 1] + dy / 2) * fScaling.Y);
                                // temp is the negated cross product of (start - centre) and (end -
                                // centre), so its sign tells which way start turns toward end.
                                // E.g. centre (0,0), start (10,0) and end (0,10) give 10*(0-10) -
                                // 0*0 = -100, which is clockwise: an ArcTo then takes the small
                                // arc and a QuickCurveTo the large one.
                                double temp = (startPoint.X - point.X) * (point.Y - endPoint.Y) - (point.Y - startPoint.Y) * (endPoint.X - point.X);
                                bool isLargeArc;
                                // Collinear points, such as start and end opposite each other
                                // through the centre, give 0 and use the small arc.
                                if (temp == 0) isLargeArc = false;
                                else
                                {
                                    SweepDirection sweepDirection2 = (temp > 0) ? SweepDirection.Counterclockwise : SweepDirection.Clockwise;
                                    isLargeArc = !(sweepDirection1 == sweepDirection2);
                                }
                                // PDFlib draws from the current point to the given end with these
                                // radii; the option list chooses which of the candidate arcs it
                                // takes.
                                _pdfLib.elliptical_arc(
                                    endPoint.X * TwipsToPointScale,
                                    _pageHeight - endPoint.Y * TwipsToPointScale,
                                    s1.Width * TwipsToPointScale,
                                    s1.Height * TwipsToPointScale,
                                    string.Format("clockwise={0} largearc={1}", sweepDirection1 == SweepDirection.Clockwise, isLargeArc));
                                // The pen follows the arc end, but latestAngle is not updated
                                // here, so an end arrow after an arc uses the last line or curve
                                // direction.
                                currentPosition = endPoint;
                                flag = false;
                            }

                        }
                        break;
                    case PathCommand.CommandType.AngleEllipseTo:
                    case PathCommand.CommandType.RelativeAngleEllisteTo:
                        if (parameterCount != 0 && parameterCount % 2 == 0)
                        {
                            // isFirstPoint starts true for the absolute variant and false for the
                            // relative one. It flips after every pair, alternating the sweep rule.
                            bool isFirstPoint = command.Type == PathCommand.CommandType.AngleEllipseTo;
                            for (int i = 0; i < parameterCount; i += 2)
                            {
                                Point tempPosition = currentPosition;
                                // Both variants take each point as an offset from fOrigin, not
                                // from the pen.
                                currentPosition = new Point(fOrigin.X + command.Parameters[i] * fScaling.X, fOrigin.Y + command.Parameters[i + 1] * fScaling.Y);

                                // calc the normal direction of last and current point 
                                double dx = currentPosition.X - tempPosition.X;
                                double dy = currentPosition.Y - tempPosition.Y;
                                // The radii equal the full horizontal and vertical distance, so
                                // each step draws an axis-aligned quarter ellipse from the pen to
                                // the new point.
                                Size s1 = new Size(Math.Abs(dx), Math.Abs(dy));

                                SweepDirection sweepDirection1;
                                // E.g. from (0,0) to (100,50) on a first-type step, both deltas
                                // are positive, so the arc is clockwise; the same move on the next
                                // step is counter-clockwise. A zero delta always falls to
                                // counter-clockwise.
                                if ((dx > 0 && dy > 0 && isFirstPoint) ||
                                 (dx < 0 && dy < 0 && isFirstPoint) ||
                                 (dx > 0 && dy < 0 && !isFirstPoint) ||
                                 (dx < 0 && dy > 0 && !isFirstPoint))
                                {
                                    sweepDirection1 = SweepDirection.Clockwise;
                                }
                                else
                                {
                                    sweepDirection1 = SweepDirection.Counterclockwise;
                                }

                                _pdfLib.elliptical_arc(
                                    currentPosition.X * TwipsToPointScale,
                                    _pageHeight - currentPosition.Y * TwipsToPointScale,
                                    s1.Width * TwipsToPointScale,
                                    s1.Height * TwipsToPointScale,
                                    string.Format("clockwise={0}", sweepDirection1 == SweepDirection.Clockwise));
                                isFirstPoint = !isFirstPoint;

                            }
                        }
                        break;
                    case PathCommand.CommandType.Ellipse:
                    case PathCommand.CommandType.EllipticalQuadrantX:
                        // Six values per piece: centre (i,i+1), radii (i+2,i+3), then a start
                        // angle and a sweep angle.
                        if (parameterCount != 0 && parameterCount % 6 == 0)
                        {
                            bool isEllipse = command.Type == PathCommand.CommandType.Ellipse;
                            for (int i = 0; i < parameterCount; i += 6)
                            {
                                Point point1 = new Point(command.Parameters[i], command.Parameters[i + 1]);
                                Point point2 = new Point(command.Parameters[i + 2], command.Parameters[i + 3]);
                                // Angles are degrees scaled by 65536 and are converted here to
                                // radians; e.g. a sweep value of 5898240 is 90 degrees, which is
                                // π/2.
                                double alpha = command.Parameters[i + 4] / 65536.0 * 3.141592653589793 / 180.0;
                                double theta = command.Parameters[i + 5] / 65536.0 * 3.141592653589793 / 180.0;

                                // Point on the ellipse at a given angle. The Y term is subtracted
                                // because Y grows downward, so positive angles turn
                                // counter-clockwise on the page.
                                Point p1 = new Point(fOrigin.X + (point1.X + point2.X * Math.Cos(alpha)) * fScaling.X, fOrigin.Y + (point1.Y - point2.Y * Math.Sin(alpha)) * fScaling.Y);
                                Point p2 = new Point(fOrigin.X + (point1.X + point2.X * Math.Cos(alpha + theta)) * fScaling.X, fOrigin.Y + (point1.Y - point2.Y * Math.Sin(alpha + theta)) * fScaling.Y);

                                // The first piece of an Ellipse starts a new subpath, while later
                                // pieces and all EllipticalQuadrantX pieces connect with a line.
                                if (isEllipse)
                                {
                                    MoveTo(p1);
                                }
                                else
                                {
                                    LineTo(p1);
                                }
                                Size s2 = new Size(point2.X * fScaling.X, point2.Y * fScaling.Y);
                                // A negative sweep runs clockwise, and a sweep beyond 180 degrees
                                // needs the large arc.
                                SweepDirection sweepDirection2 = (theta < 0.0) ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
                                _pdfLib.elliptical_arc(
                                    p2.X * TwipsToPointScale,
                                    _pageHeight - p2.Y * TwipsToPointScale,
                                    s2.Width * TwipsToPointScale,
                                    s2.Height * TwipsToPointScale,
                                    string.Format("clockwise={0} largearc={1}", sweepDirection2 == SweepDirection.Clockwise, Math.Abs(theta) > 3.141592653589793));
                                currentPosition = p2;
                                isEllipse = false;
                            }
                        }
                        break;
                    default:
                        // Aborts the conversion; path operations already sent to PDFlib stay in
                        // place.
                        throw new NotSupportedException("Unsupported VML path command: " + command.Type);
                }
            }
            // Arrowheads are drawn after the whole path, each inside save/restore so that its
            // rotation does not carry into later drawing.
            if (strokeStartArrow.Type != StrokeArrowType.None)
            {
                _pdfLib.save();
                Rotate(latestPosition, lastAngle);
                GenerateArrowHead(strokeStartArrow, strokeWidth, latestPosition);
                _pdfLib.restore();
            }
            if (strokeEndArrow.Type != StrokeArrowType.None)
            {
                _pdfLib.save();
                Rotate(currentPosition, latestAngle + 180);
                GenerateArrowHead(strokeEndArrow, strokeWidth, currentPosition);
                _pdfLib.restore();
            }
        }

        /// <summary>
        /// Paints the pending path according to the two flags: fill and stroke, fill only, stroke
        /// only, or endpath to drop it without painting when neither flag is set.
        /// </summary>
        private void EndSubpathSet()
        {
            if (this.fFillFigures)
            {
                if (this.fStrokeSegments)
                {
                    this._pdfLib.fill_stroke();
                }
                else
                {
                    this._pdfLib.fill();
                }
            }
            else if (this.fStrokeSegments)
            {
                this._pdfLib.stroke();
            }
            else
            {
                this._pdfLib.endpath();
            }

            // After this reset, each new subpath starts filled and stroked until a NoFill or
            // NoStroke command arrives.
            this.fFillFigures = true;
            this.fStrokeSegments = true;
        }

        /// <summary>
        /// Calculate the arrow head length accroding to stroke width
        /// This code follow the mso vml for end of shape
        /// </summary>
        /// <param name="strokeWidth">Stroke width of line</param>
        static private double CalculateArrowHeadLength(double strokeWidth, StrokeArrowLength strokeArrowLength)
        {
            // Base size in twips comes from the stroke width with a floor of 40. E.g. a width of
            // 20 gives 40 * 3 = 120; Short makes that 80, Long makes it 200.4, and any other
            // length keeps 120.
            double arrowLength = Math.Max(strokeWidth, 40.0) * 3;
            switch (strokeArrowLength)
            {
                case StrokeArrowLength.Short:
                    arrowLength = arrowLength / 1.5;
                    break;
                case StrokeArrowLength.Long:
                    arrowLength *= 1.67;
                    break;
            }
            return arrowLength;
        }

        /// <summary>
        /// Distance used to pick the curve point for angle measurement: the base length cut to two
        /// thirds for Classic (120 becomes 80) and halved for Diamond, Open and Oval.
        /// </summary>
        static private double CalculateArrowHeadLength2(double strokeWidth, StrokeArrow strokeArrow)
        {
            double arrowLength = CalculateArrowHeadLength(strokeWidth, strokeArrow.Length);
            switch (strokeArrow.Type)
            {
                case StrokeArrowType.Classic:
                    arrowLength *= 2.0 / 3.0;
                    break;
                case StrokeArrowType.Diamond:
                case StrokeArrowType.Open:
                case StrokeArrowType.Oval:
                    arrowLength /= 2.0;
                    break;
            }
            return arrowLength;
        }

        /// <summary>
        /// Returns a rotation in degrees for an arrowhead at the start of the curve (end false) or
        /// its end (end true). It measures a single cubic segment held in a WPF PathGeometry.
        /// </summary>
        static private double CalculateBezierCurveAngle(Point p0, Point p1, Point p2, Point p3, double distance, bool end)
        {
            var pathGeometry = new PathGeometry();
            var pathFigure = new PathFigure { StartPoint = p0 };
            var bezierSegment = new BezierSegment { Point1 = p1, Point2 = p2, Point3 = p3 };
            pathFigure.Segments.Add(bezierSegment);
            pathGeometry.Figures.Add(pathFigure);
            Point point1;
            Point currentPoint;
            // point1 is the curve end the arrow sits on; point2 is found by the search below.
            pathGeometry.GetPointAtFractionLength(end ? 1.0 : 0.0, out point1, out currentPoint);
            var lowerFraction = 0.0;
            var upperFraction = 1.0;
            Point point2;
            double fraction1;
            do
            {
                // Bisects on the fraction of length until point2 lies just inside distance from
                // point1, between 0 and 2 units short. If the curve is shorter than distance, the
                // range narrows toward the far end and the loop stops when the bounds meet.
                fraction1 = (lowerFraction + upperFraction) / 2.0;
                pathGeometry.GetPointAtFractionLength(fraction1, out point2, out currentPoint);
                var d1 = point2.X - point1.X;
                var d2 = point2.Y - point1.Y;
                var num = Math.Sqrt(d1 * d1 + d2 * d2);
                var d3 = distance - num;
                if (d3 > 0.0 && d3 < 2.0)
                {
                    break;
                }
                // Moving the fraction toward point1 shortens the chord: from the start that means
                // lowering upperFraction, and from the end it means raising lowerFraction.
                if (!end)
                {
                    if (d3 < 0.0)
                    {
                        upperFraction = fraction1;
                    }
                    else
                    {
                        lowerFraction = fraction1;
                    }
                }
                else if (d3 < 0.0)
                {
                    lowerFraction = fraction1;
                }
                else
                {
                    upperFraction = fraction1;
                }
            }
            while (lowerFraction < upperFraction);

            // Negating the angle accounts for twip Y growing downward while PDF Y grows upward.
            // E.g. a chord straight along +X gives 0 - 90 = -90.
            return -Math.Atan2(point2.Y - point1.Y, point2.X - point1.X) * (180 / Math.PI) - 90;
        }

        /// <summary>
        /// Calculate the arrow head width according to stroke width
        /// This code follow the mso vml for end of shape
        /// </summary>
        /// <param name="strokeWidth">Stroke width of line</param>
        static private double CalculateArrowHeadWidth(double strokeWidth, StrokeArrowWidth strokeArrowWidth)
        {
            // Uses the same scale as the length. E.g. a stroke width of 10 gives 120; Narrow makes
            // it 80 and Wide about 200.4.
            double arrowWidth = Math.Max(strokeWidth, 40.0) * 3;
            switch (strokeArrowWidth)
            {
                case StrokeArrowWidth.Narrow:
                    arrowWidth = arrowWidth / 1.5;
                    break;
                case StrokeArrowWidth.Wide:
                    arrowWidth *= 1.67f;
                    break;
            }
            return arrowWidth;
        }

        void MoveTo(Point p)
        {
            // Twips become points with Y flipped against the page height; e.g. (2000, 1000) on a
            // 792-point page becomes (100, 742).
            this._pdfLib.moveto(p.X * TwipsToPointScale, this._pageHeight - p.Y * TwipsToPointScale);
        }

        void LineTo(Point p)
        {
            this._pdfLib.lineto(p.X * TwipsToPointScale, this._pageHeight - p.Y * TwipsToPointScale);
        }

        void Rotate(Point position, double angle)
        {
            // Moving to position, rotating and moving back makes the rotation pivot about
            // position; the angle is in degrees.
            this._pdfLib.translate(position.X * TwipsToPointScale,
                this._pageHeight - position.Y * TwipsToPointScale);
            this._pdfLib.rotate(angle);
            this._pdfLib.translate(-position.X * TwipsToPointScale,
                -(this._pageHeight - position.Y * TwipsToPointScale));
        }

        void GenerateArrowHead(StrokeArrow strokeArrow, double strokeWidth, Point position)
        {
            // The head's tip is at position, its width runs across X and its length runs along +Y
            // in twips, and the rotation already set gives its direction. Unlisted types draw
            // nothing.
            var width = CalculateArrowHeadWidth(strokeWidth, strokeArrow.Width);
            var length = CalculateArrowHeadLength(strokeWidth, strokeArrow.Length);
            switch (strokeArrow.Type)
            {
                default:
                    break;
                case StrokeArrowType.Block:
                    {
                        this.MoveTo(position);
                        this.LineTo(new Point(position.X + width / 2, position.Y + length));
                        this.LineTo(new Point(position.X - width / 2, position.Y + length));
                        this._pdfLib.closepath();
                        this._pdfLib.fill_stroke();
                    }
                    break;
                case StrokeArrowType.Classic:
                    {
                        this.MoveTo(position);
                        this.LineTo(new Point(position.X + width / 2, position.Y + length));
                        // The Classic notch sits at two thirds of the length, e.g. 80 of 120
                        // twips.
                        this.LineTo(new Point(position.X, position.Y + ((length / 3) * 2)));
                        this.LineTo(new Point(position.X - width / 2, position.Y + length));
                        this._pdfLib.closepath();
                        this._pdfLib.fill_stroke();
                    }
                    break;
                case StrokeArrowType.Diamond:
                    {
                        // The diamond is centred on position and reaches half the length each way.
                        this.MoveTo(new Point(position.X, position.Y - (length / 2)));
                        this.LineTo(new Point(position.X + width / 2, position.Y));
                        this.LineTo(new Point(position.X, position.Y + length / 2));
                        this.LineTo(new Point(position.X - width / 2, position.Y));
                        this._pdfLib.closepath();
                        this._pdfLib.fill_stroke();
                    }
                    break;
                case StrokeArrowType.Open:
                    // Y-Axis of image is the opposite of the Cartesian
                    // 
                    //     Cartesian        Image
                    //     --A--          --------Y
                    //      |A|           |------
                    //      | |           ||-----
                    //      | |           |||----
                    // BOBBBC D BC        |||----
                    //      M---           ||-----
                    //                     |------
                    //                     X

                    var point1 = new Point(position.X - width / 2, position.Y + length);
                    var point2 = position;
                    var point3 = new Point(position.X + width / 2, position.Y + length);

                    // The open head is two strokes meeting at the tip and is stroked, not filled.
                    this.MoveTo(point1);
                    this.LineTo(point2);
                    this.LineTo(point3);
                    this._pdfLib.stroke();
                    break;
                case StrokeArrowType.Oval:
                    // The oval is centred on position, with radii of half the width and half the
                    // length.
                    this._pdfLib.ellipse(
                        position.X * TwipsToPointScale,
                        this._pageHeight - position.Y * TwipsToPointScale,
                        (width / 2) * TwipsToPointScale,
                        (length / 2) * TwipsToPointScale);
                    this._pdfLib.fill_stroke();
                    break;
            }
        }
    }
}
