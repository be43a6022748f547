/*
 * Holds a rectangle of doubles as a position plus a size, built either directly or from its four
 * edges, with equality over all four components; the setters are private and only the constructor
 * calls them.
 */
using System;

internal struct RectF
{
    private double x;
    private double y;
    private double width;
    private double height;

    /// <summary>
    /// The `this()` call zero-initializes every field first, so the private setters may run inside
    /// the struct constructor.
    /// </summary>
    public RectF(double x, double y, double width, double height) : this()
    {
        SetX(x);
        SetY(y);
        SetWidth(width);
        SetHeight(height);
    }

    public static RectF FromEdges(double left, double top, double right, double bottom)
    {
        // Width and height are edge differences: left 2 and right 5 give width 3, and nothing
        // stops them going negative.
        return new RectF(left, top, right - left, bottom - top);
    }

    public readonly double GetX()
    {
        return x;
    }

    private void SetX(double value)
    {
        x = value;
    }

    public readonly double GetY()
    {
        return y;
    }

    private void SetY(double value)
    {
        y = value;
    }

    public readonly double GetWidth()
    {
        return width;
    }

    private void SetWidth(double value)
    {
        width = value;
    }

    public readonly double GetHeight()
    {
        return height;
    }

    private void SetHeight(double value)
    {
        height = value;
    }

    public override bool Equals(object obj)
    {
        if (!(obj is RectF))
        {
            return false;
        }
        RectF other = (RectF)obj;
        // Exact double comparison, so a NaN component makes a rectangle unequal to itself.
        return GetX() == other.GetX() && GetY() == other.GetY() && GetWidth() == other.GetWidth() && GetHeight() == other.GetHeight();
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override string ToString()
    {
        // Formats the left, top, right and bottom edges, deriving right and bottom as position
        // plus size.
        return string.Format(ResourceStrings2.GetString(1197389477), new object[] { GetX(), GetY(), GetX() + GetWidth(), GetY() + GetHeight() });
    }

    public static bool operator ==(RectF left, RectF right)
    {
        // Both operators delegate to Equals(object), boxing the right operand.
        return left.Equals((object)right);
    }

    public static bool operator !=(RectF left, RectF right)
    {
        return !left.Equals((object)right);
    }
}
