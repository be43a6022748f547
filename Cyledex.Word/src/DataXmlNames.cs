using System.Xml.Linq;

/// <summary>
/// XML Schema definition for DataDefinitionDocument.
/// </summary>
internal static class DataXmlNames
{
	/// <summary>
	/// Namespace for document definition schemas.
	/// </summary>
	public static XNamespace DataNamespace = "urn:cyledex:word:ats:1.0";

	/// <summary>
	/// Namespace-qualified "DataDefinition" element name.
	/// </summary>
	public static XName DataElementName = DataNamespace + "DataDefinition";
}
