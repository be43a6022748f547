using System;
using System.Linq;

namespace Cyledex.Toolkit.Documents.Geometry
{
    /// <summary>
    /// A point in points, or in the 0..1 unit square for a stored wrap polygon.
    /// </summary>
    internal struct Point
    {
        public double X;
        public double Y;

        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>
    /// A closed outline given by its corners, used for text wrapping around shapes.
    /// </summary>
    public sealed class Polygon
    {
        private readonly Point[] points;

        internal Polygon(Point[] points)
        {
            this.points = points;
        }

        /// <summary>
        /// The outline scaled from the unit square to the given size.
        /// </summary>
        internal Polygon Copy(double width, double height)
        {
            return new Polygon(points.Select(p => new Point(p.X * width, p.Y * height)).ToArray());
        }

        internal Polygon Translate(double dx, double dy)
        {
            return new Polygon(points.Select(p => new Point(p.X + dx, p.Y + dy)).ToArray());
        }

        /// <summary>
        /// Rotates the corners in place about (cx, cy) by angle radians, clockwise on the page.
        /// </summary>
        internal void Rotate(double cx, double cy, double angle)
        {
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            for (int i = 0; i < points.Length; i++)
            {
                double x = points[i].X - cx, y = points[i].Y - cy;
                points[i] = new Point(cx + x * cos - y * sin, cy + x * sin + y * cos);
            }
        }

        /// <summary>
        /// The smallest box holding every corner; an empty polygon gives an empty box at the origin.
        /// </summary>
        internal BoxGeometry GetBounds()
        {
            if (points.Length == 0)
                return new BoxGeometry(0, 0, 0, 0);
            return new BoxGeometry(points.Min(p => p.X), points.Min(p => p.Y), points.Max(p => p.X), points.Max(p => p.Y));
        }
    }

    /// <summary>
    /// A closed interval [Min, Max]; Min above Max makes it empty.
    /// </summary>
    internal struct SizeRange
    {
        public readonly double Min;
        public readonly double Max;

        public SizeRange(double min, double max)
        {
            Min = min;
            Max = max;
        }

        public bool IsEmpty => Min > Max;

        public bool IsFixed => Min == Max;

        public bool Intersects(SizeRange other) => Min < other.Max && other.Min < Max;

        public SizeRange Intersect(SizeRange other) => new SizeRange(Math.Max(Min, other.Min), Math.Min(Max, other.Max));

        public static bool operator ==(SizeRange a, SizeRange b) => a.Min == b.Min && a.Max == b.Max;

        public static bool operator !=(SizeRange a, SizeRange b) => !(a == b);

        public override bool Equals(object obj) => obj is SizeRange r && this == r;

        public override int GetHashCode() => Min.GetHashCode() ^ Max.GetHashCode();
    }
}
