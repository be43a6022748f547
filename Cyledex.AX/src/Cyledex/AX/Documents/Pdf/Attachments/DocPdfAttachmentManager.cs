/*
 * Adds attachments to a PDF held in a stream, or reads them back out, by validating the inputs,
 * wrapping streams as BinaryPayload values and handing them to the PDF service gateway. For
 * adding, each DocPdfAttachment is checked and converted to a PdfAttachmentDto whose Content
 * payload this class owns and disposes, both after the gateway call and when validation fails part
 * way. For reading, the gateway returns pairs of info and bytes, which become DocPdfAttachment
 * objects over read-only memory streams. Relationship values are mapped in both directions, and
 * unmatched values fall back to Unspecified. Both public methods check the license before anything
 * else.
 */
using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Framework.Collections;
using Cyledex.AX.Licensing;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Services.Documents.Pdf;
using Cyledex.IsolatedServices.Buffers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyledex.AX.Services.Contracts.Documents;
using Cyledex.AX.Services.Contracts.Documents.Pdf;

namespace Cyledex.AX.Documents.Pdf.Attachments
{
    /// <summary>
    /// Provides methods for managing PDF attachments of PDF documents.
    /// </summary>
    public static class DocPdfAttachmentManager
    {
        /// <summary>
        /// The gateway is looked up from the Bootstrapper on every call rather than being cached in
        /// a field.
        /// </summary>
        private static PdfServiceGateway EngineGateway() => Bootstrapper.GetService<PdfServiceGateway>();

        /// <summary>
        ///  Adds the specified PDF attachments to a PDF document, producing a new PDF document out of an existing document.
        /// </summary>
        /// <param name="sourceDocument">A PDF document that will be used as a source.</param>
        /// <param name="destinationDocument">A document where the PDF document with attachments will be saved.</param>
        /// <param name="attachments">An array with attachments to add.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="sourceDocument"/>, <paramref name="destinationDocument"/> or <paramref name="attachments"/> are null.</exception>
        /// <exception cref="ArgumentException">If <paramref name="attachments"/> are invalid.</exception>
        public static void AddAttachments(Stream sourceDocument, Stream destinationDocument, DocPdfAttachment[] attachments)
        {
            // The license check comes before argument validation, so an unlicensed call fails this
            // way even when the arguments are null.
            DocFullEditionFeature.PdfAttachments.CheckLicense();

            if (sourceDocument is null)
                throw new ArgumentNullException(nameof(sourceDocument), Messages.ValidationSourceDocumentStreamMissing);

            if (destinationDocument is null)
                throw new ArgumentNullException(nameof(destinationDocument), Messages.ValidationDestinationDocumentStreamMissing);

            // This is a reference comparison: passing the same stream instance as both source and
            // destination is rejected.
            if (sourceDocument == destinationDocument)
                throw new Exception(Messages.ValidationSourceAndDestinationDocumentStreamsAreSame);

            // The destination must be both readable and writable, not only writable.
            if (!destinationDocument.CanRead || !destinationDocument.CanWrite)
                throw new ArgumentNullException(nameof(destinationDocument), Messages.ValidationDestinationStreamNotReadableAndWritable);

            if (attachments is null)
                throw new ArgumentNullException(nameof(attachments), Messages.PdfAttachmentsMissing);

            if (attachments.Length == 0)
                throw new ArgumentNullException(nameof(attachments), Messages.PdfAttachmentsAtLeastOneAttachmentMustBeSpecified);

            // The source payload is disposed when the method returns, after the gateway has
            // finished writing the destination.
            using var inputDocumentData = BinaryPayload.FromStream(sourceDocument, AccessPattern.RandomRead);
            // Conversion runs before the try block because, if it throws, GetAttachmentsDtos has
            // already disposed whatever payloads it created.
            var attachmentDtos = GetAttachmentsDtos(attachments);

            try
            {
                EngineGateway().AddPdfAttachments(inputDocumentData, attachmentDtos, destinationDocument);
            }
            finally
            {
                // This runs whether the gateway succeeds or throws, so every attachment payload
                // created above is released.
                DisposeAttachments(attachmentDtos);
            }
        }

        /// <summary>
        /// Gets the attachments of a PDF document.
        /// </summary>
        /// <param name="sourceDocument">A PDF document to get its attachments.</param>
        /// <returns>A collection with PDF attachments; if there are no attachments, the collection is empty.</returns>
        public static DocReadOnlyCollection<DocPdfAttachment> GetAttachments(Stream sourceDocument)
        {
            DocFullEditionFeature.PdfAttachments.CheckLicense();

            if (sourceDocument is null)
                throw new ArgumentNullException(nameof(sourceDocument), Messages.ValidationSourceDocumentStreamMissing);

            using var inputDocumentData = BinaryPayload.FromStream(sourceDocument, AccessPattern.RandomRead);
            // DtosToDocuments materializes the list with ToList, so the returned collection does
            // not depend on the payload that is disposed on return.
            return DtosToDocuments(EngineGateway().GetPdfAttachments(inputDocumentData, null));
        }

        private static PdfAttachmentDto[] GetAttachmentsDtos(DocPdfAttachment[] attachments)
        {
            // The array is sized up front and its slots stay null until they are filled, so a
            // failure part way leaves trailing null entries.
            var attachmentsDtos = new PdfAttachmentDto[attachments.Length];

            try
            {
                for (var i = 0; i < attachments.Length; ++i)
                {
                    var docAttachment = attachments[i];

                    // The message carries the zero-based position; for example, a null third
                    // element reports position 2.
                    if (docAttachment is null)
                        throw new ArgumentNullException(nameof(attachments), string.Format(Messages.PdfAttachmentAtPositionMissing, i));

                    // Filenames that are empty or only whitespace, such as "  ", are rejected as
                    // well as null.
                    if (string.IsNullOrWhiteSpace(docAttachment.Filename))
                        throw new ArgumentNullException(nameof(attachments), string.Format(Messages.PdfAttachmentFilenameMissing, i));

                    if (docAttachment.Content is null)
                        throw new ArgumentNullException(nameof(attachments), string.Format(Messages.PdfAttachmentContentMissing, i, docAttachment.Filename));

                    if (!docAttachment.Content.CanRead)
                        throw new ArgumentNullException(nameof(attachments), string.Format(Messages.PdfAttachmentContentNotReadable, i, docAttachment.Filename));

                    // Only Content is wrapped as a payload; the text fields are copied unchanged,
                    // and Description and MimeType may be null.
                    attachmentsDtos[i] = new PdfAttachmentDto
                    {
                        Filename = docAttachment.Filename,
                        Description = docAttachment.Description,
                        MimeType = docAttachment.MimeType,
                        Relationship = DocRelationshipToDtoRelationship(docAttachment.Relationship),
                        Content = BinaryPayload.FromStream(docAttachment.Content, AccessPattern.RandomRead)
                    };
                }

                return attachmentsDtos;
            }
            catch
            {
                // For example, a failure at index 2 disposes the payloads already built at indexes
                // 0 and 1, and the null slots are skipped.
                DisposeAttachments(attachmentsDtos);
                throw;
            }
        }

        private static void DisposeAttachments(PdfAttachmentDto[] pdfAttachmentsDtos)
        {
            foreach (var attachment in pdfAttachmentsDtos)
            {
                // The null-conditional operators let the method handle unfilled slots and DTOs
                // that have no content.
                attachment?.Content?.Dispose();
            }
        }

        private static DocReadOnlyCollection<DocPdfAttachment> DtosToDocuments(IReadOnlyList<(PdfAttachmentInfoDto info, byte[] content)> resultDto)
        {
            // Each attachment's Content is a non-writable MemoryStream over the returned bytes, so
            // writing to it throws NotSupportedException.
            return new DocReadOnlyCollection<DocPdfAttachment>(resultDto.Select(t => new DocPdfAttachment
            {
                Filename = t.info.Filename,
                Description = t.info.Description,
                MimeType = t.info.MimeType,
                Relationship = DtoRelationshipToRelationship(t.info.Relationship.GetValueOrDefault()),
                Content = new MemoryStream(t.content, false)
            }).ToList());
        }

        private static PdfAttachmentRelationshipDto DocRelationshipToDtoRelationship(DocPdfAttachmentRelationship rel)
        {
            // Unspecified, and any value that is not one of the four named members, maps to
            // Unspecified.
            return rel switch
            {
                DocPdfAttachmentRelationship.Source => PdfAttachmentRelationshipDto.Source,
                DocPdfAttachmentRelationship.Data => PdfAttachmentRelationshipDto.Data,
                DocPdfAttachmentRelationship.Alternative => PdfAttachmentRelationshipDto.Alternative,
                DocPdfAttachmentRelationship.Supplement => PdfAttachmentRelationshipDto.Supplement,
                _ => PdfAttachmentRelationshipDto.Unspecified,
            };
        }

        private static DocPdfAttachmentRelationship DtoRelationshipToRelationship(PdfAttachmentRelationshipDto rel)
        {
            // This mirrors DocRelationshipToDtoRelationship, so the four named relationships
            // round-trip and every other value becomes Unspecified.
            return rel switch
            {
                PdfAttachmentRelationshipDto.Source => DocPdfAttachmentRelationship.Source,
                PdfAttachmentRelationshipDto.Data => DocPdfAttachmentRelationship.Data,
                PdfAttachmentRelationshipDto.Alternative => DocPdfAttachmentRelationship.Alternative,
                PdfAttachmentRelationshipDto.Supplement => DocPdfAttachmentRelationship.Supplement,
                _ => DocPdfAttachmentRelationship.Unspecified,
            };
        }
    }
}
