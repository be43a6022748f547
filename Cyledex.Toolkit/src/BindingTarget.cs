/*
 * Pairs a binding-site kind with the object that supplies it, and checks when it is built that the
 * object's runtime type fits the kind. The static factories each pass one fixed kind along with
 * their parameter, and GetKind and GetValue read the pair back. Equality and hashing combine both
 * parts, so the same object under two kinds counts as two distinct targets, for example as
 * dictionary or set keys.
 */
using System;
using Model = Cyledex.Toolkit.Reporting.Model;

internal readonly struct BindingTarget
{
	private readonly object value;
	private readonly BindingSiteKind kind;

	public BindingTarget(BindingSiteKind kind, object obj)
	{
		// The null check keeps value non-null for every instance built through this constructor,
		// which the type check below and Equals, GetHashCode and ToString rely on when they call
		// members on it.
		if (obj == null)
		{
			throw new ArgumentNullException("obj");
		}
		this.value = obj;
		this.kind = kind;
		// Each case returns early when the value has an accepted runtime type. A mismatch breaks
		// out, and a kind with no case falls through; both reach the throw at the end. For
		// example, kind Variable with a boxed int breaks and throws "Kind object 'Int32' is
		// invalid for provider 'Variable'".
		switch (this.GetKind())
		{
			case BindingSiteKind.BindingSite:
				if (this.GetValue() is Model.BindingSite)
				{
					return;
				}
				break;
			case BindingSiteKind.VirtualBindingResultProvider:
				if (this.GetValue() is Model.VirtualBinding)
				{
					return;
				}
				break;
			case BindingSiteKind.CollectionInputElementCollectionItemProvider:
				if (this.GetValue() is CollectionInputElement)
				{
					return;
				}
				break;
			case BindingSiteKind.AggregateFunctionResultProvider:
				if (this.GetValue() is Model.SummaryFieldElement)
				{
					return;
				}
				break;
			case BindingSiteKind.DataContextProvider:
				// Only these five element types are accepted, so a CompositeElement of any other
				// type passed through ForDataContext fails here and throws.
				if (this.GetValue() is Model.ListElement || this.GetValue() is Model.GroupElement || this.GetValue() is Model.IfElement || this.GetValue() is Model.HyperlinkElement || this.GetValue() is Model.ContextElement)
				{
					return;
				}
				break;
			case BindingSiteKind.DataSourceResultProvider:
				if (this.GetValue() is Model.DataSource)
				{
					return;
				}
				break;
			case BindingSiteKind.DataSourceName:
				// DataSourceName and Variable both hold strings, so only the kind tells them
				// apart, and equal strings under the two kinds are unequal targets.
				if (this.GetValue() is string)
				{
					return;
				}
				break;
			case BindingSiteKind.StructuralDependency:
				if (this.GetValue() is Model.ModelObject)
				{
					return;
				}
				break;
			case BindingSiteKind.Variable:
				if (this.GetValue() is string)
				{
					return;
				}
				break;
			case BindingSiteKind.GroupByKey:
				if (this.GetValue() is Model.GroupByKey)
				{
					return;
				}
				break;
			case BindingSiteKind.ChartSeries:
				if (this.GetValue() is Model.ChartSeries)
				{
					return;
				}
				break;
		}
		throw new Exception(string.Format("{0} object '{1}' is invalid for {2} '{3}'", "Kind", this.GetValue().GetType().Name, "provider", this.GetKind()));
	}

	public static BindingTarget ForStructural(Model.ModelObject obj)
	{
		return new BindingTarget(BindingSiteKind.StructuralDependency, obj);
	}

	public static BindingTarget ForVariable(string subKind)
	{
		return new BindingTarget(BindingSiteKind.Variable, subKind);
	}

	public static BindingTarget ForChartSeries(Model.ChartSeries series)
	{
		return new BindingTarget(BindingSiteKind.ChartSeries, series);
	}

	public static BindingTarget ForAggregateFunction(Model.SummaryFieldElement field)
	{
		return new BindingTarget(BindingSiteKind.AggregateFunctionResultProvider, field);
	}

	public static BindingTarget ForDataSource(Model.DataSource source)
	{
		return new BindingTarget(BindingSiteKind.DataSourceResultProvider, source);
	}

	public static BindingTarget ForDataSourceName(string dataSourceName)
	{
		return new BindingTarget(BindingSiteKind.DataSourceName, dataSourceName);
	}

	public static BindingTarget ForDataContext(Model.CompositeElement context)
	{
		return new BindingTarget(BindingSiteKind.DataContextProvider, context);
	}

	public static BindingTarget ForBindingSite(Model.BindingSite site)
	{
		return new BindingTarget(BindingSiteKind.BindingSite, site);
	}

	public static BindingTarget ForVirtualBinding(Model.VirtualBinding binding)
	{
		return new BindingTarget(BindingSiteKind.VirtualBindingResultProvider, binding);
	}

	public static BindingTarget ForCollectionItem(CollectionInputElement element)
	{
		return new BindingTarget(BindingSiteKind.CollectionInputElementCollectionItemProvider, element);
	}

	public static BindingTarget ForGroupByKey(Model.GroupByKey key)
	{
		return new BindingTarget(BindingSiteKind.GroupByKey, key);
	}

	public object GetValue()
	{
		return this.value;
	}

	public BindingSiteKind GetKind()
	{
		return this.kind;
	}

	public override bool Equals(object obj)
	{
		if (obj is BindingTarget)
		{
			BindingTarget other = (BindingTarget)obj;
			// Both the kind and the value must match, and the value is compared with its own
			// Equals, so two distinct objects are the same target only if their type defines them
			// as equal.
			return this.GetKind().Equals(other.GetKind()) && this.GetValue().Equals(other.GetValue());
		}
		return false;
	}

	public override int GetHashCode()
	{
		// Equal targets have equal kinds and equal values, so their hashes sum to the same number,
		// which keeps this consistent with Equals.
		return this.GetKind().GetHashCode() + this.GetValue().GetHashCode();
	}

	public override string ToString()
	{
		return string.Format("[{0}: {1}]", this.GetKind(), this.GetValue());
	}
}
