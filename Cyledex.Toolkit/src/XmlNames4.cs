/*
 * Exposes one shared XML namespace, converted from a decoded string.
 */
using System.Xml.Linq;

internal static class XmlNames4
{
    public static XNamespace XmlNamespace = ResourceStrings2.DecodeString (1197444805);
}
