/*
 * Builds one XML namespace and five qualified names in it from resource strings, once, on the
 * class's first use.
 */
using System.Xml.Linq;

/// <summary>
/// Contains XLinq namespaces and names
/// </summary>
internal static class FifthNames
{
    #region Public Fields

    /// <summary>
    /// Declared before the names that use it, since static fields initialize top to bottom.
    /// </summary>
    public static XNamespace FifthNamespace = StringResources.GetString(-1953213816);
    public static XName FifthName1 = FifthNamespace + StringResources.GetString(-1953213746);
    public static XName FifthName2 = FifthNamespace + StringResources.GetString(-1953213710);
    public static XName FifthName3 = FifthNamespace + StringResources.GetString(-1953213727);
    public static XName FifthName4 = FifthNamespace + StringResources.GetString(-1953213679);
    public static XName FifthName5 = FifthNamespace + StringResources.GetString(-1953213696);

    #endregion Public Fields
}
