/*
 * Binds a SummaryFieldElement into the model. It names the element as an aggregate-function
 * binding target, depends on the element's aggregate-by binding site, and exposes its result
 * provider.
 */
using System.Collections.Generic;
using Cyledex.Toolkit.Reporting.Model;

internal sealed class SummaryFieldWrapper : ModelBindingBase, IDependencySource, IBindingSiteOwner
{
    public SummaryFieldWrapper(SummaryFieldElement summaryFieldElement)
        : base(summaryFieldElement)
    {
    }

    public override BindingTarget CreateBindingReference() => BindingTarget.ForAggregateFunction(GetSummaryField());

    public SummaryFieldElement GetSummaryField() => (SummaryFieldElement) GetOwner();

    public override BindingSiteKind GetSiteKind() => BindingSiteKind.AggregateFunctionResultProvider;

    public ModelObject GetModelObject() => GetSummaryField();

    public override IEnumerable<BindingTarget> GetDependencyTargets()
    {
        yield return BindingTarget.ForBindingSite(GetSummaryField().AggregateByBindingSite);
    }

    public ResultProvider GetResultProvider()
    {
        // Returns null while the field is not attached to a template, so callers must handle a
        // missing provider.
        if (!GetSummaryField().IsAttachedToTemplate)
            return null;

        return GetSummaryField().AggregateFunctionResultProvider;
    }
}
