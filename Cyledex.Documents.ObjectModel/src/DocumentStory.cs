/*
 * Story that passes the nested block element filter to its base.
 */
using Cyledex.Documents.ObjectModel;

internal sealed class DocumentStory : Story
{
    public DocumentStory() : base(ElementFilters.NestedBlockTypes)
    {
    }
}
