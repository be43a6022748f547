/*
 * Defines one XML namespace and nineteen element names within it, all built from resource string
 * table entries during static initialization of the class. Code that reads or matches elements can
 * compare against these shared names instead of rebuilding them.
 */
using System.Xml.Linq;

internal static class XmlSchemaNames2
{
    /// <summary>
    /// Static fields initialize in textual order, so this must stay above the element names; if it
    /// were declared below them, they would combine with a namespace that is still null.
    /// </summary>
    public static readonly XNamespace XmlNamespace = (XNamespace)ResourceStrings2.GetString(1197220228);

    /// <summary>
    /// Adding a string to an XNamespace yields an atomized XName, so equal names are the same
    /// instance and compare cheaply against element names read from a document.
    /// </summary>
    public static readonly XName ElementName01 = XmlNamespace + ResourceStrings2.GetString(1197220305);
    public static readonly XName ElementName02 = XmlNamespace + ResourceStrings2.GetString(1197249297);
    public static readonly XName ElementName03 = XmlNamespace + ResourceStrings2.GetString(1197248579);
    public static readonly XName ElementName04 = XmlNamespace + ResourceStrings2.GetString(1197220141);
    public static readonly XName ElementName05 = XmlNamespace + ResourceStrings2.GetString(1197220153);
    public static readonly XName ElementName06 = XmlNamespace + ResourceStrings2.GetString(1197220108);
    public static readonly XName ElementName07 = XmlNamespace + ResourceStrings2.GetString(1197459948);
    public static readonly XName ElementName08 = XmlNamespace + ResourceStrings2.GetString(1197220121);
    public static readonly XName ElementName09 = XmlNamespace + ResourceStrings2.GetString(1197220202);
    public static readonly XName ElementName10 = XmlNamespace + ResourceStrings2.GetString(1197220218);
    public static readonly XName ElementName11 = XmlNamespace + ResourceStrings2.GetString(1197220170);
    public static readonly XName ElementName12 = XmlNamespace + ResourceStrings2.GetString(1197237144);
    public static readonly XName ElementName13 = XmlNamespace + ResourceStrings2.GetString(1197453835);
    public static readonly XName ElementName14 = XmlNamespace + ResourceStrings2.GetString(1197220186);
    public static readonly XName ElementName15 = XmlNamespace + ResourceStrings2.GetString(1197220181);
    public static readonly XName ElementName16 = XmlNamespace + ResourceStrings2.GetString(1197221563);
    public static readonly XName ElementName17 = XmlNamespace + ResourceStrings2.GetString(1197221512);
    public static readonly XName ElementName18 = XmlNamespace + ResourceStrings2.GetString(1197221534);
    /// <summary>
    /// An exception thrown by any initializer here surfaces as a TypeInitializationException on
    /// first use of the class, and the class then stays unusable.
    /// </summary>
    public static readonly XName ElementName19 = XmlNamespace + ResourceStrings2.GetString(1197221614);
}
