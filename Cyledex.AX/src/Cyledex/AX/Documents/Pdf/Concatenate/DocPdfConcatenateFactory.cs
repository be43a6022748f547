/*
 * Merges a list of PDFs into one PDF byte array. Every list item is first checked to be a byte
 * array holding a PDF. Each item is then wrapped in a random-read BinaryPayload, and the payloads
 * are passed to the PdfServiceGateway resolved from the Bootstrapper. Validation failures and
 * PdfConcatenateException errors from the service are both raised as DocPdfConcatenateException,
 * with the failing item's index where it is known.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using Cyledex.AX.Services.Contracts.Documents.Pdf;
using Cyledex.AX.Services.Documents.Pdf;
using Cyledex.AX.CompositionRoot;
using Cyledex.IsolatedServices.Buffers;

namespace Cyledex.AX.Documents.Pdf.Concatenate
{
    /// <summary>
    /// 
    /// Concatenates multiple pdf documents to one pdf document.
    /// Requires a list of pdf documents;
    /// Concatenation is made in the same order as the list items.
    /// 
    /// </summary>
    internal sealed class DocPdfConcatenateFactory : DocConcatenateFactoryBase
    {
        /// <summary>
        /// The gateway is resolved again on every call instead of being kept in a field; here it is
        /// only needed inside toBytes.
        /// </summary>
        private static PdfServiceGateway ConcatenatePdfService()
        {
            return Bootstrapper.GetService<PdfServiceGateway>();
        }

        protected override byte[] ConcatenateFiles(ArrayList stack)
        {
            var pdfBytes = new List<byte[]>();

            // All items are checked before any payload is built, so an invalid item anywhere stops
            // the merge before the service runs; an empty list passes this loop unchanged.
            for (int i = 0; i < stack.Count; i++)
            {
                // The as cast gives null for both a null item and a non-byte-array item, so both
                // report InvalidObjectType with that index.
                var currObj = stack[i] as byte[];
                if (currObj == null)
                    throw new DocPdfConcatenateException(ConcatenateFilesPrecondition(), DocPdfConcatenateError.InvalidObjectType, documentIndex: i);

                if (!IsPdf(currObj))
                    throw new DocPdfConcatenateException(ConcatenateFilesPrecondition(), DocPdfConcatenateError.InvalidPdfFormat, documentIndex: i);

                pdfBytes.Add(currObj);
            }

            try
            {
                Func<byte[], BinaryPayload> toPayload = bytes =>
                {
                    return BinaryPayload.FromBytes(bytes, AccessPattern.RandomRead);
                };
                Func<BinaryPayload[], byte[]> toBytes = payloads =>
                {
                    return ConcatenatePdfService().ConcatenatePdf(payloads);
                };

                return BinaryPayloadHelper.UsePayloads(pdfBytes, toPayload, toBytes);
            }           
            catch (PdfConcatenateException ex)
            {
                // EncryptedDocument maps to EncryptedDocument, InvalidFormat maps to
                // InvalidPdfFormat, and any other service code becomes ConcatenateFailed.
                var errorCode = ex.ErrorCode == PdfConcatenateErrorCode.EncryptedDocument
                    ? DocPdfConcatenateError.EncryptedDocument
                    : ex.ErrorCode == PdfConcatenateErrorCode.InvalidFormat
                        ? DocPdfConcatenateError.InvalidPdfFormat
                        : DocPdfConcatenateError.ConcatenateFailed;

                // A negative service index becomes null, so -1 gives no index while 3 gives 3; the
                // service exception is kept as the inner exception, and other exception types
                // propagate unchanged.
                throw new DocPdfConcatenateException(
                    ConcatenateFilesPrecondition(),
                    errorCode,
                    documentIndex: ex.DocumentIndex >= 0 ? ex.DocumentIndex : (int?)null,
                    innerEx: ex);
            }
        }
    }
}
