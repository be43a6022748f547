namespace Cyledex.AX.Services.Contracts.Documents.Pdf;

/// <summary>
/// Serializable data transfer object(DTO)
/// representing a subset of allowed metadata settings when setting properties to a PDF document.
/// </summary>
[Serializable]
internal sealed class PdfPropertiesDto
{
    /// <summary>
    /// PDF document's author.
    /// </summary>
    public string? Author { get; init; }

    /// <summary>
    /// PDF document's subject.
    /// </summary>
    public string? Subject { get; init; }

    /// <summary>
    /// PDF document's title.
    /// </summary>
    public string? Title { get; init; }

    /// <summary>
    /// PDF document's keywords.
    /// </summary>
    public string? Keywords { get; init; }

    /// <summary>
    /// PDF document's custom properties.
    /// </summary>
    public PdfCustomPropertyDto[] CustomProperties { get; init; } = [];
}
