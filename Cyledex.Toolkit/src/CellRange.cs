/*
 * Holds a rectangular range of grid cells as four corner points plus the outer bounds derived from
 * them, and produces new ranges instead of changing existing ones. Create returns null when both a
 * left corner and a right corner are missing. Otherwise the constructor fills in the missing side
 * from the style: column 0 for the left edge, or the last column for the right edge, on the rows
 * of the opposite corners. Union joins two ranges by taking the left corners of the first and the
 * right corners of the second. Expand returns a copy with one side's top or bottom pushed outward
 * and clamped to the style's rows.
 */
using System;

internal sealed class CellRange
{
    private readonly TextStyle _style;
    private GridPoint _topLeft;
    private GridPoint _topRight;
    private GridPoint _bottomLeft;
    private GridPoint _bottomRight;
    private int _minLeft;
    private int _maxRight;
    private int _minTop;
    private int _maxBottom;

    private CellRange(TextStyle style, GridPoint topLeft, GridPoint bottomLeft, GridPoint topRight, GridPoint bottomRight)
    {
        // If either left corner is null, both left corners are rebuilt at column 0 on the rows of
        // the right corners. This needs topRight and bottomRight to be non-null, which Create
        // guarantees by returning null when both sides are missing.
        if (topLeft == null || bottomLeft == null)
        {
            topLeft = new GridPoint(0f, topRight.GetY());
            bottomLeft = new GridPoint(0f, bottomRight.GetY());
        }
        else if (topRight == null || bottomRight == null)
        {
            // Example: with 5 columns, the right corners are placed at column 4 on the rows of
            // topLeft and bottomLeft.
            topRight = new GridPoint(style.GetColumnCount() - 1, topLeft.GetY());
            bottomRight = new GridPoint(style.GetColumnCount() - 1, bottomLeft.GetY());
        }

        _style = style;
        SetTopLeft(topLeft);
        SetTopRight(topRight);
        SetBottomLeft(bottomLeft);
        SetBottomRight(bottomRight);
        // Each bound is taken across the two corners of its edge and truncated to int. So a skewed
        // edge with TopLeft x 2 and BottomLeft x 3 gives MinLeft 2.
        SetMinLeft((int)Math.Min(TopLeft().GetX(), BottomLeft().GetX()));
        SetMaxRight((int)Math.Max(TopRight().GetX(), BottomRight().GetX()));
        SetMinTop((int)Math.Min(TopLeft().GetY(), TopRight().GetY()));
        SetMaxBottom((int)Math.Max(BottomLeft().GetY(), BottomRight().GetY()));
    }

    /// <summary>
    /// The copy shares the source's style and GridPoint instances, and it copies the stored bounds
    /// instead of recomputing them.
    /// </summary>
    private CellRange(CellRange source)
    {
        _style = source._style;
        SetTopLeft(source.TopLeft());
        SetBottomLeft(source.BottomLeft());
        SetTopRight(source.TopRight());
        SetBottomRight(source.BottomRight());
        SetMinLeft(source.MinLeft());
        SetMaxRight(source.MaxRight());
        SetMinTop(source.MinTop());
        SetMaxBottom(source.MaxBottom());
    }

    public GridPoint TopLeft()
    {
        return _topLeft;
    }

    private void SetTopLeft(GridPoint value)
    {
        _topLeft = value;
    }

    public GridPoint TopRight()
    {
        return _topRight;
    }

    private void SetTopRight(GridPoint value)
    {
        _topRight = value;
    }

    public GridPoint BottomLeft()
    {
        return _bottomLeft;
    }

    private void SetBottomLeft(GridPoint value)
    {
        _bottomLeft = value;
    }

    public GridPoint BottomRight()
    {
        return _bottomRight;
    }

    private void SetBottomRight(GridPoint value)
    {
        _bottomRight = value;
    }

    public int MinLeft()
    {
        return _minLeft;
    }

    private void SetMinLeft(int value)
    {
        _minLeft = value;
    }

    public int MaxRight()
    {
        return _maxRight;
    }

    private void SetMaxRight(int value)
    {
        _maxRight = value;
    }

    public int MinTop()
    {
        return _minTop;
    }

    private void SetMinTop(int value)
    {
        _minTop = value;
    }

    public int MaxBottom()
    {
        return _maxBottom;
    }

    private void SetMaxBottom(int value)
    {
        _maxBottom = value;
    }

    public static CellRange Create(TextStyle style, GridPoint topLeft, GridPoint bottomLeft, GridPoint topRight, GridPoint bottomRight)
    {
        bool leftMissing = topLeft == null || bottomLeft == null;
        bool rightMissing = topRight == null || bottomRight == null;
        // The non-short-circuit & is still true only when both sides are missing. A null result
        // means no range could be formed.
        if (leftMissing & rightMissing)
            return null;

        return new CellRange(style, topLeft, bottomLeft, topRight, bottomRight);
    }

    public static CellRange Create(CellRange source)
    {
        return new CellRange(source);
    }

    /// <summary>
    /// A null on either side returns the other argument as is, so a chain of unions can start from
    /// null. The result drops first's right corners and second's left corners, and the constructor
    /// recomputes the bounds from the corners that remain.
    /// </summary>
    internal static CellRange Union(CellRange first, CellRange second)
    {
        if (first == null)
            return second;
        if (second == null)
            return first;

        return new CellRange(first._style, first.TopLeft(), first.BottomLeft(), second.TopRight(), second.BottomRight());
    }

    /// <summary>
    /// leftSide chooses which edge's corners move. The other edge keeps its corners, so the result
    /// can be skewed, and its bounds come from the constructor's min and max. Zero or negative
    /// counts leave the matching corner unchanged.
    /// </summary>
    public CellRange Expand(int rowsAbove, int rowsBelow, bool leftSide)
    {
        int newTop, newBottom;
        GridPoint topLeft = TopLeft();
        GridPoint bottomLeft = BottomLeft();
        GridPoint topRight = TopRight();
        GridPoint bottomRight = BottomRight();

        if (rowsAbove > 0)
        {
            GridPoint source = leftSide ? TopLeft() : TopRight();
            // Example: a top on row 2 with rowsAbove 5 gives -3, which is clamped to row 0.
            newTop = (int)source.GetY() - rowsAbove;
            if (newTop < 0)
                newTop = 0;

            GridPoint moved = new GridPoint(source.GetX(), newTop);
            if (leftSide)
                topLeft = moved;
            else
                topRight = moved;
        }

        if (rowsBelow > 0)
        {
            GridPoint source = leftSide ? BottomLeft() : BottomRight();
            newBottom = (int)source.GetY() + rowsBelow;
            // Example: with 10 rows, a bottom on row 8 plus 3 gives 11, which is clamped to row 9.
            if (newBottom >= _style.GetRowCount())
                newBottom = _style.GetRowCount() - 1;

            GridPoint moved = new GridPoint(source.GetX(), newBottom);
            if (leftSide)
                bottomLeft = moved;
            else
                bottomRight = moved;
        }

        return new CellRange(_style, topLeft, bottomLeft, topRight, bottomRight);
    }
}
