/*
 * Holds one shared XML namespace, read once from the resource string table.
 */
using System.Xml.Linq;

internal static class AltXmlNamespaces
{
    public static readonly XNamespace AltNamespace = (XNamespace)ResourceStrings2.GetString(1197444805);
}
