using System.Runtime.Serialization;

namespace Cyledex.AX.Services.Contracts.Documents.Pdf;


/// <summary>
/// Exception thrown when the signature font size is smaller than the minimum allowed.
/// </summary>
/// <remarks>
/// <para>
/// This type is serializable so it can correctly propagate from the isolated worker process
/// back to the main AX process.
/// </para>
/// </remarks>
[Serializable]
internal sealed class PdfSignatureFontTooSmallException : Exception
{
    /// <summary>
    /// Initializes a new exception indicating that the resolved signature font size is
    /// below the minimum allowed threshold.
    /// </summary>
    /// <param name="message">Human-readable exception message describing the failure.</param>
    public PdfSignatureFontTooSmallException(string message) : base(message) { }

    /// <summary>
    /// Deserialization constructor needed for this exception to be rebuilt after crossing from the
    /// isolated worker process. It has no fields of its own, so the base constructor restores the
    /// message and stack data; adding a field later also requires a GetObjectData override and
    /// matching reads here.
    /// </summary>
    private PdfSignatureFontTooSmallException(SerializationInfo info, StreamingContext context) : base(info, context) { }

}



/// <summary>
/// Exception thrown when the signature font size is larger than the maximum allowed.
/// </summary>
/// <remarks>
/// <para>
/// This type is serializable so it can correctly propagate from the isolated worker process
/// back to the main AX process.
/// </para>
/// </remarks>
[Serializable]
internal sealed class PdfSignatureFontTooBigException : Exception
{
    /// <summary>
    /// Initializes a new exception indicating that the resolved signature font size exceeds
    /// the maximum allowed value.
    /// </summary>
    /// <param name="message">Human-readable exception message describing the failure.</param>
    public PdfSignatureFontTooBigException(string message) : base(message) { }

    /// <summary>
    /// Deserialization constructor needed for the exception to be rebuilt in the main process. Only
    /// base exception state is carried, so any details about the font size must already be in the
    /// message text.
    /// </summary>
    private PdfSignatureFontTooBigException(SerializationInfo info, StreamingContext context) : base(info, context) { }

}



/// <summary>
/// Exception thrown when the PDF signature appearance rectangle is smaller than the minimum allowed size.
/// </summary>
/// <remarks>
/// <para>
/// This type is serializable so it can correctly propagate from the isolated worker process
/// back to the main AX process.
/// </para>
/// </remarks>
[Serializable]
internal sealed class PdfSignatureRectangleTooSmallException : Exception
{
    /// <summary>
    /// Initializes a new exception indicating that the configured signature rectangle
    /// is below the minimum supported width or height threshold.
    /// </summary>
    /// <param name="message">Human-readable exception message describing the failure.</param>
    public PdfSignatureRectangleTooSmallException(string message) : base(message) { }

    /// <summary>
    /// Deserialization constructor used when the exception is transported back from the worker.
    /// Width and height are not stored separately; the receiving side sees only the message.
    /// </summary>
    private PdfSignatureRectangleTooSmallException(SerializationInfo info, StreamingContext context) : base(info, context) { }

}



/// <summary>
/// Exception thrown when the user-defined PDF page for signature placement is invalid.
/// </summary>
/// <remarks>
/// <para>
/// This type is serializable so it can correctly propagate from the isolated worker process
/// back to the main AX process.
/// </para>
/// </remarks>
[Serializable]
internal sealed class PdfSignatureInvalidUserDefinedPageException : Exception
{
    /// <summary>
    /// Initializes a new exception indicating that the selected signature target page
    /// is outside the valid document page range or otherwise invalid.
    /// </summary>
    /// <param name="message">Human-readable exception message describing the failure.</param>
    public PdfSignatureInvalidUserDefinedPageException(string message) : base(message) { }

    /// <summary>
    /// Deserialization constructor required to rebuild the exception across the process boundary.
    /// The offending page number is not kept as a field, so callers cannot read it back except from
    /// the message.
    /// </summary>
    private PdfSignatureInvalidUserDefinedPageException(SerializationInfo info, StreamingContext context) : base(info, context) { }
}



/// <summary>
/// Exception thrown when the resolved signature horizontal offset is negative.
/// </summary>
/// <remarks>
/// <para>
/// This type is serializable so it can correctly propagate from the isolated worker process
/// back to the main AX process.
/// </para>
/// </remarks>
[Serializable]
internal sealed class PdfSignatureHorizontalOffsetNegativeException : Exception
{
    /// <summary>
    /// Initializes a new exception indicating that the computed signature X-position
    /// results in a negative horizontal offset from the page origin.
    /// </summary>
    /// <param name="message">Human-readable exception message describing the failure.</param>
    public PdfSignatureHorizontalOffsetNegativeException(string message) : base(message) { }

    /// <summary>
    /// Deserialization constructor required so the main process receives this exact type rather
    /// than a failure to deserialize. Only base exception state is restored.
    /// </summary>
    private PdfSignatureHorizontalOffsetNegativeException(SerializationInfo info, StreamingContext context) : base(info, context) { }
}



/// <summary>
/// Exception thrown when the resolved signature vertical offset is negative.
/// </summary>
/// <remarks>
/// <para>
/// This type is serializable so it can correctly propagate from the isolated worker process
/// back to the main AX process.
/// </para>
/// </remarks>
[Serializable]
internal sealed class PdfSignatureVerticalOffsetNegativeException : Exception
{
    /// <summary>
    /// Initializes a new exception indicating that the computed signature Y-position
    /// results in a negative vertical offset from the page origin.
    /// </summary>
    /// <param name="message">Human-readable exception message describing the failure.</param>
    public PdfSignatureVerticalOffsetNegativeException(string message) : base(message) { }

    /// <summary>
    /// Deserialization constructor required for transport back from the isolated worker. Like the
    /// other placement exceptions, it carries no custom fields, so nothing beyond base state needs
    /// restoring.
    /// </summary>
    private PdfSignatureVerticalOffsetNegativeException(SerializationInfo info, StreamingContext context) : base(info, context) { }
}
