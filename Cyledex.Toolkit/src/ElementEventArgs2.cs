using System;
using Cyledex.Toolkit.Documents;

/// <summary>
/// Provides data about a changed element of a document.
/// </summary>
internal sealed class ElementEventArgs2 : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ElementEventArgs2"/> class.
    /// </summary>
    public ElementEventArgs2(ElementCollection collection, Element changedElement, int index)
    {
        // All three values are fixed here. The setters are private, so the event data cannot
        // change after it is raised.
        SetElements(collection);
        SetElement(changedElement);
        SetIndex(index);
    }

    /// <summary>
    /// Gets the collection that holds the changed element.
    /// </summary>
    public ElementCollection GetElements() => collection;

    private void SetElements(ElementCollection value) => collection = value;
    private ElementCollection collection;

    /// <summary>
    /// Gets the changed element of the document.
    /// </summary>
    public Element GetElement() => changedElement;

    private void SetElement(Element value) => changedElement = value;
    private Element changedElement;

    /// <summary>
    /// Gets the index in the collection associated with the <see cref="GetElement"/> element of the document.
    /// </summary>
    public int GetIndex() => index;

    private void SetIndex(int value) => index = value;
    private int index;
}
