namespace Cyledex.AX.Services.Contracts.Documents.Pdf.Signature;

/// <summary>
/// Mirrors PdfSignatureCryptoStandard for the PKCS#7 side.
/// </summary>
internal enum Pkcs7SignatureType
{
    CMS,
    CADES
}

/// <summary>
/// Appending keeps existing numeric values; inserting in the middle changes them.
/// </summary>
internal enum Pkcs7SignatureErrorCode
{
    AuthenticatedAttributesFailed,
    Pkcs7EncodingFailed,
    Pkcs1EncodingFailed,
    UnsupportedHashAlgorithm,
    UnsupportedPrivateKeyAlgorithm,
    CrlDownloadFailed,
    CertificateIssuerUnreadable,
    CertificateSubjectUnreadable,
    CertificateRevoked,
    /// <summary>
    /// Emitted when no revocation data is available for the signing certificate.
    /// </summary>
    NoRevocationDataForSigningCertificate,
    /// <summary>
    /// Emitted when no revocation data is available for one of the chain certificates.
    /// </summary>
    NoRevocationDataForChainCertificates
}
