/*
 * Extends the list definition with group-by bindings. After the list part is loaded, an element
 * that is not Unbound gets a new list filled by BindingDefinition.LoadList; for an Unbound element
 * GroupByBindings stays null, so callers must check Unbound or null first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Cyledex.Documents.Reporting.Model.Definitions;

[System.Runtime.InteropServices.ComVisible(true)]
public class GroupElementDefinition : ListElementDefinition
{
	private IList<BindingDefinition> groupByBindings;

	public IList<BindingDefinition> GroupByBindings => groupByBindings;

	private void SetGroupByBindings(IList<BindingDefinition> value)
	{
		groupByBindings = value;
	}

	internal override ElementType GetElementType()
	{
		return ElementType.Group;
	}

	internal GroupElementDefinition(DocumentGenerator generator)
		: base(generator)
	{
	}

	protected override void OnDeserialize(System.Xml.XmlElement elementXElement)
	{
		base.OnDeserialize(elementXElement);
		if (!Unbound)
		{
			SetGroupByBindings(new List<BindingDefinition>());
			BindingDefinition.LoadList(GetGenerator(), GroupByBindings, elementXElement, ResourceStrings.hwa(1626279776));
		}
	}
}
