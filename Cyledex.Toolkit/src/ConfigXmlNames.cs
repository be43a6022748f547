/*
 * Defines one shared XML namespace and four qualified names within it, all decoded once when the
 * type initializes, so callers reuse the same XName values.
 */
using System.Xml.Linq;

internal static class ConfigXmlNames
{
    public static readonly XNamespace ConfigNamespace = (XNamespace)ResourceStrings2.DecodeString(1197143071);

    /// <summary>
    /// Each name joins the namespace with a decoded local name.
    /// </summary>
    public static readonly XName ConfigName01 = ConfigNamespace + ResourceStrings2.DecodeString(1197261916);
    public static readonly XName ConfigName02 = ConfigNamespace + ResourceStrings2.DecodeString(1197143126);
    public static readonly XName ConfigName03 = ConfigNamespace + ResourceStrings2.DecodeString(1197143474);
    public static readonly XName ConfigName04 = ConfigNamespace + ResourceStrings2.DecodeString(1197425166);
}
