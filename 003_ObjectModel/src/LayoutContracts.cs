using System.Collections.Generic;

internal interface IPositionedStory
{
    IList<ChildItem> GetChildren();
}

internal interface ILayoutItem
{
    void Refresh();
}

internal interface LayoutDocument
{
    /// <summary>
    /// Each layout document reports its own kind and its parent, so callers can walk up through
    /// nested contexts.
    /// </summary>
    ElementKind GetKind();
    LayoutDocument GetParent();
    void Swap(LayoutNode first, LayoutNode second);
    LayoutNode CloneNode(LayoutNode node);
    LayoutNode InsertChild(LayoutNode node, ElementKind kind);
}
