/*
 * Builds a fixed set of LINQ to XML names that share one namespace, so other code can look up or
 * create XML nodes through fields rather than literal strings. The namespace URI and every local
 * name come from ResourceStrings2.DecodeString, called with an integer key, and each of the 126
 * XName fields appends one decoded local name to XmlNamespace. All of this runs once, in static
 * field initializers, in textual order, the first time any member of the class is touched. After
 * that nothing changes: the fields are readonly and XName and XNamespace objects are immutable, so
 * callers only read them.
 */
using System.Xml.Linq;

// ReSharper disable CheckNamespace
// ReSharper disable UnusedMember.Global

internal static class XmlNames7
{
    /// <summary>
    /// Must stay the first field. Static initializers run top to bottom, and every XName below
    /// reads this value while the type initializer is still running. If it were moved below any of
    /// them, it would still be null when that field's XNamespace + string operator ran, and
    /// initialization would fail. The conversion from the decoded text goes through XNamespace.Get,
    /// so the namespace object is atomized: any other code that obtains the same URI receives this
    /// same instance.
    /// </summary>
    public static readonly XNamespace XmlNamespace = (XNamespace)ResourceStrings2.DecodeString(1197247067);
    /// <summary>
    /// XNamespace + string produces an XName in XmlNamespace whose local name is the decoded text.
    /// The XName constructor checks that text as an XML NCName, so an empty result, or one
    /// containing a colon, would throw here. Any exception from this check or from a DecodeString
    /// call reaches the first caller as a TypeInitializationException. Every later access to the
    /// class throws that exception again; initialization is not retried.
    /// </summary>
    public static readonly XName XmlName001 = XmlNamespace + ResourceStrings2.DecodeString(1197247384);
    public static readonly XName XmlName002 = XmlNamespace + ResourceStrings2.DecodeString(1197247382);
    public static readonly XName XmlName003 = XmlNamespace + ResourceStrings2.DecodeString(1197247458);
    public static readonly XName XmlName004 = XmlNamespace + ResourceStrings2.DecodeString(1197247480);
    public static readonly XName XmlName005 = XmlNamespace + ResourceStrings2.DecodeString(1197247476);
    public static readonly XName XmlName006 = XmlNamespace + ResourceStrings2.DecodeString(1197247425);
    public static readonly XName XmlName007 = XmlNamespace + ResourceStrings2.DecodeString(1197247453);
    public static readonly XName XmlName008 = XmlNamespace + ResourceStrings2.DecodeString(1197247273);
    public static readonly XName XmlName009 = XmlNamespace + ResourceStrings2.DecodeString(1197247271);
    public static readonly XName XmlName010 = XmlNamespace + ResourceStrings2.DecodeString(1197247283);
    public static readonly XName XmlName011 = XmlNamespace + ResourceStrings2.DecodeString(1197247244);
    public static readonly XName XmlName012 = XmlNamespace + ResourceStrings2.DecodeString(1197247257);
    public static readonly XName XmlName013 = XmlNamespace + ResourceStrings2.DecodeString(1197247337);
    public static readonly XName XmlName014 = XmlNamespace + ResourceStrings2.DecodeString(1197247359);
    public static readonly XName XmlName015 = XmlNamespace + ResourceStrings2.DecodeString(1197247349);
    public static readonly XName XmlName016 = XmlNamespace + ResourceStrings2.DecodeString(1197247297);
    public static readonly XName XmlName017 = XmlNamespace + ResourceStrings2.DecodeString(1197247327);
    /// <summary>
    /// XName instances are atomized, like namespaces, so names with equal namespace and local name
    /// are one object and == compares references cheaply. If two keys ever decoded to the same
    /// text, the two fields would hold the same instance and be indistinguishable to any
    /// comparison.
    /// </summary>
    public static readonly XName XmlName018 = XmlNamespace + ResourceStrings2.DecodeString(1197246632);
    public static readonly XName XmlName019 = XmlNamespace + ResourceStrings2.DecodeString(1197246648);
    public static readonly XName XmlName020 = XmlNamespace + ResourceStrings2.DecodeString(1197246646);
    public static readonly XName XmlName021 = XmlNamespace + ResourceStrings2.DecodeString(1197246592);
    public static readonly XName XmlName022 = XmlNamespace + ResourceStrings2.DecodeString(1197246622);
    public static readonly XName XmlName023 = XmlNamespace + ResourceStrings2.DecodeString(1197246698);
    public static readonly XName XmlName024 = XmlNamespace + ResourceStrings2.DecodeString(1197246688);
    public static readonly XName XmlName025 = XmlNamespace + ResourceStrings2.DecodeString(1197407145);
    public static readonly XName XmlName026 = XmlNamespace + ResourceStrings2.DecodeString(1197246717);
    public static readonly XName XmlName027 = XmlNamespace + ResourceStrings2.DecodeString(1197350432);
    public static readonly XName XmlName028 = XmlNamespace + ResourceStrings2.DecodeString(1197246665);
    public static readonly XName XmlName029 = XmlNamespace + ResourceStrings2.DecodeString(1197246683);
    public static readonly XName XmlName030 = XmlNamespace + ResourceStrings2.DecodeString(1197246673);
    public static readonly XName XmlName031 = XmlNamespace + ResourceStrings2.DecodeString(1197246508);
    public static readonly XName XmlName032 = XmlNamespace + ResourceStrings2.DecodeString(1197246526);
    public static readonly XName XmlName033 = XmlNamespace + ResourceStrings2.DecodeString(1197407137);
    /// <summary>
    /// When passed to Element, Elements, Descendants or Attribute, these names match on namespace
    /// and local name together. An element with the same local name but no namespace, or a
    /// different one, is not found. Element and Attribute then return null rather than throwing.
    /// </summary>
    public static readonly XName XmlName034 = XmlNamespace + ResourceStrings2.DecodeString(1197246516);
    public static readonly XName XmlName035 = XmlNamespace + ResourceStrings2.DecodeString(1197246465);
    public static readonly XName XmlName036 = XmlNamespace + ResourceStrings2.DecodeString(1197246493);
    public static readonly XName XmlName037 = XmlNamespace + ResourceStrings2.DecodeString(1197407161);
    public static readonly XName XmlName038 = XmlNamespace + ResourceStrings2.DecodeString(1197246575);
    public static readonly XName XmlName039 = XmlNamespace + ResourceStrings2.DecodeString(1197246587);
    public static readonly XName XmlName040 = XmlNamespace + ResourceStrings2.DecodeString(1197246577);
    public static readonly XName XmlName041 = XmlNamespace + ResourceStrings2.DecodeString(1197246540);
    public static readonly XName XmlName042 = XmlNamespace + ResourceStrings2.DecodeString(1197246553);
    public static readonly XName XmlName043 = XmlNamespace + ResourceStrings2.DecodeString(1197246888);
    public static readonly XName XmlName044 = XmlNamespace + ResourceStrings2.DecodeString(1197246905);
    public static readonly XName XmlName045 = XmlNamespace + ResourceStrings2.DecodeString(1197246900);
    public static readonly XName XmlName046 = XmlNamespace + ResourceStrings2.DecodeString(1197246854);
    public static readonly XName XmlName047 = XmlNamespace + ResourceStrings2.DecodeString(1197246865);
    public static readonly XName XmlName048 = XmlNamespace + ResourceStrings2.DecodeString(1197246945);
    public static readonly XName XmlName049 = XmlNamespace + ResourceStrings2.DecodeString(1197246963);
    public static readonly XName XmlName050 = XmlNamespace + ResourceStrings2.DecodeString(1197246925);
    /// <summary>
    /// Attributes written without a prefix are in no namespace, even when their element declares a
    /// default namespace. A lookup with one of these names therefore finds only attributes whose
    /// prefix is bound to the XmlNamespace URI.
    /// </summary>
    public static readonly XName XmlName051 = XmlNamespace + ResourceStrings2.DecodeString(1197246942);
    public static readonly XName XmlName052 = XmlNamespace + ResourceStrings2.DecodeString(1197246760);
    public static readonly XName XmlName053 = XmlNamespace + ResourceStrings2.DecodeString(1197246753);
    public static readonly XName XmlName054 = XmlNamespace + ResourceStrings2.DecodeString(1197246783);
    public static readonly XName XmlName055 = XmlNamespace + ResourceStrings2.DecodeString(1197246728);
    public static readonly XName XmlName056 = XmlNamespace + ResourceStrings2.DecodeString(1197246725);
    public static readonly XName XmlName057 = XmlNamespace + ResourceStrings2.DecodeString(1197246740);
    public static readonly XName XmlName058 = XmlNamespace + ResourceStrings2.DecodeString(1197246817);
    public static readonly XName XmlName059 = XmlNamespace + ResourceStrings2.DecodeString(1197246832);
    public static readonly XName XmlName060 = XmlNamespace + ResourceStrings2.DecodeString(1197246798);
    public static readonly XName XmlName061 = XmlNamespace + ResourceStrings2.DecodeString(1197407201);
    public static readonly XName XmlName062 = XmlNamespace + ResourceStrings2.DecodeString(1197246808);
    public static readonly XName XmlName063 = XmlNamespace + ResourceStrings2.DecodeString(1197248171);
    public static readonly XName XmlName064 = XmlNamespace + ResourceStrings2.DecodeString(1197248164);
    public static readonly XName XmlName065 = XmlNamespace + ResourceStrings2.DecodeString(1197248182);
    public static readonly XName XmlName066 = XmlNamespace + ResourceStrings2.DecodeString(1197248143);
    public static readonly XName XmlName067 = XmlNamespace + ResourceStrings2.DecodeString(1197248154);
    public static readonly XName XmlName068 = XmlNamespace + ResourceStrings2.DecodeString(1197248145);
    public static readonly XName XmlName069 = XmlNamespace + ResourceStrings2.DecodeString(1197248239);
    public static readonly XName XmlName070 = XmlNamespace + ResourceStrings2.DecodeString(1197248229);
    /// <summary>
    /// Creating nodes with these names, for example new XElement(XmlNames7.XmlName080), places them
    /// in XmlNamespace. On save, LINQ to XML writes an xmlns declaration for the URI wherever no
    /// ancestor already declares it. This keeps output consistent with what the lookups above
    /// expect to read back.
    /// </summary>
    public static readonly XName XmlName071 = XmlNamespace + ResourceStrings2.DecodeString(1197248242);
    public static readonly XName XmlName072 = XmlNamespace + ResourceStrings2.DecodeString(1197248201);
    public static readonly XName XmlName073 = XmlNamespace + ResourceStrings2.DecodeString(1197248219);
    public static readonly XName XmlName074 = XmlNamespace + ResourceStrings2.DecodeString(1197248212);
    public static readonly XName XmlName075 = XmlNamespace + ResourceStrings2.DecodeString(1197248038);
    public static readonly XName XmlName076 = XmlNamespace + ResourceStrings2.DecodeString(1197248060);
    public static readonly XName XmlName077 = XmlNamespace + ResourceStrings2.DecodeString(1197248010);
    public static readonly XName XmlName078 = XmlNamespace + ResourceStrings2.DecodeString(1197248004);
    public static readonly XName XmlName079 = XmlNamespace + ResourceStrings2.DecodeString(1197248016);
    public static readonly XName XmlName080 = XmlNamespace + ResourceStrings2.DecodeString(1197248096);
    public static readonly XName XmlName081 = XmlNamespace + ResourceStrings2.DecodeString(1197248118);
    public static readonly XName XmlName082 = XmlNamespace + ResourceStrings2.DecodeString(1197248066);
    public static readonly XName XmlName083 = XmlNamespace + ResourceStrings2.DecodeString(1197248094);
    public static readonly XName XmlName084 = XmlNamespace + ResourceStrings2.DecodeString(1197248424);
    public static readonly XName XmlName085 = XmlNamespace + ResourceStrings2.DecodeString(1197251268);
    public static readonly XName XmlName086 = XmlNamespace + ResourceStrings2.DecodeString(1197248442);
    public static readonly XName XmlName087 = XmlNamespace + ResourceStrings2.DecodeString(1197248439);
    public static readonly XName XmlName088 = XmlNamespace + ResourceStrings2.DecodeString(1197407193);
    public static readonly XName XmlName089 = XmlNamespace + ResourceStrings2.DecodeString(1197248387);
    public static readonly XName XmlName090 = XmlNamespace + ResourceStrings2.DecodeString(1197248409);
    /// <summary>
    /// The field names say nothing about the XML name they hold. To see which name a field carries,
    /// read its LocalName and NamespaceName at run time; its ToString gives the expanded
    /// "{uri}local" form.
    /// </summary>
    public static readonly XName XmlName091 = XmlNamespace + ResourceStrings2.DecodeString(1197248405);
    public static readonly XName XmlName092 = XmlNamespace + ResourceStrings2.DecodeString(1197251161);
    public static readonly XName XmlName093 = XmlNamespace + ResourceStrings2.DecodeString(1197248487);
    public static readonly XName XmlName094 = XmlNamespace + ResourceStrings2.DecodeString(1197248509);
    public static readonly XName XmlName095 = XmlNamespace + ResourceStrings2.DecodeString(1197248463);
    public static readonly XName XmlName096 = XmlNamespace + ResourceStrings2.DecodeString(1197248453);
    public static readonly XName XmlName097 = XmlNamespace + ResourceStrings2.DecodeString(1197364386);
    public static readonly XName XmlName098 = XmlNamespace + ResourceStrings2.DecodeString(1197248470);
    public static readonly XName XmlName099 = XmlNamespace + ResourceStrings2.DecodeString(1197248300);
    public static readonly XName XmlName100 = XmlNamespace + ResourceStrings2.DecodeString(1197248316);
    public static readonly XName XmlName101 = XmlNamespace + ResourceStrings2.DecodeString(1197248267);
    public static readonly XName XmlName102 = XmlNamespace + ResourceStrings2.DecodeString(1197248260);
    public static readonly XName XmlName103 = XmlNamespace + ResourceStrings2.DecodeString(1197248275);
    public static readonly XName XmlName104 = XmlNamespace + ResourceStrings2.DecodeString(1197248364);
    public static readonly XName XmlName105 = XmlNamespace + ResourceStrings2.DecodeString(1197248382);
    public static readonly XName XmlName106 = XmlNamespace + ResourceStrings2.DecodeString(1197248334);
    public static readonly XName XmlName107 = XmlNamespace + ResourceStrings2.DecodeString(1197248325);
    public static readonly XName XmlName108 = XmlNamespace + ResourceStrings2.DecodeString(1197248342);
    public static readonly XName XmlName109 = XmlNamespace + ResourceStrings2.DecodeString(1197247655);
    public static readonly XName XmlName110 = XmlNamespace + ResourceStrings2.DecodeString(1197247665);
    /// <summary>
    /// All 127 DecodeString calls are made together during the first access, even when a caller
    /// needs only one name. After that, reading a field costs no more than any static field read.
    /// </summary>
    public static readonly XName XmlName111 = XmlNamespace + ResourceStrings2.DecodeString(1197247622);
    public static readonly XName XmlName112 = XmlNamespace + ResourceStrings2.DecodeString(1197247632);
    public static readonly XName XmlName113 = XmlNamespace + ResourceStrings2.DecodeString(1197344331);
    public static readonly XName XmlName114 = XmlNamespace + ResourceStrings2.DecodeString(1197247726);
    public static readonly XName XmlName115 = XmlNamespace + ResourceStrings2.DecodeString(1197344321);
    public static readonly XName XmlName116 = XmlNamespace + ResourceStrings2.DecodeString(1197247736);
    public static readonly XName XmlName117 = XmlNamespace + ResourceStrings2.DecodeString(1197407017);
    public static readonly XName XmlName118 = XmlNamespace + ResourceStrings2.DecodeString(1197247690);
    public static readonly XName XmlName119 = XmlNamespace + ResourceStrings2.DecodeString(1197406092);
    public static readonly XName XmlName120 = XmlNamespace + ResourceStrings2.DecodeString(1197438906);
    public static readonly XName XmlName121 = XmlNamespace + ResourceStrings2.DecodeString(1197247687);
    public static readonly XName XmlName122 = XmlNamespace + ResourceStrings2.DecodeString(1197247696);
    public static readonly XName XmlName123 = XmlNamespace + ResourceStrings2.DecodeString(1197247521);
    public static readonly XName XmlName124 = XmlNamespace + ResourceStrings2.DecodeString(1197247537);
    /// <summary>
    /// New names can be added anywhere after XmlNamespace using the same pattern, as long as
    /// DecodeString accepts the key. The only ordering rule is that XmlNamespace is initialized
    /// first.
    /// </summary>
    public static readonly XName XmlName125 = XmlNamespace + ResourceStrings2.DecodeString(1197247491);
    public static readonly XName XmlName126 = XmlNamespace + ResourceStrings2.DecodeString(1197247506);
}
