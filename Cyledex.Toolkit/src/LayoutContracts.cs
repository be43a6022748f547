/*
 * Declares layout contracts. A ProviderHost knows its BreakScope, index, bounds and parent
 * ProviderHost, adds child canvases, and hands out the next Canvas, either for itself or for a
 * given BreakScope. CellContent lists LayoutBox items, and the other interfaces report effect
 * extents, a fill and an outline, or a result style.
 */
using System.Collections.Generic;
using Cyledex.Toolkit.Documents.Pagination;

internal interface CellContent
{
    IList<LayoutBox> GetItems();
}

internal delegate void ItemHandler(ResultPoint point);

internal interface ProviderHost
{
    BreakScope GetKind();
    int GetIndex();
    CanvasContext GetBounds();
    ProviderHost GetParent();
    void AddChildCanvas(Canvas target, Canvas source);
    Canvas GetNextCanvas(Canvas canvas);
    Canvas GetNextCanvas(Canvas canvas, BreakScope scope);
}

internal interface ResultType
{
    ResultStyle GetStyle();
}

internal interface IShapeEffect
{
    void GetEffectExtent(out double left, out double top, out double right, out double bottom);
}

internal interface ChartElement2
{
    Cyledex.Toolkit.Documents.Brush Fill { get; }
    Cyledex.Toolkit.Documents.Shapes.ShapeOutline Outline { get; }
}

/// <summary>
/// Margins is a mutable struct, so each copy is independent: changing a field on a copy returned by
/// a property leaves the source unchanged.
/// </summary>
internal struct Margins
{
    public float Left;
    public float Top;
    public float Right;
    public float Bottom;
}
