/*
 * Image element definition that adds a size mode to the bindable data loaded by the base classes.
 */
using System.Xml;

namespace Cyledex.Documents.Reporting.Model.Definitions;

[System.Runtime.InteropServices.ComVisible(true)]
public class ImageElementDefinition : BindableElementDefinition
{
	private ImageSizeMode sizeMode;

	public ImageSizeMode SizeMode
	{
		get
		{
			return sizeMode;
		}
		set
		{
			sizeMode = value;
		}
	}

	internal override ElementType GetElementType()
	{
		return ElementType.Image;
	}

	internal ImageElementDefinition(DocumentGenerator generator)
		: base(generator)
	{
	}

	protected override void OnDeserialize(System.Xml.XmlElement elementXElement)
	{
		base.OnDeserialize(elementXElement);
		string text = XmlValueReader.GetAttribute(elementXElement, ResourceStrings.hwa(1626279774));
		// An absent or empty attribute gives ImageSizeMode.UseImageSize; otherwise the text must
		// be an integer, which is cast straight to the enum.
		SizeMode = ((!string.IsNullOrEmpty(text)) ? ((ImageSizeMode)int.Parse(text)) : ImageSizeMode.UseImageSize);
	}
}
