/*
 * Attachment relationship kinds; Unspecified, being zero, is the default value.
 */
namespace Cyledex.AX.Services.Contracts.Documents.Pdf;

internal enum PdfAttachmentRelationshipDto
{
    Unspecified,
    Alternative,
    Supplement,
    Data,
    Source,
}
