/*
 * Builds a fixed set of XML qualified names that all share one namespace, for other code in the
 * assembly to use. The namespace text and every local part come from StringResources.GetString by
 * integer key, so the text of each name lives in that lookup rather than in this class. All
 * members are static fields whose initializers run in textual order the first time the class is
 * touched, so the namespace exists before any name is built from it. Because XName instances are
 * atomized, code elsewhere can compare an element's or attribute's Name to one of these fields
 * with == and get a match whenever the namespace and local part agree.
 */
using System.Text;
using System.Xml.Linq;

/// <summary>
/// Being static, the class holds no per-instance state. Its type initializer evaluates every field
/// below in one pass, so if any single lookup or name construction throws, the first access to any
/// member raises a TypeInitializationException. Every later access to the class throws that same
/// exception, including access to names that would have built fine on their own.
/// </summary>
internal static class RendererXmlNames
{
	/// <summary>
	/// This field must stay above all the name fields because static initializers run top to
	/// bottom. If it were still null when a name was built, XNamespace's + operator would throw
	/// ArgumentNullException and the whole class would fail to initialize. The explicit string cast
	/// returns the atomized XNamespace, so equal namespace text anywhere in the process yields this
	/// same instance.
	/// </summary>
	public static XNamespace rtbw = (XNamespace)StringResources.GetString(-1953206535);

	/// <summary>
	/// Each name is built as namespace + local part, which goes through XNamespace.GetName and
	/// returns the cached XName when that pair already exists. For example, if two keys resolved to
	/// the same local text, both fields would hold the very same instance and compare equal by
	/// reference.
	/// </summary>
	public static XName Name1 = rtbw + StringResources.GetString(-1953206524);
	public static XName Name2 = rtbw + StringResources.GetString(-1953206474);
	public static XName Name3 = rtbw + StringResources.GetString(-1953206490);
	public static XName Name4 = rtbw + StringResources.GetString(-1953206445);
	public static XName Name5 = rtbw + StringResources.GetString(-1953206408);
	/// <summary>
	/// The fields carry only ordinal names, so a field's value is set by its key, not by its
	/// number. Inserting, removing or renaming a field leaves every other field's value unchanged
	/// as long as each keeps its own key.
	/// </summary>
	public static XName Name6 = rtbw + StringResources.GetString(-1953206421);
	public static XName Name7 = rtbw + StringResources.GetString(-1953206428);
	public static XName Name8 = rtbw + StringResources.GetString(-1953206384);
	public static XName Name9 = rtbw + StringResources.GetString(-1953206399);
	public static XName Name10 = rtbw + StringResources.GetString(-1953206338);
	public static XName Name11 = rtbw + StringResources.GetString(-1953206356);
	public static XName Name12 = rtbw + StringResources.GetString(-1953206307);
	public static XName Name13 = rtbw + StringResources.GetString(-1953206324);
	public static XName Name14 = rtbw + StringResources.GetString(-1953206275);
	public static XName Name15 = rtbw + StringResources.GetString(-1953206296);
	/// <summary>
	/// The keys jump to a different band of values here. Nothing in this class relies on keys being
	/// contiguous or ascending, since each field makes its own independent lookup.
	/// </summary>
	public static XName Name16 = rtbw + StringResources.GetString(-1953208291);
	public static XName Name17 = rtbw + StringResources.GetString(-1953208310);
	public static XName Name18 = rtbw + StringResources.GetString(-1953208260);
	public static XName Name19 = rtbw + StringResources.GetString(-1953208274);
	public static XName Name20 = rtbw + StringResources.GetString(-1953208239);
	public static XName Name21 = rtbw + StringResources.GetString(-1953208253);
	public static XName Name22 = rtbw + StringResources.GetString(-1953208195);
	public static XName Name23 = rtbw + StringResources.GetString(-1953208215);
	public static XName Name24 = rtbw + StringResources.GetString(-1953208219);
	public static XName Name25 = rtbw + StringResources.GetString(-1953208172);
	public static XName Name26 = rtbw + StringResources.GetString(-1953208190);
	public static XName Name27 = rtbw + StringResources.GetString(-1953208137);
	public static XName Name28 = rtbw + StringResources.GetString(-1953208155);
	public static XName Name29 = rtbw + StringResources.GetString(-1953208107);
	public static XName Name30 = rtbw + StringResources.GetString(-1953208126);
	public static XName Name31 = rtbw + StringResources.GetString(-1953208077);
	public static XName Name32 = rtbw + StringResources.GetString(-1953208082);
	public static XName Name33 = rtbw + StringResources.GetString(-1953208035);
	public static XName Name34 = rtbw + StringResources.GetString(-1953208050);
	public static XName Name35 = rtbw + StringResources.GetString(-1953208013);
	public static XName Name36 = rtbw + StringResources.GetString(-1953208018);
	public static XName Name37 = rtbw + StringResources.GetString(-1953207969);
	/// <summary>
	/// This key sits apart from its neighbours' run, which shows that key order and field order are
	/// unrelated. To find which field yields a given local name, resolve the keys through
	/// StringResources; counting field positions does not give the answer.
	/// </summary>
	public static XName Name38 = rtbw + StringResources.GetString(-1953207985);
	public static XName Name39 = rtbw + StringResources.GetString(-1953207952);
	public static XName Name40 = rtbw + StringResources.GetString(-1953207955);
	public static XName Name41 = rtbw + StringResources.GetString(-1953207909);
	public static XName Name42 = rtbw + StringResources.GetString(-1953207913);
	public static XName Name43 = rtbw + StringResources.GetString(-1953207877);
	public static XName Name44 = rtbw + StringResources.GetString(-1953207896);
	public static XName Name45 = rtbw + StringResources.GetString(-1953207902);
	public static XName Name46 = rtbw + StringResources.GetString(-1953207854);
	public static XName Name47 = rtbw + StringResources.GetString(-1953207871);
	public static XName Name48 = rtbw + StringResources.GetString(-1953207809);
	public static XName Name49 = rtbw + StringResources.GetString(-1953207826);
	public static XName Name50 = rtbw + StringResources.GetString(-1953207779);
	public static XName Name51 = rtbw + StringResources.GetString(-1953207796);
	public static XName Name52 = rtbw + StringResources.GetString(-1953207748);
	/// <summary>
	/// The runtime runs a type initializer once and makes other threads wait until it finishes.
	/// Concurrent first use from several threads therefore sees every field already assigned, never
	/// a half-built set of names.
	/// </summary>
	public static XName Name53 = rtbw + StringResources.GetString(-1953207775);
	public static XName Name54 = rtbw + StringResources.GetString(-1953207719);
	public static XName Name55 = rtbw + StringResources.GetString(-1953207731);
	public static XName Name56 = rtbw + StringResources.GetString(-1953207687);
	public static XName Name57 = rtbw + StringResources.GetString(-1953207704);
	public static XName Name58 = rtbw + StringResources.GetString(-1953207706);
	public static XName Name59 = rtbw + StringResources.GetString(-1953207657);
	public static XName Name60 = rtbw + StringResources.GetString(-1953207676);
	public static XName Name61 = rtbw + StringResources.GetString(-1953207627);
	public static XName Name62 = rtbw + StringResources.GetString(-1953207635);
	public static XName Name63 = rtbw + StringResources.GetString(-1953207588);
	public static XName Name64 = rtbw + StringResources.GetString(-1953207603);
	public static XName Name65 = rtbw + StringResources.GetString(-1953207558);
	public static XName Name66 = rtbw + StringResources.GetString(-1953207564);
	public static XName Name67 = rtbw + StringResources.GetString(-1953207580);
	public static XName Name68 = rtbw + StringResources.GetString(-1953207539);
	public static XName Name69 = rtbw + StringResources.GetString(-1953207546);
	public static XName Name70 = rtbw + StringResources.GetString(-1953207499);
	public static XName Name71 = rtbw + StringResources.GetString(-1953207514);
	public static XName Name72 = rtbw + StringResources.GetString(-1953207468);
	public static XName Name73 = rtbw + StringResources.GetString(-1953207484);
	/// <summary>
	/// Another key out of sequence with the fields around it, like the one at Name156 a few lines
	/// below. Each lookup stands alone, so this ordering has no effect on the result.
	/// </summary>
	public static XName Name74 = rtbw + StringResources.GetString(-1953207434);
	public static XName Name75 = rtbw + StringResources.GetString(-1953207451);
	public static XName Name76 = rtbw + StringResources.GetString(-1953207401);
	public static XName Name77 = rtbw + StringResources.GetString(-1953207417);
	public static XName Name78 = rtbw + StringResources.GetString(-1953207383);
	public static XName Name79 = rtbw + StringResources.GetString(-1953207335);
	public static XName Name80 = rtbw + StringResources.GetString(-1953207337);
	public static XName Name81 = rtbw + StringResources.GetString(-1953207359);
	public static XName Name82 = rtbw + StringResources.GetString(-1953207308);
	/// <summary>
	/// Calls into StringResources happen only during type initialization. After that, reading any
	/// of these fields is a plain static load with no repeated lookup or string allocation.
	/// </summary>
	public static XName Name83 = rtbw + StringResources.GetString(-1953205224);
	public static XName Name84 = rtbw + StringResources.GetString(-1953205236);
	public static XName Name85 = rtbw + StringResources.GetString(-1953205188);
	public static XName Name86 = rtbw + StringResources.GetString(-1953205215);
	public static XName Name87 = rtbw + StringResources.GetString(-1953205156);
	public static XName Name88 = rtbw + StringResources.GetString(-1953205162);
	public static XName Name89 = rtbw + StringResources.GetString(-1953205184);
	public static XName Name90 = rtbw + StringResources.GetString(-1953205129);
	public static XName Name91 = rtbw + StringResources.GetString(-1953205093);
	public static XName Name92 = rtbw + StringResources.GetString(-1953205105);
	public static XName Name93 = rtbw + StringResources.GetString(-1953205057);
	public static XName Name94 = rtbw + StringResources.GetString(-1953205077);
	public static XName Name95 = rtbw + StringResources.GetString(-1953205040);
	public static XName Name96 = rtbw + StringResources.GetString(-1953205049);
	public static XName Name97 = rtbw + StringResources.GetString(-1953205004);
	public static XName Name98 = rtbw + StringResources.GetString(-1953204968);
	public static XName Name99 = rtbw + StringResources.GetString(-1953204983);
	public static XName Name100 = rtbw + StringResources.GetString(-1953204988);
	public static XName Name101 = rtbw + StringResources.GetString(-1953204941);
	public static XName Name102 = rtbw + StringResources.GetString(-1953204946);
	public static XName Name103 = rtbw + StringResources.GetString(-1953204911);
	public static XName Name104 = rtbw + StringResources.GetString(-1953204927);
	public static XName Name105 = rtbw + StringResources.GetString(-1953204867);
	public static XName Name106 = rtbw + StringResources.GetString(-1953204881);
	public static XName Name107 = rtbw + StringResources.GetString(-1953204835);
	public static XName Name108 = rtbw + StringResources.GetString(-1953204853);
	public static XName Name109 = rtbw + StringResources.GetString(-1953204858);
	public static XName Name110 = rtbw + StringResources.GetString(-1953204824);
	public static XName Name111 = rtbw + StringResources.GetString(-1953204773);
	public static XName Name112 = rtbw + StringResources.GetString(-1953204792);
	public static XName Name113 = rtbw + StringResources.GetString(-1953204743);
	public static XName Name114 = rtbw + StringResources.GetString(-1953204757);
	public static XName Name115 = rtbw + StringResources.GetString(-1953207182);
	public static XName Name116 = rtbw + StringResources.GetString(-1953204764);
	public static XName Name117 = rtbw + StringResources.GetString(-1953204718);
	public static XName Name118 = rtbw + StringResources.GetString(-1953204731);
	public static XName Name119 = rtbw + StringResources.GetString(-1953204684);
	public static XName Name120 = rtbw + StringResources.GetString(-1953204701);
	public static XName Name121 = rtbw + StringResources.GetString(-1953204644);
	public static XName Name122 = rtbw + StringResources.GetString(-1953204663);
	/// <summary>
	/// Every field shares the single rtbw namespace instance, so name.Namespace == rtbw holds for
	/// each of them. Callers can use that test to check whether an element belongs to this
	/// namespace without naming a specific field.
	/// </summary>
	public static XName Name123 = rtbw + StringResources.GetString(-1953204670);
	public static XName Name124 = rtbw + StringResources.GetString(-1953204631);
	public static XName Name125 = rtbw + StringResources.GetString(-1953204633);
	public static XName Name126 = rtbw + StringResources.GetString(-1953204600);
	public static XName Name127 = rtbw + StringResources.GetString(-1953204547);
	public static XName Name128 = rtbw + StringResources.GetString(-1953204575);
	public static XName Name129 = rtbw + StringResources.GetString(-1953204527);
	public static XName Name130 = rtbw + StringResources.GetString(-1953204533);
	public static XName Name131 = rtbw + StringResources.GetString(-1953204537);
	public static XName Name132 = rtbw + StringResources.GetString(-1953204492);
	public static XName Name133 = rtbw + StringResources.GetString(-1953204512);
	public static XName Name134 = rtbw + StringResources.GetString(-1953204457);
	public static XName Name135 = rtbw + StringResources.GetString(-1953204423);
	public static XName Name136 = rtbw + StringResources.GetString(-1953204434);
	public static XName Name137 = rtbw + StringResources.GetString(-1953204395);
	public static XName Name138 = rtbw + StringResources.GetString(-1953204414);
	public static XName Name139 = rtbw + StringResources.GetString(-1953204376);
	public static XName Name140 = rtbw + StringResources.GetString(-1953204324);
	public static XName Name141 = rtbw + StringResources.GetString(-1953204349);
	public static XName Name142 = rtbw + StringResources.GetString(-1953204299);
	public static XName Name143 = rtbw + StringResources.GetString(-1953204313);
	public static XName Name144 = rtbw + StringResources.GetString(-1953204279);
	public static XName Name145 = rtbw + StringResources.GetString(-1953204281);
	public static XName Name146 = rtbw + StringResources.GetString(-1953204246);
	public static XName Name147 = rtbw + StringResources.GetString(-1953206245);
	public static XName Name148 = rtbw + StringResources.GetString(-1953206252);
	public static XName Name149 = rtbw + StringResources.GetString(-1953206269);
	public static XName Name150 = rtbw + StringResources.GetString(-1953206224);
	public static XName Name151 = rtbw + StringResources.GetString(-1953206907);
	public static XName Name152 = rtbw + StringResources.GetString(-1953206240);
	/// <summary>
	/// The local part is only known at run time. If a key resolves to null, XName construction
	/// throws ArgumentNullException; if it resolves to text that is not a valid XML local name,
	/// construction throws XmlException. Either error happens during type initialization and
	/// disables the whole class.
	/// </summary>
	public static XName Name153 = rtbw + StringResources.GetString(-1953206189);
	public static XName Name154 = rtbw + StringResources.GetString(-1953206208);
	public static XName Name155 = rtbw + StringResources.GetString(-1953206145);
	public static XName Name156 = rtbw + StringResources.GetString(-1953206844);
	public static XName Name157 = rtbw + StringResources.GetString(-1953206166);
	public static XName Name158 = rtbw + StringResources.GetString(-1953206127);
	public static XName Name159 = rtbw + StringResources.GetString(-1953206142);
	public static XName Name160 = rtbw + StringResources.GetString(-1953206095);
	public static XName Name161 = rtbw + StringResources.GetString(-1953206111);
	public static XName Name162 = rtbw + StringResources.GetString(-1953206064);
	public static XName Name163 = rtbw + StringResources.GetString(-1953206078);
	public static XName Name164 = rtbw + StringResources.GetString(-1953206025);
	public static XName Name165 = rtbw + StringResources.GetString(-1953206045);
	public static XName Name166 = rtbw + StringResources.GetString(-1953205997);
	public static XName Name167 = rtbw + StringResources.GetString(-1953206012);
	public static XName Name168 = rtbw + StringResources.GetString(-1953205976);
	public static XName Name169 = rtbw + StringResources.GetString(-1953205981);
	public static XName Name170 = rtbw + StringResources.GetString(-1953205924);
	public static XName Name171 = rtbw + StringResources.GetString(-1953205941);
	public static XName Name172 = rtbw + StringResources.GetString(-1953205894);
	public static XName Name173 = rtbw + StringResources.GetString(-1953205907);
	public static XName Name174 = rtbw + StringResources.GetString(-1953205915);
	public static XName Name175 = rtbw + StringResources.GetString(-1953205857);
	public static XName Name176 = rtbw + StringResources.GetString(-1953205877);
	public static XName Name177 = rtbw + StringResources.GetString(-1953205830);
	public static XName Name178 = rtbw + StringResources.GetString(-1953205847);
	public static XName Name179 = rtbw + StringResources.GetString(-1953205855);
	public static XName Name180 = rtbw + StringResources.GetString(-1953205807);
	public static XName Name181 = rtbw + StringResources.GetString(-1953205815);
	public static XName Name182 = rtbw + StringResources.GetString(-1953205819);
	public static XName Name183 = rtbw + StringResources.GetString(-1953205762);
	public static XName Name184 = rtbw + StringResources.GetString(-1953205770);
	/// <summary>
	/// Name185 is the last field, giving 185 names in all under the one namespace. No array or
	/// table maps an ordinal to a field, so callers must reference each name directly. A new name
	/// goes in as another field with its own key anywhere after rtbw.
	/// </summary>
	public static XName Name185 = rtbw + StringResources.GetString(-1953205790);
}
