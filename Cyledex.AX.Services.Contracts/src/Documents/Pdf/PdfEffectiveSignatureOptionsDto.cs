namespace Cyledex.AX.Services.Contracts.Documents.Pdf;

/// <summary>
/// Serializable DTO with normalized digital signature options for a PDF document.
/// </summary>
[Serializable]
internal sealed record PdfEffectiveSignatureOptionsDto
{
    /// <summary>
    /// Gets the digital signature standard used to sign the PDF document.
    /// </summary>
    public required PdfSignatureCryptoStandard SignatureType { get; init; }

    /// <summary>
    /// Gets a value indicating whether LTV information should be embedded in the PDF document signature.
    /// </summary>
    public required bool EnsureLtvSignature { get; init; }

    /// <summary>
    /// Gets the source of LTV (Long-Term Validation) revocation information.
    /// </summary>
    public required PdfLtvRevocationSource LtvRevocationSource { get; init; }

    /// <summary>
    /// Gets the hash algorithm used to compute the signature digest for the PDF document.
    /// </summary>
    public required string DigestAlgorithm { get; init; }
}
