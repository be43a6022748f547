using Cyledex.AX.ResourceFiles.Localization;
using System;

namespace Cyledex.AX.Documents.Pdf.Concatenate
{
    internal static class DocPdfConcatenateErrorExtentions
    {
        /// <summary>
        /// The result is the engine-level failure message, followed by a space and a
        /// reason-specific detail when one exists.
        /// </summary>
        internal static string ToLocalizedMessage(this DocPdfConcatenateError reason, DocPdfConcatenateEngine engine, int? sourceDocumentIndex)
        {
            // A null index becomes 0 for formatting. Reasons whose messages take no index ignore
            // it, so for them the substituted 0 never appears.
            sourceDocumentIndex = sourceDocumentIndex ?? 0;

            var msg = string.Format(Messages.PdfConcatenateConcatenateFailed, engine);
            
            // Only the per-source reasons insert the index into their message. ConcatenateFailed
            // and unknown reasons give no detail text, so only the engine message is used.
            string innerMsg = reason switch
            {
                DocPdfConcatenateError.InvalidObjectType => string.Format(Messages.PdfConcatenateInvalidObjectType, sourceDocumentIndex),
                DocPdfConcatenateError.InvalidPdfFormat => string.Format(Messages.PdfConcatenateInvalidPdfFormat, sourceDocumentIndex),
                DocPdfConcatenateError.EncryptedDocument => string.Format(Messages.PdfConcatenateEncryptedDocument, sourceDocumentIndex),
                DocPdfConcatenateError.OpenSourceDocumentFailed => string.Format(Messages.PdfConcatenateOpenSourceDocumentFailed, sourceDocumentIndex),
                DocPdfConcatenateError.RemoveSignaturesFailed => string.Format(Messages.PdfConcatenateRemoveSignaturesFailed, sourceDocumentIndex),
                DocPdfConcatenateError.AddAttachmentFailed => string.Format(Messages.PdfConcatenateAddAttachmentFailed, sourceDocumentIndex),
                DocPdfConcatenateError.ResolveAnnotationsFailed => string.Format(Messages.PdfConcatenateResolveAnnotationsFailed, sourceDocumentIndex),
                DocPdfConcatenateError.CopyDocumentInfoFailed => string.Format(Messages.PdfConcatenateCopyDocumentInfoFailed, sourceDocumentIndex),
                DocPdfConcatenateError.CopyPagesFailed => string.Format(Messages.PdfConcatenateCopyPagesFailed, sourceDocumentIndex),
                DocPdfConcatenateError.CopyOutlinesFailed => string.Format(Messages.PdfConcatenateCopyOutlinesFailed, sourceDocumentIndex),
                DocPdfConcatenateError.CopyXmpMetadataFailed => string.Format(Messages.PdfConcatenateCopyXmpMetadataFailed, sourceDocumentIndex),
                DocPdfConcatenateError.OpenConcatenatedDocumentFailed => Messages.PdfConcatenateOpenConcatenatedDocumentFailed,
                DocPdfConcatenateError.RemoveJavaScriptFailed => Messages.PdfConcatenateRemoveJavaScriptFailed,
                DocPdfConcatenateError.FixAttachmentsFailed => Messages.PdfConcatenateFixAttachmentsFailed,
                DocPdfConcatenateError.ConcatenateFailed => string.Empty,
                DocPdfConcatenateError.SaveFinalDocumentFailed => Messages.PdfConcatenateSaveFinalDocumentFailed,
                _ => string.Empty
            };

            // The separating space is added only when a detail exists, which avoids a trailing
            // space.
            return !string.IsNullOrEmpty(innerMsg) ? msg + " " + innerMsg : msg;
        }
    }


    /// <summary>
    /// The exception that is thrown when a file (document) concatenation operation fails.
    /// </summary>
    public sealed class DocPdfConcatenateException : Exception
    {
        private readonly DocPdfConcatenateEngine engine;
        private readonly DocPdfConcatenateError reason;
        private readonly int? sourceDocumentIndex;

        /// <summary>
        /// The message is built from the same engine, reason and index that the exception exposes,
        /// so Message and the properties agree.
        /// </summary>
        private static string ComposeExceptionMessage(DocPdfConcatenateEngine engine, DocPdfConcatenateError reason, int? sourceDocumentIndex)
            => reason.ToLocalizedMessage(engine, sourceDocumentIndex);


        /// <summary>
        /// The concatenation engine in which the exception happened.
        /// </summary>
        public DocPdfConcatenateEngine Engine => engine;

        /// <summary>
        /// The cause of the error.
        /// </summary>
        public DocPdfConcatenateError Reason => reason;

        /// <summary>
        /// If <see cref="Reason"/> is <see cref="DocPdfConcatenateError.InvalidObjectType"/>, 
        /// <see cref="DocPdfConcatenateError.InvalidPdfFormat"/>, <see cref="DocPdfConcatenateError.EncryptedDocument"/>, 
        /// <see cref="DocPdfConcatenateError.OpenSourceDocumentFailed"/>, <see cref="DocPdfConcatenateError.RemoveSignaturesFailed"/>, 
        /// <see cref="DocPdfConcatenateError.AddAttachmentFailed"/>, <see cref="DocPdfConcatenateError.ResolveAnnotationsFailed"/>, 
        /// <see cref="DocPdfConcatenateError.CopyDocumentInfoFailed"/>, <see cref="DocPdfConcatenateError.CopyPagesFailed"/>, 
        /// <see cref="DocPdfConcatenateError.CopyOutlinesFailed"/> or <see cref="DocPdfConcatenateError.CopyXmpMetadataFailed"/>
        /// the value will be zero-based index within an instance of <see cref="Concatenate.DocPdfConcatenateOptions.Concatenations"/> for which the operation failed.
        /// If <see cref="Reason"/> is <see cref="DocPdfConcatenateError.ConcatenateFailed"/>, the value will be the 
        /// zero-based index of the source document that failed within an instance of <see cref="Concatenate.DocPdfConcatenation.Sources"/>.
        /// Otherwise the value will be <see langword="null"/>.
        /// </summary>
        public int? SourceDocumentIndex => sourceDocumentIndex;
    }
}
