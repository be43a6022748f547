/*
 * Defines a second set of qualified XML names, built the same way as ExtraXmlNames but against a
 * namespace of its own. ResourceStrings2.DecodeString supplies the namespace string and each local
 * name, and every public field pairs ElementNamespace with one decoded local name. The class holds
 * no other state or logic. All 196 decode calls happen in the type initializer in declaration
 * order, so ElementNamespace has to be assigned before the first Name field reads it.
 */
using System.Xml.Linq;

/// <summary>
/// Without a static constructor the class is marked beforefieldinit, which lets the runtime run the
/// initializers at any time before a field is first read rather than at a fixed point. Either way
/// they run once, and the runtime blocks other threads until that run finishes.
/// </summary>
internal static class XmlNames5
{
    /// <summary>
    /// Built from a different code than ExtraXmlNames.ExtraElementNamespace, so names here compare
    /// unequal to names there unless the two decoded namespace strings are identical. Moving this
    /// field below any Name field would leave it null when that field's initializer runs.
    /// </summary>
    public static XNamespace ElementNamespace = XNamespace.Get(ResourceStrings2.DecodeString(1197437301));

    /// <summary>
    /// Name1 shows the pattern every field follows: an XNamespace plus a string yields an atomized
    /// XName. A later element.Name == XmlNames5.Name1 test is then a reference comparison that is
    /// exact and case-sensitive. An invalid local name throws while the class is being initialized.
    /// </summary>
    public static XName Name1 = ElementNamespace + ResourceStrings2.DecodeString(1197249457);

    public static XName Name2 = ElementNamespace + ResourceStrings2.DecodeString(1197249411);

    public static XName Name3 = ElementNamespace + ResourceStrings2.DecodeString(1197249437);

    public static XName Name4 = ElementNamespace + ResourceStrings2.DecodeString(1197249519);

    public static XName Name5 = ElementNamespace + ResourceStrings2.DecodeString(1197249529);

    public static XName Name6 = ElementNamespace + ResourceStrings2.DecodeString(1197249483);

    public static XName Name7 = ElementNamespace + ResourceStrings2.DecodeString(1197249477);

    public static XName Name8 = ElementNamespace + ResourceStrings2.DecodeString(1197385124);

    public static XName Name9 = ElementNamespace + ResourceStrings2.DecodeString(1197249489);

    public static XName Name10 = ElementNamespace + ResourceStrings2.DecodeString(1197249312);

    /// <summary>
    /// The numeric suffix is only a position in this list and is unrelated to the suffixes in
    /// ExtraXmlNames. Name11 here and Name11 there come from different codes and different
    /// namespaces.
    /// </summary>
    public static XName Name11 = ElementNamespace + ResourceStrings2.DecodeString(1197249334);

    public static XName Name12 = ElementNamespace + ResourceStrings2.DecodeString(1197249281);

    public static XName Name13 = ElementNamespace + ResourceStrings2.DecodeString(1197249297);

    public static XName Name14 = ElementNamespace + ResourceStrings2.DecodeString(1197438806);

    public static XName Name15 = ElementNamespace + ResourceStrings2.DecodeString(1197249378);

    public static XName Name16 = ElementNamespace + ResourceStrings2.DecodeString(1197249406);

    public static XName Name17 = ElementNamespace + ResourceStrings2.DecodeString(1197249353);

    public static XName Name18 = ElementNamespace + ResourceStrings2.DecodeString(1197249370);

    public static XName Name19 = ElementNamespace + ResourceStrings2.DecodeString(1197249367);

    public static XName Name20 = ElementNamespace + ResourceStrings2.DecodeString(1197248675);

    public static XName Name21 = ElementNamespace + ResourceStrings2.DecodeString(1197248692);

    public static XName Name22 = ElementNamespace + ResourceStrings2.DecodeString(1197248646);

    public static XName Name23 = ElementNamespace + ResourceStrings2.DecodeString(1197248669);

    public static XName Name24 = ElementNamespace + ResourceStrings2.DecodeString(1197248748);

    /// <summary>
    /// XName.ToString returns the expanded "{namespace}local" form, which is the quickest way to
    /// see which name this field holds when debugging.
    /// </summary>
    public static XName Name25 = ElementNamespace + ResourceStrings2.DecodeString(1197348281);

    public static XName Name26 = ElementNamespace + ResourceStrings2.DecodeString(1197248761);

    public static XName Name27 = ElementNamespace + ResourceStrings2.DecodeString(1197248714);

    public static XName Name28 = ElementNamespace + ResourceStrings2.DecodeString(1197248710);

    public static XName Name29 = ElementNamespace + ResourceStrings2.DecodeString(1197248723);

    public static XName Name30 = ElementNamespace + ResourceStrings2.DecodeString(1197248556);

    public static XName Name31 = ElementNamespace + ResourceStrings2.DecodeString(1197248568);

    public static XName Name32 = ElementNamespace + ResourceStrings2.DecodeString(1197438834);

    public static XName Name33 = ElementNamespace + ResourceStrings2.DecodeString(1197248564);

    public static XName Name34 = ElementNamespace + ResourceStrings2.DecodeString(1197248516);

    public static XName Name35 = ElementNamespace + ResourceStrings2.DecodeString(1197248534);

    public static XName Name36 = ElementNamespace + ResourceStrings2.DecodeString(1197248614);

    public static XName Name37 = ElementNamespace + ResourceStrings2.DecodeString(1197248626);

    public static XName Name38 = ElementNamespace + ResourceStrings2.DecodeString(1197248579);

    /// <summary>
    /// When a new XElement is created with a name from this class and saved with no namespace
    /// declaration in scope, LINQ to XML writes an xmlns declaration for ElementNamespace on it, so
    /// the name round-trips.
    /// </summary>
    public static XName Name39 = ElementNamespace + ResourceStrings2.DecodeString(1197248939);

    public static XName Name40 = ElementNamespace + ResourceStrings2.DecodeString(1197248952);

    public static XName Name41 = ElementNamespace + ResourceStrings2.DecodeString(1197248907);

    public static XName Name42 = ElementNamespace + ResourceStrings2.DecodeString(1197248903);

    public static XName Name43 = ElementNamespace + ResourceStrings2.DecodeString(1197248913);

    public static XName Name44 = ElementNamespace + ResourceStrings2.DecodeString(1197371078);

    public static XName Name45 = ElementNamespace + ResourceStrings2.DecodeString(1197438130);

    public static XName Name46 = ElementNamespace + ResourceStrings2.DecodeString(1197248998);

    public static XName Name47 = ElementNamespace + ResourceStrings2.DecodeString(1197249009);

    public static XName Name48 = ElementNamespace + ResourceStrings2.DecodeString(1197248975);

    public static XName Name49 = ElementNamespace + ResourceStrings2.DecodeString(1197248984);

    public static XName Name50 = ElementNamespace + ResourceStrings2.DecodeString(1197248980);

    public static XName Name51 = ElementNamespace + ResourceStrings2.DecodeString(1197248801);

    public static XName Name52 = ElementNamespace + ResourceStrings2.DecodeString(1197248818);

    public static XName Name53 = ElementNamespace + ResourceStrings2.DecodeString(1197248776);

    public static XName Name54 = ElementNamespace + ResourceStrings2.DecodeString(1197248774);

    public static XName Name55 = ElementNamespace + ResourceStrings2.DecodeString(1197248784);

    public static XName Name56 = ElementNamespace + ResourceStrings2.DecodeString(1197248873);

    public static XName Name57 = ElementNamespace + ResourceStrings2.DecodeString(1197248889);

    public static XName Name58 = ElementNamespace + ResourceStrings2.DecodeString(1197248841);

    public static XName Name59 = ElementNamespace + ResourceStrings2.DecodeString(1197248863);

    /// <summary>
    /// Used as an attribute name, a namespaced XName like this one matches only attributes that
    /// carry the namespace through a prefix. An unprefixed attribute is in no namespace and will
    /// not match, even on an element of this namespace.
    /// </summary>
    public static XName Name60 = ElementNamespace + ResourceStrings2.DecodeString(1197250208);

    public static XName Name61 = ElementNamespace + ResourceStrings2.DecodeString(1197250225);

    public static XName Name62 = ElementNamespace + ResourceStrings2.DecodeString(1197250191);

    public static XName Name63 = ElementNamespace + ResourceStrings2.DecodeString(1197250200);

    public static XName Name64 = ElementNamespace + ResourceStrings2.DecodeString(1197250272);

    public static XName Name65 = ElementNamespace + ResourceStrings2.DecodeString(1197250295);

    public static XName Name66 = ElementNamespace + ResourceStrings2.DecodeString(1197250243);

    public static XName Name67 = ElementNamespace + ResourceStrings2.DecodeString(1197250257);

    public static XName Name68 = ElementNamespace + ResourceStrings2.DecodeString(1197250080);

    public static XName Name69 = ElementNamespace + ResourceStrings2.DecodeString(1197250098);

    public static XName Name70 = ElementNamespace + ResourceStrings2.DecodeString(1197250049);

    public static XName Name71 = ElementNamespace + ResourceStrings2.DecodeString(1197250070);

    /// <summary>
    /// XName implements IEquatable&lt;XName&gt; and its instances are atomized, so these fields
    /// work as dictionary keys or in HashSet lookups without a custom comparer.
    /// </summary>
    public static XName Name72 = ElementNamespace + ResourceStrings2.DecodeString(1197250147);

    public static XName Name73 = ElementNamespace + ResourceStrings2.DecodeString(1197250169);

    public static XName Name74 = ElementNamespace + ResourceStrings2.DecodeString(1197250121);

    public static XName Name75 = ElementNamespace + ResourceStrings2.DecodeString(1197461100);

    public static XName Name76 = ElementNamespace + ResourceStrings2.DecodeString(1197250136);

    public static XName Name77 = ElementNamespace + ResourceStrings2.DecodeString(1197250474);

    public static XName Name78 = ElementNamespace + ResourceStrings2.DecodeString(1197343703);

    public static XName Name79 = ElementNamespace + ResourceStrings2.DecodeString(1197250491);

    public static XName Name80 = ElementNamespace + ResourceStrings2.DecodeString(1197250480);

    /// <summary>
    /// The field is public and static, so every caller reads this one instance. Because XName
    /// instances are atomized, a caller that builds the same namespace and local name itself gets
    /// that same instance anyway.
    /// </summary>
    public static XName Name81 = ElementNamespace + ResourceStrings2.DecodeString(1197250444);

    public static XName Name82 = ElementNamespace + ResourceStrings2.DecodeString(1197250459);

    public static XName Name83 = ElementNamespace + ResourceStrings2.DecodeString(1197250538);

    public static XName Name84 = ElementNamespace + ResourceStrings2.DecodeString(1197250532);

    public static XName Name85 = ElementNamespace + ResourceStrings2.DecodeString(1197250506);

    public static XName Name86 = ElementNamespace + ResourceStrings2.DecodeString(1197250521);

    public static XName Name87 = ElementNamespace + ResourceStrings2.DecodeString(1197250337);

    public static XName Name88 = ElementNamespace + ResourceStrings2.DecodeString(1197250355);

    public static XName Name89 = ElementNamespace + ResourceStrings2.DecodeString(1197250319);

    public static XName Name90 = ElementNamespace + ResourceStrings2.DecodeString(1197370627);

    public static XName Name91 = ElementNamespace + ResourceStrings2.DecodeString(1197250329);

    public static XName Name92 = ElementNamespace + ResourceStrings2.DecodeString(1197250325);

    public static XName Name93 = ElementNamespace + ResourceStrings2.DecodeString(1197250407);

    public static XName Name94 = ElementNamespace + ResourceStrings2.DecodeString(1197250419);

    public static XName Name95 = ElementNamespace + ResourceStrings2.DecodeString(1197250368);

    public static XName Name96 = ElementNamespace + ResourceStrings2.DecodeString(1197250397);

    public static XName Name97 = ElementNamespace + ResourceStrings2.DecodeString(1197249710);

    public static XName Name98 = ElementNamespace + ResourceStrings2.DecodeString(1197249723);

    public static XName Name99 = ElementNamespace + ResourceStrings2.DecodeString(1197249675);

    public static XName Name100 = ElementNamespace + ResourceStrings2.DecodeString(1197249690);

    /// <summary>
    /// XName.Namespace on any field here returns the same XNamespace instance as ElementNamespace.
    /// Checking element.Name.Namespace == XmlNames5.ElementNamespace therefore tests whether an
    /// element is in this namespace without comparing it against each field.
    /// </summary>
    public static XName Name101 = ElementNamespace + ResourceStrings2.DecodeString(1197249686);

    public static XName Name102 = ElementNamespace + ResourceStrings2.DecodeString(1197249761);

    public static XName Name103 = ElementNamespace + ResourceStrings2.DecodeString(1197249791);

    public static XName Name104 = ElementNamespace + ResourceStrings2.DecodeString(1197249780);

    public static XName Name105 = ElementNamespace + ResourceStrings2.DecodeString(1197249728);

    public static XName Name106 = ElementNamespace + ResourceStrings2.DecodeString(1197249756);

    public static XName Name107 = ElementNamespace + ResourceStrings2.DecodeString(1197249576);

    public static XName Name108 = ElementNamespace + ResourceStrings2.DecodeString(1197438811);

    public static XName Name109 = ElementNamespace + ResourceStrings2.DecodeString(1197249593);

    public static XName Name110 = ElementNamespace + ResourceStrings2.DecodeString(1197249544);

    public static XName Name111 = ElementNamespace + ResourceStrings2.DecodeString(1197249542);

    public static XName Name112 = ElementNamespace + ResourceStrings2.DecodeString(1197249564);

    public static XName Name113 = ElementNamespace + ResourceStrings2.DecodeString(1197249642);

    public static XName Name114 = ElementNamespace + ResourceStrings2.DecodeString(1197249639);

    public static XName Name115 = ElementNamespace + ResourceStrings2.DecodeString(1197249648);

    public static XName Name116 = ElementNamespace + ResourceStrings2.DecodeString(1197249602);

    public static XName Name117 = ElementNamespace + ResourceStrings2.DecodeString(1197249628);

    /// <summary>
    /// Each field keeps its XName reachable for the life of the process, so the 195 names are
    /// decoded and built once and never rebuilt.
    /// </summary>
    public static XName Name118 = ElementNamespace + ResourceStrings2.DecodeString(1197249966);

    public static XName Name119 = ElementNamespace + ResourceStrings2.DecodeString(1197249976);

    public static XName Name120 = ElementNamespace + ResourceStrings2.DecodeString(1197249930);

    public static XName Name121 = ElementNamespace + ResourceStrings2.DecodeString(1197249924);

    public static XName Name122 = ElementNamespace + ResourceStrings2.DecodeString(1197249942);

    public static XName Name123 = ElementNamespace + ResourceStrings2.DecodeString(1197250016);

    public static XName Name124 = ElementNamespace + ResourceStrings2.DecodeString(1197250034);

    public static XName Name125 = ElementNamespace + ResourceStrings2.DecodeString(1197249986);

    public static XName Name126 = ElementNamespace + ResourceStrings2.DecodeString(1197250002);

    public static XName Name127 = ElementNamespace + ResourceStrings2.DecodeString(1197438798);

    public static XName Name128 = ElementNamespace + ResourceStrings2.DecodeString(1197249838);

    public static XName Name129 = ElementNamespace + ResourceStrings2.DecodeString(1197249854);

    public static XName Name130 = ElementNamespace + ResourceStrings2.DecodeString(1197249803);

    public static XName Name131 = ElementNamespace + ResourceStrings2.DecodeString(1197249798);

    public static XName Name132 = ElementNamespace + ResourceStrings2.DecodeString(1197249814);

    public static XName Name133 = ElementNamespace + ResourceStrings2.DecodeString(1197249913);

    public static XName Name134 = ElementNamespace + ResourceStrings2.DecodeString(1197249865);

    public static XName Name135 = ElementNamespace + ResourceStrings2.DecodeString(1197249883);

    /// <summary>
    /// These names are fields rather than constants, so they cannot serve as case labels in a
    /// switch; code that branches on them needs if chains or a dictionary.
    /// </summary>
    public static XName Name136 = ElementNamespace + ResourceStrings2.DecodeString(1197249876);

    public static XName Name137 = ElementNamespace + ResourceStrings2.DecodeString(1197251257);

    public static XName Name138 = ElementNamespace + ResourceStrings2.DecodeString(1197251255);

    public static XName Name139 = ElementNamespace + ResourceStrings2.DecodeString(1197407177);

    public static XName Name140 = ElementNamespace + ResourceStrings2.DecodeString(1197251207);

    public static XName Name141 = ElementNamespace + ResourceStrings2.DecodeString(1197251218);

    public static XName Name142 = ElementNamespace + ResourceStrings2.DecodeString(1197251308);

    public static XName Name143 = ElementNamespace + ResourceStrings2.DecodeString(1197251327);

    public static XName Name144 = ElementNamespace + ResourceStrings2.DecodeString(1197251317);

    /// <summary>
    /// Shares its code with ExtraXmlNames.Name85. The namespaces come from different codes, so the
    /// two XNames are equal only if both decoded namespace strings are identical too.
    /// </summary>
    public static XName Name145 = ElementNamespace + ResourceStrings2.DecodeString(1197251268);

    public static XName Name146 = ElementNamespace + ResourceStrings2.DecodeString(1197251282);

    public static XName Name147 = ElementNamespace + ResourceStrings2.DecodeString(1197251112);

    public static XName Name148 = ElementNamespace + ResourceStrings2.DecodeString(1197251130);

    public static XName Name149 = ElementNamespace + ResourceStrings2.DecodeString(1197251125);

    public static XName Name150 = ElementNamespace + ResourceStrings2.DecodeString(1197251076);

    public static XName Name151 = ElementNamespace + ResourceStrings2.DecodeString(1197378304);

    /// <summary>
    /// Paired the same way with ExtraXmlNames.Name88.
    /// </summary>
    public static XName Name152 = ElementNamespace + ResourceStrings2.DecodeString(1197407193);

    public static XName Name153 = ElementNamespace + ResourceStrings2.DecodeString(1197443254);

    public static XName Name154 = ElementNamespace + ResourceStrings2.DecodeString(1197251093);

    public static XName Name155 = ElementNamespace + ResourceStrings2.DecodeString(1197251194);

    public static XName Name156 = ElementNamespace + ResourceStrings2.DecodeString(1197251191);

    public static XName Name157 = ElementNamespace + ResourceStrings2.DecodeString(1197251149);

    /// <summary>
    /// Its code is also used by ExtraXmlNames.Name92.
    /// </summary>
    public static XName Name158 = ElementNamespace + ResourceStrings2.DecodeString(1197251161);

    public static XName Name159 = ElementNamespace + ResourceStrings2.DecodeString(1197251159);

    public static XName Name160 = ElementNamespace + ResourceStrings2.DecodeString(1197251488);

    public static XName Name161 = ElementNamespace + ResourceStrings2.DecodeString(1197251517);

    public static XName Name162 = ElementNamespace + ResourceStrings2.DecodeString(1197251471);

    public static XName Name163 = ElementNamespace + ResourceStrings2.DecodeString(1197251487);

    public static XName Name164 = ElementNamespace + ResourceStrings2.DecodeString(1197251566);

    public static XName Name165 = ElementNamespace + ResourceStrings2.DecodeString(1197251578);

    public static XName Name166 = ElementNamespace + ResourceStrings2.DecodeString(1197251573);

    public static XName Name167 = ElementNamespace + ResourceStrings2.DecodeString(1197251525);

    public static XName Name168 = ElementNamespace + ResourceStrings2.DecodeString(1197251538);

    /// <summary>
    /// Any exception from DecodeString or from name validation during initialization is wrapped in
    /// a TypeInitializationException. The class then stays unusable, and every later read of any
    /// field, this one included, rethrows it.
    /// </summary>
    public static XName Name169 = ElementNamespace + ResourceStrings2.DecodeString(1197251369);

    public static XName Name170 = ElementNamespace + ResourceStrings2.DecodeString(1197251385);

    public static XName Name171 = ElementNamespace + ResourceStrings2.DecodeString(1197251338);

    public static XName Name172 = ElementNamespace + ResourceStrings2.DecodeString(1197251335);

    public static XName Name173 = ElementNamespace + ResourceStrings2.DecodeString(1197251344);

    public static XName Name174 = ElementNamespace + ResourceStrings2.DecodeString(1197251436);

    /// <summary>
    /// After initialization, reading a field costs only a static field load; the decode work is
    /// never repeated per access.
    /// </summary>
    public static XName Name175 = ElementNamespace + ResourceStrings2.DecodeString(1197251454);

    public static XName Name176 = ElementNamespace + ResourceStrings2.DecodeString(1197251445);

    public static XName Name177 = ElementNamespace + ResourceStrings2.DecodeString(1197251399);

    public static XName Name178 = ElementNamespace + ResourceStrings2.DecodeString(1197251409);

    public static XName Name179 = ElementNamespace + ResourceStrings2.DecodeString(1197250733);

    public static XName Name180 = ElementNamespace + ResourceStrings2.DecodeString(1197347882);

    public static XName Name181 = ElementNamespace + ResourceStrings2.DecodeString(1197250751);

    public static XName Name182 = ElementNamespace + ResourceStrings2.DecodeString(1197250740);

    public static XName Name183 = ElementNamespace + ResourceStrings2.DecodeString(1197250701);

    /// <summary>
    /// The last of four codes shared with ExtraXmlNames, matching its Name117.
    /// </summary>
    public static XName Name184 = ElementNamespace + ResourceStrings2.DecodeString(1197407017);

    public static XName Name185 = ElementNamespace + ResourceStrings2.DecodeString(1197250718);

    public static XName Name186 = ElementNamespace + ResourceStrings2.DecodeString(1197250792);

    public static XName Name187 = ElementNamespace + ResourceStrings2.DecodeString(1197250788);

    public static XName Name188 = ElementNamespace + ResourceStrings2.DecodeString(1197250760);

    public static XName Name189 = ElementNamespace + ResourceStrings2.DecodeString(1197250759);

    public static XName Name190 = ElementNamespace + ResourceStrings2.DecodeString(1197250774);

    public static XName Name191 = ElementNamespace + ResourceStrings2.DecodeString(1197250605);

    public static XName Name192 = ElementNamespace + ResourceStrings2.DecodeString(1197250622);

    public static XName Name193 = ElementNamespace + ResourceStrings2.DecodeString(1197250613);

    public static XName Name194 = ElementNamespace + ResourceStrings2.DecodeString(1197250562);

    /// <summary>
    /// Last of the 195 names. A field added after it still depends only on ElementNamespace, which
    /// text order already guarantees is set.
    /// </summary>
    public static XName Name195 = ElementNamespace + ResourceStrings2.DecodeString(1197250578);
}
