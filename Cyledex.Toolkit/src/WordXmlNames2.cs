/*
 * Declares an XML namespace and a fixed set of element names in it, as static XName values for
 * LINQ to XML lookups. Each name is built once, during type initialization, by decoding a resource
 * string and combining it with WordNamespace. Every later use is then a plain field read.
 */
using System.Xml.Linq;

/// <summary>
/// If any decode call throws during initialization, the type fails to initialize, and every later
/// access to any field here throws TypeInitializationException.
/// </summary>
internal static class WordXmlNames2
{
	/// <summary>
	/// This field must stay first, because static field initializers run in textual order and every
	/// name below combines with this value. If it were moved lower, it would still be null when
	/// they are built. The decoded string converts to XNamespace implicitly.
	/// </summary>
	public static readonly XNamespace WordNamespace = ResourceStrings2.DecodeString(1197135919);
	/// <summary>
	/// LINQ to XML atomizes XName values, so comparing an element's Name against these fields with
	/// == is a reference comparison rather than a string match.
	/// </summary>
	public static readonly XName WordElementName01 = WordNamespace + ResourceStrings2.DecodeString(1197135982);
	public static readonly XName WordElementName02 = WordNamespace + ResourceStrings2.DecodeString(1197135972);
	public static readonly XName WordElementName03 = WordNamespace + ResourceStrings2.DecodeString(1197135985);
	public static readonly XName WordElementName04 = WordNamespace + ResourceStrings2.DecodeString(1197135938);
	public static readonly XName WordElementName05 = WordNamespace + ResourceStrings2.DecodeString(1197241110);
	public static readonly XName WordElementName06 = WordNamespace + ResourceStrings2.DecodeString(1197227204);
	public static readonly XName WordElementName07 = WordNamespace + ResourceStrings2.DecodeString(1197248907);
	public static readonly XName WordElementName08 = WordNamespace + ResourceStrings2.DecodeString(1197135954);
	public static readonly XName WordElementName09 = WordNamespace + ResourceStrings2.DecodeString(1197136301);
	public static readonly XName WordElementName10 = WordNamespace + ResourceStrings2.DecodeString(1197136306);
	public static readonly XName WordElementName11 = WordNamespace + ResourceStrings2.DecodeString(1197145289);
	public static readonly XName WordElementName12 = WordNamespace + ResourceStrings2.DecodeString(1197250191);
	public static readonly XName WordElementName13 = WordNamespace + ResourceStrings2.DecodeString(1197135631);
	public static readonly XName WordElementName14 = WordNamespace + ResourceStrings2.DecodeString(1197136270);
	public static readonly XName WordElementName15 = WordNamespace + ResourceStrings2.DecodeString(1197136283);
	public static readonly XName WordElementName16 = WordNamespace + ResourceStrings2.DecodeString(1197451725);
	public static readonly XName WordElementName17 = WordNamespace + ResourceStrings2.DecodeString(1197136279);
	public static readonly XName WordElementName18 = WordNamespace + ResourceStrings2.DecodeString(1197228230);
	public static readonly XName WordElementName19 = WordNamespace + ResourceStrings2.DecodeString(1197136356);
	public static readonly XName WordElementName20 = WordNamespace + ResourceStrings2.DecodeString(1197136374);
	public static readonly XName WordElementName21 = WordNamespace + ResourceStrings2.DecodeString(1197136326);
	public static readonly XName WordElementName22 = WordNamespace + ResourceStrings2.DecodeString(1197136170);
	public static readonly XName WordElementName23 = WordNamespace + ResourceStrings2.DecodeString(1197136166);
	public static readonly XName WordElementName24 = WordNamespace + ResourceStrings2.DecodeString(1197227465);
	public static readonly XName WordElementName25 = WordNamespace + ResourceStrings2.DecodeString(1197135239);
	public static readonly XName WordElementName26 = WordNamespace + ResourceStrings2.DecodeString(1197136178);
	public static readonly XName WordElementName27 = WordNamespace + ResourceStrings2.DecodeString(1197136136);
	public static readonly XName WordElementName28 = WordNamespace + ResourceStrings2.DecodeString(1197136155);
	public static readonly XName WordElementName29 = WordNamespace + ResourceStrings2.DecodeString(1197136149);
	public static readonly XName WordElementName30 = WordNamespace + ResourceStrings2.DecodeString(1197136255);
	public static readonly XName WordElementName31 = WordNamespace + ResourceStrings2.DecodeString(1197136203);
	public static readonly XName WordElementName32 = WordNamespace + ResourceStrings2.DecodeString(1197136219);
	public static readonly XName WordElementName33 = WordNamespace + ResourceStrings2.DecodeString(1197136212);
	public static readonly XName WordElementName34 = WordNamespace + ResourceStrings2.DecodeString(1197421153);
	public static readonly XName WordElementName35 = WordNamespace + ResourceStrings2.DecodeString(1197137569);
	public static readonly XName WordElementName36 = WordNamespace + ResourceStrings2.DecodeString(1197137590);
	public static readonly XName WordElementName37 = WordNamespace + ResourceStrings2.DecodeString(1197137536);
	public static readonly XName WordElementName38 = WordNamespace + ResourceStrings2.DecodeString(1197137553);
	public static readonly XName WordElementName39 = WordNamespace + ResourceStrings2.DecodeString(1197136614);
	public static readonly XName WordElementName40 = WordNamespace + ResourceStrings2.DecodeString(1197141523);
	public static readonly XName WordElementName41 = WordNamespace + ResourceStrings2.DecodeString(1197137645);
	public static readonly XName WordElementName42 = WordNamespace + ResourceStrings2.DecodeString(1197236278);
	public static readonly XName WordElementName43 = WordNamespace + ResourceStrings2.DecodeString(1197137663);
	public static readonly XName WordElementName44 = WordNamespace + ResourceStrings2.DecodeString(1197137609);
	public static readonly XName WordElementName45 = WordNamespace + ResourceStrings2.DecodeString(1197137630);
	public static readonly XName WordElementName46 = WordNamespace + ResourceStrings2.DecodeString(1197236518);
	public static readonly XName WordElementName47 = WordNamespace + ResourceStrings2.DecodeString(1197137455);
	public static readonly XName WordElementName48 = WordNamespace + ResourceStrings2.DecodeString(1197137464);
	public static readonly XName WordElementName49 = WordNamespace + ResourceStrings2.DecodeString(1197137463);
	public static readonly XName WordElementName50 = WordNamespace + ResourceStrings2.DecodeString(1197137434);
	/// <summary>
	/// Like the others, this field is public and readonly, so the reference cannot be reassigned,
	/// and the XName it holds is itself immutable.
	/// </summary>
	public static readonly XName WordElementName51 = WordNamespace + ResourceStrings2.DecodeString(1197250578);
}
