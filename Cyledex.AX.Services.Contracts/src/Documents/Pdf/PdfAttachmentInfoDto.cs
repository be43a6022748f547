namespace Cyledex.AX.Services.Contracts.Documents.Pdf;

/// <summary>
/// Serializable DTO for transporting PDF file attachment metadata
/// across service boundaries (between isolated worker processes).
/// </summary>
[Serializable]
internal sealed class PdfAttachmentInfoDto
{
    /// <summary>
    /// PDF attachment's file name.
    /// </summary>
    public required string Filename { get; init; }

    /// <summary>
    /// PDF attachment's description
    /// </summary>
    public string? Description { get; init; }

    /// <summary>
    /// Attachment's MIME type
    /// </summary>
    public required string MimeType { get; init; }

    /// <summary>
    /// Attachment's relationship
    /// </summary>
    public PdfAttachmentRelationshipDto? Relationship { get; init; }
}
