/*
 * Defines an XML namespace from a decoded string and a root name within it.
 */
using System.Xml.Linq;

internal static class XmlNames9
{
    public static readonly XNamespace XmlNamespace = ResourceStrings2.DecodeString(1197137431);

    public static readonly XName XmlRootName = XmlNamespace + ResourceStrings2.DecodeString(1197137502);
}
