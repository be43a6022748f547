/*
 * Holds the markup namespace and a set of element or attribute names in it, in the same way as the
 * content names. Each XName is formed by adding a decoded local name to MarkupNamespace, and all
 * of it is set once when the type is initialized. Code that walks markup can test element.Name
 * against these fields instead of building names itself.
 */
using System.Xml.Linq;

/// <summary>
/// XML names in the markup namespace.
/// </summary>
internal static class MarkupXmlNames
{
	/// <summary>
	/// Declared first because every name below is built from it when the static initializers run.
	/// </summary>
	public static XNamespace MarkupNamespace = (XNamespace)StringDecoder.DecodeString(1680078187);
	public static XName MarkupName01 = MarkupNamespace + StringDecoder.DecodeString(1680078159);
	public static XName MarkupName02 = MarkupNamespace + StringDecoder.DecodeString(1680078169);
	public static XName MarkupName03 = MarkupNamespace + StringDecoder.DecodeString(1680078120);
	public static XName MarkupName04 = MarkupNamespace + StringDecoder.DecodeString(1680054630);
	public static XName MarkupName05 = MarkupNamespace + StringDecoder.DecodeString(1680053465);
	public static XName MarkupName06 = MarkupNamespace + StringDecoder.DecodeString(1680067802);
	public static XName MarkupName07 = MarkupNamespace + StringDecoder.DecodeString(1680078132);
	public static XName MarkupName08 = MarkupNamespace + StringDecoder.DecodeString(1680078085);
	public static XName MarkupName09 = MarkupNamespace + StringDecoder.DecodeString(1680053325);
	/// <summary>
	/// Each name is atomized, so equal names are one instance and compare by reference.
	/// </summary>
	public static XName MarkupName10 = MarkupNamespace + StringDecoder.DecodeString(1680078097);
	public static XName MarkupName11 = MarkupNamespace + StringDecoder.DecodeString(1680065098);
	public static XName MarkupName12 = MarkupNamespace + StringDecoder.DecodeString(1680078111);
	public static XName MarkupName13 = MarkupNamespace + StringDecoder.DecodeString(1680075503);
	public static XName MarkupName14 = MarkupNamespace + StringDecoder.DecodeString(1680075512);
	public static XName MarkupName15 = MarkupNamespace + StringDecoder.DecodeString(1680055608);
	public static XName MarkupName16 = MarkupNamespace + StringDecoder.DecodeString(1680075461);
	public static XName MarkupName17 = MarkupNamespace + StringDecoder.DecodeString(1680052893);
	public static XName MarkupName18 = MarkupNamespace + StringDecoder.DecodeString(1680075474);
	public static XName MarkupName19 = MarkupNamespace + StringDecoder.DecodeString(1680079853);
	public static XName MarkupName20 = MarkupNamespace + StringDecoder.DecodeString(1680050188);
	public static XName MarkupName21 = MarkupNamespace + StringDecoder.DecodeString(1680079801);
	public static XName MarkupName22 = MarkupNamespace + StringDecoder.DecodeString(1680079284);
	public static XName MarkupName23 = MarkupNamespace + StringDecoder.DecodeString(1680075426);
	/// <summary>
	/// To find which local name a field holds, read its LocalName property at run time, because the
	/// field name does not reveal it.
	/// </summary>
	public static XName MarkupName24 = MarkupNamespace + StringDecoder.DecodeString(1680075440);
}
