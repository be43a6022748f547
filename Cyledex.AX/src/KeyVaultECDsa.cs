/*
 * Presents a key held in Key Vault as an ECDsa, so that standard .NET signing code can use it.
 * Signing sends the hash to Key Vault through the IAzureKeyVaultService resolved from the
 * Bootstrapper. Verification runs locally against the certificate's public key. Key size and legal
 * sizes are copied from that public key. The key size, or the secp256k1 check, selects both the
 * hash algorithm and the Key Vault signature algorithm, so the two stay paired. Key Vault failures
 * surface as CryptographicException.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Framework.Extensions;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Services.Contracts.Certificates;
using Cyledex.AX.Services.Contracts.Security.Azure.KeyVault;
using Cyledex.AX.Runtime.Security.Azure.KeyVault;

internal sealed class KeyVaultECDsa : ECDsa
{
    private readonly X509Certificate2 _certificate;
    private readonly AzureKeyVaultSigningKey _key;
    private readonly ECDsa _publicKeyVerifier;

    public KeyVaultECDsa(X509Certificate2 certificate, AzureKeyVaultSigningKey signingKey)
    {
        certificate.ThrowIfNull(nameof(certificate));
        signingKey.ThrowIfNull(nameof(signingKey));

        _certificate = certificate;
        _key = signingKey;

        // GetECDsaPublicKey returns null for a certificate without an EC key, so certificates that
        // are not ECDSA are rejected here.
        var publicKeyVerifier = _certificate.GetECDsaPublicKey();
        if (publicKeyVerifier == null)
            throw new InvalidOperationException("The certificate does not contain a valid ECDSA public key.");

        this._publicKeyVerifier = publicKeyVerifier;
        // KeySizeValue drives the algorithm choices below; a P-521 key reports 521, which maps to
        // ES512 and SHA512.
        this.KeySizeValue = this._publicKeyVerifier.KeySize;
        this.LegalKeySizesValue = this._publicKeyVerifier.LegalKeySizes;
    }
    
    /// <summary>
    /// The service is resolved on every access, not cached.
    /// </summary>
    private static IAzureKeyVaultService KeyVaultService =>
        Bootstrapper.GetService<IAzureKeyVaultService>();

    /// <summary>
    /// Matches on the algorithm name; anything other than SHA1, SHA256, SHA384 or SHA512 throws
    /// NotSupportedException. The caller must dispose the returned object.
    /// </summary>
    private static HashAlgorithm GetHashAlgorithm(HashAlgorithmName hashAlgorithmName)
    {
        switch (hashAlgorithmName.Name)
        {
            case "SHA256": //hashAlgorithmName.Name= HashAlgorithmName.SHA256.Name
                return SHA256.Create();

            case "SHA384": //hashAlgorithmName.Name= HashAlgorithmName.SHA384.Name
                return SHA384.Create();

            case "SHA512": //hashAlgorithmName.Name = HashAlgorithmName.SHA512.Name
                return SHA512.Create();

            case "SHA1": //hashAlgorithmName.Name = HashAlgorithmName.SHA1.Name
                return SHA1.Create();
            
            default:
                throw new NotSupportedException(Messages.CryptographicAlgorithmNotSupported);
       }
    }

    private KeyVaultSignatureAlgorithm GetKeyVaultSignatureAlgorithm()
    {
        // A secp256k1 key is also 256 bits, so it is checked first to pick ES256K over ES256.
        if (this.IsSecP256k1())
            return KeyVaultSignatureAlgorithm.ES256K;
        
        switch (KeySizeValue)
        {
            case 256:
                return KeyVaultSignatureAlgorithm.ES256;
            case 384:
                return KeyVaultSignatureAlgorithm.ES384;
            case 521:
                return KeyVaultSignatureAlgorithm.ES512;
            default:
                throw new NotSupportedException(string.Format(
                    Messages.AzureKeyVaultSignatureAlgorithmUsingEdcsaUnsupported, 
                    this.KeySizeValue));
        }
    }
    
    private bool IsSecP256k1()
    {
        // The certificate service is asked on every call, so both HashAlgorithm and SignHash
        // repeat this check.
        var svc = Bootstrapper.GetService<ICertificateService>();
        return svc.IsSecP256k1Certificate(_certificate.RawData);
    }

    /// <summary>
    /// The digest the key requires: SHA256 for 256-bit and secp256k1 keys, SHA384 for 384-bit keys
    /// and SHA512 for 521-bit keys; other sizes throw.
    /// </summary>
    public HashAlgorithmName HashAlgorithm
    {
        get 
        {
            if (this.IsSecP256k1())
                return HashAlgorithmName.SHA256;

            switch (KeySizeValue)
            {
                case 256:
                    return HashAlgorithmName.SHA256;
                case 384:
                    return HashAlgorithmName.SHA384;
                case 521:
                    return HashAlgorithmName.SHA512;
                default:
                    throw new NotSupportedException(
                        string.Format(Messages.AzureKeyVaultHashAlgorithmUsingEdcsaUnsupported, this.KeySizeValue));
            }
        }
    }

    /// <summary>
    /// The hashAlgorithm argument is ignored, and the digest follows the HashAlgorithm property
    /// instead, so the data is hashed to match the algorithm Key Vault signs with.
    /// </summary>
    protected override byte[] HashData(byte[] data, int offset, int count, HashAlgorithmName hashAlgorithm)
    {
        using (var hash = GetHashAlgorithm(this.HashAlgorithm))
        {
            return hash.ComputeHash(data, offset, count);
        }
    }

    protected override byte[] HashData(Stream data, HashAlgorithmName hashAlgorithm)
    {
        using (var hash = GetHashAlgorithm(this.HashAlgorithm))
        {
            return hash.ComputeHash(data);
        }
    }

    /// <summary>
    /// The hash is sent unchanged with the key's vault URL and identifier. The algorithm is
    /// resolved before the try, so an unsupported key size surfaces as NotSupportedException rather
    /// than CryptographicException.
    /// </summary>
    public override byte[] SignHash(byte[] hash)
    {
        var kvdAlgo = this.GetKeyVaultSignatureAlgorithm();
        try
        {
            return KeyVaultService.SignHash(this._key.GetKeyVaultUrl(), this._key.GetKeyIdentifier(), kvdAlgo, hash);
        }
        catch (Exception ex)
        {
            // Any Key Vault error is wrapped, with the method name in the message and the original
            // error as the inner exception.
            throw new CryptographicException(
                string.Format(Messages.AzureKeyVaultMethodUsingEdcsaFailed, nameof(SignHash)),
                ex);
        }
    }

    /// <summary>
    /// Verification needs no Key Vault call, because it uses the public key taken from the
    /// certificate.
    /// </summary>
    public override bool VerifyHash(byte[] hash, byte[] signature)
    {
        if (this._publicKeyVerifier == null)
            return false;

        return this._publicKeyVerifier.VerifyHash(hash, signature);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Only the public-key ECDsa is disposed; the certificate and the signing key stay with
            // the caller.
            this._publicKeyVerifier?.Dispose();
        }

        base.Dispose(disposing);
    }
}
