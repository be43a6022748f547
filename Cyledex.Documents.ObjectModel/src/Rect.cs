// Moved out of DocumentConverter.BodyConverter.VmlShapes.cs (the older reader in Cyledex.Documents.ObjectModel, not in the build): the bounding box that the
// paragraph layout wraps text around.

/// <summary>
/// Represents a bounding box.
/// </summary>
internal struct Rect
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Rect" /> structure.
    /// </summary>
    /// <param name="left">The left extent.</param>
    /// <param name="top">The top extent.</param>
    /// <param name="right">The right extent.</param>
    /// <param name="bottom">The bottom extent.</param>
    public Rect(double left, double top, double right, double bottom)
    {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
    }

    /// <summary>
    /// Gets the left extent.
    /// </summary>
    public double GetLeft()
    {
        return left;
    }
    private double left;

    /// <summary>
    /// Gets the top extent.
    /// </summary>
    public double GetTop()
    {
        return top;
    }
    private double top;

    /// <summary>
    /// Gets the right extent.
    /// </summary>
    public double GetRight()
    {
        return right;
    }
    private double right;

    /// <summary>
    /// Gets the bottom extent.
    /// </summary>
    public double GetBottom()
    {
        return bottom;
    }
    private double bottom;

    /// <summary>
    /// Determines whether a given bounding box intersects the current one
    /// </summary>
    /// <param name="other">The bounding box to check for intersection</param>
    /// <returns>Returns a value indicating whether the bounding boxes intersect.</returns>
    public bool Overlaps(Rect other)
    {
        // Comparisons are strict, so boxes that only share an edge do not overlap. For example,
        // (0,0,10,10) and (10,0,20,10) give false. Each axis tests both orderings of the two
        // boxes.
        return ((left < other.right && right > other.left || other.left < right && other.right > left) &&
            (top < other.bottom && bottom > other.top || other.top < bottom && other.bottom > top));
    }

    /// <summary>
    /// Converts the bounding box to its horizontal span.
    /// </summary>
    /// <returns>Returns the interval from the left to the right extent.</returns>
    public Interval ToSpan()
    {
        // Only the horizontal extent is kept; top and bottom are dropped.
        return new Interval(left, right);
    }
}
