/// <summary>
/// Defines the qualified XML element names used elsewhere: one namespace and 85 names,
/// ElementName01 to ElementName85. Each name combines that namespace with a local name read from
/// the resource strings. All fields are built once, during type initialization, before any of them
/// is first read.
/// </summary>
internal static class XmlElementNames
{
    /// <summary>
    /// Static field initializers run in textual order, so this namespace must stay above every name
    /// that uses it. If it were moved lower, those names would be built from a null namespace.
    /// </summary>
    public static readonly System.Xml.Linq.XNamespace ElementNamespace = (System.Xml.Linq.XNamespace)ResourceStrings.GetString(1626296102);

    /// <summary>
    /// XName values are atomized: the same namespace and local name always yield the same instance.
    /// These fields can therefore be compared by reference with names taken from a parsed document.
    /// </summary>
    public static readonly System.Xml.Linq.XName ElementName01 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626296088);

    public static readonly System.Xml.Linq.XName ElementName02 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626296294);

    public static readonly System.Xml.Linq.XName ElementName03 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626296307);

    public static readonly System.Xml.Linq.XName ElementName04 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626296261);

    public static readonly System.Xml.Linq.XName ElementName05 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626296237);

    public static readonly System.Xml.Linq.XName ElementName06 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626296247);

    public static readonly System.Xml.Linq.XName ElementName07 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626296192);

    public static readonly System.Xml.Linq.XName ElementName08 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626246078);

    public static readonly System.Xml.Linq.XName ElementName09 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294379);

    public static readonly System.Xml.Linq.XName ElementName10 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294398);

    /// <summary>
    /// Every local name comes from ResourceStrings during type initialization. If any single lookup
    /// throws, the type initializer fails, and every field of this class becomes unusable through
    /// TypeInitializationException.
    /// </summary>
    public static readonly System.Xml.Linq.XName ElementName11 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294385);

    public static readonly System.Xml.Linq.XName ElementName12 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294340);

    public static readonly System.Xml.Linq.XName ElementName13 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294357);

    public static readonly System.Xml.Linq.XName ElementName14 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294312);

    public static readonly System.Xml.Linq.XName ElementName15 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294330);

    public static readonly System.Xml.Linq.XName ElementName16 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294287);

    public static readonly System.Xml.Linq.XName ElementName17 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294272);

    public static readonly System.Xml.Linq.XName ElementName18 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294511);

    public static readonly System.Xml.Linq.XName ElementName19 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294527);

    public static readonly System.Xml.Linq.XName ElementName20 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294512);

    /// <summary>
    /// The numbers in these field names only order the fields and carry no meaning in the XML.
    /// </summary>
    public static readonly System.Xml.Linq.XName ElementName21 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626212181);

    public static readonly System.Xml.Linq.XName ElementName22 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294467);

    public static readonly System.Xml.Linq.XName ElementName23 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294447);

    public static readonly System.Xml.Linq.XName ElementName24 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294461);

    public static readonly System.Xml.Linq.XName ElementName25 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294409);

    public static readonly System.Xml.Linq.XName ElementName26 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294423);

    public static readonly System.Xml.Linq.XName ElementName27 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294624);

    public static readonly System.Xml.Linq.XName ElementName28 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294640);

    public static readonly System.Xml.Linq.XName ElementName29 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294621);

    public static readonly System.Xml.Linq.XName ElementName30 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294571);

    public static readonly System.Xml.Linq.XName ElementName31 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294589);

    public static readonly System.Xml.Linq.XName ElementName32 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294533);

    public static readonly System.Xml.Linq.XName ElementName33 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294553);

    public static readonly System.Xml.Linq.XName ElementName34 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294761);

    public static readonly System.Xml.Linq.XName ElementName35 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294775);

    public static readonly System.Xml.Linq.XName ElementName36 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626291439);

    public static readonly System.Xml.Linq.XName ElementName37 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294726);

    public static readonly System.Xml.Linq.XName ElementName38 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294742);

    public static readonly System.Xml.Linq.XName ElementName39 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626229912);

    public static readonly System.Xml.Linq.XName ElementName40 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294696);

    /// <summary>
    /// XName is immutable, and readonly prevents reassigning the fields, so every caller shares the
    /// same name objects.
    /// </summary>
    public static readonly System.Xml.Linq.XName ElementName41 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626244335);

    public static readonly System.Xml.Linq.XName ElementName42 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294714);

    public static readonly System.Xml.Linq.XName ElementName43 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294666);

    public static readonly System.Xml.Linq.XName ElementName44 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294686);

    public static readonly System.Xml.Linq.XName ElementName45 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294674);

    public static readonly System.Xml.Linq.XName ElementName46 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294886);

    public static readonly System.Xml.Linq.XName ElementName47 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294908);

    public static readonly System.Xml.Linq.XName ElementName48 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626245951);

    public static readonly System.Xml.Linq.XName ElementName49 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294860);

    public static readonly System.Xml.Linq.XName ElementName50 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294877);

    public static readonly System.Xml.Linq.XName ElementName51 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294866);

    public static readonly System.Xml.Linq.XName ElementName52 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294816);

    public static readonly System.Xml.Linq.XName ElementName53 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294835);

    public static readonly System.Xml.Linq.XName ElementName54 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294793);

    public static readonly System.Xml.Linq.XName ElementName55 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294811);

    public static readonly System.Xml.Linq.XName ElementName56 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626295019);

    public static readonly System.Xml.Linq.XName ElementName57 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626295008);

    public static readonly System.Xml.Linq.XName ElementName58 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626295025);

    public static readonly System.Xml.Linq.XName ElementName59 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626295004);

    public static readonly System.Xml.Linq.XName ElementName60 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626225093);

    public static readonly System.Xml.Linq.XName ElementName61 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294992);

    public static readonly System.Xml.Linq.XName ElementName62 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294944);

    public static readonly System.Xml.Linq.XName ElementName63 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294925);

    public static readonly System.Xml.Linq.XName ElementName64 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626294915);

    public static readonly System.Xml.Linq.XName ElementName65 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626162356);

    public static readonly System.Xml.Linq.XName ElementName66 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626245940);

    public static readonly System.Xml.Linq.XName ElementName67 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626295151);

    public static readonly System.Xml.Linq.XName ElementName68 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626295139);

    public static readonly System.Xml.Linq.XName ElementName69 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626295119);

    public static readonly System.Xml.Linq.XName ElementName70 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626295133);

    public static readonly System.Xml.Linq.XName ElementName71 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626295081);

    public static readonly System.Xml.Linq.XName ElementName72 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626295095);

    public static readonly System.Xml.Linq.XName ElementName73 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626297306);

    public static readonly System.Xml.Linq.XName ElementName74 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626295052);

    public static readonly System.Xml.Linq.XName ElementName75 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626295042);

    public static readonly System.Xml.Linq.XName ElementName76 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626295276);

    public static readonly System.Xml.Linq.XName ElementName77 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626295285);

    public static readonly System.Xml.Linq.XName ElementName78 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626295258);

    public static readonly System.Xml.Linq.XName ElementName79 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626295208);

    public static readonly System.Xml.Linq.XName ElementName80 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626295218);

    public static readonly System.Xml.Linq.XName ElementName81 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626304053);

    public static readonly System.Xml.Linq.XName ElementName82 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626246101);

    public static readonly System.Xml.Linq.XName ElementName83 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626295195);

    public static readonly System.Xml.Linq.XName ElementName84 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626293355);

    /// <summary>
    /// This is the last name built. A name added to this class must come after the namespace field
    /// to keep the initialization order intact.
    /// </summary>
    public static readonly System.Xml.Linq.XName ElementName85 = XmlElementNames.ElementNamespace + ResourceStrings.GetString(1626225061);
}
