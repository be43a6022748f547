/*
 * Holds an XML namespace and one qualified name in it, both read from resource strings.
 */
using System.Xml.Linq;

internal static class OfficeNames
{
	public static readonly XNamespace DefaultNamespace = (XNamespace)ResourceStrings2.GetString(1197143284);
	public static readonly XName QualifiedName = DefaultNamespace + ResourceStrings2.GetString(1197143048);
}
