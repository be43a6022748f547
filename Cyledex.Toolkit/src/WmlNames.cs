/*
 * Holds one XML namespace and 29 element names in it, each built from a resource string when the
 * class is first used. Code that reads or writes these elements compares against these fields
 * instead of rebuilding names.
 */
using System.Xml.Linq;

internal static class WmlNames
{
	/// <summary>
	/// Static initializers run in textual order, so this namespace must stay declared first; the
	/// names below combine it with their local names, and a namespace that is still null cannot be
	/// combined.
	/// </summary>
	public static readonly XNamespace WmlNamespace = (XNamespace)ResourceStrings2.GetString(1197333872);
	/// <summary>
	/// LINQ to XML atomizes XName, so each field is the same instance as any equal name and can be
	/// compared with an element's Name using ==.
	/// </summary>
	public static readonly XName WmlName01 = WmlNamespace + ResourceStrings2.GetString(1197327036);
	public static readonly XName WmlName02 = WmlNamespace + ResourceStrings2.GetString(1197327002);
	public static readonly XName WmlName03 = WmlNamespace + ResourceStrings2.GetString(1197327086);
	public static readonly XName WmlName04 = WmlNamespace + ResourceStrings2.GetString(1197327094);
	public static readonly XName WmlName05 = WmlNamespace + ResourceStrings2.GetString(1197327068);
	public static readonly XName WmlName06 = WmlNamespace + ResourceStrings2.GetString(1197326906);
	public static readonly XName WmlName07 = WmlNamespace + ResourceStrings2.GetString(1197326851);
	public static readonly XName WmlName08 = WmlNamespace + ResourceStrings2.GetString(1197326868);
	public static readonly XName WmlName09 = WmlNamespace + ResourceStrings2.GetString(1197326972);
	public static readonly XName WmlName10 = WmlNamespace + ResourceStrings2.GetString(1197326917);
	public static readonly XName WmlName11 = WmlNamespace + ResourceStrings2.GetString(1197327274);
	public static readonly XName WmlName12 = WmlNamespace + ResourceStrings2.GetString(1197327293);
	public static readonly XName WmlName13 = WmlNamespace + ResourceStrings2.GetString(1197327245);
	/// <summary>
	/// Each field's local name depends only on its own resource id, not on its number in the list,
	/// so check the id before reusing a field for a particular element.
	/// </summary>
	public static readonly XName WmlName14 = WmlNamespace + ResourceStrings2.GetString(1197250191);
	public static readonly XName WmlName15 = WmlNamespace + ResourceStrings2.GetString(1197327263);
	public static readonly XName WmlName16 = WmlNamespace + ResourceStrings2.GetString(1197327328);
	public static readonly XName WmlName17 = WmlNamespace + ResourceStrings2.GetString(1197327348);
	public static readonly XName WmlName18 = WmlNamespace + ResourceStrings2.GetString(1197327301);
	public static readonly XName WmlName19 = WmlNamespace + ResourceStrings2.GetString(1197327146);
	public static readonly XName WmlName20 = WmlNamespace + ResourceStrings2.GetString(1197327166);
	public static readonly XName WmlName21 = WmlNamespace + ResourceStrings2.GetString(1197327119);
	public static readonly XName WmlName22 = WmlNamespace + ResourceStrings2.GetString(1197327135);
	public static readonly XName WmlName23 = WmlNamespace + ResourceStrings2.GetString(1197327214);
	public static readonly XName WmlName24 = WmlNamespace + ResourceStrings2.GetString(1197327225);
	public static readonly XName WmlName25 = WmlNamespace + ResourceStrings2.GetString(1197407201);
	public static readonly XName WmlName26 = WmlNamespace + ResourceStrings2.GetString(1197327199);
	public static readonly XName WmlName27 = WmlNamespace + ResourceStrings2.GetString(1197326508);
	public static readonly XName WmlName28 = WmlNamespace + ResourceStrings2.GetString(1197326513);
	public static readonly XName WmlName29 = WmlNamespace + ResourceStrings2.GetString(1197326469);
}
