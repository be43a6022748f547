using System.Xml.Linq;

/// <summary>
/// Defines the XML names used by the schema.
/// </summary>
internal static class ReportingSchemaNames
{
    /// <summary>
    /// The XML namespace of the schema.
    /// </summary>
    public static readonly XNamespace xmlNamespace = "http://schemas.cyledex.com/2012/reporting";

    /// <summary>
    /// The name of the Schema element.
    /// </summary>
    public static readonly XName schemaName = xmlNamespace + "Schema";

    /// <summary>
    /// The name of the Name attribute.
    /// </summary>
    public static readonly XName nameName = xmlNamespace + "Name";

    /// <summary>
    /// The name of the Type element.
    /// </summary>
    public static readonly XName typeName = xmlNamespace + "Type";

    /// <summary>
    /// The name of the Key attribute.
    /// </summary>
    public static readonly XName keyName = xmlNamespace + "Key";

    /// <summary>
    /// The name of the Version attribute.
    /// </summary>
    public static readonly XName versionName = xmlNamespace + "Version";

    /// <summary>
    /// The name of the Label attribute.
    /// </summary>
    public static readonly XName labelName = xmlNamespace + "Label";

    /// <summary>
    /// The name of the Description attribute.
    /// </summary>
    public static readonly XName descriptionName = xmlNamespace + "Description";

    /// <summary>
    /// The name of the Parent attribute.
    /// </summary>
    public static readonly XName parentName = xmlNamespace + "Parent";
}
