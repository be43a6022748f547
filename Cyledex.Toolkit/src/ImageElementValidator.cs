using Cyledex.Toolkit.Reporting.Model;
using System.Collections.Generic;

internal sealed class ImageElementValidator :
    ValidationRuleBase<IImageElement>
{
    ///<summary>
    ///Initializes a new instance of <c>ImageElementValidator</c> class.
    ///</summary>
    public ImageElementValidator()
    { }

    /// <summary>
    /// Yields only the container's settings node, so this rule checks exactly one element per
    /// container.
    /// </summary>
    protected override IEnumerable<ModelNode<IImageElement>> EnumerateElements(ElementContainer container)
    {
        yield return container.GetImageRules();
    }
}
