using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Documents.Pdf.DigitalSignature.Common;
using Cyledex.AX.Framework.Cache;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Security.Azure.KeyVault;
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Cyledex.AX.Documents.Pdf.DigitalSignature
{
    /// <summary>
    /// Represents an external signature provider that uses Azure Key Vault to acquire the private key needed for digital signing.
    /// </summary>
    public class DocAzureKeyVaultExternalSignatureProvider : DocExternalSignatureProviderBase
    {
        private readonly string _azureApplicationId;
        private readonly string _azureApplicationSecret;
        private KeyVaultClientHandler _azureKeyVaultClientHandler;
        private Cyledex.AX.Services.Contracts.Security.Azure.KeyVault.KeyVaultIdentifierDto _keyIdentifier;
        private Cyledex.AX.Services.Contracts.Security.Azure.KeyVault.KeyVaultIdentifierDto _secretIdentifier;

        private static Cyledex.AX.Services.Contracts.Security.Azure.KeyVault.IAzureKeyVaultService KeyVaultService()
        {
            return Bootstrapper.GetService<Cyledex.AX.Services.Contracts.Security.Azure.KeyVault.IAzureKeyVaultService>();
        }

        /// <summary>
        /// Makes a call to Azure to read the signing certificate.
        /// </summary>
        /// <param name="secretIdentifier">
        /// The identifier of the secret storing the certificate and the private key in it as a BASE-64 encoded string.
        /// For more information on how to create such a secret see <a href="https://github.com/Aspose/aspose.pdf-for-net/blob/master/ASPOSE.PDF.EXAMPLES/EXAMPLES/CSharp/Security/DigitalSignatures/SignAndVerify/SigningDocumentUsingAzureKeyVault.cs">link.</a>.
        /// </param>
        /// <returns>The acquired certificate.</returns>
        private X509Certificate2 ReadCertificate(Cyledex.AX.Services.Contracts.Security.Azure.KeyVault.KeyVaultIdentifierDto secretIdentifier)
        {
            Cyledex.AX.Services.Contracts.Security.Azure.KeyVault.KeyVaultConnectionDto connection =
                KeyVaultHelper.CreateConnection(_azureApplicationId, _azureApplicationSecret, secretIdentifier);

            // The Base64 certificate text is cached under the secret's SourceId, so the vault is
            // queried only when that entry is missing; the connection is created before the lookup
            // and captured by the factory.
            string base64CertificateContents =
                DocCacheManager.GetInstance().GetOrAddAzureKeyVaultCertificateFromCache(secretIdentifier.SourceId, () =>
                {
                    string secretName = secretIdentifier.Name;
                    string version = secretIdentifier.Version;
                    return KeyVaultService().GetSecretValue(connection, secretName, version);
                });

            // The certificate bytes are loaded with an empty password, so the stored secret must
            // not need one.
            return Cyledex.AX.Certificates.CertificateUtils.Load(Convert.FromBase64String(base64CertificateContents), string.Empty);
        }

        /// <summary>
        /// Instantiates a new instance of the class <see cref="DocAzureKeyVaultExternalSignatureProvider"/>.
        /// </summary>
        /// <param name="applicationId">The id of the application registered on Azure  Active Directory that will be accessing the Azure Key Vault. </param>
        /// <param name="secret">The secret (private key) of the application registered on Azure Active Directory that will be accessing the Azure Key Vault.</param>
        public DocAzureKeyVaultExternalSignatureProvider(string applicationId, string secret)
        {
            if (string.IsNullOrWhiteSpace(applicationId))
                throw new ArgumentNullException("applicationId", Messages.AzureKeyVaultApplicationIdMissing);
            if (string.IsNullOrWhiteSpace(secret))
                throw new ArgumentNullException("secret", Messages.AzureKeyVaultApplicationSecretIsMissing);

            _azureApplicationId = applicationId;
            _azureApplicationSecret = secret;
        }

        /// <summary>
        /// Instantiates a new instance of the class <see cref="DocAzureKeyVaultExternalSignatureProvider"/>.
        /// </summary>
        /// <param name="applicationId">The id of the application registered on Azure  Active Directory that will be accessing the Azure Key Vault. </param>
        /// <param name="secret">The secret (private key) of the application registered on Azure Active Directory that will be accessing the Azure Key Vault.</param>
        /// <param name="secretIdentifier">
        /// The identifier of the secret storing the certificate and the private key in it as a BASE-64 encoded string.
        /// For more information on how to create such a secret see <a href="https://github.com/Aspose/aspose.pdf-for-net/blob/master/ASPOSE.PDF.EXAMPLES/EXAMPLES/CSharp/Security/DigitalSignatures/SignAndVerify/SigningDocumentUsingAzureKeyVault.cs">link.</a>.
        /// </param>
        /// <param name="keyIdentifier">
        /// The identifier of the key corresponding to the private key from the previous parameter.
        /// For more information on how to create such a key see <a href="https://github.com/Aspose/aspose.pdf-for-net/blob/master/ASPOSE.PDF.EXAMPLES/EXAMPLES/CSharp/Security/DigitalSignatures/SignAndVerify/SigningDocumentUsingAzureKeyVault.cs">link.</a>.
        /// </param>
        public DocAzureKeyVaultExternalSignatureProvider(string applicationId, string secret, string secretIdentifier, string keyIdentifier)
        {
            // Identifier checks run before the application credentials are checked, so a bad URL
            // is reported first even when the credentials are also missing.
            if (string.IsNullOrWhiteSpace(secretIdentifier))
                throw new ArgumentNullException("secretIdentifier", Messages.AzureKeyVaultSecretIdentifierUrlMissing);

            Uri url;
            // The parsed Uri is discarded; this only rejects strings that are not absolute URIs
            // before they are parsed as vault identifiers.
            if (!Uri.TryCreate(secretIdentifier, UriKind.Absolute, out url))
                throw new ArgumentOutOfRangeException("secretIdentifier", string.Format(Messages.AzureKeyVaultSecretIdentifierUrlInvalid, secretIdentifier));

            if (string.IsNullOrWhiteSpace(keyIdentifier))
                throw new ArgumentNullException("keyIdentifier", Messages.AzureKeyVaultKeyIdentifierUrlMissing);

            if (!Uri.TryCreate(keyIdentifier, UriKind.Absolute, out url))
                throw new ArgumentOutOfRangeException("keyIdentifier", string.Format(Messages.AzureKeyVaultKeyIdentifierUrlInvalid, keyIdentifier));

            if (string.IsNullOrWhiteSpace(applicationId))
                throw new ArgumentNullException("applicationId", Messages.AzureKeyVaultApplicationIdMissing);
            if (string.IsNullOrWhiteSpace(secret))
                throw new ArgumentNullException("secret", Messages.AzureKeyVaultApplicationSecretIsMissing);

            // Both identifiers are parsed before any field is set, so a parse failure leaves the
            // credentials unassigned.
            _secretIdentifier = KeyVaultProtocolUtils.GetKeyVaultIdentifier(secretIdentifier, KeyVaultObjectType.Secret, null);
            _keyIdentifier = KeyVaultProtocolUtils.GetKeyVaultIdentifier(keyIdentifier, KeyVaultObjectType.Key, null);

            _azureApplicationId = applicationId;
            _azureApplicationSecret = secret;
            try
            {
                // The client handler is bound to the key identifier; it is what AcquirePrivateKey
                // uses when the certificate has no private key of its own.
                _azureKeyVaultClientHandler = new KeyVaultClientHandler(KeyVaultHelper.CreateConnection(_azureApplicationId, _azureApplicationSecret, _keyIdentifier), _keyIdentifier);
            }
            catch (Exception e)
            {
                throw new Exception(Messages.AzureKeyVaultConnectionFailed, e);
            }

            try
            {
                // Both global cache instances are flushed before reading so authentication and
                // certificate data from an earlier identifier are not reused.
                DocCacheManager.SetGlobalCacheRegion(DocGlobalCacheKey.AzureKeyVaultAuthentication, Guid.NewGuid());
                DocCacheManager.SetGlobalCacheRegion(DocGlobalCacheKey.AzureKeyVaultCertificate, Guid.NewGuid());
                // Reading and installing the certificate happens in the constructor, so
                // construction fails, wrapped with the vault error message, when the secret cannot
                // be read or decoded.
                SetCertificate(ReadCertificate(_secretIdentifier), true);
            }
            catch (Exception e)
            {
                throw new Exception(string.Format(Messages.AzureKeyVaultFailedToReadCertificate, e.Message), e);
            }
        }

        /// <summary>
        /// Gets or sets the identifier of the key corresponding to the private key used for signing.
        /// </summary>
        public string KeyIdentifier
        {
            get { return _keyIdentifier.SourceId; }
            // Changing the key replaces the client handler but leaves the current certificate in
            // place, so the new key must still match that certificate.
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    throw new ArgumentNullException(Messages.AzureKeyVaultKeyIdentifierUrlMissing);

                Uri uri;
                if (!Uri.TryCreate(value, UriKind.Absolute, out uri))
                    throw new ArgumentOutOfRangeException(string.Format(Messages.AzureKeyVaultKeyIdentifierUrlInvalid, value));

                // The identifier is stored before the handler is built, so if building the handler
                // fails, the getter already reports the new key while the old handler stays in
                // use.
                _keyIdentifier = KeyVaultProtocolUtils.GetKeyVaultIdentifier(value, KeyVaultObjectType.Key, null);
                try
                {
                    _azureKeyVaultClientHandler = new KeyVaultClientHandler(KeyVaultHelper.CreateConnection(_azureApplicationId, _azureApplicationSecret, _keyIdentifier), _keyIdentifier);
                }
                catch (Exception e)
                {
                    throw new Exception(Messages.AzureKeyVaultConnectionFailed, e);
                }
            }
        }

        /// <summary>
        /// Gets or sets the identifier of the secret storing the certificate and the private key in it as a BASE-64 encoded string.
        /// For more information on how to create such a secret see <a href="https://github.com/Aspose/aspose.pdf-for-net/blob/master/ASPOSE.PDF.EXAMPLES/EXAMPLES/CSharp/Security/DigitalSignatures/SignAndVerify/SigningDocumentUsingAzureKeyVault.cs">link.</a>.
        /// </summary>
        public string SecretIdentifier
        {
            get { return _secretIdentifier.SourceId; }
            // Setting the secret flushes the caches and reloads the certificate, mirroring the
            // four-argument constructor.
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    throw new ArgumentNullException(Messages.AzureKeyVaultSecretIdentifierUrlMissing);

                Uri uri;
                if (!Uri.TryCreate(value, UriKind.Absolute, out uri))
                    throw new ArgumentOutOfRangeException(string.Format(Messages.AzureKeyVaultSecretIdentifierUrlInvalid, value));

                // The identifier is stored before the certificate is read, so a failed read leaves
                // the new identifier paired with the previous certificate.
                _secretIdentifier = KeyVaultProtocolUtils.GetKeyVaultIdentifier(value, KeyVaultObjectType.Secret, null);
                try
                {
                    DocCacheManager.SetGlobalCacheRegion(DocGlobalCacheKey.AzureKeyVaultAuthentication, Guid.NewGuid());
                    DocCacheManager.SetGlobalCacheRegion(DocGlobalCacheKey.AzureKeyVaultCertificate, Guid.NewGuid());
                    SetCertificate(ReadCertificate(_secretIdentifier), true);
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format(Messages.AzureKeyVaultFailedToReadCertificate, e.Message), e);
                }
            }
        }

        /// <summary>
        /// Allows subclasses to acquire the private key corresponding to the certificate that was read using <see cref="DocExternalSignatureProviderBase.AcquireCertificate"/>.
        /// </summary>
        /// <returns>Instance of <see cref="AsymmetricAlgorithm"/>.</returns>
        protected override AsymmetricAlgorithm AcquirePrivateKey()
        {
            // Certificates that contain their own private key are used directly; only public-only
            // certificates go through the vault-backed key.
            if (Certificate.HasPrivateKey)
            {
                //The certificate holds its own private key.
                return Cyledex.AX.Certificates.CertificateUtils.GetCertificateLocalPrivateKey(Certificate);
            }

            //Otherwise, the read certificate is a public certificate and we only have its corresponding private key in the external provider.
            //We need to proxy the private key such that it can be loaded using standard mechanisms.
            return Cyledex.AX.Certificates.CertificateUtils.GetCertificateRemotePrivateKey(Certificate, _azureKeyVaultClientHandler);
        }

        /// <summary>
        /// Allows subclasses to adjust the acquired digital signature algorithm, e.g., based on the used private key.
        /// </summary>
        /// <param name="privateKey">The acquired private key.</param>
        /// <param name="requested">The algorithm requested by the caller.</param>
        /// <returns>An instance of <see cref="HashAlgorithmName"/>.</returns>
        protected override HashAlgorithmName AdjustDigestAlgorithm(AsymmetricAlgorithm privateKey, HashAlgorithmName requested)
        {
            // Only a vault ECDSA key decides the digest itself (from its curve); any other key
            // keeps the caller's requested algorithm.
            KeyVaultECDsa vaultKey = privateKey as KeyVaultECDsa;
            return vaultKey != null ? vaultKey.HashAlgorithm : requested;
        }
    }
}
