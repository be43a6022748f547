/*
 * Summary field definition built on FieldElementDefinition, so the format string is loaded first.
 * It then adds an aggregate binding, an aggregate function read as an integer and a flag for null
 * values. AggregateBinding and AggregateFunction can be set only during loading.
 */
using System.Xml;

namespace Cyledex.Documents.Reporting.Model.Definitions;

[System.Runtime.InteropServices.ComVisible(true)]
public class SummaryFieldElementDefinition : FieldElementDefinition
{
	private BindingDefinition aggregateBinding;

	private AggregateFunction aggregateFunction;

	private bool ignoreNullValues;

	public BindingDefinition AggregateBinding => aggregateBinding;

	private void SetAggregateBinding(BindingDefinition value)
	{
		aggregateBinding = value;
	}

	public AggregateFunction AggregateFunction => aggregateFunction;

	private void SetAggregateFunction(AggregateFunction value)
	{
		aggregateFunction = value;
	}

	public bool IgnoreNullValues
	{
		get
		{
			return ignoreNullValues;
		}
		set
		{
			ignoreNullValues = value;
		}
	}

	internal override ElementType GetElementType()
	{
		return ElementType.SummaryField;
	}

	internal SummaryFieldElementDefinition(DocumentGenerator generator)
		: base(generator)
	{
	}

	protected override void OnDeserialize(System.Xml.XmlElement elementXElement)
	{
		base.OnDeserialize(elementXElement);
		// The aggregate binding is loaded from this same element with its own name argument, apart
		// from the entries in GetBindings.
		SetAggregateBinding(BindingDefinition.LoadFromXml(GetGenerator(), elementXElement, ResourceStrings.hwa(1626279872)));
		// A missing or non-integer function value makes int.Parse throw, so this attribute is
		// required.
		SetAggregateFunction((AggregateFunction)int.Parse(XmlValueReader.GetAttribute(elementXElement, ResourceStrings.hwa(1626279849))));
		IgnoreNullValues = XmlValueReader.BooleanAttribute(XmlValueReader.GetAttribute(elementXElement, ResourceStrings.hwa(1626279857)));
	}
}
