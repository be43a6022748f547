using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using Cyledex.AX.Documents.Pdf.DigitalSignature.Common;
using Cyledex.AX.Documents.Pdf.DigitalSignature.Exceptions;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Services.Contracts.Certificates;
using Cyledex.AX.Framework.Extensions;
using Cyledex.AX.Security.Azure.KeyVault;
using Cyledex.AX.Runtime.Security.Azure.KeyVault;

namespace Cyledex.AX.Certificates
{
    /// <summary>
    /// Static class providing methods for handling certificates.
    /// </summary>
    public static class CertificateUtils
    {
        private static ICertificateService CertificateService =>
            CompositionRoot.Bootstrapper.GetService<ICertificateService>();

        /// <summary>
        /// Gets the private key from the certificate.
        /// </summary>
        /// <param name="certificate">A certificate with private key.</param>
        internal static AsymmetricAlgorithm GetCertificateLocalPrivateKey(this X509Certificate2 certificate)
        {
            certificate.ThrowIfNull(nameof(certificate));

            // The null-conditional reads only feed the error message. The switch below still
            // dereferences the same chain.
            var oid = certificate.PublicKey?.Oid?.Value;
            var certificateName = certificate?.Subject ?? "<unknown>";
            try
            {
                // The key type is chosen by the algorithm identifier of the public key. The three
                // cases are RSA, DSA and ECDsa, matching the getter each one calls. Any other
                // identifier ends up as the NotSupportedException below.
                switch (certificate.PublicKey.Oid.Value)
                {
                    case "1.2.840.113549.1.1.1":
                        return certificate.GetRSAPrivateKey();
                    case "1.2.840.10040.4.1":
                        return certificate.GetDSAPrivateKey();
                    case "1.2.840.10045.2.1":
                        return certificate.GetECDsaPrivateKey();
                    default:
                        throw new NotImplementedException(string.Format(Messages.ElectronicSignatureUnsupportedOid, oid,
                            certificateName));
                }
            }
            catch (Exception exc)
            {
                throw new NotSupportedException(string.Format(Messages.ElectronicSignatureCertificatePrivateKeyMissing,
                    certificateName, oid), exc);
            }
        }

        /// <summary>
        /// Gets the private key from the certificate.
        /// </summary>
        /// <param name="certificate">A certificate with private key that will be used as a base for
        /// the certificate fetched from the Azure KeyVault.</param>
        /// <param name="keyInfo">Information about a key stored in the Azure KeyVault.</param>
        internal static AsymmetricAlgorithm GetCertificateRemotePrivateKey(this X509Certificate2 certificate, KeyVaultCertificateInfo keyInfo)
        {
            certificate.ThrowIfNull(nameof(certificate));

            var oid = certificate.PublicKey?.Oid?.Value;
            var certificateName = certificate?.Subject ?? "<unknown>";
            try
            {
                // Keys held in the vault are wrapped, so signing goes through the vault and no key
                // material is read locally. DSA keys are refused here even though
                // GetCertificateLocalPrivateKey supports them locally.
                switch (certificate.PublicKey.Oid.Value)
                {
                    case "1.2.840.113549.1.1.1":
                        return new AzureKeyVaultRSAProvider(certificate, keyInfo);
                    case "1.2.840.10040.4.1":
                        throw new NotImplementedException(
                            string.Format(Messages.AzureKeyVaultCertificateUsingDSANotSupported, certificateName, oid));
                    case "1.2.840.10045.2.1":
                        return new KeyVaultECDsa(certificate, keyInfo);
                    default:
                        throw new NotImplementedException(string.Format(Messages.ElectronicSignatureUnsupportedOid, oid,
                            certificateName));
                }
            }
            catch (Exception exc)
            {
                throw new NotSupportedException(
                    string.Format(Messages.AzureKeyVaultCertificatePrivateKeyMissing, certificateName, oid), exc);
            }
        }

        internal static byte[] SignData(this byte[] data, AsymmetricAlgorithm privateKey, HashAlgorithmName hashAlgorithm,
            bool encodeSignatureData)
        {
            // Pattern matching picks the overload for each key type. RSA always uses PKCS#1 v1.5
            // padding.
            switch (privateKey)
            {
                case RSA rsaPrivateKey:
                    return rsaPrivateKey.SignData(data, hashAlgorithm, RSASignaturePadding.Pkcs1);
                case ECDsa ecDsaPrivateKey:
                    byte[] result = ecDsaPrivateKey.SignData(data, hashAlgorithm);
                    // ECDsa.SignData returns the raw r||s value. When the caller asks for it, the
                    // certificate service converts that value to a DER encoding. RSA and DSA
                    // results are never re-encoded.
                    if (encodeSignatureData)
                        return CertificateService.EncodeDerSignature(result);
                    return result;
                case DSA dsaPrivateKey:
                    return dsaPrivateKey.SignData(data, hashAlgorithm);
            }

            // Reached for a null key or any other AsymmetricAlgorithm subtype.
            throw new NotSupportedException("Unsupported private key type.");
        }

        /// <summary>
        /// Signs a digest (or, unless it has already been computed, the digest of the data) with
        /// the key, as SignData does; ECDSA signatures come DER-encoded, as CMS needs.
        /// </summary>
        internal static byte[] SignHash(byte[] data, AsymmetricAlgorithm privateKey, HashAlgorithmName hashAlgorithm,
            bool hashHasAlreadyBeenComputed)
        {
            if (!hashHasAlreadyBeenComputed)
                return SignData(data, privateKey, hashAlgorithm, encodeSignatureData: true);
            byte[] hash = data;
            switch (privateKey)
            {
                case RSA rsaPrivateKey:
                    return rsaPrivateKey.SignHash(hash, hashAlgorithm, RSASignaturePadding.Pkcs1);
                case ECDsa ecDsaPrivateKey:
                    return CertificateService.EncodeDerSignature(ecDsaPrivateKey.SignHash(hash));
                case DSA dsaPrivateKey:
                    return dsaPrivateKey.CreateSignature(hash);
            }

            throw new NotSupportedException("Unsupported private key type.");
        }


        /// <summary>
        /// Loads certificate from a stream and decrypts its private key using the provided password.
        /// </summary>
        /// <param name="certificateStream">Stream to read the certificate data from.</param>
        /// <param name="privateKeyPassword">Password to decrypt certificate's private key.</param>
        /// <returns>Loaded certificate.</returns>
        public static X509Certificate2 Load(Stream certificateStream, string privateKeyPassword)
        {
            if (certificateStream == null)
            {
                throw new ArgumentNullException(nameof(certificateStream),
                    "Loading certificate failed. Please provide the certificate data.");
            }

            // Fewer than 3 bytes is rejected as too short to be certificate data. The byte-array
            // overload applies the same limit.
            if (certificateStream.Length < 3)
            {
                throw new ArgumentException(
                    "Loading certificate failed. Please provide the correct certificate data.",
                    nameof(certificateStream));
            }

            // An empty or whitespace password is refused here, while the byte-array overload
            // passes any password through to the constructor.
            if (string.IsNullOrWhiteSpace(privateKeyPassword))
            {
                throw new ArgumentNullException(nameof(privateKeyPassword),
                    "Loading certificate failed. Please provide the private key password.");
            }

            // The buffer is sized from the full stream length. This assumes the stream is
            // positioned at its start and holds under 2 GB, since the length is cast to int.
            var certificateBuffer = new byte[(int) certificateStream.Length];
            certificateStream.Read(certificateBuffer, 0, certificateBuffer.Length);
            return Load(certificateBuffer, privateKeyPassword);
        }

        /// <summary>
        /// Loads certificate from a byte array and decrypts its private key using the provided password.
        /// </summary>
        /// <param name="certificateBuffer">A byte array from where to read the certificate data.</param>
        /// <param name="privateKeyPassword">Password to decrypt certificate's private key.</param>
        /// <returns>Loaded certificate.</returns>
        public static X509Certificate2 Load(byte[] certificateBuffer, string privateKeyPassword)
        {
            if (certificateBuffer == null)
            {
                throw new ArgumentNullException(nameof(certificateBuffer),
                    "Loading certificate failed. Please provide the certificate data.");
            }

            if (certificateBuffer.Length < 3)
            {
                throw new ArgumentException(
                    "Loading certificate failed. Please provide the correct certificate data.",
                    nameof(certificateBuffer));
            }

            X509Certificate2 x509;
            try
            {
                // Exportable lets SaveAsPfx later write the private key back out. EphemeralKeySet
                // keeps the loaded key in memory only, so loading leaves no key files behind on
                // the machine.
                x509 = new X509Certificate2(certificateBuffer, privateKeyPassword, X509KeyStorageFlags.Exportable|X509KeyStorageFlags.EphemeralKeySet);
            }
            catch (Exception e)
            {
                // A wrong password and corrupt data both surface as this one message, with the
                // original exception kept as the inner exception.
                throw new Exception(
                    "Loading certificate failed. The certificate is invalid or you entered invalid password.", e);
            }

            return x509;
        }

        /// <summary>
        /// Reads the e-mail address from the specified certificate.
        /// </summary>
        /// <param name="certificate">The certificate to read e-mail address from.</param>
        public static string GetCertificateEmail(X509Certificate2 certificate)
        {
            if (certificate == null)
            {
                throw new ArgumentNullException(nameof(certificate),
                    "Can not read email address from the specified certificate. Certificate is missing.");
            }

            string email = "";
            try
            {
                // The extension with this identifier is the Subject Alternative Name. It is
                // formatted as multi-line text, and the first RFC822 Name entry is taken.
                byte[] subjectAltNameBytes = certificate.Extensions["2.5.29.17"]?.RawData;
                if (subjectAltNameBytes != null && subjectAltNameBytes.Length > 0)
                {
                    Match match = Regex.Match(new AsnEncodedData("2.5.29.17", subjectAltNameBytes).Format(true),
                        @"RFC822 Name[ ]{0,1}=[ ]{0,1}[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?",
                        RegexOptions.Multiline | RegexOptions.IgnoreCase);
                    if (match.Success)
                    {
                        if (!string.IsNullOrEmpty(match.Value))
                        {
                            email = match.Value.Substring(match.Value.IndexOf('=') + 1).Trim();
                        }
                    }
                }
            }
            catch
            {
            }

            // This falls back to the e-mail attribute of the subject name. If both sources fail,
            // the result is an empty string, never null from this method's own code.
            if (string.IsNullOrEmpty(email))
            {
                try
                {
                    email = certificate.GetNameInfo(X509NameType.EmailName, false);
                }
                catch
                {
                }
            }

            return email;
        }

        /// <summary>
        /// Converts the specified certificate into byte array.
        /// </summary>
        /// <param name="certificate">The certificate to be converted into byte array.</param>
        /// <returns>Certificate byte array.</returns>
        public static byte[] SaveAsCert(X509Certificate2 certificate)
        {
            if (certificate == null)
            {
                throw new ArgumentNullException(nameof(certificate),
                    "Can not save certificate data. Certificate is missing.");
            }

            return certificate.Export(X509ContentType.Cert);
        }

        /// <summary>
        /// Converts the specified certificate into byte array.
        /// </summary>
        /// <param name="certificate">The certificate to be converted into byte array.</param>
        /// <param name="privateKeyPassword">Password to encrypt certificate's private key.</param>
        /// <returns>Certificate byte array.</returns>
        public static byte[] SaveAsPfx(X509Certificate2 certificate, string privateKeyPassword = null)
        {
            if (certificate == null)
            {
                throw new ArgumentNullException(nameof(certificate),
                    "Can not save certificate data. Certificate is missing.");
            }

            // A certificate with a private key must be protected by a non-blank password. Without
            // a key, the password is dropped so the export is unprotected.
            if (certificate.HasPrivateKey)
            {
                if (string.IsNullOrWhiteSpace(privateKeyPassword))
                {
                    throw new ArgumentNullException(nameof(privateKeyPassword),
                        "Can not save certificate data. Please provide a password to secure certificate private key.");
                }
            }
            else
            {
                privateKeyPassword = null;
            }

            return certificate.Export(X509ContentType.Pfx, privateKeyPassword);
        }

        /// <summary>
        /// Loads a certificate from Azure KeyVault.
        /// </summary>
        /// <param name="applicationId">The application ID. Provide the permissions with at least <code>WebApp</code>
        /// role for KeyVault. The web application's <b>Manage identity</b> must be turned ON in Azure.</param>
        /// <param name="applicationSecret">The secret associated with the specified application ID. Provide the application secret
        /// OR the certificate that can access the Azure KeyVault.</param>
        /// <param name="secretIdentifier">The unique identifier for the certificate in the Azure KeyVault.</param>
        /// <returns>Loaded certificate.</returns>
        public static X509Certificate2 LoadFromAzureKeyVault(string applicationId, string applicationSecret, string secretIdentifier)
        {
            return Certificate.GetCertificate(applicationId, applicationSecret, secretIdentifier);
        }

        /// <summary>
        /// Verifies if the provided certificate is valid.
        /// </summary>
        /// <param name="certificate">The certificate to be verified.</param>
        /// <exception cref="Exceptions.DocCertificateVerificationException">
        /// Thrown if any validations on the certificate fail. The exception is thrown if the certificate is expired,
        /// if the certificate is revoked or untrusted and etc. The original exception from the underlying service
        /// can be accessed via the <code>InnerException</code> property.
        /// </exception>
        public static void VerifyCertificate(X509Certificate2 certificate)
        {
            if (certificate == null)
            {
                throw new ArgumentNullException(nameof(certificate), "Certificate should be specified.");
            }

            // Only the service's verification exception is translated. Its status and message are
            // carried over, and any other exception propagates unchanged.
            try
            {
                CertificateService.VerifyCertificate(certificate.RawData);
            }
            catch (Services.Contracts.Certificates.CertificateVerificationException e)
            {
                throw new DocCertificateVerificationException((DocCertificateStatus)e.CertificateStatus, e.Message);
            }
        }

        /// <summary>
        /// Verifies if the provided certificate is valid for signing and encrypting documents.
        /// </summary>
        /// <param name="certificate">The certificate to be verified.</param>
        /// <param name="mustHavePrivateKeyPresent">If <code>true</code> the method will check if
        /// the certificate has <code>PrivateKey</code> associated, otherwise this check is skipped.</param>
        public static void VerifySigningCertificate(X509Certificate2 certificate, bool mustHavePrivateKeyPresent = true)
        {
            // The general validity check runs first, so an expired or untrusted certificate fails
            // before any usage or key check.
            VerifyCertificate(certificate);

            if (mustHavePrivateKeyPresent)
            {
                if (!certificate.HasPrivateKey)
                {
                    throw new DocCertificateVerificationException(certificate,
                        DocCertificateStatus.PrivateKeyMissing,
                        "Certificate can not be used for signing as it is missing the private key.");
                }

                // Loading the local key also rejects unsupported key types. The key is disposed
                // right after the strength check.
                using (var key = certificate.GetCertificateLocalPrivateKey())
                {
                    // Only RSA keys are held to a 2048-bit minimum. DSA and ECDsa keys pass
                    // regardless of their size.
                    if (key is RSA && key.KeySize < 2048)
                    {
                        throw new DocCertificateVerificationException(certificate,
                            DocCertificateStatus.UsesWeakCipher,
                            "Certificate uses weak ciphers for signing. Please request a new certificate.");
                    }
                }
            }

            // The certificate must have a key usage extension with the DigitalSignature bit set. A
            // certificate with no such extension fails this check.
            var usageExtensions = certificate.Extensions.OfType<X509KeyUsageExtension>().ToList();
            bool hasCorrectUsage = false;
            if (usageExtensions != null)
            {
                hasCorrectUsage = usageExtensions.Where(e => (e.KeyUsages & X509KeyUsageFlags.DigitalSignature) > 0)
                    .Any();
            }

            if (!hasCorrectUsage)
            {
                throw new DocCertificateVerificationException(certificate,
                    DocCertificateStatus.InvalidCertificateUsage,
                    "Certificate is not valid for digital signing. Please request a certificate with the correct usage purpose.");
            }
        }

        /// <summary>
        /// Verifies that a certificate from the Azure KeyVature is valid to use for signing documents.
        /// </summary>
        /// <param name="applicationId">The application ID. Provide the permissions with at least <code>WebApp</code>
        /// role for KeyVault. The web application's <b>Manage identity</b> must be turned ON in Azure.</param>
        /// <param name="applicationSecret">The secret associated with the specified application ID. Provide the application secret
        /// OR the certificate that can access the Azure KeyVault.</param>
        /// <param name="secretIdentifier">The unique identifier for the certificate in the Azure KeyVault.</param>
        /// <exception cref="Exceptions.DocCertificateVerificationException">
        /// Thrown if any of the check for the certificate fails.
        /// </exception>
        public static void VerifyAzureKeyVaultSigningCertificate(string applicationId, string applicationSecret,
            string secretIdentifier)
        {
            var cert = LoadFromAzureKeyVault(applicationId, applicationSecret, secretIdentifier);
            // The private-key checks only run when the downloaded certificate carries its key. For
            // a key held only in the vault, those checks are skipped here and replaced by the test
            // signature below.
            VerifySigningCertificate(cert, cert.HasPrivateKey);

            // Without a local key, the vault key is proven usable by signing a fixed sample string
            // through it. A failing call or an empty result is reported as PrivateKeyMissing.
            if (!cert.HasPrivateKey)
            {
                // The identifier is decomposed as a key object, because the signature is requested
                // from the vault key and not from the stored certificate secret.
                var secretIdentity = KeyVaultProtocolUtils.GetKeyVaultIdentifier(secretIdentifier, KeyVaultObjectType.Key, null);
                bool hasValidKeyResponse = false;
                var tok = KeyVaultHelper.CreateConnection(applicationId, applicationSecret, secretIdentity);
                var keyInfo = new KeyVaultCertificateInfo(tok, secretIdentity);

                try
                {
                    using (var key = cert.GetCertificateRemotePrivateKey(keyInfo))
                    {
                        // The test signs with SHA-256 and without DER encoding. Only a non-empty
                        // result counts, so the content of the signature is never inspected.
                        var data = System.Text.Encoding.UTF8.GetBytes("Sample string").SignData(key,
                            HashAlgorithmName.SHA256, false);
                        hasValidKeyResponse = data != null && data.Length > 0;
                    }
                }
                catch (Exception e)
                {
                    throw new DocCertificateVerificationException(cert, DocCertificateStatus.PrivateKeyMissing,
                        "Certificate is missing or has an invalid private key in Azure Key Vault.", e);
                }

                if (!hasValidKeyResponse)
                {
                    throw new DocCertificateVerificationException(cert, DocCertificateStatus.PrivateKeyMissing,
                        "Certificate is missing or has an invalid private key in Azure Key Vault.");
                }
            }
        }
    }
}
