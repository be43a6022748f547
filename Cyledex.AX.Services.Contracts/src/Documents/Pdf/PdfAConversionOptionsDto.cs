namespace Cyledex.AX.Services.Contracts.Documents.Pdf;

/// <summary>
/// Data transfer object that stores the options used when converting a PDF document to the PDF/A format.
/// </summary>
/// <remarks>
/// This type is used internally to marshal PDF/A conversion settings  across service boundaries
/// (isolated worker processes) during document conversion.
/// </remarks>
[Serializable]
internal sealed class PdfAConversionOptionsDto
{
    /// <summary>
    /// The target PDF/A conformance level.
    /// </summary>
    /// <remarks>
    /// It defines the level of compliance with the PDF/A standard for long-term document preservation,
    /// as specified by the ISO 19005 standard.
    /// </remarks>
    public string PdfAConformanceLevel { get; init; } = "PdfA_3B";

    /// <summary>
    /// Gets the password required to modify the PDF document or its security settings.
    /// </summary>
    public string? OwnerPassword { get; init; }

    /// <summary>
    /// Gets the optional source XMP metadata XML document.
    /// For PDF/A-1a and PDF/A-1b conformance the metadata may be unspecified.
    /// For all other conformance levels the metadata must be specified.
    /// </summary>
    public string? SourceXmpMetadataXml { get; init; }
}
