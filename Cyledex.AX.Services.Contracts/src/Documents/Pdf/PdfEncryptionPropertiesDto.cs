namespace Cyledex.AX.Services.Contracts.Documents.Pdf;

/// <summary>
/// Data transfer object that stores the encryption operation properties to be used when encrypting a PDF document.
/// </summary>
/// <remarks>
/// This type is used internally to marshal PDF document encryption settings  across service boundaries
/// (isolated worker processes) during document encryption.
/// </remarks>
[Serializable]
internal sealed class PdfEncryptionPropertiesDto
{
    /// <summary>
    /// Gets the algorithm used to encrypt the content and metadata of a PDF document.
    /// </summary>
    public string EncryptionAlgorithm { get; init; } = "Encryption_AES_128bit";

    /// <summary>
    /// Gets the user password used to open and view an encrypted PDF document.
    /// </summary>
    public string? UserPassword { get; init; }

    /// <summary>
    /// Gets the password required to modify the PDF document or its security settings.
    /// </summary>
    public string? OwnerPassword { get; init; }

    /// <summary>
    /// Gets a value indicating whether the encrypted PDF document content can be modified.
    /// </summary>
    public bool AllowModifyContents { get; init; }

    /// <summary>
    /// Gets a value indicating whether text and other content in the PDF document can be copied.
    /// </summary>
    public bool AllowCopy { get; init; }

    /// <summary>
    /// Gets a value indicating whether annotations and form fields in the PDF document can be modified.
    /// </summary>
    public bool AllowModifyAnnotations { get; init; }

    /// <summary>
    /// Gets a value indicating whether form fields in the PDF document can be filled in.
    /// </summary>
    public bool AllowFillIn { get; init; }

    /// <summary>
    /// Gets a value indicating whether screen reader access to the PDF document content is allowed.
    /// </summary>
    public bool AllowScreenReaders { get; init; }

    /// <summary>
    /// Gets a value indicating whether the PDF document can be assembled (merging multiple PDF files into one new PDF file).
    /// </summary>
    public bool AllowAssembly { get; init; }

    /// <summary>
    /// Gets a value indicating whether printing of the PDF document is allowed.
    /// </summary>
    public bool AllowPrinting { get; init; }
}
