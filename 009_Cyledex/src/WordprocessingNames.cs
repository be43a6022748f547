using System.Xml.Linq;

internal static class XmlNames14
{
    /// <summary>
    /// WordprocessingML main namespace. RootName matches paragraphs and ItemName matches table
    /// rows.
    /// </summary>
    public static readonly XNamespace XmlNamespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
    public static readonly XName RootName = XmlNames14.XmlNamespace + "p";
    public static readonly XName ItemName = XmlNames14.XmlNamespace + "tr";
}
