/*
 * Forwards every IPdfService call to the wrapped implementation with the same arguments and
 * returns its result unchanged. Each method guards the call with an exception filter. When
 * ExceptionPassThroughFilter.ShouldWrap returns true, the exception is rethrown as
 * IsolatedServiceInvocationException carrying the interface name, the method name and the original
 * as inner exception; otherwise it propagates as thrown. The class derives from
 * InfiniteMarshalByRefObject, and PdfServiceFacade.Create receives an instance as object and casts
 * it back to this type. The portal keeps no state beyond the service and filter given to its
 * constructor.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Cyledex.IsolatedServices.Buffers;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.IsolatedServices.Service;

namespace Cyledex.AX.Services.Contracts.Documents.Pdf;

#pragma warning disable 1591

/// <summary>
/// DebuggerStepThrough makes the debugger step over these forwarding methods rather than into them.
/// </summary>
[DebuggerStepThrough]
internal sealed class PdfServicePortal : InfiniteMarshalByRefObject
{
        /// <summary>
        /// Every method delegates to this implementation; it is set once in the constructor and
        /// never replaced.
        /// </summary>
        private readonly IPdfService _service;
        /// <summary>
        /// Decides for each exception whether it is wrapped; exceptions it rejects leave the portal
        /// unchanged.
        /// </summary>
        private readonly ExceptionPassThroughFilter _exceptionPassThroughFilter;

        /// <summary>
        /// Neither argument is checked here, so a null shows up only once a method is called.
        /// </summary>
        public PdfServicePortal(IPdfService service, ExceptionPassThroughFilter exceptionPassThroughFilter)
        {
            _service = service;
            _exceptionPassThroughFilter = exceptionPassThroughFilter;
        }

        /// <summary>
        /// Each forwarding method carries this attribute and is excluded from coverage measurement.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void ConcatenatePdf(BinaryPayload[] pdfDocuments, BinaryPayloadConsumer result)
        {
            // The when filter is evaluated before the stack unwinds. ShouldWrap therefore sees the
            // exception with the service frames still active, and a false result lets it pass
            // without being caught and rethrown.
            try
            {
                // Arguments, including the result consumer, reach the service exactly as the
                // facade passed them.
                _service.ConcatenatePdf(pdfDocuments, result);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                // The method name is a string literal, not nameof, so renaming the method leaves
                // this text unchanged unless it is edited too.
                throw new Cyledex.IsolatedServices.IsolatedServiceInvocationException(nameof(IPdfService), "ConcatenatePdf", ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public void ConcatenatePdfSharp(BinaryPayload[] pdfDocuments, BinaryPayloadConsumer result)
        {
            try
            {
                _service.ConcatenatePdfSharp(pdfDocuments, result);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new Cyledex.IsolatedServices.IsolatedServiceInvocationException(nameof(IPdfService), "ConcatenatePdfSharp", ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public void ConvertPdfToImages(BinaryPayload pdf, PdfImageConversionOptionsDto options, BinaryPayloadConsumer result)
        {
            try
            {
                // pdf, options and result go to the service unchanged; this layer writes nothing
                // to result itself.
                _service.ConvertPdfToImages(pdf, options, result);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new Cyledex.IsolatedServices.IsolatedServiceInvocationException(nameof(IPdfService), "ConvertPdfToImages", ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public void ConvertPdfToPdfA(BinaryPayload sourcePdf, PdfAConversionOptionsDto options, BinaryPayloadConsumer result)
        {
            try
            {
                _service.ConvertPdfToPdfA(sourcePdf, options, result);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new Cyledex.IsolatedServices.IsolatedServiceInvocationException(nameof(IPdfService), "ConvertPdfToPdfA", ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public bool VerifyPdfA(BinaryPayload sourcePdf, PdfAConversionOptionsDto options)
        {
            try
            {
                // For value-returning methods the result goes back directly. The catch only
                // rethrows, so no default value is ever returned on failure.
                return _service.VerifyPdfA(sourcePdf, options);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new Cyledex.IsolatedServices.IsolatedServiceInvocationException(nameof(IPdfService), "VerifyPdfA", ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public bool IsDigitallySigned(BinaryPayload sourcePdf, string openPassword)
        {
            try
            {
                // openPassword is forwarded as given.
                return _service.IsDigitallySigned(sourcePdf, openPassword);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new Cyledex.IsolatedServices.IsolatedServiceInvocationException(nameof(IPdfService), "IsDigitallySigned", ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public string GetPdfAConformanceLevel(BinaryPayload sourcePdf)
        {
            try
            {
                return _service.GetPdfAConformanceLevel(sourcePdf);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new Cyledex.IsolatedServices.IsolatedServiceInvocationException(nameof(IPdfService), "GetPdfAConformanceLevel", ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public void EncryptPdf(BinaryPayload sourcePdf, PdfEncryptionPropertiesDto properties, BinaryPayloadConsumer result)
        {
            try
            {
                _service.EncryptPdf(sourcePdf, properties, result);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new Cyledex.IsolatedServices.IsolatedServiceInvocationException(nameof(IPdfService), "EncryptPdf", ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public void DecryptPdf(BinaryPayload sourcePdf, string userPassword, string ownerPassword, BinaryPayloadConsumer result)
        {
            try
            {
                // Both passwords are passed separately and unchanged; the portal does not inspect
                // them.
                _service.DecryptPdf(sourcePdf, userPassword, ownerPassword, result);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new Cyledex.IsolatedServices.IsolatedServiceInvocationException(nameof(IPdfService), "DecryptPdf", ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public bool IsEncrypted(BinaryPayload sourcePdf)
        {
            try
            {
                return _service.IsEncrypted(sourcePdf);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new Cyledex.IsolatedServices.IsolatedServiceInvocationException(nameof(IPdfService), "IsEncrypted", ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public PdfEncryptionPropertiesDto ReadPdfSecuritySettings(BinaryPayload sourcePdf, string openPassword)
        {
            try
            {
                // The returned DTO is handed straight back to the facade.
                return _service.ReadPdfSecuritySettings(sourcePdf, openPassword);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new Cyledex.IsolatedServices.IsolatedServiceInvocationException(nameof(IPdfService), "ReadPdfSecuritySettings", ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public PdfInformationDto GetPdfProperties(BinaryPayload sourcePdf, string openPassword)
        {
            try
            {
                return _service.GetPdfProperties(sourcePdf, openPassword);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new Cyledex.IsolatedServices.IsolatedServiceInvocationException(nameof(IPdfService), "GetPdfProperties", ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public void SetPdfProperties(BinaryPayload sourcePdf, PdfPropertiesDto properties, XmpMetadataUpdateCallback xmpCallback, BinaryPayloadConsumer result)
        {
            try
            {
                // xmpCallback and result are forwarded side by side; the portal does nothing with
                // either beyond passing them on.
                _service.SetPdfProperties(sourcePdf, properties, xmpCallback, result);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                // Wrapping keeps the original exception as inner, so callers can still inspect the
                // service's own exception type.
                throw new Cyledex.IsolatedServices.IsolatedServiceInvocationException(nameof(IPdfService), "SetPdfProperties", ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public void AddPdfAttachments(BinaryPayload sourcePdf, PdfAttachmentDto[] attachments, BinaryPayloadConsumer result)
        {
            try
            {
                _service.AddPdfAttachments(sourcePdf, attachments, result);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new Cyledex.IsolatedServices.IsolatedServiceInvocationException(nameof(IPdfService), "AddPdfAttachments", ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public PdfAttachmentInfoDto[] GetPdfAttachments(BinaryPayload sourcePdf, string openPassword, BinaryPayloadConsumer contents)
        {
            try
            {
                // The array comes back as the return value and contents is passed on. The facade
                // disconnects contents only after this method returns or throws.
                return _service.GetPdfAttachments(sourcePdf, openPassword, contents);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new Cyledex.IsolatedServices.IsolatedServiceInvocationException(nameof(IPdfService), "GetPdfAttachments", ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public void SignPdf(BinaryPayload sourcePdf, PdfSignatureOptionsDto options, SignatureProvider signatureProvider, BinaryPayloadConsumer result)
        {
            try
            {
                // signatureProvider is passed on to the service unchanged, alongside options and
                // result.
                _service.SignPdf(sourcePdf, options, signatureProvider, result);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                // An exception thrown from inside signatureProvider during the service call
                // reaches this same filter, since it surfaces through _service.SignPdf.
                throw new Cyledex.IsolatedServices.IsolatedServiceInvocationException(nameof(IPdfService), "SignPdf", ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public void GenerateSignatureAppearancePreview(PdfSignatureOptionsDto options, string signerName, BinaryPayloadConsumer result)
        {
            try
            {
                // This is the only method here without a source PDF; its inputs are options and
                // signerName.
                _service.GenerateSignatureAppearancePreview(options, signerName, result);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                // The literal matches this method's name, as in every other method here.
                throw new Cyledex.IsolatedServices.IsolatedServiceInvocationException(nameof(IPdfService), "GenerateSignatureAppearancePreview", ex);
            }
        }
}
