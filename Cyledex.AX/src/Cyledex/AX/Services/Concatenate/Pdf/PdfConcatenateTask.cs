/*
 * Concatenates a list of PDF byte arrays into one PDF by checking each item, wrapping the bytes as
 * sequential payloads and passing them to the PDF service gateway. Validation errors and gateway
 * errors both surface as DocPdfConcatenateException, with the failing document's index where one
 * is known.
 */
using System.Collections;
using System.Collections.Generic;
using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Documents.Pdf.Concatenate;
using Cyledex.AX.Services.Contracts.Documents.Pdf;
using Cyledex.AX.Services.Documents.Pdf;
using Cyledex.IsolatedServices.Buffers;

namespace Cyledex.AX.Services.Concatenate.Pdf
{
    internal sealed class PdfConcatenateTask : PdfConcatenateTaskBase
    {
        private static PdfServiceGateway GetPdfServiceGateway()
        {
            return Bootstrapper.GetService<PdfServiceGateway>();
        }

        protected override byte[] Concatenate(ArrayList documents)
        {
            List<byte[]> pdfDocuments = new List<byte[]>();
            for (int index = 0; index < documents.Count; index++)
            {
                byte[] document = documents[index] as byte[];
                if (document == null)
                {
                    throw new DocPdfConcatenateException(GetErrorMessage(), DocPdfConcatenateError.InvalidObjectType, index, null);
                }

                // Items are checked in order, and the first bad one stops the run with its
                // position reported as the index. Nothing is sent to the gateway until every item
                // passes.
                if (!PdfConcatenateTaskBase.IsPdf(document))
                {
                    throw new DocPdfConcatenateException(GetErrorMessage(), DocPdfConcatenateError.InvalidPdfFormat, index, null);
                }

                pdfDocuments.Add(document);
            }

            try
            {
                // Each byte array is wrapped as a sequential-access payload, and the set is given
                // to the gateway's concatenation call, whose byte array is returned.
                return BinaryPayloadHelper.UsePayloads<byte[], byte[]>(
                    pdfDocuments,
                    bytes => BinaryPayload.FromBytes(bytes, AccessPattern.Sequential),
                    payloads => GetPdfServiceGateway().ConcatenatePdfSharp(payloads));
            }
            catch (PdfConcatenateException ex)
            {
                DocPdfConcatenateError error;
                switch (ex.ErrorCode)
                {
                    case PdfConcatenateErrorCode.EncryptedDocument:
                        error = DocPdfConcatenateError.EncryptedDocument;
                        break;
                    case PdfConcatenateErrorCode.InvalidFormat:
                        error = DocPdfConcatenateError.InvalidPdfFormat;
                        break;
                    default:
                        error = DocPdfConcatenateError.ConcatenateFailed;
                        break;
                }

                // A negative index from the gateway means no specific document, so it becomes null
                // rather than a position.
                int? documentIndex = ex.DocumentIndex < 0 ? (int?)null : ex.DocumentIndex;
                throw new DocPdfConcatenateException(GetErrorMessage(), error, documentIndex, ex);
            }
        }
    }
}
