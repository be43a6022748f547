using System.Collections.Generic;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.DataSources.DotNetObject.SchemaDescription;

internal sealed class SummaryFieldWrapper : ModelBindingBase, IDependencySource, IBindingSiteOwner
{
    public SummaryFieldWrapper(SummaryFieldElement summaryFieldElement)
        : base(summaryFieldElement)
    {
    }

    public override BindingTarget GetResultValue() => BindingTarget.ForAggregateFunction(GetSummaryField());

    public SummaryFieldElement GetSummaryField() => (SummaryFieldElement) upd();

    public override BindingSiteKind GetProviderKind() => BindingSiteKind.AggregateFunctionResultProvider;

    public ModelObject GetModelObject() => GetSummaryField();

    public override IEnumerable<BindingTarget> __n42272b325d879d0caec8b533()
    {
        yield return BindingTarget.ForBindingSite(GetSummaryField().AggregateByBindingSite);
    }

    public ResultProvider GetResultProvider()
    {
        if (!GetSummaryField().IsAttachedToTemplate)
            return null;

        return GetSummaryField().AggregateFunctionResultProvider;
    }
}
