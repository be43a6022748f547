using System;
using System.Linq;
using System.Runtime.InteropServices;

// Written for this build: the points and polygons a shape's wrap polygon is made of.
namespace Cyledex.Documents.ObjectModel.Geometry
{
    /// <summary>A point.</summary>
    [ComVisible(true)]
    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; private set; }

        public double Y { get; private set; }

        public override string ToString()
        {
            return X.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + Y.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>A closed polygon.</summary>
    [ComVisible(true)]
    public sealed class Polygon
    {
        private readonly Point[] points;

        public Polygon(Point[] points)
        {
            this.points = (Point[])(points ?? new Point[0]).Clone();
        }

        /// <summary>Gets the corners of the polygon in order.</summary>
        public Point[] Points
        {
            get { return (Point[])points.Clone(); }
        }

        /// <summary>The polygon with each x multiplied by scaleX and each y by scaleY.</summary>
        internal Polygon Scale(double scaleX, double scaleY)
        {
            return new Polygon(points.Select(p => new Point(p.X * scaleX, p.Y * scaleY)).ToArray());
        }

        /// <summary>The polygon rotated by angle radians (clockwise) about (centerX, centerY).</summary>
        internal Polygon Rotate(double centerX, double centerY, double angle)
        {
            double cos = Math.Cos(angle);
            double sin = Math.Sin(angle);
            return new Polygon(points.Select(p => new Point(
                centerX + (p.X - centerX) * cos - (p.Y - centerY) * sin,
                centerY + (p.X - centerX) * sin + (p.Y - centerY) * cos)).ToArray());
        }
    }
}
