/*
 * Holds the layout state of one table cell during pagination: its row and column position and
 * spans, the table and cell formats, borders, a continuation flag, height bounds and the boxes
 * laid out inside it. The constructor fixes most of this, and only the height bounds and the child
 * list can be set afterwards. The running vertical position is not stored here; it is read live
 * from the CellCanvas cursor.
 */
using Cyledex.Toolkit.Documents.Pagination;
using Cyledex.Toolkit.Documents.Tables;
using System.Collections.Generic;

internal sealed class TableCellLayout : LayoutBox, CellContent
{
    private int rowIndex;
    private int columnIndex;
    private int columnSpan;
    private int rowSpan;
    private CellCanvas layoutCursor;
    private TableFormat tableFormat;
    private TableCellFormat cellFormat;
    private BorderedElement borders;
    private bool isContinuation;
    /// <summary>
    /// Both height bounds stay 0 until a setter is called.
    /// </summary>
    private double minHeight;
    private double maxHeight;
    /// <summary>
    /// Null until SetChildren is called.
    /// </summary>
    private List<LayoutBox> children;

    public TableCellLayout(TableCell tableCell, Canvas canvas, double x, double y, double pageWidth, int rowIndex, int columnIndex, int columnSpan,
        int rowSpan, CellCanvas layoutCursor, TableFormat tableFormat, TableCellFormat cellFormat, BorderedElement borders, bool isContinuation)
        : base(tableCell, canvas, x, y, pageWidth, 0)
    {
        SetRowIndex(rowIndex);
        SetColumnIndex(columnIndex);
        SetColumnSpan(columnSpan);
        SetRowSpan(rowSpan);
        SetLayoutCursor(layoutCursor);
        SetTableFormat(tableFormat);
        SetCellFormat(cellFormat);
        SetBorders(borders);
        SetIsContinuation(isContinuation);
    }

    public TableCell GetTableCell()
    {
        return (TableCell)GetElement();
    }

    public int GetRowIndex()
    {
        return rowIndex;
    }

    private void SetRowIndex(int value)
    {
        rowIndex = value;
    }

    public int GetColumnIndex()
    {
        return columnIndex;
    }

    private void SetColumnIndex(int value)
    {
        columnIndex = value;
    }

    public int GetColumnSpan()
    {
        return columnSpan;
    }

    private void SetColumnSpan(int value)
    {
        columnSpan = value;
    }

    public int GetRowSpan()
    {
        return rowSpan;
    }

    private void SetRowSpan(int value)
    {
        rowSpan = value;
    }

    public CellCanvas GetLayoutCursor()
    {
        return layoutCursor;
    }

    private void SetLayoutCursor(CellCanvas value)
    {
        layoutCursor = value;
    }

    /// <summary>
    /// Needs a non-null layout cursor, whereas ToString handles a null one.
    /// </summary>
    public double GetRunningY()
    {
        return GetLayoutCursor().RunningY;
    }

    public TableFormat GetTableFormat()
    {
        return tableFormat;
    }

    private void SetTableFormat(TableFormat value)
    {
        tableFormat = value;
    }

    public TableCellFormat GetCellFormat()
    {
        return cellFormat;
    }

    private void SetCellFormat(TableCellFormat value)
    {
        cellFormat = value;
    }

    public BorderedElement GetBorders()
    {
        return borders;
    }

    private void SetBorders(BorderedElement value)
    {
        borders = value;
    }

    public bool IsContinuation()
    {
        return isContinuation;
    }

    private void SetIsContinuation(bool value)
    {
        isContinuation = value;
    }

    public double GetMinHeight()
    {
        return minHeight;
    }

    public void SetMinHeight(double value)
    {
        minHeight = value;
    }

    public double GetMaxHeight()
    {
        return maxHeight;
    }

    public void SetMaxHeight(double value)
    {
        maxHeight = value;
    }

    public List<LayoutBox> GetChildren()
    {
        return children;
    }

    public void SetChildren(List<LayoutBox> value)
    {
        children = value;
    }

    /// <summary>
    /// Returns the same list instance as GetChildren, typed as IList, and is null until SetChildren
    /// is called.
    /// </summary>
    public IList<LayoutBox> GetItems()
    {
        return children;
    }

    public override string ToString()
    {
        return "TableCellPaginationCell: " + (GetLayoutCursor() != null ? GetLayoutCursor().ToString() : string.Empty);
    }
}
