/*
 * Editable chart model, created either from a name alone or from a chart element. The element
 * constructor copies the optional category binding and wraps every series in a column model,
 * inside a collection owned by this model. GetSeries returns that same collection, not a copy, and
 * DisplayInfo falls back to a fixed text when there is no value binding.
 */
using System.Linq;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.DataObjects;

internal sealed class ChartModel : ValueBoundElement
{
	private BindingModel _categoryBinding;

	private readonly ModelDataObjectCollection<ChartColumnModel> _series;

	internal ChartModel(string name)
		: base(name)
	{
		_series = new ModelDataObjectCollection<ChartColumnModel>(this);
	}

	public ChartModel(ChartElement el)
		: base(el)
	{
		// With no category binding on the element, the property is left null.
		if (el.CategoryBinding != null)
		{
			CategoryBinding = new BindingModel(el.CategoryBinding);
		}
		_series = new ModelDataObjectCollection<ChartColumnModel>(this, el.SeriesList.Select((ChartSeries s) => new ChartColumnModel(s)));
	}

	public BindingModel CategoryBinding
	{
		get
		{
			return _categoryBinding;
		}
		set
		{
			SetPropertyValue(ref _categoryBinding, value);
		}
	}

	public ModelDataObjectCollection<ChartColumnModel> GetSeries()
	{
		return _series;
	}

	public override ElementDisplayInfo DisplayInfo
	{
		get
		{
			string text = ResourceStrings2.DecodeString(1197272016);
			string content = text + ResourceStrings2.DecodeString(1197269331) + (GetValueBinding()?.BindingScript ?? ResourceStrings2.DecodeString(1197392399)) + ResourceStrings2.DecodeString(1197406660);
			return new ElementDisplayInfo(text, content);
		}
	}
}
