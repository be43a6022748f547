/*
 * XML names built once from resource strings, with both qualified names in the same default
 * namespace.
 */
using System.Xml.Linq;

internal static class XmlNames19
{
    public static readonly XNamespace DefaultNamespace = ResourceStrings2.GetString(1197329308);
    public static readonly XName PrimaryName = DefaultNamespace + ResourceStrings2.GetString(1197329404);
    public static readonly XName SecondaryName = DefaultNamespace + ResourceStrings2.GetString(1197329358);
}
