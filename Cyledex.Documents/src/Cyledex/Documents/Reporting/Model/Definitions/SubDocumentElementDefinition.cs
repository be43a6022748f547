/*
 * Sub-document element definition that adds a document format read from an integer attribute.
 */
using System.Xml;

namespace Cyledex.Documents.Reporting.Model.Definitions;

[System.Runtime.InteropServices.ComVisible(true)]
public class SubDocumentElementDefinition : BindableElementDefinition
{
	private SubDocumentFormat documentFormat;

	public SubDocumentFormat DocumentFormat
	{
		get
		{
			return documentFormat;
		}
		set
		{
			documentFormat = value;
		}
	}

	internal override ElementType GetElementType()
	{
		return ElementType.SubDocument;
	}

	internal SubDocumentElementDefinition(DocumentGenerator generator)
		: base(generator)
	{
	}

	protected override void OnDeserialize(System.Xml.XmlElement elementXElement)
	{
		base.OnDeserialize(elementXElement);
		string attribute = elementXElement.GetAttribute(ResourceStrings.hwa(1626279925));
		// The attribute is required: GetAttribute returns an empty string when it is absent, and
		// int.Parse then throws a FormatException.
		DocumentFormat = (SubDocumentFormat)int.Parse(attribute);
	}
}
