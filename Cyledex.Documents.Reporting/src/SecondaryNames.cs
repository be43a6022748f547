using System.Xml.Linq;

/// <summary>
/// Contains XLinq namespaces and names
/// </summary>
internal static class SecondaryNames
{
    #region Public Fields

    /// <summary>
    /// Only the namespace is held here; this class builds no local names on it.
    /// </summary>
    public static XNamespace SecondaryNamespace = StringResources.GetString(-1953140669);

    #endregion Public Fields
}
