using Cyledex.AX.Documents.Pdf.DigitalSignature.Common;
using System.Security.Cryptography;

namespace Cyledex.AX.Documents.Pdf.DigitalSignature
{
    /// <summary>
    /// Describes the adjusted signing parameters after availability checks are made.
    /// </summary>
    public sealed class DocEffectiveSignatureOptions
    {
        /// <summary>
        /// All values are fixed at construction; the type is sealed and exposes only getters, so a
        /// reported result cannot be changed afterwards.
        /// </summary>
        private readonly DocCryptoStandard _signatureType;
        private readonly bool _ensureLtvSignature;
        private readonly DocLtvRevocationSource _ltvRevocationSource;
        private readonly HashAlgorithmName _digestAlgorithm;

        /// <summary>
        /// Instantiates a new instance of the class <see cref="DocEffectiveSignatureOptions"/>.
        /// </summary>
        /// <param name="signatureType">The effective signature type ready for signing (may differ from the caller value when CMS fallback applies).</param>
        /// <param name="ensureLtvSignature">The effective LTV flag after collating/revocation checks.</param>
        /// <param name="ltvRevocationSource">The effective collation source after the availability checks.</param>
        /// <param name="digestAlgorithm">The effective digest algorithm used by the supplied external signature provider.</param>
        public DocEffectiveSignatureOptions(DocCryptoStandard signatureType, bool ensureLtvSignature, DocLtvRevocationSource ltvRevocationSource, HashAlgorithmName digestAlgorithm)
        {
            // No validation happens here; the values are recorded exactly as the signing step
            // resolved them, so they describe what was actually used.
            _signatureType = signatureType;
            _ensureLtvSignature = ensureLtvSignature;
            _ltvRevocationSource = ltvRevocationSource;
            _digestAlgorithm = digestAlgorithm;
        }

        /// <summary>
        /// Gets the effective signature container used for signing and later TSA lookups.
        /// </summary>
        public DocCryptoStandard SignatureType { get { return _signatureType; } }

        /// <summary>
        /// Gets a value indicating whether long-term validation data is embedded after signing.
        /// </summary>
        public bool EnsureLTVSignature { get { return _ensureLtvSignature; } }

        /// <summary>
        /// Gets how revocation data is collated for the LTV merge after successful signing.
        /// </summary>
        public DocLtvRevocationSource LtvRevocationSource { get { return _ltvRevocationSource; } }

        /// <summary>
        /// Gets the digest algorithm that effective external signer supports.
        /// </summary>
        public HashAlgorithmName DigestAlgorithm { get { return _digestAlgorithm; } }
    }
}
