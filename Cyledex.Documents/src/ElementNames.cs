/*
 * Supplies XML names built from ResourceStrings.hwa keys. There is a primary namespace with its
 * root element name, one name outside any namespace, and a secondary namespace with twenty-three
 * element names. XName objects are atomized, so code elsewhere can compare these fields with ==
 * against names read from a parsed document.
 */
using System.Xml.Linq;

internal static class ElementNames
  {
    /// <summary>
    /// This is assigned before the names that use it, because static initializers run in textual
    /// order.
    /// </summary>
    public static XNamespace PrimaryNamespace = ResourceStrings.hwa(1626190614);
    /// <summary>
    /// The name is qualified by PrimaryNamespace, so it matches only an element in that namespace
    /// and not a same-named element with no namespace.
    /// </summary>
    public static XName PrimaryRootName = ElementNames.PrimaryNamespace + ResourceStrings.hwa(1626190805);
    /// <summary>
    /// The string is converted directly, with no namespace added, so the name stays unqualified
    /// unless the string itself has the expanded {namespace}local form.
    /// </summary>
    public static XName PlainName = ResourceStrings.hwa(1626279277);
    /// <summary>
    /// These fields are not readonly, but reassigning a namespace later would not change the names
    /// already built from it.
    /// </summary>
    public static XNamespace SecondaryNamespace = ResourceStrings.hwa(1626190760);
    public static XName SecondaryElementName01 = ElementNames.SecondaryNamespace + ResourceStrings.hwa(1626190750);
    public static XName SecondaryElementName02 = ElementNames.SecondaryNamespace + ResourceStrings.hwa(1626190740);
    public static XName SecondaryElementName03 = ElementNames.SecondaryNamespace + ResourceStrings.hwa(1626188905);
    public static XName SecondaryElementName04 = ElementNames.SecondaryNamespace + ResourceStrings.hwa(1626188922);
    public static XName SecondaryElementName05 = ElementNames.SecondaryNamespace + ResourceStrings.hwa(1626188865);
    public static XName SecondaryElementName06 = ElementNames.SecondaryNamespace + ResourceStrings.hwa(1626188841);
    public static XName SecondaryElementName07 = ElementNames.SecondaryNamespace + ResourceStrings.hwa(1626188852);
    public static XName SecondaryElementName08 = ElementNames.SecondaryNamespace + ResourceStrings.hwa(1626188807);
    public static XName SecondaryElementName09 = ElementNames.SecondaryNamespace + ResourceStrings.hwa(1626188827);
    public static XName SecondaryElementName10 = ElementNames.SecondaryNamespace + ResourceStrings.hwa(1626315686);
    public static XName SecondaryElementName11 = ElementNames.SecondaryNamespace + ResourceStrings.hwa(1626315359);
    public static XName SecondaryElementName12 = ElementNames.SecondaryNamespace + ResourceStrings.hwa(1626307321);
    public static XName SecondaryElementName13 = ElementNames.SecondaryNamespace + ResourceStrings.hwa(1626307199);
    public static XName SecondaryElementName14 = ElementNames.SecondaryNamespace + ResourceStrings.hwa(1626315083);
    /// <summary>
    /// This uses the same key as AlternateElementNames.AlternateElementName05, so the two names
    /// share a key but sit in different namespaces.
    /// </summary>
    public static XName SecondaryElementName15 = ElementNames.SecondaryNamespace + ResourceStrings.hwa(1626235861);
    public static XName SecondaryElementName16 = ElementNames.SecondaryNamespace + ResourceStrings.hwa(1626189033);
    public static XName SecondaryElementName17 = ElementNames.SecondaryNamespace + ResourceStrings.hwa(1626189050);
    public static XName SecondaryElementName18 = ElementNames.SecondaryNamespace + ResourceStrings.hwa(1626188999);
    public static XName SecondaryElementName19 = ElementNames.SecondaryNamespace + ResourceStrings.hwa(1626295314);
    public static XName SecondaryElementName20 = ElementNames.SecondaryNamespace + ResourceStrings.hwa(1626189011);
    public static XName SecondaryElementName21 = ElementNames.SecondaryNamespace + ResourceStrings.hwa(1626188964);
    public static XName SecondaryElementName22 = ElementNames.SecondaryNamespace + ResourceStrings.hwa(1626188983);
    public static XName SecondaryElementName23 = ElementNames.SecondaryNamespace + ResourceStrings.hwa(1626188933);
  }
