/// <summary>
/// Builds ten XML names in one namespace, each by appending a local name decoded from a resource
/// key to a namespace decoded the same way. The fields are set once, top to bottom, when the class
/// is first used, and they are not readonly.
/// </summary>
internal static class PrimaryXmlNames
{
    /// <summary>
    /// Declared first because the name fields below read it during static initialization; placed
    /// lower, they would see a null namespace.
    /// </summary>
    public static System.Xml.Linq.XNamespace XmlNamespace = ResourceStrings2.DecodeString(1197238458);
    public static System.Xml.Linq.XName PrimaryName1 = XmlNamespace + ResourceStrings2.DecodeString(1197248646);
    public static System.Xml.Linq.XName PrimaryName2 = XmlNamespace + ResourceStrings2.DecodeString(1197371078);
    public static System.Xml.Linq.XName PrimaryName3 = XmlNamespace + ResourceStrings2.DecodeString(1197238512);
    /// <summary>
    /// Uses the same key as SecondaryXmlNames.XmlName66, so both have the same local name, but they
    /// are equal XNames only if the two namespace keys decode to the same URI.
    /// </summary>
    public static System.Xml.Linq.XName PrimaryName4 = XmlNamespace + ResourceStrings2.DecodeString(1197344117);
    public static System.Xml.Linq.XName PrimaryName5 = XmlNamespace + ResourceStrings2.DecodeString(1197453981);
    public static System.Xml.Linq.XName PrimaryName6 = XmlNamespace + ResourceStrings2.DecodeString(1197344902);
    public static System.Xml.Linq.XName PrimaryName7 = XmlNamespace + ResourceStrings2.DecodeString(1197344055);
    public static System.Xml.Linq.XName PrimaryName8 = XmlNamespace + ResourceStrings2.DecodeString(1197238473);
    public static System.Xml.Linq.XName PrimaryName9 = XmlNamespace + ResourceStrings2.DecodeString(1197238470);
    public static System.Xml.Linq.XName PrimaryName10 = XmlNamespace + ResourceStrings2.DecodeString(1197238493);
}
