/*
 * Static XNames for elements in one namespace, each local name decoded from a numeric key.
 */
using System.Xml.Linq;

internal static class XmlNames
{
    /// <summary>
    /// Static fields initialize in declaration order, so this namespace exists before the names
    /// that append to it.
    /// </summary>
    public static XNamespace MainNamespace = StringDecoder.DecodeString(1680060167);
    public static XName ElementNameOne = MainNamespace + StringDecoder.DecodeString(1680059597);
    public static XName ElementNameTwo = MainNamespace + StringDecoder.DecodeString(1680059553);
    public static XName ElementNameThree = MainNamespace + StringDecoder.DecodeString(1680059564);
    public static XName ElementNameFour = MainNamespace + StringDecoder.DecodeString(1680059580);
    public static XName ElementNameFive = MainNamespace + StringDecoder.DecodeString(1680059535);
}
