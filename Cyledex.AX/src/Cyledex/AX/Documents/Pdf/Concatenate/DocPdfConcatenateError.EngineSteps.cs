/*
 * Error codes for PDF concatenation; InvalidObjectType through EncryptedDocument describe rejected
 * input, and each later member names a processing step that failed.
 */
namespace Cyledex.AX.Documents.Pdf.Concatenate
{
    public enum DocPdfConcatenateError
    {
        InvalidObjectType = 0,
        InvalidPdfFormat = 1,
        EncryptedDocument = 2,
        OpenSourceDocumentFailed = 3,
        RemoveSignaturesFailed = 4,
        AddAttachmentFailed = 5,
        ResolveAnnotationsFailed = 6,
        CopyDocumentInfoFailed = 7,
        CopyPagesFailed = 8,
        CopyOutlinesFailed = 9,
        CopyXmpMetadataFailed = 10,
        OpenConcatenatedDocumentFailed = 11,
        RemoveJavaScriptFailed = 12,
        FixAttachmentsFailed = 13,
        ConcatenateFailed = 14,
        SaveFinalDocumentFailed = 15
    }
}
