/*
 * Declares three layout contracts: a story that lists child items, an item that applies its width,
 * and a layout document.
 */
using System.Collections.Generic;

internal interface IPositionedStory
{
    IList<ChildItem> GetItems();
}

internal interface ILayoutItem
{
    void ApplyWidth();
}

/// <summary>
/// GetParent returns another LayoutDocument, so layout documents form a chain of parents.
/// </summary>
internal interface LayoutDocument
{
    ElementKind GetKind();
    LayoutDocument GetParent();
    LayoutNode ReplaceElement(LayoutNode first, LayoutNode second);
    LayoutNode Create(LayoutNode parent, LayoutNode previous, LayoutNode next);
    LayoutNode InsertElement(LayoutNode parent, LayoutNode previous, LayoutNode next);
}
