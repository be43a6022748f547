/*
 * Shares one XML namespace and two element names qualified by it as static fields.
 */
using System.Xml.Linq;

static class XmlNames10
{
	static public XNamespace Namespace = ResourceStrings2.DecodeString(1197220607);

	static public XName DefaultName = Namespace + ResourceStrings2.DecodeString(1197220410);
	static public XName SecondaryName = Namespace + ResourceStrings2.DecodeString(1197220365);
}
