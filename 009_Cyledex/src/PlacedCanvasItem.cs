using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Pagination;

/// <summary>
/// Canvas shape that copies its computed placement onto an optional layout target.
/// </summary>
internal sealed class PlacedCanvasItem : CanvasShape
{
    private LayoutTarget target;

    public PlacedCanvasItem(ShapeContainer context, Canvas parent, double elementLeft, double left, double availableWidth,
        double margin, LayoutTarget layoutTarget)
        : base(context, parent, elementLeft, left, availableWidth, margin)
    {
        SetTarget(layoutTarget);
    }

    public LayoutTarget GetTarget()
    {
        return target;
    }

    private void SetTarget(LayoutTarget value)
    {
        target = value;
    }

    /// <summary>
    /// With no target the position is computed but not applied anywhere.
    /// </summary>
    protected internal override void ApplyPosition()
    {
        _ = (ShapeContainer)mqr();

        if (GetTarget() != null)
        {
            // jiv is called before X and Y are assigned; keep this order when editing.
            GetTarget().jiv(mqt());
            GetTarget().X = mqv();
            GetTarget().Y = mqx();
        }
    }
}
