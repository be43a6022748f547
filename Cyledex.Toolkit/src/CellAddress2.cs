/// <summary>
/// An immutable row and column pair for a sheet cell. It is parsed from address text and formatted
/// back to it through RangeParser. Two addresses are equal when both coordinates match. Adding or
/// subtracting two addresses yields a FormulaContext, and adding or subtracting a FormulaContext
/// shifts an address by that context's row and column.
/// </summary>
internal readonly struct CellAddress2
{
    private readonly int _row;
    private readonly int _column;

    public CellAddress2(int row, int column)
    {
        _row = row;
        _column = column;
    }

    private static readonly CellAddress2 s_undefined = new CellAddress2(0, 0);

    public static CellAddress2 Zero()
    {
        return s_undefined;
    }

    public int GetRow()
    {
        return _row;
    }

    public int GetColumn()
    {
        return _column;
    }

    /// <summary>
    /// Adds each shift to its coordinate with no range check, so (3,2).Offset(-1,4) gives (2,6),
    /// and negative results are kept as they are.
    /// </summary>
    public CellAddress2 Offset(int rowShift, int columnShift)
    {
        return new CellAddress2(GetRow() + rowShift, GetColumn() + columnShift);
    }

    public static bool TryParse(string address, out CellAddress2 cellRef)
    {
        int row, column;
        if (!RangeParser.TryParseCell(address, out row, out column))
        {
            // On failure the out value is set to (0,0). Only the returned bool tells a failed
            // parse apart from a real cell at (0,0).
            cellRef = Zero();
            return false;
        }

        cellRef = new CellAddress2(row, column);
        return true;
    }

    public string ToAddress()
    {
        return RangeParser.FormatAddress(GetRow(), GetColumn());
    }

    public override string ToString()
    {
        return string.Format("(Col={0}, Row={1})", GetRow(), GetColumn());
    }

    public static FormulaContext operator +(CellAddress2 a, CellAddress2 b)
    {
        return new FormulaContext(a.GetColumn() + b.GetColumn(), a.GetRow() + b.GetRow());
    }

    public static FormulaContext operator -(CellAddress2 a, CellAddress2 b)
    {
        return new FormulaContext(a.GetColumn() - b.GetColumn(), a.GetRow() - b.GetRow());
    }

    /// <summary>
    /// Shifts row by row and column by column, so address (5,3) plus a context with row 2 and
    /// column 1 gives (7,4).
    /// </summary>
    public static CellAddress2 operator +(CellAddress2 a, FormulaContext b)
    {
        return new CellAddress2(a.GetRow() + b.GetRow(), a.GetColumn() + b.GetColumn());
    }

    public static CellAddress2 operator -(CellAddress2 a, FormulaContext b)
    {
        return new CellAddress2(a.GetRow() - b.GetRow(), a.GetColumn() - b.GetColumn());
    }

    public static bool operator ==(CellAddress2 a, CellAddress2 b)
    {
        return a.GetRow() == b.GetRow() && a.GetColumn() == b.GetColumn();
    }

    public static bool operator !=(CellAddress2 a, CellAddress2 b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        CellAddress2 other;
        // Null and boxed values of any other type compare unequal.
        if (obj is CellAddress2)
            other = (CellAddress2)obj;
        else
            return false;

        return this == other;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
