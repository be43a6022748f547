using System;
using System.Linq;
using Cyledex.AX.Documents.Pdf.DigitalSignature.Exceptions;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Services.Contracts.Certificates;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Sec;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.X509;
using X509Chain = System.Security.Cryptography.X509Certificates.X509Chain;

namespace Cyledex.AX.Services.Certificates
{
    /// <summary>
    /// Certificate checks and signature encodings, on BouncyCastle.
    /// </summary>
    internal sealed class CertificateService : ICertificateService
    {
        /// <summary>
        /// Dates, the digital-signature key usage and, below a root, the revocation status by OCSP,
        /// else by the CRL the certificate names.
        /// </summary>
        public void VerifyCertificate(byte[] certificateDerBytes)
        {
            X509Certificate certificate = new X509CertificateParser().ReadCertificate(certificateDerBytes);
            DateTime now = DateTime.UtcNow;
            if (certificate.NotBefore > now)
                throw new CertificateVerificationException(CertificateStatus.IssuedInTheFuture, Messages.ElectronicSignatureCertificateIssuedInTheFuture);
            if (certificate.NotAfter < now)
                throw new CertificateVerificationException(CertificateStatus.HasExpired, Messages.ElectronicSignatureCertificateHasExpired);
            if (certificate.GetKeyUsage()?[0] != true)
                throw new CertificateVerificationException(CertificateStatus.InvalidCertificateUsage, Messages.ElectronicSignatureCertificateNotValidForDigitalSigningPurpose);
            if (certificate.IssuerDN.Equivalent(certificate.SubjectDN))
                return;

            X509Certificate issuer;
            using (var chain = new X509Chain())
            {
                chain.ChainPolicy.RevocationMode = System.Security.Cryptography.X509Certificates.X509RevocationMode.NoCheck;
                chain.Build(new System.Security.Cryptography.X509Certificates.X509Certificate2(certificateDerBytes));
                if (chain.ChainElements.Count < 2)
                    throw new CertificateVerificationException(CertificateStatus.IssuerNotFound, Messages.CertificateErrorReadingIssuer);
                issuer = new X509CertificateParser().ReadCertificate(chain.ChainElements[1].Certificate.RawData);
            }

            try
            {
                if (new DelegatedOcspValidator(new OcspChainValidator(null), null).Verify(certificate, issuer, now).Count > 0)
                    return;
                X509Crl crl = OcspResponderFactory.GetCrl(certificate)
                    ?? throw new CertificateVerificationException(CertificateStatus.MissingCrlUrl, Messages.CertificateOCSPRequestUrlMissing);
                if (!new OcspResponseVerifier(null, null).Verify(crl, certificate, issuer, now))
                    throw new CertificateVerificationException(CertificateStatus.CertificateWasRevoked, Messages.CertificateWasRevoked);
            }
            catch (DocCertificateVerificationException ex)
            {
                throw new CertificateVerificationException((CertificateStatus)ex.CertificateError, ex.Message);
            }
            catch (Org.BouncyCastle.Security.GeneralSecurityException ex)
            {
                throw new CertificateVerificationException(CertificateStatus.CertificateChainWasTampered, ex.Message);
            }
        }

        /// <summary>
        /// r and s, each half of the raw value, as an ASN.1 sequence of two integers.
        /// </summary>
        public byte[] EncodeDerSignature(byte[] rawSignature)
        {
            int half = rawSignature.Length / 2;
            return new DerSequence(
                new DerInteger(new BigInteger(1, rawSignature, 0, half)),
                new DerInteger(new BigInteger(1, rawSignature, half, half))).GetEncoded();
        }

        public bool IsSecP256k1Certificate(byte[] certificateDerBytes) =>
            SecObjectIdentifiers.SecP256k1.Equals(new X509CertificateParser().ReadCertificate(certificateDerBytes).SubjectPublicKeyInfo.Algorithm.Parameters);
    }
}
