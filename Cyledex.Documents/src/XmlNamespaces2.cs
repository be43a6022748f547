/*
 * Exposes one XML namespace built from a resource string.
 */
using System.Xml.Linq;

internal static class XmlNamespaces2
{
    public static XNamespace MainNamespace = (XNamespace)ResourceStrings.GetString(1626313234);
}
