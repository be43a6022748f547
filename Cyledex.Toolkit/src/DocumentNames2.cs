/*
 * Holds an XML namespace and one element name in it, both read from resource strings.
 */
using System.Xml.Linq;

internal static class DocumentNames2
{
	public static readonly XNamespace DefaultNamespace = (XNamespace)ResourceStrings2.GetString(1197127150);
	public static readonly XName ElementName = DefaultNamespace + ResourceStrings2.GetString(1197126952);
}
