/*
 * Represents one chart series. It holds a display name and an optional binding, and raises a
 * property-changed notification when either one actually changes. The internal constructor
 * rebuilds a series from a data object: the header becomes Name, and a non-null binding is wrapped
 * in a new Binding. The owning chart is reached through the parent model object, and the binding
 * site is created the first time it is needed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Cyledex.Toolkit.Reporting.Model.DataObjects;

namespace Cyledex.Toolkit.Reporting.Model;

/// <include file="ModelDoc/ChartSeries.xml" path="docs/doc-members/member[@name='Class:ChartSeries']/*" />
[ComVisible(true)]
public class ChartSeries : ModelObject
{
	/// <summary>The ChartSeriesCollection this object is in (null when it is in none).</summary>
	public new ChartSeriesCollection OwnerCollection => (ChartSeriesCollection)base.OwnerCollection;

	private string name;
	private Binding binding;

	private BindingSite bindingSite;

	///<include file="ModelDoc/ChartSeries.xml" path='docs/doc-members/member[@name="Constructor:ChartSeries()"]/*'/>
	public ChartSeries()
	{
	}

	internal ChartSeries(ChartColumnModel chartSeriesDO) : base(chartSeriesDO)
	{
		// This goes through the setter, so a non-null header also raises a Name notification.
		Name = chartSeriesDO.Header;

		if (chartSeriesDO.Binding != null)
			Binding = new Binding(chartSeriesDO.Binding);
	}

	/// <summary>
	/// With no parent this throws instead of returning null, so callers can count on a chart.
	/// </summary>
	internal ChartElement ParentChart =>
		(ChartElement) ParentModelObject ?? throw new Exception($"{GetType()} cannot be orphaned");

	///<include file="ModelDoc/ChartSeries.xml" path='docs/doc-members/member[@name="Property:Name"]/*'/>
	public string Name
	{
		get => name;
		set
		{
			// An equal string skips both the assignment and the notification.
			if (name == value)
				return;
			name = value;
			OnPropertyChanged(nameof(Name));
		}
	}

	///<include file="ModelDoc/ChartSeries.xml" path='docs/doc-members/member[@name="Property:Binding"]/*'/>
	public Binding Binding
	{
		get => binding;
		// The field is passed by reference to Binding.SetBinding, together with this series' site;
		// the callback it gets raises the Binding notification.
		set => Binding.SetBinding(BindingSite, nameof(Binding), ref binding, value,
			(_, _) => OnPropertyChanged(nameof(Binding)));
	}

	/// <summary>
	/// Created on first access and reused afterwards.
	/// </summary>
	internal BindingSite BindingSite => bindingSite ??= new BindingSite(this, BindingSiteKind2.ChartSeriesBinding);

	/// <summary>
	/// Adds one series-specific validator after all the inherited ones.
	/// </summary>
	private protected override IEnumerable<IValidator> GetValidators()
	{
		foreach (var validator in base.GetValidators())
			yield return validator;
		yield return new ChartSeriesCollection2();
	}

	/// <include file="ModelDoc/ChartSeries.xml" path='docs/doc-members/member[@name="Method:ToString()"]/*' />
	public override string ToString() => Binding?.Source != null ? Binding.Script ?? string.Empty : $"({GetType()})";
}
