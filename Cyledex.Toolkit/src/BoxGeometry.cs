/*
 * Holds a rectangle as four mutable edge values, with width and height derived by subtraction,
 * in-place scaling and shifting, an overlap test and conversions to ranges and a polygon. Because
 * this is a struct, the mutating methods change only the instance they are called on, so calling
 * them on a copy leaves the original unchanged.
 */
using Cyledex.Toolkit.Documents.Geometry;

/// <summary>
/// An axis-aligned rectangle given by its edges.
/// </summary>
internal struct BoxGeometry
{
    private double left;
    private double top;
    private double right;
    private double bottom;

    public BoxGeometry(double left, double top, double right, double bottom)
    {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
    }

    public double Left()
    {
        return left;
    }

    public double Top()
    {
        return top;
    }

    public double Right()
    {
        return right;
    }

    public double Bottom()
    {
        return bottom;
    }

    /// <summary>
    /// Edges are never reordered, so this is negative when right lies left of left.
    /// </summary>
    public double Width()
    {
        return right - left;
    }

    public double Height()
    {
        return bottom - top;
    }

    /// <summary>
    /// Multiplies the edges about the origin rather than the box centre: left 2, right 4 with h = 3
    /// gives 6 and 12.
    /// </summary>
    internal void Scale(double h, double v)
    {
        left *= h;
        right *= h;
        top *= v;
        bottom *= v;
    }

    internal void Expand(double l, double r, double t, double b)
    {
        left += l;
        right += r;
        top += t;
        bottom += b;
    }

    /// <summary>
    /// Adds the same amount to both edges of an axis, so the box moves while its size is kept: left
    /// 1, right 4 with h = 2 gives 3 and 6.
    /// </summary>
    internal void Inflate(double h, double v)
    {
        left += h;
        right += h;
        top += v;
        bottom += v;
    }

    /// <summary>
    /// Comparisons are strict, so boxes that only share an edge (right 5 against other.left 5) do
    /// not count as intersecting.
    /// </summary>
    public bool Intersects(BoxGeometry other)
    {
        return ((left < other.right && right > other.left) || (other.left < right && other.right > left)) &&
               ((top < other.bottom && bottom > other.top) || (other.top < bottom && other.bottom > top));
    }

    public SizeRange HorizontalRange()
    {
        return new SizeRange(left, right);
    }

    public SizeRange VerticalRange()
    {
        return new SizeRange(top, bottom);
    }

    /// <summary>
    /// Corners run top-left, top-right, bottom-right, bottom-left.
    /// </summary>
    public Polygon ToPolygon()
    {
        return new Polygon(new[]
                               {
                                   new Point(left, top),
                                   new Point(right, top),
                                   new Point(right, bottom),
                                   new Point(left, bottom)
                               });
    }
}
