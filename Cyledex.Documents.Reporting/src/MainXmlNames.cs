/*
 * Builds two fixed sets of namespace-qualified XML names for LINQ to XML lookups, and supplies a
 * helper that infers XSD schemas from an XML stream. Each name class first turns a namespace
 * string fetched at runtime into an XNamespace. It then joins that namespace with a local name
 * fetched at runtime for each field, so every field holds an XName in its class's namespace. All
 * fields are static and are set once, in declaration order, when their class is first touched;
 * every caller then shares the resulting XName objects. SchemaInferer is separate from the name
 * classes: it rewinds the stream, reads it with an XmlReader and returns the inferred schemas,
 * wrapping inference failures in a general exception.
 */
using System.Xml.Linq;
/// <summary>
/// Holds 27 names that share one namespace. The namespace and every local name come from
/// StringResources.GetString with a fixed integer key, so the text itself does not appear here. To
/// check or change a name, look up its key, because the field name carries only a sequence number.
/// Static field initializers run top to bottom when any member is first accessed. If any lookup
/// throws or yields an unusable name, the class fails to initialize, and every later access to it
/// throws TypeInitializationException.
/// </summary>
internal static class MainXmlNames
{
	/// <summary>
	/// The string converts implicitly to XNamespace through XNamespace.Get, which returns the
	/// single shared instance for that namespace text, while a null string converts to a null
	/// XNamespace. This field must stay above every MainName field. Initializers run in textual
	/// order, and the XNamespace + string operator throws ArgumentNullException when the namespace
	/// is still null.
	/// </summary>
	public static XNamespace MainNamespace = StringResources.GetString(-1953139122);
	/// <summary>
	/// Adding a string to an XNamespace calls GetName, which atomizes the result: the same
	/// namespace and local name always give back the same XName instance. XName's == operator
	/// compares references, so matching an element against these fields is a reference check. The
	/// local name must be a valid XML name without a colon; otherwise building it throws, and that
	/// failure surfaces during type initialization.
	/// </summary>
	public static XName MainName01 = @MainNamespace + StringResources.GetString(-1953139061);
	public static XName MainName02 = @MainNamespace + StringResources.GetString(-1953139067);
	public static XName MainName03 = @MainNamespace + StringResources.GetString(-1953139022);
	public static XName MainName04 = @MainNamespace + StringResources.GetString(-1953139036);
	public static XName MainName05 = @MainNamespace + StringResources.GetString(-1953138990);
	public static XName MainName06 = @MainNamespace + StringResources.GetString(-1953187475);
	public static XName MainName07 = @MainNamespace + StringResources.GetString(-1953138993);
	public static XName MainName08 = @MainNamespace + StringResources.GetString(-1953138948);
	public static XName MainName09 = @MainNamespace + StringResources.GetString(-1953138954);
	public static XName MainName10 = @MainNamespace + StringResources.GetString(-1953138919);
	public static XName MainName11 = @MainNamespace + StringResources.GetString(-1953138929);
	public static XName MainName12 = @MainNamespace + StringResources.GetString(-1953197740);
	public static XName MainName13 = @MainNamespace + StringResources.GetString(-1953138883);
	public static XName MainName14 = @MainNamespace + StringResources.GetString(-1953138900);
	public static XName MainName15 = @MainNamespace + StringResources.GetString(-1953138863);
	public static XName MainName16 = @MainNamespace + StringResources.GetString(-1953138868);
	public static XName MainName17 = @MainNamespace + StringResources.GetString(-1953193825);
	public static XName MainName18 = @MainNamespace + StringResources.GetString(-1953138822);
	public static XName MainName19 = @MainNamespace + StringResources.GetString(-1953138838);
	public static XName MainName20 = @MainNamespace + StringResources.GetString(-1953143660);
	public static XName MainName21 = @MainNamespace + StringResources.GetString(-1953143624);
	public static XName MainName22 = @MainNamespace + StringResources.GetString(-1953138841);
	public static XName MainName23 = @MainNamespace + StringResources.GetString(-1953138797);
	public static XName MainName24 = @MainNamespace + StringResources.GetString(-1953138803);
	public static XName MainName25 = @MainNamespace + StringResources.GetString(-1953138753);
	public static XName MainName26 = @MainNamespace + StringResources.GetString(-1953205915);
	/// <summary>
	/// This is the last of the 27 main names. A name appended below still finds MainNamespace
	/// already set, because initializers declared before it have run by then.
	/// </summary>
	public static XName MainName27 = @MainNamespace + StringResources.GetString(-1953138772);
}
/// <summary>
/// Holds 195 names built the same way as MainXmlNames, but in a namespace fetched with its own key.
/// An XName here equals a MainXmlNames field only if both the namespace text and the local name
/// text match, since XName identity covers both parts. This class initializes independently:
/// touching it does not run MainXmlNames' initializers, and the reverse holds too.
/// </summary>
internal static class ExtendedXmlNames
{
	/// <summary>
	/// The same ordering rule as MainNamespace applies here. Every ExtendedName field reads this
	/// value while it is being initialized, so it must stay first in the class.
	/// </summary>
	public static XNamespace ExtendedNamespace = StringResources.GetString(-1953209315);
	/// <summary>
	/// Each lookup below runs once, when the class is first used. Reading any single name therefore
	/// pays for all 195 lookups and name builds, including names the caller never touches. After
	/// that, each field read is a plain static field access.
	/// </summary>
	public static XName ExtendedName001 = @ExtendedNamespace + StringResources.GetString(-1953209255);
	public static XName ExtendedName002 = @ExtendedNamespace + StringResources.GetString(-1953209257);
	public static XName ExtendedName003 = @ExtendedNamespace + StringResources.GetString(-1953209275);
	public static XName ExtendedName004 = @ExtendedNamespace + StringResources.GetString(-1953209229);
	public static XName ExtendedName005 = @ExtendedNamespace + StringResources.GetString(-1953209247);
	public static XName ExtendedName006 = @ExtendedNamespace + StringResources.GetString(-1953209185);
	public static XName ExtendedName007 = @ExtendedNamespace + StringResources.GetString(-1953209203);
	public static XName ExtendedName008 = @ExtendedNamespace + StringResources.GetString(-1953209159);
	public static XName ExtendedName009 = @ExtendedNamespace + StringResources.GetString(-1953209163);
	public static XName ExtendedName010 = @ExtendedNamespace + StringResources.GetString(-1953209182);
	public static XName ExtendedName011 = @ExtendedNamespace + StringResources.GetString(-1953209132);
	public static XName ExtendedName012 = @ExtendedNamespace + StringResources.GetString(-1953209147);
	public static XName ExtendedName013 = @ExtendedNamespace + StringResources.GetString(-1953209099);
	public static XName ExtendedName014 = @ExtendedNamespace + StringResources.GetString(-1953209120);
	public static XName ExtendedName015 = @ExtendedNamespace + StringResources.GetString(-1953209060);
	public static XName ExtendedName016 = @ExtendedNamespace + StringResources.GetString(-1953209080);
	public static XName ExtendedName017 = @ExtendedNamespace + StringResources.GetString(-1953209031);
	public static XName ExtendedName018 = @ExtendedNamespace + StringResources.GetString(-1953209036);
	public static XName ExtendedName019 = @ExtendedNamespace + StringResources.GetString(-1953209053);
	public static XName ExtendedName020 = @ExtendedNamespace + StringResources.GetString(-1953208993);
	public static XName ExtendedName021 = @ExtendedNamespace + StringResources.GetString(-1953209022);
	public static XName ExtendedName022 = @ExtendedNamespace + StringResources.GetString(-1953208976);
	public static XName ExtendedName023 = @ExtendedNamespace + StringResources.GetString(-1953208979);
	public static XName ExtendedName024 = @ExtendedNamespace + StringResources.GetString(-1953208934);
	public static XName ExtendedName025 = @ExtendedNamespace + StringResources.GetString(-1953208951);
	public static XName ExtendedName026 = @ExtendedNamespace + StringResources.GetString(-1953208960);
	public static XName ExtendedName027 = @ExtendedNamespace + StringResources.GetString(-1953208897);
	public static XName ExtendedName028 = @ExtendedNamespace + StringResources.GetString(-1953208917);
	public static XName ExtendedName029 = @ExtendedNamespace + StringResources.GetString(-1953208922);
	public static XName ExtendedName030 = @ExtendedNamespace + StringResources.GetString(-1953208875);
	public static XName ExtendedName031 = @ExtendedNamespace + StringResources.GetString(-1953208895);
	public static XName ExtendedName032 = @ExtendedNamespace + StringResources.GetString(-1953208835);
	public static XName ExtendedName033 = @ExtendedNamespace + StringResources.GetString(-1953208855);
	public static XName ExtendedName034 = @ExtendedNamespace + StringResources.GetString(-1953208807);
	public static XName ExtendedName035 = @ExtendedNamespace + StringResources.GetString(-1953208809);
	public static XName ExtendedName036 = @ExtendedNamespace + StringResources.GetString(-1953208825);
	public static XName ExtendedName037 = @ExtendedNamespace + StringResources.GetString(-1953208781);
	public static XName ExtendedName038 = @ExtendedNamespace + StringResources.GetString(-1953208798);
	public static XName ExtendedName039 = @ExtendedNamespace + StringResources.GetString(-1953208758);
	public static XName ExtendedName040 = @ExtendedNamespace + StringResources.GetString(-1953208707);
	public static XName ExtendedName041 = @ExtendedNamespace + StringResources.GetString(-1953208726);
	public static XName ExtendedName042 = @ExtendedNamespace + StringResources.GetString(-1953208730);
	public static XName ExtendedName043 = @ExtendedNamespace + StringResources.GetString(-1953208684);
	public static XName ExtendedName044 = @ExtendedNamespace + StringResources.GetString(-1953208697);
	public static XName ExtendedName045 = @ExtendedNamespace + StringResources.GetString(-1953208642);
	public static XName ExtendedName046 = @ExtendedNamespace + StringResources.GetString(-1953208671);
	public static XName ExtendedName047 = @ExtendedNamespace + StringResources.GetString(-1953208610);
	public static XName ExtendedName048 = @ExtendedNamespace + StringResources.GetString(-1953208632);
	public static XName ExtendedName049 = @ExtendedNamespace + StringResources.GetString(-1953208633);
	public static XName ExtendedName050 = @ExtendedNamespace + StringResources.GetString(-1953208589);
	public static XName ExtendedName051 = @ExtendedNamespace + StringResources.GetString(-1953208594);
	public static XName ExtendedName052 = @ExtendedNamespace + StringResources.GetString(-1953208547);
	public static XName ExtendedName053 = @ExtendedNamespace + StringResources.GetString(-1953208553);
	public static XName ExtendedName054 = @ExtendedNamespace + StringResources.GetString(-1953208575);
	public static XName ExtendedName055 = @ExtendedNamespace + StringResources.GetString(-1953208513);
	public static XName ExtendedName056 = @ExtendedNamespace + StringResources.GetString(-1953208522);
	public static XName ExtendedName057 = @ExtendedNamespace + StringResources.GetString(-1953208538);
	public static XName ExtendedName058 = @ExtendedNamespace + StringResources.GetString(-1953208490);
	public static XName ExtendedName059 = @ExtendedNamespace + StringResources.GetString(-1953208456);
	public static XName ExtendedName060 = @ExtendedNamespace + StringResources.GetString(-1953208465);
	public static XName ExtendedName061 = @ExtendedNamespace + StringResources.GetString(-1953208418);
	public static XName ExtendedName062 = @ExtendedNamespace + StringResources.GetString(-1953208440);
	public static XName ExtendedName063 = @ExtendedNamespace + StringResources.GetString(-1953208441);
	public static XName ExtendedName064 = @ExtendedNamespace + StringResources.GetString(-1953208401);
	public static XName ExtendedName065 = @ExtendedNamespace + StringResources.GetString(-1953208368);
	public static XName ExtendedName066 = @ExtendedNamespace + StringResources.GetString(-1953208372);
	public static XName ExtendedName067 = @ExtendedNamespace + StringResources.GetString(-1953208322);
	public static XName ExtendedName068 = @ExtendedNamespace + StringResources.GetString(-1953208337);
	public static XName ExtendedName069 = @ExtendedNamespace + StringResources.GetString(-1953210339);
	public static XName ExtendedName070 = @ExtendedNamespace + StringResources.GetString(-1953210354);
	public static XName ExtendedName071 = @ExtendedNamespace + StringResources.GetString(-1953210319);
	public static XName ExtendedName072 = @ExtendedNamespace + StringResources.GetString(-1953210324);
	public static XName ExtendedName073 = @ExtendedNamespace + StringResources.GetString(-1953210330);
	public static XName ExtendedName074 = @ExtendedNamespace + StringResources.GetString(-1953210282);
	public static XName ExtendedName075 = @ExtendedNamespace + StringResources.GetString(-1953210297);
	public static XName ExtendedName076 = @ExtendedNamespace + StringResources.GetString(-1953210256);
	public static XName ExtendedName077 = @ExtendedNamespace + StringResources.GetString(-1953210258);
	public static XName ExtendedName078 = @ExtendedNamespace + StringResources.GetString(-1953210223);
	public static XName ExtendedName079 = @ExtendedNamespace + StringResources.GetString(-1953210227);
	public static XName ExtendedName080 = @ExtendedNamespace + StringResources.GetString(-1953210236);
	public static XName ExtendedName081 = @ExtendedNamespace + StringResources.GetString(-1953210192);
	public static XName ExtendedName082 = @ExtendedNamespace + StringResources.GetString(-1953210195);
	public static XName ExtendedName083 = @ExtendedNamespace + StringResources.GetString(-1953210150);
	public static XName ExtendedName084 = @ExtendedNamespace + StringResources.GetString(-1953210168);
	public static XName ExtendedName085 = @ExtendedNamespace + StringResources.GetString(-1953210118);
	public static XName ExtendedName086 = @ExtendedNamespace + StringResources.GetString(-1953210129);
	public static XName ExtendedName087 = @ExtendedNamespace + StringResources.GetString(-1953210089);
	public static XName ExtendedName088 = @ExtendedNamespace + StringResources.GetString(-1953210107);
	public static XName ExtendedName089 = @ExtendedNamespace + StringResources.GetString(-1953210063);
	public static XName ExtendedName090 = @ExtendedNamespace + StringResources.GetString(-1953210065);
	public static XName ExtendedName091 = @ExtendedNamespace + StringResources.GetString(-1953210074);
	public static XName ExtendedName092 = @ExtendedNamespace + StringResources.GetString(-1953210030);
	public static XName ExtendedName093 = @ExtendedNamespace + StringResources.GetString(-1953210048);
	public static XName ExtendedName094 = @ExtendedNamespace + StringResources.GetString(-1953209988);
	public static XName ExtendedName095 = @ExtendedNamespace + StringResources.GetString(-1953210001);
	public static XName ExtendedName096 = @ExtendedNamespace + StringResources.GetString(-1953209958);
	public static XName ExtendedName097 = @ExtendedNamespace + StringResources.GetString(-1953209975);
	public static XName ExtendedName098 = @ExtendedNamespace + StringResources.GetString(-1953209980);
	public static XName ExtendedName099 = @ExtendedNamespace + StringResources.GetString(-1953209932);
	public static XName ExtendedName100 = @ExtendedNamespace + StringResources.GetString(-1953209947);
	public static XName ExtendedName101 = @ExtendedNamespace + StringResources.GetString(-1953209903);
	public static XName ExtendedName102 = @ExtendedNamespace + StringResources.GetString(-1953209906);
	public static XName ExtendedName103 = @ExtendedNamespace + StringResources.GetString(-1953209864);
	public static XName ExtendedName104 = @ExtendedNamespace + StringResources.GetString(-1953209869);
	public static XName ExtendedName105 = @ExtendedNamespace + StringResources.GetString(-1953209873);
	public static XName ExtendedName106 = @ExtendedNamespace + StringResources.GetString(-1953209829);
	public static XName ExtendedName107 = @ExtendedNamespace + StringResources.GetString(-1953209833);
	public static XName ExtendedName108 = @ExtendedNamespace + StringResources.GetString(-1953209850);
	public static XName ExtendedName109 = @ExtendedNamespace + StringResources.GetString(-1953209805);
	public static XName ExtendedName110 = @ExtendedNamespace + StringResources.GetString(-1953209824);
	public static XName ExtendedName111 = @ExtendedNamespace + StringResources.GetString(-1953209766);
	public static XName ExtendedName112 = @ExtendedNamespace + StringResources.GetString(-1953209772);
	public static XName ExtendedName113 = @ExtendedNamespace + StringResources.GetString(-1953209778);
	public static XName ExtendedName114 = @ExtendedNamespace + StringResources.GetString(-1953209731);
	public static XName ExtendedName115 = @ExtendedNamespace + StringResources.GetString(-1953209752);
	public static XName ExtendedName116 = @ExtendedNamespace + StringResources.GetString(-1953209754);
	public static XName ExtendedName117 = @ExtendedNamespace + StringResources.GetString(-1953209708);
	public static XName ExtendedName118 = @ExtendedNamespace + StringResources.GetString(-1953209726);
	public static XName ExtendedName119 = @ExtendedNamespace + StringResources.GetString(-1953209680);
	public static XName ExtendedName120 = @ExtendedNamespace + StringResources.GetString(-1953209682);
	public static XName ExtendedName121 = @ExtendedNamespace + StringResources.GetString(-1953209636);
	public static XName ExtendedName122 = @ExtendedNamespace + StringResources.GetString(-1953209654);
	public static XName ExtendedName123 = @ExtendedNamespace + StringResources.GetString(-1953209608);
	public static XName ExtendedName124 = @ExtendedNamespace + StringResources.GetString(-1953209610);
	public static XName ExtendedName125 = @ExtendedNamespace + StringResources.GetString(-1953209626);
	public static XName ExtendedName126 = @ExtendedNamespace + StringResources.GetString(-1953209578);
	public static XName ExtendedName127 = @ExtendedNamespace + StringResources.GetString(-1953209598);
	public static XName ExtendedName128 = @ExtendedNamespace + StringResources.GetString(-1953209551);
	public static XName ExtendedName129 = @ExtendedNamespace + StringResources.GetString(-1953209567);
	public static XName ExtendedName130 = @ExtendedNamespace + StringResources.GetString(-1953209508);
	public static XName ExtendedName131 = @ExtendedNamespace + StringResources.GetString(-1953209527);
	public static XName ExtendedName132 = @ExtendedNamespace + StringResources.GetString(-1953209479);
	public static XName ExtendedName133 = @ExtendedNamespace + StringResources.GetString(-1953209490);
	public static XName ExtendedName134 = @ExtendedNamespace + StringResources.GetString(-1953209442);
	public static XName ExtendedName135 = @ExtendedNamespace + StringResources.GetString(-1953209460);
	public static XName ExtendedName136 = @ExtendedNamespace + StringResources.GetString(-1953209413);
	public static XName ExtendedName137 = @ExtendedNamespace + StringResources.GetString(-1953209426);
	public static XName ExtendedName138 = @ExtendedNamespace + StringResources.GetString(-1953209384);
	public static XName ExtendedName139 = @ExtendedNamespace + StringResources.GetString(-1953209400);
	public static XName ExtendedName140 = @ExtendedNamespace + StringResources.GetString(-1953209408);
	public static XName ExtendedName141 = @ExtendedNamespace + StringResources.GetString(-1953209347);
	public static XName ExtendedName142 = @ExtendedNamespace + StringResources.GetString(-1953209365);
	public static XName ExtendedName143 = @ExtendedNamespace + StringResources.GetString(-1953207272);
	public static XName ExtendedName144 = @ExtendedNamespace + StringResources.GetString(-1953207278);
	public static XName ExtendedName145 = @ExtendedNamespace + StringResources.GetString(-1953207293);
	public static XName ExtendedName146 = @ExtendedNamespace + StringResources.GetString(-1953207235);
	public static XName ExtendedName147 = @ExtendedNamespace + StringResources.GetString(-1953207241);
	public static XName ExtendedName148 = @ExtendedNamespace + StringResources.GetString(-1953207259);
	public static XName ExtendedName149 = @ExtendedNamespace + StringResources.GetString(-1953207214);
	public static XName ExtendedName150 = @ExtendedNamespace + StringResources.GetString(-1953207229);
	public static XName ExtendedName151 = @ExtendedNamespace + StringResources.GetString(-1953207182);
	public static XName ExtendedName152 = @ExtendedNamespace + StringResources.GetString(-1953207187);
	public static XName ExtendedName153 = @ExtendedNamespace + StringResources.GetString(-1953207195);
	public static XName ExtendedName154 = @ExtendedNamespace + StringResources.GetString(-1953207138);
	public static XName ExtendedName155 = @ExtendedNamespace + StringResources.GetString(-1953207167);
	public static XName ExtendedName156 = @ExtendedNamespace + StringResources.GetString(-1953207108);
	public static XName ExtendedName157 = @ExtendedNamespace + StringResources.GetString(-1953207114);
	public static XName ExtendedName158 = @ExtendedNamespace + StringResources.GetString(-1953207134);
	public static XName ExtendedName159 = @ExtendedNamespace + StringResources.GetString(-1953207076);
	public static XName ExtendedName160 = @ExtendedNamespace + StringResources.GetString(-1953207093);
	public static XName ExtendedName161 = @ExtendedNamespace + StringResources.GetString(-1953207098);
	public static XName ExtendedName162 = @ExtendedNamespace + StringResources.GetString(-1953207052);
	public static XName ExtendedName163 = @ExtendedNamespace + StringResources.GetString(-1953207068);
	public static XName ExtendedName164 = @ExtendedNamespace + StringResources.GetString(-1953207019);
	public static XName ExtendedName165 = @ExtendedNamespace + StringResources.GetString(-1953207039);
	public static XName ExtendedName166 = @ExtendedNamespace + StringResources.GetString(-1953206978);
	public static XName ExtendedName167 = @ExtendedNamespace + StringResources.GetString(-1953206994);
	public static XName ExtendedName168 = @ExtendedNamespace + StringResources.GetString(-1953206951);
	public static XName ExtendedName169 = @ExtendedNamespace + StringResources.GetString(-1953206958);
	public static XName ExtendedName170 = @ExtendedNamespace + StringResources.GetString(-1953206974);
	public static XName ExtendedName171 = @ExtendedNamespace + StringResources.GetString(-1953206927);
	public static XName ExtendedName172 = @ExtendedNamespace + StringResources.GetString(-1953206932);
	public static XName ExtendedName173 = @ExtendedNamespace + StringResources.GetString(-1953206885);
	public static XName ExtendedName174 = @ExtendedNamespace + StringResources.GetString(-1953206889);
	public static XName ExtendedName175 = @ExtendedNamespace + StringResources.GetString(-1953206907);
	public static XName ExtendedName176 = @ExtendedNamespace + StringResources.GetString(-1953206850);
	public static XName ExtendedName177 = @ExtendedNamespace + StringResources.GetString(-1953206868);
	public static XName ExtendedName178 = @ExtendedNamespace + StringResources.GetString(-1953206822);
	public static XName ExtendedName179 = @ExtendedNamespace + StringResources.GetString(-1953206826);
	public static XName ExtendedName180 = @ExtendedNamespace + StringResources.GetString(-1953206844);
	public static XName ExtendedName181 = @ExtendedNamespace + StringResources.GetString(-1953206800);
	public static XName ExtendedName182 = @ExtendedNamespace + StringResources.GetString(-1953206805);
	public static XName ExtendedName183 = @ExtendedNamespace + StringResources.GetString(-1953206814);
	public static XName ExtendedName184 = @ExtendedNamespace + StringResources.GetString(-1953206767);
	public static XName ExtendedName185 = @ExtendedNamespace + StringResources.GetString(-1953206775);
	public static XName ExtendedName186 = @ExtendedNamespace + StringResources.GetString(-1953206777);
	public static XName ExtendedName187 = @ExtendedNamespace + StringResources.GetString(-1953206733);
	public static XName ExtendedName188 = @ExtendedNamespace + StringResources.GetString(-1953206745);
	public static XName ExtendedName189 = @ExtendedNamespace + StringResources.GetString(-1953206704);
	public static XName ExtendedName190 = @ExtendedNamespace + StringResources.GetString(-1953206719);
	public static XName ExtendedName191 = @ExtendedNamespace + StringResources.GetString(-1953206662);
	public static XName ExtendedName192 = @ExtendedNamespace + StringResources.GetString(-1953206679);
	public static XName ExtendedName193 = @ExtendedNamespace + StringResources.GetString(-1953206686);
	public static XName ExtendedName194 = @ExtendedNamespace + StringResources.GetString(-1953206627);
	/// <summary>
	/// The field names carry only numbers, so the key passed to GetString is the only link between
	/// a field and its text. When deciding whether code elsewhere refers to the same element,
	/// compare the keys, not the numeric suffixes.
	/// </summary>
	public static XName ExtendedName195 = @ExtendedNamespace + StringResources.GetString(-1953206643);
}
/// <summary>
/// Wraps XmlSchemaInference for callers that hold an XML document in a stream and want XSD schemas
/// describing it. It has no fields, so separate calls share no state through this class.
/// </summary>
internal static class SchemaInferer
{
	/// <summary>
	/// The stream must be non-null, readable and seekable, and must contain one well-formed XML
	/// document from its first byte. Nothing here closes the stream, so ownership stays with the
	/// caller. After the call, the stream's Position is wherever reading stopped, not back at 0.
	/// </summary>
	public static System.Xml.Schema.XmlSchemaSet InferSchema(System.IO.Stream stream)
	{
		// Rewinds so the reader sees the whole document. For example, a MemoryStream just filled
		// with 512 bytes sits at Position 512; read from there, the reader gets no content, and
		// inference fails because the root element is missing. At 0, all 512 bytes are parsed. A
		// null stream throws NullReferenceException here, and a non-seekable stream throws
		// NotSupportedException. Both happen before the try block, so they reach the caller with
		// their own types and are not wrapped.
		stream.Position = 0;
		// XmlReader.Create uses default settings. It detects the encoding from a byte order mark
		// or the XML declaration, and it prohibits DTD processing, so a document with a DOCTYPE
		// fails once reading begins. The reader parses lazily, so malformed input is not detected
		// here but inside InferSchema, where the catch block wraps it.
		System.Xml.XmlReader reader = System.Xml.XmlReader.Create(stream);
		System.Xml.Schema.XmlSchemaSet schemaSet = new System.Xml.Schema.XmlSchemaSet();
		// A fresh inference object per call keeps the two option settings below from carrying over
		// between calls. The options must be set before InferSchema runs, since they only shape
		// the inference that follows.
		System.Xml.Schema.XmlSchemaInference inference = new System.Xml.Schema.XmlSchemaInference();
		//Try to produce restricted simple types
		inference.TypeInference = System.Xml.Schema.XmlSchemaInference.InferenceOption.Restricted;
		//Detect the minOccurs on elements (otherwise all will be 1(required))
		inference.Occurrence = System.Xml.Schema.XmlSchemaInference.InferenceOption.Relaxed;
		// Only the inference call is guarded. Failures in rewinding the stream or creating the
		// reader escape as their original exception types.
		try
		{
			// Reads the document to its end through the reader and derives schemas from the
			// elements and attributes it meets. Malformed XML, including an empty stream or one
			// positioned past the content, raises XmlException, and content the inference cannot
			// describe raises XmlSchemaInferenceException. Either one lands in the catch below.
			schemaSet = inference.InferSchema(reader);

		}
		catch (System.Exception ex)
		{
			// Any failure during inference becomes a plain System.Exception. Its message is built
			// by string.Format from a resource format string, with the caught exception's Message
			// as the only argument. Code above this method cannot catch XmlException or
			// XmlSchemaInferenceException by type and must catch System.Exception. Only the
			// message text carries over, because the caught exception is passed as a format
			// argument and not as an inner exception, so its type and line details are not
			// reachable from the new one.
			throw new System.Exception(string.Format(StringResources.GetString(-1953140017), ex.Message));
		}
		// This line is reached only when inference succeeded, because the catch block always
		// throws, so the set returned here is the one InferSchema produced for this document.
		return schemaSet;
	}
}
