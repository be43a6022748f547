/*
 * Reads a color from a style XML document. A particular child of the root, in the root's default
 * namespace, takes precedence: its text is matched with a case-insensitive regex and the named
 * group is converted by Color.FromHex. Otherwise an unnamespaced attribute on the root's first
 * child element is used, if that element has the expected local name.
 */
using System.Xml.Linq;
using System.Text.RegularExpressions;
using Cyledex.Toolkit.Documents;

internal static class ColorParser
{
	private static readonly Regex _schemeColorRegex = new Regex(ResourceStrings2.DecodeString(1197215402), RegexOptions.IgnoreCase | RegexOptions.Compiled);

	public static bool TryParseColor(XDocument styleXml, out Color color)
	{
		XElement root = styleXml.Root;
		XNamespace defaultNamespace = root.GetDefaultNamespace();
		XElement xElement = root.Element(XName.Get(ResourceStrings2.DecodeString(1197347882), defaultNamespace.NamespaceName));
		if (xElement != null)
		{
			Match match = _schemeColorRegex.Match(xElement.Value);
			if (match.Success)
			{
				string value = match.Groups[ResourceStrings2.DecodeString(1197215377)].Value;
				color = Color.FromHex(value);
				return true;
			}
			// Text that does not match fails at once; the first-child fallback is not tried.
			color = Colors.Black;
			return false;
		}
		XElement xElement2 = root.FirstNode as XElement;
		if (xElement2 != null)
		{
			XName name = xElement2.Name;
			if (name != null && name.LocalName == ResourceStrings2.DecodeString(1197443254))
			{
				XAttribute xAttribute = xElement2.Attribute(XName.Get(ResourceStrings2.DecodeString(1197370400)));
				if (xAttribute != null)
				{
					color = Color.FromHex(xAttribute.Value);
					return true;
				}
			}
		}
		color = Colors.Black;
		return false;
	}
}
