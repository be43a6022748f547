using Cyledex.IsolatedServices.Buffers;

namespace Cyledex.AX.Services.Contracts.Documents.Pdf;

/// <summary>
/// Serializable data transfer object used to transport a PDF file attachment
/// across service boundaries (between isolated worker processes).
/// </summary>
[Serializable]
internal sealed class PdfAttachmentDto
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

    /// <summary>
    /// Binary content of the attached file.
    /// </summary>
    public required BinaryPayload Content { get; init; }
}
