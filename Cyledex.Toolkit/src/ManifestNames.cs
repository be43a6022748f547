/*
 * Provides a second namespace and eight names within it, decoded through ResourceStrings2 when the
 * class is first used and kept in readonly fields. XName values are atomized, so code can compare
 * them to parsed element names with == rather than comparing strings.
 */
using System.Xml.Linq;

internal static class ManifestNames
{
  /// <summary>
  /// Must come before the names below, because static field initializers run in source order.
  /// </summary>
  public static readonly XNamespace Namespace = (XNamespace) ResourceStrings2.DecodeString(1197444749 /*0x48F090CD*/);
  public static readonly XName XmlName9 = ManifestNames.Namespace + ResourceStrings2.DecodeString(1197220257 /*0x48BB3A61*/);
  public static readonly XName XmlName10 = ManifestNames.Namespace + ResourceStrings2.DecodeString(1197248748 /*0x48C27F2C*/);
  public static readonly XName XmlName11 = ManifestNames.Namespace + ResourceStrings2.DecodeString(1197248903 /*0x48C27FC7*/);
  public static readonly XName XmlName12 = ManifestNames.Namespace + ResourceStrings2.DecodeString(1197251454 /*0x48C2C95E*/);
  public static readonly XName XmlName13 = ManifestNames.Namespace + ResourceStrings2.DecodeString(1197347882 /*0x48DB431A*/);
  public static readonly XName XmlName14 = ManifestNames.Namespace + ResourceStrings2.DecodeString(1197238660 /*0x48BFDB44*/);
  public static readonly XName XmlName15 = ManifestNames.Namespace + ResourceStrings2.DecodeString(1197220275 /*0x48BB3A73*/);
  public static readonly XName XmlName16 = ManifestNames.Namespace + ResourceStrings2.DecodeString(1197220238 /*0x48BB3A4E*/);
}
