/*
 * Signs PDF data with one X509 certificate whose private key comes from a subclass. A subclass
 * constructor calls SetCertificate, which validates the certificate, releases any previous one and
 * records whether this object owns it. GetSignedCms rewinds the stream, gets a key, lets the
 * subclass change the digest, and passes a request built from Certificate to
 * PdfDigitalSignatureService. EstimateSignatureSize and the LTV lookup build the same request with
 * the requested digest and no key. Dispose releases the certificate only when it is owned.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Cyledex.AX.Documents.Pdf.DigitalSignature.Common;
using Cyledex.AX.Services.Contracts.Documents.Pdf;
using Cyledex.AX.Services.Contracts.Documents.Pdf.Signature;

namespace Cyledex.AX.Documents.Pdf.DigitalSignature
{
    public abstract class DocExternalSignatureProviderBase : IDocExternalSignatureProvider, IDisposable, IDocLtvDataProvider
    {
        private X509Certificate2 _certificate;
        /// <summary>
        /// When true, ReleaseCertificate disposes the certificate; when false, the caller keeps
        /// responsibility for it.
        /// </summary>
        private bool _ownsCertificate;
        private string _openPdfPassword;
        private string _ownerPassword;
        private DocPdfSignatureOptions _signatureOptions;
        private bool _disposed;

        public X509Certificate2 Certificate
        {
            get { return _certificate; }
        }

        public string OpenPdfPassword
        {
            get { return _openPdfPassword; }
            set { _openPdfPassword = value; }
        }

        public string OwnerPassword
        {
            get { return _ownerPassword; }
            set { _ownerPassword = value; }
        }

        public DocPdfSignatureOptions SignatureOptions
        {
            get { return _signatureOptions; }
            set { _signatureOptions = value; }
        }

        protected abstract AsymmetricAlgorithm AcquirePrivateKey();

        internal DocExternalSignatureProviderBase()
        {
            // Starts from default options, so SignatureOptions is non-null until a caller assigns
            // null.
            SignatureOptions = new DocPdfSignatureOptions();
        }

        /// <summary>
        /// Validation runs before anything changes, so a rejected certificate leaves the current
        /// one in place.
        /// </summary>
        protected void SetCertificate(X509Certificate2 certificate, bool ownsCertificate)
        {
            try
            {
                ValidateCertificate(certificate);
            }
            catch
            {
                // A rejected certificate this object would have owned is disposed here, because
                // nothing else holds it.
                if (ownsCertificate && certificate != null)
                    certificate.Dispose();
                throw;
            }

            // The previous certificate is released before the new one is stored, so replacing it
            // does not leak an owned instance.
            ReleaseCertificate();

            _certificate = certificate;
            _ownsCertificate = ownsCertificate;
        }

        /// <summary>
        /// The default accepts any certificate, including null.
        /// </summary>
        protected virtual void ValidateCertificate(X509Certificate2 certificate)
        {
        }

        /// <summary>
        /// Only GetSignedCms calls this, so the size estimate and LTV request still use the
        /// requested digest.
        /// </summary>
        protected virtual HashAlgorithmName AdjustDigestAlgorithm(AsymmetricAlgorithm privateKey, HashAlgorithmName requested)
        {
            return requested;
        }

        public byte[] GetSignedCms(System.IO.Stream stream, DocEffectiveSignatureOptions effectiveOptions)
        {
            // Rewinds so signing reads the stream from its start; the stream must be seekable.
            stream.Position = 0;
            // The key is disposed when this block ends, after BuildSignatureData returns or
            // throws.
            using (var privateKey = AcquirePrivateKey())
            {
                // The adjusted digest goes into both the request and the signing call, so the two
                // match.
                var digest = AdjustDigestAlgorithm(privateKey, effectiveOptions.DigestAlgorithm);

                return PdfDigitalSignatureService.BuildSignatureData(
                    CreateSignatureRequest(effectiveOptions, digest),
                    stream,
                    privateKey,
                    digest);
            }
        }

        public int EstimateSignatureSize(System.IO.Stream stream, DocEffectiveSignatureOptions effectiveOptions)
        {
            return PdfDigitalSignatureService.EstimateSignatureData(
                CreateSignatureRequest(
                    effectiveOptions,
                    effectiveOptions.DigestAlgorithm)
            );
        }

        LtvMaterialDto IDocLtvDataProvider.GetLtvMaterial(DocEffectiveSignatureOptions effectiveOptions)
        {
            // Null options or LTV turned off return empty material without calling the service.
            if (effectiveOptions == null || !effectiveOptions.EnsureLTVSignature)
                return LtvMaterialDto.Empty();

            return PdfDigitalSignatureService.CollectLtvMaterial(
                CreateSignatureRequest(
                    effectiveOptions,
                    effectiveOptions.DigestAlgorithm)
                );
        }

        private Pkcs7SignatureRequestDto CreateSignatureRequest(DocEffectiveSignatureOptions options, System.Security.Cryptography.HashAlgorithmName digestAlgorithm)
        {
            return PdfDigitalSignatureService.BuildSignatureRequestDto(
                Certificate,
                options,
                digestAlgorithm,
                true,
                false);
        }

        private void ReleaseCertificate()
        {
            // A certificate this object does not own is only dropped, never disposed.
            if (_certificate == null || !_ownsCertificate)
            {
                _certificate = null;
                return;
            }

            // Errors from Reset and Dispose are ignored, so releasing cannot throw.
            try { _certificate.Reset(); } catch { }
            try { _certificate.Dispose(); } catch { }
            _certificate = null;
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second call does nothing.
            if (_disposed)
                return;

            // With disposing false, the certificate is left alone.
            if (disposing)
            {
                ReleaseCertificate();
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
