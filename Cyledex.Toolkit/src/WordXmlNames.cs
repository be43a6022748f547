/*
 * Holds sixty-four XML names as static read-only fields, each built once from a decoded string
 * through the implicit string-to-XName conversion. XName instances are atomized, so matching
 * elements or attributes against these fields compares names by reference instead of re-parsing
 * text.
 */
using System.Xml.Linq;

/// <summary>
/// Every field is static and readonly, so the names are shared process-wide and cannot be replaced
/// once the type is initialized.
/// </summary>
internal static class WordXmlNames
{
	/// <summary>
	/// Static initializers run in declaration order the first time any member of the class is used.
	/// If DecodeString throws, or yields text that is not a valid name, the type fails to
	/// initialize and every later access throws TypeInitializationException.
	/// </summary>
	public static readonly XName XmlName01 = ResourceStrings2.DecodeString(1197243446);

	/// <summary>
	/// XName.Get splits text of the form {namespace}local into a namespace and a local name; text
	/// without the braces gives a name in no namespace.
	/// </summary>
	public static readonly XName XmlName02 = ResourceStrings2.DecodeString(1197144775);

	public static readonly XName XmlName03 = ResourceStrings2.DecodeString(1197144628);

	public static readonly XName XmlName04 = ResourceStrings2.DecodeString(1197144691);

	public static readonly XName XmlName05 = ResourceStrings2.DecodeString(1197145002);

	public static readonly XName XmlName06 = ResourceStrings2.DecodeString(1197240177);

	public static readonly XName XmlName07 = ResourceStrings2.DecodeString(1197241251);

	public static readonly XName XmlName08 = ResourceStrings2.DecodeString(1197144214);

	public static readonly XName XmlName09 = ResourceStrings2.DecodeString(1197460770);

	public static readonly XName XmlName10 = ResourceStrings2.DecodeString(1197144289);

	public static readonly XName XmlName11 = ResourceStrings2.DecodeString(1197126949);

	public static readonly XName XmlName12 = ResourceStrings2.DecodeString(1197246622);

	public static readonly XName XmlName13 = ResourceStrings2.DecodeString(1197126966);

	public static readonly XName XmlName14 = ResourceStrings2.DecodeString(1197126917);

	public static readonly XName XmlName15 = ResourceStrings2.DecodeString(1197146087);

	public static readonly XName XmlName16 = ResourceStrings2.DecodeString(1197146063);

	public static readonly XName XmlName17 = ResourceStrings2.DecodeString(1197233209);

	public static readonly XName XmlName18 = ResourceStrings2.DecodeString(1197127023);

	public static readonly XName XmlName19 = ResourceStrings2.DecodeString(1197145237);

	public static readonly XName XmlName20 = ResourceStrings2.DecodeString(1197145476);

	public static readonly XName XmlName21 = ResourceStrings2.DecodeString(1197145361);

	public static readonly XName XmlName22 = ResourceStrings2.DecodeString(1197228984);

	public static readonly XName XmlName23 = ResourceStrings2.DecodeString(1197251803);

	public static readonly XName XmlName24 = ResourceStrings2.DecodeString(1197228347);

	public static readonly XName XmlName25 = ResourceStrings2.DecodeString(1197138528);

	public static readonly XName XmlName26 = ResourceStrings2.DecodeString(1197127029);

	public static readonly XName XmlName27 = ResourceStrings2.DecodeString(1197344902);

	public static readonly XName XmlName28 = ResourceStrings2.DecodeString(1197126978);

	public static readonly XName XmlName29 = ResourceStrings2.DecodeString(1197460909);

	public static readonly XName XmlName30 = ResourceStrings2.DecodeString(1197126995);

	public static readonly XName XmlName31 = ResourceStrings2.DecodeString(1197438590);

	public static readonly XName XmlName32 = ResourceStrings2.DecodeString(1197438580);

	public static readonly XName XmlName33 = ResourceStrings2.DecodeString(1197369898);

	public static readonly XName XmlName34 = ResourceStrings2.DecodeString(1197139634);

	public static readonly XName XmlName35 = ResourceStrings2.DecodeString(1197139848);

	public static readonly XName XmlName36 = ResourceStrings2.DecodeString(1197407193);

	public static readonly XName XmlName37 = ResourceStrings2.DecodeString(1197322404);

	public static readonly XName XmlName38 = ResourceStrings2.DecodeString(1197460920);

	public static readonly XName XmlName39 = ResourceStrings2.DecodeString(1197128358);

	public static readonly XName XmlName40 = ResourceStrings2.DecodeString(1197407185);

	public static readonly XName XmlName41 = ResourceStrings2.DecodeString(1197139412);

	public static readonly XName XmlName42 = ResourceStrings2.DecodeString(1197139265);

	public static readonly XName XmlName43 = ResourceStrings2.DecodeString(1197140656);

	public static readonly XName XmlName44 = ResourceStrings2.DecodeString(1197140722);

	public static readonly XName XmlName45 = ResourceStrings2.DecodeString(1197140520);

	public static readonly XName XmlName46 = ResourceStrings2.DecodeString(1197404971);

	public static readonly XName XmlName47 = ResourceStrings2.DecodeString(1197140874);

	public static readonly XName XmlName48 = ResourceStrings2.DecodeString(1197140930);

	public static readonly XName XmlName49 = ResourceStrings2.DecodeString(1197347882);

	/// <summary>
	/// Uses the same decode argument as one of the values the VML text box code compares against
	/// its auto-fit style entry. The two uses stay separate: here it becomes an XName, there it is
	/// compared as a plain string.
	/// </summary>
	public static readonly XName XmlName50 = ResourceStrings2.DecodeString(1197407017);

	public static readonly XName XmlName51 = ResourceStrings2.DecodeString(1197128369);

	public static readonly XName XmlName52 = ResourceStrings2.DecodeString(1197250792);

	public static readonly XName XmlName53 = ResourceStrings2.DecodeString(1197128327);

	public static readonly XName XmlName54 = ResourceStrings2.DecodeString(1197460955);

	public static readonly XName XmlName55 = ResourceStrings2.DecodeString(1197140127);

	public static readonly XName XmlName56 = ResourceStrings2.DecodeString(1197139996);

	public static readonly XName XmlName57 = ResourceStrings2.DecodeString(1197438906);

	public static readonly XName XmlName58 = ResourceStrings2.DecodeString(1197348062);

	public static readonly XName XmlName59 = ResourceStrings2.DecodeString(1197128342);

	public static readonly XName XmlName60 = ResourceStrings2.DecodeString(1197128421);

	public static readonly XName XmlName61 = ResourceStrings2.DecodeString(1197140283);

	public static readonly XName XmlName62 = ResourceStrings2.DecodeString(1197140236);

	public static readonly XName XmlName63 = ResourceStrings2.DecodeString(1197128395);

	/// <summary>
	/// Because names are atomized, an XName built here equals one built elsewhere from the same
	/// text, so a field whose text repeats another yields the same name object.
	/// </summary>
	public static readonly XName XmlName64 = ResourceStrings2.DecodeString(1197128389);
}
