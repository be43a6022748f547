/*
 * Results of checking a signing certificate: Valid, or one reason it fails, covering dates, key,
 * algorithm, usage, chain and revocation.
 */
namespace Cyledex.AX.Documents.Pdf.DigitalSignature.Common
{
    public enum DocCertificateStatus
    {
        /// <summary>
        /// Unknown is zero, so an unset status is never read as Valid.
        /// </summary>
        Unknown = 0,
        Valid = 1,
        HasExpired = 2,
        IssuedInTheFuture = 3,
        PrivateKeyMissing = 4,
        UsesWeakCipher = 5,
        MissingRsaAlgorithm = 6,
        InvalidCertificateUsage = 7,
        CertificateChainMissing = 8,
        IssuerNotFound = 9,
        CertificateChainWasTampered = 10,
        MissingCrlUrl = 11,
        RevocationCheckFailed = 12,
        CertificateWasRevoked = 13,
        OcspCheckFailed = 14
    }
}
