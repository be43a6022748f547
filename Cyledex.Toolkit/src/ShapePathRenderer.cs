/*
 * Turns a shape's path definition into an ImageSharp path. BuildPath evaluates each segment's
 * formulas with an engine sized to the shape box, scales and offsets the values into that box,
 * applies the requested flips, and feeds lines, arcs and Bezier curves to a PathBuilder. A current
 * point carries the end of each segment into the next one. ToBrush maps a document color to a
 * solid ImageSharp brush.
 */
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Saving.FixedDocument;
using Cyledex.Toolkit.Documents.Shapes;
using Cyledex.Toolkit.Documents.Shapes.Expressions;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Drawing;
using SixLabors.ImageSharp.Drawing.Processing;
using System;
using System.Numerics;
using Color = Cyledex.Toolkit.Documents.Color;
using Path = Cyledex.Toolkit.Documents.Shapes.Path;
using PointF = SixLabors.ImageSharp.PointF;

internal static class ShapePathRenderer
{
    public static IPath BuildPath(Path path, Shape shape, bool flipHorizontally, bool flipVertically,
        double left, double top, double width, double height)
    {
        double coordinateWidth, coordinateHeight, xScale, yScale;
        // Fills in the path's coordinate size and the xScale and yScale factors applied to every x
        // and y below.
        RenderingHelper.GetShapePathCoordinateSystemProperties(width, height, path, out coordinateWidth, out coordinateHeight, out xScale, out yScale);

        // The engine receives the box and the coordinate size so that path formulas resolve
        // against them.
        FormulaExecutionEngine formulaExecutionEngine = new FormulaExecutionEngine(shape, left, top, width, height, coordinateWidth, coordinateHeight);


        // Every point follows this pattern: offset plus formula value × scale, then flipped within
        // the box; e.g. left 10, value 50 and xScale 0.5 give x 35.
        double currentX = left + formulaExecutionEngine.CalculateValue(path.StartingPointX) * xScale;
        double currentY = top + formulaExecutionEngine.CalculateValue(path.StartingPointY) * yScale;

        RenderingHelper.FlipPointHorizontallyOrVertically(left, top, width, height, ref currentX, ref currentY, flipHorizontally,
            flipVertically);

        PathBuilder pathBuilder = new PathBuilder();

        // Scales every coordinate added later by one point's length in inches times 96, so values
        // computed here in points are emitted at 96 per inch.
        float xyScale = (float)Length.FromPoints(1).Inches * 96f;
        pathBuilder.SetTransform(Matrix3x2.CreateScale(xyScale));

        for (int i = 0; i < path.Segments.Count; i++)
        {
            var segment = path.Segments[i];

            // Closing ends the current figure but leaves the current point where it was.
            if (segment is CloseSegment)
            {
                pathBuilder.CloseFigure();
                continue;
            }


            // A move adds no geometry; it starts a new figure and only relocates the current
            // point.
            if (segment is MoveToSegment)
            {
                var mt = segment as MoveToSegment;
                double x = left + formulaExecutionEngine.CalculateValue(mt.X) * xScale;
                double y = top + formulaExecutionEngine.CalculateValue(mt.Y) * yScale;
                RenderingHelper.FlipPointHorizontallyOrVertically(left, top, width, height, ref x, ref y, flipHorizontally, flipVertically);

                pathBuilder.StartFigure();

                currentX = x;
                currentY = y;

                continue;
            }

            if (segment is LineToSegment)
            {
                var l = segment as LineToSegment;

                double x = left + formulaExecutionEngine.CalculateValue(l.X) * xScale;
                double y = top + formulaExecutionEngine.CalculateValue(l.Y) * yScale;


                RenderingHelper.FlipPointHorizontallyOrVertically(left, top, width, height, ref x, ref y, flipHorizontally, flipVertically);

                // Lines always start at the current point, so segment order matters.
                pathBuilder.AddLine((float)currentX, (float)currentY, (float)x, (float)y);

                currentX = x;
                currentY = y;

                continue;
            }

            if (segment is ArcToSegment)
            {
                var al = segment as ArcToSegment;

                // Radii and angles stay in path units until after the center and end point are
                // computed.
                double xRadius = formulaExecutionEngine.CalculateValue(al.WidthRadius);
                double yRadius = formulaExecutionEngine.CalculateValue(al.HeightRadius);
                double startAngle = formulaExecutionEngine.CalculateValue(al.StartAngle);

                /* https://learn.microsoft.com/en-us/dotnet/api/documentformat.openxml.drawing.arcto?view=openxml-3.0.1
                 * Arc swing angle measured in 60000ths of a degree (sixty-thousands of a degree). 
                 * A positive angle indicates a clockwise direction. A negative angle indicates a counter-clockwise direction.
                 * If swAng is greater than 360 or less than -360, it shall be defined as swAng % 360.*/
                double swingAngle = formulaExecutionEngine.CalculateValue(al.SwingAngle);
                // Angles with magnitude over 10 are taken as 60000ths of a degree and those within
                // ±10 as plain degrees, e.g. 5400000 becomes 90.
                if ((startAngle > 10) || (startAngle < -10))
                    startAngle /= 60000;
                if ((swingAngle > 10) || (swingAngle < -10))
                    swingAngle /= 60000;
                // A full 360° swing is shortened to 359.95, so the end angle computed next differs
                // from the start angle.
                if (swingAngle == 360)
                    swingAngle -= 0.050000;


                // Holds the end angle: start 90 with swing 90 gives 180, start 300 with swing 90
                // gives 30; C# % keeps the sign of a negative sum.
                double swingAngleValue = (startAngle + swingAngle) % 360;

                double startAngleInRadians = ((startAngle * Math.PI) / 180d);
                double endAngleInRadians = ((swingAngleValue * Math.PI) / 180d);
                double swingAngleInRadians = (swingAngle * Math.PI) / 180d;

                // The center and end are found with the arc's start placed at the origin, which is
                // why both are then scaled and shifted by the current point.
                RenderingHelper.CalculateEllipseCentralPoint(xRadius, yRadius, 0d, 0d, startAngleInRadians,
                    endAngleInRadians, out double xCenter, out double yCenter);

                RenderingHelper.CalculateEllipseArcEndPoint(xCenter, yCenter, xRadius, yRadius, endAngleInRadians,
                    out double endX, out double endY);

                xRadius *= xScale;
                yRadius *= yScale;


                xCenter *= xScale;
                yCenter *= yScale;

                xCenter += currentX;
                yCenter += currentY;

                endX *= xScale;
                endY *= yScale;

                endX += currentX;
                endY += currentY;

                // Converts the radians back, leaving the same degree values for AddArc.
                startAngle = (startAngleInRadians * 180d) / Math.PI;
                swingAngle = (swingAngleInRadians * 180d) / Math.PI;

                // The ellipse is unrotated; the arc runs from the start angle through the swing,
                // both in degrees.
                pathBuilder.AddArc((float)xCenter, (float)yCenter, (float)xRadius, (float)yRadius, 0, (float)startAngle,
                    (float)swingAngle);


                // The computed arc end becomes the start of the next segment.
                currentX = endX;
                currentY = endY;

                continue;
            }

            if (segment is QuadraticBezierToSegment)
            {
                var q = segment as QuadraticBezierToSegment;

                // Bezier control points are scaled, offset and, like line and move points,
                // flipped.
                double x1 = left + formulaExecutionEngine.CalculateValue(q.X1) * xScale;
                double y1 = top + formulaExecutionEngine.CalculateValue(q.Y1) * yScale;

                double x2 = left + formulaExecutionEngine.CalculateValue(q.X2) * xScale;
                double y2 = top + formulaExecutionEngine.CalculateValue(q.Y2) * yScale;

                RenderingHelper.FlipPointHorizontallyOrVertically(left, top, width, height, ref x1, ref y1, flipHorizontally, flipVertically);
                RenderingHelper.FlipPointHorizontallyOrVertically(left, top, width, height, ref x2, ref y2, flipHorizontally, flipVertically);

                // Current point, control point, end point; the end becomes the new current point.
                pathBuilder.AddQuadraticBezier(new PointF((float)currentX, (float)currentY), new PointF((float)x1, (float)y1),
                    new PointF((float)x2, (float)y2));

                currentX = x2;
                currentY = y2;
                continue;
            }

            if (segment is CubicBezierToSegment)
            {
                var c = segment as CubicBezierToSegment;

                double x1 = left + formulaExecutionEngine.CalculateValue(c.X1) * xScale;
                double y1 = top + formulaExecutionEngine.CalculateValue(c.Y1) * yScale;

                double x2 = left + formulaExecutionEngine.CalculateValue(c.X2) * xScale;
                double y2 = top + formulaExecutionEngine.CalculateValue(c.Y2) * yScale;

                double x3 = left + formulaExecutionEngine.CalculateValue(c.X3) * xScale;
                double y3 = top + formulaExecutionEngine.CalculateValue(c.Y3) * yScale;

                RenderingHelper.FlipPointHorizontallyOrVertically(left, top, width, height, ref x1, ref y1, flipHorizontally, flipVertically);
                RenderingHelper.FlipPointHorizontallyOrVertically(left, top, width, height, ref x2, ref y2, flipHorizontally, flipVertically);
                RenderingHelper.FlipPointHorizontallyOrVertically(left, top, width, height, ref x3, ref y3, flipHorizontally, flipVertically);

                // Current point, two control points, end point; the last point becomes the new
                // current point.
                pathBuilder.AddCubicBezier(new PointF((float)currentX, (float)currentY), new PointF((float)x1, (float)y1),
                    new PointF((float)x2, (float)y2), new PointF((float)x3, (float)y3));

                currentX = x3;
                currentY = y3;
                continue;
            }

            // Any other segment type stops the build with an exception naming that type.
            throw new Exception(String.Format(ExceptionMessages.InvalidPathSegmentType, segment.GetType()));
        }

        return pathBuilder.Build();
    }

    /// <summary>
    /// Color.Empty yields null rather than a brush, so callers must handle having no fill;
    /// otherwise the R, G, B and A values are copied.
    /// </summary>
    internal static SolidBrush ToBrush(Color color)
    {
        return color != Color.Empty ? Brushes.Solid(SixLabors.ImageSharp.Color.FromRgba(color.R, color.G, color.B, color.A)) : null;
    }
}
