/*
 * Holds one XML namespace and nineteen names within it, all built from decoded resource strings
 * when the class is first used. Other code can then match or create XML nodes by XName without
 * repeating the strings.
 */
using System.Xml.Linq;

internal static class XmlNames12
{
	/// <summary>
	/// Static initializers run in textual order. This one therefore comes first, since every name
	/// below combines it with a local name; if it came after them, it would still be null when
	/// their initializers ran.
	/// </summary>
	public static XNamespace XmlNamespace = (XNamespace)ResourceStrings2.DecodeString(1197220228);
	/// <summary>
	/// LINQ to XML atomizes XName values, so these compare equal to the same names read from a
	/// document.
	/// </summary>
	public static XName QualifiedName01 = XmlNamespace + ResourceStrings2.DecodeString(1197220305);
	public static XName QualifiedName02 = XmlNamespace + ResourceStrings2.DecodeString(1197249297);
	public static XName QualifiedName03 = XmlNamespace + ResourceStrings2.DecodeString(1197248579);
	public static XName QualifiedName04 = XmlNamespace + ResourceStrings2.DecodeString(1197220141);
	public static XName QualifiedName05 = XmlNamespace + ResourceStrings2.DecodeString(1197220153);
	public static XName QualifiedName06 = XmlNamespace + ResourceStrings2.DecodeString(1197220108);
	public static XName QualifiedName07 = XmlNamespace + ResourceStrings2.DecodeString(1197459948);
	public static XName QualifiedName08 = XmlNamespace + ResourceStrings2.DecodeString(1197220121);
	public static XName QualifiedName09 = XmlNamespace + ResourceStrings2.DecodeString(1197220202);
	public static XName QualifiedName10 = XmlNamespace + ResourceStrings2.DecodeString(1197220218);
	public static XName QualifiedName11 = XmlNamespace + ResourceStrings2.DecodeString(1197220170);
	public static XName QualifiedName12 = XmlNamespace + ResourceStrings2.DecodeString(1197237144);
	public static XName QualifiedName13 = XmlNamespace + ResourceStrings2.DecodeString(1197453835);
	public static XName QualifiedName14 = XmlNamespace + ResourceStrings2.DecodeString(1197220186);
	public static XName QualifiedName15 = XmlNamespace + ResourceStrings2.DecodeString(1197220181);
	public static XName QualifiedName16 = XmlNamespace + ResourceStrings2.DecodeString(1197221563);
	public static XName QualifiedName17 = XmlNamespace + ResourceStrings2.DecodeString(1197221512);
	public static XName QualifiedName18 = XmlNamespace + ResourceStrings2.DecodeString(1197221534);
	public static XName QualifiedName19 = XmlNamespace + ResourceStrings2.DecodeString(1197221614);
}
