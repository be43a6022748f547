/*
 * Exposes the WordprocessingML main namespace as a shared static XNamespace.
 */
using System.Xml.Linq;

internal static class XmlNamespaces
{
    public static XNamespace MainNamespace = XNamespace.Get("http://schemas.openxmlformats.org/wordprocessingml/2006/main");
}
