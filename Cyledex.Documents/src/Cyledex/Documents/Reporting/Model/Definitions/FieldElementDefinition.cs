/*
 * Defines a field element: loading reads the shared element data through the base classes, then
 * stores one attribute, unparsed, as FormatString.
 */
using System.Xml;

namespace Cyledex.Documents.Reporting.Model.Definitions;

[System.Runtime.InteropServices.ComVisible(true)]
public class FieldElementDefinition : BindableElementDefinition
{
	private string formatString;

	public string FormatString
	{
		get
		{
			return formatString;
		}
		set
		{
			formatString = value;
		}
	}

	internal override ElementType GetElementType()
	{
		return ElementType.Field;
	}

	internal FieldElementDefinition(DocumentGenerator generator)
		: base(generator)
	{
	}

	protected override void OnDeserialize(System.Xml.XmlElement elementXElement)
	{
		base.OnDeserialize(elementXElement);
		FormatString = XmlValueReader.GetAttribute(elementXElement, ResourceStrings.hwa(1626279571));
	}
}
