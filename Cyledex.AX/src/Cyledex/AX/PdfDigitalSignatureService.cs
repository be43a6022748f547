/*
 * Connects PDF signing to an IPkcs7SignatureService that is resolved from the Bootstrapper on
 * every call. Callers first build a request DTO from the certificate and the effective options,
 * then pass it on to estimate the signature size, collect LTV material or produce the signed CMS.
 * That last step lends the private key to the service through a nested RawSigner adapter. Both of
 * the service's exception types are turned into this library's own document and certificate
 * exceptions before they leave.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using Cyledex.IsolatedServices.Buffers;
using Cyledex.AX.Certificates;
using Cyledex.AX.Documents.Pdf.DigitalSignature.Exceptions;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Services.Contracts.Certificates;
using Cyledex.AX.Services.Contracts.Documents.Pdf;
using Cyledex.AX.Services.Contracts.Documents.Pdf.Signature;
using Cyledex.AX.CompositionRoot;

namespace Cyledex.AX
{
    internal static class PdfDigitalSignatureService
    {
        private static IPkcs7SignatureService GetService()
        {
            return Bootstrapper.GetService<IPkcs7SignatureService>();
        }

        internal static Pkcs7SignatureRequestDto BuildSignatureRequestDto(
            System.Security.Cryptography.X509Certificates.X509Certificate2 certificate,
            Documents.Pdf.DigitalSignature.DocEffectiveSignatureOptions options,
            HashAlgorithmName digestAlgorithmName,
            bool hasOcspClient,
            bool hasTsaClient)
        {
            // The enum fields are set by casting between enums, which keeps the underlying number,
            // so the option values must match Pkcs7SignatureType and PdfLtvRevocationSource
            // numerically. The two flags only say whether OCSP and TSA clients exist, and no
            // client object goes into the DTO.
            var pkcs7SignatureRequestDto = new Pkcs7SignatureRequestDto
            {
                CertificateChainDer = BuildCertificateChainDer(certificate),
                DigestAlgorithmName = digestAlgorithmName.Name,
                SignatureType = (Pkcs7SignatureType)options.SignatureType,
                EnsureLtvSignature = options.EnsureLTVSignature,
                LtvRevocationSource = (PdfLtvRevocationSource)options.LtvRevocationSource,
                PublicKeyOid = certificate.PublicKey.Oid.Value,
                HasOcspClient = hasOcspClient,
                HasTsaClient = hasTsaClient
            };

            return pkcs7SignatureRequestDto;
        }

        internal static LtvMaterialDto CollectLtvMaterial(Pkcs7SignatureRequestDto signatureRequest)
        {
            // Each catch rethrows a newly built exception, so the service's exception object is
            // not chained, and only its CauseMessage, where set, survives as an inner exception.
            try
            {
                return GetService().CollectLtvMaterial(signatureRequest);
            }
            catch (Pkcs7SignatureException pkcs7SignatureException)
            {
                throw PrepareException(pkcs7SignatureException);
            }
            catch (CertificateVerificationException certificateVerificationException)
            {
                throw PrepareException(certificateVerificationException);
            }
        }

        internal static byte[] BuildSignatureData(
            Pkcs7SignatureRequestDto request,
            System.IO.Stream payloadStream,
            AsymmetricAlgorithm keyContainer,
            HashAlgorithmName digestAlgorithmName)
        {
            try
            {
                // BuildSignedCms calls back into this signer so the local key can sign. Both using
                // blocks close in reverse order once the CMS bytes are returned or an exception
                // escapes.
                using (KeyContainerSigner rawSigner = new KeyContainerSigner(keyContainer, digestAlgorithmName))
                {
                    using (var payload = BinaryPayload.FromStream(payloadStream, Cyledex.IsolatedServices.Buffers.AccessPattern.Sequential))
                    {
                        return GetService().BuildSignedCms(request, payload, rawSigner);
                    }
                }
            }
            catch (Pkcs7SignatureException pkcs7SignatureException)
            {
                throw PrepareException(pkcs7SignatureException);
            }
            catch (CertificateVerificationException certificateVerificationException)
            {
                throw PrepareException(certificateVerificationException);
            }
        }

        /// <summary>
        /// Needs only the request DTO and no key or payload, so it can run before any signed CMS
        /// exists.
        /// </summary>
        internal static int EstimateSignatureData(Pkcs7SignatureRequestDto request)
        {
            try
            {
                return GetService().EstimateSignatureSize(request);
            }
            catch (Pkcs7SignatureException pkcs7SignatureException)
            {
                throw PrepareException(pkcs7SignatureException);
            }
            catch (CertificateVerificationException certificateVerificationException)
            {
                throw PrepareException(certificateVerificationException);
            }
        }

        private static byte[][] BuildCertificateChainDer(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate)
        {
            using (var chain = new System.Security.Cryptography.X509Certificates.X509Chain())
            {
                // The elements Build assembles are taken in chain order, starting with the signing
                // certificate, whatever its boolean result, and each becomes its DER-encoded
                // RawData.
                chain.Build(certificate);
                byte[][] result = chain.ChainElements
                    .Cast<System.Security.Cryptography.X509Certificates.X509ChainElement>()
                    .Select(element => element.Certificate.RawData)
                    .ToArray();
                // If no elements came back, the result falls back to a single entry holding just
                // the signing certificate, so the DTO never gets an empty array.
                return result.Length > 0 ? result : new[] { certificate.RawData };
            }
        }

        /// <summary>
        /// Adapts an AsymmetricAlgorithm and a digest name to the RawSigner callback that the
        /// signature service invokes.
        /// </summary>
        private sealed class KeyContainerSigner : RawSigner, IDisposable
        {
            private AsymmetricAlgorithm keyContainer;
            private HashAlgorithmName digestAlgorithmName;

            public KeyContainerSigner(AsymmetricAlgorithm keyContainer, HashAlgorithmName digestAlgorithmName)
            {
                this.keyContainer = keyContainer;
                this.digestAlgorithmName = digestAlgorithmName;
            }

            /// <summary>
            /// The input is already a hash, for example 32 bytes with SHA-256, so
            /// hashHasAlreadyBeenComputed stops it from being hashed a second time.
            /// </summary>
            public override byte[] SignAuthenticatedAttributes(byte[] digest)
            {
                return CertificateUtils.SignHash(digest, this.keyContainer, this.digestAlgorithmName, hashHasAlreadyBeenComputed: true);
            }

            /// <summary>
            /// RemotingServices.Disconnect takes a MarshalByRefObject, so RawSigner derives from
            /// one. Disposing disconnects this signer from remoting once signing is done.
            /// </summary>
            public void Dispose()
            {
                System.Runtime.Remoting.RemotingServices.Disconnect(this);
            }
        }

        private static Exception PrepareException(Pkcs7SignatureException p7sEx)
        {
            // An inner exception is made only from a non-empty CauseMessage. The
            // unsupported-algorithm, revoked and no-revocation-data cases below leave it out, and
            // the last two format CauseMessage into their text after Argument instead.
            var innerException = string.IsNullOrEmpty(p7sEx.CauseMessage) ? null : new Exception(p7sEx.CauseMessage);
            switch (p7sEx.ErrorCode)
            {
                case Pkcs7SignatureErrorCode.AuthenticatedAttributesFailed:
                    return new DocPdfDigitalSignatureException(Messages.ElectronicSignatureFailedToCreateAuthenticatedAttributes, innerException);
                case Pkcs7SignatureErrorCode.Pkcs7EncodingFailed:
                    return new DocPdfDigitalSignatureException(Messages.ElectronicSignatureFailedToEncodePKCS7Signature, innerException);
                case Pkcs7SignatureErrorCode.Pkcs1EncodingFailed:
                    return new DocPdfDigitalSignatureException(Messages.ElectronicSignatureFailedToEncodePKCS1Signature, innerException);
                case Pkcs7SignatureErrorCode.UnsupportedHashAlgorithm:
                    return new DocPdfDigitalSignatureException(string.Format(Messages.ElectronicSignatureFailedUnsupportedHashAlgorithmUsed, p7sEx.Argument));
                case Pkcs7SignatureErrorCode.UnsupportedPrivateKeyAlgorithm:
                    return new DocPdfDigitalSignatureException(string.Format(Messages.ElectronicSignatureFailedUnsupportedPrivateKeyAlgorithmUsed, p7sEx.Argument));
                // A failed CRL download comes out as an IOException instead of a signature
                // exception, so a catch for DocPdfDigitalSignatureException will not see it.
                case Pkcs7SignatureErrorCode.CrlDownloadFailed:
                    return new System.IO.IOException(string.Format(Messages.CertificateCrlListDownloadFailed, p7sEx.Argument), innerException);
                case Pkcs7SignatureErrorCode.CertificateRevoked:
                    return new DocPdfDigitalSignatureException(string.Format(Messages.ElectronicSignatureCertificateRevoked, p7sEx.Argument));
                case Pkcs7SignatureErrorCode.NoRevocationDataForSigningCertificate:
                    return new DocPdfDigitalSignatureException(string.Format(Messages.ElectronicSignatureNoRevocationDataForSigningCertificate, p7sEx.Argument, p7sEx.CauseMessage));
                case Pkcs7SignatureErrorCode.NoRevocationDataForChainCertificates:
                    return new DocPdfDigitalSignatureException(string.Format(Messages.ElectronicSignatureNoRevocationDataForChainCertificates, p7sEx.Argument, p7sEx.CauseMessage));
                case Pkcs7SignatureErrorCode.CertificateIssuerUnreadable:
                    return new System.Exception(Messages.CertificateErrorReadingIssuer, innerException);
                // An unreadable subject and any error code not listed above share this fallback
                // and its subject-reading message.
                case Pkcs7SignatureErrorCode.CertificateSubjectUnreadable:
                default:
                    return new System.Exception(Messages.CertificateErrorReadingSubject, innerException);
            }
        }

        private static Exception PrepareException(CertificateVerificationException exception)
        {
            // The status is cast, which keeps its numeric value, so DocCertificateStatus must
            // follow the service's status numbering. The message is carried over unchanged.
            var status = exception.CertificateStatus;
            return new DocCertificateVerificationException((Cyledex.AX.Documents.Pdf.DigitalSignature.Common.DocCertificateStatus)status, exception.Message);
        }
    }
}
