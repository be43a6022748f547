/*
 * Lays an encoded codeword string out as modules in a width-by-height grid, and also holds a few
 * small model types: a bit-matrix holder, a floating layout frame, a blob-type validation rule and
 * a translate-world-transform record. QrCodeMatrix starts with every module unset. PlaceCodewords
 * then walks the grid in diagonal sweeps, writing each codeword's eight bits through PlaceUtah or
 * a corner routine, and each of those goes through PlaceBit. After placement, IsDark and
 * GetModules expose the result; calling them before PlaceCodewords shows only unset modules.
 */
using System;
using Cyledex.Toolkit.Reporting.Model.PowerFx;

sealed class QrCodeMatrix
{
    readonly string codewords;
    readonly int rowCount;
    readonly int columnCount;
    /// <summary>
    /// Row-major cells holding 2 for unset, 1 for dark and 0 for light. IsUnset relies on 2 as the
    /// marker, so these values must stay distinct.
    /// </summary>
    readonly byte[] modules;

    public QrCodeMatrix(string dataCodewordsAndCheckCodewords, int width, int height)
    {
        codewords = dataCodewordsAndCheckCodewords;
        columnCount = width;
        rowCount = height;
        // A width of 12 and height of 10 gives 120 cells, each addressed as y * columnCount + x.
        modules = new byte[width * height];
        SupportClass.Fill<byte>(modules, (byte)2);
    }

    public int GetHeight()
    {
        return rowCount;
    }

    public int GetWidth()
    {
        return columnCount;
    }

    public byte[] GetModules()
    {
        // Returns the live array, not a copy, so changes made by a caller show up in this matrix.
        return modules;
    }

    /// <summary>
    /// The i argument is the column and j is the row, matching the x/y order used by SetModule.
    /// </summary>
    public bool IsDark(int i, int j)
    {
        return modules[j * columnCount + i] == 1;
    }

    void SetModule(int x, int y, bool value)
    {
        modules[y * columnCount + x] = (byte)(value ? 1 : 0);
    }

    bool IsUnset(int x, int y)
    {
        return modules[y * columnCount + x] == 2;
    }

    /// <summary>
    /// Fills the grid by sweeping diagonals back and forth, and takes the next character of
    /// codewords each time it places a shape. There must be at least as many characters as
    /// placements, or the indexing throws.
    /// </summary>
    public void PlaceCodewords()
    {
        var codewordIndex = 0;
        var row = 4;
        var col = 0;
        do
        {
            // The four corner patterns fire only at fixed scan positions, and only for grid sizes
            // picked out by the modulo tests on columnCount. Each one takes the next codeword.
            if (row == rowCount && col == 0)
            {
                PlaceCorner1(codewordIndex++);
            }

            if (row == rowCount - 2 && col == 0 && columnCount % 4 != 0)
            {
                PlaceCorner2(codewordIndex++);
            }

            if (row == rowCount - 2 && col == 0 && columnCount % 8 == 4)
            {
                PlaceCorner3(codewordIndex++);
            }

            if (row == rowCount + 4 && col == 2 && columnCount % 8 == 0)
            {
                PlaceCorner4(codewordIndex++);
            }

            do
            {
                // Checking only the anchor cell keeps a cell already written by a corner pattern
                // from being taken again. Positions that fall outside the grid are skipped, but
                // the scan keeps moving.
                if (row < rowCount && col >= 0 && IsUnset(col, row))
                {
                    PlaceUtah(row, col, codewordIndex++);
                }

                row -= 2;
                col += 2;
            }
            while (row >= 0 && col < columnCount);

            // Turns from the up-right sweep to the down-left sweep, moving the start one row down
            // and three columns right.
            row++;
            col += 3;
            do
            {
                if (row >= 0 && col < columnCount && IsUnset(col, row))
                {
                    PlaceUtah(row, col, codewordIndex++);
                }

                row += 2;
                col -= 2;
            }
            while (row < rowCount && col >= 0);

            row += 3;
            col++;
        }
        while (row < rowCount || col < columnCount);

        // If the bottom-right cell is still unset after the scan, it and its diagonal neighbour
        // are forced dark, so no module stays at 2 there.
        if (IsUnset(columnCount - 1, rowCount - 1))
        {
            SetModule(columnCount - 1, rowCount - 1, value: true);
            SetModule(columnCount - 2, rowCount - 2, value: true);
        }
    }

    /// <summary>
    /// The bit argument 1 selects the most significant bit: 1 &lt;&lt; (8 - 1) is 0x80, and bit 8
    /// selects 0x01. Coordinates off the top or left edge wrap around. For rowCount 10, a negative
    /// row adds 10 and shifts the column by 4 - (14 % 8) = -2.
    /// </summary>
    void PlaceBit(int row, int col, int i, int bit)
    {
        if (row < 0)
        {
            row += rowCount;
            col += 4 - (rowCount + 4) % 8;
        }

        if (col < 0)
        {
            col += columnCount;
            row += 4 - (columnCount + 4) % 8;
        }

        int num = codewords[i];
        num &= 1 << 8 - bit;
        SetModule(col, row, num != 0);
    }

    /// <summary>
    /// Spreads one codeword over an eight-cell block that ends at (row, col). Parts of it can lie
    /// above or to the left of the grid, and PlaceBit wraps those.
    /// </summary>
    void PlaceUtah(int row, int col, int i)
    {
        PlaceBit(row - 2, col - 2, i, 1);
        PlaceBit(row - 2, col - 1, i, 2);
        PlaceBit(row - 1, col - 2, i, 3);
        PlaceBit(row - 1, col - 1, i, 4);
        PlaceBit(row - 1, col, i, 5);
        PlaceBit(row, col - 2, i, 6);
        PlaceBit(row, col - 1, i, 7);
        PlaceBit(row, col, i, 8);
    }

    /// <summary>
    /// Each corner routine splits one codeword between the left or bottom edge and the top-right
    /// edge, using fixed cells instead of the block shape.
    /// </summary>
    void PlaceCorner1(int i)
    {
        PlaceBit(rowCount - 1, 0, i, 1);
        PlaceBit(rowCount - 1, 1, i, 2);
        PlaceBit(rowCount - 1, 2, i, 3);
        PlaceBit(0, columnCount - 2, i, 4);
        PlaceBit(0, columnCount - 1, i, 5);
        PlaceBit(1, columnCount - 1, i, 6);
        PlaceBit(2, columnCount - 1, i, 7);
        PlaceBit(3, columnCount - 1, i, 8);
    }

    void PlaceCorner2(int i)
    {
        PlaceBit(rowCount - 3, 0, i, 1);
        PlaceBit(rowCount - 2, 0, i, 2);
        PlaceBit(rowCount - 1, 0, i, 3);
        PlaceBit(0, columnCount - 4, i, 4);
        PlaceBit(0, columnCount - 3, i, 5);
        PlaceBit(0, columnCount - 2, i, 6);
        PlaceBit(0, columnCount - 1, i, 7);
        PlaceBit(1, columnCount - 1, i, 8);
    }

    void PlaceCorner3(int i)
    {
        PlaceBit(rowCount - 3, 0, i, 1);
        PlaceBit(rowCount - 2, 0, i, 2);
        PlaceBit(rowCount - 1, 0, i, 3);
        PlaceBit(0, columnCount - 2, i, 4);
        PlaceBit(0, columnCount - 1, i, 5);
        PlaceBit(1, columnCount - 1, i, 6);
        PlaceBit(2, columnCount - 1, i, 7);
        PlaceBit(3, columnCount - 1, i, 8);
    }

    void PlaceCorner4(int i)
    {
        PlaceBit(rowCount - 1, 0, i, 1);
        PlaceBit(rowCount - 1, columnCount - 1, i, 2);
        PlaceBit(0, columnCount - 3, i, 3);
        PlaceBit(0, columnCount - 2, i, 4);
        PlaceBit(0, columnCount - 1, i, 5);
        PlaceBit(1, columnCount - 3, i, 6);
        PlaceBit(1, columnCount - 2, i, 7);
        PlaceBit(1, columnCount - 1, i, 8);
    }
}

sealed class PlacedContent
{
    BitMatrix source;
    System.Collections.Generic.List<ResultPoint[]> chunks;
    int offset;

    public PlacedContent(BitMatrix source, System.Collections.Generic.List<ResultPoint[]> chunks, int offset)
    {
        SetSource(source);
        SetChunks(chunks);
        SetOffset(offset);
    }

    /// <summary>
    /// Same as the three-argument constructor with the offset set to zero.
    /// </summary>
    public PlacedContent(BitMatrix source, System.Collections.Generic.List<ResultPoint[]> chunks)
        : this(source, chunks, 0)
    {
    }

    public BitMatrix GetSource()
    {
        return source;
    }

    void SetSource(BitMatrix value)
    {
        source = value;
    }

    public System.Collections.Generic.List<ResultPoint[]> GetChunks()
    {
        return chunks;
    }

    void SetChunks(System.Collections.Generic.List<ResultPoint[]> value)
    {
        chunks = value;
    }

    public int GetOffset()
    {
        return offset;
    }

    void SetOffset(int value)
    {
        offset = value;
    }
}

sealed class FloatingFrame : CanvasShape, CellContent
{
    System.Collections.Generic.List<CanvasShape> items;
    public FloatingFrame(Cyledex.Toolkit.Documents.Shapes.CompositeShapeBase shape, Cyledex.Toolkit.Documents.Pagination.Canvas c, double x, double y, double availableWidth, double availableHeight, System.Collections.Generic.List<CanvasShape> elements)
        : base(shape, c, x, y, availableWidth, availableHeight)
    {
        items = elements;
    }

    /// <summary>
    /// Hands out the live list, so changes to it show up in the frame.
    /// </summary>
    public System.Collections.Generic.List<CanvasShape> GetItems2()
    {
        return items;
    }

    /// <summary>
    /// Builds a new array by casting every item to LayoutBox. An item that is not a LayoutBox
    /// throws when ToArray enumerates the cast.
    /// </summary>
    public System.Collections.Generic.IList<LayoutBox> GetItems()
    {
        return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Cast<LayoutBox>(items));
    }
}

/// <summary>
/// Provides a single named rule that checks an image element's value binding.
/// </summary>
sealed class BlobTypeRules : IBinder
{
    public override System.Collections.Generic.IEnumerable<(string, RuleCheck<Cyledex.Toolkit.Reporting.Model.IImageElement>)> GetRules()
    {
        yield return (ResourceStrings2.GetString(1197270689), new RuleCheck<Cyledex.Toolkit.Reporting.Model.IImageElement>(CheckBlobType));
    }

    /// <summary>
    /// Returns true, meaning no complaint, when there is no binding, when the formula result is
    /// erroneous, or when its type is null. It fails only for a known type that is not a blob type.
    /// </summary>
    private bool CheckBlobType(Cyledex.Toolkit.Reporting.Model.IImageElement bp, RuleArgs result)
    {
        if (bp.ValueBinding == null)
        {
            return true;
        }

        var powerFxResult = bp.ValueBinding.Result.AsPowerFx();
        if (powerFxResult.IsErroneous)
        {
            return true;
        }

        var type = powerFxResult.Type;
        if ((object)type != null && (!(type is Microsoft.PowerFx.Types.BlobType)))
        {
            // The message is built from resource fragments around the actual type name and the
            // blob type name, and it is published as an error before the rule returns false.
            result.Message = ResourceStrings2.GetString(1197261631) + Cyledex.Toolkit.PowerFx.FormulaTypeExtensions.GetName(type) + ResourceStrings2.GetString(1197261676) + Cyledex.Toolkit.PowerFx.FormulaTypeExtensions.GetName(Microsoft.PowerFx.Types.FormulaType.Blob) + ResourceStrings2.GetString(1197359088);
            result.PublishMessage(Cyledex.Toolkit.Reporting.Model.BrokenRuleSeverity.Error);
            return false;
        }

        return true;
    }
}

sealed class VectorRecord : BinaryRecord
{
    float offsetX;
    float offsetY;

    public VectorRecord(ref RecordBuffer record, float dx, float dy)
        : base(ref record)
    {
        SetOffsetX(dx);
        SetOffsetY(dy);
    }

    public override BinaryRecordKind.RecordType GetRecordType()
    {
        return BinaryRecordKind.RecordType.EmfPlusTranslateWorldTransform;
    }

    /// <summary>
    /// ComputeSize gives 8 bytes for the two 4-byte float offsets. The length of 20 adds another 12
    /// bytes on top of that data.
    /// </summary>
    public override uint GetLength()
    {
        return 20u;
    }

    public override uint ComputeSize()
    {
        return 8u;
    }

    public bool HasValidFlags()
    {
        return HasRecordFlag(GetRecordCode());
    }

    public float GetOffsetX()
    {
        return offsetX;
    }

    internal void SetOffsetX(float value)
    {
        offsetX = value;
    }

    public float GetOffsetY()
    {
        return offsetY;
    }

    internal void SetOffsetY(float value)
    {
        offsetY = value;
    }

    /// <summary>
    /// Checks bit 13 of the given flags value. HasValidFlags applies it to this record's own code.
    /// </summary>
    internal static bool HasRecordFlag(ushort flags)
    {
        return BitOps.IsBitSet(flags, 13);
    }

    public override string ToString()
    {
        // The format string from resources takes the X offset as argument 0 and the Y offset as
        // argument 1.
        return String.Format(ResourceStrings2.GetString(1197389909), GetOffsetX(), GetOffsetY());
    }
}
