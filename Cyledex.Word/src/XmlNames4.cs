/*
 * Holds 469 shared XML names, each built once by passing an integer constant to
 * StringDecoder.DecodeString and casting the result to XName. The class has no methods and no
 * state beyond these fields. The runtime fills all the fields in one pass, in declaration order,
 * when it initializes the class. From then on every reader of a field gets the same XName object,
 * so code elsewhere can compare, look up or build elements and attributes without rebuilding names
 * from text.
 */
using System.Xml.Linq;

/// <summary>
/// The class is static, so it cannot be instantiated, and internal, so only its own assembly can
/// reach the fields. It declares no static constructor, so the runtime may run every field
/// initializer at any time up to the first read of a field, not necessarily at that read. Reading
/// any single field pays for all 469 DecodeString calls and XName lookups at once.
/// </summary>
internal static class XmlNames4
{
    /// <summary>
    /// Initializers run top to bottom, so DecodeString is called for this field first and for
    /// Name469 last. If a field of this class were read while initialization was still running on
    /// the same thread, for example from inside DecodeString, it would still hold null.
    /// </summary>
    public static XName Name001 = (XName)StringDecoder.DecodeString(1680069785);

    /// <summary>
    /// When DecodeString yields a string, the cast uses XName's implicit conversion from string,
    /// which goes through XName.Get. A null string turns into a null field rather than an
    /// exception, so a null here would only show up later, at the first use of the field.
    /// </summary>
    public static XName Name002 = (XName)StringDecoder.DecodeString(1680069729);

    /// <summary>
    /// XName.Get reads expanded text of the form {namespace}localName. The text inside the braces
    /// becomes the namespace and the rest becomes the local name. Text without a leading brace
    /// yields a name in XNamespace.None.
    /// </summary>
    public static XName Name003 = (XName)StringDecoder.DecodeString(1680051364);

    /// <summary>
    /// Local names are checked as XML NCNames, so an empty or malformed decoded string makes
    /// XName.Get throw. Because the throw happens in a static initializer, it surfaces as a
    /// TypeInitializationException on every later access to any field of this class, not just this
    /// one.
    /// </summary>
    public static XName Name004 = (XName)StringDecoder.DecodeString(1680069745);

    /// <summary>
    /// XName instances are atomized: an equal namespace and local name always give back the same
    /// object. If two of these integers decode to the same text, both fields refer to one XName and
    /// compare equal by reference.
    /// </summary>
    public static XName Name005 = (XName)StringDecoder.DecodeString(1680069701);

    /// <summary>
    /// XName's == operator compares references. That works because names read from parsed documents
    /// come from the same atomized pool, so comparing one of these fields with an element's Name
    /// needs no string comparison.
    /// </summary>
    public static XName Name006 = (XName)StringDecoder.DecodeString(1680069710);

    /// <summary>
    /// These fields are public and not readonly. Any assignment inside the assembly replaces the
    /// value that every other reader sees from then on, and nothing in this class restores it.
    /// </summary>
    public static XName Name007 = (XName)StringDecoder.DecodeString(1680069726);

    /// <summary>
    /// The runtime runs a type initializer once and makes other threads wait until it finishes. Two
    /// threads touching the class at the same moment therefore share one set of XName objects, and
    /// neither sees a half-filled table.
    /// </summary>
    public static XName Name008 = (XName)StringDecoder.DecodeString(1680069681);

    public static XName Name009 = (XName)StringDecoder.DecodeString(1680069637);

    public static XName Name010 = (XName)StringDecoder.DecodeString(1680069654);

    public static XName Name011 = (XName)StringDecoder.DecodeString(1680070112);

    public static XName Name012 = (XName)StringDecoder.DecodeString(1680070126);

    public static XName Name013 = (XName)StringDecoder.DecodeString(1680070141);

    public static XName Name014 = (XName)StringDecoder.DecodeString(1680054797);

    public static XName Name015 = (XName)StringDecoder.DecodeString(1680070087);

    public static XName Name016 = (XName)StringDecoder.DecodeString(1680070103);

    public static XName Name017 = (XName)StringDecoder.DecodeString(1680070053);

    /// <summary>
    /// XName is sealed and immutable. LocalName and Namespace cannot change after creation, so one
    /// instance can serve every document and thread the program handles.
    /// </summary>
    public static XName Name018 = (XName)StringDecoder.DecodeString(1680070067);

    public static XName Name019 = (XName)StringDecoder.DecodeString(1680070077);

    public static XName Name020 = (XName)StringDecoder.DecodeString(1680070025);

    public static XName Name021 = (XName)StringDecoder.DecodeString(1680070040);

    public static XName Name022 = (XName)StringDecoder.DecodeString(1680069990);

    public static XName Name023 = (XName)StringDecoder.DecodeString(1680070000);

    public static XName Name024 = (XName)StringDecoder.DecodeString(1680070014);

    public static XName Name025 = (XName)StringDecoder.DecodeString(1680069965);

    public static XName Name026 = (XName)StringDecoder.DecodeString(1680069983);

    public static XName Name027 = (XName)StringDecoder.DecodeString(1680069944);

    /// <summary>
    /// Each value depends only on the integer literal in its own initializer. Renaming, reordering
    /// or inserting fields changes only the order of the DecodeString calls, not what any other
    /// field holds.
    /// </summary>
    public static XName Name028 = (XName)StringDecoder.DecodeString(1680069899);

    public static XName Name029 = (XName)StringDecoder.DecodeString(1680069914);

    public static XName Name030 = (XName)StringDecoder.DecodeString(1680067317);

    public static XName Name031 = (XName)StringDecoder.DecodeString(1680067326);

    public static XName Name032 = (XName)StringDecoder.DecodeString(1680067270);

    public static XName Name033 = (XName)StringDecoder.DecodeString(1680067286);

    public static XName Name034 = (XName)StringDecoder.DecodeString(1680067235);

    public static XName Name035 = (XName)StringDecoder.DecodeString(1680067248);

    public static XName Name036 = (XName)StringDecoder.DecodeString(1680067201);

    public static XName Name037 = (XName)StringDecoder.DecodeString(1680067217);

    public static XName Name038 = (XName)StringDecoder.DecodeString(1680067231);

    public static XName Name039 = (XName)StringDecoder.DecodeString(1680067176);

    public static XName Name040 = (XName)StringDecoder.DecodeString(1680067195);

    public static XName Name041 = (XName)StringDecoder.DecodeString(1680067143);

    public static XName Name042 = (XName)StringDecoder.DecodeString(1680067159);

    /// <summary>
    /// All the literals are below int.MaxValue, 2147483647, so each one is an ordinary int constant
    /// and needs no suffix or cast before it reaches DecodeString.
    /// </summary>
    public static XName Name043 = (XName)StringDecoder.DecodeString(1680067112);

    public static XName Name044 = (XName)StringDecoder.DecodeString(1680067126);

    public static XName Name045 = (XName)StringDecoder.DecodeString(1680067077);

    public static XName Name046 = (XName)StringDecoder.DecodeString(1680067092);

    public static XName Name047 = (XName)StringDecoder.DecodeString(1680067557);

    public static XName Name048 = (XName)StringDecoder.DecodeString(1680067568);

    public static XName Name049 = (XName)StringDecoder.DecodeString(1680067578);

    public static XName Name050 = (XName)StringDecoder.DecodeString(1680067528);

    public static XName Name051 = (XName)StringDecoder.DecodeString(1680067541);

    public static XName Name052 = (XName)StringDecoder.DecodeString(1680067491);

    public static XName Name053 = (XName)StringDecoder.DecodeString(1680067502);

    public static XName Name054 = (XName)StringDecoder.DecodeString(1680067516);

    public static XName Name055 = (XName)StringDecoder.DecodeString(1680067468);

    public static XName Name056 = (XName)StringDecoder.DecodeString(1680067480);

    public static XName Name057 = (XName)StringDecoder.DecodeString(1680067429);

    /// <summary>
    /// For text in brace form, XName.Get requires a closing brace, a non-empty namespace between
    /// the braces and at least one character after them. Text such as {}x or {ns} fails that check
    /// and throws ArgumentException during type initialization.
    /// </summary>
    public static XName Name058 = (XName)StringDecoder.DecodeString(1680067439);

    public static XName Name059 = (XName)StringDecoder.DecodeString(1680067451);

    public static XName Name060 = (XName)StringDecoder.DecodeString(1680067398);

    public static XName Name061 = (XName)StringDecoder.DecodeString(1680067413);

    public static XName Name062 = (XName)StringDecoder.DecodeString(1680067365);

    public static XName Name063 = (XName)StringDecoder.DecodeString(1680067383);

    public static XName Name064 = (XName)StringDecoder.DecodeString(1680067334);

    public static XName Name065 = (XName)StringDecoder.DecodeString(1680067356);

    public static XName Name066 = (XName)StringDecoder.DecodeString(1680066799);

    public static XName Name067 = (XName)StringDecoder.DecodeString(1680066812);

    public static XName Name068 = (XName)StringDecoder.DecodeString(1680066765);

    public static XName Name069 = (XName)StringDecoder.DecodeString(1680066778);

    public static XName Name070 = (XName)StringDecoder.DecodeString(1680066731);

    public static XName Name071 = (XName)StringDecoder.DecodeString(1680066749);

    public static XName Name072 = (XName)StringDecoder.DecodeString(1680066701);

    public static XName Name073 = (XName)StringDecoder.DecodeString(1680066716);

    public static XName Name074 = (XName)StringDecoder.DecodeString(1680066669);

    public static XName Name075 = (XName)StringDecoder.DecodeString(1680066682);

    public static XName Name076 = (XName)StringDecoder.DecodeString(1680066634);

    public static XName Name077 = (XName)StringDecoder.DecodeString(1680066648);

    public static XName Name078 = (XName)StringDecoder.DecodeString(1680066598);

    public static XName Name079 = (XName)StringDecoder.DecodeString(1680066613);

    public static XName Name080 = (XName)StringDecoder.DecodeString(1680066562);

    public static XName Name081 = (XName)StringDecoder.DecodeString(1680066576);

    public static XName Name082 = (XName)StringDecoder.DecodeString(1680067053);

    public static XName Name083 = (XName)StringDecoder.DecodeString(1680067014);

    public static XName Name084 = (XName)StringDecoder.DecodeString(1680067035);

    public static XName Name085 = (XName)StringDecoder.DecodeString(1680066986);

    public static XName Name086 = (XName)StringDecoder.DecodeString(1680067005);

    public static XName Name087 = (XName)StringDecoder.DecodeString(1680066953);

    public static XName Name088 = (XName)StringDecoder.DecodeString(1680066960);

    public static XName Name089 = (XName)StringDecoder.DecodeString(1680066972);

    /// <summary>
    /// XNamespace does not check the namespace part as a URI. Any text between the braces is
    /// accepted as is, and two spellings that differ only in case or a trailing slash give two
    /// distinct namespaces.
    /// </summary>
    public static XName Name090 = (XName)StringDecoder.DecodeString(1680059655);

    public static XName Name091 = (XName)StringDecoder.DecodeString(1680066919);

    public static XName Name092 = (XName)StringDecoder.DecodeString(1680066935);

    public static XName Name093 = (XName)StringDecoder.DecodeString(1680066880);

    public static XName Name094 = (XName)StringDecoder.DecodeString(1680066897);

    public static XName Name095 = (XName)StringDecoder.DecodeString(1680066909);

    public static XName Name096 = (XName)StringDecoder.DecodeString(1680066856);

    public static XName Name097 = (XName)StringDecoder.DecodeString(1680066870);

    public static XName Name098 = (XName)StringDecoder.DecodeString(1680066831);

    public static XName Name099 = (XName)StringDecoder.DecodeString(1680068321);

    public static XName Name100 = (XName)StringDecoder.DecodeString(1680068337);

    public static XName Name101 = (XName)StringDecoder.DecodeString(1680068289);

    public static XName Name102 = (XName)StringDecoder.DecodeString(1680068302);

    public static XName Name103 = (XName)StringDecoder.DecodeString(1680051657);

    public static XName Name104 = (XName)StringDecoder.DecodeString(1680068318);

    public static XName Name105 = (XName)StringDecoder.DecodeString(1680068270);

    public static XName Name106 = (XName)StringDecoder.DecodeString(1680068282);

    public static XName Name107 = (XName)StringDecoder.DecodeString(1680068231);

    public static XName Name108 = (XName)StringDecoder.DecodeString(1680068244);

    public static XName Name109 = (XName)StringDecoder.DecodeString(1680068192);

    public static XName Name110 = (XName)StringDecoder.DecodeString(1680068204);

    public static XName Name111 = (XName)StringDecoder.DecodeString(1680068216);

    public static XName Name112 = (XName)StringDecoder.DecodeString(1680068164);

    public static XName Name113 = (XName)StringDecoder.DecodeString(1680068191);

    public static XName Name114 = (XName)StringDecoder.DecodeString(1680068137);

    public static XName Name115 = (XName)StringDecoder.DecodeString(1680068152);

    public static XName Name116 = (XName)StringDecoder.DecodeString(1680068101);

    public static XName Name117 = (XName)StringDecoder.DecodeString(1680068114);

    /// <summary>
    /// Two fields with the same local name but different namespaces are different XName objects and
    /// compare unequal. A lookup made with one of them never matches an element or attribute named
    /// with the other.
    /// </summary>
    public static XName Name118 = (XName)StringDecoder.DecodeString(1680068125);

    public static XName Name119 = (XName)StringDecoder.DecodeString(1680068580);

    public static XName Name120 = (XName)StringDecoder.DecodeString(1680068591);

    public static XName Name121 = (XName)StringDecoder.DecodeString(1680068605);

    public static XName Name122 = (XName)StringDecoder.DecodeString(1680068550);

    public static XName Name123 = (XName)StringDecoder.DecodeString(1680068565);

    public static XName Name124 = (XName)StringDecoder.DecodeString(1680068512);

    public static XName Name125 = (XName)StringDecoder.DecodeString(1680068539);

    public static XName Name126 = (XName)StringDecoder.DecodeString(1680068493);

    public static XName Name127 = (XName)StringDecoder.DecodeString(1680068503);

    public static XName Name128 = (XName)StringDecoder.DecodeString(1680068448);

    public static XName Name129 = (XName)StringDecoder.DecodeString(1680068465);

    public static XName Name130 = (XName)StringDecoder.DecodeString(1680068478);

    public static XName Name131 = (XName)StringDecoder.DecodeString(1680068437);

    public static XName Name132 = (XName)StringDecoder.DecodeString(1680068393);

    public static XName Name133 = (XName)StringDecoder.DecodeString(1680068404);

    public static XName Name134 = (XName)StringDecoder.DecodeString(1680068355);

    public static XName Name135 = (XName)StringDecoder.DecodeString(1680068365);

    public static XName Name136 = (XName)StringDecoder.DecodeString(1680068383);

    public static XName Name137 = (XName)StringDecoder.DecodeString(1680067826);

    public static XName Name138 = (XName)StringDecoder.DecodeString(1680067781);

    public static XName Name139 = (XName)StringDecoder.DecodeString(1680067793);

    public static XName Name140 = (XName)StringDecoder.DecodeString(1680067802);

    public static XName Name141 = (XName)StringDecoder.DecodeString(1680067751);

    public static XName Name142 = (XName)StringDecoder.DecodeString(1680067767);

    public static XName Name143 = (XName)StringDecoder.DecodeString(1680067714);

    public static XName Name144 = (XName)StringDecoder.DecodeString(1680067729);

    public static XName Name145 = (XName)StringDecoder.DecodeString(1680067742);

    public static XName Name146 = (XName)StringDecoder.DecodeString(1680067692);

    public static XName Name147 = (XName)StringDecoder.DecodeString(1680067709);

    /// <summary>
    /// Because these are static fields, each XName stays reachable for the life of the application
    /// domain. The atomization table therefore keeps handing out these same instances for as long
    /// as the program runs.
    /// </summary>
    public static XName Name148 = (XName)StringDecoder.DecodeString(1680067657);

    public static XName Name149 = (XName)StringDecoder.DecodeString(1680067666);

    public static XName Name150 = (XName)StringDecoder.DecodeString(1680067678);

    public static XName Name151 = (XName)StringDecoder.DecodeString(1680067626);

    public static XName Name152 = (XName)StringDecoder.DecodeString(1680067645);

    public static XName Name153 = (XName)StringDecoder.DecodeString(1680067590);

    public static XName Name154 = (XName)StringDecoder.DecodeString(1680067602);

    public static XName Name155 = (XName)StringDecoder.DecodeString(1680067614);

    public static XName Name156 = (XName)StringDecoder.DecodeString(1680068082);

    public static XName Name157 = (XName)StringDecoder.DecodeString(1680068034);

    public static XName Name158 = (XName)StringDecoder.DecodeString(1680068044);

    public static XName Name159 = (XName)StringDecoder.DecodeString(1680068054);

    public static XName Name160 = (XName)StringDecoder.DecodeString(1680068004);

    public static XName Name161 = (XName)StringDecoder.DecodeString(1680053377);

    public static XName Name162 = (XName)StringDecoder.DecodeString(1680068020);

    public static XName Name163 = (XName)StringDecoder.DecodeString(1680067970);

    public static XName Name164 = (XName)StringDecoder.DecodeString(1680067980);

    public static XName Name165 = (XName)StringDecoder.DecodeString(1680067993);

    public static XName Name166 = (XName)StringDecoder.DecodeString(1680056933);

    public static XName Name167 = (XName)StringDecoder.DecodeString(1680067947);

    public static XName Name168 = (XName)StringDecoder.DecodeString(1680067955);

    public static XName Name169 = (XName)StringDecoder.DecodeString(1680055913);

    public static XName Name170 = (XName)StringDecoder.DecodeString(1680067964);

    public static XName Name171 = (XName)StringDecoder.DecodeString(1680067910);

    public static XName Name172 = (XName)StringDecoder.DecodeString(1680067932);

    public static XName Name173 = (XName)StringDecoder.DecodeString(1680053372);

    public static XName Name174 = (XName)StringDecoder.DecodeString(1680053325);

    public static XName Name175 = (XName)StringDecoder.DecodeString(1680067884);

    public static XName Name176 = (XName)StringDecoder.DecodeString(1680067841);

    public static XName Name177 = (XName)StringDecoder.DecodeString(1680067852);

    /// <summary>
    /// After a TypeInitializationException, the InnerException holds the real failure, whether it
    /// came from DecodeString or from XName.Get. The runtime does not retry initialization, so the
    /// class stays unusable for the rest of the process.
    /// </summary>
    public static XName Name178 = (XName)StringDecoder.DecodeString(1680067867);

    public static XName Name179 = (XName)StringDecoder.DecodeString(1680065256);

    public static XName Name180 = (XName)StringDecoder.DecodeString(1680065276);

    public static XName Name181 = (XName)StringDecoder.DecodeString(1680065233);

    public static XName Name182 = (XName)StringDecoder.DecodeString(1680065185);

    public static XName Name183 = (XName)StringDecoder.DecodeString(1680065192);

    public static XName Name184 = (XName)StringDecoder.DecodeString(1680065205);

    public static XName Name185 = (XName)StringDecoder.DecodeString(1680065215);

    public static XName Name186 = (XName)StringDecoder.DecodeString(1680065159);

    public static XName Name187 = (XName)StringDecoder.DecodeString(1680072331);

    public static XName Name188 = (XName)StringDecoder.DecodeString(1680065166);

    public static XName Name189 = (XName)StringDecoder.DecodeString(1680065181);

    public static XName Name190 = (XName)StringDecoder.DecodeString(1680065128);

    public static XName Name191 = (XName)StringDecoder.DecodeString(1680065138);

    public static XName Name192 = (XName)StringDecoder.DecodeString(1680065150);

    public static XName Name193 = (XName)StringDecoder.DecodeString(1680053250);

    public static XName Name194 = (XName)StringDecoder.DecodeString(1680065098);

    public static XName Name195 = (XName)StringDecoder.DecodeString(1680065110);

    public static XName Name196 = (XName)StringDecoder.DecodeString(1680065068);

    public static XName Name197 = (XName)StringDecoder.DecodeString(1680065086);

    public static XName Name198 = (XName)StringDecoder.DecodeString(1680065038);

    public static XName Name199 = (XName)StringDecoder.DecodeString(1680065053);

    public static XName Name200 = (XName)StringDecoder.DecodeString(1680065513);

    public static XName Name201 = (XName)StringDecoder.DecodeString(1680065526);

    public static XName Name202 = (XName)StringDecoder.DecodeString(1680065481);

    public static XName Name203 = (XName)StringDecoder.DecodeString(1680065490);

    public static XName Name204 = (XName)StringDecoder.DecodeString(1680065503);

    public static XName Name205 = (XName)StringDecoder.DecodeString(1680065461);

    public static XName Name206 = (XName)StringDecoder.DecodeString(1680065413);

    public static XName Name207 = (XName)StringDecoder.DecodeString(1680065422);

    /// <summary>
    /// XName.ToString gives back the expanded {namespace}localName form, or just the local name
    /// when there is no namespace. Logging one of these fields therefore shows the decoded text in
    /// full.
    /// </summary>
    public static XName Name208 = (XName)StringDecoder.DecodeString(1680065439);

    public static XName Name209 = (XName)StringDecoder.DecodeString(1680065382);

    public static XName Name210 = (XName)StringDecoder.DecodeString(1680065393);

    public static XName Name211 = (XName)StringDecoder.DecodeString(1680065401);

    public static XName Name212 = (XName)StringDecoder.DecodeString(1680053749);

    public static XName Name213 = (XName)StringDecoder.DecodeString(1680065349);

    public static XName Name214 = (XName)StringDecoder.DecodeString(1680065363);

    public static XName Name215 = (XName)StringDecoder.DecodeString(1680065312);

    public static XName Name216 = (XName)StringDecoder.DecodeString(1680065322);

    public static XName Name217 = (XName)StringDecoder.DecodeString(1680065341);

    public static XName Name218 = (XName)StringDecoder.DecodeString(1680065294);

    public static XName Name219 = (XName)StringDecoder.DecodeString(1680065304);

    public static XName Name220 = (XName)StringDecoder.DecodeString(1680064743);

    public static XName Name221 = (XName)StringDecoder.DecodeString(1680064765);

    public static XName Name222 = (XName)StringDecoder.DecodeString(1680064717);

    public static XName Name223 = (XName)StringDecoder.DecodeString(1680064732);

    public static XName Name224 = (XName)StringDecoder.DecodeString(1680064686);

    public static XName Name225 = (XName)StringDecoder.DecodeString(1680064641);

    public static XName Name226 = (XName)StringDecoder.DecodeString(1680064659);

    public static XName Name227 = (XName)StringDecoder.DecodeString(1680064615);

    public static XName Name228 = (XName)StringDecoder.DecodeString(1680057301);

    public static XName Name229 = (XName)StringDecoder.DecodeString(1680064634);

    public static XName Name230 = (XName)StringDecoder.DecodeString(1680064583);

    public static XName Name231 = (XName)StringDecoder.DecodeString(1680064599);

    public static XName Name232 = (XName)StringDecoder.DecodeString(1680064550);

    public static XName Name233 = (XName)StringDecoder.DecodeString(1680064563);

    public static XName Name234 = (XName)StringDecoder.DecodeString(1680064513);

    public static XName Name235 = (XName)StringDecoder.DecodeString(1680064524);

    public static XName Name236 = (XName)StringDecoder.DecodeString(1680064999);

    public static XName Name237 = (XName)StringDecoder.DecodeString(1680065009);

    /// <summary>
    /// Since a string converts implicitly to XName, a string on the other side of a comparison with
    /// one of these fields is converted and atomized first. The comparison is still a reference
    /// check.
    /// </summary>
    public static XName Name238 = (XName)StringDecoder.DecodeString(1680055468);

    public static XName Name239 = (XName)StringDecoder.DecodeString(1680053551);

    public static XName Name240 = (XName)StringDecoder.DecodeString(1680065022);

    public static XName Name241 = (XName)StringDecoder.DecodeString(1680064970);

    public static XName Name242 = (XName)StringDecoder.DecodeString(1680064980);

    public static XName Name243 = (XName)StringDecoder.DecodeString(1680064929);

    public static XName Name244 = (XName)StringDecoder.DecodeString(1680064938);

    public static XName Name245 = (XName)StringDecoder.DecodeString(1680050852);

    public static XName Name246 = (XName)StringDecoder.DecodeString(1680064953);

    public static XName Name247 = (XName)StringDecoder.DecodeString(1680064905);

    public static XName Name248 = (XName)StringDecoder.DecodeString(1680064917);

    public static XName Name249 = (XName)StringDecoder.DecodeString(1680064926);

    public static XName Name250 = (XName)StringDecoder.DecodeString(1680064877);

    public static XName Name251 = (XName)StringDecoder.DecodeString(1680064893);

    public static XName Name252 = (XName)StringDecoder.DecodeString(1680064840);

    public static XName Name253 = (XName)StringDecoder.DecodeString(1680064855);

    public static XName Name254 = (XName)StringDecoder.DecodeString(1680064802);

    public static XName Name255 = (XName)StringDecoder.DecodeString(1680064821);

    public static XName Name256 = (XName)StringDecoder.DecodeString(1680064771);

    public static XName Name257 = (XName)StringDecoder.DecodeString(1680064784);

    public static XName Name258 = (XName)StringDecoder.DecodeString(1680048685);

    public static XName Name259 = (XName)StringDecoder.DecodeString(1680064792);

    public static XName Name260 = (XName)StringDecoder.DecodeString(1680066280);

    public static XName Name261 = (XName)StringDecoder.DecodeString(1680066290);

    public static XName Name262 = (XName)StringDecoder.DecodeString(1680066243);

    public static XName Name263 = (XName)StringDecoder.DecodeString(1680066266);

    public static XName Name264 = (XName)StringDecoder.DecodeString(1680066225);

    public static XName Name265 = (XName)StringDecoder.DecodeString(1680066185);

    public static XName Name266 = (XName)StringDecoder.DecodeString(1680066196);

    public static XName Name267 = (XName)StringDecoder.DecodeString(1680066150);

    public static XName Name268 = (XName)StringDecoder.DecodeString(1680066162);

    public static XName Name269 = (XName)StringDecoder.DecodeString(1680066113);

    public static XName Name270 = (XName)StringDecoder.DecodeString(1680066126);

    public static XName Name271 = (XName)StringDecoder.DecodeString(1680066138);

    public static XName Name272 = (XName)StringDecoder.DecodeString(1680066091);

    public static XName Name273 = (XName)StringDecoder.DecodeString(1680066106);

    public static XName Name274 = (XName)StringDecoder.DecodeString(1680066057);

    public static XName Name275 = (XName)StringDecoder.DecodeString(1680066070);

    public static XName Name276 = (XName)StringDecoder.DecodeString(1680066537);

    public static XName Name277 = (XName)StringDecoder.DecodeString(1680066550);

    /// <summary>
    /// A debugger or profiler that stops inside this class during startup sees the fields below the
    /// current line still at null. They get their values only when their own initializers run, in
    /// order.
    /// </summary>
    public static XName Name278 = (XName)StringDecoder.DecodeString(1680066501);

    public static XName Name279 = (XName)StringDecoder.DecodeString(1680066515);

    public static XName Name280 = (XName)StringDecoder.DecodeString(1680066525);

    public static XName Name281 = (XName)StringDecoder.DecodeString(1680066468);

    public static XName Name282 = (XName)StringDecoder.DecodeString(1680066479);

    public static XName Name283 = (XName)StringDecoder.DecodeString(1680066493);

    public static XName Name284 = (XName)StringDecoder.DecodeString(1680051077);

    public static XName Name285 = (XName)StringDecoder.DecodeString(1680066440);

    public static XName Name286 = (XName)StringDecoder.DecodeString(1680066401);

    public static XName Name287 = (XName)StringDecoder.DecodeString(1680066412);

    public static XName Name288 = (XName)StringDecoder.DecodeString(1680055608);

    public static XName Name289 = (XName)StringDecoder.DecodeString(1680066431);

    public static XName Name290 = (XName)StringDecoder.DecodeString(1680066379);

    public static XName Name291 = (XName)StringDecoder.DecodeString(1680066390);

    public static XName Name292 = (XName)StringDecoder.DecodeString(1680066336);

    public static XName Name293 = (XName)StringDecoder.DecodeString(1680066354);

    public static XName Name294 = (XName)StringDecoder.DecodeString(1680066305);

    public static XName Name295 = (XName)StringDecoder.DecodeString(1680052987);

    public static XName Name296 = (XName)StringDecoder.DecodeString(1680066317);

    public static XName Name297 = (XName)StringDecoder.DecodeString(1680066330);

    public static XName Name298 = (XName)StringDecoder.DecodeString(1680065783);

    public static XName Name299 = (XName)StringDecoder.DecodeString(1680065737);

    public static XName Name300 = (XName)StringDecoder.DecodeString(1680065748);

    public static XName Name301 = (XName)StringDecoder.DecodeString(1680065701);

    public static XName Name302 = (XName)StringDecoder.DecodeString(1680065718);

    public static XName Name303 = (XName)StringDecoder.DecodeString(1680065675);

    public static XName Name304 = (XName)StringDecoder.DecodeString(1680065692);

    public static XName Name305 = (XName)StringDecoder.DecodeString(1680065638);

    public static XName Name306 = (XName)StringDecoder.DecodeString(1680065650);

    public static XName Name307 = (XName)StringDecoder.DecodeString(1680065601);

    public static XName Name308 = (XName)StringDecoder.DecodeString(1680065612);

    public static XName Name309 = (XName)StringDecoder.DecodeString(1680065625);

    public static XName Name310 = (XName)StringDecoder.DecodeString(1680065578);

    public static XName Name311 = (XName)StringDecoder.DecodeString(1680065593);

    public static XName Name312 = (XName)StringDecoder.DecodeString(1680065543);

    public static XName Name313 = (XName)StringDecoder.DecodeString(1680052885);

    public static XName Name314 = (XName)StringDecoder.DecodeString(1680056360);

    public static XName Name315 = (XName)StringDecoder.DecodeString(1680065556);

    public static XName Name316 = (XName)StringDecoder.DecodeString(1680066022);

    public static XName Name317 = (XName)StringDecoder.DecodeString(1680066039);

    /// <summary>
    /// Adding a field anywhere in this list only adds one more DecodeString call and XName lookup
    /// to the single initialization pass. None of the initializers reads another field, so
    /// placement carries no dependency.
    /// </summary>
    public static XName Name318 = (XName)StringDecoder.DecodeString(1680065989);

    public static XName Name319 = (XName)StringDecoder.DecodeString(1680066009);

    public static XName Name320 = (XName)StringDecoder.DecodeString(1680065955);

    public static XName Name321 = (XName)StringDecoder.DecodeString(1680065966);

    public static XName Name322 = (XName)StringDecoder.DecodeString(1680065921);

    public static XName Name323 = (XName)StringDecoder.DecodeString(1680065937);

    public static XName Name324 = (XName)StringDecoder.DecodeString(1680065951);

    public static XName Name325 = (XName)StringDecoder.DecodeString(1680065904);

    public static XName Name326 = (XName)StringDecoder.DecodeString(1680065863);

    public static XName Name327 = (XName)StringDecoder.DecodeString(1680065875);

    public static XName Name328 = (XName)StringDecoder.DecodeString(1680065886);

    public static XName Name329 = (XName)StringDecoder.DecodeString(1680065839);

    public static XName Name330 = (XName)StringDecoder.DecodeString(1680065852);

    public static XName Name331 = (XName)StringDecoder.DecodeString(1680065798);

    public static XName Name332 = (XName)StringDecoder.DecodeString(1680065812);

    public static XName Name333 = (XName)StringDecoder.DecodeString(1680065822);

    public static XName Name334 = (XName)StringDecoder.DecodeString(1680052804);

    public static XName Name335 = (XName)StringDecoder.DecodeString(1680079595);

    public static XName Name336 = (XName)StringDecoder.DecodeString(1680079606);

    public static XName Name337 = (XName)StringDecoder.DecodeString(1680079569);

    public static XName Name338 = (XName)StringDecoder.DecodeString(1680079582);

    public static XName Name339 = (XName)StringDecoder.DecodeString(1680079538);

    public static XName Name340 = (XName)StringDecoder.DecodeString(1680079497);

    public static XName Name341 = (XName)StringDecoder.DecodeString(1680079514);

    public static XName Name342 = (XName)StringDecoder.DecodeString(1680079460);

    public static XName Name343 = (XName)StringDecoder.DecodeString(1680079475);

    public static XName Name344 = (XName)StringDecoder.DecodeString(1680079485);

    public static XName Name345 = (XName)StringDecoder.DecodeString(1680050321);

    public static XName Name346 = (XName)StringDecoder.DecodeString(1680079432);

    public static XName Name347 = (XName)StringDecoder.DecodeString(1680079455);

    public static XName Name348 = (XName)StringDecoder.DecodeString(1680079402);

    public static XName Name349 = (XName)StringDecoder.DecodeString(1680079422);

    public static XName Name350 = (XName)StringDecoder.DecodeString(1680079374);

    public static XName Name351 = (XName)StringDecoder.DecodeString(1680079843);

    public static XName Name352 = (XName)StringDecoder.DecodeString(1680079853);

    public static XName Name353 = (XName)StringDecoder.DecodeString(1680079864);

    public static XName Name354 = (XName)StringDecoder.DecodeString(1680079818);

    public static XName Name355 = (XName)StringDecoder.DecodeString(1680079835);

    public static XName Name356 = (XName)StringDecoder.DecodeString(1680079785);

    public static XName Name357 = (XName)StringDecoder.DecodeString(1680079801);

    /// <summary>
    /// If the decoded text for a field changes, every reader of that field picks up the new name.
    /// Elements or attributes stored under the old name stop matching lookups made with it.
    /// </summary>
    public static XName Name358 = (XName)StringDecoder.DecodeString(1680079753);

    public static XName Name359 = (XName)StringDecoder.DecodeString(1680079769);

    public static XName Name360 = (XName)StringDecoder.DecodeString(1680079726);

    public static XName Name361 = (XName)StringDecoder.DecodeString(1680079683);

    public static XName Name362 = (XName)StringDecoder.DecodeString(1680079698);

    public static XName Name363 = (XName)StringDecoder.DecodeString(1680079711);

    public static XName Name364 = (XName)StringDecoder.DecodeString(1680079674);

    public static XName Name365 = (XName)StringDecoder.DecodeString(1680051939);

    public static XName Name366 = (XName)StringDecoder.DecodeString(1680079626);

    public static XName Name367 = (XName)StringDecoder.DecodeString(1680079640);

    public static XName Name368 = (XName)StringDecoder.DecodeString(1680079080);

    public static XName Name369 = (XName)StringDecoder.DecodeString(1680079097);

    public static XName Name370 = (XName)StringDecoder.DecodeString(1680079046);

    public static XName Name371 = (XName)StringDecoder.DecodeString(1680079067);

    public static XName Name372 = (XName)StringDecoder.DecodeString(1680079013);

    public static XName Name373 = (XName)StringDecoder.DecodeString(1680079024);

    public static XName Name374 = (XName)StringDecoder.DecodeString(1680078985);

    public static XName Name375 = (XName)StringDecoder.DecodeString(1680079003);

    public static XName Name376 = (XName)StringDecoder.DecodeString(1680078948);

    public static XName Name377 = (XName)StringDecoder.DecodeString(1680078962);

    public static XName Name378 = (XName)StringDecoder.DecodeString(1680078972);

    public static XName Name379 = (XName)StringDecoder.DecodeString(1680078920);

    public static XName Name380 = (XName)StringDecoder.DecodeString(1680078935);

    public static XName Name381 = (XName)StringDecoder.DecodeString(1680078942);

    public static XName Name382 = (XName)StringDecoder.DecodeString(1680078888);

    public static XName Name383 = (XName)StringDecoder.DecodeString(1680078900);

    public static XName Name384 = (XName)StringDecoder.DecodeString(1680078848);

    public static XName Name385 = (XName)StringDecoder.DecodeString(1680078867);

    public static XName Name386 = (XName)StringDecoder.DecodeString(1680079330);

    public static XName Name387 = (XName)StringDecoder.DecodeString(1680079355);

    public static XName Name388 = (XName)StringDecoder.DecodeString(1680079313);

    public static XName Name389 = (XName)StringDecoder.DecodeString(1680079322);

    public static XName Name390 = (XName)StringDecoder.DecodeString(1680079273);

    public static XName Name391 = (XName)StringDecoder.DecodeString(1680079284);

    public static XName Name392 = (XName)StringDecoder.DecodeString(1680079235);

    public static XName Name393 = (XName)StringDecoder.DecodeString(1680079253);

    public static XName Name394 = (XName)StringDecoder.DecodeString(1680079203);

    public static XName Name395 = (XName)StringDecoder.DecodeString(1680079216);

    public static XName Name396 = (XName)StringDecoder.DecodeString(1680053052);

    public static XName Name397 = (XName)StringDecoder.DecodeString(1680048779);

    /// <summary>
    /// Local-name validation follows XML rules. A decoded local name that starts with a digit or
    /// contains a space or a colon outside the brace form fails NCName checking and throws, like
    /// any other malformed name.
    /// </summary>
    public static XName Name398 = (XName)StringDecoder.DecodeString(1680079173);

    public static XName Name399 = (XName)StringDecoder.DecodeString(1680079189);

    public static XName Name400 = (XName)StringDecoder.DecodeString(1680079137);

    public static XName Name401 = (XName)StringDecoder.DecodeString(1680053000);

    public static XName Name402 = (XName)StringDecoder.DecodeString(1680053011);

    public static XName Name403 = (XName)StringDecoder.DecodeString(1680079148);

    public static XName Name404 = (XName)StringDecoder.DecodeString(1680052457);

    public static XName Name405 = (XName)StringDecoder.DecodeString(1680079159);

    public static XName Name406 = (XName)StringDecoder.DecodeString(1680079106);

    public static XName Name407 = (XName)StringDecoder.DecodeString(1680079121);

    public static XName Name408 = (XName)StringDecoder.DecodeString(1680080615);

    public static XName Name409 = (XName)StringDecoder.DecodeString(1680080624);

    public static XName Name410 = (XName)StringDecoder.DecodeString(1680080579);

    public static XName Name411 = (XName)StringDecoder.DecodeString(1680080597);

    public static XName Name412 = (XName)StringDecoder.DecodeString(1680080546);

    public static XName Name413 = (XName)StringDecoder.DecodeString(1680080565);

    public static XName Name414 = (XName)StringDecoder.DecodeString(1680080514);

    public static XName Name415 = (XName)StringDecoder.DecodeString(1680080529);

    public static XName Name416 = (XName)StringDecoder.DecodeString(1680080538);

    public static XName Name417 = (XName)StringDecoder.DecodeString(1680051727);

    public static XName Name418 = (XName)StringDecoder.DecodeString(1680080484);

    public static XName Name419 = (XName)StringDecoder.DecodeString(1680080505);

    public static XName Name420 = (XName)StringDecoder.DecodeString(1680080448);

    public static XName Name421 = (XName)StringDecoder.DecodeString(1680080462);

    public static XName Name422 = (XName)StringDecoder.DecodeString(1680080474);

    public static XName Name423 = (XName)StringDecoder.DecodeString(1680052176);

    public static XName Name424 = (XName)StringDecoder.DecodeString(1680080423);

    public static XName Name425 = (XName)StringDecoder.DecodeString(1680080435);

    public static XName Name426 = (XName)StringDecoder.DecodeString(1680080385);

    public static XName Name427 = (XName)StringDecoder.DecodeString(1680080401);

    public static XName Name428 = (XName)StringDecoder.DecodeString(1680058061);

    public static XName Name429 = (XName)StringDecoder.DecodeString(1680072254);

    public static XName Name430 = (XName)StringDecoder.DecodeString(1680080408);

    public static XName Name431 = (XName)StringDecoder.DecodeString(1680080873);

    public static XName Name432 = (XName)StringDecoder.DecodeString(1680080881);

    public static XName Name433 = (XName)StringDecoder.DecodeString(1680080832);

    public static XName Name434 = (XName)StringDecoder.DecodeString(1680080849);

    public static XName Name435 = (XName)StringDecoder.DecodeString(1680080861);

    public static XName Name436 = (XName)StringDecoder.DecodeString(1680080812);

    public static XName Name437 = (XName)StringDecoder.DecodeString(1680059535);

    /// <summary>
    /// Because names are atomized, many fields decoding to text that already appears in a loaded
    /// document add no new name objects. The lookup returns the instance the document already uses.
    /// </summary>
    public static XName Name438 = (XName)StringDecoder.DecodeString(1680080826);

    public static XName Name439 = (XName)StringDecoder.DecodeString(1680080772);

    public static XName Name440 = (XName)StringDecoder.DecodeString(1680052117);

    public static XName Name441 = (XName)StringDecoder.DecodeString(1680052125);

    public static XName Name442 = (XName)StringDecoder.DecodeString(1680080787);

    public static XName Name443 = (XName)StringDecoder.DecodeString(1680080799);

    public static XName Name444 = (XName)StringDecoder.DecodeString(1680080748);

    public static XName Name445 = (XName)StringDecoder.DecodeString(1680080762);

    public static XName Name446 = (XName)StringDecoder.DecodeString(1680080711);

    public static XName Name447 = (XName)StringDecoder.DecodeString(1680080727);

    public static XName Name448 = (XName)StringDecoder.DecodeString(1680080680);

    public static XName Name449 = (XName)StringDecoder.DecodeString(1680080696);

    public static XName Name450 = (XName)StringDecoder.DecodeString(1680080654);

    public static XName Name451 = (XName)StringDecoder.DecodeString(1680052049);

    public static XName Name452 = (XName)StringDecoder.DecodeString(1680080668);

    public static XName Name453 = (XName)StringDecoder.DecodeString(1680080107);

    public static XName Name454 = (XName)StringDecoder.DecodeString(1680080119);

    public static XName Name455 = (XName)StringDecoder.DecodeString(1680080126);

    public static XName Name456 = (XName)StringDecoder.DecodeString(1680080075);

    public static XName Name457 = (XName)StringDecoder.DecodeString(1680080090);

    public static XName Name458 = (XName)StringDecoder.DecodeString(1680052009);

    public static XName Name459 = (XName)StringDecoder.DecodeString(1680080043);

    public static XName Name460 = (XName)StringDecoder.DecodeString(1680080050);

    public static XName Name461 = (XName)StringDecoder.DecodeString(1680080061);

    public static XName Name462 = (XName)StringDecoder.DecodeString(1680080008);

    public static XName Name463 = (XName)StringDecoder.DecodeString(1680051974);

    public static XName Name464 = (XName)StringDecoder.DecodeString(1680080023);

    public static XName Name465 = (XName)StringDecoder.DecodeString(1680080030);

    public static XName Name466 = (XName)StringDecoder.DecodeString(1680079977);

    public static XName Name467 = (XName)StringDecoder.DecodeString(1680079988);

    public static XName Name468 = (XName)StringDecoder.DecodeString(1680079996);

    /// <summary>
    /// This is the last initializer. Once it returns, type initialization is complete, and each
    /// field holds its decoded name unless code elsewhere later assigns a different value.
    /// </summary>
    public static XName Name469 = (XName)StringDecoder.DecodeString(1680079945);
}
