/// <summary>
/// Holds a fixed table of 198 XML names, each built by appending a local name decoded from a
/// resource key to one shared namespace that is itself decoded from a key. All fields are static
/// readonly and are set once, in textual order, by the type's static initializer the first time any
/// member is touched, so the whole table is decoded together. Because XName instances are atomized,
/// comparing against these values is a reference comparison.
/// </summary>
internal static class SecondaryXmlNames
{
    /// <summary>
    /// Must stay the first field: static initializers run top to bottom and every XmlName line
    /// below reads this value, so moving it lower would make those lines combine their local names
    /// with a null namespace and fail during type initialization. The implicit string conversion
    /// returns the one shared XNamespace instance for that URI.
    /// </summary>
    public static readonly System.Xml.Linq.XNamespace XmlNamespace = ResourceStrings2.DecodeString(1197141754);
    /// <summary>
    /// The + operator on XNamespace yields an XName through GetName, and the same namespace and
    /// local name always give the same object, so two fields decoded from one key hold one
    /// instance. A local name that is not a valid NCName, such as one with a space or colon, throws
    /// here.
    /// </summary>
    public static readonly System.Xml.Linq.XName XmlName1 = XmlNamespace + ResourceStrings2.DecodeString(1197133935);
    /// <summary>
    /// Any exception thrown while building one field is raised as a TypeInitializationException,
    /// and every later access to this class throws again, so a single bad key makes all 198 names
    /// unavailable, not just the one it belongs to.
    /// </summary>
    public static readonly System.Xml.Linq.XName XmlName2 = XmlNamespace + ResourceStrings2.DecodeString(1197133946);
    public static readonly System.Xml.Linq.XName XmlName3 = XmlNamespace + ResourceStrings2.DecodeString(1197133940);
    public static readonly System.Xml.Linq.XName XmlName4 = XmlNamespace + ResourceStrings2.DecodeString(1197133893);
    public static readonly System.Xml.Linq.XName XmlName5 = XmlNamespace + ResourceStrings2.DecodeString(1197134250);
    public static readonly System.Xml.Linq.XName XmlName6 = XmlNamespace + ResourceStrings2.DecodeString(1197134244);
    public static readonly System.Xml.Linq.XName XmlName7 = XmlNamespace + ResourceStrings2.DecodeString(1197134260);
    public static readonly System.Xml.Linq.XName XmlName8 = XmlNamespace + ResourceStrings2.DecodeString(1197134215);
    public static readonly System.Xml.Linq.XName XmlName9 = XmlNamespace + ResourceStrings2.DecodeString(1197134229);
    public static readonly System.Xml.Linq.XName XmlName10 = XmlNamespace + ResourceStrings2.DecodeString(1197245569);
    public static readonly System.Xml.Linq.XName XmlName11 = XmlNamespace + ResourceStrings2.DecodeString(1197134305);
    public static readonly System.Xml.Linq.XName XmlName12 = XmlNamespace + ResourceStrings2.DecodeString(1197134332);
    public static readonly System.Xml.Linq.XName XmlName13 = XmlNamespace + ResourceStrings2.DecodeString(1197134280);
    public static readonly System.Xml.Linq.XName XmlName14 = XmlNamespace + ResourceStrings2.DecodeString(1197332746);
    public static readonly System.Xml.Linq.XName XmlName15 = XmlNamespace + ResourceStrings2.DecodeString(1197134299);
    public static readonly System.Xml.Linq.XName XmlName16 = XmlNamespace + ResourceStrings2.DecodeString(1197134120);
    public static readonly System.Xml.Linq.XName XmlName17 = XmlNamespace + ResourceStrings2.DecodeString(1197134117);
    public static readonly System.Xml.Linq.XName XmlName18 = XmlNamespace + ResourceStrings2.DecodeString(1197134091);
    public static readonly System.Xml.Linq.XName XmlName19 = XmlNamespace + ResourceStrings2.DecodeString(1197134086);
    public static readonly System.Xml.Linq.XName XmlName20 = XmlNamespace + ResourceStrings2.DecodeString(1197134099);
    public static readonly System.Xml.Linq.XName XmlName21 = XmlNamespace + ResourceStrings2.DecodeString(1197248669);
    public static readonly System.Xml.Linq.XName XmlName22 = XmlNamespace + ResourceStrings2.DecodeString(1197134188);
    public static readonly System.Xml.Linq.XName XmlName23 = XmlNamespace + ResourceStrings2.DecodeString(1197460509);
    public static readonly System.Xml.Linq.XName XmlName24 = XmlNamespace + ResourceStrings2.DecodeString(1197134204);
    public static readonly System.Xml.Linq.XName XmlName25 = XmlNamespace + ResourceStrings2.DecodeString(1197134157);
    public static readonly System.Xml.Linq.XName XmlName26 = XmlNamespace + ResourceStrings2.DecodeString(1197144305);
    public static readonly System.Xml.Linq.XName XmlName27 = XmlNamespace + ResourceStrings2.DecodeString(1197134175);
    public static readonly System.Xml.Linq.XName XmlName28 = XmlNamespace + ResourceStrings2.DecodeString(1197135531);
    public static readonly System.Xml.Linq.XName XmlName29 = XmlNamespace + ResourceStrings2.DecodeString(1197135524);
    public static readonly System.Xml.Linq.XName XmlName30 = XmlNamespace + ResourceStrings2.DecodeString(1197135542);
    public static readonly System.Xml.Linq.XName XmlName31 = XmlNamespace + ResourceStrings2.DecodeString(1197453842);
    public static readonly System.Xml.Linq.XName XmlName32 = XmlNamespace + ResourceStrings2.DecodeString(1197334267);
    /// <summary>
    /// Each field binds its own key, so inserting, removing or reordering lines leaves every other
    /// field's value unchanged; only the order in which the decode calls run shifts.
    /// </summary>
    public static readonly System.Xml.Linq.XName XmlName33 = XmlNamespace + ResourceStrings2.DecodeString(1197328368);
    public static readonly System.Xml.Linq.XName XmlName34 = XmlNamespace + ResourceStrings2.DecodeString(1197135495);
    public static readonly System.Xml.Linq.XName XmlName35 = XmlNamespace + ResourceStrings2.DecodeString(1197378415);
    public static readonly System.Xml.Linq.XName XmlName36 = XmlNamespace + ResourceStrings2.DecodeString(1197135504);
    public static readonly System.Xml.Linq.XName XmlName37 = XmlNamespace + ResourceStrings2.DecodeString(1197135587);
    public static readonly System.Xml.Linq.XName XmlName38 = XmlNamespace + ResourceStrings2.DecodeString(1197144479);
    public static readonly System.Xml.Linq.XName XmlName39 = XmlNamespace + ResourceStrings2.DecodeString(1197135601);
    public static readonly System.Xml.Linq.XName XmlName40 = XmlNamespace + ResourceStrings2.DecodeString(1197135558);
    public static readonly System.Xml.Linq.XName XmlName41 = XmlNamespace + ResourceStrings2.DecodeString(1197248626);
    public static readonly System.Xml.Linq.XName XmlName42 = XmlNamespace + ResourceStrings2.DecodeString(1197248579);
    public static readonly System.Xml.Linq.XName XmlName43 = XmlNamespace + ResourceStrings2.DecodeString(1197248939);
    public static readonly System.Xml.Linq.XName XmlName44 = XmlNamespace + ResourceStrings2.DecodeString(1197248952);
    public static readonly System.Xml.Linq.XName XmlName45 = XmlNamespace + ResourceStrings2.DecodeString(1197248907);
    public static readonly System.Xml.Linq.XName XmlName46 = XmlNamespace + ResourceStrings2.DecodeString(1197248903);
    public static readonly System.Xml.Linq.XName XmlName47 = XmlNamespace + ResourceStrings2.DecodeString(1197135570);
    public static readonly System.Xml.Linq.XName XmlName48 = XmlNamespace + ResourceStrings2.DecodeString(1197135401);
    public static readonly System.Xml.Linq.XName XmlName49 = XmlNamespace + ResourceStrings2.DecodeString(1197227058);
    public static readonly System.Xml.Linq.XName XmlName50 = XmlNamespace + ResourceStrings2.DecodeString(1197232447);
    public static readonly System.Xml.Linq.XName XmlName51 = XmlNamespace + ResourceStrings2.DecodeString(1197135396);
    public static readonly System.Xml.Linq.XName XmlName52 = XmlNamespace + ResourceStrings2.DecodeString(1197135415);
    /// <summary>
    /// Code that builds a name from an expanded string of the form {namespace}local gets the very
    /// same instance as the matching field here, so it compares equal with ==.
    /// </summary>
    public static readonly System.Xml.Linq.XName XmlName53 = XmlNamespace + ResourceStrings2.DecodeString(1197135363);
    public static readonly System.Xml.Linq.XName XmlName54 = XmlNamespace + ResourceStrings2.DecodeString(1197135390);
    public static readonly System.Xml.Linq.XName XmlName55 = XmlNamespace + ResourceStrings2.DecodeString(1197135471);
    public static readonly System.Xml.Linq.XName XmlName56 = XmlNamespace + ResourceStrings2.DecodeString(1197135461);
    public static readonly System.Xml.Linq.XName XmlName57 = XmlNamespace + ResourceStrings2.DecodeString(1197135476);
    public static readonly System.Xml.Linq.XName XmlName58 = XmlNamespace + ResourceStrings2.DecodeString(1197135450);
    public static readonly System.Xml.Linq.XName XmlName59 = XmlNamespace + ResourceStrings2.DecodeString(1197135445);
    public static readonly System.Xml.Linq.XName XmlName60 = XmlNamespace + ResourceStrings2.DecodeString(1197135803);
    public static readonly System.Xml.Linq.XName XmlName61 = XmlNamespace + ResourceStrings2.DecodeString(1197135793);
    public static readonly System.Xml.Linq.XName XmlName62 = XmlNamespace + ResourceStrings2.DecodeString(1197248984);
    public static readonly System.Xml.Linq.XName XmlName63 = XmlNamespace + ResourceStrings2.DecodeString(1197135747);
    public static readonly System.Xml.Linq.XName XmlName64 = XmlNamespace + ResourceStrings2.DecodeString(1197135850);
    public static readonly System.Xml.Linq.XName XmlName65 = XmlNamespace + ResourceStrings2.DecodeString(1197135844);
    /// <summary>
    /// Decoded from the same key as PrimaryXmlNames.PrimaryName4, so both carry the same local
    /// name, but the two XNames are equal only if this class's namespace key and PrimaryXmlNames'
    /// namespace key decode to the same URI.
    /// </summary>
    public static readonly System.Xml.Linq.XName XmlName66 = XmlNamespace + ResourceStrings2.DecodeString(1197344117);
    public static readonly System.Xml.Linq.XName XmlName67 = XmlNamespace + ResourceStrings2.DecodeString(1197135863);
    public static readonly System.Xml.Linq.XName XmlName68 = XmlNamespace + ResourceStrings2.DecodeString(1197135834);
    public static readonly System.Xml.Linq.XName XmlName69 = XmlNamespace + ResourceStrings2.DecodeString(1197135660);
    public static readonly System.Xml.Linq.XName XmlName70 = XmlNamespace + ResourceStrings2.DecodeString(1197145147);
    public static readonly System.Xml.Linq.XName XmlName71 = XmlNamespace + ResourceStrings2.DecodeString(1197135677);
    public static readonly System.Xml.Linq.XName XmlName72 = XmlNamespace + ResourceStrings2.DecodeString(1197250225);
    public static readonly System.Xml.Linq.XName XmlName73 = XmlNamespace + ResourceStrings2.DecodeString(1197251732);
    public static readonly System.Xml.Linq.XName XmlName74 = XmlNamespace + ResourceStrings2.DecodeString(1197250191);
    public static readonly System.Xml.Linq.XName XmlName75 = XmlNamespace + ResourceStrings2.DecodeString(1197135631);
    public static readonly System.Xml.Linq.XName XmlName76 = XmlNamespace + ResourceStrings2.DecodeString(1197135642);
    public static readonly System.Xml.Linq.XName XmlName77 = XmlNamespace + ResourceStrings2.DecodeString(1197461100);
    public static readonly System.Xml.Linq.XName XmlName78 = XmlNamespace + ResourceStrings2.DecodeString(1197241658);
    public static readonly System.Xml.Linq.XName XmlName79 = XmlNamespace + ResourceStrings2.DecodeString(1197135639);
    public static readonly System.Xml.Linq.XName XmlName80 = XmlNamespace + ResourceStrings2.DecodeString(1197250506);
    public static readonly System.Xml.Linq.XName XmlName81 = XmlNamespace + ResourceStrings2.DecodeString(1197135719);
    public static readonly System.Xml.Linq.XName XmlName82 = XmlNamespace + ResourceStrings2.DecodeString(1197250355);
    /// <summary>
    /// The runtime runs this static initializer once; a second thread that touches the class
    /// meanwhile waits for it to finish, so no thread can read a field that is still null.
    /// </summary>
    public static readonly System.Xml.Linq.XName XmlName83 = XmlNamespace + ResourceStrings2.DecodeString(1197250319);
    public static readonly System.Xml.Linq.XName XmlName84 = XmlNamespace + ResourceStrings2.DecodeString(1197135733);
    public static readonly System.Xml.Linq.XName XmlName85 = XmlNamespace + ResourceStrings2.DecodeString(1197135681);
    public static readonly System.Xml.Linq.XName XmlName86 = XmlNamespace + ResourceStrings2.DecodeString(1197135696);
    public static readonly System.Xml.Linq.XName XmlName87 = XmlNamespace + ResourceStrings2.DecodeString(1197135012);
    public static readonly System.Xml.Linq.XName XmlName88 = XmlNamespace + ResourceStrings2.DecodeString(1197134990);
    public static readonly System.Xml.Linq.XName XmlName89 = XmlNamespace + ResourceStrings2.DecodeString(1197134999);
    public static readonly System.Xml.Linq.XName XmlName90 = XmlNamespace + ResourceStrings2.DecodeString(1197334328);
    public static readonly System.Xml.Linq.XName XmlName91 = XmlNamespace + ResourceStrings2.DecodeString(1197135084);
    public static readonly System.Xml.Linq.XName XmlName92 = XmlNamespace + ResourceStrings2.DecodeString(1197460581);
    public static readonly System.Xml.Linq.XName XmlName93 = XmlNamespace + ResourceStrings2.DecodeString(1197135097);
    public static readonly System.Xml.Linq.XName XmlName94 = XmlNamespace + ResourceStrings2.DecodeString(1197229829);
    /// <summary>
    /// Decoded from the same key as PrimaryXmlNames.PrimaryName7, so the equality rule noted at
    /// XmlName66 applies here too.
    /// </summary>
    public static readonly System.Xml.Linq.XName XmlName95 = XmlNamespace + ResourceStrings2.DecodeString(1197344055);
    public static readonly System.Xml.Linq.XName XmlName96 = XmlNamespace + ResourceStrings2.DecodeString(1197135051);
    public static readonly System.Xml.Linq.XName XmlName97 = XmlNamespace + ResourceStrings2.DecodeString(1197135068);
    public static readonly System.Xml.Linq.XName XmlName98 = XmlNamespace + ResourceStrings2.DecodeString(1197134892);
    public static readonly System.Xml.Linq.XName XmlName99 = XmlNamespace + ResourceStrings2.DecodeString(1197134898);
    public static readonly System.Xml.Linq.XName XmlName100 = XmlNamespace + ResourceStrings2.DecodeString(1197134849);
    public static readonly System.Xml.Linq.XName XmlName101 = XmlNamespace + ResourceStrings2.DecodeString(1197134877);
    public static readonly System.Xml.Linq.XName XmlName102 = XmlNamespace + ResourceStrings2.DecodeString(1197134947);
    public static readonly System.Xml.Linq.XName XmlName103 = XmlNamespace + ResourceStrings2.DecodeString(1197134967);
    public static readonly System.Xml.Linq.XName XmlName104 = XmlNamespace + ResourceStrings2.DecodeString(1197134942);
    public static readonly System.Xml.Linq.XName XmlName105 = XmlNamespace + ResourceStrings2.DecodeString(1197141602);
    public static readonly System.Xml.Linq.XName XmlName106 = XmlNamespace + ResourceStrings2.DecodeString(1197135279);
    public static readonly System.Xml.Linq.XName XmlName107 = XmlNamespace + ResourceStrings2.DecodeString(1197135281);
    public static readonly System.Xml.Linq.XName XmlName108 = XmlNamespace + ResourceStrings2.DecodeString(1197249798);
    public static readonly System.Xml.Linq.XName XmlName109 = XmlNamespace + ResourceStrings2.DecodeString(1197249814);
    public static readonly System.Xml.Linq.XName XmlName110 = XmlNamespace + ResourceStrings2.DecodeString(1197249913);
    public static readonly System.Xml.Linq.XName XmlName111 = XmlNamespace + ResourceStrings2.DecodeString(1197249865);
    public static readonly System.Xml.Linq.XName XmlName112 = XmlNamespace + ResourceStrings2.DecodeString(1197135239);
    public static readonly System.Xml.Linq.XName XmlName113 = XmlNamespace + ResourceStrings2.DecodeString(1197249883);
    public static readonly System.Xml.Linq.XName XmlName114 = XmlNamespace + ResourceStrings2.DecodeString(1197135250);
    public static readonly System.Xml.Linq.XName XmlName115 = XmlNamespace + ResourceStrings2.DecodeString(1197135331);
    public static readonly System.Xml.Linq.XName XmlName116 = XmlNamespace + ResourceStrings2.DecodeString(1197244330);
    public static readonly System.Xml.Linq.XName XmlName117 = XmlNamespace + ResourceStrings2.DecodeString(1197135356);
    public static readonly System.Xml.Linq.XName XmlName118 = XmlNamespace + ResourceStrings2.DecodeString(1197135309);
    public static readonly System.Xml.Linq.XName XmlName119 = XmlNamespace + ResourceStrings2.DecodeString(1197139486);
    public static readonly System.Xml.Linq.XName XmlName120 = XmlNamespace + ResourceStrings2.DecodeString(1197135313);
    public static readonly System.Xml.Linq.XName XmlName121 = XmlNamespace + ResourceStrings2.DecodeString(1197135150);
    public static readonly System.Xml.Linq.XName XmlName122 = XmlNamespace + ResourceStrings2.DecodeString(1197251327);
    public static readonly System.Xml.Linq.XName XmlName123 = XmlNamespace + ResourceStrings2.DecodeString(1197245306);
    public static readonly System.Xml.Linq.XName XmlName124 = XmlNamespace + ResourceStrings2.DecodeString(1197251268);
    public static readonly System.Xml.Linq.XName XmlName125 = XmlNamespace + ResourceStrings2.DecodeString(1197141563);
    public static readonly System.Xml.Linq.XName XmlName126 = XmlNamespace + ResourceStrings2.DecodeString(1197135167);
    public static readonly System.Xml.Linq.XName XmlName127 = XmlNamespace + ResourceStrings2.DecodeString(1197135117);
    public static readonly System.Xml.Linq.XName XmlName128 = XmlNamespace + ResourceStrings2.DecodeString(1197135131);
    public static readonly System.Xml.Linq.XName XmlName129 = XmlNamespace + ResourceStrings2.DecodeString(1197135126);
    public static readonly System.Xml.Linq.XName XmlName130 = XmlNamespace + ResourceStrings2.DecodeString(1197135213);
    public static readonly System.Xml.Linq.XName XmlName131 = XmlNamespace + ResourceStrings2.DecodeString(1197135230);
    public static readonly System.Xml.Linq.XName XmlName132 = XmlNamespace + ResourceStrings2.DecodeString(1197135182);
    /// <summary>
    /// Since the fields are readonly and XName is immutable, a value read once stays valid for the
    /// life of the process and may be cached by callers without going stale.
    /// </summary>
    public static readonly System.Xml.Linq.XName XmlName133 = XmlNamespace + ResourceStrings2.DecodeString(1197135173);
    public static readonly System.Xml.Linq.XName XmlName134 = XmlNamespace + ResourceStrings2.DecodeString(1197135191);
    public static readonly System.Xml.Linq.XName XmlName135 = XmlNamespace + ResourceStrings2.DecodeString(1197136570);
    public static readonly System.Xml.Linq.XName XmlName136 = XmlNamespace + ResourceStrings2.DecodeString(1197322404);
    public static readonly System.Xml.Linq.XName XmlName137 = XmlNamespace + ResourceStrings2.DecodeString(1197136520);
    public static readonly System.Xml.Linq.XName XmlName138 = XmlNamespace + ResourceStrings2.DecodeString(1197136518);
    public static readonly System.Xml.Linq.XName XmlName139 = XmlNamespace + ResourceStrings2.DecodeString(1197236979);
    public static readonly System.Xml.Linq.XName XmlName140 = XmlNamespace + ResourceStrings2.DecodeString(1197136530);
    public static readonly System.Xml.Linq.XName XmlName141 = XmlNamespace + ResourceStrings2.DecodeString(1197136616);
    public static readonly System.Xml.Linq.XName XmlName142 = XmlNamespace + ResourceStrings2.DecodeString(1197136614);
    public static readonly System.Xml.Linq.XName XmlName143 = XmlNamespace + ResourceStrings2.DecodeString(1197141523);
    public static readonly System.Xml.Linq.XName XmlName144 = XmlNamespace + ResourceStrings2.DecodeString(1197136626);
    public static readonly System.Xml.Linq.XName XmlName145 = XmlNamespace + ResourceStrings2.DecodeString(1197136578);
    public static readonly System.Xml.Linq.XName XmlName146 = XmlNamespace + ResourceStrings2.DecodeString(1197136592);
    public static readonly System.Xml.Linq.XName XmlName147 = XmlNamespace + ResourceStrings2.DecodeString(1197136421);
    public static readonly System.Xml.Linq.XName XmlName148 = XmlNamespace + ResourceStrings2.DecodeString(1197136438);
    public static readonly System.Xml.Linq.XName XmlName149 = XmlNamespace + ResourceStrings2.DecodeString(1197136390);
    public static readonly System.Xml.Linq.XName XmlName150 = XmlNamespace + ResourceStrings2.DecodeString(1197141518);
    public static readonly System.Xml.Linq.XName XmlName151 = XmlNamespace + ResourceStrings2.DecodeString(1197136404);
    public static readonly System.Xml.Linq.XName XmlName152 = XmlNamespace + ResourceStrings2.DecodeString(1197136484);
    public static readonly System.Xml.Linq.XName XmlName153 = XmlNamespace + ResourceStrings2.DecodeString(1197136496);
    public static readonly System.Xml.Linq.XName XmlName154 = XmlNamespace + ResourceStrings2.DecodeString(1197136461);
    public static readonly System.Xml.Linq.XName XmlName155 = XmlNamespace + ResourceStrings2.DecodeString(1197333521);
    public static readonly System.Xml.Linq.XName XmlName156 = XmlNamespace + ResourceStrings2.DecodeString(1197136467);
    public static readonly System.Xml.Linq.XName XmlName157 = XmlNamespace + ResourceStrings2.DecodeString(1197136815);
    public static readonly System.Xml.Linq.XName XmlName158 = XmlNamespace + ResourceStrings2.DecodeString(1197136824);
    public static readonly System.Xml.Linq.XName XmlName159 = XmlNamespace + ResourceStrings2.DecodeString(1197251525);
    public static readonly System.Xml.Linq.XName XmlName160 = XmlNamespace + ResourceStrings2.DecodeString(1197136783);
    public static readonly System.Xml.Linq.XName XmlName161 = XmlNamespace + ResourceStrings2.DecodeString(1197251454);
    public static readonly System.Xml.Linq.XName XmlName162 = XmlNamespace + ResourceStrings2.DecodeString(1197136795);
    /// <summary>
    /// The first read of any single field still pays for all 199 DecodeString calls, because the
    /// whole initializer runs at once; after that every read is a plain field load with no
    /// decoding.
    /// </summary>
    public static readonly System.Xml.Linq.XName XmlName163 = XmlNamespace + ResourceStrings2.DecodeString(1197136791);
    public static readonly System.Xml.Linq.XName XmlName164 = XmlNamespace + ResourceStrings2.DecodeString(1197136864);
    public static readonly System.Xml.Linq.XName XmlName165 = XmlNamespace + ResourceStrings2.DecodeString(1197136880);
    public static readonly System.Xml.Linq.XName XmlName166 = XmlNamespace + ResourceStrings2.DecodeString(1197136845);
    public static readonly System.Xml.Linq.XName XmlName167 = XmlNamespace + ResourceStrings2.DecodeString(1197136862);
    public static readonly System.Xml.Linq.XName XmlName168 = XmlNamespace + ResourceStrings2.DecodeString(1197347882);
    public static readonly System.Xml.Linq.XName XmlName169 = XmlNamespace + ResourceStrings2.DecodeString(1197136682);
    public static readonly System.Xml.Linq.XName XmlName170 = XmlNamespace + ResourceStrings2.DecodeString(1197136678);
    public static readonly System.Xml.Linq.XName XmlName171 = XmlNamespace + ResourceStrings2.DecodeString(1197225151);
    public static readonly System.Xml.Linq.XName XmlName172 = XmlNamespace + ResourceStrings2.DecodeString(1197136689);
    public static readonly System.Xml.Linq.XName XmlName173 = XmlNamespace + ResourceStrings2.DecodeString(1197136642);
    public static readonly System.Xml.Linq.XName XmlName174 = XmlNamespace + ResourceStrings2.DecodeString(1197136665);
    public static readonly System.Xml.Linq.XName XmlName175 = XmlNamespace + ResourceStrings2.DecodeString(1197136663);
    public static readonly System.Xml.Linq.XName XmlName176 = XmlNamespace + ResourceStrings2.DecodeString(1197421171);
    public static readonly System.Xml.Linq.XName XmlName177 = XmlNamespace + ResourceStrings2.DecodeString(1197136736);
    public static readonly System.Xml.Linq.XName XmlName178 = XmlNamespace + ResourceStrings2.DecodeString(1197136764);
    public static readonly System.Xml.Linq.XName XmlName179 = XmlNamespace + ResourceStrings2.DecodeString(1197136713);
    public static readonly System.Xml.Linq.XName XmlName180 = XmlNamespace + ResourceStrings2.DecodeString(1197136734);
    public static readonly System.Xml.Linq.XName XmlName181 = XmlNamespace + ResourceStrings2.DecodeString(1197136042);
    public static readonly System.Xml.Linq.XName XmlName182 = XmlNamespace + ResourceStrings2.DecodeString(1197226880);
    public static readonly System.Xml.Linq.XName XmlName183 = XmlNamespace + ResourceStrings2.DecodeString(1197136038);
    public static readonly System.Xml.Linq.XName XmlName184 = XmlNamespace + ResourceStrings2.DecodeString(1197136048);
    public static readonly System.Xml.Linq.XName XmlName185 = XmlNamespace + ResourceStrings2.DecodeString(1197136009);
    public static readonly System.Xml.Linq.XName XmlName186 = XmlNamespace + ResourceStrings2.DecodeString(1197236675);
    public static readonly System.Xml.Linq.XName XmlName187 = XmlNamespace + ResourceStrings2.DecodeString(1197143504);
    public static readonly System.Xml.Linq.XName XmlName188 = XmlNamespace + ResourceStrings2.DecodeString(1197250605);
    public static readonly System.Xml.Linq.XName XmlName189 = XmlNamespace + ResourceStrings2.DecodeString(1197136005);
    public static readonly System.Xml.Linq.XName XmlName190 = XmlNamespace + ResourceStrings2.DecodeString(1197136016);
    public static readonly System.Xml.Linq.XName XmlName191 = XmlNamespace + ResourceStrings2.DecodeString(1197438906);
    public static readonly System.Xml.Linq.XName XmlName192 = XmlNamespace + ResourceStrings2.DecodeString(1197136099);
    public static readonly System.Xml.Linq.XName XmlName193 = XmlNamespace + ResourceStrings2.DecodeString(1197136127);
    public static readonly System.Xml.Linq.XName XmlName194 = XmlNamespace + ResourceStrings2.DecodeString(1197136072);
    public static readonly System.Xml.Linq.XName XmlName195 = XmlNamespace + ResourceStrings2.DecodeString(1197136068);
    public static readonly System.Xml.Linq.XName XmlName196 = XmlNamespace + ResourceStrings2.DecodeString(1197136080);
    public static readonly System.Xml.Linq.XName XmlName197 = XmlNamespace + ResourceStrings2.DecodeString(1197250578);
    /// <summary>
    /// Last field assigned; the class counts as initialized only after this line, so any failure in
    /// the decoding above surfaces before a caller receives any of these values.
    /// </summary>
    public static readonly System.Xml.Linq.XName XmlName198 = XmlNamespace + ResourceStrings2.DecodeString(1197238156);
}
