internal static class XmlNames8
{
    /// <summary>
    /// Every name below shares the WordprocessingML main namespace, so each matches only elements
    /// in that namespace.
    /// </summary>
    public static readonly System.Xml.Linq.XNamespace XmlNamespace = (System.Xml.Linq.XNamespace)"http://schemas.openxmlformats.org/wordprocessingml/2006/main";
    public static readonly System.Xml.Linq.XName RootName = XmlNamespace + "AlternateContent";
    public static readonly System.Xml.Linq.XName ItemName = XmlNamespace + "Choice";
    public static readonly System.Xml.Linq.XName ValueName = XmlNamespace + "Fallback";
    public static readonly System.Xml.Linq.XName KeyName = XmlNamespace + "Requires";
    /// <summary>
    /// These two local names are read from the resource table by key.
    /// </summary>
    public static readonly System.Xml.Linq.XName TypeName = XmlNamespace + ResourceStrings.Get(1626306946);
    public static readonly System.Xml.Linq.XName OffsetName = XmlNamespace + ResourceStrings.Get(1626307352);
}
