internal sealed class BookmarkRangeProvider : ElementLayout {
    public BookmarkRangeProvider(ElementLayout parent, LayoutNode node, Cyledex.Documents.ObjectModel.Element element, LayoutContext context) : base(parent, node, element, context) {
    }
    public override LayoutResult CreateBookmarkRanges() {
        if ((object)GetElement() is Cyledex.Documents.ObjectModel.BookmarkStart || (object)GetElement() is Cyledex.Documents.ObjectModel.BookmarkEnd) {
            ChildItem item = new ElementAdapter(GetElement());
            item.SetOwner(GetOwner());
            item.SetOffset(0d);
            // The marker spans the owner's whole extent from offset zero.
            item.SetExtent(GetOwner().GetExtent());
            ChildItem[] items = new ChildItem[1];
            items[0] = item;
            return LayoutResult.FromItems(items);
        }
        // Any element other than a bookmark start or end yields an empty item list.
        return LayoutResult.FromItems(new ChildItem[0]);
    }
}
