using System.Xml.Linq;
using DocumentFormat.OpenXml;

/// <summary>
/// The markup-compatibility AlternateContent name that ends the sub-run content lists of the WordprocessingML name tables
/// (XmlNames13.SecondaryNames, XmlNames15.NameGroup2), under the class and field names those lines use. Its namespace
/// and local name are the Open XML SDK's.
/// </summary>
internal static class asl
{
    public static readonly XName tri = XNamespace.Get(AlternateContent.MarkupCompatibilityNamespace) + AlternateContent.TagName;
}

internal static class avm
{
    public static readonly XName wct = asl.tri;
}
