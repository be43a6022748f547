using System;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Shapes;
using Cyledex.Documents.ObjectModel.Shapes.Expressions;

// Written for this build: the geometry helpers the page builders (PDF, XPS, image) call when they
// draw a shape's paths. A path is given in its own coordinates (Path.Width/Height, or the shape's
// size in points when the path has none); the builders scale them to the shape box.

/// <summary>
/// Shared path geometry: path coordinate extent and scale, flips, elliptical arcs and the fill
/// brush of a path.
/// </summary>
internal static class PathHelper
{
    /// <summary>
    /// The brush a path is filled with: none when the path is not filled, otherwise the shape's
    /// fill, lightened or darkened as the path's fill mode asks (solid colours only).
    /// </summary>
    internal static Brush GetFillBrush(Path path, Brush fill)
    {
        if (fill == null || path.FillMode == PathFillMode.None)
            return null;
        switch (path.FillMode)
        {
            case PathFillMode.Lighten:
                return fill.Lighten(0.6f);
            case PathFillMode.LightenLess:
                return fill.Lighten(0.8f);
            case PathFillMode.Darken:
                return fill.Darken(0.6f);
            case PathFillMode.DarkenLess:
                return fill.Darken(0.8f);
            default:
                return fill;
        }
    }

    /// <summary>
    /// The path's coordinate extent (its own Width/Height, or the shape box size when it has
    /// none) and the factors that turn path units into points.
    /// </summary>
    internal static void GetPathSizeAndScaling(double width, double height, Path path,
        out double pathWidth, out double pathHeight, out double scaleX, out double scaleY)
    {
        pathWidth = IsSize(path.Width) ? path.Width : width;
        pathHeight = IsSize(path.Height) ? path.Height : height;
        scaleX = pathWidth > 0 ? width / pathWidth : 1;
        scaleY = pathHeight > 0 ? height / pathHeight : 1;
    }

    internal static bool IsSize(double value)
    {
        return !double.IsNaN(value) && !double.IsInfinity(value) && value > 0;
    }

    /// <summary>
    /// Mirrors a point inside the box (left, top, width, height).
    /// </summary>
    internal static void FlipPoint(double left, double top, double width, double height,
        ref double x, ref double y, bool flipHorizontally, bool flipVertically)
    {
        if (flipHorizontally)
            x = left + width - (x - left);
        if (flipVertically)
            y = top + height - (y - top);
    }

    /// <summary>
    /// For an elliptical arc that starts at the current point (angles in radians, measured on the
    /// ellipse as DrawingML does, clockwise from the x axis): scales the radii to points, gives the
    /// corner of the ellipse's bounding box, the arc's end point and the ellipse centre, all
    /// relative to the current point, and turns the angles into the ones measured on the drawn
    /// ellipse (what GDI+-style AddArc expects).
    /// </summary>
    internal static void GetEllipseBoundaries(ref double radiusX, ref double radiusY,
        ref double startAngle, ref double endAngle, ref double swingAngle,
        double scaleX, double scaleY,
        out double left, out double top, out double endX, out double endY,
        out double centerX, out double centerY)
    {
        radiusX *= scaleX;
        radiusY *= scaleY;

        double start = startAngle;
        double end = start + swingAngle;

        centerX = -radiusX * Math.Cos(start);
        centerY = -radiusY * Math.Sin(start);
        left = centerX - radiusX;
        top = centerY - radiusY;
        endX = centerX + radiusX * Math.Cos(end);
        endY = centerY + radiusY * Math.Sin(end);

        // The drawn angles: where the points lie as seen from the centre of the scaled ellipse.
        double drawnStart = Math.Atan2(radiusY * Math.Sin(start), radiusX * Math.Cos(start));
        double drawnEnd = Math.Atan2(radiusY * Math.Sin(end), radiusX * Math.Cos(end));
        double drawnSwing = drawnEnd - drawnStart;
        int turns = (int)Math.Truncate(swingAngle / (2 * Math.PI));
        if (swingAngle > 0)
        {
            while (drawnSwing <= 0) drawnSwing += 2 * Math.PI;
        }
        else if (swingAngle < 0)
        {
            while (drawnSwing >= 0) drawnSwing -= 2 * Math.PI;
        }
        else
        {
            drawnSwing = 0;
        }
        drawnSwing += turns * 2 * Math.PI;

        startAngle = drawnStart;
        swingAngle = drawnSwing;
        endAngle = drawnStart + drawnSwing;
    }
}

/// <summary>
/// Evaluates a shape's path arguments: literals as they are, names through the shape's formulas
/// (FormulaEvaluator), whose built-in measures (w, h, l, t, r, b, hc, vc, ss, ls, wd2, hd4, ssd8,
/// cd4, 3cd4, ...) are answered here in path units.
/// </summary>
internal sealed class PathTransform : ITextMeasurer
{
    /// <summary>One full turn in 60000ths of a degree.</summary>
    private const double FullCircle = 21600000d;

    private readonly Shape shape;
    private readonly double width;
    private readonly double height;
    private FormulaEvaluator evaluator;

    /// <summary>
    /// left, top, width and height are the shape box in points; pathWidth and pathHeight the path's
    /// coordinate extent (when not a size, the box size is used).
    /// </summary>
    internal PathTransform(Shape shape, double left, double top, double width, double height, double pathWidth, double pathHeight)
    {
        this.shape = shape;
        this.width = PathHelper.IsSize(pathWidth) ? pathWidth : width;
        this.height = PathHelper.IsSize(pathHeight) ? pathHeight : height;
    }

    /// <summary>
    /// The value of an argument in path units.
    /// </summary>
    internal double Transform(Argument argument)
    {
        if (argument.Kind == ArgumentKind.Literal)
            return argument.LiteralValue;
        string name = argument.FormulaName;
        if (name == null)
            return 0;
        if (evaluator == null)
        {
            if (shape == null || shape.Formulas == null)
                return MeasureText(name);
            evaluator = FormulaEvaluator.Create(shape);
        }
        return evaluator.EvaluateFormula(name, this);
    }

    /// <summary>
    /// A built-in measure by name.
    /// </summary>
    public double MeasureText(string name)
    {
        double shortSide = Math.Min(width, height);
        switch (name)
        {
            case "w": case "r": return width;
            case "h": case "b": return height;
            case "l": case "t": return 0;
            case "hc": return width / 2;
            case "vc": return height / 2;
            case "ss": return shortSide;
            case "ls": return Math.Max(width, height);
        }
        double divisor;
        if (TryDivisor(name, "ssd", out divisor)) return shortSide / divisor;
        if (TryDivisor(name, "wd", out divisor)) return width / divisor;
        if (TryDivisor(name, "hd", out divisor)) return height / divisor;
        int cd = name.IndexOf("cd", StringComparison.Ordinal);
        if (cd >= 0 && TryDivisor(name.Substring(cd), "cd", out divisor))
        {
            double factor = 1;
            if (cd > 0 && !double.TryParse(name.Substring(0, cd), System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out factor))
                throw new ArgumentException(name);
            return factor * FullCircle / divisor;
        }
        throw new ArgumentException(name);
    }

    private static bool TryDivisor(string name, string prefix, out double divisor)
    {
        divisor = 0;
        return name.StartsWith(prefix, StringComparison.Ordinal)
            && double.TryParse(name.Substring(prefix.Length), System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out divisor)
            && divisor > 0;
    }
}
