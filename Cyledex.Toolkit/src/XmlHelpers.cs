/*
 * Holds small string and XML helpers. One turns backslashes into forward slashes and ensures a
 * trailing separator, one replaces control characters with a formatted numeric code, and one
 * appends a parsed fragment to the document root when a given element is absent.
 */
using System.Linq;
using System.Xml.Linq;

internal static class XmlHelpers
{
    public static string NormalizeDirectoryPath(string path)
    {
        string normalizedPath = path.Replace('\\', '/');
        if (normalizedPath[path.Length - 1] != '/' && normalizedPath[path.Length - 1] != '\\')
            return normalizedPath + ResourceStrings2.DecodeString(1197406596);

        return normalizedPath;
    }

    public static string RemoveControlChars(string text)
    {
        // Text with no character below the space is returned unchanged without building a new
        // string.
        if (!text.Any(c => c < ' '))
            return text;

        return StringHelpers.ConcatAll(text.Select(c =>
        {
            if (c >= ' ')
                return c.ToString();

            return string.Format(ResourceStrings2.DecodeString(1197131417), (int)c);
        }));
    }

    public static void AddFragmentIfMissing(XDocument document, XElement existingElement, string fragmentXml)
    {
        if (existingElement != null)
            return;

        XElement fragment = XElement.Parse(fragmentXml);
        // Namespace declarations are stripped from the fragment's top element before it is
        // attached to the root.
        fragment.Attributes().Where(attribute => attribute.IsNamespaceDeclaration).Remove();

        if (document.Root != null)
            document.Root.Add(fragment);
    }
}
