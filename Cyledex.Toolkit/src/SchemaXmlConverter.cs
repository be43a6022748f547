/*
 * Turns XML schemas and DOM nodes into LINQ to XML elements. Each schema in a set is written to
 * memory and reloaded under one types element, a DOM element is converted and wrapped in a dataset
 * element, and a DOM document yields its root, with an exception when it has none.
 */
using Cyledex.Toolkit.Compatibility;
using Cyledex.Xml;
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

internal sealed class SchemaXmlConverter
{
    public XElement BuildSchemaElement(XmlSchemaSet schemaSet)
    {
        XElement typeElement = new XElement(XN.Model.Types);
        foreach (XmlSchema schema in schemaSet.Schemas())
        {
            MemoryStream ms = new MemoryStream();
            schema.Write(ms);
            // Rewinding is required because Write leaves the stream at its end, where Load would
            // find no XML.
            ms.Position = 0;
            XElement schemaElement = XElement.Load(ms);
            typeElement.Add(schemaElement);
        }
        return typeElement;
    }

    public XElement WrapElement(XElement xElement)
    {
        return new XElement(XN.Model.Dataset, xElement);
    }

    public XElement GetRootElement(XDocument xDocument)
    {
        return xDocument.Root ?? throw new Exception(Resources.NoRootElement);
    }

    public XElement ConvertDocument(XmlDocument xDocument)
    {
        XDocument doc = xDocument.ToXDocument();
        return GetRootElement(doc);
    }

    public XElement ConvertElement(XmlElement xElement)
    {
        XElement element = xElement.ToXElement();
        return WrapElement(element);
    }
}
