/*
 * Holds one shared XML namespace and twenty-four element or attribute names in it, for LINQ to XML
 * code to build or match elements. Each name is computed once, when the class is first used, by
 * joining the namespace with a local name that ResourceStrings2.DecodeString returns for an
 * integer key.
 */
using System.Xml.Linq;

internal static class XmlNames
{
	/// <summary>
	/// Static field initializers run in the order they are written, so this must stay first: the
	/// names below read it, and joining a null namespace with a name throws ArgumentNullException.
	/// The string converts implicitly to an XNamespace.
	/// </summary>
	public static XNamespace DefaultNamespace     = ResourceStrings2.DecodeString(1197238314);
	/// <summary>
	/// The + operator returns the XName for this local name in DefaultNamespace. The field is not
	/// readonly, but assigning DefaultNamespace later does not change names already built here.
	/// </summary>
	public static XName      XmlNameFirst         = DefaultNamespace + ResourceStrings2.DecodeString(1197238286);
	public static XName      XmlNameSecond        = DefaultNamespace + ResourceStrings2.DecodeString(1197238276);
	public static XName      XmlNameThird         = DefaultNamespace + ResourceStrings2.DecodeString(1197238293);
	public static XName      XmlNameFourth        = DefaultNamespace + ResourceStrings2.DecodeString(1197250225);
	public static XName      XmlNameFifth         = DefaultNamespace + ResourceStrings2.DecodeString(1197407161);
	public static XName      XmlNameSixth         = DefaultNamespace + ResourceStrings2.DecodeString(1197370400);
	public static XName      XmlNameSeventh       = DefaultNamespace + ResourceStrings2.DecodeString(1197238369);
	public static XName      XmlNameEighth        = DefaultNamespace + ResourceStrings2.DecodeString(1197238384);
	public static XName      XmlNameNinth         = DefaultNamespace + ResourceStrings2.DecodeString(1197407113);
	public static XName      XmlNameTenth         = DefaultNamespace + ResourceStrings2.DecodeString(1197238348);
	public static XName      XmlNameEleventh      = DefaultNamespace + ResourceStrings2.DecodeString(1197342803);
	public static XName      XmlNameTwelfth       = DefaultNamespace + ResourceStrings2.DecodeString(1197238366);
	public static XName      XmlNameThirteenth    = DefaultNamespace + ResourceStrings2.DecodeString(1197452873);
	public static XName      XmlNameFourteenth    = DefaultNamespace + ResourceStrings2.DecodeString(1197238702);
	public static XName      XmlNameFifteenth     = DefaultNamespace + ResourceStrings2.DecodeString(1197251207);
	public static XName      XmlNameSixteenth     = DefaultNamespace + ResourceStrings2.DecodeString(1197238693);
	public static XName      XmlNameSeventeenth   = DefaultNamespace + ResourceStrings2.DecodeString(1197443254);
	public static XName      XmlNameEighteenth    = DefaultNamespace + ResourceStrings2.DecodeString(1197238708);
	public static XName      XmlNameNineteenth    = DefaultNamespace + ResourceStrings2.DecodeString(1197236937);
	public static XName      XmlNameTwentieth     = DefaultNamespace + ResourceStrings2.DecodeString(1197244513);
	public static XName      XmlNameTwentyFirst   = DefaultNamespace + ResourceStrings2.DecodeString(1197236741);
	public static XName      XmlNameTwentySecond  = DefaultNamespace + ResourceStrings2.DecodeString(1197363648);
	public static XName      XmlNameTwentyThird   = DefaultNamespace + ResourceStrings2.DecodeString(1197238660);
	/// <summary>
	/// Equal namespace and local name give the same XName instance, so these fields can be compared
	/// with == against names read from a parsed document.
	/// </summary>
	public static XName      XmlNameTwentyFourth  = DefaultNamespace + ResourceStrings2.DecodeString(1197238678);
}
