using System.Collections.Generic;
using System.Collections;

using Cyledex.Toolkit.Reporting.Model;

/// <summary>
/// This class represents an internal item for hyperlink element.
/// </summary>
internal sealed class HyperlinkContextProvider : ElementWrapper2
{
    /// <summary>
    /// Initializes a new instance of the <see cref="HyperlinkContextProvider"/> class.
    /// </summary>
    /// <param name="hyperlinkElement">The hyperlink element.</param>
    public HyperlinkContextProvider(HyperlinkElement hyperlinkElement)
        : base(hyperlinkElement)
    {
    }

    /// <summary>
    /// Return hyper link element;
    /// </summary>
    public HyperlinkElement GetHyperlink()
    {
        return (HyperlinkElement)GetElement();
    }

    /// <summary>
    /// Return binding targets.
    /// </summary>
    public override IEnumerable<BindingTarget> GetDependencyTargets()
    {
        // The hyperlink itself is always the first target. A data-context target follows only when
        // some ancestor produces a data context.
        yield return BindingTarget.ForStructural(GetHyperlink());
        IDataContextProducingElement ce = GetHyperlink().GetAncestor<IDataContextProducingElement>();
        if (ce != null)
        {
            // The ancestor must also be a CompositeElement, or this cast throws
            // InvalidCastException.
            yield return BindingTarget.ForDataContext((CompositeElement)ce);
        }
    }
}
