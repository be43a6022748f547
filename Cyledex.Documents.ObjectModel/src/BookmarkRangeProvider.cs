/// <summary>
/// Lays out a bookmark start or end element as one child item placed at the left edge of its area
/// and spanning the area's width. Any other element yields a successful result with no items.
/// </summary>
internal sealed class BookmarkRangeProvider : ElementLayout {
    public BookmarkRangeProvider(ElementLayout parent, LayoutNode node, Cyledex.Documents.ObjectModel.Element element, LayoutContext context) : base(parent, node, element, context) {
    }
    public override LayoutResult DoLayout() {
        if ((object)GetElement() is Cyledex.Documents.ObjectModel.BookmarkStart || (object)GetElement() is Cyledex.Documents.ObjectModel.BookmarkEnd) {
            ChildItem item = new ElementAdapter(GetElement());
            // A null area is passed on as is, and the extent below then falls back to zero.
            item.SetArea(GetArea());
            item.SetOffsetX(0d);
            // The marker spans the area's whole width from offset zero.
            item.SetHorizontalExtent(GetArea() != null ? GetArea().GetWidth() : 0d);
            ChildItem[] items = new ChildItem[1];
            items[0] = item;
            return LayoutResult.CreateSuccessful(items);
        }
        // A non-bookmark element still succeeds but contributes nothing to layout.
        return LayoutResult.CreateSuccessful(new ChildItem[0]);
    }
}
