/*
 * Layout contracts: a canvas tree whose nodes report kind, depth, container and parent and can
 * merge, copy or create canvases for a scope, plus enums, insets, effect extents, fill-and-outline
 * placeables and text measurement.
 */
using System.Collections.Generic;
using Cyledex.Documents.ObjectModel.Pagination;

/// <summary>
/// GetParent returns another ICanvasLayout, so following parents climbs the nesting; MergeCanvas
/// takes the target first and the source second.
/// </summary>
internal interface ICanvasLayout
{
    CanvasKind GetKind();
    int GetDepth();
    LayoutContext GetContainer();
    ICanvasLayout GetParent();
    void MergeCanvas(LayoutNode target, LayoutNode source);
    LayoutNode CopyCanvas(LayoutNode canvas);
    LayoutNode CreateCanvasForScope(LayoutNode canvas, CanvasKind kind);
}

internal interface ContainerBox
{
    IList<ChildItem> GetItems();
}

internal enum CanvasKind
{
    Page = 0,
    Body = 1,
    HeaderFooter = 2,
    TextColumn = 3,
    TextBoxContent = 4,
    ChartContent = 5,
    TableCell = 6,
}

internal enum PageLayout
{
    SinglePage = 0,
    OneColumn = 1,
    TwoColumnLeft = 2,
    TwoColumnRight = 3,
    TwoPageLeft = 4,
    TwoPageRight = 5,
}

internal enum KeepMode
{
    FloatingObjectInitialPlacementInvalid = 0,
    FloatingObjectSecondPlacementInvalid = 1,
    KeepWithNextChain = 2,
    TextColumnsEqualization = 3,
}

/// <summary>
/// Names match the PDF catalog's PageMode values; UseNone is 0 and the default.
/// </summary>
internal enum PageModeOption
{
    UseNone = 0,
    UseOutlines = 1,
    UseThumbs = 2,
    FullScreen = 3,
    UseOC = 4,
    UseAttachments = 5,
}

internal enum TabKind
{
    NormalTab = 0,
    AbsolutePositionTab = 1,
}

internal struct RectangleInsets
{
    public float Left;
    public float Top;
    public float Right;
    public float Bottom;
}

/// <summary>
/// The four extents come back through out parameters, which C# requires an implementation to assign
/// before it returns.
/// </summary>
internal interface IEffect
{
    void GetEffectExtent(out double left, out double top, out double right, out double bottom);
}

internal interface IPlaceable
{
    Cyledex.Documents.ObjectModel.Brush Fill
    {
        get;
    }

    Cyledex.Documents.ObjectModel.Shapes.ShapeOutline Outline
    {
        get;
    }
}

internal interface ITextMeasurer
{
    double MeasureText(string text);
}

internal enum ChartKind
{
    Pie = 0,
}
