#pragma warning disable CA2000 // Dispose objects before losing scope
using System.Collections.Generic;
using Cyledex.Toolkit.Reporting.Model;

/// <summary>
/// Yields the model node of a text placeholder element.
/// </summary>
internal sealed class PlaceholderElementSource : ValidationRuleBase<ITextPlaceholderElement>
{
    /// <summary>
    /// Yields exactly one node per container, so a rule built on this source sees each container as
    /// one placeholder element.
    /// </summary>
    protected override IEnumerable<ModelNode<ITextPlaceholderElement>> EnumerateElements(ElementContainer container)
    {
        // Because this is an iterator, the conversion runs only when the sequence is enumerated,
        // and again on every enumeration. Any exception from the conversion surfaces at that
        // point, not when the method is called.
        yield return container.GetTextPlaceholderRules();
    }
}
