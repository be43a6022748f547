/*
 * Positions a text box's laid-out content inside its shape on a canvas. ApplyPosition prepares the
 * layout, turns the shape's absolute bounds into canvas-relative ones, then offsets X and picks Y
 * from the vertical alignment. The fragments list is stored as given, and GetFragments and
 * GetItems return that same list.
 */
using System;
using System.Collections.Generic;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Shapes;
using Cyledex.Toolkit.Documents.Pagination;

internal sealed class TextBoxElement : CanvasShape, CellContent
{
    /// <summary>
    /// When this is null, ApplyPosition does nothing.
    /// </summary>
    private ShapeOutlineInfo _layout;
    private List<LayoutBox> _fragments;

    public TextBoxElement(Shape shape, Canvas canvas, double x, double y, double width, double height, ShapeOutlineInfo layout) :
        base(shape, canvas, x, y, width, height)
    {
        Initialize(layout);
    }

    public ShapeOutlineInfo GetLayout() { return _layout; }

    private void Initialize(ShapeOutlineInfo layout)
    {
        this._layout = layout;
    }

    public List<LayoutBox> GetFragments()
    {
        return _fragments;
    }

    public void SetFragments(List<LayoutBox> fragments)
    {
        _fragments = fragments;
    }

    /// <summary>
    /// Layouts the internal content.
    /// </summary>
    protected internal override void ApplyPosition()
    {
        Cyledex.Toolkit.Documents.Shapes.Shape shape = (Shape)(object)GetElement();
        if (GetLayout() != null)
        {
            // Prepare runs before ContentHeight is read for the alignment checks below.
            GetLayout().Prepare(GetCanvas());
            double x, y;

            // A missing padding or margin counts as None, so it adds no offset.
            if (!shape.Content.TryGetValue3<Cyledex.Toolkit.Documents.Padding>(TextBoxContent.PaddingProperty,
                    out Cyledex.Toolkit.Documents.Padding padding)) padding = Cyledex.Toolkit.Documents.Padding.None;
            if (!shape.Content.TryGetValue3<Cyledex.Toolkit.Documents.Margin>(TextBoxContent.MarginProperty,
                    out Cyledex.Toolkit.Documents.Margin margin)) margin = Cyledex.Toolkit.Documents.Margin.None;

            BoxGeometry bounds = GetPosition();
            // Subtracting the canvas's absolute origin makes the layout position relative to the
            // canvas.
            x = bounds.Left() - GetCanvas().AbsoluteX;
            y = bounds.Top() - GetCanvas().AbsoluteY;
            double height;
            height = bounds.Height();

            GetLayout().X = x + margin.Left.Points + padding.Left.Points + shape.GetOutlineMargin().Left.Points;
            // If the space left inside margin and padding is smaller than the content, the content
            // is top-aligned. For example, height 100, margins 10+10 and padding 5+5 leave 70, so
            // content of height 80 goes to the top.
            bool forceTopYAlignent = (height - margin.Top.Points - margin.Bottom.Points - padding.Top.Points -
                                      padding.Bottom.Points) < GetLayout().ContentHeight;

            // With height 100, margins 10/10, padding 5/5 and content 40, Center gives y + 70/2 −
            // 20 + 5 + 10 = y + 30. Any other alignment value throws.
            if (shape.Content.VerticalAlignment == TextBoxContentVerticalAlignment.Top || forceTopYAlignent)
                GetLayout().Y = y + margin.Top.Points + padding.Top.Points + shape.GetOutlineMargin().Top.Points;
            else if (shape.Content.VerticalAlignment == TextBoxContentVerticalAlignment.Center)
                GetLayout().Y = y + ((height - margin.Top.Points - margin.Bottom.Points) - padding.Top.Points -
                                     padding.Bottom.Points) / 2 - GetLayout().ContentHeight / 2 + padding.Top.Points +
                                 margin.Top.Points;
            else if (shape.Content.VerticalAlignment == TextBoxContentVerticalAlignment.Bottom)
                GetLayout().Y = y + height - (margin.Bottom.Points + padding.Bottom.Points) -
                                (shape.GetOutlineMargin().Bottom.Points + GetLayout().ContentHeight);
            else
                throw new Exception(String.Format(ResourceStrings2.DecodeString(1197448633), shape.Content));
        }
    }

    /// <summary>
    ///     Gets all child elements.
    /// </summary>
    /// <returns>The list of child elements.</returns>
    public IList<LayoutBox> GetItems()
    {
        return _fragments;
    }
}
