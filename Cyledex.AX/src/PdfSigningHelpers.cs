/*
 * Builds OCSP requests and checks their responses with BouncyCastle, resolves digest, signer and
 * private-key algorithm names, and adapts a certificate's RSA public key to the .NET RSA type. A
 * CertificateID built by CreateCertificateId feeds CreateOcspRequest, which adds a freshly hashed
 * nonce. Returned responses are then checked with IsIssuerMatch, VerifyBasicOCSPResponseSignature
 * and TryVerifyCertificate. KeyVaultRsa holds the certificate's public key, verifies and hashes
 * with it, and refuses private export and any import.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Cyledex.AX.Documents.Pdf.DigitalSignature.Exceptions;
using Cyledex.AX.Framework.Extensions;
using Cyledex.AX.ResourceFiles.Localization;
using Azure.Security.KeyVault.Keys;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Ocsp;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.Security;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;
using X509Extension = Org.BouncyCastle.Asn1.X509.X509Extension;

internal sealed class PdfSigningHelpers
{
    internal static bool IsIssuerMatch(CertificateID certId, X509Certificate rootCert)
    {
        return certId.MatchesIssuer(rootCert);
    }

    internal static CertificateID CreateCertificateId(X509Certificate checkCert, BigInteger nonce, string digestAlgorithm)
    {
        return new CertificateID(digestAlgorithm, checkCert, nonce);
    }

    internal static IEnumerable<X509Certificate> GetOcspCerts(List<X509Certificate> otherResponsesCertificates)
    {
        return otherResponsesCertificates;
    }

    internal static IEnumerable<X509Certificate> GetResponseCertificates(BasicOcspResp responseBasic)
    {
        return responseBasic.GetCerts();
    }

    internal static byte[] GenerateUniqueDocumentIdHash()
    {
        try
        {
            using MD5 md5 = MD5.Create();
            // Combining clock ticks, the process tick count and a new GUID makes each call's input
            // differ, and MD5 turns it into a fixed 16-byte value.
            string uniqueString = string.Format("{0}+{1}", DateTime.Now.Ticks + Environment.TickCount, Guid.NewGuid());

            return md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(uniqueString));
        }
        catch (Exception e)
        {
            // Any failure, including MD5 creation, is rethrown with a localized message and the
            // original exception kept as the inner exception.
            throw new Exception(Messages.ElectronicSignatureGenerateUniqueDocumentIDFailed, e);
        }
    }

    internal static OcspReq CreateOcspRequest(CertificateID certificateId)
    {
        OcspReqGenerator ocspReqGenerator = new OcspReqGenerator();
        ocspReqGenerator.AddRequest(certificateId);

        IDictionary<DerObjectIdentifier, X509Extension> requestExtensions = new Dictionary<DerObjectIdentifier, X509Extension>();
        // The nonce extension is non-critical (false), and its value is the DER encoding of an
        // inner octet string holding the hash, wrapped again in an outer octet string.
        requestExtensions[OcspObjectIdentifiers.PkixOcspNonce] = new X509Extension(false, new DerOctetString(
            new DerOctetString(GenerateUniqueDocumentIdHash()).GetEncoded()));
        // Extensions must be set before Generate; the generated request carries only what the
        // generator holds at that point.
        ocspReqGenerator.SetRequestExtensions(new X509Extensions(requestExtensions));
        OcspReq ocspReq = ocspReqGenerator.Generate();

        return ocspReq;
    }

    internal static IDigest GetDigestByName(string algorithm)
    {
        return DigestUtilities.GetDigest(algorithm);
    }

    internal static string GetPrivateKeyAlgorithmName(ICipherParameters cp)
    {
        // A null parameter is rejected first, so the type checks below never see null.
        if (cp == null)
            throw new ArgumentNullException(nameof(cp), "Private key algorithm should be specified.");

        if (cp is RsaKeyParameters)
            return "RSA";

        if (cp is DsaKeyParameters)
            return "DSA";

        // For EC keys the name comes from the key itself; only the exact name "EC" is rewritten,
        // so a key reporting "ECDSA" passes through unchanged.
        if (cp is ECKeyParameters ecP)
        {
            string algorithmName = ecP.AlgorithmName;
            if (algorithmName == "EC")
                return "ECDSA";
            else
                return algorithmName;
        }

        // Any parameter type that is not RSA, DSA or EC reaches this throw.
        throw new DocPdfDigitalSignatureException("PDF signing has failed. Unknown private key algorithm used.");
    }

    internal static ISigner GetSignerByName(string algorithm)
    {
        return SignerUtilities.GetSigner(algorithm);
    }

    internal static bool VerifyBasicOCSPResponseSignature(BasicOcspResp basicOcsp, X509Certificate rootCert)
    {
        return basicOcsp.Verify(rootCert.GetPublicKey());
    }

    /// <summary>
    /// Verify signals failure by throwing, so any exception is swallowed and reported as false;
    /// true means Verify returned normally.
    /// </summary>
    internal static bool TryVerifyCertificate(X509Certificate cert1, AsymmetricKeyParameter key)
    {
        bool result = false;
        try
        {
            cert1.Verify(key);
            result = true;
        }
        catch
        {
        }

        return result;
    }
}

/// <summary>
/// Serves as an RSA whose verification and export come from the certificate's public key. The
/// constructor throws if any argument is null or the certificate has no RSA key.
/// </summary>
internal sealed class KeyVaultRsa : RSA
{
    private readonly X509Certificate2 _certificate;
    private readonly KeyClient _keyClient;
    private readonly KeyVaultKeyIdentifier _keyIdentifier;
    private readonly RSA _rsaPublicKey;

    public KeyVaultRsa(X509Certificate2 certificate, KeyClient client, KeyVaultKeyIdentifier keyIdentifier)
    {
        certificate.ThrowIfNull(nameof(certificate));
        client.ThrowIfNull(nameof(client));
        keyIdentifier.ThrowIfNull(nameof(keyIdentifier));
        _certificate = certificate;
        _keyClient = client;
        _keyIdentifier = keyIdentifier;

        RSA rsaPublicKey = _certificate.GetRSAPublicKey();
        if (rsaPublicKey is null)
        {
            throw new InvalidOperationException("The certificate does not contain a valid RSA public key.");
        }

        _rsaPublicKey = rsaPublicKey;
        // Copying the size and legal sizes makes KeySize report the certificate's modulus length,
        // for example 2048 for a 2048-bit key.
        KeySizeValue = _rsaPublicKey.KeySize;
        LegalKeySizesValue = _rsaPublicKey.LegalKeySizes;
    }

    /// <summary>
    /// Matches on the exact Name string. An algorithm such as MD5 throws NotSupportedException, and
    /// the caller must dispose the returned instance.
    /// </summary>
    private static HashAlgorithm SettingsToHashAlgorithm(HashAlgorithmName alg)
    {
        switch (alg.Name)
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

    public override bool VerifyHash(
           byte[] hash,
           byte[] signature,
           HashAlgorithmName hashAlgorithm,
           RSASignaturePadding padding)
    {
        RSA rsaPublicKey = _rsaPublicKey; 

        if (rsaPublicKey is null)
        {
            return false;
        }

        return rsaPublicKey.VerifyHash(hash, signature, hashAlgorithm, padding);
    }

    /// <summary>
    /// These overrides give the base RSA class its hashing for SignData and VerifyData; each call
    /// creates and disposes its own hash object.
    /// </summary>
    protected override byte[] HashData(byte[] hash, int offset, int count, HashAlgorithmName hashAlgorithm)
    {
        using HashAlgorithm hashAlg = SettingsToHashAlgorithm(hashAlgorithm);
        return hashAlg.ComputeHash(hash, offset, count);
    }

    protected override byte[] HashData(System.IO.Stream data, HashAlgorithmName hashAlgorithm)
    {
        using HashAlgorithm hashAlg = SettingsToHashAlgorithm(hashAlgorithm);
        return hashAlg.ComputeHash(data);
    }
    
    /// <summary>
    /// Only public parameters can come out; asking for private ones throws before the public key is
    /// touched.
    /// </summary>
    public override RSAParameters ExportParameters(bool includePrivateParameters)
    {
        if (includePrivateParameters)
        {
            throw new CryptographicException(Messages.AzureKeyVaultRSAProviderExportParametersNotSupported);
        }

        return _rsaPublicKey.ExportParameters(includePrivateParameters);
    }

    public override void ImportParameters(RSAParameters parameters)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Only the public-key instance made in the constructor is disposed here; the certificate is
    /// left to the caller.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _rsaPublicKey?.Dispose();
        }

        base.Dispose(disposing);
    }
}
