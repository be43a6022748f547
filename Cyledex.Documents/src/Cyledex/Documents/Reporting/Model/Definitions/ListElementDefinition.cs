/*
 * List element definition that adds sort descriptors and a render mode. OnDeserialize loads the
 * bindable base data, then builds one SortDescriptorDefinition for each matching child node by
 * pairing a binding with an integer sort direction. It finally reads the render mode.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Cyledex.Documents.Reporting.Model.Definitions;

[System.Runtime.InteropServices.ComVisible(true)]
public class ListElementDefinition : BindableElementDefinition
{
	private IList<SortDescriptorDefinition> sortDescriptors;

	private ListRenderMode renderMode;

	public IList<SortDescriptorDefinition> SortDescriptors
	{
		get
		{
			return sortDescriptors;
		}
		set
		{
			sortDescriptors = value;
		}
	}

	public ListRenderMode RenderMode
	{
		get
		{
			return renderMode;
		}
		set
		{
			renderMode = value;
		}
	}

	internal override ElementType GetElementType()
	{
		return ElementType.List;
	}

	internal ListElementDefinition(DocumentGenerator generator)
		: base(generator)
	{
	}

	protected override void OnDeserialize(System.Xml.XmlElement elementXElement)
	{
		base.OnDeserialize(elementXElement);
		// Replaced on each load, so Reload does not duplicate descriptors.
		SortDescriptors = new List<SortDescriptorDefinition>();
		System.Xml.XmlNodeList xmlNodeList = elementXElement.SelectNodes(ResourceStrings.hwa(1626279743));
		for (int i = 0; i < xmlNodeList.Count; i++)
		{
			// The cast requires every matched node to be an element.
			System.Xml.XmlElement xElement = (System.Xml.XmlElement)xmlNodeList[i];
			BindingDefinition binding = BindingDefinition.LoadFromXml(GetGenerator(), xElement, ResourceStrings.hwa(1626279067));
			// The direction attribute is required: a missing or non-integer value makes int.Parse
			// throw.
			SortDirection sortDirection = (SortDirection)int.Parse(XmlValueReader.GetAttribute(xElement, ResourceStrings.hwa(1626279706)));
			SortDescriptorDefinition item = new SortDescriptorDefinition(binding, sortDirection);
			SortDescriptors.Add(item);
		}
		string text = XmlValueReader.GetAttribute(elementXElement, ResourceStrings.hwa(1626279910));
		// Absent or empty text defaults to ListRenderMode.ArbitraryContent.
		RenderMode = ((!string.IsNullOrEmpty(text)) ? ((ListRenderMode)int.Parse(text)) : ListRenderMode.ArbitraryContent);
	}
}
