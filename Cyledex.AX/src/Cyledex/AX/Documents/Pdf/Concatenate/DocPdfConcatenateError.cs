/*
 * Error categories reported by a failed PDF concatenation.
 */
namespace Cyledex.AX.Documents.Pdf.Concatenate
{
    public enum DocPdfConcatenateError
    {
        InvalidObjectType = 0,
        InvalidPdfFormat = 1,
        EncryptedDocument = 2,
        ConcatenateFailed = 3
    }
}
