using System;
using System.Security.Cryptography;
using Cyledex.AX.Documents.Pdf.DigitalSignature.Common;
using Cyledex.AX.Documents.Pdf.DigitalSignature.SignatureAppearance;

namespace Cyledex.AX.Documents.Pdf.DigitalSignature
{
    /// <summary>
    /// Caller-facing signature settings; the defaults embed revocation data, query OCSP and fall
    /// back to CRL, produce a CMS signature with SHA-256, and use a default appearance.
    /// </summary>
    public class DocPdfSignatureOptions
    {
        private string _reason; private string _location; private string _contactInformation; private bool _ensureLtvSignature;
        private DocLtvRevocationSource _ltvRevocationSource; private DocCryptoStandard _signatureType; private HashAlgorithmName _digestAlgorithm; private DocSignatureAppearance _signatureAppearance;

        public DocPdfSignatureOptions()
        {
            // Null reason, location and contact leave those entries unset rather than empty.
            ContactInformation = null;
            Location = null;
            Reason = null;
            // LTV is on by default, so signing gathers revocation data unless the caller turns it
            // off.
            EnsureLTVSignature = true;
            LtvRevocationSource = DocLtvRevocationSource.OcspWithCrlFallback;
            SignatureType = DocCryptoStandard.CMS;
            DigestAlgorithm = HashAlgorithmName.SHA256;
            // A fresh appearance per instance, so options objects never share one mutable
            // appearance.
            SignatureAppearance = new DocSignatureAppearance();
        }

        /// <summary>
        /// PDF signature reason.
        /// </summary>
        public string Reason
        {
            get { return _reason; }
            set { _reason = value; }
        }

        /// <summary>
        /// PDF signature location.
        /// </summary>
        public string Location
        {
            get { return _location; }
            set { _location = value; }
        }

        /// <summary>
        /// PDF signature contact information.
        /// </summary>
        public string ContactInformation
        {
            get { return _contactInformation; }
            set { _contactInformation = value; }
        }

        /// <summary>
        /// Indicates whether revocation data shall be embedded into the signature to support future verification of the signature validity.
        /// </summary>
        public bool EnsureLTVSignature
        {
            get { return _ensureLtvSignature; }
            set { _ensureLtvSignature = value; }
        }

        /// <summary>
        /// Source of revocation information.
        /// </summary>
        public DocLtvRevocationSource LtvRevocationSource
        {
            get { return _ltvRevocationSource; }
            set { _ltvRevocationSource = value; }
        }

        /// <summary>
        /// Type of the digital signature.
        /// </summary>
        public DocCryptoStandard SignatureType
        {
            get { return _signatureType; }
            set { _signatureType = value; }
        }

        /// <summary>
        /// Digest algorithm used to generate the digital signature.
        /// </summary>
        public HashAlgorithmName DigestAlgorithm
        {
            get { return _digestAlgorithm; }
            set { _digestAlgorithm = value; }
        }

        /// <summary>
        /// Digital signature appearance configuration.
        /// </summary>
        public DocSignatureAppearance SignatureAppearance
        {
            get { return _signatureAppearance; }
            set { _signatureAppearance = value; }
        }
    }
}
