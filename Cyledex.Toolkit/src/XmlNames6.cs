/*
 * Holds a fixed table of 645 XML names as static fields, all within one internal static class.
 * Each field gets its value once, from ResourceStrings2.DecodeString called with its own integer
 * argument. The work runs in the type initializer, from top to bottom. Nothing here parses or
 * builds XML, so callers use these fields wherever an XName is expected, such as Element,
 * Attribute or Descendants lookups and constructors of XElement and XAttribute.
 */
using System.Xml.Linq;

/// <summary>
/// Being static, the class has no instances and no members beyond its fields. The compiler folds
/// all 645 field initializers into a single type initializer that runs them in declaration order.
/// The runtime guarantees that this initializer completes exactly once per application domain. A
/// thread that touches a field while another thread is still initializing waits until the table is
/// fully built.
/// </summary>
internal static class XmlNames6
{
    /// <summary>
    /// The class declares no explicit static constructor, so the runtime may run the initializers
    /// at any point before the first field is read. Reading any single field, this one or the last,
    /// triggers DecodeString for every field in the class. If any of those calls throws, the
    /// failure surfaces as a TypeInitializationException, and every later access to any field of
    /// the class throws again for the rest of the process.
    /// </summary>
    public static readonly XName Name001 = ResourceStrings2.DecodeString(1197406785);

    public static readonly XName Name002 = ResourceStrings2.DecodeString(1197249457);

    public static readonly XName Name003 = ResourceStrings2.DecodeString(1197249411);

    public static readonly XName Name004 = ResourceStrings2.DecodeString(1197249437);

    public static readonly XName Name005 = ResourceStrings2.DecodeString(1197249519);

    public static readonly XName Name006 = ResourceStrings2.DecodeString(1197249529);

    public static readonly XName Name007 = ResourceStrings2.DecodeString(1197249483);

    public static readonly XName Name008 = ResourceStrings2.DecodeString(1197143394);

    public static readonly XName Name009 = ResourceStrings2.DecodeString(1197143423);

    public static readonly XName Name010 = ResourceStrings2.DecodeString(1197143372);

    public static readonly XName Name011 = ResourceStrings2.DecodeString(1197143388);

    public static readonly XName Name012 = ResourceStrings2.DecodeString(1197144749);

    public static readonly XName Name013 = ResourceStrings2.DecodeString(1197144765);

    public static readonly XName Name014 = ResourceStrings2.DecodeString(1197247778);

    public static readonly XName Name015 = ResourceStrings2.DecodeString(1197247801);

    public static readonly XName Name016 = ResourceStrings2.DecodeString(1197144718);

    public static readonly XName Name017 = ResourceStrings2.DecodeString(1197247774);

    public static readonly XName Name018 = ResourceStrings2.DecodeString(1197247842);

    public static readonly XName Name019 = ResourceStrings2.DecodeString(1197144721);

    public static readonly XName Name020 = ResourceStrings2.DecodeString(1197247857);

    public static readonly XName Name021 = ResourceStrings2.DecodeString(1197144805);

    public static readonly XName Name022 = ResourceStrings2.DecodeString(1197247833);

    public static readonly XName Name023 = ResourceStrings2.DecodeString(1197241002);

    public static readonly XName Name024 = ResourceStrings2.DecodeString(1197249297);

    public static readonly XName Name025 = ResourceStrings2.DecodeString(1197240992);

    public static readonly XName Name026 = ResourceStrings2.DecodeString(1197344507);

    public static readonly XName Name027 = ResourceStrings2.DecodeString(1197144778);

    public static readonly XName Name028 = ResourceStrings2.DecodeString(1197241064);

    public static readonly XName Name029 = ResourceStrings2.DecodeString(1197144775);

    /// <summary>
    /// XName instances are atomized by System.Xml.Linq, so two XName values with the same namespace
    /// and local name are the same object. Comparing one of these fields with an element's Name by
    /// == is therefore a reference check. A field can be reused across documents without keeping
    /// its own copy.
    /// </summary>
    public static readonly XName Name030 = ResourceStrings2.DecodeString(1197144616);

    public static readonly XName Name031 = ResourceStrings2.DecodeString(1197144628);

    public static readonly XName Name032 = ResourceStrings2.DecodeString(1197144602);

    public static readonly XName Name033 = ResourceStrings2.DecodeString(1197144675);

    public static readonly XName Name034 = ResourceStrings2.DecodeString(1197144691);

    public static readonly XName Name035 = ResourceStrings2.DecodeString(1197144643);

    public static readonly XName Name036 = ResourceStrings2.DecodeString(1197145002);

    public static readonly XName Name037 = ResourceStrings2.DecodeString(1197145010);

    public static readonly XName Name038 = ResourceStrings2.DecodeString(1197144987);

    public static readonly XName Name039 = ResourceStrings2.DecodeString(1197145057);

    public static readonly XName Name040 = ResourceStrings2.DecodeString(1197145035);

    public static readonly XName Name041 = ResourceStrings2.DecodeString(1197241081);

    public static readonly XName Name042 = ResourceStrings2.DecodeString(1197241035);

    public static readonly XName Name043 = ResourceStrings2.DecodeString(1197240876);

    public static readonly XName Name044 = ResourceStrings2.DecodeString(1197145045);

    public static readonly XName Name045 = ResourceStrings2.DecodeString(1197340503);

    public static readonly XName Name046 = ResourceStrings2.DecodeString(1197239447);

    public static readonly XName Name047 = ResourceStrings2.DecodeString(1197144870);

    public static readonly XName Name048 = ResourceStrings2.DecodeString(1197454056);

    public static readonly XName Name049 = ResourceStrings2.DecodeString(1197144881);

    public static readonly XName Name050 = ResourceStrings2.DecodeString(1197144835);

    public static readonly XName Name051 = ResourceStrings2.DecodeString(1197144854);

    public static readonly XName Name052 = ResourceStrings2.DecodeString(1197144929);

    public static readonly XName Name053 = ResourceStrings2.DecodeString(1197240900);

    public static readonly XName Name054 = ResourceStrings2.DecodeString(1197406809);

    public static readonly XName Name055 = ResourceStrings2.DecodeString(1197240915);

    public static readonly XName Name056 = ResourceStrings2.DecodeString(1197144945);

    public static readonly XName Name057 = ResourceStrings2.DecodeString(1197344056);

    public static readonly XName Name058 = ResourceStrings2.DecodeString(1197144899);

    public static readonly XName Name059 = ResourceStrings2.DecodeString(1197144915);

    public static readonly XName Name060 = ResourceStrings2.DecodeString(1197460562);

    public static readonly XName Name061 = ResourceStrings2.DecodeString(1197241251);

    public static readonly XName Name062 = ResourceStrings2.DecodeString(1197241266);

    public static readonly XName Name063 = ResourceStrings2.DecodeString(1197144226);

    public static readonly XName Name064 = ResourceStrings2.DecodeString(1197239566);

    public static readonly XName Name065 = ResourceStrings2.DecodeString(1197239556);

    public static readonly XName Name066 = ResourceStrings2.DecodeString(1197241244);

    public static readonly XName Name067 = ResourceStrings2.DecodeString(1197144252);

    public static readonly XName Name068 = ResourceStrings2.DecodeString(1197144202);

    public static readonly XName Name069 = ResourceStrings2.DecodeString(1197241336);

    public static readonly XName Name070 = ResourceStrings2.DecodeString(1197241131);

    public static readonly XName Name071 = ResourceStrings2.DecodeString(1197144196);

    public static readonly XName Name072 = ResourceStrings2.DecodeString(1197144214);

    public static readonly XName Name073 = ResourceStrings2.DecodeString(1197460770);

    public static readonly XName Name074 = ResourceStrings2.DecodeString(1197241125);

    public static readonly XName Name075 = ResourceStrings2.DecodeString(1197241142);

    public static readonly XName Name076 = ResourceStrings2.DecodeString(1197144289);

    public static readonly XName Name077 = ResourceStrings2.DecodeString(1197241110);

    public static readonly XName Name078 = ResourceStrings2.DecodeString(1197144305);

    public static readonly XName Name079 = ResourceStrings2.DecodeString(1197406801);

    public static readonly XName Name080 = ResourceStrings2.DecodeString(1197144270);

    public static readonly XName Name081 = ResourceStrings2.DecodeString(1197144280);

    public static readonly XName Name082 = ResourceStrings2.DecodeString(1197144105);

    public static readonly XName Name083 = ResourceStrings2.DecodeString(1197344452);

    public static readonly XName Name084 = ResourceStrings2.DecodeString(1197459858);

    public static readonly XName Name085 = ResourceStrings2.DecodeString(1197144120);

    public static readonly XName Name086 = ResourceStrings2.DecodeString(1197144078);

    public static readonly XName Name087 = ResourceStrings2.DecodeString(1197144069);

    public static readonly XName Name088 = ResourceStrings2.DecodeString(1197144085);

    public static readonly XName Name089 = ResourceStrings2.DecodeString(1197452861);

    public static readonly XName Name090 = ResourceStrings2.DecodeString(1197348938);

    public static readonly XName Name091 = ResourceStrings2.DecodeString(1197252131);

    public static readonly XName Name092 = ResourceStrings2.DecodeString(1197144165);

    public static readonly XName Name093 = ResourceStrings2.DecodeString(1197144137);

    public static readonly XName Name094 = ResourceStrings2.DecodeString(1197144156);

    public static readonly XName Name095 = ResourceStrings2.DecodeString(1197144488);

    public static readonly XName Name096 = ResourceStrings2.DecodeString(1197144497);

    public static readonly XName Name097 = ResourceStrings2.DecodeString(1197144450);

    public static readonly XName Name098 = ResourceStrings2.DecodeString(1197144479);

    public static readonly XName Name099 = ResourceStrings2.DecodeString(1197240484);

    public static readonly XName Name100 = ResourceStrings2.DecodeString(1197144469);

    public static readonly XName Name101 = ResourceStrings2.DecodeString(1197144548);

    public static readonly XName Name102 = ResourceStrings2.DecodeString(1197144561);

    public static readonly XName Name103 = ResourceStrings2.DecodeString(1197348771);

    public static readonly XName Name104 = ResourceStrings2.DecodeString(1197389400);

    public static readonly XName Name105 = ResourceStrings2.DecodeString(1197240474);

    public static readonly XName Name106 = ResourceStrings2.DecodeString(1197144525);

    public static readonly XName Name107 = ResourceStrings2.DecodeString(1197232325);

    public static readonly XName Name108 = ResourceStrings2.DecodeString(1197144528);

    public static readonly XName Name109 = ResourceStrings2.DecodeString(1197144364);

    public static readonly XName Name110 = ResourceStrings2.DecodeString(1197144382);

    public static readonly XName Name111 = ResourceStrings2.DecodeString(1197232135);

    public static readonly XName Name112 = ResourceStrings2.DecodeString(1197240554);

    public static readonly XName Name113 = ResourceStrings2.DecodeString(1197144332);

    public static readonly XName Name114 = ResourceStrings2.DecodeString(1197144349);

    public static readonly XName Name115 = ResourceStrings2.DecodeString(1197144418);

    public static readonly XName Name116 = ResourceStrings2.DecodeString(1197240568);

    public static readonly XName Name117 = ResourceStrings2.DecodeString(1197144433);

    public static readonly XName Name118 = ResourceStrings2.DecodeString(1197240521);

    public static readonly XName Name119 = ResourceStrings2.DecodeString(1197144391);

    public static readonly XName Name120 = ResourceStrings2.DecodeString(1197145769);

    public static readonly XName Name121 = ResourceStrings2.DecodeString(1197145778);

    public static readonly XName Name122 = ResourceStrings2.DecodeString(1197145759);

    public static readonly XName Name123 = ResourceStrings2.DecodeString(1197240371);

    public static readonly XName Name124 = ResourceStrings2.DecodeString(1197240322);

    public static readonly XName Name125 = ResourceStrings2.DecodeString(1197240349);

    public static readonly XName Name126 = ResourceStrings2.DecodeString(1197240428);

    public static readonly XName Name127 = ResourceStrings2.DecodeString(1197240434);

    public static readonly XName Name128 = ResourceStrings2.DecodeString(1197350549);

    public static readonly XName Name129 = ResourceStrings2.DecodeString(1197246622);

    public static readonly XName Name130 = ResourceStrings2.DecodeString(1197145824);

    public static readonly XName Name131 = ResourceStrings2.DecodeString(1197232507);

    public static readonly XName Name132 = ResourceStrings2.DecodeString(1197232449);

    public static readonly XName Name133 = ResourceStrings2.DecodeString(1197233833);

    public static readonly XName Name134 = ResourceStrings2.DecodeString(1197233818);

    public static readonly XName Name135 = ResourceStrings2.DecodeString(1197240735);

    public static readonly XName Name136 = ResourceStrings2.DecodeString(1197240809);

    public static readonly XName Name137 = ResourceStrings2.DecodeString(1197240826);

    public static readonly XName Name138 = ResourceStrings2.DecodeString(1197145845);

    public static readonly XName Name139 = ResourceStrings2.DecodeString(1197339915);

    public static readonly XName Name140 = ResourceStrings2.DecodeString(1197145799);

    public static readonly XName Name141 = ResourceStrings2.DecodeString(1197145642);

    public static readonly XName Name142 = ResourceStrings2.DecodeString(1197145659);

    public static readonly XName Name143 = ResourceStrings2.DecodeString(1197240654);

    public static readonly XName Name144 = ResourceStrings2.DecodeString(1197240659);

    public static readonly XName Name145 = ResourceStrings2.DecodeString(1197407145);

    public static readonly XName Name146 = ResourceStrings2.DecodeString(1197421475);

    public static readonly XName Name147 = ResourceStrings2.DecodeString(1197145609);

    public static readonly XName Name148 = ResourceStrings2.DecodeString(1197145631);

    public static readonly XName Name149 = ResourceStrings2.DecodeString(1197145711);

    public static readonly XName Name150 = ResourceStrings2.DecodeString(1197145727);

    public static readonly XName Name151 = ResourceStrings2.DecodeString(1197145678);

    public static readonly XName Name152 = ResourceStrings2.DecodeString(1197145681);

    public static readonly XName Name153 = ResourceStrings2.DecodeString(1197146031);

    public static readonly XName Name154 = ResourceStrings2.DecodeString(1197146044);

    public static readonly XName Name155 = ResourceStrings2.DecodeString(1197145999);

    public static readonly XName Name156 = ResourceStrings2.DecodeString(1197145989);

    public static readonly XName Name157 = ResourceStrings2.DecodeString(1197146087);

    public static readonly XName Name158 = ResourceStrings2.DecodeString(1197146063);

    /// <summary>
    /// Readonly stops reassignment of these fields outside the type initializer. XName is an
    /// immutable sealed class, so what callers receive cannot change after initialization either.
    /// </summary>
    public static readonly XName Name159 = ResourceStrings2.DecodeString(1197146070);

    public static readonly XName Name160 = ResourceStrings2.DecodeString(1197233209);

    public static readonly XName Name161 = ResourceStrings2.DecodeString(1197145892);

    public static readonly XName Name162 = ResourceStrings2.DecodeString(1197242040);

    public static readonly XName Name163 = ResourceStrings2.DecodeString(1197145911);

    public static readonly XName Name164 = ResourceStrings2.DecodeString(1197145856);

    public static readonly XName Name165 = ResourceStrings2.DecodeString(1197145884);

    public static readonly XName Name166 = ResourceStrings2.DecodeString(1197241995);

    public static readonly XName Name167 = ResourceStrings2.DecodeString(1197241991);

    public static readonly XName Name168 = ResourceStrings2.DecodeString(1197233659);

    public static readonly XName Name169 = ResourceStrings2.DecodeString(1197145965);

    public static readonly XName Name170 = ResourceStrings2.DecodeString(1197242000);

    public static readonly XName Name171 = ResourceStrings2.DecodeString(1197242101);

    public static readonly XName Name172 = ResourceStrings2.DecodeString(1197241915);

    public static readonly XName Name173 = ResourceStrings2.DecodeString(1197145975);

    public static readonly XName Name174 = ResourceStrings2.DecodeString(1197145946);

    public static readonly XName Name175 = ResourceStrings2.DecodeString(1197145259);

    public static readonly XName Name176 = ResourceStrings2.DecodeString(1197145275);

    public static readonly XName Name177 = ResourceStrings2.DecodeString(1197245563);

    public static readonly XName Name178 = ResourceStrings2.DecodeString(1197241882);

    public static readonly XName Name179 = ResourceStrings2.DecodeString(1197348799);

    public static readonly XName Name180 = ResourceStrings2.DecodeString(1197145217);

    public static readonly XName Name181 = ResourceStrings2.DecodeString(1197145237);

    public static readonly XName Name182 = ResourceStrings2.DecodeString(1197241878);

    public static readonly XName Name183 = ResourceStrings2.DecodeString(1197241980);

    public static readonly XName Name184 = ResourceStrings2.DecodeString(1197241928);

    public static readonly XName Name185 = ResourceStrings2.DecodeString(1197241924);

    public static readonly XName Name186 = ResourceStrings2.DecodeString(1197241936);

    public static readonly XName Name187 = ResourceStrings2.DecodeString(1197234842);

    public static readonly XName Name188 = ResourceStrings2.DecodeString(1197242293);

    public static readonly XName Name189 = ResourceStrings2.DecodeString(1197145339);

    public static readonly XName Name190 = ResourceStrings2.DecodeString(1197242243);

    public static readonly XName Name191 = ResourceStrings2.DecodeString(1197145328);

    public static readonly XName Name192 = ResourceStrings2.DecodeString(1197145289);

    public static readonly XName Name193 = ResourceStrings2.DecodeString(1197242366);

    public static readonly XName Name194 = ResourceStrings2.DecodeString(1197145287);

    public static readonly XName Name195 = ResourceStrings2.DecodeString(1197242359);

    public static readonly XName Name196 = ResourceStrings2.DecodeString(1197242316);

    public static readonly XName Name197 = ResourceStrings2.DecodeString(1197242309);

    public static readonly XName Name198 = ResourceStrings2.DecodeString(1197145299);

    public static readonly XName Name199 = ResourceStrings2.DecodeString(1197242175);

    public static readonly XName Name200 = ResourceStrings2.DecodeString(1197145128);

    public static readonly XName Name201 = ResourceStrings2.DecodeString(1197242215);

    public static readonly XName Name202 = ResourceStrings2.DecodeString(1197242237);

    public static readonly XName Name203 = ResourceStrings2.DecodeString(1197242184);

    public static readonly XName Name204 = ResourceStrings2.DecodeString(1197425334);

    public static readonly XName Name205 = ResourceStrings2.DecodeString(1197241500);

    public static readonly XName Name206 = ResourceStrings2.DecodeString(1197145147);

    public static readonly XName Name207 = ResourceStrings2.DecodeString(1197241577);

    public static readonly XName Name208 = ResourceStrings2.DecodeString(1197145140);

    public static readonly XName Name209 = ResourceStrings2.DecodeString(1197145092);

    public static readonly XName Name210 = ResourceStrings2.DecodeString(1197145106);

    public static readonly XName Name211 = ResourceStrings2.DecodeString(1197145192);

    public static readonly XName Name212 = ResourceStrings2.DecodeString(1197407161);

    public static readonly XName Name213 = ResourceStrings2.DecodeString(1197241403);

    public static readonly XName Name214 = ResourceStrings2.DecodeString(1197145214);

    public static readonly XName Name215 = ResourceStrings2.DecodeString(1197145162);

    public static readonly XName Name216 = ResourceStrings2.DecodeString(1197145156);

    public static readonly XName Name217 = ResourceStrings2.DecodeString(1197145505);

    public static readonly XName Name218 = ResourceStrings2.DecodeString(1197145525);

    public static readonly XName Name219 = ResourceStrings2.DecodeString(1197452868);

    public static readonly XName Name220 = ResourceStrings2.DecodeString(1197452884);

    public static readonly XName Name221 = ResourceStrings2.DecodeString(1197145476);

    public static readonly XName Name222 = ResourceStrings2.DecodeString(1197145489);

    public static readonly XName Name223 = ResourceStrings2.DecodeString(1197145570);

    public static readonly XName Name224 = ResourceStrings2.DecodeString(1197228678);

    public static readonly XName Name225 = ResourceStrings2.DecodeString(1197145586);

    public static readonly XName Name226 = ResourceStrings2.DecodeString(1197145537);

    public static readonly XName Name227 = ResourceStrings2.DecodeString(1197145556);

    public static readonly XName Name228 = ResourceStrings2.DecodeString(1197334463);

    public static readonly XName Name229 = ResourceStrings2.DecodeString(1197241452);

    public static readonly XName Name230 = ResourceStrings2.DecodeString(1197145401);

    public static readonly XName Name231 = ResourceStrings2.DecodeString(1197250147);

    public static readonly XName Name232 = ResourceStrings2.DecodeString(1197451725);

    public static readonly XName Name233 = ResourceStrings2.DecodeString(1197438714);

    public static readonly XName Name234 = ResourceStrings2.DecodeString(1197241760);

    public static readonly XName Name235 = ResourceStrings2.DecodeString(1197250121);

    public static readonly XName Name236 = ResourceStrings2.DecodeString(1197145353);

    public static readonly XName Name237 = ResourceStrings2.DecodeString(1197145361);

    public static readonly XName Name238 = ResourceStrings2.DecodeString(1197228984);

    public static readonly XName Name239 = ResourceStrings2.DecodeString(1197241850);

    public static readonly XName Name240 = ResourceStrings2.DecodeString(1197241840);

    public static readonly XName Name241 = ResourceStrings2.DecodeString(1197406145);

    public static readonly XName Name242 = ResourceStrings2.DecodeString(1197251803);

    public static readonly XName Name243 = ResourceStrings2.DecodeString(1197145442);

    public static readonly XName Name244 = ResourceStrings2.DecodeString(1197241810);

    public static readonly XName Name245 = ResourceStrings2.DecodeString(1197241644);

    public static readonly XName Name246 = ResourceStrings2.DecodeString(1197344065);

    public static readonly XName Name247 = ResourceStrings2.DecodeString(1197241658);

    public static readonly XName Name248 = ResourceStrings2.DecodeString(1197241649);

    public static readonly XName Name249 = ResourceStrings2.DecodeString(1197145468);

    public static readonly XName Name250 = ResourceStrings2.DecodeString(1197246577);

    public static readonly XName Name251 = ResourceStrings2.DecodeString(1197407153);

    public static readonly XName Name252 = ResourceStrings2.DecodeString(1197145409);

    public static readonly XName Name253 = ResourceStrings2.DecodeString(1197145424);

    public static readonly XName Name254 = ResourceStrings2.DecodeString(1197138605);

    public static readonly XName Name255 = ResourceStrings2.DecodeString(1197138622);

    public static readonly XName Name256 = ResourceStrings2.DecodeString(1197138571);

    public static readonly XName Name257 = ResourceStrings2.DecodeString(1197241704);

    public static readonly XName Name258 = ResourceStrings2.DecodeString(1197138566);

    public static readonly XName Name259 = ResourceStrings2.DecodeString(1197138576);

    public static readonly XName Name260 = ResourceStrings2.DecodeString(1197228101);

    public static readonly XName Name261 = ResourceStrings2.DecodeString(1197407113);

    public static readonly XName Name262 = ResourceStrings2.DecodeString(1197241714);

    public static readonly XName Name263 = ResourceStrings2.DecodeString(1197138668);

    public static readonly XName Name264 = ResourceStrings2.DecodeString(1197228347);

    public static readonly XName Name265 = ResourceStrings2.DecodeString(1197138687);

    public static readonly XName Name266 = ResourceStrings2.DecodeString(1197138650);

    public static readonly XName Name267 = ResourceStrings2.DecodeString(1197460847);

    public static readonly XName Name268 = ResourceStrings2.DecodeString(1197138479);

    public static readonly XName Name269 = ResourceStrings2.DecodeString(1197138490);

    public static readonly XName Name270 = ResourceStrings2.DecodeString(1197138442);

    public static readonly XName Name271 = ResourceStrings2.DecodeString(1197138463);

    public static readonly XName Name272 = ResourceStrings2.DecodeString(1197250407);

    public static readonly XName Name273 = ResourceStrings2.DecodeString(1197138528);

    public static readonly XName Name274 = ResourceStrings2.DecodeString(1197138545);

    public static readonly XName Name275 = ResourceStrings2.DecodeString(1197138526);

    public static readonly XName Name276 = ResourceStrings2.DecodeString(1197243044);

    public static readonly XName Name277 = ResourceStrings2.DecodeString(1197453981);

    public static readonly XName Name278 = ResourceStrings2.DecodeString(1197438103);

    public static readonly XName Name279 = ResourceStrings2.DecodeString(1197138850);

    public static readonly XName Name280 = ResourceStrings2.DecodeString(1197138867);

    public static readonly XName Name281 = ResourceStrings2.DecodeString(1197243035);

    public static readonly XName Name282 = ResourceStrings2.DecodeString(1197407105);

    public static readonly XName Name283 = ResourceStrings2.DecodeString(1197138816);

    public static readonly XName Name284 = ResourceStrings2.DecodeString(1197138841);

    public static readonly XName Name285 = ResourceStrings2.DecodeString(1197138922);

    public static readonly XName Name286 = ResourceStrings2.DecodeString(1197344902);

    public static readonly XName Name287 = ResourceStrings2.DecodeString(1197424312);

    public static readonly XName Name288 = ResourceStrings2.DecodeString(1197243106);

    public static readonly XName Name289 = ResourceStrings2.DecodeString(1197243125);

    public static readonly XName Name290 = ResourceStrings2.DecodeString(1197243073);

    public static readonly XName Name291 = ResourceStrings2.DecodeString(1197251654);

    public static readonly XName Name292 = ResourceStrings2.DecodeString(1197138916);

    public static readonly XName Name293 = ResourceStrings2.DecodeString(1197138931);

    public static readonly XName Name294 = ResourceStrings2.DecodeString(1197378329);

    public static readonly XName Name295 = ResourceStrings2.DecodeString(1197138894);

    public static readonly XName Name296 = ResourceStrings2.DecodeString(1197242885);

    public static readonly XName Name297 = ResourceStrings2.DecodeString(1197138728);

    public static readonly XName Name298 = ResourceStrings2.DecodeString(1197138724);

    public static readonly XName Name299 = ResourceStrings2.DecodeString(1197230011);

    public static readonly XName Name300 = ResourceStrings2.DecodeString(1197242902);

    public static readonly XName Name301 = ResourceStrings2.DecodeString(1197138742);

    public static readonly XName Name302 = ResourceStrings2.DecodeString(1197138714);

    public static readonly XName Name303 = ResourceStrings2.DecodeString(1197138795);

    public static readonly XName Name304 = ResourceStrings2.DecodeString(1197138814);

    public static readonly XName Name305 = ResourceStrings2.DecodeString(1197242968);

    public static readonly XName Name306 = ResourceStrings2.DecodeString(1197138767);

    public static readonly XName Name307 = ResourceStrings2.DecodeString(1197138778);

    public static readonly XName Name308 = ResourceStrings2.DecodeString(1197243298);

    public static readonly XName Name309 = ResourceStrings2.DecodeString(1197138092);

    public static readonly XName Name310 = ResourceStrings2.DecodeString(1197406155);

    public static readonly XName Name311 = ResourceStrings2.DecodeString(1197138102);

    public static readonly XName Name312 = ResourceStrings2.DecodeString(1197407209);

    public static readonly XName Name313 = ResourceStrings2.DecodeString(1197344733);

    public static readonly XName Name314 = ResourceStrings2.DecodeString(1197243283);

    public static readonly XName Name315 = ResourceStrings2.DecodeString(1197138053);

    public static readonly XName Name316 = ResourceStrings2.DecodeString(1197243388);

    public static readonly XName Name317 = ResourceStrings2.DecodeString(1197243338);

    public static readonly XName Name318 = ResourceStrings2.DecodeString(1197252023);

    public static readonly XName Name319 = ResourceStrings2.DecodeString(1197243355);

    public static readonly XName Name320 = ResourceStrings2.DecodeString(1197460909);

    public static readonly XName Name321 = ResourceStrings2.DecodeString(1197243182);

    public static readonly XName Name322 = ResourceStrings2.DecodeString(1197406185);

    public static readonly XName Name323 = ResourceStrings2.DecodeString(1197138071);

    public static readonly XName Name324 = ResourceStrings2.DecodeString(1197243247);

    public static readonly XName Name325 = ResourceStrings2.DecodeString(1197243261);

    public static readonly XName Name326 = ResourceStrings2.DecodeString(1197243202);

    public static readonly XName Name327 = ResourceStrings2.DecodeString(1197243216);

    public static readonly XName Name328 = ResourceStrings2.DecodeString(1197242532);

    public static readonly XName Name329 = ResourceStrings2.DecodeString(1197246753);

    public static readonly XName Name330 = ResourceStrings2.DecodeString(1197344055);

    public static readonly XName Name331 = ResourceStrings2.DecodeString(1197242597);

    public static readonly XName Name332 = ResourceStrings2.DecodeString(1197242608);

    public static readonly XName Name333 = ResourceStrings2.DecodeString(1197242562);

    public static readonly XName Name334 = ResourceStrings2.DecodeString(1197242404);

    public static readonly XName Name335 = ResourceStrings2.DecodeString(1197138147);

    public static readonly XName Name336 = ResourceStrings2.DecodeString(1197242418);

    public static readonly XName Name337 = ResourceStrings2.DecodeString(1197249564);

    public static readonly XName Name338 = ResourceStrings2.DecodeString(1197251942);

    public static readonly XName Name339 = ResourceStrings2.DecodeString(1197242381);

    public static readonly XName Name340 = ResourceStrings2.DecodeString(1197138174);

    public static readonly XName Name341 = ResourceStrings2.DecodeString(1197138164);

    public static readonly XName Name342 = ResourceStrings2.DecodeString(1197138143);

    public static readonly XName Name343 = ResourceStrings2.DecodeString(1197242391);

    public static readonly XName Name344 = ResourceStrings2.DecodeString(1197438590);

    public static readonly XName Name345 = ResourceStrings2.DecodeString(1197137963);

    public static readonly XName Name346 = ResourceStrings2.DecodeString(1197137956);

    public static readonly XName Name347 = ResourceStrings2.DecodeString(1197137971);

    public static readonly XName Name348 = ResourceStrings2.DecodeString(1197137933);

    public static readonly XName Name349 = ResourceStrings2.DecodeString(1197137938);

    public static readonly XName Name350 = ResourceStrings2.DecodeString(1197138029);

    public static readonly XName Name351 = ResourceStrings2.DecodeString(1197138040);

    public static readonly XName Name352 = ResourceStrings2.DecodeString(1197138039);

    public static readonly XName Name353 = ResourceStrings2.DecodeString(1197137997);

    public static readonly XName Name354 = ResourceStrings2.DecodeString(1197138000);

    public static readonly XName Name355 = ResourceStrings2.DecodeString(1197138337);

    public static readonly XName Name356 = ResourceStrings2.DecodeString(1197242454);

    public static readonly XName Name357 = ResourceStrings2.DecodeString(1197438580);

    public static readonly XName Name358 = ResourceStrings2.DecodeString(1197138365);

    public static readonly XName Name359 = ResourceStrings2.DecodeString(1197138318);

    public static readonly XName Name360 = ResourceStrings2.DecodeString(1197138309);

    public static readonly XName Name361 = ResourceStrings2.DecodeString(1197138401);

    public static readonly XName Name362 = ResourceStrings2.DecodeString(1197138383);

    public static readonly XName Name363 = ResourceStrings2.DecodeString(1197242772);

    public static readonly XName Name364 = ResourceStrings2.DecodeString(1197138398);

    public static readonly XName Name365 = ResourceStrings2.DecodeString(1197138389);

    public static readonly XName Name366 = ResourceStrings2.DecodeString(1197242870);

    public static readonly XName Name367 = ResourceStrings2.DecodeString(1197138208);

    public static readonly XName Name368 = ResourceStrings2.DecodeString(1197407225);

    public static readonly XName Name369 = ResourceStrings2.DecodeString(1197369898);

    public static readonly XName Name370 = ResourceStrings2.DecodeString(1197242659);

    public static readonly XName Name371 = ResourceStrings2.DecodeString(1197138228);

    public static readonly XName Name372 = ResourceStrings2.DecodeString(1197138180);

    public static readonly XName Name373 = ResourceStrings2.DecodeString(1197138198);

    public static readonly XName Name374 = ResourceStrings2.DecodeString(1197138275);

    public static readonly XName Name375 = ResourceStrings2.DecodeString(1197242632);

    public static readonly XName Name376 = ResourceStrings2.DecodeString(1197242641);

    public static readonly XName Name377 = ResourceStrings2.DecodeString(1197242746);

    public static readonly XName Name378 = ResourceStrings2.DecodeString(1197138300);

    public static readonly XName Name379 = ResourceStrings2.DecodeString(1197138255);

    public static readonly XName Name380 = ResourceStrings2.DecodeString(1197244077);

    public static readonly XName Name381 = ResourceStrings2.DecodeString(1197244037);

    public static readonly XName Name382 = ResourceStrings2.DecodeString(1197138258);

    public static readonly XName Name383 = ResourceStrings2.DecodeString(1197139628);

    public static readonly XName Name384 = ResourceStrings2.DecodeString(1197139621);

    public static readonly XName Name385 = ResourceStrings2.DecodeString(1197244145);

    public static readonly XName Name386 = ResourceStrings2.DecodeString(1197139634);

    public static readonly XName Name387 = ResourceStrings2.DecodeString(1197407217);

    public static readonly XName Name388 = ResourceStrings2.DecodeString(1197244098);

    public static readonly XName Name389 = ResourceStrings2.DecodeString(1197139597);

    public static readonly XName Name390 = ResourceStrings2.DecodeString(1197244125);

    public static readonly XName Name391 = ResourceStrings2.DecodeString(1197139615);

    public static readonly XName Name392 = ResourceStrings2.DecodeString(1197243965);

    public static readonly XName Name393 = ResourceStrings2.DecodeString(1197243928);

    public static readonly XName Name394 = ResourceStrings2.DecodeString(1197139691);

    public static readonly XName Name395 = ResourceStrings2.DecodeString(1197139704);

    public static readonly XName Name396 = ResourceStrings2.DecodeString(1197139658);

    public static readonly XName Name397 = ResourceStrings2.DecodeString(1197243926);

    public static readonly XName Name398 = ResourceStrings2.DecodeString(1197244015);

    public static readonly XName Name399 = ResourceStrings2.DecodeString(1197244022);

    public static readonly XName Name400 = ResourceStrings2.DecodeString(1197245416);

    public static readonly XName Name401 = ResourceStrings2.DecodeString(1197244330);

    public static readonly XName Name402 = ResourceStrings2.DecodeString(1197139674);

    public static readonly XName Name403 = ResourceStrings2.DecodeString(1197230413);

    public static readonly XName Name404 = ResourceStrings2.DecodeString(1197139664);

    public static readonly XName Name405 = ResourceStrings2.DecodeString(1197407177);

    public static readonly XName Name406 = ResourceStrings2.DecodeString(1197139494);

    public static readonly XName Name407 = ResourceStrings2.DecodeString(1197139517);

    public static readonly XName Name408 = ResourceStrings2.DecodeString(1197139470);

    public static readonly XName Name409 = ResourceStrings2.DecodeString(1197139486);

    public static readonly XName Name410 = ResourceStrings2.DecodeString(1197139476);

    public static readonly XName Name411 = ResourceStrings2.DecodeString(1197139576);

    public static readonly XName Name412 = ResourceStrings2.DecodeString(1197139573);

    public static readonly XName Name413 = ResourceStrings2.DecodeString(1197139524);

    public static readonly XName Name414 = ResourceStrings2.DecodeString(1197139543);

    public static readonly XName Name415 = ResourceStrings2.DecodeString(1197251207);

    public static readonly XName Name416 = ResourceStrings2.DecodeString(1197139877);

    public static readonly XName Name417 = ResourceStrings2.DecodeString(1197139848);

    public static readonly XName Name418 = ResourceStrings2.DecodeString(1197244340);

    public static readonly XName Name419 = ResourceStrings2.DecodeString(1197244317);

    public static readonly XName Name420 = ResourceStrings2.DecodeString(1197244395);

    public static readonly XName Name421 = ResourceStrings2.DecodeString(1197139870);

    public static readonly XName Name422 = ResourceStrings2.DecodeString(1197384122);

    public static readonly XName Name423 = ResourceStrings2.DecodeString(1197251268);

    public static readonly XName Name424 = ResourceStrings2.DecodeString(1197451600);

    public static readonly XName Name425 = ResourceStrings2.DecodeString(1197433562);

    public static readonly XName Name426 = ResourceStrings2.DecodeString(1197139946);

    public static readonly XName Name427 = ResourceStrings2.DecodeString(1197309922);

    public static readonly XName Name428 = ResourceStrings2.DecodeString(1197139962);

    public static readonly XName Name429 = ResourceStrings2.DecodeString(1197139957);

    public static readonly XName Name430 = ResourceStrings2.DecodeString(1197139931);

    public static readonly XName Name431 = ResourceStrings2.DecodeString(1197244235);

    public static readonly XName Name432 = ResourceStrings2.DecodeString(1197139753);

    public static readonly XName Name433 = ResourceStrings2.DecodeString(1197139768);

    public static readonly XName Name434 = ResourceStrings2.DecodeString(1197244253);

    public static readonly XName Name435 = ResourceStrings2.DecodeString(1197243566);

    public static readonly XName Name436 = ResourceStrings2.DecodeString(1197243579);

    public static readonly XName Name437 = ResourceStrings2.DecodeString(1197243574);

    public static readonly XName Name438 = ResourceStrings2.DecodeString(1197139765);

    public static readonly XName Name439 = ResourceStrings2.DecodeString(1197243525);

    public static readonly XName Name440 = ResourceStrings2.DecodeString(1197243542);

    public static readonly XName Name441 = ResourceStrings2.DecodeString(1197243616);

    public static readonly XName Name442 = ResourceStrings2.DecodeString(1197407193);

    public static readonly XName Name443 = ResourceStrings2.DecodeString(1197248387);

    public static readonly XName Name444 = ResourceStrings2.DecodeString(1197139716);

    public static readonly XName Name445 = ResourceStrings2.DecodeString(1197139819);

    public static readonly XName Name446 = ResourceStrings2.DecodeString(1197243446);

    public static readonly XName Name447 = ResourceStrings2.DecodeString(1197139833);

    public static readonly XName Name448 = ResourceStrings2.DecodeString(1197139829);

    public static readonly XName Name449 = ResourceStrings2.DecodeString(1197139780);

    public static readonly XName Name450 = ResourceStrings2.DecodeString(1197139114);

    public static readonly XName Name451 = ResourceStrings2.DecodeString(1197139134);

    public static readonly XName Name452 = ResourceStrings2.DecodeString(1197139073);

    public static readonly XName Name453 = ResourceStrings2.DecodeString(1197243518);

    public static readonly XName Name454 = ResourceStrings2.DecodeString(1197243464);

    public static readonly XName Name455 = ResourceStrings2.DecodeString(1197243487);

    public static readonly XName Name456 = ResourceStrings2.DecodeString(1197243808);

    public static readonly XName Name457 = ResourceStrings2.DecodeString(1197243785);

    public static readonly XName Name458 = ResourceStrings2.DecodeString(1197231537);

    public static readonly XName Name459 = ResourceStrings2.DecodeString(1197243883);

    public static readonly XName Name460 = ResourceStrings2.DecodeString(1197322404);

    public static readonly XName Name461 = ResourceStrings2.DecodeString(1197139093);

    public static readonly XName Name462 = ResourceStrings2.DecodeString(1197243891);

    public static readonly XName Name463 = ResourceStrings2.DecodeString(1197460920);

    public static readonly XName Name464 = ResourceStrings2.DecodeString(1197243849);

    public static readonly XName Name465 = ResourceStrings2.DecodeString(1197251191);

    public static readonly XName Name466 = ResourceStrings2.DecodeString(1197243750);

    public static readonly XName Name467 = ResourceStrings2.DecodeString(1197139171);

    public static readonly XName Name468 = ResourceStrings2.DecodeString(1197139185);

    public static readonly XName Name469 = ResourceStrings2.DecodeString(1197139141);

    public static readonly XName Name470 = ResourceStrings2.DecodeString(1197138984);

    public static readonly XName Name471 = ResourceStrings2.DecodeString(1197243765);

    public static readonly XName Name472 = ResourceStrings2.DecodeString(1197243715);

    public static readonly XName Name473 = ResourceStrings2.DecodeString(1197407185);

    public static readonly XName Name474 = ResourceStrings2.DecodeString(1197138983);

    public static readonly XName Name475 = ResourceStrings2.DecodeString(1197243740);

    public static readonly XName Name476 = ResourceStrings2.DecodeString(1197138998);

    public static readonly XName Name477 = ResourceStrings2.DecodeString(1197224514);

    public static readonly XName Name478 = ResourceStrings2.DecodeString(1197138945);

    public static readonly XName Name479 = ResourceStrings2.DecodeString(1197236906);

    public static readonly XName Name480 = ResourceStrings2.DecodeString(1197244644);

    public static readonly XName Name481 = ResourceStrings2.DecodeString(1197138974);

    public static readonly XName Name482 = ResourceStrings2.DecodeString(1197139054);

    public static readonly XName Name483 = ResourceStrings2.DecodeString(1197347878);

    public static readonly XName Name484 = ResourceStrings2.DecodeString(1197139066);

    public static readonly XName Name485 = ResourceStrings2.DecodeString(1197139011);

    public static readonly XName Name486 = ResourceStrings2.DecodeString(1197139038);

    public static readonly XName Name487 = ResourceStrings2.DecodeString(1197139375);

    public static readonly XName Name488 = ResourceStrings2.DecodeString(1197139384);

    public static readonly XName Name489 = ResourceStrings2.DecodeString(1197139336);

    public static readonly XName Name490 = ResourceStrings2.DecodeString(1197139358);

    public static readonly XName Name491 = ResourceStrings2.DecodeString(1197139450);

    public static readonly XName Name492 = ResourceStrings2.DecodeString(1197139406);

    public static readonly XName Name493 = ResourceStrings2.DecodeString(1197236795);

    public static readonly XName Name494 = ResourceStrings2.DecodeString(1197139416);

    public static readonly XName Name495 = ResourceStrings2.DecodeString(1197139412);

    public static readonly XName Name496 = ResourceStrings2.DecodeString(1197139238);

    public static readonly XName Name497 = ResourceStrings2.DecodeString(1197364386);

    public static readonly XName Name498 = ResourceStrings2.DecodeString(1197139210);

    public static readonly XName Name499 = ResourceStrings2.DecodeString(1197139204);

    public static readonly XName Name500 = ResourceStrings2.DecodeString(1197139307);

    public static readonly XName Name501 = ResourceStrings2.DecodeString(1197139324);

    public static readonly XName Name502 = ResourceStrings2.DecodeString(1197139265);

    public static readonly XName Name503 = ResourceStrings2.DecodeString(1197140649);

    public static readonly XName Name504 = ResourceStrings2.DecodeString(1197140656);

    public static readonly XName Name505 = ResourceStrings2.DecodeString(1197140634);

    public static readonly XName Name506 = ResourceStrings2.DecodeString(1197140715);

    public static readonly XName Name507 = ResourceStrings2.DecodeString(1197140722);

    public static readonly XName Name508 = ResourceStrings2.DecodeString(1197140679);

    public static readonly XName Name509 = ResourceStrings2.DecodeString(1197140520);

    public static readonly XName Name510 = ResourceStrings2.DecodeString(1197140541);

    public static readonly XName Name511 = ResourceStrings2.DecodeString(1197140493);

    public static readonly XName Name512 = ResourceStrings2.DecodeString(1197140499);

    public static readonly XName Name513 = ResourceStrings2.DecodeString(1197140584);

    public static readonly XName Name514 = ResourceStrings2.DecodeString(1197237144);

    public static readonly XName Name515 = ResourceStrings2.DecodeString(1197404971);

    public static readonly XName Name516 = ResourceStrings2.DecodeString(1197237242);

    public static readonly XName Name517 = ResourceStrings2.DecodeString(1197140582);

    public static readonly XName Name518 = ResourceStrings2.DecodeString(1197237194);

    public static readonly XName Name519 = ResourceStrings2.DecodeString(1197140599);

    public static readonly XName Name520 = ResourceStrings2.DecodeString(1197140544);

    public static readonly XName Name521 = ResourceStrings2.DecodeString(1197237189);

    public static readonly XName Name522 = ResourceStrings2.DecodeString(1197237204);

    public static readonly XName Name523 = ResourceStrings2.DecodeString(1197140561);

    public static readonly XName Name524 = ResourceStrings2.DecodeString(1197140901);

    public static readonly XName Name525 = ResourceStrings2.DecodeString(1197251525);

    public static readonly XName Name526 = ResourceStrings2.DecodeString(1197140874);

    public static readonly XName Name527 = ResourceStrings2.DecodeString(1197237041);

    public static readonly XName Name528 = ResourceStrings2.DecodeString(1197236994);

    public static readonly XName Name529 = ResourceStrings2.DecodeString(1197237115);

    public static readonly XName Name530 = ResourceStrings2.DecodeString(1197237110);

    public static readonly XName Name531 = ResourceStrings2.DecodeString(1197140870);

    public static readonly XName Name532 = ResourceStrings2.DecodeString(1197140886);

    public static readonly XName Name533 = ResourceStrings2.DecodeString(1197140967);

    public static readonly XName Name534 = ResourceStrings2.DecodeString(1197140976);

    public static readonly XName Name535 = ResourceStrings2.DecodeString(1197140930);

    public static readonly XName Name536 = ResourceStrings2.DecodeString(1197460683);

    public static readonly XName Name537 = ResourceStrings2.DecodeString(1197237056);

    public static readonly XName Name538 = ResourceStrings2.DecodeString(1197237084);

    public static readonly XName Name539 = ResourceStrings2.DecodeString(1197236393);

    public static readonly XName Name540 = ResourceStrings2.DecodeString(1197236390);

    public static readonly XName Name541 = ResourceStrings2.DecodeString(1197438188);

    public static readonly XName Name542 = ResourceStrings2.DecodeString(1197453835);

    public static readonly XName Name543 = ResourceStrings2.DecodeString(1197236412);

    public static readonly XName Name544 = ResourceStrings2.DecodeString(1197425318);

    public static readonly XName Name545 = ResourceStrings2.DecodeString(1197140958);

    public static readonly XName Name546 = ResourceStrings2.DecodeString(1197236442);

    public static readonly XName Name547 = ResourceStrings2.DecodeString(1197258418);

    public static readonly XName Name548 = ResourceStrings2.DecodeString(1197453212);

    public static readonly XName Name549 = ResourceStrings2.DecodeString(1197453217);

    public static readonly XName Name550 = ResourceStrings2.DecodeString(1197453235);

    public static readonly XName Name551 = ResourceStrings2.DecodeString(1197347882);

    public static readonly XName Name552 = ResourceStrings2.DecodeString(1197225635);

    public static readonly XName Name553 = ResourceStrings2.DecodeString(1197140779);

    public static readonly XName Name554 = ResourceStrings2.DecodeString(1197140795);

    public static readonly XName Name555 = ResourceStrings2.DecodeString(1197140746);

    public static readonly XName Name556 = ResourceStrings2.DecodeString(1197438200);

    public static readonly XName Name557 = ResourceStrings2.DecodeString(1197250751);

    public static readonly XName Name558 = ResourceStrings2.DecodeString(1197250740);

    public static readonly XName Name559 = ResourceStrings2.DecodeString(1197236227);

    public static readonly XName Name560 = ResourceStrings2.DecodeString(1197407017);

    public static readonly XName Name561 = ResourceStrings2.DecodeString(1197225130);

    public static readonly XName Name562 = ResourceStrings2.DecodeString(1197140761);

    public static readonly XName Name563 = ResourceStrings2.DecodeString(1197140832);

    public static readonly XName Name564 = ResourceStrings2.DecodeString(1197236245);

    public static readonly XName Name565 = ResourceStrings2.DecodeString(1197236655);

    public static readonly XName Name566 = ResourceStrings2.DecodeString(1197140852);

    public static readonly XName Name567 = ResourceStrings2.DecodeString(1197250792);

    public static readonly XName Name568 = ResourceStrings2.DecodeString(1197236638);

    public static readonly XName Name569 = ResourceStrings2.DecodeString(1197140827);

    public static readonly XName Name570 = ResourceStrings2.DecodeString(1197140821);

    public static readonly XName Name571 = ResourceStrings2.DecodeString(1197236715);

    public static readonly XName Name572 = ResourceStrings2.DecodeString(1197250774);

    public static readonly XName Name573 = ResourceStrings2.DecodeString(1197140128);

    public static readonly XName Name574 = ResourceStrings2.DecodeString(1197236675);

    public static readonly XName Name575 = ResourceStrings2.DecodeString(1197236696);

    public static readonly XName Name576 = ResourceStrings2.DecodeString(1197460955);

    public static readonly XName Name577 = ResourceStrings2.DecodeString(1197140153);

    public static readonly XName Name578 = ResourceStrings2.DecodeString(1197140105);

    public static readonly XName Name579 = ResourceStrings2.DecodeString(1197140127);

    public static readonly XName Name580 = ResourceStrings2.DecodeString(1197140192);

    public static readonly XName Name581 = ResourceStrings2.DecodeString(1197236522);

    public static readonly XName Name582 = ResourceStrings2.DecodeString(1197143504);

    public static readonly XName Name583 = ResourceStrings2.DecodeString(1197140220);

    public static readonly XName Name584 = ResourceStrings2.DecodeString(1197140168);

    public static readonly XName Name585 = ResourceStrings2.DecodeString(1197246382);

    public static readonly XName Name586 = ResourceStrings2.DecodeString(1197140179);

    public static readonly XName Name587 = ResourceStrings2.DecodeString(1197140009);

    public static readonly XName Name588 = ResourceStrings2.DecodeString(1197236541);

    public static readonly XName Name589 = ResourceStrings2.DecodeString(1197236489);

    public static readonly XName Name590 = ResourceStrings2.DecodeString(1197236507);

    public static readonly XName Name591 = ResourceStrings2.DecodeString(1197236587);

    public static readonly XName Name592 = ResourceStrings2.DecodeString(1197406092);

    public static readonly XName Name593 = ResourceStrings2.DecodeString(1197255204);

    public static readonly XName Name594 = ResourceStrings2.DecodeString(1197236576);

    public static readonly XName Name595 = ResourceStrings2.DecodeString(1197407009);

    public static readonly XName Name596 = ResourceStrings2.DecodeString(1197140007);

    public static readonly XName Name597 = ResourceStrings2.DecodeString(1197140028);

    public static readonly XName Name598 = ResourceStrings2.DecodeString(1197139983);

    public static readonly XName Name599 = ResourceStrings2.DecodeString(1197139996);

    public static readonly XName Name600 = ResourceStrings2.DecodeString(1197236544);

    public static readonly XName Name601 = ResourceStrings2.DecodeString(1197140066);

    public static readonly XName Name602 = ResourceStrings2.DecodeString(1197140083);

    public static readonly XName Name603 = ResourceStrings2.DecodeString(1197140038);

    public static readonly XName Name604 = ResourceStrings2.DecodeString(1197140392);

    public static readonly XName Name605 = ResourceStrings2.DecodeString(1197256961);

    public static readonly XName Name606 = ResourceStrings2.DecodeString(1197237902);

    public static readonly XName Name607 = ResourceStrings2.DecodeString(1197459650);

    public static readonly XName Name608 = ResourceStrings2.DecodeString(1197140413);

    public static readonly XName Name609 = ResourceStrings2.DecodeString(1197237892);

    public static readonly XName Name610 = ResourceStrings2.DecodeString(1197140357);

    public static readonly XName Name611 = ResourceStrings2.DecodeString(1197140368);

    public static readonly XName Name612 = ResourceStrings2.DecodeString(1197407033);

    public static readonly XName Name613 = ResourceStrings2.DecodeString(1197438906);

    public static readonly XName Name614 = ResourceStrings2.DecodeString(1197385136);

    public static readonly XName Name615 = ResourceStrings2.DecodeString(1197140451);

    public static readonly XName Name616 = ResourceStrings2.DecodeString(1197237905);

    public static readonly XName Name617 = ResourceStrings2.DecodeString(1197237984);

    public static readonly XName Name618 = ResourceStrings2.DecodeString(1197140467);

    public static readonly XName Name619 = ResourceStrings2.DecodeString(1197140418);

    public static readonly XName Name620 = ResourceStrings2.DecodeString(1197140437);

    public static readonly XName Name621 = ResourceStrings2.DecodeString(1197237967);

    public static readonly XName Name622 = ResourceStrings2.DecodeString(1197237970);

    public static readonly XName Name623 = ResourceStrings2.DecodeString(1197237794);

    public static readonly XName Name624 = ResourceStrings2.DecodeString(1197407025);

    public static readonly XName Name625 = ResourceStrings2.DecodeString(1197237766);

    public static readonly XName Name626 = ResourceStrings2.DecodeString(1197348062);

    public static readonly XName Name627 = ResourceStrings2.DecodeString(1197140283);

    public static readonly XName Name628 = ResourceStrings2.DecodeString(1197438110);

    public static readonly XName Name629 = ResourceStrings2.DecodeString(1197237779);

    public static readonly XName Name630 = ResourceStrings2.DecodeString(1197237887);

    public static readonly XName Name631 = ResourceStrings2.DecodeString(1197406985);

    public static readonly XName Name632 = ResourceStrings2.DecodeString(1197237838);

    public static readonly XName Name633 = ResourceStrings2.DecodeString(1197349447);

    public static readonly XName Name634 = ResourceStrings2.DecodeString(1197140236);

    public static readonly XName Name635 = ResourceStrings2.DecodeString(1197140251);

    public static readonly XName Name636 = ResourceStrings2.DecodeString(1197140246);

    public static readonly XName Name637 = ResourceStrings2.DecodeString(1197227911);

    public static readonly XName Name638 = ResourceStrings2.DecodeString(1197140324);

    public static readonly XName Name639 = ResourceStrings2.DecodeString(1197406977);

    public static readonly XName Name640 = ResourceStrings2.DecodeString(1197238189);

    public static readonly XName Name641 = ResourceStrings2.DecodeString(1197238202);

    public static readonly XName Name642 = ResourceStrings2.DecodeString(1197341253);

    public static readonly XName Name643 = ResourceStrings2.DecodeString(1197238195);

    public static readonly XName Name644 = ResourceStrings2.DecodeString(1197140337);

    /// <summary>
    /// As the last declared field, this initializer runs last in the type initializer. A field
    /// added below it is initialized after it, and the count reaches 645 counting from Name001.
    /// </summary>
    public static readonly XName Name645 = ResourceStrings2.DecodeString(1197407001);
}
