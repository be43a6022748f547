/*
 * Layout box for one table cell, starting at height 0, that records the cell's grid position and
 * spans, preferred width, table and cell formats, layout context and a continuation flag, all
 * fixed at construction. The left and right margins and the child layouts are the only parts set
 * afterward, through public setters; until then the margins are 0 and the children are null.
 */
using System.Collections.Generic;
using System.Text;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Tables;

internal sealed class TableCellBox : ParentableLayout, IChildLayoutProvider
{
    #region fields

    private int rowIndex;

    private int columnIndex;

    private int rowSpan;

    private int colSpan;

    private CellWidth preferredWidth;

    private TableFormat tableFormat;

    private TableCellFormat cellFormat;

    private LayoutContext cellLayout;

    private bool isContinuation;

    private double leftMargin;

    private double rightMargin;

    private List<ParentableLayout> children;

    #endregion fields

    #region constructors
    /// <summary>
    /// Indices and spans are stored as given, with no range or consistency checks.
    /// </summary>
    public TableCellBox(TableCell cell, ILineParent parent, double x, double y, double width, int rowIndex, int columnIndex,
        int rowSpan, int colSpan, CellWidth preferredWidth, TableFormat tableFormat, TableCellFormat cellFormat,
        LayoutContext layout, bool isContinuation)
        : base(cell, parent, x, y, width, 0)
    {
        SetRowIndex(rowIndex);
        SetColumnIndex(columnIndex);
        SetRowSpan(rowSpan);
        SetColumnSpan(colSpan);
        SetPreferredWidth(preferredWidth);
        SetTableFormat(tableFormat);
        SetCellFormat(cellFormat);
        SetCellLayout(layout);
        SetContinuation(isContinuation);
    }
    #endregion constructors

    #region methods

    /// <summary>
    /// The constructor passes its TableCell to the base as the element, which is what this cast
    /// reads back.
    /// </summary>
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

    public int GetRowSpan()
    {
        return rowSpan;
    }

    private void SetRowSpan(int value)
    {
        rowSpan = value;
    }

    public int GetColumnSpan()
    {
        return colSpan;
    }

    private void SetColumnSpan(int value)
    {
        colSpan = value;
    }

    public CellWidth GetPreferredWidth()
    {
        return preferredWidth;
    }

    private void SetPreferredWidth(CellWidth value)
    {
        preferredWidth = value;
    }

    /// <summary>
    /// Needs a non-null preferred width, unlike ToString, which checks for null.
    /// </summary>
    public double GetPreferredWidthPoints()
    {
        return GetPreferredWidth().ToPoints();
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

    public LayoutContext GetCellLayout()
    {
        return cellLayout;
    }

    private void SetCellLayout(LayoutContext value)
    {
        cellLayout = value;
    }

    public bool IsContinuation()
    {
        return isContinuation;
    }

    private void SetContinuation(bool value)
    {
        isContinuation = value;
    }

    public double GetLeftMargin()
    {
        return leftMargin;
    }

    /// <summary>
    /// The margins are plain stored values; nothing here validates them or changes the width.
    /// </summary>
    public void SetLeftMargin(double value)
    {
        leftMargin = value;
    }

    public double GetRightMargin()
    {
        return rightMargin;
    }

    public void SetRightMargin(double value)
    {
        rightMargin = value;
    }

    /// <summary>
    /// GetChildren and GetChildLayouts return the same list instance.
    /// </summary>
    public List<ParentableLayout> GetChildren()
    {
        return children;
    }

    public void SetChildren(List<ParentableLayout> value)
    {
        children = value;
    }

    /// <summary>
    /// Returns the stored list itself, not a copy, and it is null before SetChildren runs;
    /// ParagraphBox, by contrast, returns a fresh list.
    /// </summary>
    public IList<ParentableLayout> GetChildLayouts()
    {
        return children;
    }

    public override string ToString()
    {
        // Appends the preferred width's text to a looked-up prefix, or nothing when no preferred
        // width is set.
        return NameLookup.GetString(168510429) + (GetPreferredWidth() != null ? GetPreferredWidth().ToString() : string.Empty);
    }

    #endregion methods
}
