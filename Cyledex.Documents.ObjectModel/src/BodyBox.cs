/*
 * A LayoutNode whose kind is always ElementKind.Body; every constructor argument is passed
 * unchanged to the base constructor.
 */
using System.Collections.Generic;

internal sealed class BodyBox : LayoutNode
{
    internal BodyBox(LayoutDocument page, LinkedList<LayoutNode> parentBrick, LayoutNode prevPage, double x, double y, double width, double height, double extraWidth)
        : base(page, parentBrick, prevPage, ElementKind.Body, x, y, width, height, extraWidth)
    {
    }
}
