using System;
using System.Security.Cryptography.X509Certificates;
using Cyledex.AX.Documents.Pdf.DigitalSignature.Common;
using Cyledex.AX.ResourceFiles.Localization;

namespace Cyledex.AX.Documents.Pdf.DigitalSignature.Exceptions
{
    /// <summary>
    /// The exception that is thrown when a signature verification fails.
    /// </summary>
    public class DocCertificateVerificationException : Exception
    {
        /// <summary>
        /// This is assigned only in the constructors and exposed read-only, so the status stays
        /// fixed for the exception's lifetime.
        /// </summary>
        private readonly DocCertificateStatus _certificateError;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocCertificateVerificationException"/> class.
        /// </summary>
        /// <param name="cert">The <see cref="X509Certificate2"/> with which the verification failed.</param>
        /// <param name="certificateError">The error produced by certificate verification.</param>
        /// <param name="message">The message related to this exception.</param>
        public DocCertificateVerificationException(X509Certificate2 cert, DocCertificateStatus certificateError, string message)
            : base(message + "\r\n" + Messages.Certificate + ": " + (cert == null ? Messages.GeneralUnknown : cert.Subject))
        {
            // The certificate subject, or a localized "unknown" text when cert is null, is
            // appended to the message on a new line. This means a null certificate never causes a
            // failure while the message is being built.
            _certificateError = certificateError;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocCertificateVerificationException"/> class.
        /// </summary>
        /// <param name="cert">The <see cref="X509Certificate2"/> with which the verification failed.</param>
        /// <param name="certificateError">The error produced by certificate verification.</param>
        /// <param name="message">The message related to this exception.</param>
        /// <param name="innerException">The inner exception.</param>
        public DocCertificateVerificationException(X509Certificate2 cert, DocCertificateStatus certificateError, string message, Exception innerException)
            : base(message + "\r\n" + Messages.Certificate + ": " + (cert == null ? Messages.GeneralUnknown : cert.Subject), innerException)
        {
            // This constructor builds the message the same way as the one above and also keeps
            // innerException as the underlying cause.
            _certificateError = certificateError;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocCertificateVerificationException"/> class.
        /// </summary>
        /// <param name="certificateError">The error produced by certificate verification.</param>
        /// <param name="message">The message related to this exception.</param>
        public DocCertificateVerificationException(DocCertificateStatus certificateError, string message)
            : base(message)
        {
            // This overload uses the message unchanged and does not add a certificate line, so it
            // is for failures where no certificate is available.
            _certificateError = certificateError;
        }

        /// <summary>
        /// Gets the error produced by certificate verification.
        /// </summary>
        public DocCertificateStatus CertificateError => _certificateError;
    }
}
