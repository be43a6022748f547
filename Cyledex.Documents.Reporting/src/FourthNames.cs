using System.Xml.Linq;

/// <summary>
/// Contains XLinq namespaces and names
/// </summary>
internal static class FourthNames
{
    #region Public Fields

    /// <summary>
    /// Only the namespace is held here; this class builds no local names on it.
    /// </summary>
    public static XNamespace FourthNamespace = StringResources.GetString(-1953140494);

    #endregion Public Fields
}
