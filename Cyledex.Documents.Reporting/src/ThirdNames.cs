/*
 * Builds one XML namespace and six qualified names in it from resource strings when the class is
 * first used, for matching elements and attributes with LINQ to XML.
 */
using System.Xml.Linq;

/// <summary>
/// Contains XLinq namespaces and names
/// </summary>
internal static class ThirdNames
{
    #region Public Fields

    /// <summary>
    /// Has to precede the names, because static fields initialize in textual order.
    /// </summary>
    public static XNamespace ThirdNamespace = StringResources.GetString(-1953138778);
    public static XName ThirdName1 = ThirdNamespace + StringResources.GetString(-1953139467);
    public static XName ThirdName2 = ThirdNamespace + StringResources.GetString(-1953140720);
    public static XName ThirdName3 = ThirdNamespace + StringResources.GetString(-1953140736);
    public static XName ThirdName4 = ThirdNamespace + StringResources.GetString(-1953140684);
    public static XName ThirdName5 = ThirdNamespace + StringResources.GetString(-1953140699);
    public static XName ThirdName6 = ThirdNamespace + StringResources.GetString(-1953140654);

    #endregion Public Fields
}
