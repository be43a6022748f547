using Cyledex.IsolatedServices;

namespace Cyledex.AX.Services.Contracts.Certificates;

/// <summary>
///     Provides methods for working with X.509 certificates and their cryptographic operations.
///     All parameters and return values are primitive types or byte arrays.
/// </summary>
[ServiceContract(ServiceLifetime.Singleton)]
internal interface ICertificateService
{
    /// <summary>
    ///     Verifies that a certificate is valid and can be used for signing PDF documents.
    /// </summary>
    /// <param name="certificateDerBytes">The certificate's bytes, encoded in DER format.</param>
    /// <exception cref="CertificateVerificationException">
    ///     Thrown when the certificate fails any verification, such as expiration, wrong usage, or revocation.
    /// </exception>
    void VerifyCertificate(byte[] certificateDerBytes);

    /// <summary>
    ///     Encodes a DER-format ECDSA signature from raw r‖s values.
    /// </summary>
    /// <param name="rawSignature">
    ///     A byte array representing raw ECDSA signature values <b>(r || s)</b>.
    /// </param>
    /// <returns>A byte array containing the signature encoded in DER format.</returns>
    byte[] EncodeDerSignature(byte[] rawSignature);

    /// <summary>
    ///     Determines whether the provided certificate uses the secp256k1 elliptic curve.
    /// </summary>
    /// <param name="certificateDerBytes">The certificate's bytes, encoded in DER format.</param>
    /// <returns><see langword="true"/> if the certificate uses an secp256k1 curve; otherwise, <see langword="false"/>.</returns>
    bool IsSecP256k1Certificate(byte[] certificateDerBytes);
}

/// <summary>
/// Reason reported by CertificateVerificationException; Unknown is value 0, the default of an
/// uninitialised status.
/// </summary>
internal enum CertificateStatus
{
    Unknown,
    Valid,
    HasExpired,
    IssuedInTheFuture,
    PrivateKeyMissing,
    UsesWeakCipher,
    MissingRsaAlgorithm,
    InvalidCertificateUsage,
    CertificateChainMissing,
    IssuerNotFound,
    CertificateChainWasTampered,
    MissingCrlUrl,
    RevocationCheckFailed,
    CertificateWasRevoked,
    OcspCheckFailed
}
