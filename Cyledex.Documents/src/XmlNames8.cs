internal static class XmlNames8
{
    /// <summary>
    /// The alternate-content element names below use the markup-compatibility namespace, the
    /// Requires attribute name has no namespace, and the other names use the WordprocessingML main namespace.
    /// </summary>
    public static readonly System.Xml.Linq.XNamespace XmlNamespace = (System.Xml.Linq.XNamespace)"http://schemas.openxmlformats.org/wordprocessingml/2006/main";
    private static readonly System.Xml.Linq.XNamespace McNamespace = (System.Xml.Linq.XNamespace)"http://schemas.openxmlformats.org/markup-compatibility/2006";
    public static readonly System.Xml.Linq.XName RootName = McNamespace + "AlternateContent";
    public static readonly System.Xml.Linq.XName ItemName = McNamespace + "Choice";
    public static readonly System.Xml.Linq.XName ValueName = McNamespace + "Fallback";
    public static readonly System.Xml.Linq.XName KeyName = System.Xml.Linq.XName.Get("Requires");
    /// <summary>
    /// These two local names are read from the resource table by key.
    /// </summary>
    public static readonly System.Xml.Linq.XName TypeName = XmlNamespace + ResourceStrings.Get(1626306946);
    public static readonly System.Xml.Linq.XName OffsetName = XmlNamespace + ResourceStrings.Get(1626307352);
}
