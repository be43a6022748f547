/*
 * Builds one XML namespace and 84 qualified names in it, PrimaryName01 to PrimaryName84, from
 * resource strings for LINQ to XML element and attribute matching. The type initializer computes
 * all of them together the first time any field is read. Each name is the namespace joined to a
 * local name with the XNamespace + string operator.
 */
using System.Xml.Linq;

/// <summary>
/// Contains XLinq namespaces and names
/// </summary>
internal static class PrimaryNames
{
    #region Public Fields

    /// <summary>
    /// Must stay the first field. Static fields initialize in textual order, so any name declared
    /// above it would be built from a namespace that is still null.
    /// </summary>
    public static XNamespace PrimaryNamespace = StringResources.GetString(-1953190922);
    /// <summary>
    /// XName objects are atomized, so this field is the same instance that XName.Get or the +
    /// operator returns for the same namespace and local name anywhere else, and == on names
    /// compares references.
    /// </summary>
    public static XName PrimaryName01 = PrimaryNamespace + StringResources.GetString(-1953188860);
    public static XName PrimaryName02 = PrimaryNamespace + StringResources.GetString(-1953188810);
    public static XName PrimaryName03 = PrimaryNamespace + StringResources.GetString(-1953188773);
    /// <summary>
    /// Matching with these names is namespace-sensitive: an element with the same local name but no
    /// namespace, or another namespace, is not equal to this XName.
    /// </summary>
    public static XName PrimaryName04 = PrimaryNamespace + StringResources.GetString(-1953188791);
    public static XName PrimaryName05 = PrimaryNamespace + StringResources.GetString(-1953188751);
    public static XName PrimaryName06 = PrimaryNamespace + StringResources.GetString(-1953188761);
    public static XName PrimaryName07 = PrimaryNamespace + StringResources.GetString(-1953188724);
    public static XName PrimaryName08 = PrimaryNamespace + StringResources.GetString(-1953188685);
    public static XName PrimaryName09 = PrimaryNamespace + StringResources.GetString(-1953188690);
    /// <summary>
    /// Uses the same resource id as one entry of the inline element set in NodeWriterBase. The two
    /// are still separate objects: an XName here and a plain string there.
    /// </summary>
    public static XName PrimaryName10 = PrimaryNamespace + StringResources.GetString(-1953173757);
    public static XName PrimaryName11 = PrimaryNamespace + StringResources.GetString(-1953188643);
    public static XName PrimaryName12 = PrimaryNamespace + StringResources.GetString(-1953188664);
    public static XName PrimaryName13 = PrimaryNamespace + StringResources.GetString(-1953188615);
    public static XName PrimaryName14 = PrimaryNamespace + StringResources.GetString(-1953188620);
    public static XName PrimaryName15 = PrimaryNamespace + StringResources.GetString(-1953188638);
    public static XName PrimaryName16 = PrimaryNamespace + StringResources.GetString(-1953188577);
    public static XName PrimaryName17 = PrimaryNamespace + StringResources.GetString(-1953188596);
    /// <summary>
    /// If two resource ids returned the same text, the two fields would hold one and the same XName
    /// instance and could not be told apart.
    /// </summary>
    public static XName PrimaryName18 = PrimaryNamespace + StringResources.GetString(-1953188545);
    public static XName PrimaryName19 = PrimaryNamespace + StringResources.GetString(-1953188561);
    public static XName PrimaryName20 = PrimaryNamespace + StringResources.GetString(-1953188516);
    public static XName PrimaryName21 = PrimaryNamespace + StringResources.GetString(-1953188533);
    public static XName PrimaryName22 = PrimaryNamespace + StringResources.GetString(-1953188487);
    public static XName PrimaryName23 = PrimaryNamespace + StringResources.GetString(-1953188499);
    public static XName PrimaryName24 = PrimaryNamespace + StringResources.GetString(-1953188449);
    public static XName PrimaryName25 = PrimaryNamespace + StringResources.GetString(-1953188477);
    public static XName PrimaryName26 = PrimaryNamespace + StringResources.GetString(-1953188427);
    public static XName PrimaryName27 = PrimaryNamespace + StringResources.GetString(-1953188390);
    /// <summary>
    /// The fields are not readonly. Assigning a new value to one replaces only that field, and
    /// assigning PrimaryNamespace later leaves every name already built in the old namespace.
    /// </summary>
    public static XName PrimaryName28 = PrimaryNamespace + StringResources.GetString(-1953188406);
    public static XName PrimaryName29 = PrimaryNamespace + StringResources.GetString(-1953188353);
    public static XName PrimaryName30 = PrimaryNamespace + StringResources.GetString(-1953188383);
    public static XName PrimaryName31 = PrimaryNamespace + StringResources.GetString(-1953188321);
    public static XName PrimaryName32 = PrimaryNamespace + StringResources.GetString(-1953188345);
    public static XName PrimaryName33 = PrimaryNamespace + StringResources.GetString(-1953188301);
    public static XName PrimaryName34 = PrimaryNamespace + StringResources.GetString(-1953188317);
    public static XName PrimaryName35 = PrimaryNamespace + StringResources.GetString(-1953188267);
    public static XName PrimaryName36 = PrimaryNamespace + StringResources.GetString(-1953178670);
    public static XName PrimaryName37 = PrimaryNamespace + StringResources.GetString(-1953188284);
    /// <summary>
    /// If any GetString call throws, the type initializer fails, and every later access to any
    /// field of this class throws TypeInitializationException.
    /// </summary>
    public static XName PrimaryName38 = PrimaryNamespace + StringResources.GetString(-1953188236);
    public static XName PrimaryName39 = PrimaryNamespace + StringResources.GetString(-1953225766);
    public static XName PrimaryName40 = PrimaryNamespace + StringResources.GetString(-1953188254);
    public static XName PrimaryName41 = PrimaryNamespace + StringResources.GetString(-1953192512);
    public static XName PrimaryName42 = PrimaryNamespace + StringResources.GetString(-1953188208);
    public static XName PrimaryName43 = PrimaryNamespace + StringResources.GetString(-1953188224);
    public static XName PrimaryName44 = PrimaryNamespace + StringResources.GetString(-1953188164);
    public static XName PrimaryName45 = PrimaryNamespace + StringResources.GetString(-1953188184);
    public static XName PrimaryName46 = PrimaryNamespace + StringResources.GetString(-1953188188);
    public static XName PrimaryName47 = PrimaryNamespace + StringResources.GetString(-1953188130);
    /// <summary>
    /// The runtime runs the initializer once per application domain even when several threads touch
    /// the class first, so all 84 names are built exactly once.
    /// </summary>
    public static XName PrimaryName48 = PrimaryNamespace + StringResources.GetString(-1953175434);
    public static XName PrimaryName49 = PrimaryNamespace + StringResources.GetString(-1953188146);
    public static XName PrimaryName50 = PrimaryNamespace + StringResources.GetString(-1953188097);
    public static XName PrimaryName51 = PrimaryNamespace + StringResources.GetString(-1953188120);
    public static XName PrimaryName52 = PrimaryNamespace + StringResources.GetString(-1953188070);
    public static XName PrimaryName53 = PrimaryNamespace + StringResources.GetString(-1953188087);
    public static XName PrimaryName54 = PrimaryNamespace + StringResources.GetString(-1953188093);
    public static XName PrimaryName55 = PrimaryNamespace + StringResources.GetString(-1953188047);
    public static XName PrimaryName56 = PrimaryNamespace + StringResources.GetString(-1953188063);
    public static XName PrimaryName57 = PrimaryNamespace + StringResources.GetString(-1953188006);
    /// <summary>
    /// A new name can be added anywhere below PrimaryNamespace. Its position among the names does
    /// not matter, because none of them depends on another.
    /// </summary>
    public static XName PrimaryName58 = PrimaryNamespace + StringResources.GetString(-1953188021);
    public static XName PrimaryName59 = PrimaryNamespace + StringResources.GetString(-1953187970);
    public static XName PrimaryName60 = PrimaryNamespace + StringResources.GetString(-1953207187);
    public static XName PrimaryName61 = PrimaryNamespace + StringResources.GetString(-1953187990);
    public static XName PrimaryName62 = PrimaryNamespace + StringResources.GetString(-1953187942);
    public static XName PrimaryName63 = PrimaryNamespace + StringResources.GetString(-1953187953);
    public static XName PrimaryName64 = PrimaryNamespace + StringResources.GetString(-1953187911);
    public static XName PrimaryName65 = PrimaryNamespace + StringResources.GetString(-1953175453);
    public static XName PrimaryName66 = PrimaryNamespace + StringResources.GetString(-1953187923);
    public static XName PrimaryName67 = PrimaryNamespace + StringResources.GetString(-1953187879);
    /// <summary>
    /// Each initializer calls GetString during type initialization, so the text these names carry
    /// is fixed from then on, whatever later GetString calls return.
    /// </summary>
    public static XName PrimaryName68 = PrimaryNamespace + StringResources.GetString(-1953187891);
    public static XName PrimaryName69 = PrimaryNamespace + StringResources.GetString(-1953187841);
    public static XName PrimaryName70 = PrimaryNamespace + StringResources.GetString(-1953187869);
    public static XName PrimaryName71 = PrimaryNamespace + StringResources.GetString(-1953189867);
    public static XName PrimaryName72 = PrimaryNamespace + StringResources.GetString(-1953189925);
    public static XName PrimaryName73 = PrimaryNamespace + StringResources.GetString(-1953189874);
    public static XName PrimaryName74 = PrimaryNamespace + StringResources.GetString(-1953189832);
    public static XName PrimaryName75 = PrimaryNamespace + StringResources.GetString(-1953189842);
    public static XName PrimaryName76 = PrimaryNamespace + StringResources.GetString(-1953189801);
    public static XName PrimaryName77 = PrimaryNamespace + StringResources.GetString(-1953189776);
    public static XName PrimaryName78 = PrimaryNamespace + StringResources.GetString(-1953189790);
    public static XName PrimaryName79 = PrimaryNamespace + StringResources.GetString(-1953189752);
    public static XName PrimaryName80 = PrimaryNamespace + StringResources.GetString(-1953206025);
    public static XName PrimaryName81 = PrimaryNamespace + StringResources.GetString(-1953189711);
    public static XName PrimaryName82 = PrimaryNamespace + StringResources.GetString(-1953189717);
    public static XName PrimaryName83 = PrimaryNamespace + StringResources.GetString(-1953189669);
    /// <summary>
    /// The two-digit suffixes run from 01 to 84 without gaps.
    /// </summary>
    public static XName PrimaryName84 = PrimaryNamespace + StringResources.GetString(-1953205907);

    #endregion Public Fields
}
