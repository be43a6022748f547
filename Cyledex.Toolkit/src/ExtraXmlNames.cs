/*
 * Holds the qualified XML names for one namespace. ResourceStrings2.DecodeString produces the
 * namespace string and every local name, and each public field joins that namespace with one
 * decoded local name into an XName. The fields are plain static members with no other logic around
 * them. The type initializer sets all of them in declaration order, so the namespace field must be
 * in place before any name is built from it.
 */
using System.Xml.Linq;

/// <summary>
/// No static constructor is declared, so the runtime may run the field initializers at any point
/// before the first field read. That single run performs all 127 DecodeString calls, even when a
/// caller needs only one name, and the runtime makes sure it happens once even under concurrent
/// first access.
/// </summary>
internal static class ExtraXmlNames
{
    /// <summary>
    /// Static initializers run in text order, so this field has to stay above the Name fields;
    /// placed after them, it would still be null when they combine it with their local names.
    /// XNamespace.Get returns the same instance for equal strings, so this namespace is equal to
    /// any other XNamespace built from the same text.
    /// </summary>
    public static XNamespace ExtraElementNamespace = XNamespace.Get(ResourceStrings2.DecodeString(1197247067));

    /// <summary>
    /// The + operator asks the namespace for the name with that local part, and LINQ to XML keeps
    /// one XName instance per namespace and local name. Repeated lookups and == comparisons against
    /// element.Name are therefore exact, ordinal and case-sensitive. A decoded local name that is
    /// not a valid XML name makes this initializer throw, and that surfaces as a
    /// TypeInitializationException on this access and every later one.
    /// </summary>
    public static XName Name1 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247384);

    public static XName Name2 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247382);

    public static XName Name3 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247458);

    public static XName Name4 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247480);

    public static XName Name5 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247476);

    public static XName Name6 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247425);

    public static XName Name7 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247453);

    public static XName Name8 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247273);

    public static XName Name9 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247271);

    public static XName Name10 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247283);

    public static XName Name11 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247244);

    /// <summary>
    /// The number in each field name records only its position in the list. The real name is
    /// available at run time through the LocalName and NamespaceName properties of the XName, or in
    /// "{namespace}local" form from ToString.
    /// </summary>
    public static XName Name12 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247257);

    public static XName Name13 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247337);

    public static XName Name14 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247359);

    public static XName Name15 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247349);

    public static XName Name16 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247297);

    public static XName Name17 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247327);

    public static XName Name18 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246632);

    public static XName Name19 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246648);

    public static XName Name20 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246646);

    public static XName Name21 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246592);

    public static XName Name22 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246622);

    public static XName Name23 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246698);

    public static XName Name24 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246688);

    public static XName Name25 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197407145);

    public static XName Name26 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246717);

    public static XName Name27 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197350432);

    public static XName Name28 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246665);

    public static XName Name29 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246683);

    public static XName Name30 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246673);

    public static XName Name31 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246508);

    /// <summary>
    /// Used with XContainer.Element or Elements, a name from this class matches only children in
    /// this namespace. A child with the same local name but no namespace, or a different one, is
    /// not returned, and Element yields null when nothing matches.
    /// </summary>
    public static XName Name32 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246526);

    public static XName Name33 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197407137);

    public static XName Name34 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246516);

    public static XName Name35 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246465);

    public static XName Name36 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246493);

    public static XName Name37 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197407161);

    public static XName Name38 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246575);

    public static XName Name39 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246587);

    public static XName Name40 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246577);

    public static XName Name41 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246540);

    public static XName Name42 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246553);

    public static XName Name43 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246888);

    public static XName Name44 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246905);

    public static XName Name45 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246900);

    public static XName Name46 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246854);

    public static XName Name47 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246865);

    public static XName Name48 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246945);

    public static XName Name49 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246963);

    public static XName Name50 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246925);

    public static XName Name51 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246942);

    public static XName Name52 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246760);

    public static XName Name53 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246753);

    public static XName Name54 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246783);

    public static XName Name55 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246728);

    public static XName Name56 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246725);

    public static XName Name57 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246740);

    public static XName Name58 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246817);

    public static XName Name59 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246832);

    public static XName Name60 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246798);

    /// <summary>
    /// If an XElement is created with one of these names and no namespace declaration is in scope,
    /// LINQ to XML writes an xmlns declaration for this namespace when the element is saved, so the
    /// qualified name survives a save and reload.
    /// </summary>
    public static XName Name61 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197407201);

    public static XName Name62 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197246808);

    public static XName Name63 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248171);

    public static XName Name64 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248164);

    public static XName Name65 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248182);

    public static XName Name66 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248143);

    public static XName Name67 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248154);

    public static XName Name68 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248145);

    public static XName Name69 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248239);

    public static XName Name70 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248229);

    public static XName Name71 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248242);

    public static XName Name72 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248201);

    /// <summary>
    /// XName converts implicitly from a "{namespace}local" string, so a name spelled out that way
    /// elsewhere compares equal to the matching field here when both parts agree.
    /// </summary>
    public static XName Name73 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248219);

    public static XName Name74 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248212);

    public static XName Name75 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248038);

    public static XName Name76 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248060);

    public static XName Name77 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248010);

    public static XName Name78 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248004);

    public static XName Name79 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248016);

    public static XName Name80 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248096);

    public static XName Name81 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248118);

    public static XName Name82 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248066);

    public static XName Name83 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248094);

    public static XName Name84 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248424);

    /// <summary>
    /// Passes the same code as XmlNames5.Name145. That class builds its names from its own
    /// namespace field, so the two fields hold one and the same XName only if both namespace
    /// strings are equal as well.
    /// </summary>
    public static XName Name85 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197251268);

    public static XName Name86 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248442);

    public static XName Name87 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248439);

    /// <summary>
    /// Shares its code with XmlNames5.Name152, under the same condition as Name85: the local parts
    /// come from one code, while the namespaces come from different fields.
    /// </summary>
    public static XName Name88 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197407193);

    public static XName Name89 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248387);

    public static XName Name90 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248409);

    public static XName Name91 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248405);

    /// <summary>
    /// Also shares its code with XmlNames5, here with Name158.
    /// </summary>
    public static XName Name92 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197251161);

    public static XName Name93 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248487);

    public static XName Name94 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248509);

    public static XName Name95 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248463);

    public static XName Name96 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248453);

    public static XName Name97 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197364386);

    public static XName Name98 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248470);

    public static XName Name99 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248300);

    public static XName Name100 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248316);

    public static XName Name101 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248267);

    /// <summary>
    /// Reading any one field forces the whole class to initialize. A failure in any initializer,
    /// not just the one for the name being read, therefore makes this field unreachable too.
    /// </summary>
    public static XName Name102 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248260);

    public static XName Name103 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248275);

    public static XName Name104 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248364);

    public static XName Name105 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248382);

    public static XName Name106 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248334);

    public static XName Name107 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248325);

    public static XName Name108 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197248342);

    public static XName Name109 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247655);

    public static XName Name110 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247665);

    public static XName Name111 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247622);

    public static XName Name112 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247632);

    public static XName Name113 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197344331);

    public static XName Name114 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247726);

    public static XName Name115 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197344321);

    public static XName Name116 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247736);

    /// <summary>
    /// The last of four codes this class shares with XmlNames5, matching that class's Name184.
    /// </summary>
    public static XName Name117 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197407017);

    public static XName Name118 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247690);

    public static XName Name119 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197406092);

    public static XName Name120 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197438906);

    public static XName Name121 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247687);

    public static XName Name122 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247696);

    public static XName Name123 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247521);

    public static XName Name124 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247537);

    public static XName Name125 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247491);

    /// <summary>
    /// Last field. A name appended after it is built in the same type-initialization pass and needs
    /// ExtraElementNamespace, which already precedes it.
    /// </summary>
    public static XName Name126 = ExtraElementNamespace + ResourceStrings2.DecodeString(1197247506);
}
