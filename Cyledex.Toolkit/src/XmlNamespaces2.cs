/*
 * Holds one shared namespace, converted implicitly from a resource string.
 */
using System.Xml.Linq;

internal static class XmlNamespaces2
{
	public static XNamespace MainNamespace = ResourceStrings2.DecodeString(1197444637);
}
