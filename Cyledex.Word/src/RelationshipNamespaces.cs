/*
 * Holds one XNamespace, whose text StringDecoder.DecodeString supplies during static
 * initialization.
 */
using System.Xml.Schema;
using System.Xml.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

internal static class RelationshipNamespaces
{
    public static XNamespace RelationshipNamespace = StringDecoder.DecodeString(1680028411);
}
