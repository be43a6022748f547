/*
 * Builds one shared table of LINQ to XML names under a single namespace when the type is
 * initialized. Namespace comes from StringDecoder.DecodeString applied to one integer. Every
 * numbered XmlName field joins that namespace to the local name DecodeString returns for its own
 * integer, using the XNamespace + string operator. C# runs static field initializers top to
 * bottom, so Namespace is set before any name is built, and the two arrays at the end are filled
 * only after the fields they list. PrimaryNames and SecondaryNames collect a few of these names so
 * callers can loop over a group or test membership instead of naming single fields.
 */
using System.Xml.Linq;

/// <summary>
/// Holds data only, with no methods and no static constructor, so the runtime runs the whole
/// initializer chain at or before the first read of any of its static fields. That chain makes 783
/// DecodeString calls in the order the fields are written. If any one of them, or any XName
/// construction, throws, the runtime reports a TypeInitializationException, and every later access
/// to any member of this class fails the same way for the life of the process. A fault in one entry
/// can therefore surface far from the field that caused it.
/// </summary>
internal static class XmlNames3
{
	/// <summary>
	/// Must stay the first field. Each XmlName initializer below reads Namespace while it runs, and
	/// a static field declared lower in the text would still be null at that moment. Because the
	/// field is not readonly, a caller could later assign a new namespace. The XName values already
	/// built would keep the namespace they captured, so such an assignment changes no name in this
	/// class or in either array. The integer goes to DecodeString, and whatever DecodeString
	/// returns must convert to XNamespace; the implicit conversion from string is the usual path.
	/// </summary>
	public static XNamespace Namespace = StringDecoder.DecodeString( 1680075393);

	/// <summary>
	/// Shows the pattern that every numbered field in this class follows: the shared Namespace plus
	/// the string DecodeString returns for a field-specific integer. The XNamespace + string
	/// operator yields an atomized XName, so two fields whose local names come out equal would hold
	/// the very same object. Comparing these fields with == checks the namespace and the local name
	/// together. A local name that LINQ to XML does not accept as an XML name makes this
	/// initializer throw, and the type as a whole then fails to initialize.
	/// </summary>
	public static XName XmlName001 = Namespace + StringDecoder.DecodeString( 1680075330);

	/// <summary>
	/// Each XmlName field is computed once, when the class is first initialized, and later reads
	/// return the stored XName without calling DecodeString again. The integer arguments do not
	/// follow the field numbers in order, so a field's number says nothing about the value passed
	/// beside it.
	/// </summary>
	public static XName XmlName002 = Namespace + StringDecoder.DecodeString( 1680075348);

	public static XName XmlName003 = Namespace + StringDecoder.DecodeString( 1680054945);

	public static XName XmlName004 = Namespace + StringDecoder.DecodeString( 1680054959);

	public static XName XmlName005 = Namespace + StringDecoder.DecodeString( 1680054973);

	public static XName XmlName006 = Namespace + StringDecoder.DecodeString( 1680054923);

	public static XName XmlName007 = Namespace + StringDecoder.DecodeString( 1680054937);

	public static XName XmlName008 = Namespace + StringDecoder.DecodeString( 1680054887);

	public static XName XmlName009 = Namespace + StringDecoder.DecodeString( 1680075304);

	public static XName XmlName010 = Namespace + StringDecoder.DecodeString( 1680075319);

	public static XName XmlName011 = Namespace + StringDecoder.DecodeString( 1680075272);

	public static XName XmlName012 = Namespace + StringDecoder.DecodeString( 1680075747);

	public static XName XmlName013 = Namespace + StringDecoder.DecodeString( 1680075760);

	public static XName XmlName014 = Namespace + StringDecoder.DecodeString( 1680075721);

	public static XName XmlName015 = Namespace + StringDecoder.DecodeString( 1680075687);

	public static XName XmlName016 = Namespace + StringDecoder.DecodeString( 1680075706);

	public static XName XmlName017 = Namespace + StringDecoder.DecodeString( 1680075654);

	public static XName XmlName018 = Namespace + StringDecoder.DecodeString( 1680075679);

	public static XName XmlName019 = Namespace + StringDecoder.DecodeString( 1680075630);

	public static XName XmlName020 = Namespace + StringDecoder.DecodeString( 1680075647);

	public static XName XmlName021 = Namespace + StringDecoder.DecodeString( 1680075602);

	public static XName XmlName022 = Namespace + StringDecoder.DecodeString( 1680075614);

	public static XName XmlName023 = Namespace + StringDecoder.DecodeString( 1680075564);

	public static XName XmlName024 = Namespace + StringDecoder.DecodeString( 1680075529);

	public static XName XmlName025 = Namespace + StringDecoder.DecodeString( 1680075545);

	public static XName XmlName026 = Namespace + StringDecoder.DecodeString( 1680074995);

	public static XName XmlName027 = Namespace + StringDecoder.DecodeString( 1680074944);

	public static XName XmlName028 = Namespace + StringDecoder.DecodeString( 1680074917);

	public static XName XmlName029 = Namespace + StringDecoder.DecodeString( 1680074930);

	public static XName XmlName030 = Namespace + StringDecoder.DecodeString( 1680074885);

	public static XName XmlName031 = Namespace + StringDecoder.DecodeString( 1680074899);

	public static XName XmlName032 = Namespace + StringDecoder.DecodeString( 1680074867);

	public static XName XmlName033 = Namespace + StringDecoder.DecodeString( 1680054797);

	public static XName XmlName034 = Namespace + StringDecoder.DecodeString( 1680074835);

	public static XName XmlName035 = Namespace + StringDecoder.DecodeString( 1680074786);

	public static XName XmlName036 = Namespace + StringDecoder.DecodeString( 1680074806);

	public static XName XmlName037 = Namespace + StringDecoder.DecodeString( 1680074769);

	public static XName XmlName038 = Namespace + StringDecoder.DecodeString( 1680074783);

	public static XName XmlName039 = Namespace + StringDecoder.DecodeString( 1680075243);

	public static XName XmlName040 = Namespace + StringDecoder.DecodeString( 1680075258);

	public static XName XmlName041 = Namespace + StringDecoder.DecodeString( 1680075217);

	public static XName XmlName042 = Namespace + StringDecoder.DecodeString( 1680075174);

	public static XName XmlName043 = Namespace + StringDecoder.DecodeString( 1680075187);

	public static XName XmlName044 = Namespace + StringDecoder.DecodeString( 1680075198);

	public static XName XmlName045 = Namespace + StringDecoder.DecodeString( 1680075107);

	public static XName XmlName046 = Namespace + StringDecoder.DecodeString( 1680075130);

	public static XName XmlName047 = Namespace + StringDecoder.DecodeString( 1680075088);

	public static XName XmlName048 = Namespace + StringDecoder.DecodeString( 1680075045);

	public static XName XmlName049 = Namespace + StringDecoder.DecodeString( 1680075063);

	public static XName XmlName050 = Namespace + StringDecoder.DecodeString( 1680075017);

	public static XName XmlName051 = Namespace + StringDecoder.DecodeString( 1680067326);

	public static XName XmlName052 = Namespace + StringDecoder.DecodeString( 1680078169);

	public static XName XmlName053 = Namespace + StringDecoder.DecodeString( 1680076515);

	public static XName XmlName054 = Namespace + StringDecoder.DecodeString( 1680059891);

	public static XName XmlName055 = Namespace + StringDecoder.DecodeString( 1680076488);

	public static XName XmlName056 = Namespace + StringDecoder.DecodeString( 1680076502);

	public static XName XmlName057 = Namespace + StringDecoder.DecodeString( 1680076448);

	public static XName XmlName058 = Namespace + StringDecoder.DecodeString( 1680076458);

	public static XName XmlName059 = Namespace + StringDecoder.DecodeString( 1680076468);

	public static XName XmlName060 = Namespace + StringDecoder.DecodeString( 1680076419);

	public static XName XmlName061 = Namespace + StringDecoder.DecodeString( 1680076443);

	public static XName XmlName062 = Namespace + StringDecoder.DecodeString( 1680076397);

	public static XName XmlName063 = Namespace + StringDecoder.DecodeString( 1680076410);

	public static XName XmlName064 = Namespace + StringDecoder.DecodeString( 1680076362);

	public static XName XmlName065 = Namespace + StringDecoder.DecodeString( 1680076376);

	public static XName XmlName066 = Namespace + StringDecoder.DecodeString( 1680076322);

	public static XName XmlName067 = Namespace + StringDecoder.DecodeString( 1680076332);

	public static XName XmlName068 = Namespace + StringDecoder.DecodeString( 1680076289);

	public static XName XmlName069 = Namespace + StringDecoder.DecodeString( 1680076298);

	public static XName XmlName070 = Namespace + StringDecoder.DecodeString( 1680076317);

	/// <summary>
	/// This field is element 0 of PrimaryNames. The array copies this reference when the class
	/// initializes. Assigning XmlName071 afterwards does not change PrimaryNames[0], and writing
	/// PrimaryNames[0] does not change this field. Code that expects the two to match must update
	/// both.
	/// </summary>
	public static XName XmlName071 = Namespace + StringDecoder.DecodeString( 1680076780);

	public static XName XmlName072 = Namespace + StringDecoder.DecodeString( 1680076793);

	public static XName XmlName073 = Namespace + StringDecoder.DecodeString( 1680076743);

	public static XName XmlName074 = Namespace + StringDecoder.DecodeString( 1680076764);

	public static XName XmlName075 = Namespace + StringDecoder.DecodeString( 1680076731);

	public static XName XmlName076 = Namespace + StringDecoder.DecodeString( 1680076693);

	public static XName XmlName077 = Namespace + StringDecoder.DecodeString( 1680076647);

	public static XName XmlName078 = Namespace + StringDecoder.DecodeString( 1680076667);

	public static XName XmlName079 = Namespace + StringDecoder.DecodeString( 1680076634);

	public static XName XmlName080 = Namespace + StringDecoder.DecodeString( 1680080274);

	public static XName XmlName081 = Namespace + StringDecoder.DecodeString( 1680076605);

	/// <summary>
	/// This field is element 0 of SecondaryNames, the first of its 19 slots. Like every array
	/// member, it must be declared above the array. A field declared below the array would still be
	/// null when the array initializer copied it, so that slot would hold null.
	/// </summary>
	public static XName XmlName082 = Namespace + StringDecoder.DecodeString( 1680055153);

	public static XName XmlName083 = Namespace + StringDecoder.DecodeString( 1680076560);

	public static XName XmlName084 = Namespace + StringDecoder.DecodeString( 1680076009);

	public static XName XmlName085 = Namespace + StringDecoder.DecodeString( 1680076024);

	public static XName XmlName086 = Namespace + StringDecoder.DecodeString( 1680075977);

	public static XName XmlName087 = Namespace + StringDecoder.DecodeString( 1680075993);

	public static XName XmlName088 = Namespace + StringDecoder.DecodeString( 1680075938);

	public static XName XmlName089 = Namespace + StringDecoder.DecodeString( 1680075955);

	public static XName XmlName090 = Namespace + StringDecoder.DecodeString( 1680075905);

	public static XName XmlName091 = Namespace + StringDecoder.DecodeString( 1680075919);

	public static XName XmlName092 = Namespace + StringDecoder.DecodeString( 1680075935);

	public static XName XmlName093 = Namespace + StringDecoder.DecodeString( 1680075885);

	public static XName XmlName094 = Namespace + StringDecoder.DecodeString( 1680067528);

	public static XName XmlName095 = Namespace + StringDecoder.DecodeString( 1680075901);

	public static XName XmlName096 = Namespace + StringDecoder.DecodeString( 1680067541);

	public static XName XmlName097 = Namespace + StringDecoder.DecodeString( 1680075867);

	public static XName XmlName098 = Namespace + StringDecoder.DecodeString( 1680075819);

	public static XName XmlName099 = Namespace + StringDecoder.DecodeString( 1680075832);

	public static XName XmlName100 = Namespace + StringDecoder.DecodeString( 1680075782);

	public static XName XmlName101 = Namespace + StringDecoder.DecodeString( 1680075800);

	public static XName XmlName102 = Namespace + StringDecoder.DecodeString( 1680076267);

	public static XName XmlName103 = Namespace + StringDecoder.DecodeString( 1680076280);

	public static XName XmlName104 = Namespace + StringDecoder.DecodeString( 1680076228);

	public static XName XmlName105 = Namespace + StringDecoder.DecodeString( 1680076252);

	public static XName XmlName106 = Namespace + StringDecoder.DecodeString( 1680076213);

	public static XName XmlName107 = Namespace + StringDecoder.DecodeString( 1680076162);

	public static XName XmlName108 = Namespace + StringDecoder.DecodeString( 1680076175);

	public static XName XmlName109 = Namespace + StringDecoder.DecodeString( 1680076185);

	public static XName XmlName110 = Namespace + StringDecoder.DecodeString( 1680076134);

	public static XName XmlName111 = Namespace + StringDecoder.DecodeString( 1680076151);

	public static XName XmlName112 = Namespace + StringDecoder.DecodeString( 1680067439);

	public static XName XmlName113 = Namespace + StringDecoder.DecodeString( 1680076101);

	public static XName XmlName114 = Namespace + StringDecoder.DecodeString( 1680077562);

	public static XName XmlName115 = Namespace + StringDecoder.DecodeString( 1680076110);

	public static XName XmlName116 = Namespace + StringDecoder.DecodeString( 1680076124);

	public static XName XmlName117 = Namespace + StringDecoder.DecodeString( 1680076082);

	public static XName XmlName118 = Namespace + StringDecoder.DecodeString( 1680076035);

	public static XName XmlName119 = Namespace + StringDecoder.DecodeString( 1680076049);

	public static XName XmlName120 = Namespace + StringDecoder.DecodeString( 1680073447);

	public static XName XmlName121 = Namespace + StringDecoder.DecodeString( 1680073471);

	public static XName XmlName122 = Namespace + StringDecoder.DecodeString( 1680073428);

	public static XName XmlName123 = Namespace + StringDecoder.DecodeString( 1680073381);

	public static XName XmlName124 = Namespace + StringDecoder.DecodeString( 1680073392);

	public static XName XmlName125 = Namespace + StringDecoder.DecodeString( 1680073348);

	public static XName XmlName126 = Namespace + StringDecoder.DecodeString( 1680073368);

	public static XName XmlName127 = Namespace + StringDecoder.DecodeString( 1680073335);

	public static XName XmlName128 = Namespace + StringDecoder.DecodeString( 1680073295);

	public static XName XmlName129 = Namespace + StringDecoder.DecodeString( 1680073259);

	public static XName XmlName130 = Namespace + StringDecoder.DecodeString( 1680073273);

	public static XName XmlName131 = Namespace + StringDecoder.DecodeString( 1680059682);

	public static XName XmlName132 = Namespace + StringDecoder.DecodeString( 1680073230);

	/// <summary>
	/// This field fills SecondaryNames[1]. The array keeps the XName captured at initialization, so
	/// a later assignment to this field is not seen through the array.
	/// </summary>
	public static XName XmlName133 = Namespace + StringDecoder.DecodeString( 1680073244);

	public static XName XmlName134 = Namespace + StringDecoder.DecodeString( 1680073703);

	public static XName XmlName135 = Namespace + StringDecoder.DecodeString( 1680073665);

	public static XName XmlName136 = Namespace + StringDecoder.DecodeString( 1680073689);

	public static XName XmlName137 = Namespace + StringDecoder.DecodeString( 1680073648);

	public static XName XmlName138 = Namespace + StringDecoder.DecodeString( 1680073604);

	public static XName XmlName139 = Namespace + StringDecoder.DecodeString( 1680073628);

	public static XName XmlName140 = Namespace + StringDecoder.DecodeString( 1680073593);

	public static XName XmlName141 = Namespace + StringDecoder.DecodeString( 1680073560);

	public static XName XmlName142 = Namespace + StringDecoder.DecodeString( 1680054399);

	public static XName XmlName143 = Namespace + StringDecoder.DecodeString( 1680073519);

	public static XName XmlName144 = Namespace + StringDecoder.DecodeString( 1680073528);

	public static XName XmlName145 = Namespace + StringDecoder.DecodeString( 1680073477);

	public static XName XmlName146 = Namespace + StringDecoder.DecodeString( 1680073491);

	public static XName XmlName147 = Namespace + StringDecoder.DecodeString( 1680072939);

	public static XName XmlName148 = Namespace + StringDecoder.DecodeString( 1680072957);

	public static XName XmlName149 = Namespace + StringDecoder.DecodeString( 1680072909);

	public static XName XmlName150 = Namespace + StringDecoder.DecodeString( 1680072870);

	public static XName XmlName151 = Namespace + StringDecoder.DecodeString( 1680072837);

	public static XName XmlName152 = Namespace + StringDecoder.DecodeString( 1680072862);

	public static XName XmlName153 = Namespace + StringDecoder.DecodeString( 1680072829);

	public static XName XmlName154 = Namespace + StringDecoder.DecodeString( 1680072797);

	public static XName XmlName155 = Namespace + StringDecoder.DecodeString( 1680072767);

	public static XName XmlName156 = Namespace + StringDecoder.DecodeString( 1680072733);

	public static XName XmlName157 = Namespace + StringDecoder.DecodeString( 1680073213);

	public static XName XmlName158 = Namespace + StringDecoder.DecodeString( 1680073167);

	public static XName XmlName159 = Namespace + StringDecoder.DecodeString( 1680073121);

	public static XName XmlName160 = Namespace + StringDecoder.DecodeString( 1680073136);

	public static XName XmlName161 = Namespace + StringDecoder.DecodeString( 1680073089);

	public static XName XmlName162 = Namespace + StringDecoder.DecodeString( 1680073098);

	/// <summary>
	/// This field fills SecondaryNames[2], and XmlName164 sits right after it in slot 3. Inserting
	/// a name between them in the array would shift the index of every later slot.
	/// </summary>
	public static XName XmlName163 = Namespace + StringDecoder.DecodeString( 1680073117);

	/// <summary>
	/// This field is SecondaryNames[3], next to XmlName163 in both the field list and the array. It
	/// is not a member of PrimaryNames.
	/// </summary>
	public static XName XmlName164 = Namespace + StringDecoder.DecodeString( 1680073067);

	public static XName XmlName165 = Namespace + StringDecoder.DecodeString( 1680073080);

	public static XName XmlName166 = Namespace + StringDecoder.DecodeString( 1680073031);

	public static XName XmlName167 = Namespace + StringDecoder.DecodeString( 1680073051);

	public static XName XmlName168 = Namespace + StringDecoder.DecodeString( 1680073001);

	public static XName XmlName169 = Namespace + StringDecoder.DecodeString( 1680072961);

	public static XName XmlName170 = Namespace + StringDecoder.DecodeString( 1680072980);

	public static XName XmlName171 = Namespace + StringDecoder.DecodeString( 1680074475);

	public static XName XmlName172 = Namespace + StringDecoder.DecodeString( 1680074490);

	public static XName XmlName173 = Namespace + StringDecoder.DecodeString( 1680074446);

	public static XName XmlName174 = Namespace + StringDecoder.DecodeString( 1680074402);

	public static XName XmlName175 = Namespace + StringDecoder.DecodeString( 1680074426);

	public static XName XmlName176 = Namespace + StringDecoder.DecodeString( 1680074372);

	public static XName XmlName177 = Namespace + StringDecoder.DecodeString( 1680074393);

	public static XName XmlName178 = Namespace + StringDecoder.DecodeString( 1680074343);

	public static XName XmlName179 = Namespace + StringDecoder.DecodeString( 1680074361);

	public static XName XmlName180 = Namespace + StringDecoder.DecodeString( 1680068270);

	public static XName XmlName181 = Namespace + StringDecoder.DecodeString( 1680074315);

	public static XName XmlName182 = Namespace + StringDecoder.DecodeString( 1680074276);

	public static XName XmlName183 = Namespace + StringDecoder.DecodeString( 1680074290);

	public static XName XmlName184 = Namespace + StringDecoder.DecodeString( 1680074257);

	public static XName XmlName185 = Namespace + StringDecoder.DecodeString( 1680074735);

	public static XName XmlName186 = Namespace + StringDecoder.DecodeString( 1680074711);

	public static XName XmlName187 = Namespace + StringDecoder.DecodeString( 1680074665);

	public static XName XmlName188 = Namespace + StringDecoder.DecodeString( 1680068231);

	public static XName XmlName189 = Namespace + StringDecoder.DecodeString( 1680074639);

	public static XName XmlName190 = Namespace + StringDecoder.DecodeString( 1680074649);

	public static XName XmlName191 = Namespace + StringDecoder.DecodeString( 1680074596);

	public static XName XmlName192 = Namespace + StringDecoder.DecodeString( 1680074608);

	public static XName XmlName193 = Namespace + StringDecoder.DecodeString( 1680074621);

	public static XName XmlName194 = Namespace + StringDecoder.DecodeString( 1680074573);

	public static XName XmlName195 = Namespace + StringDecoder.DecodeString( 1680074588);

	public static XName XmlName196 = Namespace + StringDecoder.DecodeString( 1680074542);

	public static XName XmlName197 = Namespace + StringDecoder.DecodeString( 1680074556);

	public static XName XmlName198 = Namespace + StringDecoder.DecodeString( 1680074510);

	public static XName XmlName199 = Namespace + StringDecoder.DecodeString( 1680074524);

	public static XName XmlName200 = Namespace + StringDecoder.DecodeString( 1680073966);

	public static XName XmlName201 = Namespace + StringDecoder.DecodeString( 1680073924);

	public static XName XmlName202 = Namespace + StringDecoder.DecodeString( 1680073947);

	public static XName XmlName203 = Namespace + StringDecoder.DecodeString( 1680073901);

	public static XName XmlName204 = Namespace + StringDecoder.DecodeString( 1680073916);

	public static XName XmlName205 = Namespace + StringDecoder.DecodeString( 1680073868);

	public static XName XmlName206 = Namespace + StringDecoder.DecodeString( 1680073885);

	public static XName XmlName207 = Namespace + StringDecoder.DecodeString( 1680073841);

	public static XName XmlName208 = Namespace + StringDecoder.DecodeString( 1680073854);

	public static XName XmlName209 = Namespace + StringDecoder.DecodeString( 1680073817);

	public static XName XmlName210 = Namespace + StringDecoder.DecodeString( 1680073770);

	public static XName XmlName211 = Namespace + StringDecoder.DecodeString( 1680073785);

	public static XName XmlName212 = Namespace + StringDecoder.DecodeString( 1680073735);

	public static XName XmlName213 = Namespace + StringDecoder.DecodeString( 1680074215);

	public static XName XmlName214 = Namespace + StringDecoder.DecodeString( 1680074187);

	public static XName XmlName215 = Namespace + StringDecoder.DecodeString( 1680074160);

	public static XName XmlName216 = Namespace + StringDecoder.DecodeString( 1680074126);

	public static XName XmlName217 = Namespace + StringDecoder.DecodeString( 1680074095);

	public static XName XmlName218 = Namespace + StringDecoder.DecodeString( 1680074062);

	public static XName XmlName219 = Namespace + StringDecoder.DecodeString( 1680074024);

	public static XName XmlName220 = Namespace + StringDecoder.DecodeString( 1680073991);

	public static XName XmlName221 = Namespace + StringDecoder.DecodeString( 1680074014);

	public static XName XmlName222 = Namespace + StringDecoder.DecodeString( 1680022209);

	public static XName XmlName223 = Namespace + StringDecoder.DecodeString( 1680022238);

	public static XName XmlName224 = Namespace + StringDecoder.DecodeString( 1680022202);

	public static XName XmlName225 = Namespace + StringDecoder.DecodeString( 1680022161);

	public static XName XmlName226 = Namespace + StringDecoder.DecodeString( 1680022125);

	public static XName XmlName227 = Namespace + StringDecoder.DecodeString( 1680022084);

	public static XName XmlName228 = Namespace + StringDecoder.DecodeString( 1680022048);

	public static XName XmlName229 = Namespace + StringDecoder.DecodeString( 1680022078);

	public static XName XmlName230 = Namespace + StringDecoder.DecodeString( 1680022047);

	public static XName XmlName231 = Namespace + StringDecoder.DecodeString( 1680022467);

	public static XName XmlName232 = Namespace + StringDecoder.DecodeString( 1680022492);

	public static XName XmlName233 = Namespace + StringDecoder.DecodeString( 1680022450);

	public static XName XmlName234 = Namespace + StringDecoder.DecodeString( 1680022420);

	public static XName XmlName235 = Namespace + StringDecoder.DecodeString( 1680022397);

	public static XName XmlName236 = Namespace + StringDecoder.DecodeString( 1680022306);

	public static XName XmlName237 = Namespace + StringDecoder.DecodeString( 1680022334);

	public static XName XmlName238 = Namespace + StringDecoder.DecodeString( 1680021736);

	public static XName XmlName239 = Namespace + StringDecoder.DecodeString( 1680021707);

	public static XName XmlName240 = Namespace + StringDecoder.DecodeString( 1680021672);

	public static XName XmlName241 = Namespace + StringDecoder.DecodeString( 1680021637);

	/// <summary>
	/// SecondaryNames lists this field twice, at indexes 4 and 5. A membership test such as
	/// Contains gives the same answer either way. A loop over the array visits this name twice, and
	/// the array's Length of 19 counts both copies. Removing one copy moves every later element
	/// down by one index.
	/// </summary>
	public static XName XmlName242 = Namespace + StringDecoder.DecodeString( 1680021600);

	public static XName XmlName243 = Namespace + StringDecoder.DecodeString( 1680021614);

	public static XName XmlName244 = Namespace + StringDecoder.DecodeString( 1680021584);

	public static XName XmlName245 = Namespace + StringDecoder.DecodeString( 1680021557);

	public static XName XmlName246 = Namespace + StringDecoder.DecodeString( 1680021525);

	public static XName XmlName247 = Namespace + StringDecoder.DecodeString( 1680022004);

	public static XName XmlName248 = Namespace + StringDecoder.DecodeString( 1680021954);

	public static XName XmlName249 = Namespace + StringDecoder.DecodeString( 1680021975);

	public static XName XmlName250 = Namespace + StringDecoder.DecodeString( 1680021925);

	public static XName XmlName251 = Namespace + StringDecoder.DecodeString( 1680021939);

	public static XName XmlName252 = Namespace + StringDecoder.DecodeString( 1680021889);

	public static XName XmlName253 = Namespace + StringDecoder.DecodeString( 1680021908);

	public static XName XmlName254 = Namespace + StringDecoder.DecodeString( 1680021861);

	public static XName XmlName255 = Namespace + StringDecoder.DecodeString( 1680021883);

	public static XName XmlName256 = Namespace + StringDecoder.DecodeString( 1680021839);

	public static XName XmlName257 = Namespace + StringDecoder.DecodeString( 1680021846);

	public static XName XmlName258 = Namespace + StringDecoder.DecodeString( 1680021794);

	public static XName XmlName259 = Namespace + StringDecoder.DecodeString( 1680021807);

	public static XName XmlName260 = Namespace + StringDecoder.DecodeString( 1680021818);

	public static XName XmlName261 = Namespace + StringDecoder.DecodeString( 1680021768);

	public static XName XmlName262 = Namespace + StringDecoder.DecodeString( 1680021779);

	public static XName XmlName263 = Namespace + StringDecoder.DecodeString( 1680023267);

	public static XName XmlName264 = Namespace + StringDecoder.DecodeString( 1680023289);

	public static XName XmlName265 = Namespace + StringDecoder.DecodeString( 1680023243);

	public static XName XmlName266 = Namespace + StringDecoder.DecodeString( 1680023260);

	public static XName XmlName267 = Namespace + StringDecoder.DecodeString( 1680023221);

	public static XName XmlName268 = Namespace + StringDecoder.DecodeString( 1680023180);

	public static XName XmlName269 = Namespace + StringDecoder.DecodeString( 1680023195);

	public static XName XmlName270 = Namespace + StringDecoder.DecodeString( 1680023145);

	/// <summary>
	/// This field is PrimaryNames[5], one of the array's seven entries. PrimaryNames is not sorted
	/// by field number, so position 5 comes only from where this field appears in that array
	/// initializer.
	/// </summary>
	public static XName XmlName271 = Namespace + StringDecoder.DecodeString( 1680023158);

	public static XName XmlName272 = Namespace + StringDecoder.DecodeString( 1680023108);

	public static XName XmlName273 = Namespace + StringDecoder.DecodeString( 1680023124);

	public static XName XmlName274 = Namespace + StringDecoder.DecodeString( 1680023079);

	public static XName XmlName275 = Namespace + StringDecoder.DecodeString( 1680023100);

	public static XName XmlName276 = Namespace + StringDecoder.DecodeString( 1680023053);

	public static XName XmlName277 = Namespace + StringDecoder.DecodeString( 1680023071);

	public static XName XmlName278 = Namespace + StringDecoder.DecodeString( 1680023534);

	public static XName XmlName279 = Namespace + StringDecoder.DecodeString( 1680023489);

	public static XName XmlName280 = Namespace + StringDecoder.DecodeString( 1680023502);

	public static XName XmlName281 = Namespace + StringDecoder.DecodeString( 1680023462);

	public static XName XmlName282 = Namespace + StringDecoder.DecodeString( 1680023478);

	public static XName XmlName283 = Namespace + StringDecoder.DecodeString( 1680023429);

	public static XName XmlName284 = Namespace + StringDecoder.DecodeString( 1680023440);

	public static XName XmlName285 = Namespace + StringDecoder.DecodeString( 1680023453);

	public static XName XmlName286 = Namespace + StringDecoder.DecodeString( 1680067802);

	public static XName XmlName287 = Namespace + StringDecoder.DecodeString( 1680023406);

	public static XName XmlName288 = Namespace + StringDecoder.DecodeString( 1680023418);

	public static XName XmlName289 = Namespace + StringDecoder.DecodeString( 1680023370);

	public static XName XmlName290 = Namespace + StringDecoder.DecodeString( 1680023329);

	public static XName XmlName291 = Namespace + StringDecoder.DecodeString( 1680023343);

	public static XName XmlName292 = Namespace + StringDecoder.DecodeString( 1680023297);

	public static XName XmlName293 = Namespace + StringDecoder.DecodeString( 1680023311);

	public static XName XmlName294 = Namespace + StringDecoder.DecodeString( 1680022753);

	public static XName XmlName295 = Namespace + StringDecoder.DecodeString( 1680022767);

	public static XName XmlName296 = Namespace + StringDecoder.DecodeString( 1680022781);

	public static XName XmlName297 = Namespace + StringDecoder.DecodeString( 1680022733);

	public static XName XmlName298 = Namespace + StringDecoder.DecodeString( 1680022743);

	public static XName XmlName299 = Namespace + StringDecoder.DecodeString( 1680055999);

	public static XName XmlName300 = Namespace + StringDecoder.DecodeString( 1680022703);

	public static XName XmlName301 = Namespace + StringDecoder.DecodeString( 1680022717);

	public static XName XmlName302 = Namespace + StringDecoder.DecodeString( 1680022665);

	public static XName XmlName303 = Namespace + StringDecoder.DecodeString( 1680022676);

	public static XName XmlName304 = Namespace + StringDecoder.DecodeString( 1680022627);

	/// <summary>
	/// This field is PrimaryNames[6], the last slot, so PrimaryNames.Length is 7. Adding a name to
	/// the end of that initializer would give the new name index 7 and leave every earlier index
	/// unchanged.
	/// </summary>
	public static XName XmlName305 = Namespace + StringDecoder.DecodeString( 1680022649);

	public static XName XmlName306 = Namespace + StringDecoder.DecodeString( 1680022598);

	public static XName XmlName307 = Namespace + StringDecoder.DecodeString( 1680022562);

	public static XName XmlName308 = Namespace + StringDecoder.DecodeString( 1680022581);

	public static XName XmlName309 = Namespace + StringDecoder.DecodeString( 1680022535);

	public static XName XmlName310 = Namespace + StringDecoder.DecodeString( 1680022559);

	public static XName XmlName311 = Namespace + StringDecoder.DecodeString( 1680023023);

	public static XName XmlName312 = Namespace + StringDecoder.DecodeString( 1680022976);

	public static XName XmlName313 = Namespace + StringDecoder.DecodeString( 1680023007);

	public static XName XmlName314 = Namespace + StringDecoder.DecodeString( 1680022954);

	public static XName XmlName315 = Namespace + StringDecoder.DecodeString( 1680022973);

	public static XName XmlName316 = Namespace + StringDecoder.DecodeString( 1680022922);

	public static XName XmlName317 = Namespace + StringDecoder.DecodeString( 1680022940);

	public static XName XmlName318 = Namespace + StringDecoder.DecodeString( 1680022888);

	public static XName XmlName319 = Namespace + StringDecoder.DecodeString( 1680022906);

	public static XName XmlName320 = Namespace + StringDecoder.DecodeString( 1680022856);

	public static XName XmlName321 = Namespace + StringDecoder.DecodeString( 1680022873);

	/// <summary>
	/// This field is PrimaryNames[4]. It follows XmlName343 in the array even though its field
	/// number is smaller, which shows that the array order is set by the initializer text and not
	/// by the field numbers.
	/// </summary>
	public static XName XmlName322 = Namespace + StringDecoder.DecodeString( 1680022830);

	public static XName XmlName323 = Namespace + StringDecoder.DecodeString( 1680022840);

	public static XName XmlName324 = Namespace + StringDecoder.DecodeString( 1680022793);

	public static XName XmlName325 = Namespace + StringDecoder.DecodeString( 1680022807);

	public static XName XmlName326 = Namespace + StringDecoder.DecodeString( 1680020204);

	public static XName XmlName327 = Namespace + StringDecoder.DecodeString( 1680020218);

	public static XName XmlName328 = Namespace + StringDecoder.DecodeString( 1680020170);

	public static XName XmlName329 = Namespace + StringDecoder.DecodeString( 1680020189);

	public static XName XmlName330 = Namespace + StringDecoder.DecodeString( 1680020139);

	public static XName XmlName331 = Namespace + StringDecoder.DecodeString( 1680078085);

	public static XName XmlName332 = Namespace + StringDecoder.DecodeString( 1680020152);

	public static XName XmlName333 = Namespace + StringDecoder.DecodeString( 1680020106);

	public static XName XmlName334 = Namespace + StringDecoder.DecodeString( 1680020119);

	public static XName XmlName335 = Namespace + StringDecoder.DecodeString( 1680020066);

	public static XName XmlName336 = Namespace + StringDecoder.DecodeString( 1680053325);

	public static XName XmlName337 = Namespace + StringDecoder.DecodeString( 1680020084);

	public static XName XmlName338 = Namespace + StringDecoder.DecodeString( 1680020034);

	public static XName XmlName339 = Namespace + StringDecoder.DecodeString( 1680020048);

	public static XName XmlName340 = Namespace + StringDecoder.DecodeString( 1680020005);

	public static XName XmlName341 = Namespace + StringDecoder.DecodeString( 1680020017);

	public static XName XmlName342 = Namespace + StringDecoder.DecodeString( 1680019968);

	/// <summary>
	/// This field is PrimaryNames[3], placed between XmlName720 and XmlName322. Code that indexes
	/// PrimaryNames by position depends on this exact order.
	/// </summary>
	public static XName XmlName343 = Namespace + StringDecoder.DecodeString( 1680019981);

	public static XName XmlName344 = Namespace + StringDecoder.DecodeString( 1680019991);

	public static XName XmlName345 = Namespace + StringDecoder.DecodeString( 1680020460);

	public static XName XmlName346 = Namespace + StringDecoder.DecodeString( 1680020475);

	public static XName XmlName347 = Namespace + StringDecoder.DecodeString( 1680020433);

	public static XName XmlName348 = Namespace + StringDecoder.DecodeString( 1680020386);

	public static XName XmlName349 = Namespace + StringDecoder.DecodeString( 1680067852);

	public static XName XmlName350 = Namespace + StringDecoder.DecodeString( 1680020403);

	public static XName XmlName351 = Namespace + StringDecoder.DecodeString( 1680020367);

	public static XName XmlName352 = Namespace + StringDecoder.DecodeString( 1680020380);

	public static XName XmlName353 = Namespace + StringDecoder.DecodeString( 1680020343);

	public static XName XmlName354 = Namespace + StringDecoder.DecodeString( 1680020295);

	public static XName XmlName355 = Namespace + StringDecoder.DecodeString( 1680020304);

	public static XName XmlName356 = Namespace + StringDecoder.DecodeString( 1680020318);

	public static XName XmlName357 = Namespace + StringDecoder.DecodeString( 1680020269);

	public static XName XmlName358 = Namespace + StringDecoder.DecodeString( 1680020284);

	public static XName XmlName359 = Namespace + StringDecoder.DecodeString( 1680020230);

	public static XName XmlName360 = Namespace + StringDecoder.DecodeString( 1680020248);

	public static XName XmlName361 = Namespace + StringDecoder.DecodeString( 1680019689);

	public static XName XmlName362 = Namespace + StringDecoder.DecodeString( 1680019701);

	public static XName XmlName363 = Namespace + StringDecoder.DecodeString( 1680019648);

	public static XName XmlName364 = Namespace + StringDecoder.DecodeString( 1680019664);

	public static XName XmlName365 = Namespace + StringDecoder.DecodeString( 1680065215);

	public static XName XmlName366 = Namespace + StringDecoder.DecodeString( 1680019622);

	public static XName XmlName367 = Namespace + StringDecoder.DecodeString( 1680065159);

	public static XName XmlName368 = Namespace + StringDecoder.DecodeString( 1680019632);

	public static XName XmlName369 = Namespace + StringDecoder.DecodeString( 1680019595);

	public static XName XmlName370 = Namespace + StringDecoder.DecodeString( 1680019604);

	public static XName XmlName371 = Namespace + StringDecoder.DecodeString( 1680019554);

	public static XName XmlName372 = Namespace + StringDecoder.DecodeString( 1680019564);

	public static XName XmlName373 = Namespace + StringDecoder.DecodeString( 1680019581);

	public static XName XmlName374 = Namespace + StringDecoder.DecodeString( 1680019536);

	public static XName XmlName375 = Namespace + StringDecoder.DecodeString( 1680019546);

	public static XName XmlName376 = Namespace + StringDecoder.DecodeString( 1680019497);

	public static XName XmlName377 = Namespace + StringDecoder.DecodeString( 1680019511);

	public static XName XmlName378 = Namespace + StringDecoder.DecodeString( 1680019461);

	public static XName XmlName379 = Namespace + StringDecoder.DecodeString( 1680019473);

	public static XName XmlName380 = Namespace + StringDecoder.DecodeString( 1680019937);

	public static XName XmlName381 = Namespace + StringDecoder.DecodeString( 1680057290);

	public static XName XmlName382 = Namespace + StringDecoder.DecodeString( 1680019949);

	public static XName XmlName383 = Namespace + StringDecoder.DecodeString( 1680019965);

	public static XName XmlName384 = Namespace + StringDecoder.DecodeString( 1680065413);

	public static XName XmlName385 = Namespace + StringDecoder.DecodeString( 1680019914);

	public static XName XmlName386 = Namespace + StringDecoder.DecodeString( 1680053749);

	public static XName XmlName387 = Namespace + StringDecoder.DecodeString( 1680019928);

	public static XName XmlName388 = Namespace + StringDecoder.DecodeString( 1680019892);

	public static XName XmlName389 = Namespace + StringDecoder.DecodeString( 1680019844);

	public static XName XmlName390 = Namespace + StringDecoder.DecodeString( 1680019865);

	public static XName XmlName391 = Namespace + StringDecoder.DecodeString( 1680019827);

	public static XName XmlName392 = Namespace + StringDecoder.DecodeString( 1680019788);

	public static XName XmlName393 = Namespace + StringDecoder.DecodeString( 1680077655);

	public static XName XmlName394 = Namespace + StringDecoder.DecodeString( 1680019803);

	public static XName XmlName395 = Namespace + StringDecoder.DecodeString( 1680019755);

	public static XName XmlName396 = Namespace + StringDecoder.DecodeString( 1680019772);

	public static XName XmlName397 = Namespace + StringDecoder.DecodeString( 1680019723);

	public static XName XmlName398 = Namespace + StringDecoder.DecodeString( 1680019740);

	public static XName XmlName399 = Namespace + StringDecoder.DecodeString( 1680021230);

	public static XName XmlName400 = Namespace + StringDecoder.DecodeString( 1680075503);

	public static XName XmlName401 = Namespace + StringDecoder.DecodeString( 1680021240);

	public static XName XmlName402 = Namespace + StringDecoder.DecodeString( 1680021192);

	public static XName XmlName403 = Namespace + StringDecoder.DecodeString( 1680021209);

	public static XName XmlName404 = Namespace + StringDecoder.DecodeString( 1680021157);

	public static XName XmlName405 = Namespace + StringDecoder.DecodeString( 1680078211);

	public static XName XmlName406 = Namespace + StringDecoder.DecodeString( 1680021181);

	public static XName XmlName407 = Namespace + StringDecoder.DecodeString( 1680021134);

	public static XName XmlName408 = Namespace + StringDecoder.DecodeString( 1680021089);

	public static XName XmlName409 = Namespace + StringDecoder.DecodeString( 1680021107);

	public static XName XmlName410 = Namespace + StringDecoder.DecodeString( 1680021059);

	public static XName XmlName411 = Namespace + StringDecoder.DecodeString( 1680021072);

	public static XName XmlName412 = Namespace + StringDecoder.DecodeString( 1680021028);

	public static XName XmlName413 = Namespace + StringDecoder.DecodeString( 1680077617);

	public static XName XmlName414 = Namespace + StringDecoder.DecodeString( 1680064513);

	public static XName XmlName415 = Namespace + StringDecoder.DecodeString( 1680021044);

	public static XName XmlName416 = Namespace + StringDecoder.DecodeString( 1680053551);

	public static XName XmlName417 = Namespace + StringDecoder.DecodeString( 1680021001);

	public static XName XmlName418 = Namespace + StringDecoder.DecodeString( 1680021013);

	public static XName XmlName419 = Namespace + StringDecoder.DecodeString( 1680021479);

	public static XName XmlName420 = Namespace + StringDecoder.DecodeString( 1680021498);

	public static XName XmlName421 = Namespace + StringDecoder.DecodeString( 1680021453);

	public static XName XmlName422 = Namespace + StringDecoder.DecodeString( 1680021467);

	public static XName XmlName423 = Namespace + StringDecoder.DecodeString( 1680021424);

	public static XName XmlName424 = Namespace + StringDecoder.DecodeString( 1680021376);

	public static XName XmlName425 = Namespace + StringDecoder.DecodeString( 1680021394);

	public static XName XmlName426 = Namespace + StringDecoder.DecodeString( 1680021355);

	public static XName XmlName427 = Namespace + StringDecoder.DecodeString( 1680021370);

	public static XName XmlName428 = Namespace + StringDecoder.DecodeString( 1680021322);

	public static XName XmlName429 = Namespace + StringDecoder.DecodeString( 1680021335);

	public static XName XmlName430 = Namespace + StringDecoder.DecodeString( 1680021282);

	public static XName XmlName431 = Namespace + StringDecoder.DecodeString( 1680021296);

	public static XName XmlName432 = Namespace + StringDecoder.DecodeString( 1680021249);

	public static XName XmlName433 = Namespace + StringDecoder.DecodeString( 1680021260);

	public static XName XmlName434 = Namespace + StringDecoder.DecodeString( 1680021273);

	public static XName XmlName435 = Namespace + StringDecoder.DecodeString( 1680020710);

	public static XName XmlName436 = Namespace + StringDecoder.DecodeString( 1680020726);

	public static XName XmlName437 = Namespace + StringDecoder.DecodeString( 1680020682);

	/// <summary>
	/// This field is SecondaryNames[6], the first slot after the two copies of XmlName242.
	/// XmlName439, the next field, takes slot 7.
	/// </summary>
	public static XName XmlName438 = Namespace + StringDecoder.DecodeString( 1680020702);

	/// <summary>
	/// This field fills SecondaryNames[7], next to XmlName438. It holds the reference built when
	/// the class initialized, so replacing this field later leaves slot 7 with the original XName.
	/// </summary>
	public static XName XmlName439 = Namespace + StringDecoder.DecodeString( 1680020654);

	public static XName XmlName440 = Namespace + StringDecoder.DecodeString( 1680020609);

	public static XName XmlName441 = Namespace + StringDecoder.DecodeString( 1680020622);

	public static XName XmlName442 = Namespace + StringDecoder.DecodeString( 1680020583);

	public static XName XmlName443 = Namespace + StringDecoder.DecodeString( 1680055802);

	public static XName XmlName444 = Namespace + StringDecoder.DecodeString( 1680020606);

	public static XName XmlName445 = Namespace + StringDecoder.DecodeString( 1680020565);

	public static XName XmlName446 = Namespace + StringDecoder.DecodeString( 1680020522);

	public static XName XmlName447 = Namespace + StringDecoder.DecodeString( 1680020481);

	public static XName XmlName448 = Namespace + StringDecoder.DecodeString( 1680020497);

	public static XName XmlName449 = Namespace + StringDecoder.DecodeString( 1680048685);

	public static XName XmlName450 = Namespace + StringDecoder.DecodeString( 1680020963);

	public static XName XmlName451 = Namespace + StringDecoder.DecodeString( 1680020980);

	public static XName XmlName452 = Namespace + StringDecoder.DecodeString( 1680020929);

	public static XName XmlName453 = Namespace + StringDecoder.DecodeString( 1680020943);

	/// <summary>
	/// This field is SecondaryNames[8]. The next slot, 9, holds XmlName530 and not a nearby field,
	/// so the array does not follow field numbers from here on.
	/// </summary>
	public static XName XmlName454 = Namespace + StringDecoder.DecodeString( 1680020956);

	public static XName XmlName455 = Namespace + StringDecoder.DecodeString( 1680020912);

	public static XName XmlName456 = Namespace + StringDecoder.DecodeString( 1680020870);

	public static XName XmlName457 = Namespace + StringDecoder.DecodeString( 1680020886);

	public static XName XmlName458 = Namespace + StringDecoder.DecodeString( 1680020849);

	public static XName XmlName459 = Namespace + StringDecoder.DecodeString( 1680020801);

	public static XName XmlName460 = Namespace + StringDecoder.DecodeString( 1680020825);

	public static XName XmlName461 = Namespace + StringDecoder.DecodeString( 1680020784);

	public static XName XmlName462 = Namespace + StringDecoder.DecodeString( 1680020798);

	public static XName XmlName463 = Namespace + StringDecoder.DecodeString( 1680020763);

	public static XName XmlName464 = Namespace + StringDecoder.DecodeString( 1680018161);

	public static XName XmlName465 = Namespace + StringDecoder.DecodeString( 1680018121);

	public static XName XmlName466 = Namespace + StringDecoder.DecodeString( 1680018138);

	public static XName XmlName467 = Namespace + StringDecoder.DecodeString( 1680018092);

	public static XName XmlName468 = Namespace + StringDecoder.DecodeString( 1680018107);

	public static XName XmlName469 = Namespace + StringDecoder.DecodeString( 1680018052);

	public static XName XmlName470 = Namespace + StringDecoder.DecodeString( 1680056535);

	public static XName XmlName471 = Namespace + StringDecoder.DecodeString( 1680018065);

	public static XName XmlName472 = Namespace + StringDecoder.DecodeString( 1680018017);

	public static XName XmlName473 = Namespace + StringDecoder.DecodeString( 1680051185);

	public static XName XmlName474 = Namespace + StringDecoder.DecodeString( 1680018039);

	public static XName XmlName475 = Namespace + StringDecoder.DecodeString( 1680017987);

	public static XName XmlName476 = Namespace + StringDecoder.DecodeString( 1680018011);

	public static XName XmlName477 = Namespace + StringDecoder.DecodeString( 1680017964);

	public static XName XmlName478 = Namespace + StringDecoder.DecodeString( 1680017923);

	public static XName XmlName479 = Namespace + StringDecoder.DecodeString( 1680017935);

	public static XName XmlName480 = Namespace + StringDecoder.DecodeString( 1680017950);

	public static XName XmlName481 = Namespace + StringDecoder.DecodeString( 1680018415);

	public static XName XmlName482 = Namespace + StringDecoder.DecodeString( 1680018368);

	public static XName XmlName483 = Namespace + StringDecoder.DecodeString( 1680018383);

	public static XName XmlName484 = Namespace + StringDecoder.DecodeString( 1680018392);

	public static XName XmlName485 = Namespace + StringDecoder.DecodeString( 1680056495);

	public static XName XmlName486 = Namespace + StringDecoder.DecodeString( 1680018347);

	public static XName XmlName487 = Namespace + StringDecoder.DecodeString( 1680066493);

	public static XName XmlName488 = Namespace + StringDecoder.DecodeString( 1680018306);

	public static XName XmlName489 = Namespace + StringDecoder.DecodeString( 1680018323);

	public static XName XmlName490 = Namespace + StringDecoder.DecodeString( 1680018335);

	public static XName XmlName491 = Namespace + StringDecoder.DecodeString( 1680018285);

	public static XName XmlName492 = Namespace + StringDecoder.DecodeString( 1680018300);

	public static XName XmlName493 = Namespace + StringDecoder.DecodeString( 1680055600);

	public static XName XmlName494 = Namespace + StringDecoder.DecodeString( 1680018256);

	public static XName XmlName495 = Namespace + StringDecoder.DecodeString( 1680018214);

	public static XName XmlName496 = Namespace + StringDecoder.DecodeString( 1680018228);

	public static XName XmlName497 = Namespace + StringDecoder.DecodeString( 1680018181);

	public static XName XmlName498 = Namespace + StringDecoder.DecodeString( 1680018190);

	public static XName XmlName499 = Namespace + StringDecoder.DecodeString( 1680018204);

	public static XName XmlName500 = Namespace + StringDecoder.DecodeString( 1680017642);

	public static XName XmlName501 = Namespace + StringDecoder.DecodeString( 1680017658);

	public static XName XmlName502 = Namespace + StringDecoder.DecodeString( 1680017611);

	public static XName XmlName503 = Namespace + StringDecoder.DecodeString( 1680017569);

	public static XName XmlName504 = Namespace + StringDecoder.DecodeString( 1680017589);

	public static XName XmlName505 = Namespace + StringDecoder.DecodeString( 1680017541);

	/// <summary>
	/// This field is SecondaryNames[10]. It comes after XmlName530 in the array although its field
	/// is declared earlier. Field declaration order matters only for the rule that every member
	/// must be declared above the array, not for its index.
	/// </summary>
	public static XName XmlName506 = Namespace + StringDecoder.DecodeString( 1680017553);

	public static XName XmlName507 = Namespace + StringDecoder.DecodeString( 1680017565);

	public static XName XmlName508 = Namespace + StringDecoder.DecodeString( 1680017517);

	/// <summary>
	/// This field is SecondaryNames[11], after XmlName506. Any reordering of the array initializer
	/// would change this index for callers who read the array by position.
	/// </summary>
	public static XName XmlName509 = Namespace + StringDecoder.DecodeString( 1680078231);

	public static XName XmlName510 = Namespace + StringDecoder.DecodeString( 1680017526);

	public static XName XmlName511 = Namespace + StringDecoder.DecodeString( 1680017476);

	public static XName XmlName512 = Namespace + StringDecoder.DecodeString( 1680017488);

	public static XName XmlName513 = Namespace + StringDecoder.DecodeString( 1680017444);

	public static XName XmlName514 = Namespace + StringDecoder.DecodeString( 1680052987);

	public static XName XmlName515 = Namespace + StringDecoder.DecodeString( 1680066317);

	public static XName XmlName516 = Namespace + StringDecoder.DecodeString( 1680052933);

	public static XName XmlName517 = Namespace + StringDecoder.DecodeString( 1680017462);

	public static XName XmlName518 = Namespace + StringDecoder.DecodeString( 1680017414);

	public static XName XmlName519 = Namespace + StringDecoder.DecodeString( 1680017433);

	public static XName XmlName520 = Namespace + StringDecoder.DecodeString( 1680017900);

	public static XName XmlName521 = Namespace + StringDecoder.DecodeString( 1680017868);

	public static XName XmlName522 = Namespace + StringDecoder.DecodeString( 1680017824);

	public static XName XmlName523 = Namespace + StringDecoder.DecodeString( 1680017846);

	public static XName XmlName524 = Namespace + StringDecoder.DecodeString( 1680017805);

	public static XName XmlName525 = Namespace + StringDecoder.DecodeString( 1680017777);

	public static XName XmlName526 = Namespace + StringDecoder.DecodeString( 1680017743);

	public static XName XmlName527 = Namespace + StringDecoder.DecodeString( 1680017699);

	public static XName XmlName528 = Namespace + StringDecoder.DecodeString( 1680017712);

	public static XName XmlName529 = Namespace + StringDecoder.DecodeString( 1680017667);

	/// <summary>
	/// This field is SecondaryNames[9], placed ahead of XmlName506 and XmlName509 even though its
	/// field number is higher. Slots 9, 10 and 11 therefore read 530, 506 and 509.
	/// </summary>
	public static XName XmlName530 = Namespace + StringDecoder.DecodeString( 1680017678);

	public static XName XmlName531 = Namespace + StringDecoder.DecodeString( 1680017691);

	public static XName XmlName532 = Namespace + StringDecoder.DecodeString( 1680019177);

	public static XName XmlName533 = Namespace + StringDecoder.DecodeString( 1680052885);

	public static XName XmlName534 = Namespace + StringDecoder.DecodeString( 1680019189);

	public static XName XmlName535 = Namespace + StringDecoder.DecodeString( 1680019151);

	public static XName XmlName536 = Namespace + StringDecoder.DecodeString( 1680019107);

	public static XName XmlName537 = Namespace + StringDecoder.DecodeString( 1680019122);

	public static XName XmlName538 = Namespace + StringDecoder.DecodeString( 1680019076);

	public static XName XmlName539 = Namespace + StringDecoder.DecodeString( 1680019095);

	public static XName XmlName540 = Namespace + StringDecoder.DecodeString( 1680019047);

	public static XName XmlName541 = Namespace + StringDecoder.DecodeString( 1680019071);

	public static XName XmlName542 = Namespace + StringDecoder.DecodeString( 1680019039);

	public static XName XmlName543 = Namespace + StringDecoder.DecodeString( 1680018989);

	public static XName XmlName544 = Namespace + StringDecoder.DecodeString( 1680019000);

	public static XName XmlName545 = Namespace + StringDecoder.DecodeString( 1680018957);

	public static XName XmlName546 = Namespace + StringDecoder.DecodeString( 1680076927);

	public static XName XmlName547 = Namespace + StringDecoder.DecodeString( 1680018968);

	public static XName XmlName548 = Namespace + StringDecoder.DecodeString( 1680019435);

	public static XName XmlName549 = Namespace + StringDecoder.DecodeString( 1680052826);

	public static XName XmlName550 = Namespace + StringDecoder.DecodeString( 1680019455);

	public static XName XmlName551 = Namespace + StringDecoder.DecodeString( 1680019407);

	public static XName XmlName552 = Namespace + StringDecoder.DecodeString( 1680019422);

	public static XName XmlName553 = Namespace + StringDecoder.DecodeString( 1680019371);

	public static XName XmlName554 = Namespace + StringDecoder.DecodeString( 1680019385);

	public static XName XmlName555 = Namespace + StringDecoder.DecodeString( 1680019333);

	public static XName XmlName556 = Namespace + StringDecoder.DecodeString( 1680019345);

	public static XName XmlName557 = Namespace + StringDecoder.DecodeString( 1680019298);

	public static XName XmlName558 = Namespace + StringDecoder.DecodeString( 1680019315);

	public static XName XmlName559 = Namespace + StringDecoder.DecodeString( 1680019265);

	public static XName XmlName560 = Namespace + StringDecoder.DecodeString( 1680019277);

	public static XName XmlName561 = Namespace + StringDecoder.DecodeString( 1680019290);

	public static XName XmlName562 = Namespace + StringDecoder.DecodeString( 1680019241);

	public static XName XmlName563 = Namespace + StringDecoder.DecodeString( 1680019252);

	public static XName XmlName564 = Namespace + StringDecoder.DecodeString( 1680079514);

	public static XName XmlName565 = Namespace + StringDecoder.DecodeString( 1680019263);

	public static XName XmlName566 = Namespace + StringDecoder.DecodeString( 1680019215);

	public static XName XmlName567 = Namespace + StringDecoder.DecodeString( 1680019224);

	public static XName XmlName568 = Namespace + StringDecoder.DecodeString( 1680018664);

	public static XName XmlName569 = Namespace + StringDecoder.DecodeString( 1680018681);

	public static XName XmlName570 = Namespace + StringDecoder.DecodeString( 1680018628);

	public static XName XmlName571 = Namespace + StringDecoder.DecodeString( 1680018641);

	public static XName XmlName572 = Namespace + StringDecoder.DecodeString( 1680018597);

	public static XName XmlName573 = Namespace + StringDecoder.DecodeString( 1680018616);

	public static XName XmlName574 = Namespace + StringDecoder.DecodeString( 1680018579);

	public static XName XmlName575 = Namespace + StringDecoder.DecodeString( 1680018538);

	public static XName XmlName576 = Namespace + StringDecoder.DecodeString( 1680018496);

	public static XName XmlName577 = Namespace + StringDecoder.DecodeString( 1680018518);

	public static XName XmlName578 = Namespace + StringDecoder.DecodeString( 1680018476);

	public static XName XmlName579 = Namespace + StringDecoder.DecodeString( 1680018492);

	public static XName XmlName580 = Namespace + StringDecoder.DecodeString( 1680018438);

	public static XName XmlName581 = Namespace + StringDecoder.DecodeString( 1680018457);

	public static XName XmlName582 = Namespace + StringDecoder.DecodeString( 1680018918);

	public static XName XmlName583 = Namespace + StringDecoder.DecodeString( 1680018930);

	public static XName XmlName584 = Namespace + StringDecoder.DecodeString( 1680018881);

	public static XName XmlName585 = Namespace + StringDecoder.DecodeString( 1680018898);

	public static XName XmlName586 = Namespace + StringDecoder.DecodeString( 1680018871);

	public static XName XmlName587 = Namespace + StringDecoder.DecodeString( 1680018822);

	public static XName XmlName588 = Namespace + StringDecoder.DecodeString( 1680050265);

	public static XName XmlName589 = Namespace + StringDecoder.DecodeString( 1680018832);

	public static XName XmlName590 = Namespace + StringDecoder.DecodeString( 1680079853);

	public static XName XmlName591 = Namespace + StringDecoder.DecodeString( 1680018785);

	public static XName XmlName592 = Namespace + StringDecoder.DecodeString( 1680018805);

	public static XName XmlName593 = Namespace + StringDecoder.DecodeString( 1680018755);

	public static XName XmlName594 = Namespace + StringDecoder.DecodeString( 1680018778);

	public static XName XmlName595 = Namespace + StringDecoder.DecodeString( 1680018724);

	public static XName XmlName596 = Namespace + StringDecoder.DecodeString( 1680018751);

	public static XName XmlName597 = Namespace + StringDecoder.DecodeString( 1680018704);

	public static XName XmlName598 = Namespace + StringDecoder.DecodeString( 1680016100);

	public static XName XmlName599 = Namespace + StringDecoder.DecodeString( 1680016118);

	public static XName XmlName600 = Namespace + StringDecoder.DecodeString( 1680051939);

	public static XName XmlName601 = Namespace + StringDecoder.DecodeString( 1680016064);

	public static XName XmlName602 = Namespace + StringDecoder.DecodeString( 1680016081);

	public static XName XmlName603 = Namespace + StringDecoder.DecodeString( 1680016033);

	public static XName XmlName604 = Namespace + StringDecoder.DecodeString( 1680016046);

	public static XName XmlName605 = Namespace + StringDecoder.DecodeString( 1680016001);

	public static XName XmlName606 = Namespace + StringDecoder.DecodeString( 1680016018);

	/// <summary>
	/// This field fills SecondaryNames[12]. The array holds the same atomized XName object as this
	/// field, so comparing an array element with this field by == or by reference gives the same
	/// result.
	/// </summary>
	public static XName XmlName607 = Namespace + StringDecoder.DecodeString( 1680015973);

	public static XName XmlName608 = Namespace + StringDecoder.DecodeString( 1680015988);

	public static XName XmlName609 = Namespace + StringDecoder.DecodeString( 1680015943);

	public static XName XmlName610 = Namespace + StringDecoder.DecodeString( 1680015962);

	public static XName XmlName611 = Namespace + StringDecoder.DecodeString( 1680015910);

	public static XName XmlName612 = Namespace + StringDecoder.DecodeString( 1680015929);

	public static XName XmlName613 = Namespace + StringDecoder.DecodeString( 1680015879);

	public static XName XmlName614 = Namespace + StringDecoder.DecodeString( 1680016352);

	public static XName XmlName615 = Namespace + StringDecoder.DecodeString( 1680016371);

	public static XName XmlName616 = Namespace + StringDecoder.DecodeString( 1680016320);

	public static XName XmlName617 = Namespace + StringDecoder.DecodeString( 1680078962);

	public static XName XmlName618 = Namespace + StringDecoder.DecodeString( 1680078900);

	public static XName XmlName619 = Namespace + StringDecoder.DecodeString( 1680016350);

	public static XName XmlName620 = Namespace + StringDecoder.DecodeString( 1680016306);

	public static XName XmlName621 = Namespace + StringDecoder.DecodeString( 1680016261);

	public static XName XmlName622 = Namespace + StringDecoder.DecodeString( 1680016279);

	public static XName XmlName623 = Namespace + StringDecoder.DecodeString( 1680016239);

	public static XName XmlName624 = Namespace + StringDecoder.DecodeString( 1680079322);

	public static XName XmlName625 = Namespace + StringDecoder.DecodeString( 1680053052);

	public static XName XmlName626 = Namespace + StringDecoder.DecodeString( 1680016205);

	public static XName XmlName627 = Namespace + StringDecoder.DecodeString( 1680016219);

	public static XName XmlName628 = Namespace + StringDecoder.DecodeString( 1680016171);

	public static XName XmlName629 = Namespace + StringDecoder.DecodeString( 1680016190);

	public static XName XmlName630 = Namespace + StringDecoder.DecodeString( 1680016149);

	public static XName XmlName631 = Namespace + StringDecoder.DecodeString( 1680015601);

	public static XName XmlName632 = Namespace + StringDecoder.DecodeString( 1680015563);

	public static XName XmlName633 = Namespace + StringDecoder.DecodeString( 1680015574);

	public static XName XmlName634 = Namespace + StringDecoder.DecodeString( 1680015525);

	public static XName XmlName635 = Namespace + StringDecoder.DecodeString( 1680015545);

	public static XName XmlName636 = Namespace + StringDecoder.DecodeString( 1680015497);

	public static XName XmlName637 = Namespace + StringDecoder.DecodeString( 1680015506);

	public static XName XmlName638 = Namespace + StringDecoder.DecodeString( 1680015462);

	public static XName XmlName639 = Namespace + StringDecoder.DecodeString( 1680015424);

	public static XName XmlName640 = Namespace + StringDecoder.DecodeString( 1680015452);

	public static XName XmlName641 = Namespace + StringDecoder.DecodeString( 1680015414);

	public static XName XmlName642 = Namespace + StringDecoder.DecodeString( 1680015372);

	public static XName XmlName643 = Namespace + StringDecoder.DecodeString( 1680015855);

	public static XName XmlName644 = Namespace + StringDecoder.DecodeString( 1680015818);

	public static XName XmlName645 = Namespace + StringDecoder.DecodeString( 1680015781);

	public static XName XmlName646 = Namespace + StringDecoder.DecodeString( 1680015806);

	/// <summary>
	/// This field is SecondaryNames[13]. Together with XmlName650 and XmlName653 it forms a run of
	/// three close field numbers that take slots 13 to 15.
	/// </summary>
	public static XName XmlName647 = Namespace + StringDecoder.DecodeString( 1680015773);

	public static XName XmlName648 = Namespace + StringDecoder.DecodeString( 1680079148);

	public static XName XmlName649 = Namespace + StringDecoder.DecodeString( 1680015719);

	/// <summary>
	/// This field fills SecondaryNames[14], between XmlName647 and XmlName653 in the array.
	/// </summary>
	public static XName XmlName650 = Namespace + StringDecoder.DecodeString( 1680052457);

	public static XName XmlName651 = Namespace + StringDecoder.DecodeString( 1680015728);

	public static XName XmlName652 = Namespace + StringDecoder.DecodeString( 1680015739);

	/// <summary>
	/// This field is SecondaryNames[15]. XmlName779 and XmlName780 take slots 16 and 17, and
	/// SecondaryXmlNames.SecondaryName1 takes slot 18.
	/// </summary>
	public static XName XmlName653 = Namespace + StringDecoder.DecodeString( 1680015682);

	public static XName XmlName654 = Namespace + StringDecoder.DecodeString( 1680015692);

	public static XName XmlName655 = Namespace + StringDecoder.DecodeString( 1680015704);

	public static XName XmlName656 = Namespace + StringDecoder.DecodeString( 1680015653);

	public static XName XmlName657 = Namespace + StringDecoder.DecodeString( 1680015663);

	public static XName XmlName658 = Namespace + StringDecoder.DecodeString( 1680015618);

	public static XName XmlName659 = Namespace + StringDecoder.DecodeString( 1680015628);

	public static XName XmlName660 = Namespace + StringDecoder.DecodeString( 1680015647);

	public static XName XmlName661 = Namespace + StringDecoder.DecodeString( 1680017134);

	public static XName XmlName662 = Namespace + StringDecoder.DecodeString( 1680017093);

	public static XName XmlName663 = Namespace + StringDecoder.DecodeString( 1680017107);

	public static XName XmlName664 = Namespace + StringDecoder.DecodeString( 1680017063);

	public static XName XmlName665 = Namespace + StringDecoder.DecodeString( 1680017079);

	public static XName XmlName666 = Namespace + StringDecoder.DecodeString( 1680017026);

	public static XName XmlName667 = Namespace + StringDecoder.DecodeString( 1680017042);

	public static XName XmlName668 = Namespace + StringDecoder.DecodeString( 1680016992);

	public static XName XmlName669 = Namespace + StringDecoder.DecodeString( 1680017011);

	public static XName XmlName670 = Namespace + StringDecoder.DecodeString( 1680017022);

	public static XName XmlName671 = Namespace + StringDecoder.DecodeString( 1680016970);

	public static XName XmlName672 = Namespace + StringDecoder.DecodeString( 1680016988);

	public static XName XmlName673 = Namespace + StringDecoder.DecodeString( 1680016938);

	public static XName XmlName674 = Namespace + StringDecoder.DecodeString( 1680016958);

	public static XName XmlName675 = Namespace + StringDecoder.DecodeString( 1680016906);

	public static XName XmlName676 = Namespace + StringDecoder.DecodeString( 1680016922);

	public static XName XmlName677 = Namespace + StringDecoder.DecodeString( 1680017382);

	public static XName XmlName678 = Namespace + StringDecoder.DecodeString( 1680017398);

	public static XName XmlName679 = Namespace + StringDecoder.DecodeString( 1680017351);

	public static XName XmlName680 = Namespace + StringDecoder.DecodeString( 1680017313);

	public static XName XmlName681 = Namespace + StringDecoder.DecodeString( 1680017328);

	public static XName XmlName682 = Namespace + StringDecoder.DecodeString( 1680017290);

	public static XName XmlName683 = Namespace + StringDecoder.DecodeString( 1680017303);

	public static XName XmlName684 = Namespace + StringDecoder.DecodeString( 1680017310);

	public static XName XmlName685 = Namespace + StringDecoder.DecodeString( 1680017262);

	public static XName XmlName686 = Namespace + StringDecoder.DecodeString( 1680017278);

	public static XName XmlName687 = Namespace + StringDecoder.DecodeString( 1680017226);

	public static XName XmlName688 = Namespace + StringDecoder.DecodeString( 1680017239);

	public static XName XmlName689 = Namespace + StringDecoder.DecodeString( 1680017190);

	public static XName XmlName690 = Namespace + StringDecoder.DecodeString( 1680017200);

	public static XName XmlName691 = Namespace + StringDecoder.DecodeString( 1680017152);

	public static XName XmlName692 = Namespace + StringDecoder.DecodeString( 1680080615);

	public static XName XmlName693 = Namespace + StringDecoder.DecodeString( 1680017168);

	public static XName XmlName694 = Namespace + StringDecoder.DecodeString( 1680016612);

	public static XName XmlName695 = Namespace + StringDecoder.DecodeString( 1680016637);

	public static XName XmlName696 = Namespace + StringDecoder.DecodeString( 1680016593);

	public static XName XmlName697 = Namespace + StringDecoder.DecodeString( 1680080565);

	public static XName XmlName698 = Namespace + StringDecoder.DecodeString( 1680016545);

	public static XName XmlName699 = Namespace + StringDecoder.DecodeString( 1680016560);

	public static XName XmlName700 = Namespace + StringDecoder.DecodeString( 1680016512);

	public static XName XmlName701 = Namespace + StringDecoder.DecodeString( 1680016535);

	public static XName XmlName702 = Namespace + StringDecoder.DecodeString( 1680016491);

	public static XName XmlName703 = Namespace + StringDecoder.DecodeString( 1680016511);

	public static XName XmlName704 = Namespace + StringDecoder.DecodeString( 1680016462);

	public static XName XmlName705 = Namespace + StringDecoder.DecodeString( 1680016478);

	public static XName XmlName706 = Namespace + StringDecoder.DecodeString( 1680016428);

	public static XName XmlName707 = Namespace + StringDecoder.DecodeString( 1680016440);

	public static XName XmlName708 = Namespace + StringDecoder.DecodeString( 1680080448);

	public static XName XmlName709 = Namespace + StringDecoder.DecodeString( 1680077183);

	public static XName XmlName710 = Namespace + StringDecoder.DecodeString( 1680016389);

	public static XName XmlName711 = Namespace + StringDecoder.DecodeString( 1680016407);

	public static XName XmlName712 = Namespace + StringDecoder.DecodeString( 1680016872);

	public static XName XmlName713 = Namespace + StringDecoder.DecodeString( 1680016885);

	public static XName XmlName714 = Namespace + StringDecoder.DecodeString( 1680016892);

	public static XName XmlName715 = Namespace + StringDecoder.DecodeString( 1680016840);

	public static XName XmlName716 = Namespace + StringDecoder.DecodeString( 1680016863);

	public static XName XmlName717 = Namespace + StringDecoder.DecodeString( 1680016812);

	public static XName XmlName718 = Namespace + StringDecoder.DecodeString( 1680016825);

	public static XName XmlName719 = Namespace + StringDecoder.DecodeString( 1680016776);

	/// <summary>
	/// This field is PrimaryNames[2]. It is not the highest field number in PrimaryNames' early
	/// slots, which again shows that the array order is set by hand and not by numbering.
	/// </summary>
	public static XName XmlName720 = Namespace + StringDecoder.DecodeString( 1680016747);

	public static XName XmlName721 = Namespace + StringDecoder.DecodeString( 1680058061);

	public static XName XmlName722 = Namespace + StringDecoder.DecodeString( 1680016765);

	public static XName XmlName723 = Namespace + StringDecoder.DecodeString( 1680080873);

	public static XName XmlName724 = Namespace + StringDecoder.DecodeString( 1680016713);

	public static XName XmlName725 = Namespace + StringDecoder.DecodeString( 1680016723);

	public static XName XmlName726 = Namespace + StringDecoder.DecodeString( 1680016680);

	public static XName XmlName727 = Namespace + StringDecoder.DecodeString( 1680016699);

	public static XName XmlName728 = Namespace + StringDecoder.DecodeString( 1680016652);

	public static XName XmlName729 = Namespace + StringDecoder.DecodeString( 1680030440);

	public static XName XmlName730 = Namespace + StringDecoder.DecodeString( 1680030463);

	public static XName XmlName731 = Namespace + StringDecoder.DecodeString( 1680030415);

	public static XName XmlName732 = Namespace + StringDecoder.DecodeString( 1680059535);

	public static XName XmlName733 = Namespace + StringDecoder.DecodeString( 1680030368);

	public static XName XmlName734 = Namespace + StringDecoder.DecodeString( 1680030378);

	public static XName XmlName735 = Namespace + StringDecoder.DecodeString( 1680030391);

	public static XName XmlName736 = Namespace + StringDecoder.DecodeString( 1680030336);

	public static XName XmlName737 = Namespace + StringDecoder.DecodeString( 1680030349);

	public static XName XmlName738 = Namespace + StringDecoder.DecodeString( 1680030358);

	public static XName XmlName739 = Namespace + StringDecoder.DecodeString( 1680030328);

	public static XName XmlName740 = Namespace + StringDecoder.DecodeString( 1680030290);

	public static XName XmlName741 = Namespace + StringDecoder.DecodeString( 1680030244);

	public static XName XmlName742 = Namespace + StringDecoder.DecodeString( 1680030208);

	public static XName XmlName743 = Namespace + StringDecoder.DecodeString( 1680030232);

	public static XName XmlName744 = Namespace + StringDecoder.DecodeString( 1680030656);

	public static XName XmlName745 = Namespace + StringDecoder.DecodeString( 1680030627);

	public static XName XmlName746 = Namespace + StringDecoder.DecodeString( 1680030593);

	public static XName XmlName747 = Namespace + StringDecoder.DecodeString( 1680052125);

	public static XName XmlName748 = Namespace + StringDecoder.DecodeString( 1680030617);

	public static XName XmlName749 = Namespace + StringDecoder.DecodeString( 1680080787);

	public static XName XmlName750 = Namespace + StringDecoder.DecodeString( 1680030564);

	public static XName XmlName751 = Namespace + StringDecoder.DecodeString( 1680030578);

	public static XName XmlName752 = Namespace + StringDecoder.DecodeString( 1680030529);

	public static XName XmlName753 = Namespace + StringDecoder.DecodeString( 1680080762);

	public static XName XmlName754 = Namespace + StringDecoder.DecodeString( 1680030542);

	public static XName XmlName755 = Namespace + StringDecoder.DecodeString( 1680030558);

	public static XName XmlName756 = Namespace + StringDecoder.DecodeString( 1680030513);

	public static XName XmlName757 = Namespace + StringDecoder.DecodeString( 1680030466);

	public static XName XmlName758 = Namespace + StringDecoder.DecodeString( 1680030479);

	public static XName XmlName759 = Namespace + StringDecoder.DecodeString( 1680029922);

	public static XName XmlName760 = Namespace + StringDecoder.DecodeString( 1680029937);

	public static XName XmlName761 = Namespace + StringDecoder.DecodeString( 1680029888);

	public static XName XmlName762 = Namespace + StringDecoder.DecodeString( 1680052049);

	public static XName XmlName763 = Namespace + StringDecoder.DecodeString( 1680029903);

	public static XName XmlName764 = Namespace + StringDecoder.DecodeString( 1680029914);

	public static XName XmlName765 = Namespace + StringDecoder.DecodeString( 1680029864);

	public static XName XmlName766 = Namespace + StringDecoder.DecodeString( 1680029880);

	public static XName XmlName767 = Namespace + StringDecoder.DecodeString( 1680029834);

	public static XName XmlName768 = Namespace + StringDecoder.DecodeString( 1680029855);

	public static XName XmlName769 = Namespace + StringDecoder.DecodeString( 1680029804);

	public static XName XmlName770 = Namespace + StringDecoder.DecodeString( 1680029762);

	public static XName XmlName771 = Namespace + StringDecoder.DecodeString( 1680080126);

	public static XName XmlName772 = Namespace + StringDecoder.DecodeString( 1680029783);

	public static XName XmlName773 = Namespace + StringDecoder.DecodeString( 1680029741);

	public static XName XmlName774 = Namespace + StringDecoder.DecodeString( 1680052009);

	public static XName XmlName775 = Namespace + StringDecoder.DecodeString( 1680029699);

	public static XName XmlName776 = Namespace + StringDecoder.DecodeString( 1680029710);

	public static XName XmlName777 = Namespace + StringDecoder.DecodeString( 1680051974);

	public static XName XmlName778 = Namespace + StringDecoder.DecodeString( 1680029722);

	/// <summary>
	/// This field fills SecondaryNames[16], and XmlName780 follows in slot 17. Both are declared
	/// close to the end of the field list, yet still above the arrays, so both are already set when
	/// SecondaryNames is built.
	/// </summary>
	public static XName XmlName779 = Namespace + StringDecoder.DecodeString( 1680030185);

	/// <summary>
	/// This field is SecondaryNames[17], the last slot that holds a field of this class. The slot
	/// after it reads a field of SecondaryXmlNames.
	/// </summary>
	public static XName XmlName780 = Namespace + StringDecoder.DecodeString( 1680030198);

	public static XName XmlName781 = Namespace + StringDecoder.DecodeString( 1680079996);

	/// <summary>
	/// XmlName782 is the last name built from Namespace. Any new name belongs above the two arrays
	/// if either array is to list it. A field added below them would still be null when the arrays
	/// copied their entries, and the array slot would stay null even after the field was set.
	/// </summary>
	public static XName XmlName782 = Namespace + StringDecoder.DecodeString( 1680030150);

	/// <summary>
	/// PrimaryNames holds seven XName references in the order written: 071, 683, 720, 343, 322,
	/// 271, 305. The order does not follow the field numbers, so code that reads it by index relies
	/// on this exact sequence. The array is created once, during type initialization. Because both
	/// the field and the array are public and mutable, a caller can replace the whole array or a
	/// single element, and that change is seen by every other reader. Changing one of the listed
	/// fields later leaves the array holding the XName it first captured.
	/// </summary>
	public static XName[] PrimaryNames = new XName[] { XmlName071, XmlName683, XmlName720, XmlName343, XmlName322, XmlName271, XmlName305 };

	/// <summary>
	/// SecondaryNames holds 19 elements: 18 references to fields of this class, with XmlName242
	/// counted twice, plus SecondaryXmlNames.SecondaryName1. Reading that last entry requires the
	/// SecondaryXmlNames type to be initialized first. If SecondaryXmlNames fails to initialize,
	/// this initializer fails too, and with it every member of this class. If SecondaryName1 is
	/// still null at that moment, slot 18 holds null, and a loop over the array would then pass
	/// null to whatever handles each element. As with PrimaryNames, the positions come only from
	/// the order written here.
	/// </summary>
	public static XName[] SecondaryNames = new XName[] { XmlName082, XmlName133, XmlName163, XmlName164, XmlName242, XmlName242, XmlName438, XmlName439, XmlName454, XmlName530, XmlName506, XmlName509, XmlName607, XmlName647, XmlName650, XmlName653, XmlName779, XmlName780, SecondaryXmlNames.SecondaryName1 };

}
