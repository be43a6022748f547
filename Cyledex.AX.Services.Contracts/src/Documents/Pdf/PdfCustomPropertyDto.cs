namespace Cyledex.AX.Services.Contracts.Documents.Pdf;

/// <summary>
/// Serializable data transfer object (DTO)
/// representing a custom property attached to a PDF document.
/// </summary>
[Serializable]
internal sealed class PdfCustomPropertyDto
{
    /// <summary>
    /// PDF custom property name.
    /// </summary>
    public required string Name { get; init; }

    /// <summary>
    /// PDF custom property value.
    /// </summary>
    public string? Value { get; init; }
}
