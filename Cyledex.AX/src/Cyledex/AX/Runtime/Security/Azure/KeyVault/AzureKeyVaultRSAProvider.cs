/*
 * Exposes a key held in Azure Key Vault as an RSA object, so code signing through the standard RSA
 * API sends the signature request to the Key Vault service. Verification and public-key export use
 * the certificate's local public key instead. The base RSA SignData path first calls the HashData
 * overrides here and then SignHash, so hashing happens locally and only the digest is passed on.
 * Private-parameter export and any import are refused.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Framework.Extensions;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Services.Contracts.Security.Azure.KeyVault;

namespace Cyledex.AX.Runtime.Security.Azure.KeyVault
{
    internal sealed class AzureKeyVaultRSAProvider : RSA
    {
        private readonly X509Certificate2 _certificate;
        private readonly AzureKeyVaultSigningKey _signingKey;
        private readonly RSA _publicKey;

        public AzureKeyVaultRSAProvider(X509Certificate2 certificate, AzureKeyVaultSigningKey signingKey)
        {
            certificate.ThrowIfNull(nameof(certificate), ".ctor");
            signingKey.ThrowIfNull(nameof(signingKey), ".ctor");

            _certificate = certificate;
            _signingKey = signingKey;

            // The certificate must carry an RSA public key. Its size and legal sizes are copied
            // into the base class fields so KeySize reports the certificate key's size.
            RSA publicKey = _certificate.GetRSAPublicKey();
            if (publicKey == null)
            {
                throw new InvalidOperationException("The certificate does not contain a valid RSA public key.");
            }

            _publicKey = publicKey;
            KeySizeValue = _publicKey.KeySize;
            LegalKeySizesValue = _publicKey.LegalKeySizes;
        }

        private static IAzureKeyVaultService GetKeyVaultService()
        {
            return Bootstrapper.GetService<IAzureKeyVaultService>();
        }

        /// <summary>
        /// Supports SHA1 and SHA-2 for hashing, but SignHash accepts only SHA256, SHA384 and
        /// SHA512, so a SHA1 signature fails after the hash is computed.
        /// </summary>
        private static HashAlgorithm CreateHashAlgorithm(HashAlgorithmName hashAlgorithm)
        {
            switch (hashAlgorithm.Name)
            {
                case "SHA1":
                    return SHA1.Create();
                case "SHA256":
                    return SHA256.Create();
                case "SHA384":
                    return SHA384.Create();
                case "SHA512":
                    return SHA512.Create();
                default:
                    throw new NotSupportedException(Messages.CryptographicAlgorithmNotSupported);
            }
        }

        public override byte[] SignHash(byte[] hash, HashAlgorithmName hashAlgorithm, RSASignaturePadding padding)
        {
            // Only PKCS#1 v1.5 padding is accepted; PSS is rejected before any call to the
            // service.
            if (padding.Mode != RSASignaturePaddingMode.Pkcs1)
            {
                throw new NotSupportedException(Messages.AzureKeyVaultSingHashUnsupportedPaddingMode);
            }

            try
            {
                KeyVaultSignatureAlgorithm algorithm;
                // Hash names map onto the Key Vault RS algorithms, for example SHA384 gives RS384.
                // The hash passed in must already be a digest of that algorithm.
                if (hashAlgorithm.Name.Equals(HashAlgorithmName.SHA256.Name))
                {
                    algorithm = KeyVaultSignatureAlgorithm.RS256;
                }
                else if (hashAlgorithm.Name.Equals(HashAlgorithmName.SHA384.Name))
                {
                    algorithm = KeyVaultSignatureAlgorithm.RS384;
                }
                else if (hashAlgorithm.Name.Equals(HashAlgorithmName.SHA512.Name))
                {
                    algorithm = KeyVaultSignatureAlgorithm.RS512;
                }
                else
                {
                    throw new NotSupportedException(Messages.AzureKeyVaultHashAlgorithmUsingRsaUnsupported);
                }

                return GetKeyVaultService().SignHash(_signingKey.GetKeyVaultUrl(), _signingKey.GetKeyIdentifier(), algorithm, hash);
            }
            catch (Exception ex)
            {
                throw new CryptographicException(string.Format(Messages.AzureKeyVaultMethodUsingRsaFailed, "SignHash"), ex);
            }
        }

        public override bool VerifyHash(byte[] hash, byte[] signature, HashAlgorithmName hashAlgorithm, RSASignaturePadding padding)
        {
            RSA publicKey = _publicKey;
            if (publicKey == null)
            {
                return false;
            }

            return publicKey.VerifyHash(hash, signature, hashAlgorithm, padding);
        }

        protected override byte[] HashData(byte[] data, int offset, int count, HashAlgorithmName hashAlgorithm)
        {
            using (HashAlgorithm algorithm = CreateHashAlgorithm(hashAlgorithm))
            {
                return algorithm.ComputeHash(data, offset, count);
            }
        }

        protected override byte[] HashData(Stream data, HashAlgorithmName hashAlgorithm)
        {
            using (HashAlgorithm algorithm = CreateHashAlgorithm(hashAlgorithm))
            {
                return algorithm.ComputeHash(data);
            }
        }

        public override RSAParameters ExportParameters(bool includePrivateParameters)
        {
            // Private parameters stay in Key Vault, so only the public half can be exported.
            if (includePrivateParameters)
            {
                throw new CryptographicException(Messages.AzureKeyVaultRSAProviderExportParametersNotSupported);
            }

            return _publicKey.ExportParameters(includePrivateParameters);
        }

        public override void ImportParameters(RSAParameters parameters)
        {
            throw new NotSupportedException();
        }

        protected override void Dispose(bool disposing)
        {
            // Only the public key object is disposed; the certificate passed to the constructor is
            // left to its owner.
            if (disposing)
            {
                _publicKey?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
