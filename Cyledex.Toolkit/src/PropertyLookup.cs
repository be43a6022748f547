using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DocumentFormat.OpenXml;

/// <summary>
/// Helpers for Open XML elements the SDK has no typed member for.
/// </summary>
internal static class PropertyLookup
{
    /// <summary>
    /// The first child with the given qualified name, or null.
    /// </summary>
    internal static OpenXmlElement FindChild(OpenXmlElement parent, XName name)
    {
        return parent.Elements().FirstOrDefault(e => e.LocalName == name.LocalName && e.NamespaceUri == name.NamespaceName);
    }

    /// <summary>
    /// Takes the elements out of their parents, so they can be inserted elsewhere.
    /// </summary>
    internal static void Detach(IEnumerable<OpenXmlElement> elements)
    {
        foreach (OpenXmlElement element in elements)
            element.Remove();
    }
}
