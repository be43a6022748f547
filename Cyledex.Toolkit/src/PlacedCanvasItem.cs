/*
 * A canvas shape that carries an optional outline target. When its position is applied, it
 * prepares the target against the canvas and then copies its own X and Y onto it. Without a
 * target, applying the position changes nothing.
 */
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Pagination;

internal sealed class PlacedCanvasItem : CanvasShape
{
    private ShapeOutlineInfo target;

    public PlacedCanvasItem(ShapeContainer context, Canvas parent, double elementLeft, double left, double availableWidth,
        double margin, ShapeOutlineInfo layoutTarget)
        : base(context, parent, elementLeft, left, availableWidth, margin)
    {
        SetTarget(layoutTarget);
    }

    public ShapeOutlineInfo GetTarget()
    {
        return target;
    }

    private void SetTarget(ShapeOutlineInfo value)
    {
        target = value;
    }

    protected internal override void ApplyPosition()
    {
        // The result is discarded, but the cast still throws if the element is not a
        // ShapeContainer.
        _ = (ShapeContainer)GetElement();

        if (GetTarget() != null)
        {
            // Prepare is called before X and Y are assigned; keep this order when editing.
            GetTarget().Prepare(GetCanvas());
            GetTarget().X = GetX();
            GetTarget().Y = GetY();
        }
    }
}
