using System.Runtime.Serialization;

namespace Cyledex.AX.Services.Contracts.Documents.Pdf;

/// <summary>
/// Exception thrown when a PDF document concatenation error occurs.
/// </summary>
/// <remarks>
/// <para>
/// This type is serializable so it can correctly propagate from the isolated worker process
/// back to the main AX process.
/// </para>
/// </remarks>
[Serializable]
internal sealed class PdfConcatenateException : Exception
{
    /// <summary>
    /// A value that describes the type of the concatenate error.
    /// </summary>
    public PdfConcatenateErrorCode ErrorCode { get; }

    /// <summary>
    /// The zero-based index of the source document in the input list, or -1 when not specified.
    /// </summary>
    public int DocumentIndex { get; }

    /// <summary>
    /// Initializes a new PDF concatenation exception.
    /// </summary>
    /// <param name="errorCode">Error category.</param>
    /// <param name="documentIndex">Optional source document index in the input list.</param>
    /// <param name="message">Exception message.</param>
    public PdfConcatenateException(PdfConcatenateErrorCode errorCode, int? documentIndex, string message) : base(message)
    {
        // Assigned from the constructor argument only; the property has no setter, so the code
        // cannot change after construction.
        ErrorCode = errorCode;
        // A null index is stored as -1, so the property always holds a plain int that survives
        // serialization; a caller passing 2 gets 2, passing null gets -1.
        DocumentIndex = (int)(documentIndex is null ? (int?)-1 : documentIndex);

    }

    /// <summary>
    /// Deserialization constructor used when the exception crosses back from the worker process; it
    /// must read the same keys GetObjectData writes, or GetInt32 throws for a missing entry.
    /// </summary>
    private PdfConcatenateException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        // The error code travels as its integer value, so renumbering enum members would change
        // how codes sent by a worker are read by the main process.
        ErrorCode = (PdfConcatenateErrorCode)info.GetInt32(nameof(ErrorCode));
        DocumentIndex = info.GetInt32(nameof(DocumentIndex));
    }

    /// <inheritdoc />
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // Base data goes first so the message and stack trace are serialized alongside the custom
        // fields.
        base.GetObjectData(info, context);
        info.AddValue(nameof(ErrorCode), (int)ErrorCode);
        info.AddValue(nameof(DocumentIndex), DocumentIndex);
    }
}

/// <summary>
/// Exception thrown when a concatenate operation receives an input document
/// with an invalid PDF format.
/// </summary>
/// <remarks>
/// <para>
/// This type is serializable so it can correctly propagate from the isolated worker process
/// back to the main AX process.
/// </para>
/// </remarks>
[Serializable]
internal sealed class PdfInvalidFormatException : Exception
{
    /// <summary>
    /// Initializes a new invalid PDF format exception.
    /// </summary>
    /// <param name="message">Exception message.</param>
    public PdfInvalidFormatException(string message) : base(message) { }

    /// <summary>
    /// Required by binary serialization to rebuild the exception in the receiving process; there
    /// are no extra fields, so the base constructor restores everything.
    /// </summary>
    private PdfInvalidFormatException(SerializationInfo info, StreamingContext context) : base(info, context) { }

}
