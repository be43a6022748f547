/*
 * Label element definition that derives directly from ElementDefinitionBase rather than
 * BindableElementDefinition and adds a label code.
 */
using System.Xml;

namespace Cyledex.Documents.Reporting.Model.Definitions;

[System.Runtime.InteropServices.ComVisible(true)]
public class LabelElementDefinition : ElementDefinitionBase
{
	private string labelCode;

	public string LabelCode
	{
		get
		{
			return labelCode;
		}
		set
		{
			labelCode = value;
		}
	}

	internal override ElementType GetElementType()
	{
		return ElementType.Label;
	}

	internal LabelElementDefinition(DocumentGenerator generator)
		: base(generator)
	{
	}

	protected override void OnDeserialize(System.Xml.XmlElement elementXElement)
	{
		base.OnDeserialize(elementXElement);
		// The label code comes from a child element; if that child is missing, LabelCode keeps its
		// previous value, which is null on a first load.
		System.Xml.XmlElement xmlElement = elementXElement.SelectSingleNode(ResourceStrings.hwa(1626281245)) as System.Xml.XmlElement;
		if (xmlElement != null)
		{
			LabelCode = XmlValueReader.GetAttribute(xmlElement, ResourceStrings.hwa(1626279727));
		}
	}
}
