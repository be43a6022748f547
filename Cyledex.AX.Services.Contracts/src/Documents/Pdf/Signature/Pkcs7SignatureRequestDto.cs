using System;

namespace Cyledex.AX.Services.Contracts.Documents.Pdf.Signature;

/// <summary>
///     Request to build signed CMS containing PKCS#7 signature.
/// </summary>
[Serializable]
internal sealed class Pkcs7SignatureRequestDto
{
        /// <summary>
        ///     Gets the DER encodings of certificate chains
        /// </summary>
        public required byte[][] CertificateChainDer { get; init; }

        /// <summary>
        ///     Gets the hash algorithm name.
        /// </summary>
        public required string DigestAlgorithmName { get; init; }

        /// <summary>
        ///     Gets the signature type.
        /// </summary>
        public required Pkcs7SignatureType SignatureType { get; init; }

        /// <summary>
        ///     Gets whether Long Term Validation (LTV) signature shall be added.
        /// </summary>
        public required bool EnsureLtvSignature { get; init; }

        /// <summary>
        ///     Gets the public key OID.
        /// </summary>
        public required string PublicKeyOid { get; init; }

        /// <summary>
        /// Gets a value indicating whether OCSP client is available.
        /// </summary>
        public required bool HasOcspClient { get; init; }

        /// <summary>
        ///     Gets the LTV revocation source.
        /// </summary>
        public required PdfLtvRevocationSource LtvRevocationSource { get; init; }

        /// <summary>
        /// Gets a value indicating whether TSA client is available.
        /// </summary>
        public required bool HasTsaClient { get; init; }
}
