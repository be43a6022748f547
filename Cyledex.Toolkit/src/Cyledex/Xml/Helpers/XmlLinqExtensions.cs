/*
 * Converts between the XmlDocument DOM and LINQ to XML by streaming one tree through a reader into
 * the other. It also builds prefix-qualified names for use in XPath from an XName and a namespace
 * resolver. Both ToXmlDocument overloads load the whole owning document and then copy its
 * declaration, if it has one, in as the first node.
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace Cyledex.Xml.Helpers
{
  internal static class XmlLinqExtensions
	{
    /// <summary>
    /// Example: with a resolver that maps xs to the XSD namespace, the XSD element name gives
    /// xs:element.
    /// </summary>
    public static string XPathName(this XName xName, IXmlNamespaceResolver xmlNamespaceResolver)
    {
      // XNamespace.None is not null, so a name without a namespace is compared against it and
      // returned as its local name alone.
      return xName.Namespace != XNamespace.None ?
        $"{xmlNamespaceResolver.LookupPrefix(xName.NamespaceName)}:{xName.LocalName}"
        : xName.LocalName;
    }

    public static XDocument ToXDocument(this XmlDocument xmlDocument)
    {
      using (XmlNodeReader xmlNodeReader = new XmlNodeReader(xmlDocument))
      {
        // MoveToContent skips the declaration, comments and whitespace before the root element, so
        // the XDocument is loaded from the root element and holds none of them.
        xmlNodeReader.MoveToContent();
        return XDocument.Load(xmlNodeReader);
      }
    }

    public static XmlDocument ToXmlDocument(this XDocument xDocument)
    {
      XmlDocument xmlDocument = new XmlDocument();
      using (XmlReader xmlReader = xDocument.CreateReader())
      {
        xmlDocument.Load(xmlReader);
      }

      // The declaration is rebuilt from XDocument.Declaration and placed ahead of every other
      // node.
      XDeclaration xDeclaration = xDocument.Declaration;
      if (xDeclaration != null)
      {
        XmlDeclaration xmlDeclaration = xmlDocument.CreateXmlDeclaration(xDeclaration.Version, xDeclaration.Encoding, xDeclaration.Standalone);
        xmlDocument.InsertBefore(xmlDeclaration, xmlDocument.FirstChild);
      }

      return xmlDocument;
    }

    public static XmlDocument ToXmlDocument(this XElement xElement)
    {
      XmlDocument xmlDocument = new XmlDocument();
      // Converts the element's entire owning document rather than the element alone, so the
      // element has to belong to a document.
      using (XmlReader xmlReader = xElement.Document!.CreateReader())
      {
        xmlDocument.Load(xmlReader);
      }

      XDeclaration xDeclaration = xElement.Document.Declaration;
      if (xDeclaration != null)
      {
        XmlDeclaration xmlDeclaration = xmlDocument.CreateXmlDeclaration(xDeclaration.Version, xDeclaration.Encoding, xDeclaration.Standalone);
        xmlDocument.InsertBefore(xmlDeclaration, xmlDocument.FirstChild);
      }

      return xmlDocument;
    }
  }
}
