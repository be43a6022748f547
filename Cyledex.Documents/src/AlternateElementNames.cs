/*
 * Defines one XML namespace and eight element names in it, each built from a ResourceStrings.hwa
 * key, so other code can share these XName objects instead of repeating literal strings.
 */
using System.Xml.Linq;

internal static class AlternateElementNames
  {
    /// <summary>
    /// This field must stay above the names below, because static initializers run in textual order
    /// and the names would otherwise combine with a still-null namespace.
    /// </summary>
    public static XNamespace AlternateNamespace = ResourceStrings.hwa(1626262368);
    public static XName AlternateElementName01 = AlternateElementNames.AlternateNamespace + ResourceStrings.hwa(1626312028);
    public static XName AlternateElementName02 = AlternateElementNames.AlternateNamespace + ResourceStrings.hwa(1626276771);
    public static XName AlternateElementName03 = AlternateElementNames.AlternateNamespace + ResourceStrings.hwa(1626307804);
    public static XName AlternateElementName04 = AlternateElementNames.AlternateNamespace + ResourceStrings.hwa(1626307352);
    /// <summary>
    /// This passes the same key as ElementNames.SecondaryElementName15, so the two names share a
    /// key but differ in namespace.
    /// </summary>
    public static XName AlternateElementName05 = AlternateElementNames.AlternateNamespace + ResourceStrings.hwa(1626235861);
    public static XName AlternateElementName06 = AlternateElementNames.AlternateNamespace + ResourceStrings.hwa(1626293576);
    public static XName AlternateElementName07 = AlternateElementNames.AlternateNamespace + ResourceStrings.hwa(1626311982);
    public static XName AlternateElementName08 = AlternateElementNames.AlternateNamespace + ResourceStrings.hwa(1626311971);
  }
