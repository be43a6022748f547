/*
 * Editable model of a summary field. The element constructor copies the optional aggregate-by
 * binding, the aggregate function, the null-handling flag and the formatting info, and derives a
 * result type from the element's aggregate function result. Every setter routes through the base
 * SetPropertyValue, including the ones the constructor calls.
 */
using Cyledex;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.PowerFx;
using Cyledex.Toolkit.Reporting.Model.XPath;

internal sealed class SummaryFieldModel : ValueBoundElement
{
	private BindingModel _aggregateByBinding;

	private AggregateFunction _aggregateFunction;

	private bool _ignoreNullValues;

	private ResultType _type;

	private IFormattingInfo _formattingInfo;

	/// <summary>
	/// The name-only constructor leaves every field at its default: no binding, the enum's default
	/// function, false, and null type and formatting.
	/// </summary>
	internal SummaryFieldModel(string name)
		: base(name)
	{
	}

	public SummaryFieldModel(SummaryFieldElement summaryField)
		: base(summaryField)
	{
		// Without an element binding, the aggregate-by binding stays null.
		if (summaryField.AggregateByBinding != null)
		{
			SetAggregateBy(new BindingModel(summaryField.AggregateByBinding));
		}
		SetAggregateFunction(summaryField.AggregateFunction);
		SetIgnoreNullValues(summaryField.IgnoreNullValues);
		Result result = summaryField.AggregateFunctionResultProvider.Result;
		PowerFxResult pAsIs;
		XPathResult xPathResult;
		// PowerFx results map their Type through PowerFxResultType; XPath results map their
		// coercion target type, or give null when there is none; any other result kind throws
		// ValueOfUnsupportedTypeException.
		ResultType type = (pAsIs = result as PowerFxResult) != null ? PowerFxResultType.Get(pAsIs.Type) : ((!((xPathResult = result as XPathResult) != null)) ? throw new ValueOfUnsupportedTypeException(summaryField.AggregateFunctionResultProvider.Result) : ((xPathResult.TypeCoercionTargetType == null) ? null : XPathResultType2.Of(xPathResult.TypeCoercionTargetType)));
		SetResultType(type);
		SetFormattingInfo(summaryField.FormattingInfo);
	}

	public BindingModel GetAggregateBy()
	{
		return _aggregateByBinding;
	}

	public void SetAggregateBy(BindingModel value)
	{
		SetPropertyValue(ref _aggregateByBinding, value);
	}

	public AggregateFunction GetAggregateFunction()
	{
		return _aggregateFunction;
	}

	public void SetAggregateFunction(AggregateFunction value)
	{
		SetPropertyValue(ref _aggregateFunction, value);
	}

	public bool GetIgnoreNullValues()
	{
		return _ignoreNullValues;
	}

	public void SetIgnoreNullValues(bool value)
	{
		SetPropertyValue(ref _ignoreNullValues, value);
	}

	public ResultType GetResultType()
	{
		return _type;
	}

	public void SetResultType(ResultType value)
	{
		SetPropertyValue(ref _type, value);
	}

	public IFormattingInfo GetFormattingInfo()
	{
		return _formattingInfo;
	}

	public void SetFormattingInfo(IFormattingInfo value)
	{
		SetPropertyValue(ref _formattingInfo, value);
	}

	public override ElementDisplayInfo DisplayInfo
	{
		get
		{
			string text = ResourceStrings2.DecodeString(1197271368);
			string content = text + ResourceStrings2.DecodeString(1197269331) + (GetValueBinding()?.BindingScript ?? ResourceStrings2.DecodeString(1197392399)) + ResourceStrings2.DecodeString(1197406660);
			return new ElementDisplayInfo(text, content);
		}
	}
}
