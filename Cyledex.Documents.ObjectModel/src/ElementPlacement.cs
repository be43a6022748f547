// Moved out of DocumentConverter.BodyConverter.VmlShapes.cs (the older reader in Cyledex.Documents.ObjectModel, not in the build): where an element was placed
// in a layout pass.
using Cyledex.Documents.ObjectModel;
// The render context is the context of the layout pass that placed the element.
using RenderContext = LayoutContext;

/// <summary>
/// Represents an element placed in a layout, with its context,
/// index, layout node and offset.
/// </summary>
internal sealed class ElementPlacement
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ElementPlacement"/> class.
    /// </summary>
    /// <param name="context">The render context.</param>
    /// <param name="target">The document element.</param>
    /// <param name="index">The element index.</param>
    /// <param name="parent">The layout node of the element.</param>
    /// <param name="offset">The offset of the element.</param>
    public ElementPlacement(RenderContext context, Element target, int index, LayoutNode parent, double offset)
    {
        // The constructor assigns fields through the setters, so any logic added to a setter also
        // runs here.
        SetContext(context);
        SetTarget(target);
        SetIndex(index);
        SetParent(parent);
        SetOffset(offset);
    }

    /// <summary>
    /// Gets the render context.
    /// </summary>
    public RenderContext GetContext()
    {
        return context;
    }
    /// <summary>
    /// Sets the render context.
    /// </summary>
    public void SetContext(RenderContext value)
    {
        context = value;
    }
    private RenderContext context;

    /// <summary>
    /// Gets the document element.
    /// </summary>
    public Element GetTarget()
    {
        return target;
    }
    /// <summary>
    /// Sets the document element.
    /// </summary>
    public void SetTarget(Element value)
    {
        target = value;
    }
    private Element target;

    /// <summary>
    /// Gets the element index.
    /// </summary>
    public int GetIndex()
    {
        return index;
    }
    /// <summary>
    /// Sets the element index.
    /// </summary>
    public void SetIndex(int value)
    {
        index = value;
    }
    private int index;

    /// <summary>
    /// Gets the layout node of the element.
    /// </summary>
    public LayoutNode GetParent()
    {
        return parent;
    }
    /// <summary>
    /// Sets the layout node of the element.
    /// </summary>
    public void SetParent(LayoutNode value)
    {
        parent = value;
    }
    private LayoutNode parent;

    /// <summary>
    /// Gets the offset of the element.
    /// </summary>
    public double GetOffset()
    {
        return offset;
    }
    /// <summary>
    /// Sets the offset of the element.
    /// </summary>
    public void SetOffset(double value)
    {
        offset = value;
    }
    private double offset;

    /// <summary>
    /// Returns a string representation of this instance.
    /// </summary>
    /// <returns>The string representation of this instance.</returns>
    public override string ToString()
    {
        // Formatting needs a non-null target and parent node.
        return string.Format(StringTable.azt(-527944055), GetTarget().GetType().Name, GetParent().GetPage().GetPageIndex(),
            GetParent().GetAncestor<SectionElement>().GetSectionIndex());
    }
}
