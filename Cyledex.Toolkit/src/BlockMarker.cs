using System.Collections.Generic;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Shapes;

/// <summary>
/// A shape whose content is a DefaultStory stored under ContentProperty.
/// </summary>
internal sealed class BlockMarker : ShapeBase
{
    internal static readonly PropertyKey<DefaultStory> ContentProperty = new PropertyKey<DefaultStory>(o => new DefaultStory());

    /// <summary>
    /// Initializes a new instance of the <see cref="BlockMarker" /> class.
    /// </summary>
    public BlockMarker()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BlockMarker" /> class
    /// and adds all specified elements.
    /// </summary>
    /// <param name="elements">The elements.</param>
    public BlockMarker(params Element[] elements) : this((IEnumerable<Element>)elements)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BlockMarker" /> class
    /// and adds all specified elements.
    /// </summary>
    /// <param name="elements">The elements.</param>
    public BlockMarker(IEnumerable<Element> elements)
    {
        // A null sequence is ignored and leaves the content as it was. The elements are added in
        // the given order.
        if (elements != null)
        {
            Content.Elements.AddRange(elements);
        }
    }

    /// <summary>
    /// Gets the content held by this element.
    /// </summary>
    public DefaultStory Content
    {
        get => GetValue(ContentProperty);
        private set
        {
            SetValue(ContentProperty, value);
        }
    }
}
