/*
 * Holds one XML namespace and eighty-four element names in it as public static fields, each name
 * built at type initialization by appending a local name from ResourceStrings2 to MainNamespace.
 * All of the names share that namespace, so they match only elements qualified with it. The fields
 * are writable, and replacing one doesn't rebuild the others.
 */
using System.Xml.Linq;

internal static class XmlElementNames
{
    /// <summary>
    /// Static field initializers run in declaration order, so this must stay above every name that
    /// uses it; moved below, the additions would see a null namespace and the type initializer
    /// would throw.
    /// </summary>
    public static XNamespace MainNamespace = ResourceStrings2.GetString(1197238251);
    /// <summary>
    /// Adding a string to an XNamespace calls its GetName, and XName instances are atomized: the
    /// same namespace and local name yield the same object, so these fields compare with == as
    /// cheaply as by reference.
    /// </summary>
    public static XName XmlName01 = MainNamespace + ResourceStrings2.GetString(1197238213);
    public static XName XmlName02 = MainNamespace + ResourceStrings2.GetString(1197238059);
    public static XName XmlName03 = MainNamespace + ResourceStrings2.GetString(1197238078);
    public static XName XmlName04 = MainNamespace + ResourceStrings2.GetString(1197238024);
    public static XName XmlName05 = MainNamespace + ResourceStrings2.GetString(1197238032);
    public static XName XmlName06 = MainNamespace + ResourceStrings2.GetString(1197238138);
    public static XName XmlName07 = MainNamespace + ResourceStrings2.GetString(1197238093);
    public static XName XmlName08 = MainNamespace + ResourceStrings2.GetString(1197460770);
    public static XName XmlName09 = MainNamespace + ResourceStrings2.GetString(1197238102);
    public static XName XmlName10 = MainNamespace + ResourceStrings2.GetString(1197237411);
    public static XName XmlName11 = MainNamespace + ResourceStrings2.GetString(1197237436);
    /// <summary>
    /// A null, empty or otherwise invalid local name makes XName creation throw, and any such
    /// exception surfaces as a TypeInitializationException on first use of any field here.
    /// </summary>
    public static XName XmlName12 = MainNamespace + ResourceStrings2.GetString(1197237385);
    public static XName XmlName13 = MainNamespace + ResourceStrings2.GetString(1197237400);
    public static XName XmlName14 = MainNamespace + ResourceStrings2.GetString(1197237397);
    public static XName XmlName15 = MainNamespace + ResourceStrings2.GetString(1197364487);
    public static XName XmlName16 = MainNamespace + ResourceStrings2.GetString(1197237479);
    public static XName XmlName17 = MainNamespace + ResourceStrings2.GetString(1197237494);
    public static XName XmlName18 = MainNamespace + ResourceStrings2.GetString(1197237447);
    public static XName XmlName19 = MainNamespace + ResourceStrings2.GetString(1197237463);
    /// <summary>
    /// Because the fields aren't readonly, code that copied a name into its own variable keeps the
    /// old instance if a field is reassigned later.
    /// </summary>
    public static XName XmlName20 = MainNamespace + ResourceStrings2.GetString(1197237286);
    public static XName XmlName21 = MainNamespace + ResourceStrings2.GetString(1197237299);
    public static XName XmlName22 = MainNamespace + ResourceStrings2.GetString(1197237261);
    public static XName XmlName23 = MainNamespace + ResourceStrings2.GetString(1197237265);
    public static XName XmlName24 = MainNamespace + ResourceStrings2.GetString(1197237351);
    public static XName XmlName25 = MainNamespace + ResourceStrings2.GetString(1197237323);
    public static XName XmlName26 = MainNamespace + ResourceStrings2.GetString(1197237337);
    public static XName XmlName27 = MainNamespace + ResourceStrings2.GetString(1197237664);
    public static XName XmlName28 = MainNamespace + ResourceStrings2.GetString(1197237680);
    /// <summary>
    /// With no static constructor, the runtime may run all these initializers at any point before a
    /// field is first read, so every ResourceStrings2 lookup here happens together, once, rather
    /// than per use.
    /// </summary>
    public static XName XmlName29 = MainNamespace + ResourceStrings2.GetString(1197237639);
    public static XName XmlName30 = MainNamespace + ResourceStrings2.GetString(1197237653);
    public static XName XmlName31 = MainNamespace + ResourceStrings2.GetString(1197237735);
    public static XName XmlName32 = MainNamespace + ResourceStrings2.GetString(1197237711);
    public static XName XmlName33 = MainNamespace + ResourceStrings2.GetString(1197237723);
    public static XName XmlName34 = MainNamespace + ResourceStrings2.GetString(1197237547);
    public static XName XmlName35 = MainNamespace + ResourceStrings2.GetString(1197237561);
    public static XName XmlName36 = MainNamespace + ResourceStrings2.GetString(1197370400);
    public static XName XmlName37 = MainNamespace + ResourceStrings2.GetString(1197237518);
    public static XName XmlName38 = MainNamespace + ResourceStrings2.GetString(1197237534);
    public static XName XmlName39 = MainNamespace + ResourceStrings2.GetString(1197344028);
    public static XName XmlName40 = MainNamespace + ResourceStrings2.GetString(1197237608);
    public static XName XmlName41 = MainNamespace + ResourceStrings2.GetString(1197453981);
    public static XName XmlName42 = MainNamespace + ResourceStrings2.GetString(1197237626);
    public static XName XmlName43 = MainNamespace + ResourceStrings2.GetString(1197237578);
    /// <summary>
    /// Queries such as Element or Elements with one of these names skip an element whose local name
    /// matches but whose namespace differs or is absent.
    /// </summary>
    public static XName XmlName44 = MainNamespace + ResourceStrings2.GetString(1197237574);
    public static XName XmlName45 = MainNamespace + ResourceStrings2.GetString(1197237586);
    public static XName XmlName46 = MainNamespace + ResourceStrings2.GetString(1197238958);
    public static XName XmlName47 = MainNamespace + ResourceStrings2.GetString(1197238948);
    public static XName XmlName48 = MainNamespace + ResourceStrings2.GetString(1197460909);
    public static XName XmlName49 = MainNamespace + ResourceStrings2.GetString(1197238964);
    public static XName XmlName50 = MainNamespace + ResourceStrings2.GetString(1197238919);
    public static XName XmlName51 = MainNamespace + ResourceStrings2.GetString(1197238930);
    public static XName XmlName52 = MainNamespace + ResourceStrings2.GetString(1197239008);
    public static XName XmlName53 = MainNamespace + ResourceStrings2.GetString(1197239037);
    public static XName XmlName54 = MainNamespace + ResourceStrings2.GetString(1197238987);
    public static XName XmlName55 = MainNamespace + ResourceStrings2.GetString(1197238981);
    public static XName XmlName56 = MainNamespace + ResourceStrings2.GetString(1197238997);
    public static XName XmlName57 = MainNamespace + ResourceStrings2.GetString(1197238816);
    public static XName XmlName58 = MainNamespace + ResourceStrings2.GetString(1197238835);
    /// <summary>
    /// Two fields whose resource lookups return the same local name would hold the same XName
    /// object and be interchangeable.
    /// </summary>
    public static XName XmlName59 = MainNamespace + ResourceStrings2.GetString(1197238788);
    public static XName XmlName60 = MainNamespace + ResourceStrings2.GetString(1197407193);
    public static XName XmlName61 = MainNamespace + ResourceStrings2.GetString(1197238800);
    public static XName XmlName62 = MainNamespace + ResourceStrings2.GetString(1197238880);
    public static XName XmlName63 = MainNamespace + ResourceStrings2.GetString(1197238903);
    public static XName XmlName64 = MainNamespace + ResourceStrings2.GetString(1197238861);
    public static XName XmlName65 = MainNamespace + ResourceStrings2.GetString(1197460920);
    public static XName XmlName66 = MainNamespace + ResourceStrings2.GetString(1197238865);
    public static XName XmlName67 = MainNamespace + ResourceStrings2.GetString(1197239213);
    public static XName XmlName68 = MainNamespace + ResourceStrings2.GetString(1197239217);
    public static XName XmlName69 = MainNamespace + ResourceStrings2.GetString(1197239175);
    public static XName XmlName70 = MainNamespace + ResourceStrings2.GetString(1197239275);
    public static XName XmlName71 = MainNamespace + ResourceStrings2.GetString(1197239289);
    public static XName XmlName72 = MainNamespace + ResourceStrings2.GetString(1197237115);
    public static XName XmlName73 = MainNamespace + ResourceStrings2.GetString(1197239284);
    public static XName XmlName74 = MainNamespace + ResourceStrings2.GetString(1197239234);
    public static XName XmlName75 = MainNamespace + ResourceStrings2.GetString(1197239252);
    public static XName XmlName76 = MainNamespace + ResourceStrings2.GetString(1197239103);
    public static XName XmlName77 = MainNamespace + ResourceStrings2.GetString(1197239066);
    public static XName XmlName78 = MainNamespace + ResourceStrings2.GetString(1197239144);
    public static XName XmlName79 = MainNamespace + ResourceStrings2.GetString(1197239154);
    public static XName XmlName80 = MainNamespace + ResourceStrings2.GetString(1197246059);
    public static XName XmlName81 = MainNamespace + ResourceStrings2.GetString(1197460955);
    public static XName XmlName82 = MainNamespace + ResourceStrings2.GetString(1197239109);
    public static XName XmlName83 = MainNamespace + ResourceStrings2.GetString(1197239125);
    /// <summary>
    /// A name added after this one is still initialized after MainNamespace, in its place in
    /// declaration order.
    /// </summary>
    public static XName XmlName84 = MainNamespace + ResourceStrings2.GetString(1197407033);
}
