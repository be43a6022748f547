/*
 * Provides namespace-qualified XName values for LINQ to XML. Each one joins the single
 * ContentNamespace with a local name, and both come from StringDecoder.DecodeString with an
 * integer key. Because every name shares that namespace, comparing an element's Name with one of
 * these fields checks both the namespace and the local name at once. The static initializers run
 * in declaration order, once per type initialization, before any field is first read.
 */
using System.Xml.Linq;

/// <summary>
/// XML names in the content namespace.
/// </summary>
internal static class ContentXmlNames
{
	/// <summary>
	/// Must stay above every name below: the initializers run top to bottom, so a name declared
	/// earlier would be built from a null namespace.
	/// </summary>
	public static XNamespace ContentNamespace = (XNamespace)StringDecoder.DecodeString(1680030966);
	/// <summary>
	/// The + operator yields an atomized XName, so equal namespace and local name give one shared
	/// instance that == compares cheaply.
	/// </summary>
	public static XName ContentName01 = ContentNamespace + StringDecoder.DecodeString(1680030899);
	public static XName ContentName02 = ContentNamespace + StringDecoder.DecodeString(1680030909);
	public static XName ContentName03 = ContentNamespace + StringDecoder.DecodeString(1680030858);
	public static XName ContentName04 = ContentNamespace + StringDecoder.DecodeString(1680030876);
	public static XName ContentName05 = ContentNamespace + StringDecoder.DecodeString(1680030826);
	public static XName ContentName06 = ContentNamespace + StringDecoder.DecodeString(1680075304);
	public static XName ContentName07 = ContentNamespace + StringDecoder.DecodeString(1680030839);
	public static XName ContentName08 = ContentNamespace + StringDecoder.DecodeString(1680030788);
	public static XName ContentName09 = ContentNamespace + StringDecoder.DecodeString(1680030798);
	public static XName ContentName10 = ContentNamespace + StringDecoder.DecodeString(1680030753);
	public static XName ContentName11 = ContentNamespace + StringDecoder.DecodeString(1680030775);
	public static XName ContentName12 = ContentNamespace + StringDecoder.DecodeString(1680019968);
	/// <summary>
	/// The numeric suffixes only order the fields; they do not reflect the integer keys, which are
	/// not sequential.
	/// </summary>
	public static XName ContentName13 = ContentNamespace + StringDecoder.DecodeString(1680030725);
	public static XName ContentName14 = ContentNamespace + StringDecoder.DecodeString(1680030740);
	public static XName ContentName15 = ContentNamespace + StringDecoder.DecodeString(1680031209);
	public static XName ContentName16 = ContentNamespace + StringDecoder.DecodeString(1680031220);
	public static XName ContentName17 = ContentNamespace + StringDecoder.DecodeString(1680065022);
	public static XName ContentName18 = ContentNamespace + StringDecoder.DecodeString(1680031170);
	public static XName ContentName19 = ContentNamespace + StringDecoder.DecodeString(1680031186);
	public static XName ContentName20 = ContentNamespace + StringDecoder.DecodeString(1680019151);
	public static XName ContentName21 = ContentNamespace + StringDecoder.DecodeString(1680019107);
	public static XName ContentName22 = ContentNamespace + StringDecoder.DecodeString(1680031199);
	public static XName ContentName23 = ContentNamespace + StringDecoder.DecodeString(1680031147);
	public static XName ContentName24 = ContentNamespace + StringDecoder.DecodeString(1680031157);
	public static XName ContentName25 = ContentNamespace + StringDecoder.DecodeString(1680031111);
	public static XName ContentName26 = ContentNamespace + StringDecoder.DecodeString(1680052125);
	/// <summary>
	/// The field names do not reveal the local names; read one at run time through its LocalName
	/// property, for example ContentName27.LocalName.
	/// </summary>
	public static XName ContentName27 = ContentNamespace + StringDecoder.DecodeString(1680031124);
}
