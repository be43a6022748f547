using System.Collections.Generic;
using Cyledex.Toolkit.Documents.Pagination;

internal interface CellContent
{
    IList<LayoutBox> GetItems();
}

internal delegate void ItemHandler(GridPoint point);

internal interface ProviderHost
{
    BreakScope GetContentKind();
    int GetIndex();
    CanvasContext GetBounds();
    ProviderHost GetParent();
    void Merge(Canvas target, Canvas source);
    Canvas Clip(Canvas canvas);
    Canvas Render(Canvas canvas, BreakScope scope);
}

internal interface ResultType
{
    ResultStyle GetStyle();
}

/// <summary>
/// Implementations must assign all four out values on every return path.
/// </summary>
internal interface IShapeEffect
{
    void GetEffectExtent(out double left, out double top, out double right, out double bottom);
}

internal interface ChartElement2
{
    Cyledex.Toolkit.Documents.Brush Fill { get; }
    Cyledex.Toolkit.Documents.Shapes.ShapeOutline Outline { get; }
}

internal interface ICellContainer
{
    CellAddress2 GetCellRange();
    CellAddress2 GetRowRange();
    FormulaContext GetRow();
    CellAddress GetSheet();
    ParentCollection GetMode();
    void SetMode(ParentCollection mode);
    void SetRowSpan(int first, int last);
    void SetColumnSpan(int first, int last);
}

/// <summary>
/// Combines PositionedItem and ICellContainer; GetRow2 sits alongside the inherited GetRow and
/// returns the same type.
/// </summary>
internal interface IExcelRowSource : PositionedItem, ICellContainer
{
    FormulaContext GetRow2();
    Cyledex.Toolkit.Reporting.Excel.Model.RepeatModeCode GetRepeatMode();
}

internal interface IFormatReader
{
    ParseResult CreateElement(BufferedStreamReader reader, ColorProfileHolder profile);
    FormatStyle CreateStyle(StyleDefinition definition);
}

/// <summary>
/// Mutable struct with public fields: a copy taken from a property or collection changes
/// independently, so write the whole value back after editing it.
/// </summary>
internal struct Margins
{
    public float Left;
    public float Top;
    public float Right;
    public float Bottom;
}
