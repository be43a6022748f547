/// <summary>
/// Defines the root element's XName, joined from a namespace and local name read through
/// ResourceStrings.hwa.
/// </summary>
internal static class XmlNames {
    public static readonly System.Xml.Linq.XNamespace DefaultNamespace = (System.Xml.Linq.XNamespace)ResourceStrings.hwa(1626191401);
    public static readonly System.Xml.Linq.XName RootElementName = DefaultNamespace + ResourceStrings.hwa(1626191383);
}
