// Moved out of DocumentConverter.BodyConverter.VmlShapes.cs (the older reader in Cyledex.Documents.ObjectModel, not in the build): the layout node of a
// table cell's or text box's content, which TableLayout lays cells out in.
using System.Collections.Generic;

/// <summary>
/// Represents the layout node of text box content.
/// </summary>
internal sealed class TextBoxElement : LayoutNode
{
    /// <summary>
    /// The width is passed through, and zero goes in the slot between width and height.
    /// </summary>
    internal TextBoxElement(LayoutDocument document, LinkedList<LayoutNode> nodes, LayoutNode previous, double left,
        double top, double width, double height) :
        base(document, nodes, previous, ElementKind.TextBoxContent, left, top, width, 0d, height) { }
}
