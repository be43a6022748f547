/*
 * Variable element definition that adds no state; its OnDeserialize override only calls the base,
 * so loading matches BindableElementDefinition.
 */
using System.Xml;

namespace Cyledex.Documents.Reporting.Model.Definitions;

[System.Runtime.InteropServices.ComVisible(true)]
public class VarElementDefinition : BindableElementDefinition
{
	internal override ElementType GetElementType()
	{
		return ElementType.Var;
	}

	internal VarElementDefinition(DocumentGenerator generator)
		: base(generator)
	{
	}

	protected override void OnDeserialize(System.Xml.XmlElement elementXElement)
	{
		base.OnDeserialize(elementXElement);
	}
}
