/*
 * Defines one XML namespace and fifty-nine names inside it, each decoded from ResourceStrings2
 * once during type initialization. Callers pass these XName values straight to LINQ to XML queries
 * and constructors. XName instances are atomized, so a lookup such as
 * Element(MarkupNames.XmlName17) matches on the namespace plus local name pair. Two of the names
 * reuse decode ids that ManifestNames also uses, which gives the same local name under this
 * namespace.
 */
using System.Xml.Linq;

/// <summary>
/// These static fields are not readonly, unlike those in the other two name classes, so any code
/// can reassign them. A query matches whatever value a field holds at the moment the query runs.
/// </summary>
internal static class MarkupNames
{
  /// <summary>
  /// Initializers run top to bottom, so Namespace must stay first. Each name below captures the
  /// namespace at initialization, so assigning a new Namespace later leaves every existing name in
  /// the old namespace.
  /// </summary>
  public static XNamespace Namespace = (XNamespace) ResourceStrings2.DecodeString(1197246213 /*0x48C2F745*/);
  /// <summary>
  /// The + operator calls GetName on the namespace with the decoded local name and returns the
  /// single shared XName for that pair. An empty or otherwise invalid local name makes the
  /// initializer throw, and the class stays unusable after that failed initialization.
  /// </summary>
  public static XName XmlName17 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197246276 /*0x48C2F784*/);
  public static XName XmlName18 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197246290 /*0x48C2F792*/);
  public static XName XmlName19 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245615 /*0x48C2F52F*/);
  public static XName XmlName20 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245605 /*0x48C2F525*/);
  public static XName XmlName21 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245623 /*0x48C2F537*/);
  public static XName XmlName22 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245569 /*0x48C2F501*/);
  public static XName XmlName23 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245598 /*0x48C2F51E*/);
  public static XName XmlName24 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197252313 /*0x48C2E119*/);
  public static XName XmlName25 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245666 /*0x48C2F562*/);
  public static XName XmlName26 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245695 /*0x48C2F57F*/);
  public static XName XmlName27 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245643 /*0x48C2F54B*/);
  public static XName XmlName28 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245636 /*0x48C2F544*/);
  public static XName XmlName29 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245649 /*0x48C2F551*/);
  public static XName XmlName30 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245475 /*0x48C2F4A3*/);
  public static XName XmlName31 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245491 /*0x48C2F4B3*/);
  public static XName XmlName32 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245452 /*0x48C2F48C*/);
  public static XName XmlName33 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197249009 /*0x48C280B1*/);
  public static XName XmlName34 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197248975 /*0x48C2808F*/);
  public static XName XmlName35 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245468 /*0x48C2F49C*/);
  public static XName XmlName36 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245548 /*0x48C2F4EC*/);
  public static XName XmlName37 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245563 /*0x48C2F4FB*/);
  public static XName XmlName38 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245553 /*0x48C2F4F1*/);
  public static XName XmlName39 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245508 /*0x48C2F4C4*/);
  public static XName XmlName40 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197250191 /*0x48C2B48F*/);
  public static XName XmlName41 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245523 /*0x48C2F4D3*/);
  public static XName XmlName42 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245856 /*0x48C2F620*/);
  public static XName XmlName43 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245874 /*0x48C2F632*/);
  public static XName XmlName44 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245827 /*0x48C2F603*/);
  public static XName XmlName45 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245848 /*0x48C2F618*/);
  public static XName XmlName46 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245928 /*0x48C2F668*/);
  public static XName XmlName47 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245945 /*0x48C2F679*/);
  public static XName XmlName48 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245897 /*0x48C2F64D*/);
  public static XName XmlName49 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197344121 /*0x48DAA5D5*/);
  public static XName XmlName50 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245912 /*0x48C2F658*/);
  public static XName XmlName51 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245741 /*0x48C2F5AD*/);
  public static XName XmlName52 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245758 /*0x48C2F5BE*/);
  public static XName XmlName53 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197378304 /*0x48DE01C0*/);
  public static XName XmlName54 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245706 /*0x48C2F58A*/);
  public static XName XmlName55 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197251194 /*0x48C2C87A*/);
  public static XName XmlName56 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245702 /*0x48C2F586*/);
  public static XName XmlName57 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245802 /*0x48C2F5EA*/);
  public static XName XmlName58 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245793 /*0x48C2F5E1*/);
  public static XName XmlName59 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245811 /*0x48C2F5F3*/);
  public static XName XmlName60 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197251517 /*0x48C2C9BD*/);
  public static XName XmlName61 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197244513 /*0x48C2F161*/);
  public static XName XmlName62 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197251538 /*0x48C2C9D2*/);
  /// <summary>
  /// Decoded from the same id as ManifestNames.XmlName12, so it has the same local name but lives
  /// in MarkupNames.Namespace. The two XName values are equal only if both namespaces decode to the
  /// same URI.
  /// </summary>
  public static XName XmlName63 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197251454 /*0x48C2C95E*/);
  /// <summary>
  /// Likewise shares its id, and so its local name, with ManifestNames.XmlName13.
  /// </summary>
  public static XName XmlName64 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197347882 /*0x48DB431A*/);
  public static XName XmlName65 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245762 /*0x48C2F5C2*/);
  public static XName XmlName66 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197245778 /*0x48C2F5D2*/);
  public static XName XmlName67 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197247149 /*0x48C2F8ED*/);
  public static XName XmlName68 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197407017 /*0x48DF3BA9*/);
  public static XName XmlName69 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197246059 /*0x48C2F6EB*/);
  public static XName XmlName70 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197247164 /*0x48C2F8FC*/);
  public static XName XmlName71 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197247105 /*0x48C2F8C1*/);
  public static XName XmlName72 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197247124 /*0x48C2F8D4*/);
  public static XName XmlName73 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197246375 /*0x48C2F827*/);
  public static XName XmlName74 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197247226 /*0x48C2F93A*/);
  /// <summary>
  /// In XML, unprefixed attributes belong to no namespace. A name from this class used with
  /// Attribute() therefore only finds attributes whose prefix is bound to this namespace. Elements
  /// with the same local name in another namespace are not matched either.
  /// </summary>
  public static XName XmlName75 = MarkupNames.Namespace + ResourceStrings2.DecodeString(1197247223 /*0x48C2F937*/);
}
