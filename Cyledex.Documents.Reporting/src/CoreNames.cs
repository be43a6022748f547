/*
 * Builds one XML namespace and six qualified names in it from resource strings. The names are
 * built once, when the class is first touched, for use in LINQ to XML lookups.
 */
using System.Xml.Linq;

/// <summary>
/// Contains XLinq namespaces and names
/// </summary>
internal static class CoreNames
{
    /// <summary>
    /// Must stay first, because static fields initialize in textual order.
    /// </summary>
    public static XNamespace MainNamespace = StringResources.GetString(-1953141907);
    public static XName CoreName1 = MainNamespace + StringResources.GetString(-1953141831);
    public static XName CoreName2 = MainNamespace + StringResources.GetString(-1953141848);
    public static XName CoreName3 = MainNamespace + StringResources.GetString(-1953141795);
    public static XName CoreName4 = MainNamespace + StringResources.GetString(-1953141812);
    public static XName CoreName5 = MainNamespace + StringResources.GetString(-1953141762);
    public static XName CoreName6 = MainNamespace + StringResources.GetString(-1953191098);
}
