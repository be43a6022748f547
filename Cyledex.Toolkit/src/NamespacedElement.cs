/*
 * An XElement that adds a relationship-id attribute holding the given URI and an xmlns declaration
 * for the main text namespace; the source is just stored.
 */
using System;
using System.Xml.Linq;

internal sealed class NamespacedElement : XElement
{
    private readonly ElementSource _source;

    public NamespacedElement(ElementSource source, Uri relationshipUri, XName name, params object[] content)
        : base(name, content)
    {
        _source = source;

        Add(new XAttribute(XmlNamespaces.RelationshipId, relationshipUri), new XAttribute(XNamespace.Xmlns + DocxResources.MainTextNs, XmlNamespaces.MainNamespace));
    }
}
