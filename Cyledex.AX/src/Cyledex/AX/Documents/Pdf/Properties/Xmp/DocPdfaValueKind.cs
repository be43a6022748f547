/*
 * Value types a PDF/A XMP property can declare, from simple scalars to structured text types.
 */
namespace Cyledex.AX.Documents.Pdf.Properties.Xmp
{
    public enum DocPdfaValueKind
    {
        Boolean = 0,
        Integer = 1,
        Real = 2,
        Date = 3,
        Text = 4,
        AgentName = 5,
        Language = 6,
        MimeType = 7,
        ProperName = 8,
        Url = 9,
        Guid = 10,
        Part = 11,
        RenditionClass = 12,
        Version = 13,
        XPath = 14,
        /// <summary>
        /// Bag, Seq and Alt are the XMP array kinds: unordered, ordered and alternative.
        /// </summary>
        Bag = 15,
        Seq = 16,
        Alt = 17
    }
}
