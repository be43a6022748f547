/*
 * Failure reasons for PDF concatenation; ConcatenateFailed is the zero default.
 */
namespace Cyledex.AX.Services.Contracts.Documents.Pdf;

internal enum PdfConcatenateErrorCode
{
    ConcatenateFailed,
    EncryptedDocument,
    InvalidFormat
}
