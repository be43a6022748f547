using System.Xml.Linq;

internal static class WordprocessingNames
{
    /// <summary>
    /// WordprocessingML main namespace. ParagraphName matches paragraphs and TableRowName matches table
    /// rows.
    /// </summary>
    public static readonly XNamespace XmlNamespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
    public static readonly XName ParagraphName = WordprocessingNames.XmlNamespace + "p";
    public static readonly XName TableRowName = WordprocessingNames.XmlNamespace + "tr";
}
