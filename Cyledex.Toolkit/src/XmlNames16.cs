/*
 * Builds one XML namespace and 363 qualified XML names in it, all from values returned by
 * ResourceStrings2.DecodeString, and exposes them as static readonly fields of an internal static
 * class. The runtime runs every field initializer once, in the order the fields appear, at or
 * before the first read of any field. This means all 364 decode calls happen together and are
 * never repeated. Each name is formed by adding a decoded local name to XmlNamespace, so every
 * name depends on that field being set first. LINQ to XML atomizes names, so each field holds the
 * one shared XName instance for its namespace and local name, and code elsewhere can compare names
 * by reference.
 */
using System.Xml.Linq;

/// <summary>
/// Holds no instance state and no methods, only static readonly fields, none of which can be
/// reassigned once the type initializer finishes. With no explicit static constructor, the runtime
/// may run the initializers at any point before the first field read. If any DecodeString call or
/// any name construction throws, the first access raises a TypeInitializationException. After that,
/// every later access to any field of this class throws the same way for the rest of the program's
/// run.
/// </summary>
internal static class XmlNames16
{
    /// <summary>
    /// Namespace shared by all 363 names below. The decoded value becomes an XNamespace through the
    /// implicit conversion, which returns the single atomized XNamespace object for that URI, so
    /// the same text decoded anywhere else gives an object equal by reference. This field must stay
    /// declared above every XmlNameNNN field. Static initializers run in textual order, and a name
    /// initializer that ran while XmlNamespace was still null would fail in the + operator and take
    /// the whole type down with it.
    /// </summary>
    public static readonly XNamespace XmlNamespace = ResourceStrings2.DecodeString(1197140318);

    /// <summary>
    /// Each XmlNameNNN joins XmlNamespace with one decoded local name through XNamespace's +
    /// operator. That operator returns the XName for the pair from a shared table and creates it on
    /// first request. The integer is only the argument passed to DecodeString and carries no
    /// meaning readable here; to learn the local name, call DecodeString with the same value. A
    /// local name that is null or not a valid XML NCName makes this initializer throw, which fails
    /// the whole type as described on the class.
    /// </summary>
    public static readonly XName XmlName001 = XmlNamespace + ResourceStrings2.DecodeString(1197239929);
    /// <summary>
    /// The numeric suffix in each field name only counts the declarations upward from 001 in file
    /// order and is not derived from the DecodeString argument. Reordering or renumbering these
    /// fields changes none of their values, because a name field reads only XmlNamespace and never
    /// another name field.
    /// </summary>
    public static readonly XName XmlName002 = XmlNamespace + ResourceStrings2.DecodeString(1197249297);
    public static readonly XName XmlName003 = XmlNamespace + ResourceStrings2.DecodeString(1197239447);
    public static readonly XName XmlName004 = XmlNamespace + ResourceStrings2.DecodeString(1197131713);
    public static readonly XName XmlName005 = XmlNamespace + ResourceStrings2.DecodeString(1197131731);
    public static readonly XName XmlName006 = XmlNamespace + ResourceStrings2.DecodeString(1197131552);
    public static readonly XName XmlName007 = XmlNamespace + ResourceStrings2.DecodeString(1197406809);
    public static readonly XName XmlName008 = XmlNamespace + ResourceStrings2.DecodeString(1197131572);
    public static readonly XName XmlName009 = XmlNamespace + ResourceStrings2.DecodeString(1197131526);
    public static readonly XName XmlName010 = XmlNamespace + ResourceStrings2.DecodeString(1197460883);
    public static readonly XName XmlName011 = XmlNamespace + ResourceStrings2.DecodeString(1197131551);
    public static readonly XName XmlName012 = XmlNamespace + ResourceStrings2.DecodeString(1197460770);
    /// <summary>
    /// If two DecodeString calls ever yield the same local name, their fields hold the very same
    /// XName object, because names are atomized per namespace. Equality then cannot tell them
    /// apart, and declaring another field never creates a distinct name for a local name that is
    /// already present.
    /// </summary>
    public static readonly XName XmlName013 = XmlNamespace + ResourceStrings2.DecodeString(1197247297);
    public static readonly XName XmlName014 = XmlNamespace + ResourceStrings2.DecodeString(1197406801);
    public static readonly XName XmlName015 = XmlNamespace + ResourceStrings2.DecodeString(1197131625);
    public static readonly XName XmlName016 = XmlNamespace + ResourceStrings2.DecodeString(1197131646);
    public static readonly XName XmlName017 = XmlNamespace + ResourceStrings2.DecodeString(1197131596);
    public static readonly XName XmlName018 = XmlNamespace + ResourceStrings2.DecodeString(1197131607);
    public static readonly XName XmlName019 = XmlNamespace + ResourceStrings2.DecodeString(1197130936);
    public static readonly XName XmlName020 = XmlNamespace + ResourceStrings2.DecodeString(1197130894);
    public static readonly XName XmlName021 = XmlNamespace + ResourceStrings2.DecodeString(1197130910);
    public static readonly XName XmlName022 = XmlNamespace + ResourceStrings2.DecodeString(1197130987);
    public static readonly XName XmlName023 = XmlNamespace + ResourceStrings2.DecodeString(1197130997);
    public static readonly XName XmlName024 = XmlNamespace + ResourceStrings2.DecodeString(1197130974);
    public static readonly XName XmlName025 = XmlNamespace + ResourceStrings2.DecodeString(1197130784);
    public static readonly XName XmlName026 = XmlNamespace + ResourceStrings2.DecodeString(1197130763);
    public static readonly XName XmlName027 = XmlNamespace + ResourceStrings2.DecodeString(1197144078);
    public static readonly XName XmlName028 = XmlNamespace + ResourceStrings2.DecodeString(1197130771);
    public static readonly XName XmlName029 = XmlNamespace + ResourceStrings2.DecodeString(1197130854);
    public static readonly XName XmlName030 = XmlNamespace + ResourceStrings2.DecodeString(1197130869);
    public static readonly XName XmlName031 = XmlNamespace + ResourceStrings2.DecodeString(1197130846);
    public static readonly XName XmlName032 = XmlNamespace + ResourceStrings2.DecodeString(1197131170);
    /// <summary>
    /// Matching against parsed XML uses XName equality, which compares namespace and local name
    /// together. An element with the same local name but no namespace, or a different one, matches
    /// none of these fields. Unprefixed attributes are in no namespace under the XML namespaces
    /// rules. So using one of these fields as an attribute name finds only attributes written with
    /// a prefix bound to XmlNamespace's URI.
    /// </summary>
    public static readonly XName XmlName033 = XmlNamespace + ResourceStrings2.DecodeString(1197131186);
    public static readonly XName XmlName034 = XmlNamespace + ResourceStrings2.DecodeString(1197131139);
    public static readonly XName XmlName035 = XmlNamespace + ResourceStrings2.DecodeString(1197131158);
    public static readonly XName XmlName036 = XmlNamespace + ResourceStrings2.DecodeString(1197131238);
    public static readonly XName XmlName037 = XmlNamespace + ResourceStrings2.DecodeString(1197131252);
    public static readonly XName XmlName038 = XmlNamespace + ResourceStrings2.DecodeString(1197131206);
    public static readonly XName XmlName039 = XmlNamespace + ResourceStrings2.DecodeString(1197131219);
    public static readonly XName XmlName040 = XmlNamespace + ResourceStrings2.DecodeString(1197348938);
    public static readonly XName XmlName041 = XmlNamespace + ResourceStrings2.DecodeString(1197131054);
    public static readonly XName XmlName042 = XmlNamespace + ResourceStrings2.DecodeString(1197131068);
    public static readonly XName XmlName043 = XmlNamespace + ResourceStrings2.DecodeString(1197131011);
    public static readonly XName XmlName044 = XmlNamespace + ResourceStrings2.DecodeString(1197344021);
    public static readonly XName XmlName045 = XmlNamespace + ResourceStrings2.DecodeString(1197131024);
    public static readonly XName XmlName046 = XmlNamespace + ResourceStrings2.DecodeString(1197131104);
    public static readonly XName XmlName047 = XmlNamespace + ResourceStrings2.DecodeString(1197131120);
    public static readonly XName XmlName048 = XmlNamespace + ResourceStrings2.DecodeString(1197131102);
    public static readonly XName XmlName049 = XmlNamespace + ResourceStrings2.DecodeString(1197132454);
    public static readonly XName XmlName050 = XmlNamespace + ResourceStrings2.DecodeString(1197348771);
    public static readonly XName XmlName051 = XmlNamespace + ResourceStrings2.DecodeString(1197132465);
    public static readonly XName XmlName052 = XmlNamespace + ResourceStrings2.DecodeString(1197389400);
    /// <summary>
    /// Every field here is read-only and XName is immutable, so callers can pass these instances
    /// around or keep them in their own caches. Nothing can change the namespace or local name a
    /// field refers to after initialization.
    /// </summary>
    public static readonly XName XmlName053 = XmlNamespace + ResourceStrings2.DecodeString(1197132423);
    public static readonly XName XmlName054 = XmlNamespace + ResourceStrings2.DecodeString(1197232325);
    public static readonly XName XmlName055 = XmlNamespace + ResourceStrings2.DecodeString(1197232135);
    public static readonly XName XmlName056 = XmlNamespace + ResourceStrings2.DecodeString(1197132436);
    public static readonly XName XmlName057 = XmlNamespace + ResourceStrings2.DecodeString(1197232554);
    public static readonly XName XmlName058 = XmlNamespace + ResourceStrings2.DecodeString(1197132538);
    public static readonly XName XmlName059 = XmlNamespace + ResourceStrings2.DecodeString(1197132533);
    public static readonly XName XmlName060 = XmlNamespace + ResourceStrings2.DecodeString(1197132509);
    public static readonly XName XmlName061 = XmlNamespace + ResourceStrings2.DecodeString(1197132346);
    public static readonly XName XmlName062 = XmlNamespace + ResourceStrings2.DecodeString(1197144349);
    public static readonly XName XmlName063 = XmlNamespace + ResourceStrings2.DecodeString(1197132294);
    public static readonly XName XmlName064 = XmlNamespace + ResourceStrings2.DecodeString(1197132308);
    public static readonly XName XmlName065 = XmlNamespace + ResourceStrings2.DecodeString(1197232447);
    public static readonly XName XmlName066 = XmlNamespace + ResourceStrings2.DecodeString(1197132408);
    public static readonly XName XmlName067 = XmlNamespace + ResourceStrings2.DecodeString(1197135396);
    public static readonly XName XmlName068 = XmlNamespace + ResourceStrings2.DecodeString(1197132360);
    public static readonly XName XmlName069 = XmlNamespace + ResourceStrings2.DecodeString(1197132383);
    public static readonly XName XmlName070 = XmlNamespace + ResourceStrings2.DecodeString(1197132707);
    public static readonly XName XmlName071 = XmlNamespace + ResourceStrings2.DecodeString(1197132722);
    public static readonly XName XmlName072 = XmlNamespace + ResourceStrings2.DecodeString(1197132677);
    public static readonly XName XmlName073 = XmlNamespace + ResourceStrings2.DecodeString(1197132783);
    public static readonly XName XmlName074 = XmlNamespace + ResourceStrings2.DecodeString(1197407145);
    public static readonly XName XmlName075 = XmlNamespace + ResourceStrings2.DecodeString(1197132790);
    public static readonly XName XmlName076 = XmlNamespace + ResourceStrings2.DecodeString(1197132736);
    public static readonly XName XmlName077 = XmlNamespace + ResourceStrings2.DecodeString(1197145711);
    public static readonly XName XmlName078 = XmlNamespace + ResourceStrings2.DecodeString(1197132586);
    public static readonly XName XmlName079 = XmlNamespace + ResourceStrings2.DecodeString(1197132603);
    public static readonly XName XmlName080 = XmlNamespace + ResourceStrings2.DecodeString(1197132597);
    public static readonly XName XmlName081 = XmlNamespace + ResourceStrings2.DecodeString(1197132548);
    public static readonly XName XmlName082 = XmlNamespace + ResourceStrings2.DecodeString(1197132649);
    public static readonly XName XmlName083 = XmlNamespace + ResourceStrings2.DecodeString(1197132659);
    public static readonly XName XmlName084 = XmlNamespace + ResourceStrings2.DecodeString(1197132615);
    public static readonly XName XmlName085 = XmlNamespace + ResourceStrings2.DecodeString(1197132626);
    public static readonly XName XmlName086 = XmlNamespace + ResourceStrings2.DecodeString(1197131948);
    public static readonly XName XmlName087 = XmlNamespace + ResourceStrings2.DecodeString(1197131967);
    public static readonly XName XmlName088 = XmlNamespace + ResourceStrings2.DecodeString(1197131913);
    public static readonly XName XmlName089 = XmlNamespace + ResourceStrings2.DecodeString(1197131935);
    public static readonly XName XmlName090 = XmlNamespace + ResourceStrings2.DecodeString(1197132002);
    public static readonly XName XmlName091 = XmlNamespace + ResourceStrings2.DecodeString(1197132017);
    public static readonly XName XmlName092 = XmlNamespace + ResourceStrings2.DecodeString(1197131968);
    /// <summary>
    /// The runtime runs the type initializer once, even when several threads make their first read
    /// at the same moment. Other threads wait until it completes, so no reader sees a partly built
    /// set in which later fields are still null.
    /// </summary>
    public static readonly XName XmlName093 = XmlNamespace + ResourceStrings2.DecodeString(1197145259);
    public static readonly XName XmlName094 = XmlNamespace + ResourceStrings2.DecodeString(1197131990);
    public static readonly XName XmlName095 = XmlNamespace + ResourceStrings2.DecodeString(1197131815);
    public static readonly XName XmlName096 = XmlNamespace + ResourceStrings2.DecodeString(1197236102);
    public static readonly XName XmlName097 = XmlNamespace + ResourceStrings2.DecodeString(1197131828);
    public static readonly XName XmlName098 = XmlNamespace + ResourceStrings2.DecodeString(1197131778);
    public static readonly XName XmlName099 = XmlNamespace + ResourceStrings2.DecodeString(1197131801);
    public static readonly XName XmlName100 = XmlNamespace + ResourceStrings2.DecodeString(1197407137);
    public static readonly XName XmlName101 = XmlNamespace + ResourceStrings2.DecodeString(1197131885);
    public static readonly XName XmlName102 = XmlNamespace + ResourceStrings2.DecodeString(1197131903);
    public static readonly XName XmlName103 = XmlNamespace + ResourceStrings2.DecodeString(1197131852);
    public static readonly XName XmlName104 = XmlNamespace + ResourceStrings2.DecodeString(1197250225);
    public static readonly XName XmlName105 = XmlNamespace + ResourceStrings2.DecodeString(1197131869);
    public static readonly XName XmlName106 = XmlNamespace + ResourceStrings2.DecodeString(1197132206);
    public static readonly XName XmlName107 = XmlNamespace + ResourceStrings2.DecodeString(1197132221);
    public static readonly XName XmlName108 = XmlNamespace + ResourceStrings2.DecodeString(1197250191);
    public static readonly XName XmlName109 = XmlNamespace + ResourceStrings2.DecodeString(1197407161);
    public static readonly XName XmlName110 = XmlNamespace + ResourceStrings2.DecodeString(1197235550);
    public static readonly XName XmlName111 = XmlNamespace + ResourceStrings2.DecodeString(1197132160);
    public static readonly XName XmlName112 = XmlNamespace + ResourceStrings2.DecodeString(1197145214);
    /// <summary>
    /// The + operator treats the decoded string purely as a local name. A value containing braces
    /// or a colon is not split into namespace or prefix parts here; it reaches XName whole, and the
    /// NCName check rejects it by throwing during type initialization.
    /// </summary>
    public static readonly XName XmlName113 = XmlNamespace + ResourceStrings2.DecodeString(1197132178);
    public static readonly XName XmlName114 = XmlNamespace + ResourceStrings2.DecodeString(1197132259);
    public static readonly XName XmlName115 = XmlNamespace + ResourceStrings2.DecodeString(1197132273);
    public static readonly XName XmlName116 = XmlNamespace + ResourceStrings2.DecodeString(1197370400);
    public static readonly XName XmlName117 = XmlNamespace + ResourceStrings2.DecodeString(1197132230);
    public static readonly XName XmlName118 = XmlNamespace + ResourceStrings2.DecodeString(1197145489);
    public static readonly XName XmlName119 = XmlNamespace + ResourceStrings2.DecodeString(1197132242);
    public static readonly XName XmlName120 = XmlNamespace + ResourceStrings2.DecodeString(1197132065);
    public static readonly XName XmlName121 = XmlNamespace + ResourceStrings2.DecodeString(1197132083);
    public static readonly XName XmlName122 = XmlNamespace + ResourceStrings2.DecodeString(1197132033);
    public static readonly XName XmlName123 = XmlNamespace + ResourceStrings2.DecodeString(1197461100);
    public static readonly XName XmlName124 = XmlNamespace + ResourceStrings2.DecodeString(1197228627);
    public static readonly XName XmlName125 = XmlNamespace + ResourceStrings2.DecodeString(1197241836);
    public static readonly XName XmlName126 = XmlNamespace + ResourceStrings2.DecodeString(1197406145);
    public static readonly XName XmlName127 = XmlNamespace + ResourceStrings2.DecodeString(1197132055);
    public static readonly XName XmlName128 = XmlNamespace + ResourceStrings2.DecodeString(1197145442);
    public static readonly XName XmlName129 = XmlNamespace + ResourceStrings2.DecodeString(1197132129);
    public static readonly XName XmlName130 = XmlNamespace + ResourceStrings2.DecodeString(1197132144);
    public static readonly XName XmlName131 = XmlNamespace + ResourceStrings2.DecodeString(1197241658);
    public static readonly XName XmlName132 = XmlNamespace + ResourceStrings2.DecodeString(1197132099);
    public static readonly XName XmlName133 = XmlNamespace + ResourceStrings2.DecodeString(1197132116);
    public static readonly XName XmlName134 = XmlNamespace + ResourceStrings2.DecodeString(1197238384);
    public static readonly XName XmlName135 = XmlNamespace + ResourceStrings2.DecodeString(1197133499);
    public static readonly XName XmlName136 = XmlNamespace + ResourceStrings2.DecodeString(1197133448);
    public static readonly XName XmlName137 = XmlNamespace + ResourceStrings2.DecodeString(1197133465);
    public static readonly XName XmlName138 = XmlNamespace + ResourceStrings2.DecodeString(1197133551);
    public static readonly XName XmlName139 = XmlNamespace + ResourceStrings2.DecodeString(1197133565);
    public static readonly XName XmlName140 = XmlNamespace + ResourceStrings2.DecodeString(1197133504);
    public static readonly XName XmlName141 = XmlNamespace + ResourceStrings2.DecodeString(1197228347);
    public static readonly XName XmlName142 = XmlNamespace + ResourceStrings2.DecodeString(1197328172);
    /// <summary>
    /// Each initializer stands alone: it reads XmlNamespace, calls DecodeString once and stores the
    /// result only in the field on its own line. A wrong decoded value affects only that field's
    /// value, unless the call throws, in which case the whole type fails. A new name can go
    /// anywhere after XmlNamespace, for the same reason.
    /// </summary>
    public static readonly XName XmlName143 = XmlNamespace + ResourceStrings2.DecodeString(1197133533);
    public static readonly XName XmlName144 = XmlNamespace + ResourceStrings2.DecodeString(1197138528);
    public static readonly XName XmlName145 = XmlNamespace + ResourceStrings2.DecodeString(1197229583);
    public static readonly XName XmlName146 = XmlNamespace + ResourceStrings2.DecodeString(1197133359);
    public static readonly XName XmlName147 = XmlNamespace + ResourceStrings2.DecodeString(1197407105);
    public static readonly XName XmlName148 = XmlNamespace + ResourceStrings2.DecodeString(1197133372);
    public static readonly XName XmlName149 = XmlNamespace + ResourceStrings2.DecodeString(1197138922);
    public static readonly XName XmlName150 = XmlNamespace + ResourceStrings2.DecodeString(1197133325);
    public static readonly XName XmlName151 = XmlNamespace + ResourceStrings2.DecodeString(1197133328);
    public static readonly XName XmlName152 = XmlNamespace + ResourceStrings2.DecodeString(1197133412);
    public static readonly XName XmlName153 = XmlNamespace + ResourceStrings2.DecodeString(1197133384);
    public static readonly XName XmlName154 = XmlNamespace + ResourceStrings2.DecodeString(1197133401);
    public static readonly XName XmlName155 = XmlNamespace + ResourceStrings2.DecodeString(1197138767);
    public static readonly XName XmlName156 = XmlNamespace + ResourceStrings2.DecodeString(1197133398);
    public static readonly XName XmlName157 = XmlNamespace + ResourceStrings2.DecodeString(1197407121);
    public static readonly XName XmlName158 = XmlNamespace + ResourceStrings2.DecodeString(1197133730);
    public static readonly XName XmlName159 = XmlNamespace + ResourceStrings2.DecodeString(1197133752);
    public static readonly XName XmlName160 = XmlNamespace + ResourceStrings2.DecodeString(1197460909);
    public static readonly XName XmlName161 = XmlNamespace + ResourceStrings2.DecodeString(1197327839);
    public static readonly XName XmlName162 = XmlNamespace + ResourceStrings2.DecodeString(1197133751);
    public static readonly XName XmlName163 = XmlNamespace + ResourceStrings2.DecodeString(1197133721);
    public static readonly XName XmlName164 = XmlNamespace + ResourceStrings2.DecodeString(1197407201);
    public static readonly XName XmlName165 = XmlNamespace + ResourceStrings2.DecodeString(1197133800);
    public static readonly XName XmlName166 = XmlNamespace + ResourceStrings2.DecodeString(1197242393);
    public static readonly XName XmlName167 = XmlNamespace + ResourceStrings2.DecodeString(1197133799);
    public static readonly XName XmlName168 = XmlNamespace + ResourceStrings2.DecodeString(1197138039);
    public static readonly XName XmlName169 = XmlNamespace + ResourceStrings2.DecodeString(1197133810);
    public static readonly XName XmlName170 = XmlNamespace + ResourceStrings2.DecodeString(1197137997);
    public static readonly XName XmlName171 = XmlNamespace + ResourceStrings2.DecodeString(1197133760);
    public static readonly XName XmlName172 = XmlNamespace + ResourceStrings2.DecodeString(1197133780);
    public static readonly XName XmlName173 = XmlNamespace + ResourceStrings2.DecodeString(1197133601);
    public static readonly XName XmlName174 = XmlNamespace + ResourceStrings2.DecodeString(1197133619);
    public static readonly XName XmlName175 = XmlNamespace + ResourceStrings2.DecodeString(1197133571);
    public static readonly XName XmlName176 = XmlNamespace + ResourceStrings2.DecodeString(1197133584);
    public static readonly XName XmlName177 = XmlNamespace + ResourceStrings2.DecodeString(1197133667);
    public static readonly XName XmlName178 = XmlNamespace + ResourceStrings2.DecodeString(1197133685);
    public static readonly XName XmlName179 = XmlNamespace + ResourceStrings2.DecodeString(1197133656);
    public static readonly XName XmlName180 = XmlNamespace + ResourceStrings2.DecodeString(1197132972);
    public static readonly XName XmlName181 = XmlNamespace + ResourceStrings2.DecodeString(1197132965);
    public static readonly XName XmlName182 = XmlNamespace + ResourceStrings2.DecodeString(1197132977);
    public static readonly XName XmlName183 = XmlNamespace + ResourceStrings2.DecodeString(1197132943);
    public static readonly XName XmlName184 = XmlNamespace + ResourceStrings2.DecodeString(1197323568);
    public static readonly XName XmlName185 = XmlNamespace + ResourceStrings2.DecodeString(1197407225);
    public static readonly XName XmlName186 = XmlNamespace + ResourceStrings2.DecodeString(1197369898);
    public static readonly XName XmlName187 = XmlNamespace + ResourceStrings2.DecodeString(1197132959);
    public static readonly XName XmlName188 = XmlNamespace + ResourceStrings2.DecodeString(1197132948);
    public static readonly XName XmlName189 = XmlNamespace + ResourceStrings2.DecodeString(1197244996);
    public static readonly XName XmlName190 = XmlNamespace + ResourceStrings2.DecodeString(1197133027);
    public static readonly XName XmlName191 = XmlNamespace + ResourceStrings2.DecodeString(1197133053);
    public static readonly XName XmlName192 = XmlNamespace + ResourceStrings2.DecodeString(1197133004);
    /// <summary>
    /// The argument values differ from line to line, and nothing in this class depends on their
    /// size or order. Each value matters only to DecodeString, so changing one changes just the
    /// name of the field on that line.
    /// </summary>
    public static readonly XName XmlName193 = XmlNamespace + ResourceStrings2.DecodeString(1197328143);
    public static readonly XName XmlName194 = XmlNamespace + ResourceStrings2.DecodeString(1197328159);
    public static readonly XName XmlName195 = XmlNamespace + ResourceStrings2.DecodeString(1197132997);
    public static readonly XName XmlName196 = XmlNamespace + ResourceStrings2.DecodeString(1197133008);
    public static readonly XName XmlName197 = XmlNamespace + ResourceStrings2.DecodeString(1197132845);
    public static readonly XName XmlName198 = XmlNamespace + ResourceStrings2.DecodeString(1197132850);
    public static readonly XName XmlName199 = XmlNamespace + ResourceStrings2.DecodeString(1197132812);
    public static readonly XName XmlName200 = XmlNamespace + ResourceStrings2.DecodeString(1197132831);
    public static readonly XName XmlName201 = XmlNamespace + ResourceStrings2.DecodeString(1197132905);
    public static readonly XName XmlName202 = XmlNamespace + ResourceStrings2.DecodeString(1197132921);
    public static readonly XName XmlName203 = XmlNamespace + ResourceStrings2.DecodeString(1197230413);
    public static readonly XName XmlName204 = XmlNamespace + ResourceStrings2.DecodeString(1197132878);
    public static readonly XName XmlName205 = XmlNamespace + ResourceStrings2.DecodeString(1197407177);
    public static readonly XName XmlName206 = XmlNamespace + ResourceStrings2.DecodeString(1197452838);
    public static readonly XName XmlName207 = XmlNamespace + ResourceStrings2.DecodeString(1197132894);
    public static readonly XName XmlName208 = XmlNamespace + ResourceStrings2.DecodeString(1197133230);
    public static readonly XName XmlName209 = XmlNamespace + ResourceStrings2.DecodeString(1197133247);
    public static readonly XName XmlName210 = XmlNamespace + ResourceStrings2.DecodeString(1197328239);
    public static readonly XName XmlName211 = XmlNamespace + ResourceStrings2.DecodeString(1197133198);
    public static readonly XName XmlName212 = XmlNamespace + ResourceStrings2.DecodeString(1197328253);
    public static readonly XName XmlName213 = XmlNamespace + ResourceStrings2.DecodeString(1197133210);
    public static readonly XName XmlName214 = XmlNamespace + ResourceStrings2.DecodeString(1197139494);
    public static readonly XName XmlName215 = XmlNamespace + ResourceStrings2.DecodeString(1197133288);
    public static readonly XName XmlName216 = XmlNamespace + ResourceStrings2.DecodeString(1197133304);
    public static readonly XName XmlName217 = XmlNamespace + ResourceStrings2.DecodeString(1197133257);
    public static readonly XName XmlName218 = XmlNamespace + ResourceStrings2.DecodeString(1197133279);
    public static readonly XName XmlName219 = XmlNamespace + ResourceStrings2.DecodeString(1197232042);
    public static readonly XName XmlName220 = XmlNamespace + ResourceStrings2.DecodeString(1197133100);
    public static readonly XName XmlName221 = XmlNamespace + ResourceStrings2.DecodeString(1197133116);
    public static readonly XName XmlName222 = XmlNamespace + ResourceStrings2.DecodeString(1197133069);
    public static readonly XName XmlName223 = XmlNamespace + ResourceStrings2.DecodeString(1197133074);
    public static readonly XName XmlName224 = XmlNamespace + ResourceStrings2.DecodeString(1197133177);
    public static readonly XName XmlName225 = XmlNamespace + ResourceStrings2.DecodeString(1197133121);
    public static readonly XName XmlName226 = XmlNamespace + ResourceStrings2.DecodeString(1197133143);
    public static readonly XName XmlName227 = XmlNamespace + ResourceStrings2.DecodeString(1197126308);
    public static readonly XName XmlName228 = XmlNamespace + ResourceStrings2.DecodeString(1197126282);
    public static readonly XName XmlName229 = XmlNamespace + ResourceStrings2.DecodeString(1197126301);
    public static readonly XName XmlName230 = XmlNamespace + ResourceStrings2.DecodeString(1197126374);
    public static readonly XName XmlName231 = XmlNamespace + ResourceStrings2.DecodeString(1197126347);
    public static readonly XName XmlName232 = XmlNamespace + ResourceStrings2.DecodeString(1197126358);
    public static readonly XName XmlName233 = XmlNamespace + ResourceStrings2.DecodeString(1197126204);
    public static readonly XName XmlName234 = XmlNamespace + ResourceStrings2.DecodeString(1197126147);
    public static readonly XName XmlName235 = XmlNamespace + ResourceStrings2.DecodeString(1197126164);
    public static readonly XName XmlName236 = XmlNamespace + ResourceStrings2.DecodeString(1197327558);
    public static readonly XName XmlName237 = XmlNamespace + ResourceStrings2.DecodeString(1197231311);
    public static readonly XName XmlName238 = XmlNamespace + ResourceStrings2.DecodeString(1197126270);
    public static readonly XName XmlName239 = XmlNamespace + ResourceStrings2.DecodeString(1197126223);
    public static readonly XName XmlName240 = XmlNamespace + ResourceStrings2.DecodeString(1197126236);
    public static readonly XName XmlName241 = XmlNamespace + ResourceStrings2.DecodeString(1197126590);
    public static readonly XName XmlName242 = XmlNamespace + ResourceStrings2.DecodeString(1197126528);
    /// <summary>
    /// When one of these fields is used as the name of a new element, LINQ to XML writes that
    /// element in XmlNamespace. The XName stores no prefix; on output the serializer picks the
    /// prefix from the namespace declarations in scope, or declares the namespace itself.
    /// </summary>
    public static readonly XName XmlName243 = XmlNamespace + ResourceStrings2.DecodeString(1197126635);
    public static readonly XName XmlName244 = XmlNamespace + ResourceStrings2.DecodeString(1197407193);
    public static readonly XName XmlName245 = XmlNamespace + ResourceStrings2.DecodeString(1197126643);
    public static readonly XName XmlName246 = XmlNamespace + ResourceStrings2.DecodeString(1197126601);
    public static readonly XName XmlName247 = XmlNamespace + ResourceStrings2.DecodeString(1197126619);
    public static readonly XName XmlName248 = XmlNamespace + ResourceStrings2.DecodeString(1197126442);
    public static readonly XName XmlName249 = XmlNamespace + ResourceStrings2.DecodeString(1197126458);
    public static readonly XName XmlName250 = XmlNamespace + ResourceStrings2.DecodeString(1197126451);
    public static readonly XName XmlName251 = XmlNamespace + ResourceStrings2.DecodeString(1197126409);
    public static readonly XName XmlName252 = XmlNamespace + ResourceStrings2.DecodeString(1197126404);
    public static readonly XName XmlName253 = XmlNamespace + ResourceStrings2.DecodeString(1197126419);
    public static readonly XName XmlName254 = XmlNamespace + ResourceStrings2.DecodeString(1197126505);
    public static readonly XName XmlName255 = XmlNamespace + ResourceStrings2.DecodeString(1197126503);
    public static readonly XName XmlName256 = XmlNamespace + ResourceStrings2.DecodeString(1197126519);
    public static readonly XName XmlName257 = XmlNamespace + ResourceStrings2.DecodeString(1197126468);
    public static readonly XName XmlName258 = XmlNamespace + ResourceStrings2.DecodeString(1197126487);
    public static readonly XName XmlName259 = XmlNamespace + ResourceStrings2.DecodeString(1197125818);
    public static readonly XName XmlName260 = XmlNamespace + ResourceStrings2.DecodeString(1197125770);
    public static readonly XName XmlName261 = XmlNamespace + ResourceStrings2.DecodeString(1197125761);
    public static readonly XName XmlName262 = XmlNamespace + ResourceStrings2.DecodeString(1197125789);
    public static readonly XName XmlName263 = XmlNamespace + ResourceStrings2.DecodeString(1197460920);
    public static readonly XName XmlName264 = XmlNamespace + ResourceStrings2.DecodeString(1197125868);
    public static readonly XName XmlName265 = XmlNamespace + ResourceStrings2.DecodeString(1197125882);
    public static readonly XName XmlName266 = XmlNamespace + ResourceStrings2.DecodeString(1197125875);
    public static readonly XName XmlName267 = XmlNamespace + ResourceStrings2.DecodeString(1197125833);
    public static readonly XName XmlName268 = XmlNamespace + ResourceStrings2.DecodeString(1197125849);
    public static readonly XName XmlName269 = XmlNamespace + ResourceStrings2.DecodeString(1197125673);
    public static readonly XName XmlName270 = XmlNamespace + ResourceStrings2.DecodeString(1197125687);
    public static readonly XName XmlName271 = XmlNamespace + ResourceStrings2.DecodeString(1197125663);
    public static readonly XName XmlName272 = XmlNamespace + ResourceStrings2.DecodeString(1197125742);
    /// <summary>
    /// Every field's Namespace property returns the same object as XmlNamespace, because the names
    /// were built from it. Code can therefore test whether a name belongs to this set's namespace
    /// by comparing its Namespace with XmlNames16.XmlNamespace, without decoding anything again.
    /// </summary>
    public static readonly XName XmlName273 = XmlNamespace + ResourceStrings2.DecodeString(1197251161);
    public static readonly XName XmlName274 = XmlNamespace + ResourceStrings2.DecodeString(1197125732);
    public static readonly XName XmlName275 = XmlNamespace + ResourceStrings2.DecodeString(1197125746);
    public static readonly XName XmlName276 = XmlNamespace + ResourceStrings2.DecodeString(1197125704);
    public static readonly XName XmlName277 = XmlNamespace + ResourceStrings2.DecodeString(1197407185);
    public static readonly XName XmlName278 = XmlNamespace + ResourceStrings2.DecodeString(1197125703);
    public static readonly XName XmlName279 = XmlNamespace + ResourceStrings2.DecodeString(1197138974);
    public static readonly XName XmlName280 = XmlNamespace + ResourceStrings2.DecodeString(1197125718);
    public static readonly XName XmlName281 = XmlNamespace + ResourceStrings2.DecodeString(1197236892);
    public static readonly XName XmlName282 = XmlNamespace + ResourceStrings2.DecodeString(1197126051);
    public static readonly XName XmlName283 = XmlNamespace + ResourceStrings2.DecodeString(1197126070);
    public static readonly XName XmlName284 = XmlNamespace + ResourceStrings2.DecodeString(1197136530);
    public static readonly XName XmlName285 = XmlNamespace + ResourceStrings2.DecodeString(1197126042);
    public static readonly XName XmlName286 = XmlNamespace + ResourceStrings2.DecodeString(1197236937);
    public static readonly XName XmlName287 = XmlNamespace + ResourceStrings2.DecodeString(1197126033);
    public static readonly XName XmlName288 = XmlNamespace + ResourceStrings2.DecodeString(1197139416);
    public static readonly XName XmlName289 = XmlNamespace + ResourceStrings2.DecodeString(1197126119);
    public static readonly XName XmlName290 = XmlNamespace + ResourceStrings2.DecodeString(1197126133);
    public static readonly XName XmlName291 = XmlNamespace + ResourceStrings2.DecodeString(1197126085);
    public static readonly XName XmlName292 = XmlNamespace + ResourceStrings2.DecodeString(1197125928);
    /// <summary>
    /// An XName's string form is the expanded name, with the namespace URI in braces followed by
    /// the local name. Calling ToString or logging one of these fields therefore shows the full URI
    /// rather than a prefix. Use LocalName or Namespace to read the two parts separately.
    /// </summary>
    public static readonly XName XmlName293 = XmlNamespace + ResourceStrings2.DecodeString(1197139412);
    public static readonly XName XmlName294 = XmlNamespace + ResourceStrings2.DecodeString(1197125948);
    public static readonly XName XmlName295 = XmlNamespace + ResourceStrings2.DecodeString(1197125901);
    public static readonly XName XmlName296 = XmlNamespace + ResourceStrings2.DecodeString(1197125917);
    public static readonly XName XmlName297 = XmlNamespace + ResourceStrings2.DecodeString(1197125986);
    public static readonly XName XmlName298 = XmlNamespace + ResourceStrings2.DecodeString(1197126012);
    public static readonly XName XmlName299 = XmlNamespace + ResourceStrings2.DecodeString(1197141737);
    public static readonly XName XmlName300 = XmlNamespace + ResourceStrings2.DecodeString(1197125958);
    public static readonly XName XmlName301 = XmlNamespace + ResourceStrings2.DecodeString(1197125974);
    public static readonly XName XmlName302 = XmlNamespace + ResourceStrings2.DecodeString(1197140499);
    public static readonly XName XmlName303 = XmlNamespace + ResourceStrings2.DecodeString(1197127335);
    public static readonly XName XmlName304 = XmlNamespace + ResourceStrings2.DecodeString(1197127307);
    public static readonly XName XmlName305 = XmlNamespace + ResourceStrings2.DecodeString(1197127324);
    public static readonly XName XmlName306 = XmlNamespace + ResourceStrings2.DecodeString(1197127404);
    public static readonly XName XmlName307 = XmlNamespace + ResourceStrings2.DecodeString(1197127410);
    public static readonly XName XmlName308 = XmlNamespace + ResourceStrings2.DecodeString(1197127366);
    public static readonly XName XmlName309 = XmlNamespace + ResourceStrings2.DecodeString(1197127382);
    public static readonly XName XmlName310 = XmlNamespace + ResourceStrings2.DecodeString(1197127212);
    public static readonly XName XmlName311 = XmlNamespace + ResourceStrings2.DecodeString(1197127227);
    public static readonly XName XmlName312 = XmlNamespace + ResourceStrings2.DecodeString(1197236442);
    /// <summary>
    /// XName's == operator compares references, which atomization makes correct, so testing a
    /// node's Name against one of these fields is a pointer check rather than a string comparison.
    /// A name built elsewhere from the same namespace URI and local name is the same object and
    /// compares equal.
    /// </summary>
    public static readonly XName XmlName313 = XmlNamespace + ResourceStrings2.DecodeString(1197127217);
    public static readonly XName XmlName314 = XmlNamespace + ResourceStrings2.DecodeString(1197236227);
    public static readonly XName XmlName315 = XmlNamespace + ResourceStrings2.DecodeString(1197407017);
    public static readonly XName XmlName316 = XmlNamespace + ResourceStrings2.DecodeString(1197127174);
    public static readonly XName XmlName317 = XmlNamespace + ResourceStrings2.DecodeString(1197348900);
    public static readonly XName XmlName318 = XmlNamespace + ResourceStrings2.DecodeString(1197127185);
    public static readonly XName XmlName319 = XmlNamespace + ResourceStrings2.DecodeString(1197127271);
    public static readonly XName XmlName320 = XmlNamespace + ResourceStrings2.DecodeString(1197127242);
    public static readonly XName XmlName321 = XmlNamespace + ResourceStrings2.DecodeString(1197127258);
    public static readonly XName XmlName322 = XmlNamespace + ResourceStrings2.DecodeString(1197127595);
    public static readonly XName XmlName323 = XmlNamespace + ResourceStrings2.DecodeString(1197333621);
    public static readonly XName XmlName324 = XmlNamespace + ResourceStrings2.DecodeString(1197127588);
    public static readonly XName XmlName325 = XmlNamespace + ResourceStrings2.DecodeString(1197127564);
    public static readonly XName XmlName326 = XmlNamespace + ResourceStrings2.DecodeString(1197127569);
    public static readonly XName XmlName327 = XmlNamespace + ResourceStrings2.DecodeString(1197421171);
    public static readonly XName XmlName328 = XmlNamespace + ResourceStrings2.DecodeString(1197127655);
    public static readonly XName XmlName329 = XmlNamespace + ResourceStrings2.DecodeString(1197127671);
    public static readonly XName XmlName330 = XmlNamespace + ResourceStrings2.DecodeString(1197127620);
    public static readonly XName XmlName331 = XmlNamespace + ResourceStrings2.DecodeString(1197236675);
    public static readonly XName XmlName332 = XmlNamespace + ResourceStrings2.DecodeString(1197460955);
    public static readonly XName XmlName333 = XmlNamespace + ResourceStrings2.DecodeString(1197127633);
    public static readonly XName XmlName334 = XmlNamespace + ResourceStrings2.DecodeString(1197127469);
    public static readonly XName XmlName335 = XmlNamespace + ResourceStrings2.DecodeString(1197127476);
    public static readonly XName XmlName336 = XmlNamespace + ResourceStrings2.DecodeString(1197127437);
    public static readonly XName XmlName337 = XmlNamespace + ResourceStrings2.DecodeString(1197127451);
    public static readonly XName XmlName338 = XmlNamespace + ResourceStrings2.DecodeString(1197349056);
    public static readonly XName XmlName339 = XmlNamespace + ResourceStrings2.DecodeString(1197127446);
    public static readonly XName XmlName340 = XmlNamespace + ResourceStrings2.DecodeString(1197407009);
    public static readonly XName XmlName341 = XmlNamespace + ResourceStrings2.DecodeString(1197127527);
    public static readonly XName XmlName342 = XmlNamespace + ResourceStrings2.DecodeString(1197127538);
    public static readonly XName XmlName343 = XmlNamespace + ResourceStrings2.DecodeString(1197127501);
    public static readonly XName XmlName344 = XmlNamespace + ResourceStrings2.DecodeString(1197407033);
    public static readonly XName XmlName345 = XmlNamespace + ResourceStrings2.DecodeString(1197438906);
    public static readonly XName XmlName346 = XmlNamespace + ResourceStrings2.DecodeString(1197385136);
    public static readonly XName XmlName347 = XmlNamespace + ResourceStrings2.DecodeString(1197127513);
    public static readonly XName XmlName348 = XmlNamespace + ResourceStrings2.DecodeString(1197126829);
    public static readonly XName XmlName349 = XmlNamespace + ResourceStrings2.DecodeString(1197226311);
    public static readonly XName XmlName350 = XmlNamespace + ResourceStrings2.DecodeString(1197140467);
    public static readonly XName XmlName351 = XmlNamespace + ResourceStrings2.DecodeString(1197126846);
    public static readonly XName XmlName352 = XmlNamespace + ResourceStrings2.DecodeString(1197126792);
    public static readonly XName XmlName353 = XmlNamespace + ResourceStrings2.DecodeString(1197126811);
    public static readonly XName XmlName354 = XmlNamespace + ResourceStrings2.DecodeString(1197126807);
    public static readonly XName XmlName355 = XmlNamespace + ResourceStrings2.DecodeString(1197126904);
    /// <summary>
    /// Last of the 363 names, all in XmlNamespace. Its initializer is the final step of the type
    /// initializer, so any field read from outside sees this one already set.
    /// </summary>
    public static readonly XName XmlName356 = XmlNamespace + ResourceStrings2.DecodeString(1197126850);
    public static readonly XName XmlName357 = XmlNamespace + ResourceStrings2.DecodeString(1197126866);
    public static readonly XName XmlName358 = XmlNamespace + ResourceStrings2.DecodeString(1197126694);
    public static readonly XName XmlName359 = XmlNamespace + ResourceStrings2.DecodeString(1197406985);
    public static readonly XName XmlName360 = XmlNamespace + ResourceStrings2.DecodeString(1197126664);
    public static readonly XName XmlName361 = XmlNamespace + ResourceStrings2.DecodeString(1197126657);
    public static readonly XName XmlName362 = XmlNamespace + ResourceStrings2.DecodeString(1197126673);
    public static readonly XName XmlName363 = XmlNamespace + ResourceStrings2.DecodeString(1197126759);
}
