/*
 * Relationship kinds an attachment can have to its PDF, plus an Empty zero value.
 */
namespace Cyledex.AX.Documents.Pdf.Attachments
{
    public enum DocPdfAttachmentRelationship
    {
        Empty = 0,
        Unspecified = 1,
        Alternative = 2,
        Supplement = 3,
        Data = 4,
        Source = 5
    }
}
