/*
 * Holds one XML namespace and eight names inside it. Each is built once when the class is first
 * touched and kept in readonly fields. All text comes from ResourceStrings2.DecodeString during
 * type initialization, so an exception there surfaces as TypeInitializationException on first
 * access to any member.
 */
using System.Xml.Linq;

internal static class DocumentNames
{
  /// <summary>
  /// Static initializers run in textual order, so this must stay above the names that are built
  /// from it.
  /// </summary>
  public static readonly XNamespace Namespace = (XNamespace) ResourceStrings2.DecodeString(1197128669 /*0x48B7801D*/);
  public static readonly XName XmlName1 = DocumentNames.Namespace + ResourceStrings2.DecodeString(1197128552 /*0x48B77F88*/);
  public static readonly XName XmlName2 = DocumentNames.Namespace + ResourceStrings2.DecodeString(1197128551 /*0x48B77F87*/);
  public static readonly XName XmlName3 = DocumentNames.Namespace + ResourceStrings2.DecodeString(1197128566 /*0x48B77F96*/);
  public static readonly XName XmlName4 = DocumentNames.Namespace + ResourceStrings2.DecodeString(1197128527 /*0x48B77F6F*/);
  public static readonly XName XmlName5 = DocumentNames.Namespace + ResourceStrings2.DecodeString(1197128539 /*0x48B77F7B*/);
  public static readonly XName XmlName6 = DocumentNames.Namespace + ResourceStrings2.DecodeString(1197128532 /*0x48B77F74*/);
  public static readonly XName XmlName7 = DocumentNames.Namespace + ResourceStrings2.DecodeString(1197127853 /*0x48B77CAD*/);
  public static readonly XName XmlName8 = DocumentNames.Namespace + ResourceStrings2.DecodeString(1197127871 /*0x48B77CBF*/);
}
