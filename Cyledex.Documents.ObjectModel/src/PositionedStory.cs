/*
 * Positioned story that holds a child item list and a Bounds object, and recomputes that Bounds in
 * place from the inner bounds, the margins and the parent container's outline. The item list is
 * null until SetItemList supplies it.
 */
using System.Collections.Generic;

internal sealed class PositionedStory : PositionedItem, IPositionedStory
{
    private List<ChildItem> _items;
    private Bounds _bounds;

    public PositionedStory(BlockMarker container, LayoutNode parent, double x, double y, double width, double height, Bounds bounds) : base(container, parent, x, y, width, height, true)
    {
        SetBounds(bounds);
    }

    public Bounds GetBounds()
    {
        return _bounds;
    }

    private void SetBounds(Bounds value)
    {
        _bounds = value;
    }

    public List<ChildItem> GetItemList()
    {
        return _items;
    }

    public void SetItemList(List<ChildItem> value)
    {
        _items = value;
    }

    protected internal override void UpdateBoundsWithOutline()
    {
        // The cast throws if the parent container is not a BlockMarker.
        BlockMarker outerParent = (BlockMarker)GetParentContainer();

        // This edits the stored Bounds in place, so every holder of that reference sees the new
        // size.
        GetBounds().SetWidth(GetInnerBounds().GetWidth() + GetHorizontalMargin());
        GetBounds().SetHeight(GetInnerBounds().GetHeight() + GetVerticalMargin());
        // For example, inner 100x50, margins 10 and 6, and outline width 2 give 112x58.
        if (outerParent.Outline != null)
        {
            Bounds vsb = GetBounds();
            vsb.SetWidth(vsb.GetWidth() + outerParent.Outline.Width.Points);

            Bounds isb = GetBounds();
            isb.SetHeight(isb.GetHeight() + outerParent.Outline.Width.Points);
        }
    }

    /// <summary>
    /// Returns the same list instance as GetItemList, typed as IList.
    /// </summary>
    public IList<ChildItem> GetItems()
    {
        return _items;
    }
}
