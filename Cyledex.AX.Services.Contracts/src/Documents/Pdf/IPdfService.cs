/*
 * Singleton PDF contract covering concatenation, image and PDF/A conversion, encryption,
 * properties, attachments and signing. Operations that produce a document take a
 * BinaryPayloadConsumer and write the output into it instead of returning bytes. Queries such as
 * IsEncrypted or GetPdfProperties return their values directly.
 */
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Buffers;

namespace Cyledex.AX.Services.Contracts.Documents.Pdf;

[ServiceContract(ServiceLifetime.Singleton)]
internal interface IPdfService
{
    void ConcatenatePdf(BinaryPayload[] pdfDocuments, BinaryPayloadConsumer result);
    /// <summary>
    /// Use this method to merge multiple PDF documents into one with a possibly different page size and orientation for each PDF. 
    /// Note: This method ignores encrypted PDF documents.
    /// </summary>
    /// <param name="pdfDocuments">List of PDF documents to be concatenated</param>
    /// <param name="result"></param>
    void ConcatenatePdfSharp(BinaryPayload[] pdfDocuments, BinaryPayloadConsumer result);
    void ConvertPdfToImages(BinaryPayload pdf, PdfImageConversionOptionsDto options, BinaryPayloadConsumer result);
        
    void ConvertPdfToPdfA(BinaryPayload sourcePdf, PdfAConversionOptionsDto options,
        BinaryPayloadConsumer result);

    bool VerifyPdfA(BinaryPayload sourcePdf, PdfAConversionOptionsDto options);
    /// <summary>
    /// openPassword defaults to null, so callers may omit it.
    /// </summary>
    bool IsDigitallySigned(BinaryPayload sourcePdf, string openPassword = null);
    string GetPdfAConformanceLevel(BinaryPayload sourcePdf);

    void EncryptPdf(BinaryPayload sourcePdf, PdfEncryptionPropertiesDto properties, BinaryPayloadConsumer result);
    void DecryptPdf(BinaryPayload sourcePdf, string userPassword, string ownerPassword,
        BinaryPayloadConsumer result);

    bool IsEncrypted(BinaryPayload sourcePdf);
    PdfEncryptionPropertiesDto ReadPdfSecuritySettings(BinaryPayload sourcePdf, string openPassword);
    PdfInformationDto GetPdfProperties(BinaryPayload sourcePdf, string openPassword = null);
    /// <summary>
    /// Also takes an XmpMetadataUpdateCallback for the XMP metadata alongside the properties.
    /// </summary>
    void SetPdfProperties(BinaryPayload sourcePdf, PdfPropertiesDto properties,
        XmpMetadataUpdateCallback xmpCallback, BinaryPayloadConsumer result);
    void AddPdfAttachments(BinaryPayload sourcePdf, PdfAttachmentDto[] attachments,
        BinaryPayloadConsumer result);
    /// <summary>
    /// Returns the attachment descriptions as an array, while the attachment contents go to the
    /// separate contents consumer.
    /// </summary>
    PdfAttachmentInfoDto[] GetPdfAttachments(BinaryPayload sourcePdf, string openPassword,
        BinaryPayloadConsumer contents);

    /// <summary>
    /// Takes a SignatureProvider alongside the options; the signed document goes to the result
    /// consumer.
    /// </summary>
    void SignPdf(
        BinaryPayload sourcePdf,
        PdfSignatureOptionsDto options,
        SignatureProvider signatureProvider,
        BinaryPayloadConsumer result);

    /// <summary>
    /// Needs no source PDF: the options and signer name are enough to render the preview into the
    /// consumer.
    /// </summary>
    void GenerateSignatureAppearancePreview(
        PdfSignatureOptionsDto options,
        string signerName,
        BinaryPayloadConsumer result);
}
