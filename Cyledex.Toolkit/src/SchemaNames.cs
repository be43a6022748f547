/*
 * Holds one XML namespace and twenty-three element names in it, all built once when the class is
 * first used. Each name joins the namespace with a local name decoded through ResourceStrings2.
 * All the names therefore share one namespace, so LINQ to XML queries that use them match only
 * elements in that namespace.
 */
using System.Xml.Linq;

internal static class SchemaNames
{
    /// <summary>
    /// The decoded string converts implicitly to XNamespace. Namespaces are atomized, so equal
    /// strings give the same instance, and comparisons with names read from documents work.
    /// </summary>
    public static readonly XNamespace SchemaNamespace = ResourceStrings2.DecodeString(1197429509);
    /// <summary>
    /// XNamespace plus a string yields an atomized XName in that namespace. Static readonly fields
    /// initialize in textual order, so SchemaNamespace must stay above these fields, or they would
    /// read it before it is set.
    /// </summary>
    public static readonly XName ElementName01 = SchemaNamespace + ResourceStrings2.DecodeString(1197127987);
    public static readonly XName ElementName02 = SchemaNamespace + ResourceStrings2.DecodeString(1197127964);
    public static readonly XName ElementName03 = SchemaNamespace + ResourceStrings2.DecodeString(1197128035);
    public static readonly XName ElementName04 = SchemaNamespace + ResourceStrings2.DecodeString(1197128049);
    public static readonly XName ElementName05 = SchemaNamespace + ResourceStrings2.DecodeString(1197128000);
    public static readonly XName ElementName06 = SchemaNamespace + ResourceStrings2.DecodeString(1197128018);
    public static readonly XName ElementName07 = SchemaNamespace + ResourceStrings2.DecodeString(1197129389);
    public static readonly XName ElementName08 = SchemaNamespace + ResourceStrings2.DecodeString(1197129404);
    public static readonly XName ElementName09 = SchemaNamespace + ResourceStrings2.DecodeString(1197129358);
    public static readonly XName ElementName10 = SchemaNamespace + ResourceStrings2.DecodeString(1197129371);
    public static readonly XName ElementName11 = SchemaNamespace + ResourceStrings2.DecodeString(1197129451);
    public static readonly XName ElementName12 = SchemaNamespace + ResourceStrings2.DecodeString(1197429557);
    public static readonly XName ElementName13 = SchemaNamespace + ResourceStrings2.DecodeString(1197129465);
    public static readonly XName ElementName14 = SchemaNamespace + ResourceStrings2.DecodeString(1197129411);
    public static readonly XName ElementName15 = SchemaNamespace + ResourceStrings2.DecodeString(1197129257);
    public static readonly XName ElementName16 = SchemaNamespace + ResourceStrings2.DecodeString(1197129265);
    public static readonly XName ElementName17 = SchemaNamespace + ResourceStrings2.DecodeString(1197129242);
    public static readonly XName ElementName18 = SchemaNamespace + ResourceStrings2.DecodeString(1197129323);
    public static readonly XName ElementName19 = SchemaNamespace + ResourceStrings2.DecodeString(1197129339);
    public static readonly XName ElementName20 = SchemaNamespace + ResourceStrings2.DecodeString(1197129288);
    public static readonly XName ElementName21 = SchemaNamespace + ResourceStrings2.DecodeString(1197129298);
    public static readonly XName ElementName22 = SchemaNamespace + ResourceStrings2.DecodeString(1197129645);
    /// <summary>
    /// Each field is readonly, so callers share these instances and cannot replace them.
    /// </summary>
    public static readonly XName ElementName23 = SchemaNamespace + ResourceStrings2.DecodeString(1197129654);
}
