/*
 * Signs with a certificate held locally, supplied directly or loaded from bytes with a password
 * through CertificateUtils. A certificate passed in stays owned by the caller. One loaded from a
 * stream or array is owned and disposed with the provider. Validation requires a private key, and
 * each signing call reads that key from the certificate.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Cyledex.AX.Certificates;
using Cyledex.AX.ResourceFiles.Localization;

namespace Cyledex.AX.Documents.Pdf.DigitalSignature
{
    public class DocLocalCertificateExternalSignatureProvider : DocExternalSignatureProviderBase
    {
        public DocLocalCertificateExternalSignatureProvider(X509Certificate2 certificate)
        {
            SetCertificate(certificate, false);
        }

        public DocLocalCertificateExternalSignatureProvider(System.IO.Stream certificate, string privateKeyPassword)
        {
            // Reads Length bytes from the current position, stopping early if the stream ends; for
            // example, reads of 600 and then 400 fill a 1000-byte buffer. Bytes not read stay
            // zero.
            var arr = new byte[certificate.Length];
            int offset = 0;
            while (offset < arr.Length)
            {
                int read = certificate.Read(arr, offset, arr.Length - offset);
                if (read <= 0)
                    break;
                offset += read;
            }

            SetCertificate(CertificateUtils.Load(arr, privateKeyPassword), true);
        }

        public DocLocalCertificateExternalSignatureProvider(byte[] certificate, string privateKeyPassword)
        {
            SetCertificate(CertificateUtils.Load(certificate, privateKeyPassword), true);
        }

        protected override void ValidateCertificate(X509Certificate2 certificate)
        {
            // Runs inside SetCertificate, so a loaded certificate rejected here is disposed there.
            if (certificate == null || !certificate.HasPrivateKey)
                throw new Exception(Messages.ElectronicSignatureCertificateIsInvalidOrPrivateKeyMissing);
        }

        protected override AsymmetricAlgorithm AcquirePrivateKey()
        {
            return CertificateUtils.GetCertificateLocalPrivateKey(Certificate);
        }
    }
}
