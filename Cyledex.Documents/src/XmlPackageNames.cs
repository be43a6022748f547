/// <summary>
/// Defines one XML namespace and four qualified names in it, each local name read from the resource
/// strings. The namespace is declared first because static initializers run in textual order.
/// </summary>
internal static class XmlPackageNames
{
    public static readonly System.Xml.Linq.XNamespace PackageNamespace = (System.Xml.Linq.XNamespace)ResourceStrings.GetString(1626185662);

    public static readonly System.Xml.Linq.XName NameOne = PackageNamespace + ResourceStrings.GetString(1626183806);

    public static readonly System.Xml.Linq.XName NameTwo = PackageNamespace + ResourceStrings.GetString(1626102424);

    public static readonly System.Xml.Linq.XName NameThree = PackageNamespace + ResourceStrings.GetString(1626183751);

    public static readonly System.Xml.Linq.XName NameFour = PackageNamespace + ResourceStrings.GetString(1626303205);
}
