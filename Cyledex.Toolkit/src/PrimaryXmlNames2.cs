/*
 * Builds six fixed XML names once, at type initialization, from strings returned by
 * ResourceStrings2.DecodeString: first the shared namespace, then each local name joined to that
 * namespace.
 */
using System.Xml.Linq;

internal static class PrimaryXmlNames2
{
    /// <summary>
    /// This field must stay above the name fields, because static initializers run in textual order
    /// and joining a local name to a still-null namespace would make the + operator throw.
    /// </summary>
    public static readonly XNamespace PrimaryNamespace = (XNamespace)ResourceStrings2.DecodeString(1197227992);
    public static readonly XName PrimaryName1 = PrimaryNamespace + ResourceStrings2.DecodeString(1197227828);
    public static readonly XName PrimaryName2 = PrimaryNamespace + ResourceStrings2.DecodeString(1197227781);
    public static readonly XName PrimaryName3 = PrimaryNamespace + ResourceStrings2.DecodeString(1197227880);
    public static readonly XName PrimaryName4 = PrimaryNamespace + ResourceStrings2.DecodeString(1197227897);
    public static readonly XName PrimaryName5 = PrimaryNamespace + ResourceStrings2.DecodeString(1197227855);
    public static readonly XName PrimaryName6 = PrimaryNamespace + ResourceStrings2.DecodeString(1197237779);
}
