/*
 * Implements IPdfService on the calling side by routing every method through the IsolatedCallGate
 * into a PdfServicePortal, and returns whatever the portal returns. Each call is wrapped in a
 * lambda that captures the arguments, so the gate controls how the portal runs while the facade
 * only passes values through. Methods that take a BinaryPayloadConsumer disconnect it in a finally
 * block after the gate returns or throws, so the consumer stays connected only while the call
 * runs. Create is the factory: it takes the portal as object and casts it.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Buffers;
using Cyledex.IsolatedServices.Client;

namespace Cyledex.AX.Services.Contracts.Documents.Pdf;

#pragma warning disable 1591

/// <summary>
/// The attribute names the interface this class implements and the portal type that Create casts
/// to.
/// </summary>
[DebuggerStepThrough]
[ServiceFacade(typeof(IPdfService), typeof(PdfServicePortal), false)]
internal sealed class PdfServiceFacade : IPdfService
{
        private readonly PdfServicePortal _portal;
        private readonly IsolatedCallGate _callGate;

        /// <summary>
        /// Private, so outside code obtains instances through Create.
        /// </summary>
        private PdfServiceFacade(PdfServicePortal portal, IsolatedCallGate callGate)
        {
            _portal = portal;
            _callGate = callGate;
        }

        [Obfuscation(Exclude = true, ApplyToMembers = false)]
        public static PdfServiceFacade Create(object portal, IsolatedCallGate callGate)
        {
            // The portal arrives typed as object, so a value of any other type makes this cast
            // throw InvalidCastException before a facade exists.
            return new PdfServiceFacade((PdfServicePortal)portal, callGate);
        }

        public void ConcatenatePdf(BinaryPayload[] pdfDocuments, BinaryPayloadConsumer result)
        {
            try
            {
                // If Invoke throws, the finally below still disconnects result before the
                // exception leaves this method.
                _callGate.Invoke(() => _portal.ConcatenatePdf(pdfDocuments, result));
            }
            finally
            {
                // The null-conditional skips a null consumer. Without it, a NullReferenceException
                // thrown inside finally would replace any exception coming from the call.
                result?.Disconnect();
            }
        }

        public void ConcatenatePdfSharp(BinaryPayload[] pdfDocuments, BinaryPayloadConsumer result)
        {
            try
            {
                _callGate.Invoke(() => _portal.ConcatenatePdfSharp(pdfDocuments, result));
            }
            finally
            {
                result?.Disconnect();
            }
        }

        public void ConvertPdfToImages(BinaryPayload pdf, PdfImageConversionOptionsDto options, BinaryPayloadConsumer result)
        {
            try
            {
                // result stays connected only while Invoke runs, and the finally disconnects it on
                // both success and failure.
                _callGate.Invoke(() => _portal.ConvertPdfToImages(pdf, options, result));
            }
            finally
            {
                result?.Disconnect();
            }
        }

        public void ConvertPdfToPdfA(BinaryPayload sourcePdf, PdfAConversionOptionsDto options, BinaryPayloadConsumer result)
        {
            try
            {
                _callGate.Invoke(() => _portal.ConvertPdfToPdfA(sourcePdf, options, result));
            }
            finally
            {
                result?.Disconnect();
            }
        }

        /// <summary>
        /// There is no consumer here and nothing to release.
        /// </summary>
        public bool VerifyPdfA(BinaryPayload sourcePdf, PdfAConversionOptionsDto options)
        {
            return _callGate.Invoke(() => _portal.VerifyPdfA(sourcePdf, options));
        }

        public bool IsDigitallySigned(BinaryPayload sourcePdf, string openPassword)
        {
            // The bool from the portal is returned as-is through the gate's generic Invoke.
            return _callGate.Invoke(() => _portal.IsDigitallySigned(sourcePdf, openPassword));
        }

        public string GetPdfAConformanceLevel(BinaryPayload sourcePdf)
        {
            // A null returned by the service passes through as null.
            return _callGate.Invoke(() => _portal.GetPdfAConformanceLevel(sourcePdf));
        }

        public void EncryptPdf(BinaryPayload sourcePdf, PdfEncryptionPropertiesDto properties, BinaryPayloadConsumer result)
        {
            try
            {
                _callGate.Invoke(() => _portal.EncryptPdf(sourcePdf, properties, result));
            }
            finally
            {
                result?.Disconnect();
            }
        }

        public void DecryptPdf(BinaryPayload sourcePdf, string userPassword, string ownerPassword, BinaryPayloadConsumer result)
        {
            try
            {
                _callGate.Invoke(() => _portal.DecryptPdf(sourcePdf, userPassword, ownerPassword, result));
            }
            finally
            {
                result?.Disconnect();
            }
        }

        public bool IsEncrypted(BinaryPayload sourcePdf)
        {
            return _callGate.Invoke(() => _portal.IsEncrypted(sourcePdf));
        }

        public PdfEncryptionPropertiesDto ReadPdfSecuritySettings(BinaryPayload sourcePdf, string openPassword)
        {
            return _callGate.Invoke(() => _portal.ReadPdfSecuritySettings(sourcePdf, openPassword));
        }

        public PdfInformationDto GetPdfProperties(BinaryPayload sourcePdf, string openPassword)
        {
            return _callGate.Invoke(() => _portal.GetPdfProperties(sourcePdf, openPassword));
        }

        public void SetPdfProperties(BinaryPayload sourcePdf, PdfPropertiesDto properties, XmpMetadataUpdateCallback xmpCallback, BinaryPayloadConsumer result)
        {
            try
            {
                // Only result is disconnected afterwards; xmpCallback is handed to the portal and
                // left as it is.
                _callGate.Invoke(() => _portal.SetPdfProperties(sourcePdf, properties, xmpCallback, result));
            }
            finally
            {
                result?.Disconnect();
            }
        }

        public void AddPdfAttachments(BinaryPayload sourcePdf, PdfAttachmentDto[] attachments, BinaryPayloadConsumer result)
        {
            try
            {
                _callGate.Invoke(() => _portal.AddPdfAttachments(sourcePdf, attachments, result));
            }
            finally
            {
                result?.Disconnect();
            }
        }

        public PdfAttachmentInfoDto[] GetPdfAttachments(BinaryPayload sourcePdf, string openPassword, BinaryPayloadConsumer contents)
        {
            try
            {
                // The return value is computed before the finally runs, so contents is
                // disconnected after the attachment info array has been obtained but before the
                // caller receives it.
                return _callGate.Invoke(() => _portal.GetPdfAttachments(sourcePdf, openPassword, contents));
            }
            finally
            {
                contents?.Disconnect();
            }
        }

        public void SignPdf(BinaryPayload sourcePdf, PdfSignatureOptionsDto options, SignatureProvider signatureProvider, BinaryPayloadConsumer result)
        {
            try
            {
                // signatureProvider is passed through untouched; as in the other methods, only the
                // consumer is disconnected in finally.
                _callGate.Invoke(() => _portal.SignPdf(sourcePdf, options, signatureProvider, result));
            }
            finally
            {
                result?.Disconnect();
            }
        }

        public void GenerateSignatureAppearancePreview(PdfSignatureOptionsDto options, string signerName, BinaryPayloadConsumer result)
        {
            try
            {
                // Besides result, the portal receives only options and signerName as input; there
                // is no source PDF.
                _callGate.Invoke(() => _portal.GenerateSignatureAppearancePreview(options, signerName, result));
            }
            finally
            {
                result?.Disconnect();
            }
        }
}
