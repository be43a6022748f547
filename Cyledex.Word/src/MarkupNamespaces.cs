/*
 * Holds a single XNamespace, decoded from a fixed key when the class is initialized.
 */
using System.Xml.Schema;
using System.Xml.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

internal static class MarkupNamespaces
{
    public static XNamespace MarkupNamespace = StringDecoder.DecodeString(1680028290);
}
