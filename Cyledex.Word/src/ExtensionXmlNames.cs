using System.Xml.Linq;

/// <summary>
/// XML namespace for extensions.
/// </summary>
internal static class ExtensionXmlNames
{
	/// <summary>
	/// Only the namespace is declared here; names in it are built where they are used.
	/// </summary>
	public static XNamespace ExtensionNamespace = (XNamespace)StringDecoder.DecodeString(1680028234);
}
