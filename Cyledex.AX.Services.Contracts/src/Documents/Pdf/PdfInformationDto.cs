namespace Cyledex.AX.Services.Contracts.Documents.Pdf;

/// <summary>
/// Serializable data transfer object(DTO)
/// representing all metadata information attached to a PDF document.
/// </summary>
[Serializable]
internal sealed class PdfInformationDto
{
    /// <summary>
    /// PDF document's author.
    /// </summary>
    public string? Author { get; init; }

    /// <summary>
    /// PDF document's creator.
    /// </summary>
    public string? Creator { get; init; }

    /// <summary>
    /// PDF document's keywords.
    /// </summary>
    public string? Keywords { get; init; }

    /// <summary>
    /// PDF document's producer.
    /// </summary>
    public string? Producer { get; init; }

    /// <summary>
    /// PDF document's subject.
    /// </summary>
    public string? Subject { get; init; }

    /// <summary>
    /// PDF document's title.
    /// </summary>
    public string? Title { get; init; }

    /// <summary>
    /// PDF document's custom properties.
    /// </summary>
    public PdfCustomPropertyDto[] CustomProperties { get; init; } = [];

    /// <summary>
    /// PDF document's XMP metadata XML document.
    /// </summary>
    public string? XmpMetadataXml { get; init; }

    /// <summary>
    /// Gets the total number of pages in the PDF document.
    /// </summary>
    public int PageCount { get; init; }
}
