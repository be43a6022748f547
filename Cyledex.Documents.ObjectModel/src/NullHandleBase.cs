/// <summary>
/// Element layout that only forwards its constructor arguments to the base and lays out nothing.
/// </summary>
internal sealed class NullHandleBase : ElementLayout
{
    public NullHandleBase(ElementLayout parent,
        LayoutNode node,
        BlockMarker marker,
        LayoutContext context) : base(parent, node, marker, context)
    {
    }

    public override LayoutResult DoLayout()
    {
        // Every call yields null instead of a LayoutResult.
        return null;
    }
}
