/*
 * Holds a fixed table of XML names that share one namespace, all built from strings returned by
 * ResourceStrings2.DecodeString. The whole table is built in one pass when the runtime initializes
 * the type. The namespace field is built first, then each XName joins a decoded local name to it.
 * Because XNamespace and XName instances are atomized, any other code that builds the same
 * expanded name gets the same object, so these fields can be compared by reference. The fields are
 * readonly, so the set stays fixed for the life of the process.
 */
using System.Xml.Linq;

internal static class SecondaryXmlNames2
{
    /// <summary>
    /// The cast goes through the string-to-XNamespace conversion, which returns the atomized
    /// namespace for that URI. This line must stay first, since every later initializer reads it
    /// and fields initialize top to bottom.
    /// </summary>
    public static readonly XNamespace SecondaryNamespace = (XNamespace)ResourceStrings2.DecodeString(1197246213);
    /// <summary>
    /// The + operator calls the namespace's GetName. The decoded local name must be a valid XML
    /// NCName; an empty or malformed one throws ArgumentException while the type initializes.
    /// </summary>
    public static readonly XName SecondaryName01 = SecondaryNamespace + ResourceStrings2.DecodeString(1197246276);
    public static readonly XName SecondaryName02 = SecondaryNamespace + ResourceStrings2.DecodeString(1197246290);
    public static readonly XName SecondaryName03 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245615);
    public static readonly XName SecondaryName04 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245605);
    public static readonly XName SecondaryName05 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245623);
    public static readonly XName SecondaryName06 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245569);
    public static readonly XName SecondaryName07 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245598);
    /// <summary>
    /// The numeric argument is the only input to decoding, so changing it silently changes which
    /// element or attribute this field matches, with no compile-time check.
    /// </summary>
    public static readonly XName SecondaryName08 = SecondaryNamespace + ResourceStrings2.DecodeString(1197252313);
    public static readonly XName SecondaryName09 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245666);
    public static readonly XName SecondaryName10 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245695);
    public static readonly XName SecondaryName11 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245643);
    public static readonly XName SecondaryName12 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245636);
    public static readonly XName SecondaryName13 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245649);
    /// <summary>
    /// New fields can go anywhere below the namespace line, since the namespace is their only
    /// dependency.
    /// </summary>
    public static readonly XName SecondaryName14 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245475);
    public static readonly XName SecondaryName15 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245491);
    public static readonly XName SecondaryName16 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245452);
    public static readonly XName SecondaryName17 = SecondaryNamespace + ResourceStrings2.DecodeString(1197249009);
    public static readonly XName SecondaryName18 = SecondaryNamespace + ResourceStrings2.DecodeString(1197248975);
    public static readonly XName SecondaryName19 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245468);
    public static readonly XName SecondaryName20 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245548);
    /// <summary>
    /// Comparing an element's Name to a bare string such as "x" converts the string to an XName
    /// with no namespace, so it never equals these namespaced fields. Compare against the fields
    /// instead, or use the "{namespace}local" form.
    /// </summary>
    public static readonly XName SecondaryName21 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245563);
    public static readonly XName SecondaryName22 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245553);
    public static readonly XName SecondaryName23 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245508);
    public static readonly XName SecondaryName24 = SecondaryNamespace + ResourceStrings2.DecodeString(1197250191);
    public static readonly XName SecondaryName25 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245523);
    public static readonly XName SecondaryName26 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245856);
    public static readonly XName SecondaryName27 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245874);
    public static readonly XName SecondaryName28 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245827);
    public static readonly XName SecondaryName29 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245848);
    public static readonly XName SecondaryName30 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245928);
    public static readonly XName SecondaryName31 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245945);
    public static readonly XName SecondaryName32 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245897);
    /// <summary>
    /// ToString on these names gives the expanded "{namespace}local" form. LocalName and
    /// NamespaceName return the two parts separately when only one is needed.
    /// </summary>
    public static readonly XName SecondaryName33 = SecondaryNamespace + ResourceStrings2.DecodeString(1197344121);
    public static readonly XName SecondaryName34 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245912);
    public static readonly XName SecondaryName35 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245741);
    public static readonly XName SecondaryName36 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245758);
    /// <summary>
    /// Element and Attribute lookups with these names match on both namespace and local name, so a
    /// document that uses the same local name in another namespace returns nothing.
    /// </summary>
    public static readonly XName SecondaryName37 = SecondaryNamespace + ResourceStrings2.DecodeString(1197378304);
    public static readonly XName SecondaryName38 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245706);
    public static readonly XName SecondaryName39 = SecondaryNamespace + ResourceStrings2.DecodeString(1197251194);
    public static readonly XName SecondaryName40 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245702);
    public static readonly XName SecondaryName41 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245802);
    public static readonly XName SecondaryName42 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245793);
    public static readonly XName SecondaryName43 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245811);
    public static readonly XName SecondaryName44 = SecondaryNamespace + ResourceStrings2.DecodeString(1197251517);
    public static readonly XName SecondaryName45 = SecondaryNamespace + ResourceStrings2.DecodeString(1197244513);
    public static readonly XName SecondaryName46 = SecondaryNamespace + ResourceStrings2.DecodeString(1197251538);
    public static readonly XName SecondaryName47 = SecondaryNamespace + ResourceStrings2.DecodeString(1197251454);
    /// <summary>
    /// If any one DecodeString call throws, the whole initializer fails. Every later access to any
    /// field, even SecondaryName01, then raises TypeInitializationException.
    /// </summary>
    public static readonly XName SecondaryName48 = SecondaryNamespace + ResourceStrings2.DecodeString(1197347882);
    public static readonly XName SecondaryName49 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245762);
    public static readonly XName SecondaryName50 = SecondaryNamespace + ResourceStrings2.DecodeString(1197245778);
    public static readonly XName SecondaryName51 = SecondaryNamespace + ResourceStrings2.DecodeString(1197247149);
    /// <summary>
    /// The runtime runs the static initializer once, even when several threads touch the class
    /// first, so every thread reads the same fully built instances.
    /// </summary>
    public static readonly XName SecondaryName52 = SecondaryNamespace + ResourceStrings2.DecodeString(1197407017);
    public static readonly XName SecondaryName53 = SecondaryNamespace + ResourceStrings2.DecodeString(1197246059);
    public static readonly XName SecondaryName54 = SecondaryNamespace + ResourceStrings2.DecodeString(1197247164);
    public static readonly XName SecondaryName55 = SecondaryNamespace + ResourceStrings2.DecodeString(1197247105);
    public static readonly XName SecondaryName56 = SecondaryNamespace + ResourceStrings2.DecodeString(1197247124);
    public static readonly XName SecondaryName57 = SecondaryNamespace + ResourceStrings2.DecodeString(1197246375);
    public static readonly XName SecondaryName58 = SecondaryNamespace + ResourceStrings2.DecodeString(1197247226);
    /// <summary>
    /// The class has no explicit static constructor, so the runtime may run these initializers,
    /// including every decode call, at any point before the first field access rather than exactly
    /// at it.
    /// </summary>
    public static readonly XName SecondaryName59 = SecondaryNamespace + ResourceStrings2.DecodeString(1197247223);
}
