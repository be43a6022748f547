using System.Xml.Linq;
using DocumentFormat.OpenXml;

/// <summary>
/// The markup-compatibility AlternateContent name that ends the sub-run content lists of the WordprocessingML name tables
/// (XmlNames13.SecondaryNames, XmlNames15.NameGroup2). Its namespace and local name are the Open XML SDK's.
/// </summary>
internal static class MarkupCompatibilityNames
{
    public static readonly XName AlternateContentName = XNamespace.Get(AlternateContent.MarkupCompatibilityNamespace) + AlternateContent.TagName;
}
