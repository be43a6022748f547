using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;

// Written for this build: DocumentFormat.OpenXml's Append adds children at the end, so parts the
// writer builds with Append (section properties) came out with their children out of the order
// the WordprocessingML schema demands, which Word reads as a damaged file. This puts such
// children back in schema order before the element is handed on.
internal static class SchemaOrder
{
    /// <summary>Children of w:sectPr in the order of CT_SectPr.</summary>
    internal static readonly string[] SectionProperties =
    {
        "headerReference", "footerReference", "footnotePr", "endnotePr", "type", "pgSz", "pgMar",
        "paperSrc", "pgBorders", "lnNumType", "pgNumType", "cols", "formProt", "vAlign", "noEndnote",
        "titlePg", "textDirection", "bidi", "rtlGutter", "docGrid", "printerSettings", "sectPrChange",
    };

    /// <summary>
    /// Reorders the children of the element by the position of their local names in the given
    /// list; children with the same name keep their order, unknown children go last.
    /// </summary>
    internal static void Sort(OpenXmlCompositeElement element, string[] order)
    {
        List<OpenXmlElement> children = element.ChildElements.ToList();
        List<OpenXmlElement> sorted = children
            .Select((child, index) => new { child, index, rank = Rank(order, child.LocalName) })
            .OrderBy(x => x.rank).ThenBy(x => x.index)
            .Select(x => x.child).ToList();
        if (sorted.SequenceEqual(children))
        {
            return;
        }
        element.RemoveAllChildren();
        foreach (OpenXmlElement child in sorted)
        {
            element.AppendChild(child);
        }
    }

    private static int Rank(string[] order, string localName)
    {
        int rank = Array.IndexOf(order, localName);
        return rank < 0 ? order.Length : rank;
    }
}
