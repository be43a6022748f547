using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using DocumentFormat.OpenXml.Packaging;

using Cyledex.Word;
using Cyledex.Word.Model.Data;
using Cyledex.Word.Model.Definitions;

/// <summary>
/// Provides convenient access to the XML data definition (DDF) document.
/// </summary>
internal sealed class CustomXmlDataModel
{
	/// <summary>
	/// Internal XML document.
	/// </summary>
	private XmlDocument doc;

	/// <summary>
	/// The container custom xml part
	/// </summary>
	private CustomXmlPart part;

	/// <summary>
	/// Dictionary of ElementDefinitions.
	/// </summary>
	Dictionary<string, XmlElement> elementDefinitionsMap;

	/// <summary>
	/// Reference to the generator that uses this definition document.
	/// </summary>
	DocumentGenerator generator;

	/// <summary>
	/// Constructor.
	/// </summary>
	private CustomXmlDataModel()
	{
		elementDefinitionsMap = new Dictionary<string, XmlElement>();
	}

	/// <summary>
	/// Gets the generator that uses this DataDefinitionDocument.
	/// </summary>		
	public DocumentGenerator GetGenerator()
	{
		return generator;
	}

	/// <summary>
	/// Sets the generator that uses the DefinitionDocument.
	/// </summary>
	/// <param name="generator"></param>
	private void SetGenerator(DocumentGenerator generator)
	{
		this.generator = generator;
	}


	/// <summary>
	/// Creates a definition document.
	/// </summary>
	/// <param name="generator"></param>
	public static CustomXmlDataModel Create(DocumentGenerator generator)
	{
		CustomXmlDataModel wrapper = new CustomXmlDataModel();
		wrapper.SetGenerator(generator);

		// The generator must be set first, because loading the part goes through GetGenerator().
		wrapper.doc = wrapper.LoadInternalXmlDocument();
		if (wrapper.doc == null)
		{
			generator.AddError(Severity.Error, StringDecoder.DecodeString(1680077064));
			return null;
		}

		// A false result means the DataDefinition root was missing and the error has already been
		// reported.
		if (!wrapper.ReadContents())
			return null;

		return wrapper;
	}

	/// <summary>
	/// Gets the custom XML part that holds the internal XML document.
	/// </summary>
	public CustomXmlPart FindCustomXmlPart()
	{
		foreach (CustomXmlPart part in GetGenerator().XmlTemplate.MainDocumentPart.CustomXmlParts)
		{
			// XmlResolver is cleared so reading the part never fetches external entities or DTDs.
			XmlTextReader reader = new XmlTextReader(part.GetStream(FileMode.Open, FileAccess.Read));
			reader.XmlResolver = null;
			try
			{
				// Only the namespace of the root element is compared, so the first custom XML part
				// whose root is in that namespace wins.
				reader.MoveToContent();
				if (reader.NamespaceURI.Equals(StringDecoder.DecodeString(1680078586)))
				{
					reader.Close();
					return part;
				}
			}
			finally
			{
				((IDisposable)reader).Dispose();
			}
		}
		// Null means no part matched; callers must handle it, since Create treats it as an error.
		return null;
	}

	/// <summary>
	/// Removes embedded internal XML document from template document.
	/// </summary>
	public void DeleteCustomXmlPart()
	{
		// Delete the part to remove internal XML mapping
		GetGenerator().XmlTemplate.MainDocumentPart.DeletePart(FindCustomXmlPart());
	}

	/// <summary>
	/// Loads internal XML document from the document.
	/// </summary>
	private XmlDocument LoadInternalXmlDocument()
	{
		// The part found here is kept in the field, though Save deletes whichever matching part is
		// found again.
		part = FindCustomXmlPart();
		// If the custom part is found, load its content
		if (part != null)
		{
			XmlDocument xmlDocument = new XmlDocument();
			// External resolution is switched off for the same reason as in FindCustomXmlPart.
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(part.GetStream(FileMode.Open, FileAccess.Read));
			return xmlDocument;
		}
		return null;
	}

	/// <summary>
	/// Syncronizes ElementDefinitions with the internal XML definition document.
	/// </summary>
	public void Save()
	{
		XmlNode elementNode;
		foreach (ElementDefinitionBase ed in GetGenerator().ElementDefinitionCollection.Values)
		{
			// Unprocessed definitions are dropped from the saved XML; every id in the collection
			// must have a map entry, or the indexer throws KeyNotFoundException.
			if (!ed.IsProcessed())
			{
				elementNode = elementDefinitionsMap[ed.GetElementId()];
				// Gets parent and removes child.
				elementNode.ParentNode.RemoveChild(elementNode);
			}
		}
		// remove DefinitionsDocument
		DeleteCustomXmlPart();

		// Save document to xml custom part.
		MemoryStream stream = new MemoryStream();
		// The old part must be deleted before the new one is added, or two matching parts would
		// exist and FindCustomXmlPart would return the first.
		doc.Save(stream);
		// The stream is rewound so FeedData copies from the start instead of writing an empty
		// part.
		stream.Position = 0;
		CustomXmlPart customPart = GetGenerator().XmlTemplate.MainDocumentPart.AddCustomXmlPart(CustomXmlPartType.CustomXml);
		customPart.FeedData(stream);
	}

	/// <summary>
	/// Lods and initializes data definition.
	/// </summary>
	private bool ReadContents()
	{
		XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
		nsmgr.AddNamespace("ad", StringDecoder.DecodeString(1680078586));

		// select mandatory
		XmlNode datadef = doc.SelectSingleNode(@"/ad:DataDefinition", nsmgr);
		if (datadef == null)
		{
			GetGenerator().AddError(Severity.Error, StringDecoder.DecodeString(1680078523));
			return false;
		}

		// isDataDocument
		int isDefinitionDocument;
		string attributeValue = XmlAttributeHelpers.GetAttribute(datadef, "isDefinitionDocument");
		if (String.IsNullOrEmpty(attributeValue))
			isDefinitionDocument = 0;
		else
			isDefinitionDocument = int.Parse(attributeValue);
		// The attribute is inverted: missing or 0 marks a data document, and any other integer
		// marks a definition document.
		GetGenerator().SetDataDocument(isDefinitionDocument == 0);


		// read data sources
		XmlNodeList dataSources = datadef.SelectNodes(StringDecoder.DecodeString(1680078397));
		if (dataSources != null)
		{
			Cyledex.Word.Model.Data.DataSourceBase dsInfo;
			bool isdefault;
			foreach (XmlNode node in dataSources)
			{
				dsInfo = DataSourceFactory.CreateDataSourceFromXml(node);
				// A default source goes only to SetDefaultDataSource and is not added to
				// DataSourceCollection; with several defaults, the last one read replaces earlier
				// ones.
				isdefault = XmlAttributeHelpers.IsEqualToLookupValue(XmlAttributeHelpers.GetAttribute(node, "isDefault"));
				if (isdefault == true)
				{
					//Set this source as the default source.
					GetGenerator().SetDefaultDataSource(dsInfo);
				}
				else
					GetGenerator().DataSourceCollection.Add(dsInfo.Name, dsInfo);
			}
			// A data document with no default source gets an empty DotNetObject source so later
			// lookups have one, and the gap is still reported as an error.
			if (GetGenerator().DefaultDataSource == null && GetGenerator().IsDataDocument())
			{
				// in case data is specified within the document DefaultDataSource is not set.
				GetGenerator().SetDefaultDataSource(DataSourceFactory.CreateDataSource(DataKind.DotNetObject));
				GetGenerator().AddError(Severity.Error, StringDecoder.DecodeString(1680078824));
			}
		}
		else
		{
			GetGenerator().AddError(Severity.Error, StringDecoder.DecodeString(1680078688));
		}

		// read element definitions
		XmlNodeList elementDefinitions = datadef.SelectNodes(StringDecoder.DecodeString(1680078055));
		if (elementDefinitions != null)
		{
			ElementDefinitionBase ed;

			// Internal data definition is parsed; one pass parses element definitions.
			foreach (XmlElement node in elementDefinitions)
			{
				ed = ElementDefinitionBase.CreateFromXml(GetGenerator(), node);
				GetGenerator().ElementDefinitionCollection.Add(ed.GetElementId(), ed);
				// A duplicate element id throws on Add, and the map and the collection must always
				// hold the same ids.
				elementDefinitionsMap.Add(ed.GetElementId(), node);
			}

			// Second pass; link the definitions.
			foreach (ElementDefinitionBase linked in GetGenerator().ElementDefinitionCollection.Values)
				linked.LinkChildren();
		}
		else
		{
			GetGenerator().AddError(Severity.Error, StringDecoder.DecodeString(1680078076));
		}

		// Missing sources or definitions are reported but still return true, so only a missing
		// root stops Create.
		return true;
	}

	/// <summary>
	/// Access internal data defintion XmlNodes as a whole.
	/// </summary>
	/// <param name="id">Definition's id.</param>
	internal XmlElement GetElement(string id)
	{
		XmlElement node;
		if (!elementDefinitionsMap.TryGetValue(id, out node))
		{
			GetGenerator().AddError(Severity.Error, String.Format(StringDecoder.DecodeString(1680077951), id));
			return null;
		}
		return node;
	}

	/// <summary>
	/// Gets first child node with a name.
	/// </summary>
	/// <param name="id">Definition's id.</param>
	/// <param name="childName">Child node's name.</param>
	public System.Xml.XmlElement SelectElementNode(string id, string childName)
	{
		XmlElement node;
		if (!elementDefinitionsMap.TryGetValue(id, out node))
		{
			GetGenerator().AddError(Severity.Error, String.Format(StringDecoder.DecodeString(1680077951), id));
			return null;
		}
		// The child name is an XPath expression relative to the definition element; a null result,
		// whether from an unknown id or no match, leaves the out values null.
		return (XmlElement)node.SelectSingleNode(childName);
	}

	/// <summary>
	/// Gets the values of two attributes from a child node.
	/// </summary>
	/// <param name="dataSourceName"></param>
	/// <param name="dataMember"></param>
	/// <param name="definitionId"></param>
	/// <param name="childNodeName"></param>
	/// <returns></returns>
	public bool TryGetElementValues(out string dataSourceName, out string dataMember, string definitionId, string childNodeName)
	{
		dataSourceName = null;
		dataMember = null;

		XmlElement node = SelectElementNode(definitionId, childNodeName);
		if (node != null)
		{
			dataSourceName = XmlAttributeHelpers.GetAttribute(node, "dataSourceName");
			dataMember = XmlAttributeHelpers.GetAttribute(node, "dataMember");
			// True only means the child exists; either attribute value may still be missing.
			return true;
		}
		return false;
	}

	/// <summary>
	/// Gets the attibute value for id node element.
	/// </summary>
	/// <param name="id">Definition's id.</param>
	/// <param name="attributeName">Attribute's name.</param>
	public string GetElementAttribute(string id, string attributeName)
	{
		// The attribute value is always trimmed on this path.
		return GetElementAttributeValue(id, attributeName, true);
	}

	/// <summary>
	/// Gets the attibute value for id node element.
	/// </summary>
	/// <param name="id">Definition's id.</param>
	/// <param name="attributeName">Attribute's name.</param>
	/// <param name="trim">Whether the value is trimmed.</param>
	public string GetElementAttributeValue(string id, string attributeName, bool trim)
	{
		XmlElement node;
		if (!elementDefinitionsMap.TryGetValue(id, out node))
		{
			GetGenerator().AddError(Severity.Error, String.Format(StringDecoder.DecodeString(1680077951), id));
			return null;
		}
		return XmlAttributeHelpers.GetAttributeValue(node, attributeName, trim);
	}


}
