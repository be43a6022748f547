/*
 * Lets a binding site take part in dependency tracking by wrapping the BindingSite given to the
 * constructor and listing the targets its value depends on. The first target is always the owning
 * model object, as a structural dependency. After it comes at most one more, chosen by the kind of
 * the binding's source and the type of the owner. GetResultProvider hands evaluation to the
 * binding itself.
 */
using System;
using System.Collections.Generic;
using Cyledex.Toolkit.Reporting.Model;

internal sealed class BindingSiteDependencies : ModelBindingBase, IBindingSiteOwner, IDependencySource
{
	public BindingSiteDependencies(BindingSite site) : base(site)
	{
	}

	public override BindingTarget CreateBindingReference()
	{
		return BindingTarget.ForBindingSite(GetBindingSite());
	}

	public BindingSite GetBindingSite()
	{
		// Casts the base class's owner back to BindingSite, so an owner of any other type throws
		// InvalidCastException.
		return (BindingSite)GetOwner();
	}

	public override BindingSiteKind GetSiteKind()
	{
		return BindingSiteKind.BindingSite;
	}

	public ModelObject GetModelObject()
	{
		return GetBindingSite().OwnerModelObject;
	}

	/// <summary>
	/// This is an iterator, so nothing runs until the caller enumerates it, and the exceptions in
	/// the switch are raised from MoveNext rather than from this call. The structural dependency is
	/// yielded even when the site has no binding.
	/// </summary>
	public override IEnumerable<BindingTarget> GetDependencyTargets()
	{
		yield return new BindingTarget(BindingSiteKind.StructuralDependency, GetBindingSite().OwnerModelObject);

		Binding binding = GetBindingSite().Binding;
		if (binding == null)
		{
			yield break;
		}

		// Each source kind needs a particular owner type. A mismatch throws instead of yielding
		// nothing, so a wrongly shaped model fails while its dependencies are enumerated.
		switch (binding.Source)
		{
			case DataSourceBindingSource dataSource:
				yield return BindingTarget.ForDataSourceName(dataSource.DataSourceName);
				break;
			// The data context comes from the parent of the nearest Element ancestor (or the owner
			// itself). A top-level element has no parent and adds no target, and an owner with no
			// Element ancestor at all throws.
			case DataContextBindingSource _:
				Element element = GetBindingSite().OwnerModelObject.GetAncestorOrSelf<Element>() ?? throw new Exception(ResourceStrings2.DecodeString(1197272312));
				if (element.ParentElement != null)
				{
					yield return BindingTarget.ForDataContext(element.ParentElement);
				}
				break;
			case AggregateByBindingSource _:
				SummaryFieldElement summaryField = GetBindingSite().OwnerModelObject as SummaryFieldElement;
				if (summaryField == null)
				{
					throw new Exception(ResourceStrings2.DecodeString(1197270160));
				}
				yield return BindingTarget.ForCollectionItem(summaryField);
				break;
			case GroupByKeyBindingSource _:
				GroupByKey groupByKey = GetBindingSite().OwnerModelObject as GroupByKey;
				if (groupByKey == null)
				{
					throw new Exception(ResourceStrings2.DecodeString(1197270236));
				}
				// The key must be attached to a parent before OwnerElement is read.
				if (groupByKey.ParentModelObject == null)
				{
					throw new Exception(ResourceStrings2.DecodeString(1197270019));
				}
				GroupElement groupElement = groupByKey.OwnerElement;
				yield return BindingTarget.ForCollectionItem(groupElement);
				break;
			case SortDescriptorBindingSource _:
				SortDescriptor sortDescriptor = GetBindingSite().OwnerModelObject as SortDescriptor;
				if (sortDescriptor == null)
				{
					throw new Exception(ResourceStrings2.DecodeString(1197270133));
				}
				// The descriptor's direct parent has to be a repeater; any other parent throws.
				RepeaterElement repeater = sortDescriptor.ParentModelObject as RepeaterElement;
				if (repeater == null)
				{
					throw new Exception(ResourceStrings2.DecodeString(1197270460));
				}
				yield return BindingTarget.ForDataContext(repeater);
				break;
			case CategoryBindingSource _:
				ChartElement chart = GetBindingSite().OwnerModelObject as ChartElement;
				if (chart == null)
				{
					throw new Exception(ResourceStrings2.DecodeString(1197270521));
				}
				// Category sources depend on the chart's value site and series sources on the
				// parent chart's category site, giving the chain series → category → value.
				yield return BindingTarget.ForBindingSite(chart.ValueBindingSite);
				break;
			case ChartSeriesBindingSource _:
				ChartSeries series = GetBindingSite().OwnerModelObject as ChartSeries;
				if (series == null)
				{
					throw new Exception(ResourceStrings2.DecodeString(1197270306));
				}
				if (series.ParentModelObject == null)
				{
					throw new Exception(ResourceStrings2.DecodeString(1197272126));
				}
				ChartElement parentChart = series.ParentChart;
				yield return BindingTarget.ForBindingSite(parentChart.CategoryBindingSite);
				break;
			// A binding whose Source is null adds nothing beyond the structural dependency. Any
			// other unknown source type throws, with its type name in the message.
			case null:
				break;
			default:
				throw new Exception(string.Format(ResourceStrings2.DecodeString(1197270361), binding.Source.GetType()));
		}
	}

	public ResultProvider GetResultProvider()
	{
		// Returns null when the site has no binding.
		return GetBindingSite().Binding?.CreateResultProvider();
	}
}
