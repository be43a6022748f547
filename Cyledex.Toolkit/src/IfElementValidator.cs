/*
 * For a container, yields one node, the one GetConditionalRules returns, as the conditional
 * elements the base validator checks.
 */
using Cyledex.Toolkit.Reporting.Model;
using System.Collections.Generic;

internal sealed class IfElementValidator : ValidationRuleBase<IConditionalElement>
{
    public IfElementValidator()
    {
    }

    protected override IEnumerable<ModelNode<IConditionalElement>> EnumerateElements(ElementContainer container)
    {
        yield return container.GetConditionalRules();
    }
}
