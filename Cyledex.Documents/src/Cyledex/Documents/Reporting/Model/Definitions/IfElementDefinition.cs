/*
 * Conditional element definition that loads the shared bindable data and then one extra attribute,
 * converted by XmlValueReader.BooleanAttribute into Invert.
 */
using System.Xml;

namespace Cyledex.Documents.Reporting.Model.Definitions;

[System.Runtime.InteropServices.ComVisible(true)]
public class IfElementDefinition : BindableElementDefinition
{
	private bool invert;

	public bool Invert
	{
		get
		{
			return invert;
		}
		set
		{
			invert = value;
		}
	}

	internal override ElementType GetElementType()
	{
		return ElementType.If;
	}

	internal IfElementDefinition(DocumentGenerator generator)
		: base(generator)
	{
	}

	protected override void OnDeserialize(System.Xml.XmlElement elementXElement)
	{
		base.OnDeserialize(elementXElement);
		// XmlElement.GetAttribute returns an empty string, not null, when the attribute is absent.
		string attribute = elementXElement.GetAttribute(ResourceStrings.hwa(1626279755));
		Invert = XmlValueReader.BooleanAttribute(attribute);
	}
}
