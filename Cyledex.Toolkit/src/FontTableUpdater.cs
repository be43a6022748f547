/*
 * Looks for a font element in the font table whose name and charset attributes match two resource
 * strings. It passes that element, or null when none matches, together with a fragment to
 * XmlHelpers.AddFragmentIfMissing, and then hands the cached XDocument back to the part.
 */
using System.Linq;
using System.Xml.Linq;

using DocumentFormat.OpenXml.Packaging;

internal sealed class FontTableUpdater
{
	public static void UpdateFontTable(WordprocessingDocument document, XElement element, FontInfo fontInfo)
	{
		XDocument fontTable = PartXmlCache.GetXDocument(document.MainDocumentPart.FontTablePart);
		XmlHelpers.AddFragmentIfMissing(
			fontTable,
			fontTable.Root.Elements(XmlNames15.FontElement)
				.Where(e => (string)e.Attribute(XmlNames15.NameAttribute) == ResourceStrings2.GetString(1197308390)
					&& (string)e.Attribute(XmlNames15.CharsetAttribute) == ResourceStrings2.GetString(1197319939))
				.FirstOrDefault(),
			ResourceStrings2.GetString(1197309949));
		PartXmlCache.PutXDocument(document.MainDocumentPart.FontTablePart);
	}
}
