/*
 * Exception for PDF concatenation failures, carrying an error category and, when known, the
 * zero-based position in the input list of the document that caused it.
 */
using System;
using Cyledex.AX.Framework.ErrorHandling.CheckedExceptions;

namespace Cyledex.AX.Documents.Pdf.Concatenate
{
    public class DocPdfConcatenateException : CyledexServiceException
    {
        public DocPdfConcatenateError ErrorCode { get; }

        public int? DocumentIndex { get; }

        public DocPdfConcatenateException(
            string message,
            DocPdfConcatenateError errorCode,
            int? documentIndex = null,
            Exception innerEx = null) : base(message, innerEx)
        {
            ErrorCode = errorCode;
            DocumentIndex = documentIndex;
        }
    }
}
